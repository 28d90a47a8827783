/*
 * Holds the client settings of one level (global, mud or character) and moves them to and from XML
 * by reflection. WriteXml walks every public property of COptions, inherited ones included, and
 * writes one element named after each. CreateOptionFromXml starts from the defaults of the
 * parameterless constructor and overwrites each property whose element it finds. Both sides must
 * agree on the encoding: fonts go through CFonts, enums and chars as their integer values, and
 * everything else through Convert. A new public property is saved and loaded with no further code,
 * as long as one of these branches can rebuild it from text.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace omnimud
{
    /// <summary>
    /// Opciones del cliente, guardadas a nivel global, de mud o de personaje (ver CRegistro)
    /// </summary>
    public class COptions : OmnimudCommonRules.COptions
    {
        /// <summary>
        /// These enums are stored by their integer value and FrmOptions uses that value as a combo
        /// index. Reordering or inserting values therefore changes what saved options and the
        /// combos mean: AutoDetect is saved as 4 and shown as the fifth combo item.
        /// </summary>
        public enum ScreenReaders { None, WindowEyes, JAWS, NVDA, AutoDetect }
        public enum OptionsLevels { Global, Mud, Character }
        public enum ProxyConfigType { NoProxy, Automatic, Manual }

        public bool ConfirmBeforeExiting { get; set; }
        public bool TrySaveBeforeExiting { get; set; }
        public ScreenReaders ScreenReader { get; set; }
        public bool EnableSounds { get; set; }
        public bool EnableMusic { get; set; }
        public bool PlaySoundsOutOfWindow { get; set; }
        public bool PlayMusicOutOfWindow { get; set; }
        public LogTypeEnum LogType { get; set; }
        public string LogDirectory { get; set; }
        public CursorPosition CursorPositionOnReceived { get; set; }
        public CursorPosition CursorPositionOnMessages { get; set; }
        public int NumberOfLastCommands { get; set; }
        public bool EnableTelnetNegotiation { get; set; }
        public OptionsLevels OptionLevel { get; set; }
        public ProxyConfigType ProxyType { get; set; }
        public string ProxyHost { get; set; }
        public int ProxyPort { get; set; }
        public bool DownloadSoundsFromWeb { get; set; }
        /// <summary>
        /// Defaults to Control.DefaultFont, and FrmOptions falls back to that font again when this
        /// is null.
        /// </summary>
        public Font TextFont { get; set; }
        public bool UseCharacterConcat { get; set; }
        /// <summary>
        /// Only applied when UseCharacterConcat is true. It is saved as its code number, so the
        /// default ';' is written as 59.
        /// </summary>
        public char CharacterConcat { get; set; }
        public bool UseCharacterRepeat { get; set; }
        public char CharacterRepeat { get; set; }

        /// <summary>
        /// Opciones por defecto
        /// </summary>
        public COptions()
            : this(true, true, ScreenReaders.AutoDetect, true, true, false, false, LogTypeEnum.Off, null,
                   CursorPosition.DependingOnCurrentPosition, CursorPosition.DependingOnCurrentPosition, 20, true,
                   OptionsLevels.Global, ProxyConfigType.NoProxy, null, 0, true, Control.DefaultFont, false, ';', false, '#')
        {
        }

        /// <summary>
        /// Copies every argument into the property of the same name with no checks;
        /// FrmOptions.Guardar validates the values before calling it. The parameterless constructor
        /// passes automatic screen reader detection, logging off, 20 remembered commands, no proxy,
        /// and ';' and '#' with their use turned off.
        /// </summary>
        public COptions(bool ConfirmBeforeExiting, bool TrySaveBeforeExiting, ScreenReaders ScreenReader, bool EnableSounds,
            bool EnableMusic, bool PlaySoundsOutOfWindow, bool PlayMusicOutOfWindow, LogTypeEnum LogType, string LogDirectory,
            CursorPosition CursorPositionOnReceived, CursorPosition CursorPositionOnMessages, int NumberOfLastCommands,
            bool EnableTelnetNegotiation, OptionsLevels OptionLevel, ProxyConfigType ProxyType, string ProxyHost, int ProxyPort,
            bool DownloadSoundsFromWeb, Font TextFont, bool UseCharacterConcat, char CharacterConcat, bool UseCharacterRepeat,
            char CharacterRepeat)
        {
            // The parameters shadow the properties, so "this." is what makes each line set the
            // property instead of reassigning the parameter.
            this.ConfirmBeforeExiting = ConfirmBeforeExiting;
            this.TrySaveBeforeExiting = TrySaveBeforeExiting;
            this.ScreenReader = ScreenReader;
            this.EnableSounds = EnableSounds;
            this.EnableMusic = EnableMusic;
            this.PlaySoundsOutOfWindow = PlaySoundsOutOfWindow;
            this.PlayMusicOutOfWindow = PlayMusicOutOfWindow;
            this.LogType = LogType;
            this.LogDirectory = LogDirectory;
            this.CursorPositionOnReceived = CursorPositionOnReceived;
            this.CursorPositionOnMessages = CursorPositionOnMessages;
            this.NumberOfLastCommands = NumberOfLastCommands;
            this.EnableTelnetNegotiation = EnableTelnetNegotiation;
            this.OptionLevel = OptionLevel;
            this.ProxyType = ProxyType;
            this.ProxyHost = ProxyHost;
            this.ProxyPort = ProxyPort;
            this.DownloadSoundsFromWeb = DownloadSoundsFromWeb;
            this.TextFont = TextFont;
            this.UseCharacterConcat = UseCharacterConcat;
            this.CharacterConcat = CharacterConcat;
            this.UseCharacterRepeat = UseCharacterRepeat;
            this.CharacterRepeat = CharacterRepeat;
        }

        /// <summary>
        /// Escribe las opciones en un nodo "options", con un elemento por propiedad. Los enumerados y
        /// los caracteres se guardan como números, y la fuente como la cadena de CFonts.
        /// </summary>
        public void WriteXml(XmlTextWriter wrt)
        {
            wrt.WriteStartElement("options");
            // GetProperties returns properties in no guaranteed order, which is harmless because
            // the reader looks each element up by name.
            foreach (PropertyInfo p in typeof(COptions).GetProperties())
            {
                // LogDirectory and ProxyHost are null by default; Convert.ToString turns null into
                // an empty element, which reads back as an empty string rather than null.
                object v = p.GetValue(this, null);
                string s;
                if (v is Font)
                    s = CFonts.ConvertToString((Font)v);
                else if (v is Enum || v is char)
                    s = Convert.ToInt32(v).ToString();
                else
                    s = Convert.ToString(v);
                // The element name must stay the property name, because that name is the only key
                // CreateOptionFromXml uses.
                wrt.WriteElementString(p.Name, s);
            }
            wrt.WriteEndElement();
        }

        /// <summary>
        /// Lee las opciones de un nodo "options" escrito por WriteXml. Los valores que falten quedan
        /// con su valor por defecto y los elementos desconocidos se ignoran.
        /// </summary>
        public static COptions CreateOptionFromXml(XmlNode nodo)
        {
            // A null node, or a node with another name, is rejected before any option is built.
            if (nodo == null)
                throw new NullReferenceException("El nodo XML para obtener las opciones no puede ser nulo");
            if (nodo.Name != "options")
                throw new XmlInvalidOxfFileException("El nodo de las opciones no tiene un nombre válido");
            // Starting from the defaults means any element missing from the XML keeps its default
            // value.
            COptions opc = new COptions();
            foreach (XmlNode nd in nodo.ChildNodes)
            {
                // The lookup is exact and case-sensitive. Comment or text children, whose Name
                // starts with '#', match no property and are skipped like unknown elements.
                PropertyInfo p = typeof(COptions).GetProperty(nd.Name);
                if (p == null)
                    continue;
                Type t = p.PropertyType;
                string s = nd.InnerText;
                object v;
                // Mirrors the branches of WriteXml: "4" for ScreenReader becomes AutoDetect and
                // "59" for CharacterConcat becomes ';'. A non-numeric value throws here, so one
                // bad element makes the whole read fail.
                if (t == typeof(Font))
                    v = CFonts.ConvertFromString(s);
                else if (t.IsEnum)
                    v = Enum.ToObject(t, Convert.ToInt32(s));
                else if (t == typeof(char))
                    v = Convert.ToChar(Convert.ToInt32(s));
                else
                    v = Convert.ChangeType(s, t);
                p.SetValue(opc, v, null);
            }
            return opc;
        }
    }
}
