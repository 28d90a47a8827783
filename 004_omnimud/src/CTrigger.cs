/*
 * Holds one trigger definition: the text it reacts to (Happen), what it does (What, with Action
 * text and a Sound file), matching flags, a Guid and an optional code signature. WriteXml stores
 * it as a trigger element, and CreateTriggerFromXml rebuilds and validates it from one, drawing a
 * fresh Guid from CreateGuid when the element has none. For Sharp and VBNet triggers, CompileCode
 * wraps the user code in BaseCodeCSharp or BaseCodeVB and compiles it to a DLL under
 * GetUserTriggerPath. VerifyTriggerCodeSignature checks a Base64 RSA signature over the trimmed
 * code. DynamicCode and IsExecutting are only stored here, for callers to set and read.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using System.Security.Cryptography;

namespace omnimud
{
    public class CTrigger
    {
        #region enumeraciones
        /// <summary>
        /// Stored in XML as its integer value by WriteXml and cast back by CreateTriggerFromXml, so
        /// reordering the members changes what saved files mean. SendCommand, as 0, is also the
        /// value a trigger gets when its element has no type.
        /// </summary>
        public enum TriggerAction
        {
            SendCommand,
            PlaySound,
            Boot,
            Sharp,
            VBNet
        }
        /// <summary>
        /// Also saved as an integer, under regExpType; RegExp (0) is the value whenever a
        /// constructor or the XML leaves it unset.
        /// </summary>
        public enum TriggerRegExpTypes
        {
            RegExp,
            ReplaceRegExp
        }
        #endregion
        public const string BaseCodeCSharp = @"using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using omnimud;

namespace DynamicTrigger
{
    public class CDynamicTrigger :CTriggerFunctions
    {
        public override void Main(object context, string FullCommand)
        {
            string[] args = (string[])context;
            @@USER_CODE@@        }
    }
}";
        public const string BaseCodeVB = @"Imports System
Imports System.Windows.Forms
Imports System.Collections.Generic
Imports omnimud
Imports System.Threading


namespace DynamicTrigger
    public class CDynamicTrigger
Inherits CTriggerFunctions
        Public overrides Sub Main(ByVal context As Object, FullCommand as string)
       dim args as string()
args = DirectCast(context, string())
@@USER_CODE@@        End Sub
    End Class
End Namespace
";

        #region Declaraciones
        /// <summary>
        /// _signature holds the Base64 text exactly as read from, or written to, the signature
        /// element.
        /// </summary>
        private string _happen,_action,_sound,_name,_guid,_signature;
        private TriggerAction _what;
        private bool _enabled,_case_sensitive,_use_reg_exp;
        private TriggerRegExpTypes _trigger_reg_exp_type;
        /// <summary>
        /// _dynamic_code and _is_executting are only exposed through DynamicCode and IsExecutting;
        /// nothing in this class reads or sets them.
        /// </summary>
        private CTriggerFunctions _dynamic_code;
        private bool _is_executting;
        #endregion
        #region Propiedades
        /// <returns>
        /// Devuelve el nombre de un trigger.
        /// </returns>
        public string Name
        {
            get { return _name; }
            set { this._name = value; }
        }
        /// <summary>
        /// Establece o devuelve el codigo guid.
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        #endregion
        #region Constructores
        /// <summary>
        /// Leaves every flag false, so Enabled and CaseSensitive stay false unless set; because
        /// CreateTriggerFromXml starts from this, a trigger element without enabled loads as
        /// disabled.
        /// </summary>
        public CTrigger()
        {
        }
        /// <summary>
        /// Creates an enabled, case-sensitive trigger with regular expressions off, the RegExp type
        /// and a null signature.
        /// </summary>
        public CTrigger(string name, string happen, string action, string sound, TriggerAction what,string guid)
        {
            this._name = name;
            this._happen = happen;
            this._action = action;
            this._sound = sound;
            this._what = what;
            this._enabled = this._case_sensitive = true;
            this._guid = guid;
        }
        /// <summary>
        /// Same as above, but the enabled state is given; case sensitivity is still forced on.
        /// </summary>
        public CTrigger(string name, string happen, string action, string sound, TriggerAction what, string guid,bool enabled)
        {
            this._name = name;
            this._happen = happen;
            this._action = action;
            this._sound = sound;
            this._what = what;
            this._enabled = enabled;
            this._guid = guid;
            this._case_sensitive = true;
        }
        public CTrigger(string name, string happen, string action, string sound, TriggerAction what, string guid, bool enabled,bool sensitive)
        {
            this._name = name;
            this._happen = happen;
            this._action = action;
            this._sound = sound;
            this._what = what;
            this._guid = guid;
            this._enabled = enabled;
            this._case_sensitive = sensitive;
        }

        /// <summary>
        /// Leaves TriggerRegExpType at RegExp and Signature null.
        /// </summary>
        public CTrigger(string name, string happen, string action, string sound, TriggerAction what, string guid, bool enabled, bool sensitive, bool UseRegExp)
        {
            this._name = name;
            this._happen = happen;
            this._action = action;
            this._sound = sound;
            this._what = what;
            this._guid = guid;
            this._enabled = enabled;
            this._case_sensitive = sensitive;
            this._use_reg_exp = UseRegExp;
        }
        /// <summary>
        /// Forwards with a null signature, so WriteXml writes no signature element for such a
        /// trigger.
        /// </summary>
        public CTrigger(string name, string happen, string action, string sound, TriggerAction what, string guid, bool enabled, bool sensitive, bool UseRegExp, TriggerRegExpTypes TrRegType)
            : this(name, happen, action, sound, what, guid, enabled, sensitive, UseRegExp, TrRegType, null)
        { }
        /// <summary>
        /// Full constructor: it takes every field except DynamicCode and IsExecutting from the
        /// arguments.
        /// </summary>
        public CTrigger(string name, string happen, string action, string sound, TriggerAction what, string guid, bool enabled, bool sensitive, bool UseRegExp, TriggerRegExpTypes TrRegType, string signature)
        {
            this._name = name;
            this._happen = happen;
            this._action = action;
            this._sound = sound;
            this._what = what;
            this._guid = guid;
            this._enabled = enabled;
            this._case_sensitive = sensitive;
            this._use_reg_exp = UseRegExp;
            this._trigger_reg_exp_type = TrRegType;
            this._signature = signature;
        }
        #endregion
        #region Más Propiedades
        /// <returns>
        /// Devuelve la cadena de activación o captura de un trigger.
        /// </returns>
        public string Happen
        {
            get { return _happen; }
            set { this._happen = value; }
        }
        /// <returns>
        /// Devuelve la cadena a parsear o a ejecutar del trigger.
        /// </returns>
        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }
        /// <returns>
        /// Devuelve el fichero de sonido a reproducir.
        /// </returns>
        public string Sound
        {
            get { return _sound; }
            set { _sound = value; }
        }
        /// <returns>
        /// Devuelve la accion a realizar por un trigger
        /// </returns>
        public TriggerAction What
        {
            get { return _what; }
            set { _what = value; }
        }
        /// <returns>
        /// Devuelve si un trigger esta habilitado
        /// </returns>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        public bool CaseSensitive
        {
            get { return _case_sensitive; }
            set { _case_sensitive = value; }
        }
        public bool UseRegExp
        {
            get { return this._use_reg_exp; }
            set { _use_reg_exp = value; }
        }
        public TriggerRegExpTypes TriggerRegExpType
        {
            get { return _trigger_reg_exp_type; }
            set { _trigger_reg_exp_type = value; }
        }
        public CTriggerFunctions DynamicCode
        {
            get { return _dynamic_code; }
            set { _dynamic_code = value; }
        }
        public bool IsExecutting
        {
            get { return _is_executting; }
            set { _is_executting = value; }
        }
        public string Signature
        {
            get { return _signature; }
            set { _signature = value; }
        }
        #endregion

        #region metodos
        public void Enable()
        {
            _enabled = true;
        }
        public void Disable()
        {
            _enabled = false;
        }
        /// <summary>
        /// Always writes guid, name, happen, type, enabled, caseSensitive, useRegExp and
        /// regExpType, and writes action, sound and signature only when non-empty. Enums go out as
        /// integers and booleans as bool.ToString text (True or False), the forms
        /// CreateTriggerFromXml reads back with Convert.ToInt32 and Convert.ToBoolean.
        /// </summary>
        public void WriteXml(XmlTextWriter wrt)
        {
            // The caller owns the writer and the surrounding document; this only adds one element
            // at the writer's current position.
            wrt.WriteStartElement("trigger");
                wrt.WriteStartElement("guid");
                wrt.WriteString(Guid);
                wrt.WriteEndElement();
                wrt.WriteStartElement("name");
                wrt.WriteString(Name);
                wrt.WriteEndElement();
                wrt.WriteStartElement("happen");
                wrt.WriteString(Happen);
                wrt.WriteEndElement();
                wrt.WriteStartElement("type");
                wrt.WriteString(((int)What).ToString());
                wrt.WriteEndElement();
                if (!string.IsNullOrEmpty(Action))
                {
                    wrt.WriteStartElement("action");
                    wrt.WriteString(Action);
                    wrt.WriteEndElement();
                }
                if (!string.IsNullOrEmpty(Sound))
                {
                    wrt.WriteStartElement("sound");
                    wrt.WriteString(Sound);
                    wrt.WriteEndElement();
                }
                wrt.WriteStartElement("enabled");
                wrt.WriteString(Enabled.ToString());
                wrt.WriteEndElement();
                wrt.WriteStartElement("caseSensitive");
                wrt.WriteString(CaseSensitive.ToString());
                wrt.WriteEndElement();
                wrt.WriteStartElement("useRegExp");
                wrt.WriteString(UseRegExp.ToString());
                wrt.WriteEndElement();
                wrt.WriteStartElement("regExpType");
                wrt.WriteString(((int)TriggerRegExpType).ToString());
                wrt.WriteEndElement();
                if (!string.IsNullOrEmpty(this._signature))
                {
                    wrt.WriteStartElement("signature");
                    wrt.WriteString(this._signature);
                    wrt.WriteEndElement();
                }
            wrt.WriteEndElement();
        }

        /// <summary>
        /// Treats signature as Base64 text and checks it as an RSA signature, with SHA-1, over the
        /// UTF-16 bytes of the trimmed code, using the key read from the key_sign.xml resource.
        /// Leading and trailing whitespace in code never affects the result, but any inner change
        /// does. Malformed Base64 makes Convert.FromBase64String throw rather than return false.
        /// </summary>
        public static bool VerifyTriggerCodeSignature(string code, string signature)
        {
            RSACryptoServiceProvider rsa_csp = new System.Security.Cryptography.RSACryptoServiceProvider(new CspParameters(1,"Microsoft Strong Cryptographic Provider"));
            rsa_csp.FromXmlString(CResources.GetResource("key_sign.xml"));
            code = code.Trim();

            return rsa_csp.VerifyData(System.Text.Encoding.Unicode.GetBytes(code), new System.Security.Cryptography.SHA1CryptoServiceProvider(), Convert.FromBase64String(signature));

        }
        /// <summary>
        /// Compiles the trigger code to CharacterID_TriggerGuid.dll in the user trigger folder.
        /// Returns false with one message line per compiler error when there is any; warnings do not count.
        /// </summary>
        public static bool CompileCode(string CharacterID, string TriggerGuid, string code, TriggerAction type, out string errores)
        {
            // The file name joins the two ids with an underscore, e.g. character ab and guid 12
            // give ab_12.dll, so a trigger's assembly can be located from its character and guid
            // alone.
            string class_dll;
            class_dll = CharacterID + "_" + TriggerGuid + ".dll";
            // Trailing separator removed so the directory comparison below matches
            // GetDirectoryName, which never ends in one.
            string base_path = Path.GetFullPath(CTrigger.GetUserTriggerPath()).TrimEnd(Path.DirectorySeparatorChar);
            // Resolving the combined path and comparing its folder with base_path, ignoring case,
            // rejects ids that contain separators or .. parts, which would place the DLL outside
            // the trigger folder.
            string output_path = Path.GetFullPath(Path.Combine(base_path, class_dll));
            if (!string.Equals(Path.GetDirectoryName(output_path), base_path, StringComparison.OrdinalIgnoreCase))
            {
                errores = "El nombre del ensamblado del trigger no es válido.\n";
                return false;
            }
            System.CodeDom.Compiler.CompilerResults rslts;
            System.CodeDom.Compiler.CompilerParameters prms;

            prms = new System.CodeDom.Compiler.CompilerParameters();
            prms.GenerateExecutable = false;
            prms.GenerateInMemory = false; //Si se mantiene en memoria no se podrá recuperar una sola vez..hay que guardarla fisicamente
            prms.IncludeDebugInformation = false;
            prms.OutputAssembly = output_path;
            // The running executable is referenced so the wrapped code can inherit
            // CTriggerFunctions and use the omnimud namespace that both templates import.
            prms.ReferencedAssemblies.Add(System.Windows.Forms.Application.ExecutablePath);
            prms.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            prms.ReferencedAssemblies.Add("System.dll");
            prms.ReferencedAssemblies.Add("System.Web.dll");
            // Only Sharp selects C#; every other TriggerAction, including SendCommand, PlaySound
            // and Boot, is compiled as Visual Basic.
            if (type == TriggerAction.Sharp)
            {
                Microsoft.CSharp.CSharpCodeProvider cp = new Microsoft.CSharp.CSharpCodeProvider();
                rslts = cp.CompileAssemblyFromSource(prms, new string[]{BaseCodeCSharp.Replace("@@USER_CODE@@","\n"+code+"\n")});
            }
            else
            {
                Microsoft.VisualBasic.VBCodeProvider cp = new Microsoft.VisualBasic.VBCodeProvider();
                rslts = cp.CompileAssemblyFromSource(prms, new string[] { BaseCodeVB.Replace("@@USER_CODE@@", "\n" + code + "\n") });
            }
            // Only HasErrors decides the result, so warnings never make the method fail; they are
            // also left out of the message text.
            if (rslts.Errors.HasErrors)
            {
                int base_line;
                base_line = 14;
                errores = string.Empty;
                foreach (System.CodeDom.Compiler.CompilerError error in rslts.Errors)
                {
                    if (error.IsWarning) continue;
                    errores += "Línea " + Convert.ToString(error.Line - base_line) + ". Columna " + error.Column.ToString() + ". Error: " + error.ErrorText+".\n";
                }
            }
            else
                errores = string.Empty;
            return (!rslts.Errors.HasErrors);
        }
        /// <summary>
        /// Draws random GUIDs until CRegistro finds no trigger of that character with the same one,
        /// so the result is unique only among that character's triggers as CRegistro sees them at
        /// that moment.
        /// </summary>
        public static string CreateGuid(string CharacterID)
        {
            string guid;
            do
            {
                guid = System.Guid.NewGuid().ToString();
            } while (CRegistro.GetTriggerByGuid(guid,CharacterID) != null);

            return guid;
        }
        /// <summary>
        /// Returns the parent folder of Application.UserAppDataPath, e.g. A\B\C gives A\B;
        /// CompileCode puts the trigger DLLs there.
        /// </summary>
        public static string GetUserTriggerPath()
        {
            string desired_path;
            desired_path = Application.UserAppDataPath;
            // Without this, LastIndexOf would find the trailing separator and only drop it instead
            // of the last folder.
            if (desired_path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                desired_path = desired_path.Substring(0, desired_path.Length - 1);
            desired_path = desired_path.Substring(0, desired_path.LastIndexOf(Path.DirectorySeparatorChar)); // el path elemento superior
            return desired_path;
        }
        /// <summary>
        /// Builds a trigger from a trigger element such as WriteXml writes. It throws
        /// XmlInvalidTriggerException when the element name differs, when there are fewer than six
        /// child nodes, or when required values are missing. Unknown child names are ignored, and a
        /// repeated child overwrites the earlier one. Non-numeric type or regExpType text, or
        /// boolean text other than true or false, makes Convert throw FormatException instead.
        /// </summary>
        public static CTrigger CreateTriggerFromXml(XmlNode nodo, string CharacterID)
        {
            if (nodo.Name != "trigger")
                throw new XmlInvalidTriggerException();

            CTrigger cTrigger;
            cTrigger = new CTrigger();
            XmlNodeList lst_hijos;
            lst_hijos = nodo.ChildNodes;
            // Six is only a floor on the number of child nodes; which values are actually present
            // is checked after the loop.
            if (lst_hijos.Count < 6)
                throw new XmlInvalidTriggerException();
            foreach (XmlNode nd in lst_hijos)
            {
                switch (nd.Name)
                {
                    case "guid":
                        // Guid and signature are trimmed, while name, happen, action and sound
                        // keep their whitespace.
                        cTrigger.Guid = nd.InnerText.Trim();
                        break;
                    case "name":
                        cTrigger.Name = nd.InnerText;
                        break;
                    case "happen":
                        cTrigger.Happen = nd.InnerText;
                        break;
                    case "action":
                        cTrigger.Action = nd.InnerText;
                        break;
                    case "sound":
                        cTrigger.Sound = nd.InnerText;
                        break;
                    case "type":
                        // Cast directly from the stored integer, matching the way WriteXml writes
                        // it.
                        cTrigger.What = (TriggerAction)Convert.ToInt32(nd.InnerText);
                        break;
                    case "enabled":
                        cTrigger.Enabled = Convert.ToBoolean(nd.InnerText);
                        break;
                    case "caseSensitive":
                        cTrigger.CaseSensitive = Convert.ToBoolean(nd.InnerText);
                        break;
                    case "useRegExp":
                        cTrigger.UseRegExp = Convert.ToBoolean(nd.InnerText);
                        break;
                    case "regExpType":
                        cTrigger.TriggerRegExpType = (TriggerRegExpTypes)Convert.ToInt32(nd.InnerText);
                        break;
                    case "signature":
                        cTrigger.Signature = nd.InnerText.Trim();
                        break;
                }
            }
            if (string.IsNullOrEmpty(cTrigger.Guid)) // el codigo nounico, crear un registro irrepetible
                cTrigger.Guid = CreateGuid(CharacterID);
            // Name and Happen are always required. Boot needs both Action and Sound, PlaySound
            // needs Sound, SendCommand needs Action, and Sharp and VBNet need neither. A missing
            // type counts as SendCommand, so such an element also needs an action.
            if (string.IsNullOrEmpty(cTrigger.Name)
                || string.IsNullOrEmpty(cTrigger.Happen)
                || (cTrigger.What == TriggerAction.Boot && (string.IsNullOrEmpty(cTrigger.Action) || string.IsNullOrEmpty(cTrigger.Sound)))
                || (cTrigger.What == TriggerAction.PlaySound && string.IsNullOrEmpty(cTrigger.Sound))
                || (cTrigger.What == TriggerAction.SendCommand && string.IsNullOrEmpty(cTrigger.Action)))
                throw new XmlInvalidTriggerException("Faltan valores necesarios para la construcción del trigger en el nodo especificado.");

            return cTrigger;
        }
        #endregion
    }
}
