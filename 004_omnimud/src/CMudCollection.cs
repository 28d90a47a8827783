using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// Name lookup returns the first match. Add does not check for duplicate names.
    /// </summary>
    public class CMudCollection : CollectionBase
    {
        /// <summary>
        /// Obtiene o establece una instancia de la colección, indicando el orden
        /// </summary>
        /// <param name="index">Orden del elemento de la colección a obtener o establecer</param>
        /// <returns>Si se trata de acceder a un índice fuera de la colección, lanza una excepción.</returns>
        public CMud this[int index]
        {
            get { return (CMud)List[index]; }
            set { List[index] = value; }
        }
        /// <summary>
        /// Obtiene una instancia de CMud indicando su nombre
        /// </summary>
        /// <param name="name">Nombre del mud que se busca</param>
        /// <returns>Si no se encuentra, devuelve nulo</returns>
        public CMud this[string name]
        {
            // The lookup is a linear, case-sensitive scan that returns null when no name matches.
            get
            {
                foreach (CMud mud in List)
                {
                    if (mud.Name == name)
                        return mud;
                }
                return null;
            }
        }
        /// <summary>
        /// Añade un elemento a la colección
        /// </summary>
        /// <param name="mud">CMud a añadir como elemento de la colección</param>
        /// <returns>Devuelve el orden en el que se añadió el nuevo elemento</returns>
        public int Add(CMud mud)
        {
            return List.Add(mud);
        }
        /// <summary>
        /// Borra un objeto de la colección
        /// </summary>
        /// <param name="mud">Objeto a eliminar de la colección</param>
        public void Remove(CMud mud)
        {
            List.Remove(mud);
        }
        /// <summary>
        /// Añade un elemento a la colección
        /// </summary>
        /// <param name="index">Orden en la colección en el que se añadirá el elemento</param>
        /// <param name="mud">Elemento a añadir en la colección</param>
        public void Insert(int index, CMud mud)
        {
            List.Insert(index, mud);
        }
        /// <summary>
        /// Escribe todos los mud contenidos en esta colección en el nodo XML "muds"
        /// </summary>
        /// <param name="wrt">XmlTextWriter en el que se escribirá la información</param>
        public void WriteXml(XmlTextWriter wrt, bool IncludeCharacters)
        {
            // Writes one mud element per item. Each item's export loads its settings from
            // CRegistro by ID.
            wrt.WriteStartElement("muds");

            foreach (CMud mud in this)
                mud.WriteXml(wrt, IncludeCharacters);

            wrt.WriteEndElement();
        }
        /// <summary>
        /// Guarda toda la información de los muds en el fichero especificado.
        /// El fichero vendrá especificado con el path otorgado
        /// </summary>
        /// <param name="path">Fichero en el que guardar</param>
        public void WriteToXmlFile(String path, bool IncludeCharacters)
        {
            CXmlOperations.WriteXmlFile(path, wrt => this.WriteXml(wrt, IncludeCharacters));
        }
        /// <summary>
        /// Añade todos los muds contenidos en un objeto XML con nombre "muds".
        /// </summary>
        /// <param name="nodo">Nodo del objeto XMLDocument desde el que obtener los muds.</param>
        /// <returns></returns>
        public static CMudCollection AddMudsFromXml(XmlNode nodo)
        {
            // Returns only the muds actually imported. Declined overwrites come back null and are
            // skipped. The first exception stops the loop, and muds imported before it stay
            // stored.
            CMudCollection res;

            if (nodo == null)
                throw new NullReferenceException("El nodo para los nuevos muds no puede ser nulo");
            if (nodo.Name != "muds")
                throw new XmlInvalidMudException("El nodo para los muds no tiene un name válido");
            if (nodo.HasChildNodes == false)
                throw new XmlInvalidMudException("No se encontró información sobre los muds en el nodo XML especificado");

            //Lo primero que hacemos es crear una nueva colección donde se guardarán los muds
            res = new CMudCollection();

            CMud mud;
            // Every child goes to CMud.AddMudFromXml, which rejects any node not named mud. An XML
            // comment child therefore aborts the import.
            foreach (XmlNode nd in nodo.ChildNodes)
            {
                mud = CMud.AddMudFromXml(nd);
                if (mud != null)
                    res.Add(mud);
            }
            return res;
        }
        /// <summary>
        /// Añade un conjunto de muds desde un fichero XML
        /// </summary>
        /// <param name="path">Ruta del fichero XML a leer</param>
        public static CMudCollection AddMudsFromXmlFile(String path)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodo;

            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            doc.XmlResolver = null;
            if (String.IsNullOrEmpty(path))
                throw new ArgumentException("El path debe ser una ruta válida a un fichero XML");
            if (File.Exists(path) == false)
                throw new FileNotFoundException("No se encontró el fichero XML especificado para añadir el mud");
            doc.Load(path);
            // The root must be muds. Single-mud files with a mud root are read by
            // CMud.AddMudFromXmlFile.
            nodo = doc.SelectSingleNode("/muds");
            if (nodo == null)
                throw new XmlInvalidMudException("No se encontró el nodo mud en el fichero XML especificado");
            return AddMudsFromXml(nodo);
        }
    }
}
