using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace omnimud
{
    /// <summary>
    /// Personaje de un mud. Mud guarda el ID del mud, e ID es la clave con la que CRegistro guarda
    /// sus opciones, alias, triggers, paths y movimientos.
    /// </summary>
    public class CCharacter
    {
        String _name;
        String _password;
        String _mud;
        String _id;

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public String Password
        {
            get { return _password; }
            set { _password = value; }
        }
        public String Mud
        {
            get { return _mud; }
            set { _mud = value; }
        }
        public String ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Escribe el personaje, con sus opciones, alias, triggers, paths y movimientos, en un nodo
        /// "character". La contraseña va cifrada con CEncriptar.
        /// </summary>
        /// <param name="IncludeMud">Si se incluye el mud del personaje (sin sus personajes). Hace falta
        /// para importar el personaje por sí solo; dentro de un mud no se incluye.</param>
        public void WriteXml(XmlTextWriter wrt, bool IncludeMud)
        {
            wrt.WriteStartElement("character");
            wrt.WriteElementString("name", this.Name);
            if (!String.IsNullOrEmpty(this.Password))
                wrt.WriteElementString("password", CEncriptar.CryptString(this.Password));
            if (IncludeMud != false)
                CRegistro.GetMud(this.Mud).WriteXml(wrt, false);
            CRegistro.GetCharacterOptions(this.ID).WriteXml(wrt);
            CAliasCollection als = CRegistro.GetAliases(this.ID);
            if ((als != null) && (als.Count > 0))
                als.WriteXml(wrt);
            CTriggerCollection trs = CRegistro.GetTriggers(this.ID);
            if ((trs != null) && (trs.Count > 0))
                trs.WriteXml(wrt);
            CPathCollection paths = CRegistro.GetPaths(this.ID);
            if ((paths != null) && (paths.Count > 0))
                paths.WriteXml(wrt);
            CMovementCollection movs = CRegistro.GetMovements(this.ID, CRegistro.MovementDeepLevel.Character);
            if ((movs != null) && (movs.Count > 0))
                movs.WriteXml(wrt);
            wrt.WriteEndElement();
        }
        /// <summary>
        /// Guarda el personaje en un fichero XML
        /// </summary>
        public void WriteToXmlFile(String path, bool IncludeMud)
        {
            CXmlOperations.WriteXmlFile(path, wrt => this.WriteXml(wrt, IncludeMud));
        }
        /// <summary>
        /// Añade al mud MudID el personaje de un nodo XML "character". Todo el nodo se lee antes de
        /// guardar nada. Devuelve null si el usuario no quiere sobreescribir uno ya existente.
        /// </summary>
        public static CCharacter AddCharacterFromXml(XmlNode nodo, string MudID)
        {
            COptions opts = null;
            CAliasCollection als = null;
            CPathCollection paths = null;
            CMovementCollection movs = null;
            XmlNode nodo_triggers = null;
            CCharacter ch;
            string id;

            if (nodo == null)
                throw new NullReferenceException("El nodo para el nuevo personaje no puede ser nulo");
            if (nodo.Name != "character")
                throw new XmlInvalidOxfFileException("El nodo para el personaje no tiene un nombre válido");
            ch = new CCharacter();
            foreach (XmlNode nd in nodo.ChildNodes)
            {
                switch (nd.Name)
                {
                    case "name":
                        ch.Name = nd.InnerText;
                        break;
                    case "password":
                        ch.Password = CEncriptar.DecryptString(nd.InnerText);
                        break;
                    case "options":
                        opts = COptions.CreateOptionFromXml(nd);
                        break;
                    case "aliases":
                        als = CAliasCollection.CreateFromXml(nd);
                        break;
                    case "triggers":
                        // Se leen al final, cuando ya se conoce el ID del nuevo personaje
                        nodo_triggers = nd;
                        break;
                    case "paths":
                        paths = CPathCollection.CreateFromXml(nd);
                        break;
                    case "movements":
                        movs = CMovementCollection.CreateFromXml(nd);
                        break;
                }
            }
            if (String.IsNullOrEmpty(ch.Name))
                throw new XmlInvalidOxfFileException("No se encontró el nombre del personaje en el nodo XML especificado");
            //comprobamos si ya existe este personaje en el mud, y preguntamos si se desea sobreescribirlo
            if ((id = CRegistro.GetCharacterId(ch.Name, MudID)) != null)
            {
                if (MessageBox.Show("Ya existe un personaje llamado " + ch.Name + " en el mud " + CRegistro.GetMudName(MudID) +
                    ". ¿Deseas sobreescribirlo?", "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return null;
                if (CRegistro.DeleteCharacter(id) == false)
                    throw new Exception("Error al borrar el personaje");
            }
            if (CRegistro.AddCharacter(ch.Name, ch.Password, MudID) == false)
                throw new Exception("Error al guardar el nuevo personaje");
            ch = CRegistro.GetCharacter(CRegistro.GetCharacterId(ch.Name, MudID));
            if (ch == null)
                throw new Exception("Error al recuperar el identificador del personaje recien guardado");
            if ((opts != null) && (CRegistro.SetCharacterOptions(opts, ch.ID) == false))
                throw new Exception("Error al guardar las opciones del personaje");
            if ((als != null) && (CRegistro.SetAliases(als, ch.ID) == false))
                throw new Exception("Error al guardar los alias del personaje");
            if ((nodo_triggers != null) && (CRegistro.SetTriggers(CTriggerCollection.CreateFromXml(nodo_triggers, ch.ID), ch.ID) == false))
                throw new Exception("Error al guardar los triggers del personaje");
            if ((paths != null) && (CRegistro.SetPaths(paths, ch.ID) == false))
                throw new Exception("Error al guardar los paths del personaje");
            if ((movs != null) && (CRegistro.SetMovements(movs, ch.ID, CRegistro.MovementDeepLevel.Character) == false))
                throw new Exception("Error al guardar los movimientos del personaje");
            return ch;
        }
        /// <summary>
        /// Añade el personaje de un fichero XML escrito por WriteToXmlFile con su mud. Si el mud no
        /// existe, se añade también.
        /// </summary>
        public static void AddCharacterFromXmlFile(String path)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodo, nodo_mud;
            string mud_id;

            doc.XmlResolver = null;
            if (String.IsNullOrEmpty(path))
                throw new ArgumentException("El path debe ser una ruta válida a un fichero XML");
            if (File.Exists(path) == false)
                throw new FileNotFoundException("No se encontró el fichero XML especificado para añadir el personaje");
            doc.Load(path);
            nodo = doc.SelectSingleNode("/character");
            if (nodo == null)
                throw new XmlInvalidOxfFileException("No se encontró el nodo character en el fichero XML especificado");
            if ((nodo_mud = nodo["mud"]) == null || nodo_mud["name"] == null)
                throw new XmlInvalidMudException("No se encontró el mud del personaje en el fichero XML especificado");
            if ((mud_id = CRegistro.GetMudId(nodo_mud["name"].InnerText)) == null)
                mud_id = CMud.AddMudFromXml(nodo_mud).ID;
            AddCharacterFromXml(nodo, mud_id);
        }
    }
}
