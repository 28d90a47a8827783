using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace omnimud
{
    /// <summary>
    /// Alias ordenados por comando: la clave es el comando y el valor la acción. El indexador por
    /// posición devuelve un CAlias; el de SortedList (por comando) devuelve la acción.
    /// </summary>
    public class CAliasCollection : SortedList
    {
        public CAlias this[int index]
        {
            get { return new CAlias((string)GetKey(index), (string)GetByIndex(index)); }
        }
        public void AddAlias(CAlias al)
        {
            Add(al.Command, al.Action);
        }
        public void RemoveAlias(string command)
        {
            Remove(command);
        }
        /// <summary>
        /// Escribe los alias en un nodo "aliases", un elemento "alias" por alias
        /// </summary>
        public void WriteXml(XmlTextWriter wrt)
        {
            wrt.WriteStartElement("aliases");
            for (int i = 0; i < Count; i++)
            {
                wrt.WriteStartElement("alias");
                wrt.WriteAttributeString("command", this[i].Command);
                wrt.WriteAttributeString("action", this[i].Action);
                wrt.WriteEndElement();
            }
            wrt.WriteEndElement();
        }
        /// <summary>
        /// Exporta los alias a un fichero XML
        /// </summary>
        public void ExportToXml(string path)
        {
            CXmlOperations.WriteXmlFile(path, this.WriteXml);
        }
        /// <summary>
        /// Añade los alias de un fichero XML, preguntando antes de sobreescribir uno existente
        /// </summary>
        public void ImportFromXml(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("No se encontró el fichero OXF especificado para importar los alias.");
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            XmlNode nodo = doc.SelectSingleNode("/aliases");
            if (nodo == null)
                throw new XmlInvalidAliasException("No se encontró el nodo raíz aliases en el fichero XML especificado.");
            CAliasCollection imp = CreateFromXml(nodo);
            int total_imports = 0;
            for (int i = 0; i < imp.Count; i++)
            {
                CAlias al = imp[i];
                if (this[al.Command] != null && MessageBox.Show("Ya existe un alias con el comando " + al.Command +
                    ". ¿Deseas sobreescribirlo?", "Atención", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    continue;
                this[al.Command] = al.Action;
                total_imports++;
            }
            MessageBox.Show(total_imports.ToString() + " alias importado" + ((total_imports != 1) ? "s" : "") + ".", "Omnimud",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Crea una colección de alias a partir de un nodo XML "aliases"
        /// </summary>
        public static CAliasCollection CreateFromXml(XmlNode nodo)
        {
            if (nodo == null)
                throw new NullReferenceException("El nodo XML para obtener los alias no puede ser nulo");
            if (nodo.Name != "aliases")
                throw new XmlInvalidAliasException("El nodo principal de alias no tiene el nombre adecuado");
            CAliasCollection res = new CAliasCollection();
            XmlAttribute com, act;
            foreach (XmlNode nd in nodo.ChildNodes)
            {
                if (nd.Name != "alias" || (com = nd.Attributes["command"]) == null || (act = nd.Attributes["action"]) == null
                    || com.Value.Length == 0 || CRegistro.CountainRegSeparator(com.Value) || CRegistro.CountainRegSeparator(act.Value))
                    throw new XmlInvalidAliasException("Hay un alias no válido en el fichero XML especificado.");
                res[com.Value] = act.Value;
            }
            return res;
        }
    }
}
