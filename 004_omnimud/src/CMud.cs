using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// ID is the key passed to CRegistro to load this mud's options, movements, path dictionary and
    /// characters. WriteXml depends on it being set.
    /// </summary>
    public class CMud
    {
        String _name;
        String _host;
        int _port;
        String _save_command;
        String _quit_command;
        String _id;
        String _process_rule;
        String _sound_directory;
        String _default_character;

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
        
        public String Host
        {
            get { return _host; }
            set { _host = value; }
            
        }
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }
        
        public String SaveCommand
        {
            get { return _save_command; }
            set { _save_command = value; }            
        }
        
        public String QuitCommand
        {
            get { return _quit_command; }
            set { _quit_command = value; }            
        }
        
        public String ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public String ProcessRule
        {
            get { return _process_rule; }
            set { _process_rule = value; }
        }

        public String SoundDirectory
        {
            get { return _sound_directory; }
            set { _sound_directory = value; }
        }
        /// <summary>
        /// Devuelve o establece el nombre del personaje a invocar cuando se inicia una conexión con el mud
        /// </summary>
        public String DefaultCharacter
        {
            get { return _default_character; }
            set { _default_character = value; }
        }

        /// <summary>
        /// Obtiene toda la información del mud actual, incluyendo las opciones, movimientos, diccionario de paths
        /// y personajes, en un nodo XML en el stream especificado
        /// </summary>
        /// <param name="wrt">Stream de tipo XmlTextWriter donde se escribirán los datos del mud</param>
        public void WriteXml(XmlTextWriter wrt, bool IncludeCharacters)
        {
            // Name, host and port are always written first. AddMudFromXml matches children by name
            // and needs at least three of them.
            wrt.WriteStartElement("mud");
            //Primero el nombre, host y puerto
            wrt.WriteStartElement("name");
            wrt.WriteString(this.Name);
            wrt.WriteEndElement();
            wrt.WriteStartElement("host");
            wrt.WriteString(this.Host);
            wrt.WriteEndElement();
            wrt.WriteStartElement("port");
            // The port is written as decimal text, and import parses it back with Convert.ToInt32.
            wrt.WriteString(this.Port.ToString());
            wrt.WriteEndElement();
            // Save and quit commands are omitted when null or empty. On import a missing element
            // leaves the property null.
            if (!String.IsNullOrEmpty(this.SaveCommand))
            {
                wrt.WriteStartElement("saveCommand");
                wrt.WriteString(this.SaveCommand);
                wrt.WriteEndElement();
            }
            if (!String.IsNullOrEmpty(this.QuitCommand))
            {
                wrt.WriteStartElement("quitCommand");
                wrt.WriteString(this.QuitCommand);
                wrt.WriteEndElement();
            }
            // These two elements are always written. A null value still produces an empty element,
            // which imports as an empty string rather than null.
            wrt.WriteStartElement("processRules");
            wrt.WriteString(ProcessRule);
            wrt.WriteEndElement();
            wrt.WriteStartElement("soundDirectory");
            wrt.WriteString(this.SoundDirectory);
            wrt.WriteEndElement();
            // The default character is exported only when characters are included.
            if ((!String.IsNullOrEmpty(this._default_character)) & (IncludeCharacters != false))
            {
                wrt.WriteStartElement("defaultCharacter");
                wrt.WriteString(this._default_character);
                wrt.WriteEndElement();
            }

            //Ahora las opciones de este mud...
            COptions opc = CRegistro.GetMudOption(this.ID);
            opc.WriteXml(wrt);

            //Ahora los movimientos de este mud, si es que tiene
            CMovementCollection movs = CRegistro.GetMovements(this.ID, CRegistro.MovementDeepLevel.Mud);
            if ((movs != null) && (movs.Count > 0))
                movs.WriteXml(wrt);
            CPathDictionaryCollection dic = CRegistro.GetPathsDictionary(this.ID);
            if ((dic != null) && (dic.Count > 0))
                dic.WriteXml(wrt);
            //Ahora los personajes que están asociados a este mud
            if (IncludeCharacters != false)
            {
                CCharacterCollection pjs = CRegistro.GetCharacters(this.ID);
                if ((pjs != null) && (pjs.Count > 0))
                    pjs.WriteXml(wrt);
            }

            wrt.WriteEndElement();
        }
        /// <summary>
        /// Guarda todas las opciones del mud, incluyendo movimientos, diccionario de paths, etc. en un fichero
        /// XML especificado en el path dado
        /// </summary>
        /// <param name="path">Ruta del fichero a escribir con todos los datos del MUD</param>
        public void WriteToXmlFile(String path, bool IncludeCharacters)
        {
            CXmlOperations.WriteXmlFile(path, wrt => this.WriteXml(wrt, IncludeCharacters));
        }
        /// <summary>
        /// Añade un nuevo mud con las opciones leídas de un nodo XML
        /// </summary>
        /// <param name="nodo"></param>
        /// <returns></returns>
        public static CMud AddMudFromXml(XmlNode nodo)
        {
            // The whole node is parsed before anything is stored. Storage then follows a fixed
            // order: mud, options, movements, paths, characters. Returns null when the user
            // declines to overwrite.
            COptions opts = null;
            CPathDictionaryCollection dic = null;
            CMovementCollection movs = null;
            CMud new_mud = null;
            string old_id;
            XmlNode nodo_chars = null;

            //Comprobamos antes que nada que el nodo sea válido...
            if (nodo == null)
                throw new NullReferenceException("El nodo para el nuevo mud no puede ser nulo");
            if (nodo.Name != "mud")
                throw new XmlInvalidMudException("El nodo para el mud no tiene un name válido");
            if (nodo.HasChildNodes == false)
                throw new XmlInvalidMudException("No se encontró información sobre el mud en el nodo XML especificado");
            // At least three child nodes of any kind are required, matching the name, host and
            // port that are always exported.
            if (nodo.ChildNodes.Count < 3)
                throw new XmlInvalidMudException("No hay información suficiente del mud en el nodo XML especificado");
            
            //Ahora vamos leyendo los datos de este mud en concreto
            new_mud = new CMud();

            // Unknown elements are ignored, and a repeated element keeps its last value.
            foreach (XmlNode nd in nodo.ChildNodes)
            {
                switch (nd.Name)
                {
                    case "name":
                        new_mud.Name = nd.InnerText;
                        break;
                    case "host":
                        new_mud.Host = nd.InnerText;
                        break;
                    case "port":
                        // A bad port throws FormatException or OverflowException here, before
                        // anything has been stored.
                        new_mud.Port = Convert.ToInt32(nd.InnerText);
                        break;
                    case "saveCommand":
                        new_mud.SaveCommand = nd.InnerText;
                        break;
                    case "quitCommand":
                        new_mud.QuitCommand = nd.InnerText;
                        break;
                    case "processRules":
                        new_mud.ProcessRule = nd.InnerText;
                        break;
                    case "defaultCharacter":
                        new_mud.DefaultCharacter = nd.InnerText;
                        break;
                    case "soundDirectory":
                        new_mud.SoundDirectory = nd.InnerText;
                        break;
                    case "options":
                        opts = COptions.CreateOptionFromXml(nd);
                        break;
                    case "movements":
                        movs = CMovementCollection.CreateFromXml(nd);
                        break;
                    case "pathDictionary":
                        dic = CPathDictionaryCollection.CreateFromXml(nd);
                        break;
                    case "characters":
                        // Only the node is kept here. Characters are added last, after the mud and
                        // its settings are stored.
                        nodo_chars = nd;
                        break;
                    default:
                        break;
                }
            }
            //comprobamos si ya existe este mud, y preguntamos si se desea sobreescribirlo
            old_id = CRegistro.GetMudId(new_mud.Name);
            if (old_id != null)
            {
                CCharacterCollection pjs = null;

                if (MessageBox.Show("Ya existe un mud llamado " + new_mud.Name + ". ¿Deseas sobreescribirlo?", "Pregunta", 
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return null;
                // The second confirmation appears only when the existing mud has characters,
                // because deleting it also removes them.
                if ((((pjs = CRegistro.GetCharacters(old_id)) != null) && (pjs.Count > 0)) &&
                    (MessageBox.Show("Si sobreescribes este mud con el que estás importando, es posible que se pierdan personajes, " +
                                    "ya que al borrar el actual, también se borrarán los personajes asociados al mismo. Por tanto, " +
                                     "si dichos personajes no se encuentran incluidos en el mud que estás importando, dichos personajes " +
                                    "se perderán. ¿Seguro que deseas continuar?", "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No))
                    return null;
                
                //borramos el mud antiguo...
                if (CRegistro.DeleteMud(old_id, true) == false)
                    throw new Exception("Error al borrar el mud");
            }
            //Guardamos primero todo lo demás
            //primero el nuevo mud...
            if (CRegistro.AddMud(new_mud.Name, new_mud.Host, new_mud.Port, new_mud.SaveCommand, new_mud.QuitCommand, new_mud.ProcessRule, new_mud.SoundDirectory) == false)
                throw new Exception("Error al guardar el nuevo mud");
            string pj_defecto = new_mud.DefaultCharacter;
            //Obtenemos su identificador...
            new_mud = CRegistro.GetMud(CRegistro.GetMudId(new_mud.Name));
            if (new_mud == null)
                throw new Exception("Error al recuperar el identificador del mud recien guardado");
            //Ahora las opciones
            if ((opts != null) && (CRegistro.SetMudOptions(opts, new_mud.ID) == false))
                throw new Exception("Error al guardar las opciones para el mud");
            //Ahora sus movimientos
            if (((movs != null) && (movs.Count > 0)) && (CRegistro.SetMovements(movs, new_mud.ID, CRegistro.MovementDeepLevel.Mud) == false))
                throw new Exception("Error al guardar los movimientos para el nuevo mud");
            //Ahora los paths utilizados en la compresión del auto-mapeado para este mud
            if (((dic != null) && (dic.Count > 0)) && (CRegistro.SetPathsDictionary(dic, new_mud.ID) == false))
                throw new Exception("Error al guardar el diccionario de direcciones de paths para el nuevo mud");
            //Ahora los personajes...
            if ((nodo_chars != null) && (nodo_chars.HasChildNodes != false))
                CCharacterCollection.AddCharactersFromXml(nodo_chars);
            //...y su personaje predeterminado, ya entre ellos
            if (!String.IsNullOrEmpty(pj_defecto))
                CRegistro.SetDefaultCharacter(new_mud.ID, CRegistro.GetCharacterId(pj_defecto, new_mud.ID));
            //Por último retornamos los datos del nuevo mud
            return new_mud;
        }
        /// <summary>
        /// Añade todas las opciones y otros parámetros (como movimientos, personajes, etc.) desde un fichero XML
        /// </summary>
        /// <param name="path">Ruta del fichero XML a leer</param>
        public static void AddMudFromXmlFile(String path)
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
            // Load throws XmlException on malformed XML.
            doc.Load(path);
            // The root must be a single mud element. Files with a muds root are read by
            // CMudCollection.AddMudsFromXmlFile.
            nodo = doc.SelectSingleNode("/mud");
            if (nodo == null)
                throw new XmlInvalidMudException("No se encontró el nodo mud en el fichero XML especificado");
            // The result is discarded, so a declined overwrite ends without notice.
            AddMudFromXml(nodo);
        }
    }
}
