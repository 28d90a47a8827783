using System;
using System.Collections;
using System.Xml;

namespace omnimud
{
    /// <summary>
    /// Colección de personajes
    /// </summary>
    public class CCharacterCollection : CollectionBase
    {
        public CCharacter this[int index]
        {
            get { return (CCharacter)List[index]; }
        }
        public int Add(CCharacter ch)
        {
            return List.Add(ch);
        }
        /// <summary>
        /// Escribe los personajes en el nodo XML "characters", sin su mud, que es el nodo padre
        /// </summary>
        public void WriteXml(XmlTextWriter wrt)
        {
            wrt.WriteStartElement("characters");
            foreach (CCharacter ch in this)
                ch.WriteXml(wrt, false);
            wrt.WriteEndElement();
        }
        /// <summary>
        /// Añade los personajes de un nodo "characters" al mud del nodo padre, que ya debe estar
        /// guardado. Devuelve solo los personajes añadidos.
        /// </summary>
        public static CCharacterCollection AddCharactersFromXml(XmlNode nodo)
        {
            CCharacterCollection res;
            CCharacter ch;
            string mud_id = null;

            if (nodo == null)
                throw new NullReferenceException("El nodo para los nuevos personajes no puede ser nulo");
            if (nodo.Name != "characters")
                throw new XmlInvalidOxfFileException("El nodo para los personajes no tiene un nombre válido");
            if ((nodo.ParentNode != null) && (nodo.ParentNode["name"] != null))
                mud_id = CRegistro.GetMudId(nodo.ParentNode["name"].InnerText);
            if (mud_id == null)
                throw new XmlInvalidMudException("No se encontró el mud de los personajes en el nodo XML especificado");
            res = new CCharacterCollection();
            foreach (XmlNode nd in nodo.ChildNodes)
            {
                ch = CCharacter.AddCharacterFromXml(nd, mud_id);
                if (ch != null)
                    res.Add(ch);
            }
            return res;
        }
    }
}
