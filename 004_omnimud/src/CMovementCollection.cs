using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace omnimud
{
    /// <summary>
    /// Adding does not check for duplicates. When two movements share a key, the key indexer always
    /// returns the earlier one.
    /// </summary>
    public class CMovementCollection: CollectionBase
    {
        /// <summary>
        /// Añade un nuevo objeto movimiento a la colección
        /// </summary>
        /// <param name="m">El objeto movimiento para añadir</param>
        /// <returns></returns>
        public int Add(CMovement m)
        {
            return List.Add(m);
        }
        /// <summary>
        /// Eliminad un movimiento de la colección
        /// </summary>
        /// <param name="m">El objeto movimiento a borrar</param>
        public void Remove(CMovement m)
        {
            List.Remove(m);
        }
        /// <summary>
        /// Obtiene un movimiento específico de la colección indicando el número de movimiento
        /// </summary>
        /// <param name="k">La tecla del teclado numérico a devolver</param>
        /// <returns>Si no se encuentra el movimiento especificado, st devuelve nulo</returns>
        public CMovement this[Keys k]
        {
            // The lookup is a linear scan that returns null when no movement uses k.
            get
            {
                CMovement res = null;

                foreach (CMovement m in List)
                {
                    if (m.NumberKey == k)
                    {
                        res = m;
                        break;
                    }
                }
                return res;
            }
        }
        /// <summary>
        /// Obtiene el objeto movimiento del indice de la colección especificado
        /// </summary>
        /// <param name="index">Índice del objeto movimiento que se instanciará</param>
        /// <returns>Si el índice está fuera de los índices de la colección, lanza una excepción</returns>
        public CMovement this[int index]
        {
            // This indexer is read-only, so replacing an item means Remove followed by Add.
            get { return (CMovement)List[index]; }
        }
        /// <summary>
        /// Escribe toda la información de los movimientos en un objeto XML especificado.
        /// </summary>
        /// <param name="wrt">Objeto XmlTextWriter para escribir la información</param>
        public void WriteXml(XmlTextWriter wrt)
        {
            // Writes one movement child per item, in list order. An empty collection still writes
            // an empty movements element.
            wrt.WriteStartElement("movements");
            
            for (int i = 0; i < Count; i++)
                this[i].WriteXml(wrt);

            wrt.WriteEndElement();
        }
        /// <summary>
        /// Instancia un objeto CMovements leyendo la información para ello de un nodo XML
        /// </summary>
        /// <param name="nodo">Nodo desde el cual se leerá la información. El nombre debe ser
        /// "movements", y debe encapsular todos los nodos de movimientos adecuados</param>
        /// <returns></returns>
        public static CMovementCollection CreateFromXml(XmlNode nodo)
        {
            // Null and wrongly named nodes are rejected before anything is built.
            if (nodo == null)
                throw new NullReferenceException("El nodo XML para obtener los movimientos no puede ser nulo");
            if (nodo.Name != "movements")
                throw new XmlInvalidMovementException();

            CMovementCollection res = new CMovementCollection();
            CMovement mov;

            // Every child must be a movement element. A non-element child such as an XML comment
            // makes CMovement.CreateFromXml throw, which aborts the whole collection.
            foreach (XmlNode nd in nodo.ChildNodes)
            {
                mov = CMovement.CreateFromXml(nd);
                res.Add(mov);
            }
            return res;
        }
    }
}
