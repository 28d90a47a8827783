using System;
using System.Collections;
using System.Collections.Generic;

namespace omnimud
{
    /// <summary>
    /// Messages are expected in arrival order with increasing character ranges. The lookup rejects
    /// any index past the last message's CharEnd.
    /// </summary>
    public class CMessageCollection: CollectionBase
    {
        public CMessage this[int index]
        {
            get { return (CMessage)List[index]; }
            set { List[index] = value; }
        }
        /// <summary>
        /// Añade un nuevo objeto mensaje a la colección
        /// </summary>
        /// <param name="msg">El objeto mensaje para añadir</param>
        /// <returns></returns>
        public int Add(CMessage msg)
        {
            return List.Add(msg);
        }
        /// <summary>
        /// Eliminad un mensaje de la colección
        /// </summary>
        /// <param name="msg">El objeto mensaje a borrar</param>
        public void Remove(CMessage msg)
        {
            List.Remove(msg);
        }
        /// <summary>
        /// Obtiene el mensaje completo al que pertenece un carácter de la colección
        /// </summary>
        /// <param name="charindex">Índice del carácter para el que se quiere obtener esta información</param>
        /// <returns>Si se encuentra el carácter dentro de la tabla, devuelve el mensaje del carácter.
        /// Si no se encuentra, devuelve null</returns>
        public CMessage GetMessageFromCharIndex(int charindex, int wrap_line)
        {
            int ls_index, lr_index = 0;
            CMessage res = null;
            bool converge = false, wrap_oldest = true, exhausted = false;

            // The quick rejection relies on the last message having the highest CharEnd.
            if ((List.Count == 0) || (charindex < 0) || (this[List.Count - 1].CharEnd < charindex))
                //no hemos encontrado ese carácter...
                return null;
            else
            {
                // When wrap_line is at or past the end, the scan starts at the newest message and
                // moves backwards.
                if (wrap_line + 1 > List.Count)
                {
                    ls_index = List.Count - 1;
                    converge = true;
                    wrap_oldest = true;
                }
                else if (wrap_line == 0)
                {
                    // When wrap_line is 0, the scan starts at the oldest message and moves
                    // forwards.
                    ls_index = 0;
                    converge = true;
                    wrap_oldest = false;
                }
                else
                {
                    // Otherwise the scan moves outward from both sides of wrap_line. For example,
                    // wrap_line 5 checks 4 and 5 first, then 3 and 6.
                    ls_index = lr_index = wrap_line;
                    ls_index--;
                }

                do
                {
                    if ((ls_index >= 0) && (charindex >= this[ls_index].CharStart) && (charindex <= this[ls_index].CharEnd))
                        //hemos encontrado el caracter en este registro
                        res = this[ls_index];
                    else if ((lr_index < List.Count) && (charindex >= this[lr_index].CharStart) && (charindex <= this[lr_index].CharEnd))
                        //hemos encontrado el caracter en este registro
                        res = this[lr_index];
                    //comprobamos al final si hemos encontrado el string;
                    if (res != null)
                        break;
                    else
                    {
                        if (converge == false)
                        {
                            ls_index--;
                            lr_index++;
                            if ((ls_index < 0) && (lr_index >= List.Count))
                                exhausted = true;
                        }
                        else
                            if (wrap_oldest)
                                ls_index--;
                            else
                                ls_index++;

                        if (((converge != false) && (wrap_oldest != false) && (ls_index < 0)) || ((wrap_oldest == false) && (ls_index >= List.Count)))
                            exhausted = true;
                    }
                } while (exhausted == false);

                // Returns the first message whose inclusive range holds charindex.
                return res;
            }
        }
    }
}
