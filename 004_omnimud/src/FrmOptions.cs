/*
 * Shows and edits one COptions for the global level, a mud or a character, chosen by the
 * constructor used. The constructor builds the controls, reads the options from CRegistro and
 * copies them into the controls with Mostrar. Aceptar runs Guardar, which validates the controls,
 * builds a new COptions and writes it at the same level, and the form closes only if that works.
 * The layout is built in code: Nuevo creates each control and Fila puts it on the next row of a
 * three-column table, handing out tab indexes in row order. Combo indexes are used as enum values,
 * so the items of each combo must follow their enum's declaration order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// Options of one level: global (no mud nor character), a mud or a character. The values
    /// shown are the ones stored for that level or, when none are, the inherited ones.
    /// The caller hides itself; closing shows it again.
    /// </summary>
    public class FrmOptions : Form
    {
        #region Variables
        /// <summary>
        /// The public constructors set at most one of _mud and _character. Where both are tested,
        /// the character is checked first.
        /// </summary>
        private CMud _mud;
        private CCharacter _character;
        /// <summary>
        /// The options last shown or saved. Guardar takes OptionLevel from them, and also the
        /// concatenation and repeat characters when their boxes are empty.
        /// </summary>
        private COptions _options;
        /// <summary>
        /// The chosen font, set only through MostrarFuente, because TxtFuente holds just a
        /// description of it.
        /// </summary>
        private Font _fuente;
        /// <summary>
        /// The next tab index, increased by Fila for every label and control it places.
        /// </summary>
        private int _tab;
        #endregion

        #region Controles
        private TableLayoutPanel TlpOpciones;
        private ComboBox CmbLector;
        private CheckBox ChkConfirmarSalir;
        private CheckBox ChkGuardarSalir;
        private CheckBox ChkSonidos;
        private CheckBox ChkMusica;
        private CheckBox ChkSonidosFuera;
        private CheckBox ChkMusicaFuera;
        private CheckBox ChkDescargarSonidos;
        private ComboBox CmbLog;
        private TextBox TxtDirectorioLog;
        private Button BtnExaminar;
        private ComboBox CmbCursorRecibidos;
        private ComboBox CmbCursorMensajes;
        private TextBox TxtUltimosComandos;
        private CheckBox ChkNegociacion;
        private ComboBox CmbProxy;
        private TextBox TxtProxyHost;
        private TextBox TxtProxyPuerto;
        private TextBox TxtFuente;
        private Button BtnFuente;
        private CheckBox ChkConcatenar;
        private TextBox TxtConcatenar;
        private CheckBox ChkRepetir;
        private TextBox TxtRepetir;
        private Button BtnAceptar;
        private Button BtnCancelar;
        #endregion

        #region Constructor
        public FrmOptions() : this(null, null)
        {
        }

        public FrmOptions(CCharacter character) : this(null, character)
        {
        }

        public FrmOptions(CMud mud) : this(mud, null)
        {
        }

        /// <summary>
        /// InitializeComponent must run before Mostrar, which writes into the controls it creates.
        /// </summary>
        private FrmOptions(CMud mud, CCharacter character)
        {
            _mud = mud;
            _character = character;
            InitializeComponent();
            if (_character != null)
                this.Text = "Opciones de " + _character.Name;
            else if (_mud != null)
                this.Text = "Opciones de " + _mud.Name;
            else
                this.Text = "Opciones globales";
            this.AccessibleDescription = this.Text;
            Mostrar(Leer());
        }
        #endregion

        /// <summary>
        /// Reads the options of this form's level, inherited ones included.
        /// </summary>
        private COptions Leer()
        {
            if (_character != null)
                return CRegistro.GetCharacterOptions(_character.ID);
            if (_mud != null)
                return CRegistro.GetMudOption(_mud.ID);
            return CRegistro.GetGlobalOptions();
        }

        /// <summary>
        /// The combos list their enum's values in declaration order, so the index is the value.
        /// </summary>
        private void Mostrar(COptions o)
        {
            _options = o;
            // Example: AutoDetect (4) selects "Detectar automáticamente", the fifth item added in
            // InitializeComponent.
            CmbLector.SelectedIndex = (int)o.ScreenReader;
            ChkConfirmarSalir.Checked = o.ConfirmBeforeExiting;
            ChkGuardarSalir.Checked = o.TrySaveBeforeExiting;
            ChkSonidos.Checked = o.EnableSounds;
            ChkMusica.Checked = o.EnableMusic;
            ChkSonidosFuera.Checked = o.PlaySoundsOutOfWindow;
            ChkMusicaFuera.Checked = o.PlayMusicOutOfWindow;
            ChkDescargarSonidos.Checked = o.DownloadSoundsFromWeb;
            CmbLog.SelectedIndex = (int)o.LogType;
            // A null LogDirectory or ProxyHost leaves its text box empty.
            TxtDirectorioLog.Text = o.LogDirectory;
            CmbCursorRecibidos.SelectedIndex = (int)o.CursorPositionOnReceived;
            CmbCursorMensajes.SelectedIndex = (int)o.CursorPositionOnMessages;
            TxtUltimosComandos.Text = o.NumberOfLastCommands.ToString();
            ChkNegociacion.Checked = o.EnableTelnetNegotiation;
            CmbProxy.SelectedIndex = (int)o.ProxyType;
            TxtProxyHost.Text = o.ProxyHost;
            // A port of 0 is shown as "0", which Guardar accepts only when the proxy is not
            // manual.
            TxtProxyPuerto.Text = o.ProxyPort.ToString();
            // The fallback keeps _fuente non-null for Guardar and the font dialog.
            MostrarFuente(o.TextFont ?? Control.DefaultFont);
            ChkConcatenar.Checked = o.UseCharacterConcat;
            // The characters are shown even when their use is off, so turning it back on keeps the
            // stored character.
            TxtConcatenar.Text = o.CharacterConcat.ToString();
            ChkRepetir.Checked = o.UseCharacterRepeat;
            TxtRepetir.Text = o.CharacterRepeat.ToString();
        }

        private void MostrarFuente(Font f)
        {
            _fuente = f;
            // Example: a 10 point font shows its name followed by ", 10 puntos".
            TxtFuente.Text = f.Name + ", " + f.SizeInPoints.ToString() + " puntos";
        }

        /// <summary>
        /// Returns false, so Guardar can write "return Error(...)" and stop at the first bad value
        /// with the focus on that control.
        /// </summary>
        private bool Error(Control c, string mensaje)
        {
            MessageBox.Show(mensaje, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            c.Focus();
            return false;
        }

        /// <summary>
        /// Checks the values in the order of the form, stopping at the first bad one with a
        /// message, and then writes them at this form's level.
        /// </summary>
        private bool Guardar()
        {
            int comandos, puerto = 0;
            string host = TxtProxyHost.Text.Trim();
            string concatenar = TxtConcatenar.Text.Trim(), repetir = TxtRepetir.Text.Trim();
            COptions o;
            bool ok;

            // Comparing against the integer of LogTypeEnum.Off relies on the combo index being the
            // enum value.
            if (CmbLog.SelectedIndex != (int)COptions.LogTypeEnum.Off && TxtDirectorioLog.Text.Trim() == String.Empty)
                return Error(TxtDirectorioLog, "Debes indicar el directorio de los logs.");
            // Example: "0" and "20" pass, while "-3" and "abc" are rejected.
            if (!int.TryParse(TxtUltimosComandos.Text.Trim(), out comandos) || comandos < 0)
                return Error(TxtUltimosComandos, "El número de últimos comandos debe ser un número entero mayor o igual que cero.");
            // An empty port is allowed and leaves puerto at 0; "8080" passes and "70000" is
            // rejected.
            if (TxtProxyPuerto.Text.Trim() != String.Empty && (!int.TryParse(TxtProxyPuerto.Text.Trim(), out puerto) || puerto < 0 || puerto > 65535))
                return Error(TxtProxyPuerto, "El puerto del proxy debe ser un número entre 0 y 65535.");
            // An empty port or "0" fails here, with the focus on the host box rather than the port
            // box.
            if (CmbProxy.SelectedIndex == (int)COptions.ProxyConfigType.Manual && (host == String.Empty || puerto == 0))
                return Error(TxtProxyHost, "Para un proxy manual debes indicar el servidor y el puerto.");
            // The length is taken after Trim, so a single space counts as no character.
            if (ChkConcatenar.Checked && concatenar.Length != 1)
                return Error(TxtConcatenar, "Debes escribir un carácter de concatenación.");
            if (ChkRepetir.Checked && repetir.Length != 1)
                return Error(TxtRepetir, "Debes escribir un carácter de repetición.");

            // When a character box is left empty with its option off, the previous character is
            // kept; emptying the ';' box and unchecking it still saves ';'.
            o = new COptions(ChkConfirmarSalir.Checked, ChkGuardarSalir.Checked, (COptions.ScreenReaders)CmbLector.SelectedIndex,
                ChkSonidos.Checked, ChkMusica.Checked, ChkSonidosFuera.Checked, ChkMusicaFuera.Checked,
                (COptions.LogTypeEnum)CmbLog.SelectedIndex, TxtDirectorioLog.Text.Trim(),
                (COptions.CursorPosition)CmbCursorRecibidos.SelectedIndex, (COptions.CursorPosition)CmbCursorMensajes.SelectedIndex,
                comandos, ChkNegociacion.Checked, _options.OptionLevel, (COptions.ProxyConfigType)CmbProxy.SelectedIndex,
                host, puerto, ChkDescargarSonidos.Checked, _fuente,
                ChkConcatenar.Checked, concatenar.Length == 1 ? concatenar[0] : _options.CharacterConcat,
                ChkRepetir.Checked, repetir.Length == 1 ? repetir[0] : _options.CharacterRepeat);

            // Same level choice as Leer, so the options go back where they were read from.
            if (_character != null)
                ok = CRegistro.SetCharacterOptions(o, _character.ID);
            else if (_mud != null)
                ok = CRegistro.SetMudOptions(o, _mud.ID);
            else
                ok = CRegistro.SetGlobalOptions(o);
            // On failure the form stays open and _options is left unchanged.
            if (!ok)
            {
                MessageBox.Show("No se pudieron guardar las opciones.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            _options = o;
            return true;
        }

        private void BtnAceptar_Click(object sender, EventArgs e)
        {
            // A failed validation or write keeps the form open.
            if (Guardar())
                this.Close();
        }

        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void BtnExaminar_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog browser = new FolderBrowserDialog())
            {
                browser.Description = "Directorio de los logs";
                browser.SelectedPath = TxtDirectorioLog.Text;
                browser.ShowNewFolderButton = true;
                // A cancelled dialog or an empty path leaves the directory as it was.
                if (browser.ShowDialog(this) == DialogResult.OK && browser.SelectedPath != string.Empty)
                    TxtDirectorioLog.Text = browser.SelectedPath;
            }
        }

        private void BtnFuente_Click(object sender, EventArgs e)
        {
            using (FontDialog dlg = new FontDialog())
            {
                // The dialog opens on the current font, and Cancel keeps it.
                dlg.Font = _fuente;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    MostrarFuente(dlg.Font);
            }
        }

        /// <summary>
        /// The owner is shown again and, when it is a client window, given the stored options.
        /// </summary>
        private void FrmOptions_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.Owner != null)
                this.Owner.Show();
            // Leer reads the level again from CRegistro, so the client gets the stored values
            // whether the form was closed with Aceptar or Cancelar.
            if (this.Owner is FrmCliente)
                ((FrmCliente)this.Owner).Options = Leer();
        }

        #region Diseño
        /// <summary>
        /// Creates a control with its accessible name (the text without its '&amp;') and
        /// description; buttons and check boxes also show the text.
        /// </summary>
        private T Nuevo<T>(string nombre, string texto, string descripcion) where T : Control, new()
        {
            T c = new T();
            c.Name = nombre;
            // Example: "&Fuente..." gives the accessible name "Fuente...".
            c.AccessibleName = texto.Replace("&", "");
            c.AccessibleDescription = descripcion;
            if (c is ButtonBase)
            {
                // CheckBox derives from ButtonBase, so check boxes also get their text and
                // auto-size here.
                c.Text = texto;
                c.AutoSize = true;
            }
            if (c is CheckBox)
            {
                c.BackColor = Color.Transparent;
                c.ForeColor = Color.White;
            }
            if (c is ComboBox)
                ((ComboBox)(Control)c).DropDownStyle = ComboBoxStyle.DropDownList;
            // TxtConcatenar and TxtRepetir are narrowed to 30 after being created here.
            if (c is TextBox || c is ComboBox)
                c.Width = 260;
            return c;
        }

        /// <summary>
        /// Adds a row of up to three columns: the label, when there is one, then the controls;
        /// the last control takes the columns left over. Tab order follows the rows.
        /// </summary>
        private void Fila(string etiqueta, params Control[] controles)
        {
            // RowCount++ yields the old count as the new row's index: the first call uses row 0
            // and leaves RowCount at 1.
            int fila = TlpOpciones.RowCount++;
            int col = 0;

            TlpOpciones.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            if (etiqueta != null)
            {
                Label lbl = new Label();
                // The label is named after the first control without its three-letter prefix:
                // "CmbLector" gives "LblLector".
                lbl.Name = "Lbl" + controles[0].Name.Substring(3);
                lbl.Text = etiqueta;
                lbl.AccessibleName = lbl.AccessibleDescription = etiqueta.Replace("&", "");
                lbl.AutoSize = true;
                lbl.Anchor = AnchorStyles.Left;
                lbl.BackColor = Color.Transparent;
                lbl.ForeColor = Color.White;
                lbl.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                // The label takes the tab index just before its controls, so its mnemonic moves
                // the focus to the first of them.
                lbl.TabIndex = _tab++;
                TlpOpciones.Controls.Add(lbl, col++, fila);
            }
            foreach (Control c in controles)
            {
                c.TabIndex = _tab++;
                c.Anchor = AnchorStyles.Left;
                TlpOpciones.Controls.Add(c, col++, fila);
            }
            // The span always makes the last control end in the third column. A label and one
            // control give col 2 and span 2; a lone check box gives col 1 and span 3.
            TlpOpciones.SetColumnSpan(controles[controles.Length - 1], 4 - col);
        }

        /// <summary>
        /// The order of the Fila calls sets both the row order and the tab order. Combo items are
        /// added right after each combo and before Mostrar selects an index.
        /// </summary>
        private void InitializeComponent()
        {
            this.TlpOpciones = new TableLayoutPanel();
            this.SuspendLayout();

            this.TlpOpciones.AutoSize = true;
            this.TlpOpciones.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.TlpOpciones.BackColor = Color.Transparent;
            this.TlpOpciones.ColumnCount = 3;
            this.TlpOpciones.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.TlpOpciones.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.TlpOpciones.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.TlpOpciones.Location = new Point(12, 12);
            this.TlpOpciones.Name = "TlpOpciones";
            this.TlpOpciones.RowCount = 0;
            this.TlpOpciones.TabIndex = 0;

            Fila("&Lector de pantalla:", CmbLector = Nuevo<ComboBox>("CmbLector", "Lector de pantalla", "Lector de pantalla que lee el texto recibido"));
            CmbLector.Items.AddRange(new object[] { "Ninguno", "Window-Eyes", "JAWS", "NVDA", "Detectar automáticamente" });
            Fila(null, ChkConfirmarSalir = Nuevo<CheckBox>("ChkConfirmarSalir", "&Confirmar antes de salir", "Pregunta antes de cerrar una conexión abierta"));
            Fila(null, ChkGuardarSalir = Nuevo<CheckBox>("ChkGuardarSalir", "&Intentar guardar antes de salir", "Envía el comando de salir del mud antes de desconectar"));
            Fila(null, ChkSonidos = Nuevo<CheckBox>("ChkSonidos", "Activar &sonidos", "Reproduce los sonidos"));
            Fila(null, ChkMusica = Nuevo<CheckBox>("ChkMusica", "Activar &música", "Reproduce la música"));
            Fila(null, ChkSonidosFuera = Nuevo<CheckBox>("ChkSonidosFuera", "Reproducir sonidos con la ventana inactiva", "Reproduce los sonidos aunque la ventana no esté activa"));
            Fila(null, ChkMusicaFuera = Nuevo<CheckBox>("ChkMusicaFuera", "Reproducir música con la ventana inactiva", "Reproduce la música aunque la ventana no esté activa"));
            Fila(null, ChkDescargarSonidos = Nuevo<CheckBox>("ChkDescargarSonidos", "&Descargar de la web los sonidos que falten", "Descarga de la web los sonidos que no estén en el directorio de sonidos"));
            Fila("&Tipo de log:", CmbLog = Nuevo<ComboBox>("CmbLog", "Tipo de log", "Guarda o no un log, y si es un fichero por día o por partida"));
            CmbLog.Items.AddRange(new object[] { "Sin log", "Un fichero por día", "Un fichero por partida" });
            Fila("Di&rectorio de logs:", TxtDirectorioLog = Nuevo<TextBox>("TxtDirectorioLog", "Directorio de logs", "Directorio donde se guardan los logs"),
                BtnExaminar = Nuevo<Button>("BtnExaminar", "Examinar...", "Elegir el directorio de logs"));
            Fila("Cursor al recibir te&xto:", CmbCursorRecibidos = Nuevo<ComboBox>("CmbCursorRecibidos", "Cursor al recibir texto", "Posición del cursor en el texto recibido al llegar texto nuevo"));
            Fila("Cursor al recibir mensa&jes:", CmbCursorMensajes = Nuevo<ComboBox>("CmbCursorMensajes", "Cursor al recibir mensajes", "Posición del cursor en los mensajes al llegar un mensaje nuevo"));
            foreach (ComboBox cmb in new ComboBox[] { CmbCursorRecibidos, CmbCursorMensajes })
                cmb.Items.AddRange(new object[] { "Según la posición actual", "Al final del texto", "Mantener la posición" });
            Fila("&Número de últimos comandos:", TxtUltimosComandos = Nuevo<TextBox>("TxtUltimosComandos", "Número de últimos comandos", "Cuántos comandos enviados se recuerdan en el historial"));
            Fila(null, ChkNegociacion = Nuevo<CheckBox>("ChkNegociacion", "Activar la ne&gociación telnet", "Responde a la negociación telnet del servidor"));
            Fila("Tipo de &proxy:", CmbProxy = Nuevo<ComboBox>("CmbProxy", "Tipo de proxy", "Proxy para descargar sonidos y comprobar actualizaciones"));
            CmbProxy.Items.AddRange(new object[] { "Sin proxy", "Automático", "Manual" });
            Fila("Ser&vidor proxy:", TxtProxyHost = Nuevo<TextBox>("TxtProxyHost", "Servidor proxy", "Dirección del proxy manual"));
            Fila("P&uerto del proxy:", TxtProxyPuerto = Nuevo<TextBox>("TxtProxyPuerto", "Puerto del proxy", "Puerto del proxy manual"));
            Fila("Fuente del texto:", TxtFuente = Nuevo<TextBox>("TxtFuente", "Fuente del texto", "Fuente de los cuadros de texto"),
                BtnFuente = Nuevo<Button>("BtnFuente", "&Fuente...", "Elegir la fuente del texto"));
            TxtFuente.ReadOnly = true;
            Fila(null, ChkConcatenar = Nuevo<CheckBox>("ChkConcatenar", "Usar carácter de c&oncatenación:", "Separa varios comandos en una línea con este carácter"),
                TxtConcatenar = Nuevo<TextBox>("TxtConcatenar", "Carácter de concatenación", "Carácter que separa los comandos"));
            Fila(null, ChkRepetir = Nuevo<CheckBox>("ChkRepetir", "Usar carácter de r&epetición:", "Repite un comando escrito como número, carácter y comando"),
                TxtRepetir = Nuevo<TextBox>("TxtRepetir", "Carácter de repetición", "Carácter entre el número de veces y el comando"));
            TxtConcatenar.MaxLength = TxtRepetir.MaxLength = 1;
            TxtConcatenar.Width = TxtRepetir.Width = 30;
            Fila(null, BtnAceptar = Nuevo<Button>("BtnAceptar", "&Aceptar", "Guardar las opciones y cerrar"),
                BtnCancelar = Nuevo<Button>("BtnCancelar", "Cancelar", "Cerrar sin guardar"));

            this.BtnAceptar.Click += new EventHandler(this.BtnAceptar_Click);
            this.BtnCancelar.Click += new EventHandler(this.BtnCancelar_Click);
            this.BtnExaminar.Click += new EventHandler(this.BtnExaminar_Click);
            this.BtnFuente.Click += new EventHandler(this.BtnFuente_Click);

            this.AcceptButton = this.BtnAceptar;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.CancelButton = this.BtnCancelar;
            this.Controls.Add(this.TlpOpciones);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmOptions";
            this.Padding = new Padding(0, 0, 12, 12);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosed += new FormClosedEventHandler(this.FrmOptions_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
