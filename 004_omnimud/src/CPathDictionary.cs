/*
 * Keeps the direction dictionary: each CPathDictionary ties a one-character abbreviation to a
 * direction name and to the name of its opposite, and CPathDictionaryCollection holds them in list
 * order and saves and loads them as a pathDictionary element of pathDictionaryEntry elements.
 * Lookups by character scan the list and stop at the first match, so when two entries share an
 * abbreviation only the earlier one is ever found.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;

namespace omnimud
{
    public class CPathDictionary
    {
        /// <summary>
        /// OtherRealDir names the opposite direction and is what CPath returns for each step of a
        /// reversed path.
        /// </summary>
        private string _real_dir;
        private string _other_real_dir;
        /// <summary>
        /// Path strings use this character for the direction; CPath looks up each step by its first
        /// character against it.
        /// </summary>
        private char _abbr_dir;

        public string RealDir
        {
            get { return _real_dir; }
            set { _real_dir = value; }
        }
        public char AbbrDir
        {
            get { return _abbr_dir; }
            set { _abbr_dir = value; }
        }
        public string OtherRealDir
        {
            get { return _other_real_dir; }
            set { _other_real_dir = value; }
        }
        public CPathDictionary(string p_dir, char p_abbr, string p_other)
        {
            this._real_dir = p_dir;
            this._abbr_dir = p_abbr;
            this._other_real_dir = p_other;
        }

        /// <summary>
        /// Leaves all fields unset, AbbrDir being '\0', until CreateFromXml fills them.
        /// </summary>
        public CPathDictionary()
        {
        }
        /// <summary>
        /// Volcado del diccionario de un objeto XML
        /// </summary>
        /// <param name="wrt"></param>
        public void WriteXml(XmlTextWriter wrt)
        {
            wrt.WriteStartElement("pathDictionaryEntry");
            wrt.WriteStartElement("realDir");
            wrt.WriteString(this.RealDir);
            wrt.WriteEndElement();
            wrt.WriteStartElement("abbrDir");
            wrt.WriteString(this.AbbrDir.ToString());
            wrt.WriteEndElement();
            wrt.WriteStartElement("otherDir");
            wrt.WriteString(this.OtherRealDir);
            wrt.WriteEndElement();
            wrt.WriteEndElement();
        }

        /// <summary>
        /// Crea un diccionario de direcciones a partir de un nodo XML
        /// </summary>
        /// <param name="nodo"></param>
        /// <returns></returns>
        public static CPathDictionary CreateFromXml(XmlNode nodo)
        {
            if (nodo == null)
                throw new NullReferenceException("El nodo XML no puede ser nulo");
            // Exactly three children are required, but their names are only checked by the switch
            // below: a child with another name is skipped and its field stays unset, and a
            // repeated name overwrites the earlier value.
            if (nodo.Name != "pathDictionaryEntry" || !nodo.HasChildNodes || nodo.ChildNodes.Count != 3)
                throw new XmlInvalidPathDictionaryException();
            CPathDictionary pd = new CPathDictionary();
            foreach (XmlNode nd in nodo.ChildNodes)
            {
                switch (nd.Name)
                {
                    case "realDir":
                        pd.RealDir = nd.InnerText;
                        break;
                    case "abbrDir":
                        // Only the first character is kept, so "sw" reads back as 's'; an empty
                        // abbrDir element gives an empty array and indexing it throws
                        // IndexOutOfRangeException.
                        pd.AbbrDir = nd.InnerText.ToCharArray()[0];
                        break;
                    case "otherDir":
                        pd.OtherRealDir = nd.InnerText;
                        break;
                }
            }
            return pd;
        }
    }
    /// <summary>
    /// Add does no duplicate check; List.Add returns the new entry's index.
    /// </summary>
    public class CPathDictionaryCollection : CollectionBase
    {
        public int Add(CPathDictionary pd)
        {
            return this.List.Add(pd);
        }
        public void Remove(char abbr)
        {
            // When no entry has that abbreviation, the char indexer yields null and that null is
            // what List.Remove receives.
            this.List.Remove(this[abbr]);
        }
        public void Remove(CPathDictionary pd)
        {
            this.List.Remove(pd);
        }
        public CPathDictionary this[int index]
        {
            get { return (CPathDictionary)this.List[index]; }
            set { this.List[index] = value; }
        }
        /// <summary>
        /// Indexa el objeto CPathDictionaryCollection por su parámetro AbbrDir
        /// </summary>
        /// <param name="abbr"></param>
        /// <returns></returns>
        public CPathDictionary this[char abbr]
        {
            get
            {
                CPathDictionary pt = null;
                foreach (CPathDictionary p in this)
                {
                    if (p.AbbrDir == abbr)
                    {
                        pt = p;
                        break;
                    }
                }
                return pt;
            }
        }

        /// <summary>
        /// Busca en toda la colección CPathDictionaryCollection para averiguar si la patramentor dir está contenida
        /// en la colección.
        /// </summary>
        /// <param name="dir">Dirección a averigar si está contenida en la colección</param>
        ///             <returns></returns>
        public bool IsKnownDirection(string dir)
        {
            bool known = false;
            // A one-character dir is tried as an abbreviation first and, failing that, still
            // compared to every RealDir. With an entry ('s', "Sur"), "s" and "Sur" give true and
            // "sur" gives false, since the comparison is case-sensitive.
            if (dir.Length == 1 && this[dir.ToCharArray()[0]] != null)
            {
                return true;
            }
            foreach (CPathDictionary pd in this)
            {
                if (pd.RealDir == dir) { known = true; break; }
            }
            return known;
        }
        /// <summary>
        /// Volcado del diccionario completo
        /// </summary>
        /// <param name="wrt"></param>
        public void WriteXml(XmlTextWriter wrt)
        {
            wrt.WriteStartElement("pathDictionary");
            for (int i = 0; i < this.Count; i++)
            {
                this[i].WriteXml(wrt);
            }
            wrt.WriteEndElement();
        }

        /// <summary>
        /// Crea un diccionario CPathDictionaryCollection completo a partir de un XML
        /// </summary>
        /// <param name="nodo"></param>
        /// <returns></returns>
        public static CPathDictionaryCollection CreateFromXml(XmlNode nodo)
        {
            if (nodo == null)
                throw new NullReferenceException("El nodo XML para obtener el diccionario de paths  no puede ser un objeto nulo");
            // Every child node, a comment node included, goes to CPathDictionary.CreateFromXml, so
            // one malformed child makes the whole load throw and no collection is returned.
            if (nodo.Name != "pathDictionary")
                throw new XmlInvalidPathDictionaryException();
            CPathDictionaryCollection pdc = new CPathDictionaryCollection();
            CPathDictionary pd;
            foreach (XmlNode pd_node in nodo.ChildNodes)
            {
                pd = CPathDictionary.CreateFromXml(pd_node);
                pdc.Add(pd);
            }
            return pdc;
        }
    }
}
