using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace omnimud
{
    /// <summary>
    /// A named route stored as a direction string such as 22s3e. The direction dictionary is needed
    /// only to reverse it.
    /// </summary>
    public class CPath
    {
        private string _name;
        private string _path;
        private CPathDictionaryCollection _ptd_col;

        public string Name { get { return _name; } 
            set { _name = value; }
        }
        public string Path { get { return _path; } 
            set { _path = value; } 
        }
        public CPathDictionaryCollection PtdCol { get { return _ptd_col; } 
            set { _ptd_col = value; } 
        }
        public string ReversePath
        {
            get {
                // Only ReversePath needs the dictionary. PathExpanded and PathCollapsed work
                // without it.
                if (_ptd_col == null)
                    throw new NullReferenceException("Para utilizar esta propiedad debe estar definida la propiedad PtdCol.");
                string r;
                // Null is returned when there is no step or any step has no dictionary entry.
                if(!BuildReversePath(this, out r)) return null;
                return r;
            }
        }
        public string PathExpanded
        {
            get { return ExpandPath(_path); }
        }
        public string PathCollapsed
        {
            get { return CollapsePath(_path); }
        }
        /// <summary>
        /// This constructor leaves PtdCol null, so ReversePath throws until it is set.
        /// CreatePathFromXml uses this constructor.
        /// </summary>
        public CPath(string nombre, string direcciones) 
        {
            Name = nombre;
            Path = direcciones;
        }
        public CPath(string nombre, string direcciones, CPathDictionaryCollection ptdc)
        {
            this._name = nombre;
            this._path = direcciones;
            this._ptd_col = ptdc;
        }
        /// <summary>
        /// Construye el path de la inversa de una ruta dada.
        /// Ej. con un camino 22s3e, el camino inverso seria w3n22n.
        /// </summary>
        /// <param name="unpath"></param>
        /// <param name="reversed"></param>
        /// <returns></returns>
        private bool BuildReversePath(CPath unpath, out string reversed)
        {
            // Expanding before splitting leaves one single-letter step per move. For example, 2se
            // gives s, s, e, and the result is opposite(e), opposite(s), opposite(s).
            reversed = null;
            string expanded = ExpandPath(this._path);
            if (String.IsNullOrEmpty(expanded)) return false;
            string[] path = SplitPath(expanded);
            string[] spath = new string[path.Length];
            int i, itemp=path.Length-1;
            bool all_go = true;
            for (i = 0; i < path.Length; i++)
            {
                // Writing from the end of the array reverses the order of the steps.
                spath[itemp] = ReverseDirection(path[i], this._ptd_col);
                if (spath[itemp] == null) all_go = false;
                itemp--;
            }
            // Steps are joined one per line, which gives one command per line.
            reversed = String.Join("\n", spath);
            return all_go;
        }
        /// <summary>
        /// Obtiene el nombre de la inversa de una dirección en base a un 
        /// diccionario de direcicones.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="PdtCol"></param>
        /// <returns></returns>
        private string ReverseDirection(string d, CPathDictionaryCollection PdtCol)
        {
            if (String.IsNullOrEmpty(d)||PdtCol ==null) return null;
            // Only the first character of the step is used as the key.
            CPathDictionary PathEncontrado = PdtCol[d.ToCharArray()[0]];
            if (PathEncontrado == null) return null;
            return PathEncontrado.OtherRealDir;
        }
        /// <summary>
        /// Volcado del path a im objeto XML
        /// </summary>
        /// <param name="wrt"></param>
        public void WriteXml(XmlTextWriter wrt)
        {
            wrt.WriteStartElement("path");
            wrt.WriteAttributeString("name", this.Name);
            wrt.WriteAttributeString("path", this.Path);
            wrt.WriteEndElement();
        }
        /// <summary>
        /// Determina si el path especificado es igual que la referencia al objeo actual
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // obj is typed object, so this compares references. It does not use the Name and Path
            // comparison of operator==.
            return this == obj;
        }
        
        /// <summary>
        /// Crea un path a partir de un nodo XML
        /// </summary>
        /// <param name="nodo"></param>
        /// <returns></returns>
        public static CPath CreatePathFromXml(XmlNode nodo)
        {
            XmlAttribute att_name, att_path;
            // Both attributes must exist, and neither may contain what
            // CRegistro.CountainRegSeparator reports. Otherwise the node is rejected.
            if (nodo.Attributes == null || (att_name = nodo.Attributes["name"]) == null || (att_path=nodo.Attributes["path"]) == null
                || CRegistro.CountainRegSeparator(att_name.Value) || CRegistro.CountainRegSeparator(att_path.Value))
                    throw new XmlInvalidPathException();
            return new CPath(att_name.Value, att_path.Value);
        }
        
        /// <summary>
        /// Determina si los valore internos de a y b son iguales
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator==(CPath a, CPath b)
        {
            if (Object.ReferenceEquals(a, b)) return true;
            if (((object)a == null) || ((object)b == null)) return false;
            return a.Name == b.Name && a.Path == b.Path;
        }

        /// <summary>
        /// Determina si los valore internos de a y b son diferentes
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator!=(CPath a, CPath b)
        {
            if (Object.ReferenceEquals(a, b)) return false;
            if (((object)a == null) || ((object)b == null)) return true;
            return a.Name != b.Name || a.Path != b.Path;
        }

        /// <summary>
        /// Separa un path en sus diferentes elementos. Ej. el path 11se7s2wn se separa en 11s, e, 7s, 2w y n
        /// </summary>
        /// <param name="p_path">El path que se desea separar</param>
        /// <returns>Un array con los pasos del path</returns>
        public static string[] SplitPath(string p_path)
        {
            // Every non-digit closes a step together with the digits before it, so "sur" gives s,
            // u, r. An empty string returns null, not an empty array.
            string[] ret = null;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < p_path.Length; i++)
            {
                sb.Append(p_path.Substring(i, 1));
                if (!Regex.IsMatch(p_path.Substring(i, 1), "^\\d$"))
                {
                    if (ret == null)
                        ret = new string[1];
                    else
                        Array.Resize<string>(ref ret, ret.Length + 1);
                    ret[ret.Length - 1] = sb.ToString();
                    sb.Remove(0, sb.Length);
                }
                else if (i == (p_path.Length - 1) && Regex.IsMatch(sb.ToString(), "^\\d+$"))
                    throw new InvalidPathException(); // No puede acabar en numeros
            }

            return ret;
        }

        /// <summary>
        /// Indica si el path especificado es válido o no, es decir, si todas sus partes (h,s,n,h,o,e,...) no indican una dirección desconocida de las especificadas por el diccionario de direcciones.
        /// </summary>
        /// <param name="unpath">El path a comprobar de validez</param>
        /// <param name="PdtCol">El diccionario de direcciones</param>
        /// <returns>Si el path es válido o no se supo si es válido</returns>
        public static bool IsValid(string unpath, CPathDictionaryCollection PdtCol)
        {
            if (String.IsNullOrEmpty(unpath)||PdtCol==null) return false;
            string[] split;
            // Trailing digits make the path invalid here instead of throwing.
            try { split = SplitPath(ExpandPath(unpath)); }
            catch (InvalidPathException) { return false; }
            // A path whose counts are all zero expands to nothing and has no step.
            if (split == null) return false;
            for (int i = 0; i < split.Length;i++)
            {
                // After expansion each step is one letter, so its first character is the whole
                // step.
                if(PdtCol[split[i].ToCharArray()[0]]==null) return false;
            }
            return true;
        }

        /// <summary>
        /// Expande un path que esté colapsado. Ej.12s9w4n se expande a: sssssssssssswwwwwwwwwnnnn
        /// </summary>
        /// <param name="unpath">El path a expandir</param>
        /// <returns>La cadena del path expandido</returns>
        public static string ExpandPath(string unpath)
        {
            string rpath = "";
            if (String.IsNullOrEmpty(unpath)) return null;
            string[] split = SplitPath(unpath);
            string dir;
            int num;
            foreach (string s in split)
            {
                char[] chr = s.ToCharArray();
                int pos;
                for (pos = 0; pos < chr.Length; pos++)
                {
                    // The count is the leading digits, and a step without digits counts once. For
                    // example, "12s" gives 12 and "s".
                    if (!Int32.TryParse(chr[pos].ToString(), out num)) break;
                }
                if (pos > 0)
                    num = Int32.Parse(s.Substring(0, pos));
                else
                    num = 1;
                dir = s.Substring(pos);
                // A count of zero, as in "0s", adds nothing.
                for (pos = 0; pos < num; pos++)
                    rpath += dir;
            }
            return rpath;
        }

        /// <summary>
        /// Colapsa el path. De esa manera un path en su forma normal ssw se convierte en 2sw
        /// </summary>
        /// <param name="unpath">El path a colapsar</param>
        /// <returns>El path colapsado</returns>
        public static string CollapsePath(string unpath)
        {
            string[] split;
            string[] retorno = null;
            if (String.IsNullOrEmpty(unpath)) return null;
            // Expanding first lets collapsed input merge again. For example, "s2s" becomes "sss"
            // and then "3s".
            split = SplitPath(ExpandPath(unpath));
            int conta = 0;

            for (int i = 0; i < split.Length; i++)
            {
                conta++;
                // A run ends at the last step or where the next step differs. A run of one is
                // written without a number.
                if (i == (split.Length - 1) || split[i] != split[i + 1])
                {
                    if (retorno == null)
                        retorno = new string[] { (conta > 1 ? conta.ToString() : "") + split[i] };
                    else
                    {
                        Array.Resize(ref retorno, retorno.Length + 1);
                        retorno[retorno.Length - 1] = (conta > 1 ? conta.ToString() : "") + split[i];
                    }
                    conta = 0;
                }
            }
            return String.Join("", retorno);
        }

        /// <summary>
        /// Normaliza una dirección. Ej. la dirección "s" equivaldría a "Sur", o viceversa, "Sur" equivaldría a "s"
        /// </summary>
        /// <param name="d">La dirección a normalizar</param>
        /// <returns>La dirección deseada</returns>
        public static string NormaliceDirection(string d, CPathDictionaryCollection PdtCol)
        {
            if (PdtCol == null) return null;
            // Only the first character of d is looked up, and the match is case-sensitive. An
            // empty d throws IndexOutOfRangeException.
            CPathDictionary PathEncontrado = PdtCol[d.ToCharArray()[0]];
            if (PathEncontrado == null) return null;
            return PathEncontrado.RealDir;
        }

        /// <summary>
        /// Abrevia una dirección. Ej. la dirección "Southwest equivaldría a "f" 
        /// </summary>
        /// <param name="dir">La dirección a normalizar</param>
        /// <returns>La dirección deseada</returns>
        public static char AbbrDirection(string dir, CPathDictionaryCollection PtdCol)
        {
            // A single character is tried as an abbreviation first. Otherwise the text must equal
            // a RealDir exactly. (char)0 means the direction is unknown.
            if (dir.Length == 1)
            {
                CPathDictionary PathEncontrado = PtdCol[dir.ToCharArray()[0]];
                if (PathEncontrado != null) return PathEncontrado.AbbrDir;
            }
            foreach (CPathDictionary pdc in PtdCol)
            {
                if (pdc.RealDir == dir) return pdc.AbbrDir;
            }
            return (char)0;
        }
    }
    /// <summary>
    /// Lista de paths utilizada en CRegistro
    /// </summary>
    public class CPathCollection : CollectionBase
    {
        /// <summary>
        /// Añade un path a la colección
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public int Add(CPath path)
        {
            return this.List.Add(path);
        }
        /// <summary>
        /// Elimina un path a la colección
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public void Remove(CPath path)
        {
            // Removal is by name, so the first path with that name goes, even if it is a different
            // object.
            CPath resul;
            if ((resul = this[path.Name]) != null)
                this.List.Remove(resul);
        }
        /// <summary>
        /// Obtiene un path en base a su indice en la colección
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CPath this[int index]
        {
            get { return (CPath)this.List[index]; }
            set { this.List[index] = value; }
        }
        /// <summary>
        /// Obtiene un path en base a su nombre dentro de la colección
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public CPath this[string name]
        {
            get
            {
                CPath pt = null;
                // The first path whose name matches exactly, case-sensitively, wins.
                foreach (CPath p in this)
                {
                    if (p.Name == name)
                    {
                        pt = p;
                        break;
                    }
                }
                return pt;
            }
        }

        /// <summary>
        /// Volcado de los paths en un objeto XML
        /// </summary>
        /// <param name="wrt"></param>
        public void WriteXml(XmlTextWriter wrt)
        {
            wrt.WriteStartElement("paths");
            for (int i = 0; i < this.Count; i++)
            {
                this[i].WriteXml(wrt);
            }
            wrt.WriteEndElement();
        }
        /// <summary>
        /// Exporta una lista de paths en formato XML
        /// </summary>
        /// <param name="path">Ruta del fichero a guardar</param>
        public void ExportToXml(string path)
        {
            CXmlOperations.WriteXmlFile(path, this.WriteXml);
        }
        /// <summary>
        /// Importa una lista de paths a partir de un fichero XML de procedencia
        /// </summary>
        /// <param name="path">Ruta del fichero XML</param>
        public void ImportFromXml(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No se encontró el fichero OXF especificado para importar los paths.");
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNode nodo = doc.SelectSingleNode("/paths");
            if (nodo == null)
                throw new XmlInvalidOxfFileException("No se encontró el nodo raíz paths en el fichero XML especificado.");
            XmlNodeList listpaths = nodo.ChildNodes;
            int total_imports = 0;
            CPath op, np;
            foreach (XmlNode pt in listpaths)
            {
                // An invalid child throws out of the loop, and the paths imported before it stay
                // in the collection.
                np = CPath.CreatePathFromXml(pt);
                // On a duplicate name the user is asked. Yes overwrites only Path on the existing
                // object. No skips the entry and it is not counted.
                if ((op = this[np.Name]) != null)
                {
                    if (MessageBox.Show("Ya existe un path llamado " + op.Name + ". ¿Deseas sobreescribirlo?", "Atención", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) continue;
                    op.Path = np.Path;
                }
                else
                    this.Add(np);
                total_imports++;
            }
            MessageBox.Show(total_imports.ToString() + " paths importados.", "Omnimud", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Crea una colección CPathCollection a partir de un nodo XML
        /// </summary>
        /// <param name="nodo"></param>
        /// <returns></returns>
        public static CPathCollection CreateFromXml(XmlNode nodo)
        {
            if (nodo == null)
                throw new NullReferenceException("El nodo XML ara obtener los paths no puede ser nulo");
            if (nodo.Name != "paths")
                throw new XmlInvalidPathException("El nodo principal de paths no tiene el name adecuado");
            CPathCollection pc = new CPathCollection();
            CPath np;
            foreach (XmlNode path in nodo.ChildNodes)
            {
                // Duplicate names are not checked here. Lookups by name will then find only the
                // first one.
                np = CPath.CreatePathFromXml(path);
                pc.Add(np);
            }
            return pc;
        }
    }
    public sealed class InvalidPathException : ArgumentException
    {
        public InvalidPathException() :
            base("El path especificado no es válido. Asegúrate de haberlo escrito correctamente.") { }
        public InvalidPathException(String msg) : base(msg) { }
        public InvalidPathException(String msg,Exception inn) : base(msg,inn) { }
        public InvalidPathException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext cnt) : base(info,cnt) { }
    }
}
