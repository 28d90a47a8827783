/*
 * Runs one MUD session window. It connects asynchronously through cClient, then cleans each
 * incoming chunk of backspaces, sound directives and telnet negotiation. It turns ANSI sequences
 * into formatting in TxtRecibido and passes the plain text to triggers, to an optional process
 * rule that feeds the message pane, to the log and to speech. Typed input from TxtEnviar goes
 * through history, numeric-pad movements, path playback, aliases, '@' triggers and built-in
 * commands in ProcessInputCommand, then SendCommand splits it by the concat and repeat characters
 * and writes it to the socket. Socket callbacks arrive on other threads and re-enter the UI thread
 * through Invoke; estado, _offline_mode, activo, silent and the OmGet capture flags are shared
 * between these paths. Form1_Load subscribes cliente's events, and Connect starts the sequence
 * that ResultOperation completes by enabling the controls.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Media;
using System.Reflection;
using OmnimudCommonRules;
using IrrKlang;
using System.Threading;
using System.Text;
using System.Web;
using System.Web.Services;

namespace omnimud
{
    /// <summary>
    /// The form owns one cliente socket wrapper for its whole life. Every method reachable from the
    /// socket or from other threads (ResultOperation, cliente_dataReceived,
    /// cliente_ClientDisconnect, AddMessage, SendCommand, MuestraVentanaMensajes) checks
    /// InvokeRequired and re-enters itself through Invoke before touching controls.
    /// </summary>
    public class FrmCliente : Form
    {
        /// <summary>
        /// Connection lifecycle read by BtnAccion_Click, ResultOperation, cliente_ClientDisconnect
        /// and FrmCliente_FormClosing. Connect moves it to Connecting and a successful EndConnect
        /// to Connected; a disconnect moves it to Disconnected. cancelled marks a session the user
        /// abandoned while connecting, or by refusing offline mode; after that, ResultOperation
        /// returns at its first check.
        /// </summary>
        enum ClientState
        {
            Connected = 0,
            Disconnected = 1,
            Connecting = 2,
            cancelled = 3
        }

        #region Variables miembro

            /// <summary>
            /// Cap used by AddMessage: the oldest entry is removed only when Count already exceeds
            /// this value, and the new one is added afterwards. So the collection settles at 1001
            /// entries: at 1000 nothing is removed and the add makes 1001, and at 1001 one is
            /// removed and one added.
            /// </summary>
            const int MAX_MENSAJES = 1000;

            #region Variables para el rato mágico

                /// <summary>
                /// Time of the last Ctrl+º press. FrmCliente_KeyDown compares it with now, so
                /// presses less than 800 ms apart walk one message further back instead of
                /// restarting at the newest.
                /// </summary>
                System.DateTime TsMensajes = System.DateTime.Now;
                /// <summary>
                /// Time of the last Ctrl+digit press. A digit arriving within 400 ms is appended to
                /// NumMensajeTNumerico to form a multi-digit message number, rather than starting a
                /// new one.
                /// </summary>
                System.DateTime TsMensajesTNum = System.DateTime.Now;
                /// <summary>
                /// Starts as Connected before any call to Connect, which switches it to Connecting;
                /// BtnAccion_Click and FrmCliente_FormClosing branch on this value.
                /// </summary>
                ClientState estado = ClientState.Connected;
                /// <summary>
                /// Refreshed by SendCommand just before writing to the socket, so it records the
                /// last command actually sent, not the last key typed. Offline mode and a closed
                /// socket return before the update.
                /// </summary>
                DateTime _dt_last_activity = DateTime.Now;

            #endregion
            
            #region Referencias a colecciones de datos de la BD
            
                /// <summary>
                /// Filled in Form1_Load only when a character is present, or created on demand by
                /// AddAlias. While null, ProcessInputCommand skips alias expansion and the
                /// calias/uncalias commands report that no alias exists.
                /// </summary>
                CAliasCollection        _al_col;
                CTriggerCollection      _tr_col;
                /// <summary>
                /// Toggled by the -triggers and +triggers commands. While true, ProcessResponse
                /// skips ProcessTriggers and ProcessInputCommand skips the '@' triggers; the
                /// per-trigger +trigger/-trigger commands still work.
                /// </summary>
                bool                    _triggers_disabled = false;
                /// <summary>
                /// Set by ResultOperation when the connection fails and the user agrees to
                /// continue. From then on StartReceiving is never called and SendCommand echoes a
                /// local notice instead of writing; the status bar and action button show the
                /// offline wording.
                /// </summary>
                bool                    _offline_mode = false;
                /// <summary>
                /// The character's stored paths, looked up by name in ProcessInputCommand when a
                /// command starts with '_'; null for sessions without a character.
                /// </summary>
                CPathCollection         _path_col;

            #endregion
        
            #region Variables generales
            
                /// <summary>
                /// Socket wrapper created in every constructor from mud.Host and mud.Port; its
                /// dataReceived and ClientDisconnect events are subscribed in Form1_Load.
                /// </summary>
                cClient cliente;
                /// <summary>
                /// Callback handed to BeginConnect; kept in a field but rebuilt on each Connect
                /// call.
                /// </summary>
                AsyncCallback devolucion;
                // para saber si el título de la ventana actual es éste.
                bool activo;
                // Estilo del texto que recibo: inverso o normal
                bool inverse = false;
                // para los paths
                bool making_path = false;
                // para el modo silencioso
                bool silent = false;
                // para el procesamiento de las variables de estilo y de colores que recibo
                System.Drawing.FontStyle estilo = System.Drawing.FontStyle.Regular;
                /// <summary>
                /// Background colour carried between ProcessResponse calls. It is re-applied to the
                /// selection before each appended piece and updated after every escape sequence, so
                /// a colour set at the end of one packet continues into the next.
                /// </summary>
                Color colorFondo;
                /// <summary>
                /// Foreground counterpart of colorFondo, seeded from TxtRecibido in Form1_Load and
                /// updated after each escape sequence in ProcessResponse.
                /// </summary>
                Color colorTexto;
                // Última línea del log que se ha seleccionado en TxtMensajes
                int last_line_selected_msg = -1;
            
            #endregion
            
            #region Variables para los logs

                // para guardar la posición del cursor en caso de que decida mandar el resultado al final

                int posicionCursor;
                // para guardar la longitud del texto en caso de que decida no mandar el resultado al final
                int NumMensaje = 0;
                /// <summary>
                /// Message number being typed with Ctrl+digits. Escape resets it to 0, and a value
                /// of 0 counts as absent, so the next digit starts a fresh number.
                /// </summary>
                int NumMensajeTNumerico = 0;
                /// <summary>
                /// Selection length of TxtRecibido, saved before new text is appended so
                /// ProcessResponse can restore the user's selection when the caret is not moved to
                /// the end.
                /// </summary>
                int TextoSeleccionado;

            #endregion

            #region Paths

                /// <summary>
                /// Only cleared by the paths cancelar command; the recorded directions themselves
                /// live in tmp_path_str.
                /// </summary>
                CPath          tmp_path;

            #endregion

            #region Modo de recepción de paquetes

                int time_receive = 0;
                int packets_addeds = 0;

            #endregion

            #region Paths

                /// <summary>
                /// Abbreviated directions recorded while making_path is true, one element per
                /// recognised direction. ProcessInputCommand grows it with Array.Resize and paths
                /// ultima borrar shrinks it; it is joined for paths grabado and collapsed for paths
                /// detener. Null means nothing has been recorded yet.
                /// </summary>
                string[] tmp_path_str;

            #endregion
				
            #region Variables auxiliares

                // útima cadena que dejé por procesar de sonidos
                string last_part_sound;

                // para controlar el estado de la tecla control
                private bool ctrl = false;
                /// <summary>
                /// True from an Alt (Menu) key-down until a key-up without Alt. While set,
                /// FrmCliente_KeyDown ignores the Ctrl+digit and Ctrl+º message shortcuts.
                /// </summary>
                private bool KeyMenu = false;

            #endregion

        #endregion

        #region Variables de colecciones de datos de la BD

                // historial de órdenes.
                CHistory historico; 
                // última orden que he procesado o enviado.
                string ultimo;

                /// <summary>
                /// Raised while history text is written into TxtEnviar, so TxtEnviar_TextChanged
                /// keeps posCursorUltimos instead of resetting it to -1. Any edit typed by the user
                /// still ends browsing.
                /// </summary>
                private bool cambiandoTextoUltimos = false;
                /// <summary>
                /// Index in historico of the entry currently shown in TxtEnviar, or -1 when the
                /// user is not browsing. Up from -1 jumps to the newest entry (Count - 1); Down
                /// past the newest returns to -1 and clears the box.
                /// </summary>
                int posCursorUltimos = -1;

                /// <summary>
                /// Messages produced by the process rule, oldest first; index Count - 1 is the
                /// newest, which the readback shortcuts and TmrMsgStatus use. Each entry stores its
                /// time and its character range in TxtMensajes.
                /// </summary>
                private CMessageCollection MessageCol = new CMessageCollection();
                /// <summary>
                /// Process rule instance resolved in ResultOperation from mud.ProcessRule. When not
                /// null, ProcessResponse passes every cleaned chunk to it and adds any non-null
                /// result to the message pane.
                /// </summary>
                private IRule ObRule;
                private CCharacter character;
                private CMud mud;
                private COptions _options;
                private CMovementCollection _movements;
                private CPathDictionaryCollection _ptd_col;
                private CLogs _log;
                /// <summary>
                /// Name/value store behind OmSetVar, OmQueryVar, OmRemoveVar and OmVarIsSet. It
                /// lives as long as the window and is not persisted.
                /// </summary>
                private Hashtable TblVars = new Hashtable();

        #endregion

        #region Variables miembro para el control del tiempo de conexión
        
                /// <summary>
                /// Elapsed connection time counted by TmrSecs_Tick, one second per tick, carrying
                /// into minutes, hours and days.
                /// </summary>
                private int ds, // días
                            hr, // horas
                            mn, // minutos
                            sg; // segundos

        #endregion

        #region Menús

                /// <summary>
                /// Menu items are kept as fields because the popup handlers enable or disable them
                /// each time a menu opens. The MnuTxt* items are context-menu copies that share the
                /// handlers of their MnuEdicion* counterparts.
                /// </summary>
                private MenuItem MnuAccionesSalvar;
                private MenuItem MnuAccionesAbandonar;
                private MenuItem MnuHerramientasAlias;
                private MenuItem MnuHerramientasTriggers;
                private MenuItem MnuHerramientasOpciones;
                private MenuItem MnuHerramientasPaths;
                private MenuItem MnuHerramientasModoSilencio;
                private MenuItem MnuHerramientasMovimiento;
                private MenuItem MnuHerramientasFrmMovimientos;
                private MenuItem MnuHerramientasDirecciones;
                private MenuItem MnuEdicionBuscar;
                private MenuItem MnuTxtBuscar;
                private MenuItem MnuEdicionBuscarSiguiente;
                private MenuItem MnuTxtBuscarSiguiente;
                private MenuItem MnuEdicionCortar;
                private MenuItem MnuEdicionCopiar;
                private MenuItem MnuTxtCopiar;
                private MenuItem MnuEdicionPegar;
                private MenuItem MnuEdicionDeshacer;
                private MenuItem MnuEdicionSelectTodo;
                private MenuItem MnuTxtSelectTodo;

        #endregion

        #region Variables relativas a la búsqueda de addons

            /// <summary>
            /// Last search text for each read-only pane, null until a search dialog is confirmed.
            /// MnuEdicionBuscarSiguiente does nothing while the value for the focused pane is
            /// empty.
            /// </summary>
            string FndTxtRecibidos = null;
            string FndTxtMensajes = null;
            /// <summary>
            /// Find flags saved with each query: MatchCase when the dialog's case box was checked,
            /// Reverse when upward search was chosen.
            /// </summary>
            RichTextBoxFinds FndOptionsRecibidos = RichTextBoxFinds.None;
            RichTextBoxFinds FndOptionsMensajes = RichTextBoxFinds.None;

        #endregion

        #region Controles

            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.Button BtnAccion;
            /// <summary>
            /// Ticks every 1000 ms once ResultOperation starts it, driving the elapsed time shown
            /// in StlSecs.
            /// </summary>
            private System.Windows.Forms.Timer TmrSecs;
            private System.Windows.Forms.Label LblEnviar;
            private System.Windows.Forms.TextBox TxtEnviar;
            private System.Windows.Forms.Label LblRecibidos;
            /// <summary>
            /// Read-only output pane; ProcessResponse appends formatted server text and local
            /// notices to it.
            /// </summary>
            private System.Windows.Forms.RichTextBox TxtRecibido;
            private System.Windows.Forms.Label LblMensajes;
            /// <summary>
            /// Read-only pane for process-rule messages. OcultaVentanaMensajes hides it when no
            /// rule applies, and MuestraVentanaMensajes shows it again when a message arrives.
            /// </summary>
            private System.Windows.Forms.RichTextBox TxtMensajes;
            private System.Windows.Forms.Timer TmrPackets;
            private System.Windows.Forms.Timer timer2;
            private System.Windows.Forms.StatusStrip StatusBar;
            private System.Windows.Forms.ToolStripStatusLabel StlInfo;
            private System.Windows.Forms.ToolStripStatusLabel StlSecs;
            private System.Windows.Forms.ToolStripStatusLabel StlMsg;
            /// <summary>
            /// Runs once, 2000 ms after a selection change in TxtMensajes, then restores the
            /// latest-message summary in StlMsg and stops itself.
            /// </summary>
            private System.Windows.Forms.Timer TmrMsgStatus;

        #endregion

        #region Atributos

            public CMud Mud
            {
                get
                { return mud; }
            }

            public CCharacter Character
            {
                get
                { return character; }
            }

            /// <summary>
            /// Replacing the options object affects later reads such as sounds, history size and
            /// command splitting; this setter does not reapply the fonts that Form1_Load applied.
            /// </summary>
            public COptions Options
            {
                get { return _options; }
                set
                {
                    _options = value;
                }
            }

            /// <summary>
            /// Time of the last command written to the socket, as kept by SendCommand.
            /// </summary>
            public DateTime DtLastActivity
            {
                get { return _dt_last_activity; }
            }

            public CAliasCollection Aliases
            {
                get
                { return _al_col; }
                set
                { _al_col = value; }
            }

            public CTriggerCollection Triggers
            {
                get { return _tr_col; }
                set { _tr_col = value; }
            }

            public CPathCollection Paths
            {
                get { return _path_col; }
                set { _path_col = value; }
            }

            public CMovementCollection Movements
            {
                get { return _movements; }
                set { _movements = value; }
            }

            public CPathDictionaryCollection PtdCol
            {
                get { return _ptd_col; }
                set { _ptd_col = value; }
            }
        
        #endregion

        #region Constructores

        /// <summary>
        /// Session with no stored character: options and movement keys are read at mud level, and
        /// aliases, triggers and paths stay null. AjustaReglaProcesamiento runs after
        /// InitializeComponent because it may move controls to hide the message pane.
        /// </summary>
        public FrmCliente(CMud UnMud)
        {
            InitializeComponent();

            mud = UnMud;
            _options = CRegistro.GetMudOption(UnMud.ID);
            _movements = CRegistro.GetMovements(UnMud.ID, CRegistro.MovementDeepLevel.Mud);
            _ptd_col = CRegistro.GetPathsDictionary(mud.ID);

            cliente = new cClient(mud.Host, mud.Port);

            AjustaReglaProcesamiento();
        }

        /// <summary>
        /// Session with a stored character: options and movement keys are read at character level
        /// and the path dictionary stays per mud. Aliases, triggers and paths are loaded later, in
        /// Form1_Load.
        /// </summary>
        public FrmCliente(CMud UnMud, CCharacter UnCharacter)
        {
            InitializeComponent();

            mud = UnMud;
            character = UnCharacter;
            _options = CRegistro.GetCharacterOptions(UnCharacter.ID);
            _movements = CRegistro.GetMovements(UnCharacter.ID, CRegistro.MovementDeepLevel.Character);
            _ptd_col = CRegistro.GetPathsDictionary(mud.ID);

            cliente = new cClient(mud.Host, mud.Port);
            AjustaReglaProcesamiento();
        }

        /// <summary>
        /// Uses the given options as they are and loads neither movement keys nor the path
        /// dictionary, so _movements and _ptd_col remain null. Numeric-pad movement is then
        /// skipped, and '_' path commands report that no paths exist.
        /// </summary>
        public FrmCliente(CMud UnMud, CCharacter UnCharacter, COptions TheOptions)
        {

            InitializeComponent();

            mud = UnMud;
            character = UnCharacter;
            _options = TheOptions;

            cliente = new cClient(mud.Host, mud.Port);
            AjustaReglaProcesamiento();
        }
        #endregion

        #region Función connect, que inicia la conexión al mud

            /// <summary>
            /// Starts the asynchronous connect and switches the window into its connecting look:
            /// the action button becomes Cancelar and the menus are hidden until ResultOperation
            /// runs. An exception thrown by BeginConnect itself is shown and leaves estado
            /// unchanged.
            /// </summary>
            public void Connect()
            {
                try
                {
                    devolucion = new AsyncCallback(ResultOperation);
                    // cliente is passed as the async state, but ResultOperation reads the field
                    // directly.
                    cliente.BeginConnect(mud.Host, mud.Port, devolucion, cliente);
                    // Set after BeginConnect returns, so from here on BtnAccion_Click treats a
                    // click as a cancel.
                    estado = ClientState.Connecting;

                    BtnAccion.Text = "&Cancelar";
                    BtnAccion.AccessibleDescription = "Cancelar";
                    BtnAccion.Tag = "Cancelar";

                    ChangeMenusVisibility(false);
                    StlInfo.Visible = true;
                    StlInfo.Text = "Conectando a " + mud.Name + "...";
                }
                catch (Exception e)
                {
                    MessageBox.Show("Error al conectar al mud: " + e.Message + ".",
                        "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }

        #endregion

        #region ChangeMenusVisibility

            /// <summary>
            /// Works on this.Menu, which Form1_Load assigns, so it only has items to toggle after
            /// the form has loaded.
            /// </summary>
            private void ChangeMenusVisibility(bool visible)
            {
                foreach (MenuItem item in this.Menu.MenuItems)
                    item.Visible = visible;
            }

        #endregion

        #region resultOperation

        /// <summary>
        /// Completion callback of BeginConnect, first called on a thread-pool thread. It marshals
        /// itself to the UI thread, finishes the connect and offers offline mode on failure. It
        /// then enables the controls, opens the log, starts receiving, sends the auto-login lines,
        /// resolves the process rule and starts the clock. It returns at once if the form is
        /// disposing, the user cancelled, or the socket has gone.
        /// </summary>
        private void ResultOperation(IAsyncResult resultado)
        {
            if (this.Disposing || cliente == null || estado == ClientState.cancelled
                || cliente.GetClient == null || cliente.GetClient.Client == null)
                return;


            // Invoke is synchronous, so the UI-thread run finishes before this callback returns.
            // An ObjectDisposedException means the form closed in between and is ignored.
            if (this.InvokeRequired)
            {
                try
                {
                    AsyncCallback cb = new AsyncCallback(ResultOperation);
                    if (this.Disposing) return;
                    this.Invoke(cb, resultado);
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                // primero intentamos finalizar la llamada inicial asyncrona
                try
                {
                    // EndConnect throws when the connection could not be made; the catch turns
                    // that into a choice between closing the window and continuing offline.
                    cliente.EndConnect(resultado);
                    estado = ClientState.Connected;
                }
                catch (Exception e)
                {
                    MessageBox.Show("Error al conectar al mud: " + e.Message, "¡Error!",
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);

                    if (MessageBox.Show("¿Deseas iniciar este personaje en modo de desconexión?",
                        "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                    {
                        // Marking the session cancelled before Close makes any late callback
                        // return at its first check.
                        estado = ClientState.cancelled;
                        Close();
                        return;
                    }
                    else
                    {
                        // In offline mode execution falls through to the same control setup as a
                        // live session, so local commands and the panes remain usable.
                        _offline_mode = true;
                    }

                }

                // una vez establecida la conexión, habilitamos los controles del cliente
                LblEnviar.Enabled = TxtEnviar.Enabled = LblRecibidos.Enabled = TxtRecibido.Enabled = TxtMensajes.Enabled = LblMensajes.Enabled = true;

                StlSecs.Text = "0 segundos.";
                StlSecs.Visible = true;

                #region Logs

                    // Logging is skipped entirely when LogType is Off, leaving _log null; every
                    // later write checks both _log and _log.Opened.
                    if (_options.LogType != COptions.LogTypeEnum.Off)
                    {
                        _log = new CLogs();

                        // The log name is built as: the directory with a trailing backslash added
                        // if missing, then day-month-year without zero padding, then (for PerGame
                        // logs) hour-minute-second, then .log. So per-day logs reuse one file per
                        // date, while PerGame logs get a new file for each session start.
                        _log.File = _options.LogDirectory + (_options.LogDirectory[_options.LogDirectory.Length - 1] == '\\' ? "" : "\\");
                        _log.File += System.DateTime.Now.Day.ToString() + "-" + System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Year.ToString();
                        if (_options.LogType == COptions.LogTypeEnum.PerGame)
                            _log.File += " " + System.DateTime.Now.Hour.ToString() + "-" + System.DateTime.Now.Minute.ToString() + "-" + System.DateTime.Now.Second.ToString();
                        _log.File += ".log";
                        _log.LogType = _options.LogType;
                        try
                        {
                            // If the file cannot be opened, the user is warned and _log is set to
                            // null, so every later write is skipped for this session.
                            _log.OpenLog();
                            if (_offline_mode)
                            {
                                _log.WriteText("Personaje iniciado en modo desconexión, el " + DateTime.Now.ToString("dd/MM/yyyy") + " a las " + System.DateTime.Now.ToString("HH:mm:ss") + ".\r.\n");
                            }
                            else
                            {
                                _log.WriteText("Partida iniciada el " + DateTime.Now.ToString("dd/MM/yyyy") +
                                    " a las " + System.DateTime.Now.ToString("HH:mm:ss") + ".\r\n");
                            }
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("No se ha podido tener acceso al fichero de log para esta partida. Asegúrate de que no hay ninguna otra instancia de este programa intentando escribir en el mismo archivo.\n" +
                            "Los logs han quedado desactivados para esta partida.\n",
                            "¡Atención!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            _log = null;
                        }
                    }
                #endregion

                TxtEnviar.Focus();
                // Receiving starts only for a live socket; offline sessions never read from
                // cliente.
                if (!_offline_mode)
                    cliente.StartReceiving();

                if (_offline_mode)
                {
                    BtnAccion.Text = "&Cerrar";
                    BtnAccion.Tag = "Cerrar";
                    BtnAccion.AccessibleDescription = "Cerrar";
                }
                else
                {
                    BtnAccion.Text = "&Desconectar";
                    BtnAccion.Tag = "Desconectar";
                    BtnAccion.AccessibleDescription = "Desconectar";
                }
                ChangeMenusVisibility(true);


                // Auto-login: for a stored character, the name and then (if one is stored) the
                // password are written right after receiving starts, each ending in a newline,
                // without waiting for the server's prompts. These writes go through cliente.send
                // directly, so they are neither logged nor split by SendCommand.
                if (character != null)
                {
                    if (_offline_mode)
                    {
                        StlInfo.Text = "Modo de desconexión con " + character.Name + " (" + mud.Name + ")";
                    }
                    else
                    {
                        StlInfo.Text = "Conectado con " + character.Name + " (" + mud.Name + ")";
                        cliente.send(character.Name + "\n");
                        if (!String.IsNullOrEmpty(character.Password))
                            cliente.send(character.Password + "\n");
                    }
                }
                else
                {
                    if (_offline_mode)
                    {
                        StlInfo.Text = "Modo de desconexión con " + mud.Name;
                    }
                    else
                    {
                        StlInfo.Text = "Conectado a " + mud.Name;
                    }
                }

                // si utilizo la regla de procesamiento, muestro la barra de estado para
                // mostrar los últimos mensajes recibidos
                if (mud.ProcessRule != null)
                {
                    // The rule is looked up again here and kept in ObRule.
                    // AjustaReglaProcesamiento has already cleared mud.ProcessRule if the rule
                    // could not be found, so StlMsg appears only when a rule really loads.
                    if ((ObRule = CProcessRules.GetRule(mud.ProcessRule)) != null)
                    {
                        StlMsg.Visible = true;
                        StlMsg.Text = "Sin mensajes";
                    }
                }

                // The elapsed-time counters start from zero; StlSecs already shows its initial
                // text.
                TmrSecs.Start();
            }
        }
        #endregion

        #region Función AjustaReglaProcesamiento

        /// <summary>
        /// Comprueba que la regla de procesamiento de mensajes especificada para el mud existe. Si no existe,
        /// la desactiva para esta sesión; si no hay regla, oculta la ventana de mensajes.
        /// </summary>
        private void AjustaReglaProcesamiento()
        {
            // The literal 'ninguna', in any letter case, means no rule and is normalised to null
            // before the lookup. ToLower is called directly, so mud.ProcessRule is expected to be
            // non-null on entry.
            if (mud.ProcessRule.ToLower() == "ninguna")
                mud.ProcessRule = null;

            // A named rule that CProcessRules cannot resolve is reported and cleared on the mud
            // object itself, so the later lookup in ResultOperation sees no rule either.
            if (!String.IsNullOrEmpty(mud.ProcessRule) && (CProcessRules.GetRule(mud.ProcessRule) == null))
            {
                MessageBox.Show("No se encontró la directiva de procesamiento con name " + mud.ProcessRule + ". Asegúrate de que esta regla se encuentra en el directorio ProcessRules de la aplicación. Se desactiva la regla de procesamiento para esta sesión\n",
                    "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                mud.ProcessRule = null;
            }

            // With no rule, the message pane is hidden and TxtRecibido takes its space; AddMessage
            // shows the pane again if a message still arrives.
            if (String.IsNullOrEmpty(mud.ProcessRule))
                OcultaVentanaMensajes();
        }
        #endregion

        #region Función Form1_Load

        /// <summary>
        /// Builds the whole menu bar and the shared context menu in code, wires the socket and
        /// activation events, and applies the configured font. It also loads the character's
        /// aliases, triggers and paths, and creates an empty command history. The status labels
        /// stay hidden until ResultOperation fills them.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {

            MainMenu m = new MainMenu();
            MenuItem mnuAcciones = new MenuItem("&Acciones");
            MenuItem mnuEdicion = new MenuItem("&Edición");
            MenuItem mnuHerramientas = new MenuItem("&Herramientas");
            ContextMenu MnuEdicionTxt = new ContextMenu();

            #region Creamos los items
            MnuAccionesSalvar = new MenuItem("&Salvar partida");
            MnuAccionesAbandonar = new MenuItem("&Abandonar la partida");
            MnuEdicionBuscar = new MenuItem("&Buscar");
            MnuTxtBuscar = new MenuItem("&Buscar");
            MnuEdicionBuscarSiguiente = new MenuItem("Buscar &siguiente");
            MnuTxtBuscarSiguiente = new MenuItem("Buscar &siguiente");
            MnuEdicionCortar = new MenuItem("C&ortar");
            MnuEdicionCopiar = new MenuItem("&Copiar");
            MnuTxtCopiar = new MenuItem("&Copiar");
            MnuEdicionPegar = new MenuItem("&Pegar");
            MnuEdicionDeshacer = new MenuItem("&Deshacer");
            MnuEdicionSelectTodo = new MenuItem("Seleccionar todo");
            MnuTxtSelectTodo = new MenuItem("&Seleccionar todo");
            MnuHerramientasModoSilencio = new MenuItem("Modo silencioso");
            MenuItem mnuHerramientasOpciones = new MenuItem("&Opciones");
            MnuHerramientasMovimiento = new MenuItem("Movimientos con teclas Numéricas");
            MnuHerramientasFrmMovimientos = new MenuItem("Configurar &teclas de movimiento");
            MnuHerramientasDirecciones = new MenuItem("&Direcciones para los paths");
            MnuHerramientasAlias = new MenuItem("&Alias");
            MnuHerramientasMovimiento = new MenuItem("Modo Mo&vimiento con teclado numérico");
            MnuHerramientasTriggers = new MenuItem("&Triggers");
            MnuHerramientasPaths = new MenuItem("&Paths");
            #endregion

            #region Añadimos los atajos de teclado
            // Shortcuts: F2 toggles numeric-pad movement, F3 and F4 send the mud's save and quit
            // commands, and F5 to F7 open the alias, trigger and path editors. F8 toggles silent
            // mode and F9 opens the options; Ctrl+B searches and Ctrl+S searches again in the
            // read-only panes.
            MnuHerramientasMovimiento.Shortcut = Shortcut.F2;
            MnuAccionesSalvar.Shortcut = Shortcut.F3;
            MnuAccionesAbandonar.Shortcut = Shortcut.F4;
            MnuEdicionBuscar.Shortcut = Shortcut.CtrlB;
            MnuEdicionBuscarSiguiente.Shortcut = Shortcut.CtrlS;
            MnuEdicionCortar.Shortcut = Shortcut.CtrlX;
            MnuEdicionCopiar.Shortcut = Shortcut.CtrlC;
            MnuEdicionPegar.Shortcut = Shortcut.CtrlV;
            MnuEdicionDeshacer.Shortcut = Shortcut.CtrlZ;
            MnuEdicionSelectTodo.Shortcut = Shortcut.CtrlE;
            MnuHerramientasAlias.Shortcut = Shortcut.F5;
            MnuHerramientasTriggers.Shortcut = Shortcut.F6;
            MnuHerramientasPaths.Shortcut = Shortcut.F7;
            mnuHerramientasOpciones.Shortcut = Shortcut.F9;
            MnuHerramientasModoSilencio.Shortcut = Shortcut.F8;
            #endregion

            #region Atachamos manejadores
            MnuAccionesSalvar.Click += new EventHandler(MnuAccionesSalvar_Click);
            MnuAccionesAbandonar.Click += new EventHandler(MnuAccionesAbandonar_Click);

            MnuEdicionBuscar.Click += new EventHandler(MnuEdicionBuscar_Click);
            MnuEdicionBuscarSiguiente.Click += new EventHandler(MnuEdicionBuscarSiguiente_Click);
            // The context-menu copies reuse the main handlers, which act on whichever text box has
            // focus rather than on the sender.
            MnuTxtBuscar.Click += new EventHandler(MnuEdicionBuscar_Click);
            MnuTxtBuscarSiguiente.Click += new EventHandler(MnuEdicionBuscarSiguiente_Click);
            MnuEdicionCortar.Click += new EventHandler(MnuEdicionCortar_Click);
            MnuEdicionCopiar.Click += new EventHandler(MnuEdicionCopiar_Click);
            MnuTxtCopiar.Click += new EventHandler(MnuEdicionCopiar_Click);
            MnuEdicionPegar.Click += new EventHandler(MnuEdicionPegar_Click);
            MnuEdicionSelectTodo.Click += new EventHandler(MnuEdicionSelectTodo_Click);
            MnuTxtSelectTodo.Click += new EventHandler(MnuEdicionSelectTodo_Click);
            MnuEdicionDeshacer.Click += new EventHandler(MnuEdicionDeshacer_Click);
            MnuHerramientasMovimiento.Click += new EventHandler(MnuHerramientasMovimiento_Click);

            // Preguntamos si estaban habilitados los movimientos, depende de si es un mud o un personaje iniciado
            if (character == null)
            {
                // The movement toggle is persisted separately for mud-only and character sessions,
                // so its initial check state is read from the matching level.
                MnuHerramientasMovimiento.Checked = CRegistro.GetMovementsEnabled(mud.ID, CRegistro.MovementDeepLevel.Mud);
            }
            else
            {
                MnuHerramientasMovimiento.Checked = CRegistro.GetMovementsEnabled(character.ID, CRegistro.MovementDeepLevel.Character);
            }
            
            MnuHerramientasFrmMovimientos.Click += new EventHandler(MnuHerramientasFrmMovimientos_Click);
            MnuHerramientasDirecciones.Click += new EventHandler(MnuHerramientasDirecciones_Click);
            MnuHerramientasAlias.Click += new EventHandler(MnuHerramientasAlias_Click);
            MnuHerramientasTriggers.Click += new EventHandler(MnuHerramientasTriggers_Click);
            MnuHerramientasPaths.Click += new EventHandler(MnuHerramientasPaths_Click);
            MnuHerramientasModoSilencio.Click += new EventHandler(MnuHerramientasModoSilencio_Click);
            mnuHerramientasOpciones.Click += new EventHandler(MnuHerramientasOpciones_Click);

            mnuAcciones.Popup += new EventHandler(MnuAcciones_Popup);
            mnuEdicion.Popup += new EventHandler(MnuEdicion_Popup);
            mnuHerramientas.Popup += new EventHandler(MnuHerramientas_Popup);

            #endregion

            #region Añadimos item al menú

            mnuAcciones.MenuItems.Add(MnuAccionesSalvar);
            mnuAcciones.MenuItems.Add(MnuAccionesAbandonar);

            mnuEdicion.MenuItems.Add(MnuEdicionCopiar);
            mnuEdicion.MenuItems.Add(MnuEdicionCortar);
            mnuEdicion.MenuItems.Add(MnuEdicionPegar);
            mnuEdicion.MenuItems.Add(MnuEdicionSelectTodo);
            mnuEdicion.MenuItems.Add(MnuEdicionDeshacer);
            mnuEdicion.MenuItems.Add(MnuEdicionBuscar);
            mnuEdicion.MenuItems.Add(MnuEdicionBuscarSiguiente);

            mnuHerramientas.MenuItems.Add(MnuHerramientasMovimiento);
            mnuHerramientas.MenuItems.Add(MnuHerramientasAlias);
            mnuHerramientas.MenuItems.Add(MnuHerramientasTriggers);
            mnuHerramientas.MenuItems.Add(MnuHerramientasPaths);
            mnuHerramientas.MenuItems.Add(MnuHerramientasModoSilencio);
            mnuHerramientas.MenuItems.Add(mnuHerramientasOpciones);
            mnuHerramientas.MenuItems.Add(MnuHerramientasFrmMovimientos);
            mnuHerramientas.MenuItems.Add(MnuHerramientasDirecciones);

            // ponemos los menús al form
            m.MenuItems.Add(mnuAcciones);
            m.MenuItems.Add(mnuEdicion);
            m.MenuItems.Add(mnuHerramientas);
            // The help menu comes ready-built from CHelpManager and is appended last.
            m.MenuItems.Add(CHelpManager.CreateHelpMenu());

            // Assigning Menu shows the bar; ChangeMenusVisibility iterates these same top-level
            // items.
            this.Menu = m;

            MnuEdicionTxt.MenuItems.Add(MnuTxtCopiar);
            MnuEdicionTxt.MenuItems.Add(MnuTxtSelectTodo);
            MnuEdicionTxt.MenuItems.Add(MnuTxtBuscar);
            MnuEdicionTxt.MenuItems.Add(MnuTxtBuscarSiguiente);
            MnuEdicionTxt.Popup += new EventHandler(MnuEdicion_Popup);
            #endregion

            // Both read-only panes share one context menu; MnuEdicion_Popup decides, for the
            // focused control, which items are enabled.
            TxtRecibido.ContextMenu = MnuEdicionTxt;
            TxtMensajes.ContextMenu = MnuEdicionTxt;

            #region Enganchamos manejadores

            // Socket events are subscribed here rather than in the constructors, so the handlers
            // exist only once the form has loaded; they may fire on non-UI threads and marshal
            // themselves.
            cliente.dataReceived += new cClient.receiveHandler(cliente_dataReceived);
            cliente.ClientDisconnect += new cClient.DisconnectEventHandler(cliente_ClientDisconnect);
            this.Deactivate += new EventHandler(Form1_Deactivate);
            this.Activated += new EventHandler(Form1_Activated);
            #endregion

            // para que siempre tenga el fondo blanco el cuadro del texto recibido
            TxtRecibido.BackColor = Color.White;
            // Seed colours for ProcessResponse, taken after the background is forced to white, so
            // text appended before any escape sequence matches the box.
            colorTexto = TxtRecibido.ForeColor;
            colorFondo = TxtRecibido.BackColor;

            #region Aplicamos opciones de fuentes, etc...
            TxtEnviar.Font = _options.TextFont;
            TxtRecibido.Font = _options.TextFont;
            TxtMensajes.Font = _options.TextFont;
            #endregion

            #region Cargamos los alias, paths, etc si es con personaje

            // Aliases, triggers and paths exist only for stored characters; mud-only sessions keep
            // them null, which disables the features that depend on them.
            if (character != null)
            {
                _al_col = CRegistro.GetAliases(character.ID);
                _tr_col = CRegistro.GetTriggers(character.ID);
                _path_col = CRegistro.GetPaths(character.ID);
            }
            #endregion

            #region Creamos el historial de comandos, y ponemos valores de variables

            historico = new CHistory();

            // All three status labels stay hidden until Connect and ResultOperation make them
            // visible.
            StlInfo.Visible = StlMsg.Visible = StlSecs.Visible = false;

            #endregion
        }
        #endregion

        #region Eventos

        #region Menú Edición (popup)
        /// <summary>
        /// Selects all text in the focused text box, whether it is the input TextBox or a read-only
        /// RichTextBox.
        /// </summary>
        private void MnuEdicionSelectTodo_Click(object sender, EventArgs e)
        {
            TextBoxBase txt = GetTextBoxFocus();
            if (txt == null) return;
            if (txt is TextBox)
                ((TextBox)txt).SelectAll();
            else
                ((RichTextBox)txt).SelectAll();
        }

        /// <summary>
        /// Shared popup handler for the Edit menu and the read-only context menu. With no text box
        /// focused, everything is disabled; copy and select-all follow the selection and the
        /// content. The read-only RichTextBox panes allow search but not cut, paste or undo, while
        /// the input TextBox allows editing but not search.
        /// </summary>
        private void MnuEdicion_Popup(object sender, EventArgs e)
        {
            TextBoxBase txt = GetTextBoxFocus();
            if (txt == null)
            {
                MnuEdicionBuscar.Enabled = MnuEdicionBuscarSiguiente.Enabled = MnuEdicionCopiar.Enabled = MnuEdicionCortar.Enabled = MnuEdicionPegar.Enabled = MnuEdicionSelectTodo.Enabled = MnuEdicionDeshacer.Enabled = MnuTxtBuscar.Enabled = MnuTxtBuscarSiguiente.Enabled = MnuTxtCopiar.Enabled = MnuTxtSelectTodo.Enabled = false;
                return;
            }

            MnuEdicionCopiar.Enabled = MnuTxtCopiar.Enabled = !String.IsNullOrEmpty(txt.SelectedText);
            MnuEdicionSelectTodo.Enabled = MnuTxtSelectTodo.Enabled = !String.IsNullOrEmpty(txt.Text);

            if (txt is RichTextBox) // todo lo que sea de result
            {
                MnuEdicionBuscar.Enabled = MnuTxtBuscar.Enabled = true;
                MnuEdicionDeshacer.Enabled = MnuEdicionCortar.Enabled = MnuEdicionPegar.Enabled = false;

                // Search again needs a saved query for the pane that has focus: TxtRecibido uses
                // FndTxtRecibidos and TxtMensajes uses FndTxtMensajes.
                if ((TxtRecibido.ContainsFocus && String.IsNullOrEmpty(FndTxtRecibidos))
                    || (TxtMensajes.ContainsFocus && String.IsNullOrEmpty(FndTxtMensajes)))
                {
                    MnuEdicionBuscarSiguiente.Enabled = MnuTxtBuscarSiguiente.Enabled = false;
                }
                else
                {
                    MnuEdicionBuscarSiguiente.Enabled = MnuTxtBuscarSiguiente.Enabled = true;
                }
            }
            else // todo lo demás son datos de entrada
            {

                MnuEdicionCortar.Enabled = !String.IsNullOrEmpty(txt.SelectedText);
                MnuEdicionPegar.Enabled = Clipboard.ContainsText();
                MnuEdicionDeshacer.Enabled = txt.CanUndo;
                MnuEdicionBuscarSiguiente.Enabled = MnuEdicionBuscar.Enabled = MnuTxtBuscar.Enabled = MnuTxtBuscarSiguiente.Enabled = false;
            }
        }
        #endregion

        #region MenúEdición (subitems)

        /// <summary>
        /// Repeats the last search of the focused read-only pane with its saved flags, starting
        /// next to the current selection. It selects the hit, or beeps when none is found in that
        /// direction.
        /// </summary>
        public void MnuEdicionBuscarSiguiente_Click(object sender, EventArgs e)
        {
            if ((!(this.ActiveControl is RichTextBox))) return; // sólo puedo hacer esto con text boxes de sólo lectura
            string Query;
            RichTextBox txt;
            RichTextBoxFinds opts;

            if (TxtRecibido.ContainsFocus)
            {
                txt = TxtRecibido;
                opts = FndOptionsRecibidos;
                Query = FndTxtRecibidos;
            }
            else
            {
                txt = TxtMensajes;
                opts = FndOptionsMensajes;
                Query = FndTxtMensajes;
            }

            // aún no se ha buscado nada en este cuadro
            if (String.IsNullOrEmpty(Query)) return;

            int res;
            int deInicio;
            int hastaElFinal;

            // Forward search runs from one past the caret to the end, so the current hit is not
            // found again; reverse search runs from 0 up to one before the caret. With the caret
            // at 10 in a 50-character text, forward covers 11 to 50 and reverse covers 0 to 9.
            if ((opts & RichTextBoxFinds.Reverse) != RichTextBoxFinds.Reverse)
            {
                deInicio = txt.SelectionStart + 1 <= txt.TextLength ? txt.SelectionStart + 1 : txt.SelectionStart;
                hastaElFinal = txt.TextLength;
            }
            else
            {
                deInicio = 0;
                hastaElFinal = txt.SelectionStart - 1;
            }
            // NoHighlight keeps Find from moving the selection itself, so the selection changes
            // only when the hit is accepted below.
            res = txt.Find(Query, deInicio, hastaElFinal, opts | RichTextBoxFinds.NoHighlight);

            // A hit on the wrong side of the caret (before it going forward, after it going
            // backward) counts as not found and plays the exclamation sound.
            if (res < 0 || (((opts & RichTextBoxFinds.Reverse) != RichTextBoxFinds.Reverse) && (res < txt.SelectionStart))
                || (((opts & RichTextBoxFinds.Reverse) == RichTextBoxFinds.Reverse) && (res > txt.SelectionStart)))
            {
                SystemSounds.Exclamation.Play();
            }
            else
            {
                txt.SelectionStart = res;
                txt.SelectionLength = Query.Length;
            }
        }

        private void MnuEdicionRehacer_Click(object sender, EventArgs e)
        {
            TextBoxBase txt = GetTextBoxFocus();
            if (txt == null) return;
            if (txt is RichTextBox)
                ((RichTextBox)(this.ActiveControl)).Redo();
        }

        private void MnuEdicionDeshacer_Click(object sender, EventArgs e)
        {
            TextBoxBase txt = GetTextBoxFocus();
            if (txt == null) return;
            txt.Undo();
        }

        private void MnuEdicionPegar_Click(object sender, EventArgs e)
        {
            TextBoxBase txt = GetTextBoxFocus();
            if (txt == null) return;
            txt.Paste();
        }

        private void MnuEdicionCopiar_Click(object sender, EventArgs e)
        {
            TextBoxBase txt = GetTextBoxFocus();
            if (txt == null) return;
            txt.Copy();
        }

        private void MnuEdicionCortar_Click(object sender, EventArgs e)
        {
            TextBoxBase txt = GetTextBoxFocus();
            if (txt == null) return;
            txt.Cut();
        }

        /// <summary>
        /// Opens the find dialog for the focused read-only pane, pre-filled and pre-selected with
        /// its last query. Only when the dialog returns OK are the text and the MatchCase/Reverse
        /// flags stored for that pane, for MnuEdicionBuscarSiguiente to reuse.
        /// </summary>
        private void MnuEdicionBuscar_Click(object sender, EventArgs e)
        {
            if (!TxtRecibido.ContainsFocus && !TxtMensajes.ContainsFocus)
                return; // sólo para reading_result

            FrmFindTextBox frm;
            RichTextBox txt;
            RichTextBoxFinds opts;
            string Query;

            if (TxtRecibido.ContainsFocus)
            {
                txt = TxtRecibido;
                opts = FndOptionsRecibidos;
                Query = FndTxtRecibidos;
            }
            else
            {
                txt = TxtMensajes;
                opts = FndOptionsMensajes;
                Query = FndTxtMensajes;
            }

            frm = new FrmFindTextBox(txt);
            frm.Text = frm.AccessibleDescription = "Buscar en " + txt.AccessibleDescription;

            if (!String.IsNullOrEmpty(Query))
            {
                frm.TxtBuscar.Text = Query;
                frm.TxtBuscar.SelectAll();
            }

            // si se hace la búsqueda, guardo las opciones
            if (frm.ShowDialog() == DialogResult.OK)
            {
                if (txt == TxtRecibido)
                {
                    FndTxtRecibidos = frm.TxtBuscar.Text;
                    FndOptionsRecibidos = RichTextBoxFinds.None;
                    if (frm.ChkCaseSensitive.Checked)
                        FndOptionsRecibidos |= RichTextBoxFinds.MatchCase;
                    if (frm.RbArriba.Checked)
                        FndOptionsRecibidos |= RichTextBoxFinds.Reverse;
                }
                else
                {
                    FndTxtMensajes = frm.TxtBuscar.Text;
                    FndOptionsMensajes = RichTextBoxFinds.None;
                    if (frm.ChkCaseSensitive.Checked)
                        FndOptionsMensajes |= RichTextBoxFinds.MatchCase;
                    if (frm.RbArriba.Checked)
                        FndOptionsMensajes |= RichTextBoxFinds.Reverse;
                }
            }
            // The dialog was shown modally and is disposed once its values have been read.
            frm.Dispose();
        }
        #endregion

        #region Menú Herramientas (Subitems)

        /// <summary>
        /// Tool windows are opened as owned forms, and this window hides while they are open.
        /// </summary>
        private void MnuHerramientasDirecciones_Click(object sender, EventArgs e)
        {
            FrmPathsDictionary frmTmp = new FrmPathsDictionary(mud);
            frmTmp.Owner = this;
            frmTmp.Show();
            this.Hide();
        }

        private void MnuHerramientasFrmMovimientos_Click(object sender, EventArgs e)
        {
            CRegistro.MovementDeepLevel level;
            string id;

            // si ha escogido con personaje o sin personaje
            if (character == null)
            {
                level = CRegistro.MovementDeepLevel.Mud;
                id = mud.ID;
            }
            else
            {
                level = CRegistro.MovementDeepLevel.Character;
                id = character.ID;
            }

            FrmMovements TheForm = new FrmMovements(id, level);
            TheForm.Show(this);

            this.Hide();
        }

        /// <summary>
        /// Flips the numeric-pad movement mode and changes the LblEnviar font as a visible cue of
        /// the mode. It then stores the new state at the same mud or character level that
        /// Form1_Load read it from.
        /// </summary>
        private void MnuHerramientasMovimiento_Click(object sender, EventArgs e)
        {
            // cambiamos el check, y los mostramos en el label LblEnviar para que el
            // personaje con baja visión sepa que está en este modo
            if (MnuHerramientasMovimiento.Checked == true)
            {
                MnuHerramientasMovimiento.Checked = false;

                LblEnviar.Font = new System.Drawing.Font(
                    LblEnviar.Font, FontStyle.Bold);
            
            }
            else
            {
                MnuHerramientasMovimiento.Checked = true;
                LblEnviar.Font = new System.Drawing.Font(LblEnviar.Font, LblEnviar.Font.Style
                    | FontStyle.Italic);
            
            }

            if (character == null)
            {
                CRegistro.SetMovementsEnabled(mud.ID, CRegistro.MovementDeepLevel.Mud, MnuHerramientasMovimiento.Checked);
            }
            else
            {
                CRegistro.SetMovementsEnabled(character.ID, CRegistro.MovementDeepLevel.Character, MnuHerramientasMovimiento.Checked);
            }
        }

        /// <summary>
        /// Routed through ProcessInputCommand, so the menu and the typed 'hablar'/'callate'
        /// commands share one implementation; those commands also update the check mark.
        /// </summary>
        private void MnuHerramientasModoSilencio_Click(object sender, EventArgs e)
        {
            if (MnuHerramientasModoSilencio.Checked)
            {
                ProcessInputCommand("hablar");
            }
            else
            {
                ProcessInputCommand("callate");
            }
        }

        private void MnuHerramientasOpciones_Click(object sender, EventArgs e)
        {
            FrmOptions frmTmp;
            if (character != null)
            {
                frmTmp = new FrmOptions(character);
            }
            else
            {
                frmTmp = new FrmOptions(mud);
            }

            frmTmp.Owner = this;
            frmTmp.Show();
            this.Hide();
        }

        /// <summary>
        /// Requires a stored character; the path editor receives the mud's direction dictionary
        /// used to expand paths.
        /// </summary>
        private void MnuHerramientasPaths_Click(object sender, EventArgs e)
        {
            if (!WithCharacter("Debes haber iniciado sesión con algún personaje para utilizar esta opción.\n")) return;

            FrmPaths frmTmp;

            frmTmp = new FrmPaths(character, _ptd_col);
            frmTmp.Owner = this;
            frmTmp.Show();
            this.Hide();
        }

        /// <summary>
        /// The alias, trigger and path editors need a stored character and are disabled for
        /// mud-only sessions.
        /// </summary>
        private void MnuHerramientas_Popup(object sender, EventArgs e)
        {
            if (character == null)
            {
                MnuHerramientasAlias.Enabled = MnuHerramientasTriggers.Enabled = MnuHerramientasPaths.Enabled = false;
            }
            else
            {
                MnuHerramientasAlias.Enabled = MnuHerramientasTriggers.Enabled = MnuHerramientasPaths.Enabled = true;
            }
        }
        #endregion

        #region Menú Acciones (Subitems)
        /// <summary>
        /// The save and quit items are enabled only when the mud defines the matching command text.
        /// </summary>
        private void MnuAcciones_Popup(object sender, EventArgs e)
        {
            if (mud == null)    MnuAccionesSalvar.Enabled = MnuAccionesAbandonar.Enabled = false;
            else { if (String.IsNullOrEmpty(mud.QuitCommand)) MnuAccionesAbandonar.Enabled = false; else MnuAccionesAbandonar.Enabled = true; }

            if (String.IsNullOrEmpty(mud.SaveCommand))
                MnuAccionesSalvar.Enabled = false;
            else MnuAccionesSalvar.Enabled = true;
        }

        private void MnuHerramientasTriggers_Click(object sender, EventArgs e)
        {
            if (!WithCharacter("¡No puedes utilizar esta funcionalidad si no has iniciado sesión con un personaje previamente almacenado!\n")) return;
            FrmTriggers f = new FrmTriggers(character);
            f.Owner = this;
            f.Show();
            this.Hide();
        }

        private void MnuHerramientasAlias_Click(object sender, EventArgs e)
        {
            if (!WithCharacter("Debes haber iniciado sesión con un personaje para utilizar esta funcionalidad.")) return;
            FrmAliases f = new FrmAliases(character);
            f.Owner = this;
            f.Show();
            this.Hide();

        }

        /// <summary>
        /// Sends the mud's quit command as a normal command, so it is split, logged and blocked
        /// offline like typed input.
        /// </summary>
        private void MnuAccionesAbandonar_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(mud.QuitCommand)) return;
            SendCommand(mud.QuitCommand);
        }

        private void MnuAccionesSalvar_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(mud.SaveCommand)) return;
            SendCommand(mud.SaveCommand);
        }
        #endregion

        /// <summary>
        /// Returns the active control as a TextBoxBase when it is a TextBox or a RichTextBox,
        /// otherwise null; every edit handler returns early on null.
        /// </summary>
        private TextBoxBase GetTextBoxFocus()
        {
            Control c = this.ActiveControl;
            if (c == null || (!(c is TextBox) && !(c is RichTextBox))) return null;
            return (TextBoxBase)c;
        }

        #region Eventos varios (activate, deactivate, etc)

            /// <summary>
            /// activo decides whether sounds and music play, whether incoming text is spoken, and
            /// whether the window flashes on new data.
            /// </summary>
            private void Form1_Activated(object sender, EventArgs e)
            {
                activo = true;
            }

            private void Form1_Deactivate(object sender, EventArgs e)
            {
                activo = false;
            }
        
            /// <summary>
            /// Final cleanup: shows the owner form again, stops all sounds and music, and clears
            /// and drops the collections and references. It then forces a collection and disposes
            /// the form unless disposal is already under way.
            /// </summary>
            private void Form1_FormClosed(object sender, FormClosedEventArgs e)
            {
                if (this.Owner != null)
                    this.Owner.Show();

                // paramos todos los sonidos
                CSounds.StopSounds(CSounds.SoundType.Sound);
                CSounds.StopSounds(CSounds.SoundType.Music);

                // limpiamos los ArrayList
                if (_al_col != null)
                {
                    _al_col.Clear();
                    _al_col = null;
                }

                if (_movements != null)
                {
                    _movements.Clear();
                    _movements = null;
                }

                // ponemos las Hashtables a null (no se pueden limpiar)
                if (_options != null) _options = null;
                if (_path_col != null)
                {
                    _path_col.Clear();
                    _path_col = null;
                }

                if (_ptd_col != null)
                {
                    _ptd_col.Clear();
                    _ptd_col = null;
                }

                if (_tr_col != null)
                {
                    _tr_col.Clear();
                    _tr_col = null;
                }


                mud = null;
                if (character != null) character = null;

                if (MessageCol != null)
                {
                    MessageCol.Clear();
                    MessageCol = null;
                }

                // The collection is forced after the references are dropped, just before disposal.
                GC.Collect();

                if (!this.IsDisposed && !this.Disposing)
                    this.Dispose(true);
            }

            /// <summary>
            /// Form-level key handler (KeyPreview is on) for reading back process-rule messages.
            /// Ctrl+digit reads message N counted from the newest, Ctrl+º steps back one message
            /// per quick press, and Escape resets the digit buffer.
            /// </summary>
            private void FrmCliente_KeyDown(object sender, KeyEventArgs e)
            {
                // si se ha pulsado el menú, ponemos la variable, para saber que se ha pulsado la tecla alt antes
                if (e.KeyCode == Keys.Menu)
                {
                    KeyMenu = true;
                    return;
                }

                // si el usuario quiere...
                if (e.Control) ctrl = true;

                // A plain Escape clears the multi-digit buffer, so the next Ctrl+digit starts a
                // new number.
                if ((!e.Control) && (!e.Alt) && (!e.Shift) && (e.KeyCode == Keys.Escape))
                {
                    NumMensajeTNumerico = 0;
                    return;
                }

                //rato mágico (ctrl+1..0)
                if ((e.Control) && (!(e.Alt)) && (!KeyMenu))
                {
                    if ((e.KeyCode == Keys.D1) || (e.KeyCode == Keys.D2) || (e.KeyCode == Keys.D3)
                        || (e.KeyCode == Keys.D4) || (e.KeyCode == Keys.D5) || (e.KeyCode == Keys.D6)
                        || (e.KeyCode == Keys.D7) || (e.KeyCode == Keys.D8) || (e.KeyCode == Keys.D9)
                        || (e.KeyCode == Keys.D0) || (e.KeyCode == Keys.NumPad0) || (e.KeyCode == Keys.NumPad1)
                        || (e.KeyCode == Keys.NumPad2) || (e.KeyCode == Keys.NumPad3) || (e.KeyCode == Keys.NumPad4)
                        || (e.KeyCode == Keys.NumPad5) || (e.KeyCode == Keys.NumPad6) || (e.KeyCode == Keys.NumPad7)
                        || (e.KeyCode == Keys.NumPad8) || (e.KeyCode == Keys.NumPad9))
                    {
                        // el número del mensaje introducido
                        int NumTmp;
                        string str = "";

                        // D0 to D9 and NumPad0 to NumPad9 are contiguous key codes, so subtracting
                        // the first code of each range gives the digit.
                        if ((e.KeyCode >= Keys.D0) && (e.KeyCode <= Keys.D9))
                            NumTmp = e.KeyCode - Keys.D0;
                        else
                            NumTmp = e.KeyCode - Keys.NumPad0; // el keypad empieza a partir del 96

                        // si han pasado menos de 400 ms desde la última vez, quiere decir que quiere hacer
                        // 1, 2, 3..., hasta 9.
                        if (new TimeSpan(DateTime.Now.Ticks - TsMensajesTNum.Ticks).TotalMilliseconds < 400)
                        {
                            // para que se pueda introducir hasta 9999 mensajes atrás =)
                            str = (NumMensajeTNumerico > 0 ? NumMensajeTNumerico.ToString() : "") + NumTmp.ToString();
                            // The buffer keeps at most three digits: typing 1, 2, 3, 4 quickly
                            // builds '1234', which beeps and drops the last digit back to '123'.
                            if (str.Length >= 4)
                            {
                                SystemSounds.Beep.Play();
                                str = str.Substring(0, str.Length - 1);
                            }

                            // The accumulated value replaces the single digit, and the timestamp
                            // is refreshed so each digit restarts the 400 ms window.
                            NumMensajeTNumerico = int.Parse(str);
                            NumTmp = NumMensajeTNumerico;
                            TsMensajesTNum = DateTime.Now;
                        }
                        else
                        {
                            NumMensajeTNumerico = NumTmp;
                            TsMensajesTNum = DateTime.Now;
                        }

                        // A lone 0 means the tenth message, matching the key order 1 to 9 and then
                        // 0.
                        if (NumTmp == 0) NumTmp = 10;

                        if (MessageCol.Count == 0)
                        {
                            CSintetizer.SayText("No hay mensajes.\n",
                                true, _options.ScreenReader);
                            return;
                        }

                        // Asking for more messages than exist is reported by speech instead of
                        // indexing past the collection.
                        if (MessageCol.Count < NumTmp)
                        {
                            CSintetizer.SayText("Solo hay " +
                                MessageCol.Count.ToString() + " mensajes.\n", true, 
                                _options.ScreenReader);
                            return;
                        }

                        // Message N counts back from the newest: with 5 messages, N = 2 reads
                        // index 3, the second newest.
                        CSintetizer.SayText(NumTmp.ToString() + ": " + MessageCol[MessageCol.Count -
                            NumTmp].Message, true, _options.ScreenReader);

                        return;
                    }
                }

                //rato mágico (ctrl+º)
                if ((e.KeyCode == Keys.OemPipe) && (e.Control) && (!e.Alt) && (!KeyMenu))
                {
                    // si han pasado menos de 800 ms
                    if (new TimeSpan(DateTime.Now.Ticks - TsMensajes.Ticks).TotalMilliseconds < 800)
                            NumMensaje++;
                        else
                            NumMensaje = 1;

                        // Presses less than 800 ms apart increase NumMensaje, so three quick
                        // presses read the third newest message; a slower press restarts at 1.
                        TsMensajes = DateTime.Now;

                        if (MessageCol.Count == 0)
                        {
                            CSintetizer.SayText("No hay mensajes.\n",
                                true, _options.ScreenReader);
                            return;
                        }

                        if (MessageCol.Count < NumMensaje)
                        {
                            CSintetizer.SayText("Sólo ay " +
                                MessageCol.Count.ToString() + " mensajes.\n", true, _options.ScreenReader);
                            return;
                        }

                        CSintetizer.SayText(NumMensaje.ToString() + ": " + MessageCol[MessageCol.Count -
                            NumMensaje].Message, true, _options.ScreenReader);
                }
            }

            /// <summary>
            /// Closing flow. It asks for confirmation when connected and the options require it,
            /// except for an application-exit close. It then sends the mud's quit command when
            /// configured and the session is Connected, disconnects, and notes the end in the log.
            /// </summary>
            private void FrmCliente_FormClosing(object sender, FormClosingEventArgs e)
            {
                if (cliente != null && cliente.connected && _options != null 
                    && _options.ConfirmBeforeExiting && (e.CloseReason !=
                    CloseReason.ApplicationExitCall) && MessageBox.Show("¿Estás seguro de que deseas cortar la conexión?",
                    "Pregunta", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation)==DialogResult.No) { e.Cancel = true; return; }

                // si no se cionsiguió iniciar la conexión, no intentamos realizar procedimientos propios 
                // de una conexión ya existente
                if (_options != null && _options.TrySaveBeforeExiting && mud != null
                    && !String.IsNullOrEmpty(mud.QuitCommand) && estado == ClientState.Connected)
                {
                    // SendCommand returns without writing if the socket is already down or the
                    // session is offline.
                    SendCommand(mud.QuitCommand);
                }

                if (cliente != null)
                    cliente.Disconnect();

                #region Registramos el final de la partida en el log

                    // The closing line is written only if the log is still open;
                    // cliente_ClientDisconnect writes a different line and closes the log first
                    // when it runs earlier.
                    if (_log != null && _log.Opened)
                    {
                        _log.WriteText("Partida interrumpida inesperadamente, el " + DateTime.Now.ToString("dd/MM/yyyy")
                            + " a las " + System.DateTime.Now.ToString("HH:mm:ss") + ".\r\n");
                        _log.CloseLog();
                    }
                #endregion
            }
        #endregion

        #region cliente_ClientDisconnect (Cliente desconectado)

        delegate void CallBackClientDisconnect(object sender, EventDisconnect e);
        /// <summary>
        /// Runs when the socket closes, possibly on a non-UI thread. The log is finalised before
        /// marshalling; on the UI thread the state becomes Disconnected, and a server-side close
        /// also closes the form.
        /// </summary>
        void cliente_ClientDisconnect(object sender, EventDisconnect e)
        {
            // si se estaba conectando, no es una perdida de conexión
            if (estado == ClientState.Disconnected || this.Disposing || this.IsDisposed)
                return;

            #region Registramos el final en el log

                if (_log != null && _log.Opened)
                {
                    _log.WriteText("Partida finalizada el " + DateTime.Now.ToString("dd/MM/yyyy")
                        + " a las " + System.DateTime.Now.ToString("HH:mm:ss") + ".\r\n");
                    _log.CloseLog();
                }
            #endregion

            // hay que volver a comprobarlo porque el formulario puede haberse cerrado entre una comprobación y otra
            if (this.IsDisposed || this.Disposing)
                return;

            if (this.InvokeRequired)
            {
                CallBackClientDisconnect d = new CallBackClientDisconnect(cliente_ClientDisconnect);
                object[] parameters = { this, e };
                // The marshalled call re-runs the whole handler, but the log is already closed by
                // then, so only the state change happens.
                this.Invoke(d, parameters);
            }
            else
            {
                estado = ClientState.Disconnected;

                // se desconecta el servidor mafufando el socket, hay que cerrar el programa
                if (e.DisconnectBy == EventDisconnect.DisconnectByReasons.Server)
                {
                    // Only a server-initiated close closes the window; any other reason leaves it
                    // open in the Disconnected state.
                    Close();
                }
            }
        }
        #endregion

        #region cliente_dataReceived

        delegate void CallBackDataReceived(object sender, string response, int bytesReceived);

        /// <summary>
        /// Entry point for socket data and for local notices. Local commands pass this form as the
        /// sender, which skips the connected check, so notices appear even offline. Data is
        /// marshalled to the UI thread and handed to ProcessResponse.
        /// </summary>
        public void cliente_dataReceived(object sender, string response, int bytesReceived)
        {

            // sólo se descarta lo que llega del socket ya cerrado; los avisos locales se muestran siempre
            if (this.Disposing || (cliente != null && sender == cliente && !cliente.connected)) 
                return;
            
                if (this.InvokeRequired)
                {
                    try
                    {
                        CallBackDataReceived d = new CallBackDataReceived(cliente_dataReceived);
                        // Invoke blocks the calling thread until ProcessResponse has finished with
                        // this chunk.
                        this.Invoke(d, sender, response, bytesReceived);
                    }
                    catch (ObjectDisposedException)
                    { ; // no hacemos nada, el form ya está cerrándose
                    }
                }
                else
                {
                    // volvemos a comprobarlo, el formulario puede haberse cerrado mientras tanto
                    if (this.Disposing || (cliente != null && sender == cliente && !cliente.connected))
                        return;
                    // Empty chunks never reach ProcessResponse.
                    if (!String.IsNullOrEmpty(response))
                        ProcessResponse(response);
                }
        }
        #endregion

        #region FrmCliente_KeyUp

        /// <summary>
        /// Releasing Alt, or any key without Alt held, clears KeyMenu. Releasing Ctrl clears ctrl,
        /// which TxtReadOnly_KeyPress uses to tell Ctrl combinations from typing.
        /// </summary>
        private void FrmCliente_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Menu) || (!e.Alt))
                KeyMenu = false;
            if (!e.Control) ctrl = false;
        }

        #endregion

        #region TmrSecs (timer)

        /// <summary>
        /// Advances the elapsed connection time by one second per tick and writes it in Spanish,
        /// listing only non-zero units. After 3725 ticks it shows '1 hora, 2 minutos, 5 segundos.',
        /// and after exactly 60 ticks '1 minuto.'.
        /// </summary>
        private void TmrSecs_Tick(object sender, EventArgs e)
        {
            StringBuilder str = new StringBuilder();
            sg++;

            // hay un minuto
            if (sg >= 60)
            {
                mn++;
                // A full garbage collection is requested once per elapsed minute.
                GC.Collect(); // llamamos al recolector de basura
                sg = 0;
            }

            // hay una hora
            if (mn >= 60)
            {
                hr++;
                mn = 0;
            }

            // hay un día
            if (hr >= 24)
            {
                ds++;
                hr = 0;
            }

            if (ds > 0)
            {
                str.Append(ds.ToString());
                str.Append(" día");
                str.Append(ds != 1 ? "s" : "");
            }

            if (hr > 0)
            {
                str.Append(str.Length > 0 ? ", " : "");
                str.Append(hr.ToString());
                str.Append(" hora");
                str.Append(hr != 1 ? "s" : "");
            }

            if (mn > 0)
            {
                str.Append(str.Length > 0 ? ", " : "");
                str.Append(mn.ToString());
                str.Append(" minuto");
                str.Append(mn != 1 ? "s" : "");
            }

            if (sg > 0)
            {
                str.Append(str.Length > 0 ? ", " : "");
                str.Append(sg.ToString());
                str.Append(" segundo");
                str.Append(sg != 1 ? "s" : "");
            }

            StlSecs.Text = str.ToString() + ".";
        }
        #endregion

        #region TxtEnviar_KeyDown (pulsado para mandar o controlar los eventos de las teclas arriba y abajo con history)
        
        /// <summary>
        /// Input handling for the command box: Enter sends the text, or repeats the last command
        /// when the box is empty. Shift/Ctrl+Enter inserts a line break, and numeric-pad keys send
        /// the configured movements. Up and Down either move between the lines of a multi-line
        /// entry or browse the command history.
        /// </summary>
        private void TxtEnviar_KeyDown(object sender, KeyEventArgs e)
        {

            #region Intro
            if (e.KeyCode == Keys.Return)
            {
                #region Enter for new line
                if (e.Shift || e.Control)
                {

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                
                        // On an empty box, Shift/Ctrl+Enter sends a bare newline; otherwise it
                        // inserts a CRLF, so a multi-line entry can be built.
                        if (TxtEnviar.TextLength == 0)
                        {
                            SendCommand("\n"); // just a new line
                            return;
                        }
                        else
                        {
                            TxtEnviar.AppendText("\r\n");
                            return;
                        }
                }
                #endregion

                e.Handled = true;
                e.SuppressKeyPress = true;

                // Enter on an empty box repeats ultimo through ProcessInputCommand, so aliases and
                // triggers apply again; with no previous command, a bare newline is sent.
                if (TxtEnviar.Text.Length == 0)
                {
                    if (!String.IsNullOrEmpty(ultimo))
                        ProcessInputCommand(ultimo);
                    else
                        SendCommand("\n"); // just a new line
                }
                else
                {
                    // A history entry that was recalled and sent unchanged is re-processed and
                    // becomes ultimo, but is not appended to the history again.
                    if (posCursorUltimos > -1 && historico.Count != 0 && historico[posCursorUltimos] == TxtEnviar.Text)
                    {
                        ProcessInputCommand(historico[posCursorUltimos]);
                        ultimo = historico[posCursorUltimos];
                        TxtEnviar.Clear();
                        posCursorUltimos = -1;
                        return;
                    }

                    // si se está utilizando el caracter password, no lo almacenamos en el historial
                    if (TxtEnviar.PasswordChar == '*')
                    {
                        // While the masked password field is active, the text is sent but stored
                        // neither in historico nor in ultimo.
                        ProcessInputCommand(TxtEnviar.Text);
                        TxtEnviar.Clear();
                    }
                    else
                    {
                        // primero almacenamos en el historial
                        if (historico.Count >= _options.NumberOfLastCommands)
                        {
                            // The history is bounded by NumberOfLastCommands: with a limit of 20
                            // and 20 entries, the oldest is removed before the add, which keeps
                            // 20.
                            historico.RemoveAt(0);
                        }

                        historico.Add(TxtEnviar.Text);
                        // ajustamos al variable
                        ultimo = TxtEnviar.Text;
                        ProcessInputCommand(TxtEnviar.Text);
                        TxtEnviar.Clear();
                    }
                    // Any send of typed text ends history browsing.
                    posCursorUltimos = -1;
                }
                return;
            }
            #endregion

            #region Movimientos (si están activados con F2)

            // Movement mode: a numeric-pad key with a configured movement sends its direction and
            // swallows the key; keys without a mapping fall through to normal handling.
            if (MnuHerramientasMovimiento.Checked 
                && CMovement.IsNumericPad(e.KeyCode)
                && _movements != null)
            {
                CMovement MovTmp = _movements[e.KeyCode];
                if (MovTmp != null)
                {
                    ProcessInputCommand(MovTmp.Direction);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }
            }
            #endregion

            #region Numérico ARRIBA

                // Up moves between lines when the entry spans at least three lines (last line
                // index above 1) and the caret is not on the first line, and speaks the previous
                // line. Otherwise it browses the history backwards, stopping at the oldest entry.
                if (e.KeyCode == Keys.Up && !e.Shift)
                {
                    // si tenemos que desplazarnos arriba en el text_for_enviar, no sacamos los comandos del historial
                    if (TxtEnviar.GetLineFromCharIndex(TxtEnviar.TextLength - 1) > 1 &&
                        TxtEnviar.GetLineFromCharIndex(TxtEnviar.SelectionStart) > 0)
                    {
                        string str = GetLineFromEnviar(-1);

                        if (!String.IsNullOrEmpty(str))
                        {
                            CSintetizer.SayText(str, false, _options.ScreenReader);
                        }

                    }
                    // sacamos los comandos del historial
                    else
                    {
                        if (historico.Count == 0) return;

                        // Browsing starts at the newest entry and steps back one entry per press,
                        // staying on index 0 once it is reached.
                        if (posCursorUltimos == -1) posCursorUltimos = historico.Count - 1;
                        else if (posCursorUltimos > 0) posCursorUltimos--;


                        // The guard stops TxtEnviar_TextChanged from resetting posCursorUltimos
                        // while the recalled text is being set.
                        cambiandoTextoUltimos = true;
                        TxtEnviar.Clear();
                        TxtEnviar.Text = historico[posCursorUltimos];
                        cambiandoTextoUltimos = false;

                        // seleccionamos todo el texto, para que el lector de pantalla lea todo el texto
                        TxtEnviar.SelectAll();

                        // sonidito
                        if (_options.EnableSounds)
                            CSounds.PlaySound(Application.StartupPath + "\\sounds\\click.wav");

                        e.Handled = true;

                        return;
                    }
                }
            #endregion

            #region Numérico ABAJO
                else
                // Si se le da a la flecha, pero realizada con el teclado numérico, en este caso puedo hacer cosas diferentes, ya que
                // la flecha del teclado numérico, si no meto nada, me la lee.
                // Pero con la flecha normal que es igual al teclado numérico cuando se pulsa sin el bloqueo de números, es mejor no
                // mapearla a ninguna función, ya que siempre me la leería (self-voice de firefox y de otros programas), en lugar de
                // leerla la lectura de pantalla.
                if (e.KeyCode == Keys.Down && !e.Shift)
                {
                    // si tenemos que desplazarnos hacia abajo en el text_for_enviar, no sacamos los comandos del historial
                    if (TxtEnviar.GetLineFromCharIndex(TxtEnviar.TextLength - 1) > 1)
                    {
                        // In an entry of three or more lines, Down speaks the next line and
                        // returns. When there is no next line it falls through to history
                        // browsing.
                        string str = GetLineFromEnviar(1);

                        if (!String.IsNullOrEmpty(str))
                        {
                            CSintetizer.SayText(str, false, _options.ScreenReader);
                            return;
                        }
                    }


                    e.Handled = true;
                    // en cualquier otro caso, sacamos los comandos del historial
                    // vuelta al inicio
                    if (posCursorUltimos == -1) return;

                    // Past the newest entry, browsing ends and the box is cleared; otherwise the
                    // next newer entry is shown and selected.
                    if (posCursorUltimos >= historico.Count - 1)
                    {
                        posCursorUltimos = -1;
                        TxtEnviar.Clear();
                    }
                    else
                    {
                        posCursorUltimos++;
                        cambiandoTextoUltimos = true;
                        TxtEnviar.Text = historico[posCursorUltimos];
                        cambiandoTextoUltimos = false;
                        // seleccionamos todo el texto, para que el lector de pantalla lea todo el texto
                        TxtEnviar.SelectAll();
                        // sonidito
                        if (_options.EnableSounds)
                            CSounds.PlaySound(Application.StartupPath + "\\sounds\\click.wav");
                    }
                }
                #endregion
        }
        #endregion        

        #region TxtReadOnly_KeyPress (enviamos cualquier teclado a TxtEnviar para poder seguir escribiendo tras la atención del personaje

        /// <summary>
        /// Keystrokes typed into the read-only panes are redirected to TxtEnviar, so the user can
        /// keep typing after reviewing output. Enter over a link is left to TxtReadOnly_KeyDown,
        /// and Ctrl+F speaks the time of the message under the caret. Ctrl combinations and Escape
        /// are not forwarded.
        /// </summary>
        private void TxtReadOnly_KeyPress(object sender, KeyPressEventArgs e)
        {
            string str = "", tmp;

            if ((!ctrl) && e.KeyChar == '\r')
            {
                string str2 = GetUrl((RichTextBox)sender);
                if (!String.IsNullOrEmpty(str2)) return; // es un url
            }

            // Character code 6 is the control character that Ctrl+F produces.
            if (e.KeyChar == 6) // ctrl + f
            {
                e.Handled = true;

                // buscar hora del mensaje
                CMessage Msg = MessageCol.GetMessageFromCharIndex(TxtMensajes.SelectionStart, TxtMensajes.GetLineFromCharIndex(TxtMensajes.SelectionStart));
                // The message is looked up from the caret position and line in TxtMensajes,
                // whichever pane raised the key.
                if (Msg == null)
                {
                    CSintetizer.SayText("Hora no encontrada.\n", false, _options.ScreenReader);
                    return;
                }

                CSintetizer.SayText(Msg.Time.ToString("HH:mm:ss, " + "el dd/MM/yyyy"), false, _options.ScreenReader);
                return;
            }

            if (ctrl || e.KeyChar == (char)Keys.Escape) return;


            // comprueba si hemos pulsado algún caracter especial, si es así, lo manda a la consola con {}
            string charEspeciales = "{}[]+%()^~";
            // SendKeys treats these characters as special, so each is wrapped in braces to be sent
            // literally: '+' becomes '{+}'.
            if (charEspeciales.IndexOf(tmp = e.KeyChar.ToString()) > -1)
                str = "{" + tmp + "}";
            else str = tmp;

            // pitidillo indicando que estamos enviando al cuadro de texto para envíar
            if (System.Media.SystemSounds.Beep != null)
                System.Media.SystemSounds.Beep.Play();

            // The loop waits until TxtEnviar actually holds focus, so the SendKeys keystroke lands
            // there rather than back in the read-only pane.
            TxtEnviar.Focus();

            // espero hasta que enfoca el control
            do
            {
                ;
            }
            while (!TxtEnviar.ContainsFocus);
            e.Handled = true;

            Application.DoEvents();
            // DoEvents lets pending messages run first; the character is then replayed into
            // TxtEnviar.
            SendKeys.Send(str);
        }
        #endregion

        #region TxtReadOnly_LinkClicked (para abrir el navegador cuando se encuentra un link en TxtRecibido)
            
        private void TxtReadOnly_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                // es un email
                if (Regex.IsMatch(e.LinkText, @"^[a-zA-Z0-9_-]{2,15}@[a-zA-Z0-9_-]{2,15}.[a-zA-Z]{2,4}(.[a-zA-Z]{2,4})?$"))
                    info.FileName = "mailto:" + e.LinkText;
                // sólo se abren direcciones web o ftp, nunca ficheros ni rutas de red
                else if (Regex.IsMatch(e.LinkText, @"^((ht|f)tps?://|www\.)", RegexOptions.IgnoreCase))
                    info.FileName = e.LinkText;
                else
                    return;

                info.WindowStyle = ProcessWindowStyle.Normal;
                info.CreateNoWindow = true;

                // hacemos un ruidillo si lo hay
                if (File.Exists(CSounds.GetApplicationSoundsPath() + "url.mp3") == true)
                    CSounds.PlaySound(CSounds.GetApplicationSoundsPath() + "url.mp3");

                // Process.Start hands the target to the system's default handler.
                Process.Start(info);
            }
            catch (Exception)
            {
                System.Media.SystemSounds.Exclamation.Play();
            }
        }
        #endregion
 
        #region TxtMensajes_SelectionChanged

        /// <summary>
        /// Shows in StlMsg the time of the message at the caret in TxtMensajes, recomputing it only
        /// when the line changes or the status timer is idle. It then starts TmrMsgStatus, which
        /// restores the latest-message summary two seconds later.
        /// </summary>
        private void TxtMensajes_SelectionChanged(object sender, EventArgs e)
        {
            int line = TxtMensajes.GetLineFromCharIndex(TxtMensajes.SelectionStart);
            if (this.TxtMensajes.SelectionStart < this.TxtMensajes.TextLength)
            {
                    if (last_line_selected_msg != line || !TmrMsgStatus.Enabled )
                    {
                        CMessage msg = MessageCol.GetMessageFromCharIndex(TxtMensajes.SelectionStart, line);
                        if (msg == null) StlMsg.Text = "Mensaje seleccionado: Hora desconocida";
                        else StlMsg.Text = "Mensaje seleccionado: " + msg.Time.ToString("HH:mm:ss, " + "el dd/MM/yyyy");
                        last_line_selected_msg = line;
                    }
            }

            if (!TmrMsgStatus.Enabled)
                TmrMsgStatus.Start();
            
        }
        #endregion
        
        #region TxtEnviar_TextChanged

        private void TxtEnviar_TextChanged(object sender, EventArgs e)
        {
            if (!cambiandoTextoUltimos)
                posCursorUltimos = -1;
        }
        #endregion
        
        #region TxtEnviar_KeyUp
        // método necesario porque en el KeyDown he puesto e.Handled, y no me deja escribir, así que
        // he pensado en añadirle este método, ya que en el KeyDown no me deja e.Handled, y
        // así desactivo el evento por defecto cuando se pulsan las flechas, y casco, porque si no,
        // la caja de texto se "desplaza" con las flechas =(
        private void TxtEnviar_KeyUp(object sender, KeyEventArgs e)
        {
            if (MnuHerramientasMovimiento.Checked
                && CMovement.IsNumericPad(e.KeyCode) && _movements != null &&
                _movements[e.KeyCode] != null)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region BtnAccion_Click

        /// <summary>
        /// The action button closes the window when connected or disconnected. While connecting, it
        /// first marks the session cancelled and closes the socket, so ResultOperation ignores the
        /// late completion. In the cancelled state a click does nothing.
        /// </summary>
        private void BtnAccion_Click(object sender, EventArgs e)
        {
            switch (estado)
            {
                case ClientState.Connected:
                case ClientState.Disconnected:
                    this.Close();
                    break;
                case ClientState.Connecting:
                    estado = ClientState.cancelled;
                    cliente.Close();
                    Close();
                    break;
            }
        }
        #endregion 
        
        #region TmrMsgStatus_Tick (timer que muestra durante cierto tiempo el estado actual de los mensajes durante el resto del tiempo de conexión)

        /// <summary>
        /// One-shot: restores the summary of the newest message, or 'Sin mensajes', and stops
        /// itself until the next selection change.
        /// </summary>
        private void TmrMsgStatus_Tick(object sender, EventArgs e)
        {
            if (MessageCol.Count == 0)
                StlMsg.Text = "Sin mensajes";
            else
            {
                CMessage Msg = MessageCol[MessageCol.Count - 1];
                StlMsg.Text = "Último mensaje recibido a las " + Msg.Time.ToString("HH:mm:ss") + ", del " + Msg.Time.ToString("dd/MM/yyyy");
            }

            TmrMsgStatus.Stop();
        }
        #endregion

        #endregion

        #region Otras funciones

        #region Funciones utilizadas para recibir los datos de la conexión socket
        /// <summary>
        /// Applies backspaces and removes carriage returns. Each backspace (0x08) is deleted
        /// together with the character before it, and a leading one is deleted alone: 'ab',
        /// backspace, 'c' becomes 'ac'. The result has bare newline line ends.
        /// </summary>
        private string RemoveUnusedChars(string text)
        {
            char[] arr;
            arr = text.ToCharArray(0, text.Length);
            int posBackSpace;
            char[] arrTmp;
            System.Text.StringBuilder str = new System.Text.StringBuilder(); // futuro a procesar
            int i;

            // Each pass removes one backspace and rebuilds the array, until none remain.
            while ((posBackSpace = Array.IndexOf(arr, '\x08', 0)) > -1)
            {
                if (posBackSpace > 0)
                {
                    // Two characters go, the backspace and the one before it, and everything after
                    // them shifts left by two.
                    arrTmp = new char[arr.Length - 2];
                    Array.Copy(arr, 0, arrTmp, 0, posBackSpace - 1);
                    if (posBackSpace + 1 < arr.Length)
                    {
                        for (i = posBackSpace + 1; i < arr.Length; i++)
                            arrTmp[i - 2] = arr[i];
                    }
                }
                else
                {
                    arrTmp = new char[arr.Length - 1];
                    Array.Copy(arr, 1, arrTmp, 0, arr.Length - 1);
                }
                arr = arrTmp;
            }


            str.Append(arr);
            return str.ToString().Replace("\r", "");
        }

        /// <summary>
        /// Handles telnet negotiation. The text is split on IAC, and each piece beginning with
        /// WILL, WONT, DO or DONT loses that verb and its option byte. With negotiation enabled,
        /// WILL for the NEGOTIATE_NO_ECHO option turns TxtEnviar into a single-line masked field
        /// and answers DO; WONT restores the multi-line field and answers DONT. The IAC bytes
        /// themselves disappear in the split.
        /// </summary>
        private string ProcessNegotiation(string texto)
        {
            string[] arr = texto.Split(CNegotiation.NEGOTIATE_IAC);
            int i;
            string str, command;
            for (i = 0; i < arr.Length; i++)
            {
                #region Parte de la negociación
                str = arr[i];
                if (!String.IsNullOrEmpty(str) && str.Length >= 2 &&
                    Array.IndexOf<char>(new char[] { CNegotiation.NEGOTIATE_WILL, CNegotiation.NEGOTIATE_WONT, CNegotiation.NEGOTIATE_DO, CNegotiation.NEGOTIATE_DONT }, str[0]) != -1)
                {
                    if (!_options.EnableTelnetNegotiation)
                    {
                        // With negotiation disabled, the two command bytes are skipped without any
                        // reply.
                        arr[i] = arr[i].Substring(2); // saltamos la negociación...
                    }
                    else
                    {

                        // hacemos las negociaciones que necesitemos con el servidor
                        command = str.Substring(0, 2);
                        if (command == new string(new char[] { CNegotiation.NEGOTIATE_WILL, CNegotiation.NEGOTIATE_NO_ECHO }))
                        {
                            #region Activate password field
                            // activate password field
                            TxtEnviar.Multiline = false;
                            // The '*' mask is also the signal that keeps the text out of the
                            // history in TxtEnviar_KeyDown and out of the log in SendCommand.
                            TxtEnviar.PasswordChar = '*'; ;
                            cliente.send(new string(new char[] { CNegotiation.NEGOTIATE_IAC, CNegotiation.NEGOTIATE_DO, CNegotiation.NEGOTIATE_NO_ECHO }));
                            #endregion
                        }
                        else if (command == new string(new char[] { CNegotiation.NEGOTIATE_WONT, CNegotiation.NEGOTIATE_NO_ECHO }))
                        {
                            #region Disable password field
                            // active multiline and disable password field
                            TxtEnviar.Multiline = true;
                            TxtEnviar.PasswordChar = (char)0;
                            cliente.send(new string(new char[] { CNegotiation.NEGOTIATE_IAC, CNegotiation.NEGOTIATE_DONT, CNegotiation.NEGOTIATE_NO_ECHO }));
                            #endregion
                        }

                        // eliminamos los bytes de la negociación
                        arr[i] = str.Substring(2);
                    }
                }
                #endregion
            }

            // The pieces are rejoined with nothing between them.
            return string.Join("", arr);
        }

        #region Sonidos

        /// <summary>
        /// Strips sound directives from incoming text and plays them: any line starting with
        /// !!SOUND( or !!MUSIC( is removed from the output. After Split, the last piece never ends
        /// in a newline, so a directive in that piece is kept in last_part_sound and put before the
        /// next chunk; it plays only once its line is complete.
        /// </summary>
        string ProcessSounds(string texto)
        {
            string[] arr;
            string[] delim = { "\n" };
            string[] delim2 = { " " };
            string[] arr_tmp = texto.Split(delim, StringSplitOptions.None);
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            int i;

            if (!String.IsNullOrEmpty(last_part_sound))
            {
                // A held-back partial directive is joined to the start of this chunk's first line.
                arr_tmp[0] = last_part_sound + arr_tmp[0];
                last_part_sound = null;
            }

                #region Parte de los sonidos
                for (i = 0; i < arr_tmp.Length; i++)
                {
                    // The length must exceed 8, so at least one character follows the
                    // eight-character prefix.
                    if (arr_tmp[i].Length > 8 && (arr_tmp[i].StartsWith("!!SOUND(") || arr_tmp[i].StartsWith("!!MUSIC(")))
                    {
                        if (i == arr_tmp.Length - 1 && !(arr_tmp[i].EndsWith("\n")))
                        {
                            last_part_sound = arr_tmp[i];
                            continue;
                        }

                        CSounds.SoundType tipo;

                        if (arr_tmp[i].StartsWith("!!SOUND("))
                            tipo = CSounds.SoundType.Sound;
                        else
                            tipo = CSounds.SoundType.Music;

                        // A directive is dropped without playing when its kind is disabled, when
                        // the window is inactive and out-of-window playback is off, or when the
                        // mud has no existing sound directory. Either way the line is not shown.
                        if ((tipo == CSounds.SoundType.Sound && (!_options.EnableSounds || (!activo &&
                            !_options.PlaySoundsOutOfWindow)))
                            || (tipo == CSounds.SoundType.Music && (!_options.EnableMusic || (!activo &&
                            !_options.PlayMusicOutOfWindow)))
                            || String.IsNullOrEmpty(mud.SoundDirectory) || !new DirectoryInfo(mud.SoundDirectory).Exists)
                        {
                            continue;
                        }

                        // pasamos sólo el texto sin el !!SOUND y el último paréntesis
                        arr = arr_tmp[i].Substring(8, arr_tmp[i].Length - 9).Split(delim2, StringSplitOptions.None);

                        // The text between the prefix and the closing parenthesis is split on
                        // spaces; for '!!SOUND(off)' that text is 'off', which stops every sound
                        // of that kind.
                        if (arr[0] == "off")
                        {
                            CSounds.StopSounds(tipo);
                            continue;
                        }

                        string dir = mud.SoundDirectory;
                        string type = null;
                        int volume = 0;
                        string trigger = null;
                        int loop = 0;
                        int pan = 0;
                        bool preload = false;

                        // Forward slashes become backslashes before the path check.
                        arr[0] = arr[0].Replace("/", "\\");

                        string file = arr[0];

                        // el fichero debe quedar dentro del directorio de sonidos del mud
                        if (!IsRelativeSoundPath(file))
                            continue;

                        // Options follow the file name as KEY=value tokens: V= volume, L= loop, P=
                        // pan, C= preload, T= trigger, U= type. '!!SOUND(fx/door.wav V=80 L=2)'
                        // plays fx\door.wav at volume 80, loop 2 and pan 0. A bad number falls
                        // back to 100, 1 or 50, and tokens shorter than three characters are
                        // ignored.
                        foreach (string str2 in arr)
                        {
                            if (str2.Length >= 3)
                            {
                                switch (str2.Substring(0, 2))
                                {
                                    case "V=":
                                        if (!Int32.TryParse(str2.Substring(2), out volume))
                                            volume = 100;
                                        break;
                                    case "L=":
                                        if (!Int32.TryParse(str2.Substring(2), out loop))
                                            loop = 1;
                                        break;
                                    case "P=":
                                        if (!Int32.TryParse(str2.Substring(2), out pan))
                                            pan = 50;
                                        break;
                                    case "C=":
                                        if (!Boolean.TryParse(str2.Substring(2), out preload))
                                            preload = false;
                                        break;
                                    case "T=":
                                        trigger = str2.Substring(2);
                                        break;
                                    case "U=":
                                        type = str2.Substring(2);
                                        break;
                                }
                            }
                        }


                        // reproducción del sonido
                        CSounds.PlaySound(tipo, dir, file, volume, loop, pan, preload, trigger, type, _options);
                    }
                    else
                        str.Append(arr_tmp[i] + (i == arr_tmp.Length - 1 ? "" : "\n"));
                }

                #endregion
            return str.ToString();
        }

        /// <summary>
        /// Accepts a sound path only if it does not start with a backslash, contains no colon, and
        /// has no segment made solely of dots that includes '..'. 'a\..\b' and '...' are refused;
        /// 'a..b' is accepted because it has other characters.
        /// </summary>
        private static bool IsRelativeSoundPath(string file)
        {
            if (file.StartsWith("\\") || file.IndexOf(':') >= 0)
                return false;

            foreach (string part in file.Split('\\'))
            {
                if (part.Contains("..") && part.Trim().Trim('.').Length == 0)
                    return false;
            }
            return true;
        }
        #endregion


        #region punto de entrada para la recepción de datos


        /// <summary>
        /// Pipeline for one chunk of text. Backspaces and CRs, sound directives and telnet
        /// negotiation are removed first, and an OmGet capture may then consume the chunk.
        /// Otherwise ANSI sequences become formatting in TxtRecibido, and the clean text goes to
        /// triggers, the process rule, the log and speech, in that order.
        /// </summary>
        private void ProcessResponse(string response)
        {
            #region Declaraciones

            string[] arrayTexto;

            string[] delim;
            // ESC followed by '[' introduces the ANSI control sequences that carry the colours and
            // styles handled below.
            delim = new string[] { "\x1B[" };
            String str;
            String strOut;
            bool seLeeRecibidos = false;
            
            #endregion

            if (!String.IsNullOrEmpty(response))
            {
                // RemoveUnusedChars runs first, so directive lines reach ProcessSounds without a
                // trailing CR; otherwise the CR would be cut in place of the closing parenthesis.
                response = RemoveUnusedChars(response);    
                response = ProcessSounds(response);
                response = ProcessNegotiation(response);
                
                #region Si estamos esperando un resultado de OmGet...

                // While OmGet waits, a chunk matching ExpectedString (or any chunk, if none was
                // given) is appended to TriggerResponse, and the method returns, so the chunk is
                // neither shown, triggered, logged nor spoken. Capture ends when the
                // colour-stripped chunk ends in a newline, or the raw chunk ends in a space as a
                // prompt does. A non-matching chunk is processed normally.
                if (ToTriggerOmGet)
                {
                    // si no se especifica un oarámetro ExpectedString en la llamada
                    // o si lo que hemos recibido encaja con la expresión regular indicada
                    if  (String.IsNullOrEmpty(TriggerResponseExpected)
                        || Regex.IsMatch(response, TriggerResponseExpected))
                    {
                        if (String.IsNullOrEmpty(TriggerResponse))
                            TriggerResponse = response;
                        else
                            TriggerResponse += response;

                        // si sólo había un prompt, o si lo que me han mandado acaba por salto de línea
                        // Hemos terminado, salimos del bucle

                        // eliminamos cualquier secuencia de color
                        string response2 = CColours.RemoveColourStrings(response);

                        if (response2.EndsWith("\n") || response.EndsWith(" "))
                            ToTriggerOmGet = false;

                        return;
                    }
                }
                #endregion
                
                #region Tratamiento de códigos de escape para los colores

                // Splitting on ESC[ leaves each later piece starting with an SGR parameter list up
                // to 'm', followed by the text it formats; piece 0 is the text before the first
                // sequence.
                arrayTexto = response.Split(delim, StringSplitOptions.None);

                // guardamos la posición del cursor para después restaurarla en caso de que haya que hacer un scroll
                posicionCursor = TxtRecibido.SelectionStart;
                // The selection start and length are kept so the user's reading position can be
                // restored after appending.
                TextoSeleccionado = TxtRecibido.SelectionLength;

                // A caret at the very end means the user is following the live output; under
                // DependingOnCurrentPosition this decides whether to scroll.
                if (posicionCursor == TxtRecibido.Text.Length) seLeeRecibidos = true;

                // forzamos la posición al final del texto para forzar un scroll posterior
                TxtRecibido.SelectionStart = TxtRecibido.Text.Length + 1;

                // nos aseguramos de que no hay nada seleccionado
                TxtRecibido.SelectionLength = 0;

                // forzamos que el color sea el color de la variable en todos los párrafos, en caso de que DELTA haya hecho
                // algún cambio, al cambiar el tamaño y la fuente, se me acumula el cambio de formato (hablar tormento {HOLA} => HOLA está con
                // la fuente del tormento, y hasta ahora el cambio anterior
                TxtRecibido.SelectionColor = colorTexto;
                // The current colours are re-applied before appending, so a colour set in the
                // previous chunk carries on.
                TxtRecibido.SelectionBackColor = colorFondo;

                for (int i = 0; i < arrayTexto.Length; i++)
                {
                    // forzamos el color de fondo, porque si no lo hago cada vuelta, me vuelve a cambiar el color de fondo.
                    TxtRecibido.SelectionBackColor = colorFondo;
                    str = arrayTexto[i];
                    if (!String.IsNullOrEmpty(str))
                    {
                        // The first 'm' ends the sequence and the last ';' before it marks the
                        // final parameter; only that parameter is applied. '1;31mHola' applies 31
                        // (red) and appends 'Hola'.
                        int posM = str.IndexOf("m");
                        int posUltimoPuntoComa = str.LastIndexOf(";");

                        // Piece 0, and any piece with no 'm', is appended unchanged apart from
                        // removing 'all_speak:' markers.
                        if (posM == -1 || i == 0) // inecesario ya que si no tengo secuencias "raras" por medio, no salto en la primera
                            TxtRecibido.AppendText(arrayTexto[i].Replace("all_speak:", ""));
                        else
                        {
                            // si la m que se ha encontrado no es del último trozo, la ignoro, porque quiere decir que no es de secuencia de texto,
                            // o si la secuencia no existe o está marcada como incorrecta (ej.: '30ñ')
                            if (posUltimoPuntoComa > posM)
                                posUltimoPuntoComa = -1;

                            // When no ';' comes before the 'm', the start is -1 + 1 = 0, so
                            // '0mTexto' yields the code '0'.
                            switch (str.Substring(posUltimoPuntoComa + 1, posM - (posUltimoPuntoComa + 1)))
                            {
                                // Full reset: black on white, regular style, inverse off.
                                case "0": // apagados todos los atributos
                                    inverse = false;
                                    TxtRecibido.SelectionColor = Color.Black;
                                    TxtRecibido.SelectionBackColor = Color.White;
                                    TxtRecibido.SelectionFont = new System.Drawing.Font(
                                                       TxtRecibido.SelectionFont, FontStyle.Regular);
                                    break;
                                #region Estilos
                                case "1": // negrita
                                    TxtRecibido.SelectionFont = new System.Drawing.Font(
                                                        TxtRecibido.SelectionFont, estilo | FontStyle.Bold);
                                    break;
                                // Clears only the bold bit of estilo, leaving italic or underline
                                // as they were.
                                case "2": // apaga negrita
                                    // ya pongo esto, porque si no, si el estilo actual es negrita, itálica, etc, con esto
                                    // nos aseguramos de que sólo fuera con la negrita, que sepamos que está a "on"
                                    if ((estilo & FontStyle.Bold) == FontStyle.Bold)
                                        estilo -= (int)FontStyle.Bold;
                                    TxtRecibido.SelectionFont = new System.Drawing.Font(
                                                        TxtRecibido.SelectionFont, estilo);
                                    break;
                                case "4": // subrayado
                                    TxtRecibido.SelectionFont = new System.Drawing.Font(
                                                        TxtRecibido.SelectionFont, estilo | FontStyle.Underline);
                                    break;
                                case "3": // itálica
                                    TxtRecibido.SelectionFont = new System.Drawing.Font(
                                                        TxtRecibido.SelectionFont, estilo | FontStyle.Italic);
                                    break;
                                case "5": // intermitente my foot

                                    TxtRecibido.SelectionFont = new System.Drawing.Font(
                                                        TxtRecibido.SelectionFont, estilo | FontStyle.Bold);
                                    break;
                                // Inverse swaps foreground and background once; the inverse flag
                                // stops a repeated code 7 from swapping them back.
                                case "7": // invertido

                                    // sólo si no estaba ya invertido
                                    if (inverse) break;

                                    inverse = true;
                                    Color colorTmp = TxtRecibido.SelectionColor;
                                    TxtRecibido.SelectionColor = TxtRecibido.SelectionBackColor;
                                    TxtRecibido.SelectionBackColor = colorTmp;
                                    break;
                                case "9": // tachado

                                    TxtRecibido.SelectionFont = new System.Drawing.Font(
                                                        TxtRecibido.SelectionFont, estilo | FontStyle.Strikeout);
                                    break;
                                // Reads the current style first, then removes bold if it is
                                // present.
                                case "22": // apaga negrita y tenue
                                    estilo = TxtRecibido.SelectionFont.Style;
                                    if ((estilo & FontStyle.Bold) == FontStyle.Bold)
                                    {
                                        estilo -= (int)FontStyle.Bold;
                                        TxtRecibido.SelectionFont = new System.Drawing.Font(
                                                            TxtRecibido.SelectionFont, estilo);
                                    }
                                    break;
                                // Code 27 undoes an earlier inverse by swapping back, and only
                                // while inverse is on.
                                case "27": // "normal" (no-inverse)
                                    if (!inverse) break; // si no estaba invertido, no quito la propiedad, no estaba puesta

                                    inverse = false;
                                    Color colorTmp2 = TxtRecibido.SelectionColor;
                                    TxtRecibido.SelectionColor = TxtRecibido.SelectionBackColor;
                                    TxtRecibido.SelectionBackColor = colorTmp2;
                                    break;
                                #endregion

                                #region Colores de texto

                                // Standard foreground codes 30 to 37 map to fixed colours; 39, the
                                // default, maps to black like 30 on this white box.
                                case "30":
                                case "39": // color por defecto del cuadro
                                    TxtRecibido.SelectionColor = Color.Black;
                                    break;
                                case "31":
                                    TxtRecibido.SelectionColor = Color.Red;
                                    break;
                                case "32":
                                    TxtRecibido.SelectionColor = Color.Green;
                                    break;
                                case "33":
                                    TxtRecibido.SelectionColor = Color.Yellow;
                                    break;
                                case "34":
                                    TxtRecibido.SelectionColor = Color.Blue;
                                    break;
                                case "35":
                                    TxtRecibido.SelectionColor = Color.Purple;
                                    break;
                                case "36":
                                    TxtRecibido.SelectionColor = Color.Cyan;
                                    break;
                                case "37":
                                    TxtRecibido.SelectionColor = Color.White;
                                    break;
                                #endregion

                                #region Colores de fondo
                                // Background codes 40 to 47 map to fixed colours; 49, the default,
                                // maps to white like 47.
                                case "40":
                                    TxtRecibido.SelectionBackColor = Color.Black;
                                    break;
                                case "41":
                                    TxtRecibido.SelectionBackColor = Color.Red;
                                    break;
                                case "42":
                                    TxtRecibido.SelectionBackColor = Color.Green;
                                    break;
                                case "43":
                                    TxtRecibido.SelectionBackColor = Color.Yellow;
                                    break;
                                case "44":
                                    TxtRecibido.SelectionBackColor = Color.Blue;
                                    break;
                                case "45":
                                    TxtRecibido.SelectionBackColor = Color.Purple;
                                    break;
                                case "46":
                                    TxtRecibido.SelectionBackColor = Color.Cyan;
                                    break;
                                case "47":
                                case "49": // fondo por defecto del cuadro
                                    TxtRecibido.SelectionBackColor = Color.White;
                                    break;
                                    #endregion
                            }

                            // reemplazamos la cadena con las secuencias de colore por la propiamente leíble
                            arrayTexto[i] = arrayTexto[i].Substring(posM != -1 ? posM + 1 : 0);
                            // The resulting style and colours become the state carried into the
                            // next piece and the next chunk.
                            estilo = TxtRecibido.SelectionFont.Style;
                            colorFondo = TxtRecibido.SelectionBackColor;
                            colorTexto = TxtRecibido.SelectionColor;
                            // 'all_speak:' markers are removed from the display only; strOut,
                            // built from arrayTexto below, still contains them for the speech
                            // step.
                            TxtRecibido.AppendText(arrayTexto[i].Replace("all_speak:", ""));
                        }
                    }
                }
                #endregion

                #region Indica cursor
                // Scrolls to the end when the option is EndOfText, or when it is
                // DependingOnCurrentPosition and the caret was already at the end; otherwise the
                // saved caret and selection are restored.
                if ((_options.CursorPositionOnReceived == COptions.CursorPosition.DependingOnCurrentPosition
                    && seLeeRecibidos) || _options.CursorPositionOnReceived
                    == COptions.CursorPosition.EndOfText)
                {
                    // Putting the caret past the end and scrolling to it brings the newest text
                    // into view.
                    TxtRecibido.SelectionStart = TxtRecibido.TextLength + 1;
                    TxtRecibido.SelectionLength = 1;
                    TxtRecibido.ScrollToCaret();
                }
                else
                {
                    TxtRecibido.SelectionStart = posicionCursor;
                    TxtRecibido.SelectionLength = TextoSeleccionado;
                }
                #endregion
                
                // limpia los códigos de color, y me queda la cadena limpia, sin colores para procesar los triggers
                strOut = string.Join("", arrayTexto);

                // Triggers see the joined text with its escape sequences removed, 'all_speak:'
                // markers included.
                if (!_triggers_disabled)
                {
                    ProcessTriggers(strOut);
                }

                // si procede, procesamos la cadena a través de una DLL de usuario
                if (ObRule != null)
                {
                    try
                    {
                        // An exception from the rule plays an error sound (if the file exists) and
                        // drops the result; a null result adds nothing to the message pane.
                        str = ObRule.ProcessMessage(strOut);
                    }
                    catch (Exception)
                    {
                        if (File.Exists(Application.StartupPath + "\\sounds\\error.wav"))
                            CSounds.PlaySound(Application.StartupPath + "\\sounds\\error.wav");

                        str = null;
                    }
                    if (str != null)
                        AddMessage(str);
                }

                // si la ventana no está activa, hacemos un flick :)
                if (!activo) 
                    CWindowFlicker.FlickWindow(this.Handle);

                #region Logs

                    // comprobamos los logs antes de pasar al sintetizador
                    if (_log != null &&  _log.Opened)
                        _log.WriteText(strOut.Replace("\n","\r\n").Replace("all_speak:",""));
                #endregion

                // Speech happens only while the window is active. In silent mode only the text
                // after the first 'all_speak:' (10 characters) is spoken: 'abc all_speak:Hola'
                // speaks 'Hola', and a chunk without the marker stays silent.
                if (activo)
                {
                    int pos = strOut.IndexOf("all_speak:");
                    // decidimos que leer en el modo silencioso
                    if (silent)
                    {
                        // si no queremos leer nada, salimos
                        if (pos == -1) return;

                        // si queremos leer alguna cadena en modo silencioso 
                        strOut = strOut.Substring(pos + 10);
                    }
                    else
                    {
                        // borramps el all_speak:
                        strOut = strOut.Replace("all_speak:", "");
                    }

                    // Outside silent mode, the whole chunk is spoken with its markers removed.
                    CSintetizer.SayText(strOut, false, _options.ScreenReader);
                }
            }
        }
        #endregion

        #endregion

        #region OmVars
        /// <summary>
        /// Adds the variable, or overwrites its value if it already exists.
        /// </summary>
        public void OmSetVar(string name, string value)
        {
            if (!TblVars.Contains(name))
            {
                TblVars.Add(name, value);
                return;
            }
            TblVars[name] = value;
        }

        /// <summary>
        /// Returns false when the name was never set.
        /// </summary>
        public bool OmRemoveVar(string name)
        {
            if (!TblVars.Contains(name)) return false;
            TblVars.Remove(name);
            return true;
        }

        /// <summary>
        /// Hashtable returns null for an absent key, so a missing variable reads as null.
        /// </summary>
        public string OmQueryVar(string name)
        {
            return (string)TblVars[name];
        }

        public bool OmVarIsSet(string name)
        {
            return TblVars.Contains(name);
        }
        #endregion

        #region Método que devuelve la url seleccionada en el cuadro de texto de lectura
        
        /// <summary>
        /// Finds a URL or e-mail address around the caret. It scans left and right until a space,
        /// apostrophe, CR or LF, takes the text between and trims it. It returns that text only if
        /// it matches a web/ftp pattern or an e-mail pattern, and null otherwise.
        /// </summary>
        private string GetUrl(RichTextBox tx)
        {
            string tmp;

            int startUrl = tx.SelectionStart;

            // TxtRecibido está vacío
            if (tx.TextLength == 0)
                return null;

            // no está marcado en ningún caso, estoy en la última posición
            if (startUrl == -1)
                startUrl = 0;

            else if (startUrl == tx.TextLength) startUrl = tx.TextLength - 1;

            // hasta el inicio
            do
            {
                tmp = tx.Text.Substring(startUrl, 1);
                startUrl--;
            }
            while (startUrl >= 0 && Regex.IsMatch(tmp, @"[^\ \'\r\n]"));

            int endUrl = tx.SelectionStart;

            if (endUrl == -1) return null; // TxtRecibido vacío

            if (endUrl == tx.TextLength) endUrl = tx.TextLength - 1;

            // hasta el fin
            do
            {
                tmp = tx.Text.Substring(endUrl, 1);
                endUrl++;
            }
            while (endUrl < tx.TextLength && Regex.IsMatch(tmp, @"[^\ '\r\n]"));

            // si la cadena no tiene 4 caracteres ya no pasamos nada por el procesador de expresiones regulares
            // ya que la longitud mínima de una dirección web es de 4 caracteres.
            if (endUrl - startUrl < 4)
                return null;

            // si por algún motivo supera el tamaño del texto, no lo hacemos
            if (startUrl == 0 || endUrl == 0 || startUrl - 1 > tx.TextLength || endUrl - 1 > tx.TextLength)
                return null;

            // Starting one past startUrl skips the extra step of the left scan.
            string texto = tx.Text.Substring(startUrl + 1, endUrl - startUrl - 1); // nos comemos el caracter erroneo


            texto = texto.Trim();  // hemos añadido esto por el metacrítico
            int pos;
            if ((pos = texto.IndexOf("http")) >= 0 || (pos = texto.IndexOf("ftp")) >= 0 || (pos = texto.IndexOf("www.")) >= 0)
            {
                texto = texto.Substring(pos);

                // si acaba por comilla simple, la quitamos
                if (texto.EndsWith("'"))
                    texto = texto.Substring(0, texto.Length - 1);


                string patron = @"^((ht|f)tp(s?)://(localhost([/:\?].*|$)|(w{3}\.)?[\d\w\.\-_]+\.([a-z]{1,3}([\?/:].*|$)|[\da-z\-_]{1,3}\.[a-z]{2}([/:\?].*|$)))|(w{3}\.[\d\w\.\-_]+\.([a-z]{1,3}([\?/:].*|$)|[\da-z\-_]{1,3}\.[a-z]{2}([/:\?].*|$)))|(ht|f)tp(s?)://(([0-1][0-9]{0,2}|[3-9]\d?|2[0-5]{1,2}|2[0-9]?)\.){3}([0-1][0-9]{0,2}|[3-9]\d?|2[0-5]{1,2}|2[0-9]?)([/:\?].*|$))";
                if (!Regex.IsMatch(texto, patron))
                    return null;


                return texto;
            }
            else if ((pos = texto.IndexOf("@")) > -1)
            {
                // quitamos punto final
                if (texto.EndsWith("."))
                    texto = texto.Substring(0, texto.Length - 1);

                // el patrón funciona!
                if (Regex.IsMatch(texto, @"^[a-zA-Z0-9_-]{2,15}@[a-zA-Z0-9_-]{2,15}.[a-zA-Z]{2,4}(.[a-zA-Z]{2,4})?$"))
                    return texto;
            }


            // Text with neither a web prefix nor a valid address yields null, so Enter falls back
            // to normal handling.
            return null;
        }
        #endregion

        #region Función OmGet (recibiendo algo por aquí)
        
        /// <summary>
        /// Convenience overloads: no expected pattern, and colour codes removed unless requested.
        /// </summary>
        public string OmGet(string command)
        {
            return OmGet(command, null, false);
        }

        public string OmGet(string command, bool IncludeColoursStrings)
        {
            return OmGet(command, null, IncludeColoursStrings);
        }

        public string OmGet(string command, string ExpectedString)
        {
            return OmGet(command, ExpectedString, false);
        }

        /// <summary>
        /// Shared with ProcessResponse: ToTriggerOmGet switches capture on, TriggerResponseExpected
        /// filters the chunks, and TriggerResponse accumulates them.
        /// </summary>
        string TriggerResponse, TriggerResponseExpected;
        bool ToTriggerOmGet;
        /// <summary>
        /// Sends a command and collects its reply instead of letting it reach the screen. Capture
        /// is switched on and the command sent, then the loop pumps window messages every 100 ms
        /// until ProcessResponse ends the capture or about 3 seconds pass. Whatever was captured,
        /// possibly empty, is returned with or without colour codes.
        /// </summary>
        public string OmGet(string command, string ExpectedString, bool IncludeColourStrings)
        {
            // para no colgarme indefinidamente en caso de que no reciba las respuestas
            System.TimeSpan ts_enter = new TimeSpan(DateTime.Now.Ticks);
            double segundos_tcurrent = 0;

            TriggerResponse = String.Empty;
            ToTriggerOmGet = true;
            // si me pasan una cadena esperada de respuesta, la tendré en cuenta :)
            TriggerResponseExpected = ExpectedString;
            
            SendCommand(command);
            do
            {
                // tiempo transcurrido desde que enviamos el comando
                segundos_tcurrent = new TimeSpan(DateTime.Now.Ticks).TotalSeconds - ts_enter.TotalSeconds;
                // DoEvents lets the Invoke calls coming from the receiving thread run
                // ProcessResponse while this loop waits on the UI thread.
                Application.DoEvents();
                Thread.Sleep(100);
            }
            while (ToTriggerOmGet && segundos_tcurrent < 3);

            // terminamos esta sesión temporal de trigger =)
            ToTriggerOmGet = false;
            if (IncludeColourStrings)
                return TriggerResponse;
            else
                return CColours.RemoveColourStrings(TriggerResponse);
        }
        #endregion

        #region Función para cambiar la fuente a todo el cuadro de texto (recibido)
        /// <summary>
        /// Changes the font and size for all of a RichTextBox by rewriting its RTF: the font name
        /// is replaced and the fs size token, which RTF gives in half-points, is swapped, so a
        /// 10-point font is written as fs20. Empty boxes and plain TextBoxes just get their Font
        /// set.
        /// </summary>
        private void ChangeTextFont(TextBoxBase txt, Font fuente)
        {
            // si está vacío, cambiamos fácil y tontamente sin trabajo
            if (txt.TextLength == 0 || (txt is TextBox))
            {
                txt.Font = fuente;
                return;
            }

            int startt;
            RichTextBox texto = (RichTextBox)txt;
            startt = texto.SelectionStart;
            string str;

            string font1 = System.Convert.ToString(Math.Ceiling(texto.SelectionFont.SizeInPoints * 2));
            string font2 = System.Convert.ToString(Math.Ceiling(fuente.SizeInPoints * 2));

            // seleccionamos tooodo el texto.
            texto.SelectAll();
            str = texto.Rtf;

            // Every occurrence of the old font name in the RTF is replaced first, then the size
            // token.
            str = str.Replace(texto.SelectionFont.Name, fuente.Name);
            str = str.Replace("fs" + font1, "fs" + font2);

            // Assigning Rtf rebuilds the content, so the caret is put back afterwards.
            texto.Rtf = str;

            // restauramos la posición del cursor
            texto.SelectionStart = startt;
        }
        #endregion

        #region Función para Ocultar el cuadro de mensajes
        
        /// <summary>
        /// Moves TxtRecibido and its label into the message pane's place and stretches TxtRecibido
        /// down to 10 px above TxtEnviar, then hides the message pane and StlMsg.
        /// </summary>
        private void OcultaVentanaMensajes()
        {
            TxtRecibido.Location = TxtMensajes.Location;
            TxtRecibido.Height = TxtEnviar.Location.Y - TxtRecibido.Location.Y - 10;

            LblRecibidos.Location = LblMensajes.Location;
            StlMsg.Visible = LblMensajes.Visible = TxtMensajes.Visible = false;
        }
        #endregion

        #region Función para mostrar el cuadro de mensajes
        
        delegate void CallBackWithoutParams();
        /// <summary>
        /// Undoes OcultaVentanaMensajes: puts the label and TxtRecibido back at y = 190 (the
        /// designer position) with height 190, and shows the message pane. It marshals itself when
        /// called off the UI thread.
        /// </summary>
        private void MuestraVentanaMensajes()
        {
            if (this.InvokeRequired)
            {
                CallBackWithoutParams d = new CallBackWithoutParams(MuestraVentanaMensajes);
                this.Invoke(d);
                return;
            }
            
            LblRecibidos.Location = new Point(15, 190);
            TxtRecibido.Location = new Point(TxtRecibido.Location.X,
                190);
            TxtRecibido.Size = new Size(TxtRecibido.Size.Width, 190);
            LblMensajes.Visible = TxtMensajes.Visible = true;
        }
        #endregion
        
        #region Función para recibir la línea de encima de las líneas de la ventana enviar
        /// <summary>
        /// Returns the line above (direction &lt; 0) or below (direction &gt; 0) the caret in
        /// TxtEnviar, or null when there is no such line.
        /// </summary>
        private string GetLineFromEnviar(int direction)
        {
            if (direction < 0 && TxtEnviar.GetLineFromCharIndex(TxtEnviar.SelectionStart) - 1 < 0)
                return null;
            if (direction > 0 && TxtEnviar.GetLineFromCharIndex(TxtEnviar.SelectionStart) + 1
                > TxtEnviar.GetLineFromCharIndex(TxtEnviar.TextLength - 1))
                return null;

            // The target line is the caret's line plus direction, and its first character index
            // marks where the text starts.
            int posInicio = TxtEnviar.GetFirstCharIndexFromLine(TxtEnviar.GetLineFromCharIndex(TxtEnviar.SelectionStart) + direction);
            int posFin;
            // es la última línea que se me ha devuelto, si no uso esto, me devolvería toda la cadena
            // hasta el final, ya que no hay más lineans con GetFirstCharIndexFromLine, así que uso una constante.
            // Si no tengo en la última línea, me devuleve la última posición de la última línea, restándole uno
            // se quitaria la última línea, mientras que sí tengo con metérmelo en el último del array.
            if (TxtEnviar.GetLineFromCharIndex(posInicio) == TxtEnviar.GetLineFromCharIndex(TxtEnviar.TextLength - 1))
            {
                posFin = TxtEnviar.TextLength - 1;
            }
            else
                posFin = TxtEnviar.GetFirstCharIndexFromLine(TxtEnviar.GetLineFromCharIndex(posInicio) + 1) - 1;

            // The line runs from its first character to just before the next line's first
            // character; on the last line the end is TextLength - 1.
            return TxtEnviar.Text.Substring(posInicio, posFin - posInicio);
        }
        #endregion

        #region AddMessage

        delegate void CallBackWithString(string s);
        /// <summary>
        /// Appends a process-rule message to TxtMensajes and MessageCol. It is public and can be
        /// called from any thread, since it re-enters itself through Invoke. Empty messages are
        /// ignored, and the pane is shown first if hidden.
        /// </summary>
        public void AddMessage(string message)
        {
            // si estamos en otro thread, lanzamos el método en otro thread
            if (this.InvokeRequired)
            {
                CallBackWithString d = new CallBackWithString(AddMessage);
                this.Invoke(d, message);
                return;
            }

            if (String.IsNullOrEmpty(message)) return;

            if (!TxtMensajes.Visible)
                MuestraVentanaMensajes();

            // guardamos la posición del cursor
            int cursor = TxtMensajes.SelectionStart;
            bool seleLeeMensajes = false;

            if (cursor == TxtMensajes.TextLength) seleLeeMensajes = true;

            // The message records its time and its start/end offsets in TxtMensajes before it is
            // appended: with 120 characters already present, 'hola' gets 120 to 124.
            CMessage Message = new CMessage(DateTime.Now, message, TxtMensajes.TextLength, TxtMensajes.TextLength + message.Length);

            // The oldest message is dropped once the collection is over its cap (see
            // MAX_MENSAJES).
            if (MessageCol.Count > MAX_MENSAJES)
                MessageCol.Remove(MessageCol[0]);


            MessageCol.Add(Message);
            TxtMensajes.AppendText(Message.Message.Replace("\n", "\r\n") + "\r\n");


            // Caret placement mirrors ProcessResponse but uses CursorPositionOnMessages; when the
            // user is not following, the caret returns to where it was.
            if ((_options.CursorPositionOnMessages == COptions.CursorPosition.DependingOnCurrentPosition
                 && seleLeeMensajes) || _options.CursorPositionOnMessages
                 == COptions.CursorPosition.EndOfText)
            {
                TxtMensajes.SelectionStart = TxtMensajes.TextLength + 1;
                TxtMensajes.SelectionLength = 1;
                TxtMensajes.ScrollToCaret();
            }
            else
            {
                TxtMensajes.SelectionStart = cursor;
                TxtMensajes.ScrollToCaret();
            }
        }
        #endregion

        #region SendCommand
        
        delegate void CallBackSendCommand(string command);
        /// <summary>
        /// Writes one command line to the server. It marshals to the UI thread, refuses offline
        /// with a local notice, and appends a final newline. It then splits on the concat
        /// character, expands repeat prefixes and writes each part, logging the whole command
        /// unless a password is being typed.
        /// </summary>
        private void SendCommand(string comando)
        {
            if (this.IsDisposed || this.Disposing) return;
            if (this.InvokeRequired)
            {
                CallBackSendCommand d = new CallBackSendCommand(SendCommand);
                object[] parameters = { comando };
                this.Invoke(d, parameters);
                return;
            }

            if (_offline_mode)
            {
                ProcessResponse("Estás en modo de desconexión. No puedes enviar ningún comando.\n");
                return;
            }

            // Expects a non-empty command, since its last character is read directly to decide
            // whether a newline must be added.
            if (comando.Substring(comando.Length - 1, 1) != "\n") // lo he cambiado a esto para que no me falle con idiomas especiales del alemán
                comando += "\n";

            // si no está conectado, no intentamos hacer nada
            if (!cliente.connected || this.Disposing)
                return;

            _dt_last_activity = DateTime.Now;
            string[] arr; // para mandar como subcomandos separados un comando concatenado

            // A doubled concat character stands for a literal one: with ';' as concat, 'decir
            // a;;b;n' becomes the parts 'decir a;b' and 'n', each sent with its own newline.
            if (_options.UseCharacterConcat)
            {
                string tmp = comando.Replace(_options.CharacterConcat.ToString() + _options.CharacterConcat.ToString(), "@@\\concat\\@@");
                arr = tmp.Split(_options.CharacterConcat);
            }
            else arr = new string[] { comando }; // único comando

            foreach (string str_t in arr)
            {
                string str = str_t.Replace("@@\\concat\\@@", _options.CharacterConcat.ToString()); // para restaurar el caracter de concatenación normal

                if (_options.UseCharacterRepeat) // si ha especificado el caracter de repetición...
                {
                    int num;
                    int pos = str.IndexOf(_options.CharacterRepeat);
                    // A part starting with a number followed by the repeat character is sent that
                    // many times, without the prefix: with repeat character R, '3Rnorte' sends
                    // 'norte' three times. The count is clamped to 0 to 50, so '80Rnorte' sends it
                    // 50 times.
                    if (pos >= 0 && Int32.TryParse(str.Substring(0, pos), out num))
                    {
                        str = str.Substring(pos + 1);

                        // le metemos el intro si no, no funcionaría, pero lo comprobamos
                        // estamos en el concat?
                        if (str.Length == 0 || str.Substring(str.Length - 1, 1) != "\n")
                            str = str + "\n";

                        // evitar riesgo de denegación de servicio
                        if (num > 50) num = 50;
                        if (num < 0) num = 0;

                        for (int j = 0; j < num; j++) cliente.send(str);
                        continue;
                    }
                }
                    // Every part gets its own newline; the last part already carries the one added
                    // above.
                    if (str.Length == 0 || str.Substring(str.Length - 1, 1) != "\n")
                        str = str + "\n";

                    cliente.send(str);
            }

            // registramos el fotuto log, sólo si no estamos escribiendo un password
            if (TxtEnviar.PasswordChar == (char)0 && _log != null && _log.Opened)
            {
                // The log gets the command as typed, before splitting, with CRLF line ends.
                _log.WriteText(comando.Replace("\n", "\r\n"));
            }
        }
        #endregion

        #region ProcessInputCommand

        /// <summary>
        /// Central handler for typed and generated commands. In order: '_' path playback, alias
        /// expansion of the first word, '@' triggers that swallow the command, trigger switches,
        /// alias commands, path recording, built-in commands, and finally SendCommand. Expects a
        /// non-empty command, as its first character is read directly; local replies go through
        /// cliente_dataReceived with this form as sender.
        /// </summary>
        public void ProcessInputCommand(string comando)
        {
            #region Paths

            // '_name' sends the stored path of that name, and '_name -r' sends it reversed.
            if (comando[0] == '_')
            {
                string name, str;
                string[] arr = null;

                bool bRev = false;

                if (_ptd_col == null || _ptd_col.Count == 0)
                {
                    str = "No hay paths añadidos actualmente.\n";
                    cliente_dataReceived(this, str, str.Length);
                    return;
                }

                if (comando.Length == 1)
                {
                    str = "Uso: _nombre_del_path. Ejemplo: _alandel-turman.\n";
                    cliente_dataReceived(this, str, str.Length);
                    return;
                }

                string reverse = null;

                name = comando.Substring(1);
                // The ' -r' suffix is cut before the lookup: '_casa -r' looks up 'casa' and sends
                // it reversed.
                if (name.Length > 3 && name.Substring(name.Length - 3, 3) == " -r")
                {
                    bRev = true;
                    name = name.Substring(0, name.Length - 3);
                }

                if (_ptd_col == null)
                {
                    str = "No tienes definido un diccionario de direcciones para los paths, por lo que no podrás ejecutar los paths almacenados.\n";
                    cliente_dataReceived(this, str, str.Length);
                    return;
                }

                CPath path;

                if (_path_col == null || (path = _path_col[name]) == null)
                {
                    str = "No hay ningún path con ese name.\n";
                    cliente_dataReceived(this, str, str.Length);
                    return;
                }

                // The path is given the current direction dictionary before it is expanded or
                // reversed.
                path.PtdCol = _ptd_col;

                if (bRev && path.ReversePath == null)
                {
                    str = "No es posible dar la vuelta a este path. Revisa las direcciones, y si crees que debería funcionar, ponte en contacto conmigo en contacto@cliente.example, indicando el path completo y el significado de las direcciones que pudieran dar lugar al conflicto\n";
                    cliente_dataReceived(this, str, str.Length);
                    return;
                }

                try
                {
                    if (bRev) reverse = path.ReversePath;

                    else
                    {
                        // The expanded path is split into directions, each normalised through the
                        // dictionary, and joined with newlines, so the whole route goes out in one
                        // SendCommand call.
                        arr = CPath.SplitPath(path.PathExpanded);
                        for (int i = 0; i < arr.Length; i++)
                            arr[i] = CPath.NormaliceDirection(
                                arr[i], _ptd_col);
                    }
                }
                catch (Exception ex)
                {
                    str = "Error: " + ex.Message;
                    cliente_dataReceived(this, str, str.Length);
                    return;
                }

                if (!bRev)
                    reverse = String.Join("\n", arr);

                SendCommand(reverse);
                return;
            }
            #endregion


            // Words are split on single spaces; parametros holds every word after the first and is
            // what '@' triggers receive.
            string[] cmd = comando.Split(' ');
            string[] parametros = new string[cmd.Length - 1];
            // hacemos esto para quitar los caracteres ;; desde OmConcat
            Array.Copy(cmd, 1, parametros, 0, cmd.Length - 1);

            string str_for_send;
            string str_tmp;
            bool to_add = false;

           #region Alias

            // Only the first word is looked up as an alias. Rejoining and splitting again lets a
            // multi-word action add tokens: with 'ca' mapped to 'coger arco', 'ca x' becomes
            // 'coger arco x'.
            if (_al_col != null)
            {
                if ((str_for_send = (string)_al_col[cmd[0]]) != null)
                {
                    cmd[0] = str_for_send;
                }

                comando = String.Join(" ", cmd);
                cmd = comando.Split(' ');
            }
            #endregion ;


            #region Procesamos los triggers que empiezan por @, caso de querer omitir la orden

            // An '@' trigger fires when its Happen equals '@' plus the first word, compared
            // case-insensitively unless CaseSensitive is set. Any match swallows the command, even
            // when the trigger is already running and is not started again.
            if (!_triggers_disabled && _tr_col != null && _tr_col.Count > 0)
            {
                foreach (CTrigger trigger in _tr_col)
                {
                    if (trigger.Enabled &&
                        ((!trigger.CaseSensitive && trigger.Happen.ToLower() == "@" + cmd[0].ToLower())
                        || (trigger.CaseSensitive && trigger.Happen == "@" + cmd[0])))
                    {
                        if (!trigger.IsExecutting)
                        {
                            ExecuteTrigger(trigger, cmd[0], parametros, comando);
                        }
                        to_add = true;
                    }
                }
            }
            if (to_add) return;
            #endregion

            // -triggers and +triggers switch the whole trigger system, and report it if the system
            // was already in that state.
            if (cmd[0] == "-triggers" || cmd[0] == "+triggers")
            {
                bool val = (cmd[0] == "-triggers");
                if (val == _triggers_disabled)
                {
                    str_for_send = "El sistema de triggers ya estaba " + (val ? "des" : "") + "habilitado.";
                    cliente_dataReceived(this, str_for_send, str_for_send.Length);
                    return;
                }

                _triggers_disabled = val;
                str_for_send = val ? "Sistema de triggers deshabilitado. Utiliza el comando \'+triggers\' para volver a habilitarlo." : "Sistema de triggers habilitado. Utiliza el comando \'-triggers\' para deshabilitarlo.";
                cliente_dataReceived(this, str_for_send, str_for_send.Length);
                return;
            }

            #region Habilitar o deshabilitar triggers -trigger / +trigger name
            // +trigger and -trigger enable or disable one named trigger, report no-op changes, and
            // persist a real change with CRegistro.ModifyTrigger.
            if (cmd[0] == "-trigger" || cmd[0] == "+trigger")
            {
                if (cmd.Length == 1)
                {
                    str_tmp = (cmd[0]=="+trigger" ? "Activar":"Desactivar") + " qué trigger?\n";
                    cliente_dataReceived(this, str_tmp, str_tmp.Length);
                    return;
                }

                if (!WithCharacter())
                    return;

                CTrigger TgTmp;
                if (_tr_col == null || _tr_col.Count == 0
                        || (TgTmp = _tr_col[cmd[1]]) == null)
                {
                    str_for_send = "No se encontró el trigger " + cmd[1] + ".\n";
                    cliente_dataReceived(this, str_for_send, str_for_send.Length);
                    return;
                }

                if (cmd[0] == "+trigger")
                {
                    if (TgTmp.Enabled)
                    {
                        str_tmp = "El trigger ya está activado.\n";
                        cliente_dataReceived(this, str_tmp, str_tmp.Length);
                        return;
                    }
                    
                    TgTmp.Enable();
                }
                else
                {
                    if (!TgTmp.Enabled)
                    {
                        str_tmp = "El trigger ya está desactivado.\n";
                        cliente_dataReceived(this, str_tmp, str_tmp.Length);
                        return;
                    }
                    TgTmp.Disable();
                }

                if (!CRegistro.ModifyTrigger(TgTmp.Name, character.ID, TgTmp))
                {
                    str_tmp = "Error al " + (cmd[0] == "+trigger" ? "activar" : "desactivar") + " el trigger.\n";
                    cliente_dataReceived(this, str_tmp, str_tmp.Length);
                    return;
                }

                str_tmp = "Trigger " + (cmd[0] == "+trigger" ? "activado" : "desactivado") + ".\n";
                cliente_dataReceived(this, str_tmp, str_tmp.Length);
                return;
            }
            #endregion


            #region Eliminar un alias
            // uncalias removes one alias. It needs a character, exactly one name without spaces,
            // and an existing alias; the alias is removed in memory first, then the whole
            // collection is saved.
            if (cmd[0] == "uncalias")
            {
                if (!WithCharacter("Para utilizar esta funcionalidad debes haber iniciado sesión con algún personaje previamente almacenado.\n")) return;

                if (cmd.Length == 1 || String.IsNullOrEmpty(cmd[1]))
                {
                    str_for_send = "Debes especificar el name del alias a eliminar.\n";
                    cliente_dataReceived(this, str_for_send, str_for_send.Length);
                    return;
                }

                if (cmd.Length > 2)
                {
                    str_for_send = "El name del alias no puede contener espacios.\n";
                    cliente_dataReceived(this, str_for_send, str_for_send.Length);
                    return;
                }

                if (_al_col == null || !_al_col.Contains(cmd[1]))
                {
                    str_for_send = "No existe ningún alias con ese name.\n";
                    cliente_dataReceived(this, str_for_send, str_for_send.Length);
                    return;
                }

                _al_col.Remove(cmd[1]);

                if (!CRegistro.SetAliases(_al_col, character.ID))
                {
                    MessageBox.Show("No se pudo borrar el alias. Por favor, envíame un correo a contacto@cliente.example especificando lo más exaustivamente posible qué ha ocurrido para que te de este error.",
                        "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                str_for_send = "Alias " + cmd[1] + " eliminado correctamente.\n";
                cliente_dataReceived(this, str_for_send, str_for_send.Length);

                return;
            }
            #endregion

            #region Consultar un alias
            // 'calias name' reports the action of an alias, while 'calias name words...' defines a
            // new alias from the remaining words through AddAlias. A bare 'calias' reaches the
            // switch below and opens the alias editor.
            if (cmd[0] == "calias" && cmd.Length > 1)
            {
                if (!WithCharacter("Para utilizar esta funcionalidad debes haber iniciado sesión con algún personaje previamente almacenado.\n")) return;

                if (cmd.Length == 2)
                {
                    if (cmd[1] == string.Empty)
                    {
                        str_tmp = "Debes especificar el name del alias a consultar.\n";
                        cliente_dataReceived(this, str_tmp, str_tmp.Length);
                        return;
                    }
                    if (_al_col != null && (str_for_send = (string)_al_col[cmd[1]]) != null)
                    {
                        str_tmp = "El alias " + cmd[1] + " está asignado a la acción " + str_for_send + ".\n";
                        cliente_dataReceived(this, str_tmp, str_tmp.Length);
                        return;
                    }
                    str_tmp = "El alias " + cmd[1] + " no está almacenado.\n";
                    cliente_dataReceived(this, str_tmp, str_tmp.Length);
                    return;
                }

                str_for_send = "";
                string[] str_array = new string[cmd.Length - 2];

                // quitamos los dos primeros caracteres para formar la cadena action para el alias de forma correcta
                Array.Copy(cmd, 2, str_array, 0, cmd.Length - 2);
                AddAlias(cmd[1], String.Join(" ", str_array));
                return;
            }
            #endregion

            #region Seguimos tomando direcciones
            // en el modo de grabación, guardamos una a una las direcciones que leemos
            if (making_path && _ptd_col.IsKnownDirection(comando))
            {
                // While recording, a recognised direction is stored in abbreviated form and a
                // sound plays if its file exists; the command is still sent, so the character
                // actually moves.
                if (File.Exists(Application.StartupPath + "\\sounds\\pop.wav")) CSounds.PlaySound(Application.StartupPath + "\\sounds\\pop.wav");

                if (tmp_path_str == null)
                    tmp_path_str = new string[] { CPath.AbbrDirection(comando, _ptd_col).ToString() };
                else
                {
                    Array.Resize(ref tmp_path_str, tmp_path_str.Length + 1);
                    tmp_path_str[tmp_path_str.Length - 1] = CPath.AbbrDirection(comando, _ptd_col).ToString();
                }
                // y la enviamos
                SendCommand(comando);
                return;
            }
            #endregion
                        
            // Built-ins match the whole command after alias expansion, so 'paths iniciar' must be
            // typed exactly; anything unmatched goes to the server.
            switch (comando)
            {
                case "cls":
                    TxtRecibido.Clear();
                    CSintetizer.SayText("OK", false, _options.ScreenReader);
                    break;
                case "triggers":
                    MnuHerramientasTriggers_Click(this, new EventArgs());
                    break;
                case "recolecta":
                    // Forces a collection and confirms it by speech.
                    GC.Collect();
                    CSintetizer.JFWSayString("¡OK!", false);

                    break;
                case "pruebaom":
                    {
                        // Exercise of OmGet: sends 'mirar', waits for the reply and speaks it
                        // without colour codes.
                        string result = OmGet("mirar");
                        result = CColours.RemoveColourStrings(result);
                        CSintetizer.JFWSayString("Texto recuperado: " + result, false);
                        return;
                    }
                case "calias":
                    MnuHerramientasAlias_Click(this, new EventArgs());
                    return;
                case "paths":
                    {
                        if (!WithCharacter()) break;
                        MnuHerramientasPaths_Click(this, new EventArgs());
                        return;
                    }
                // Starts path recording. It needs a character and a non-empty direction
                // dictionary, and refuses if a recording is already running.
                case "paths iniciar":
                    {
                        if (!WithCharacter()) break;

                        if (_ptd_col == null || _ptd_col.Count == 0)
                        {
                            MessageBox.Show("No tienes un diccionario de paths definido, por lo que no podrás crear paths. Para crear un paths, antes define el diccionario de direcciones.\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            break;
                        }

                        if (making_path)
                        {
                            str_for_send = "Ya hay iniciada la grabación de un path. Para detenerlo, usa paths detener, y para cancelar la grabación, paths cancelar.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }
                        str_for_send = "Iniciando la grabación de un path. Cualquier dirección reconocida que introduzcas, será almacenada en el nuevo path. Para borrar la última dirección introducida, escribe paths ultima borrar. Para ver las direcciones que llevas grabadas hasta ahora, escribe paths grabado. Para finalizar la grabación, escribe paths detener. Para cancelar la grabación, escribe paths cancelar.\n";
                        cliente_dataReceived(this, str_for_send, str_for_send.Length);
                        making_path = true;
                        return;
                    }
                case "paths ultima":
                    {
                        if (!WithCharacter()) break;

                        if (!making_path)
                        {
                            str_for_send = "No estás grabando un path en este momento. Para iniciar la grabación de un path, escribe paths iniciar.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }
                        if (tmp_path_str == null || tmp_path_str.Length == 0)
                        {
                            str_for_send = "Aún no hay direcciones grabadas en este path.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }

                        // Shows the last recorded direction in its full form via
                        // NormaliceDirection.
                        str_for_send = "La última dirección introducida ha sido: " + CPath.NormaliceDirection(tmp_path_str[tmp_path_str.Length - 1], _ptd_col) + ".\nPara borrarla, escribe paths ultima borrar.\n";
                        cliente_dataReceived(this, str_for_send, str_for_send.Length);
                    }
                    return;

                case "paths ultima borrar":
                    {
                        if (!WithCharacter()) break;

                        if (!making_path)
                        {
                            str_for_send = "No estás grabando ningún path actualmente. Para comenzar, escribe paths iniciar.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }
                        if (tmp_path_str == null || tmp_path_str.Length == 0)
                        {
                            str_for_send = "Aún no hay direcciones en este path.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }

                        str_for_send = "La última dirección almacenada (" + CPath.NormaliceDirection(tmp_path_str[tmp_path_str.Length - 1], _ptd_col) + "), ha sido eliminada del path.\n";
                        cliente_dataReceived(this, str_for_send, str_for_send.Length);

                        // Resizing to one element fewer drops the last direction; an array emptied
                        // this way stays non-null but has length 0.
                        Array.Resize(ref tmp_path_str, tmp_path_str.Length - 1);
                    }
                    return;

                case "paths cancelar":
                    {
                        if (!WithCharacter()) break;

                        if (!making_path)
                        {
                            MessageBox.Show("No has iniciado la grabación de ningún path.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            break;
                        }

                        if (MessageBox.Show("¿Estás seguro de que deseas cancelar la grabación de este path?", "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            str_for_send = "Grabación de path cancelada.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);

                            making_path = false;
                            // After confirmation, cancelling discards the recorded directions
                            // without opening the editor.
                            tmp_path = null;
                            tmp_path_str = null;
                        }
                    }
                    return;

                case "paths grabado":
                    {
                        if (!WithCharacter()) break;

                        if (!making_path)
                        {
                            str_for_send = "No estás grabando ningún path actualmente. Para iniciar una grabación, escribe paths iniciar.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }
                        if (tmp_path_str == null || tmp_path_str.Length == 0)
                        {
                            str_for_send = "Aún no hay direcciones introducidas en el path.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }

                        // The abbreviations are joined with no separator.
                        str_for_send = "El path que llevas grabado actualmente es:\n" + String.Join("", tmp_path_str) + "\n";
                        cliente_dataReceived(this, str_for_send, str_for_send.Length);
                    }
                    return;

                case "paths detener":
                    {
                        if (!WithCharacter()) break;

                        // Stopping opens FrmAddEditPath with the recorded route collapsed by
                        // CPath.CollapsePath, clears the recording and hides this window. It
                        // checks tmp_path_str rather than making_path.
                        if (tmp_path_str == null)
                        {
                            str_for_send = "No hay ningún path grabado con direcciones. Para iniciar una grabación, escribe paths iniciar.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }

                        FrmAddEditPath frmTmp = new FrmAddEditPath(character, _ptd_col);
                        frmTmp.TxtCamino.Text = CPath.CollapsePath(String.Join("", tmp_path_str));
                        frmTmp.Owner = this;
                        frmTmp.Show();

                        making_path = false;
                        tmp_path_str = null;
                        this.Hide();

                    }
                    break;

                // The notice is sent before silent is set, so it is still spoken. The 'already
                // active' notice carries 'all_speak:' so that it is spoken even in silent mode.
                case "callate":
                    {
                        if (silent)
                        {
                            str_for_send = "all_speak:El modo silencioso ya estaba activado.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }

                        str_for_send = "Activando modo silencioso.\n";
                        cliente_dataReceived(this, str_for_send, str_for_send.Length);

                        silent = true;
                        MnuHerramientasModoSilencio.Checked = true;
                        return;
                    }
                case "hablar":
                    {
                        if (!silent)
                        {
                            str_for_send = "El modo silencioso no estaba activado.\n";
                            cliente_dataReceived(this, str_for_send, str_for_send.Length);
                            return;
                        }

                        // silent is cleared before the notice is sent, so the confirmation is
                        // spoken.
                        silent = false;
                        MnuHerramientasModoSilencio.Checked = false;

                        str_for_send = "Desactivando modo silencioso.\n";
                        cliente_dataReceived(this, str_for_send, str_for_send.Length);
                    }
                    break;
                default:
                    // Anything unmatched is sent to the server as it is.
                    SendCommand(comando);
                    break;
            }

        }

        /// <summary>
        /// Variant of the character check with a default message.
        /// </summary>
        private bool WithCharacter()
        {
            return WithCharacter("Necesitas haber iniciado sesión con un personaje previamente almacenado para utilizar esta funcionalidad.\n");
        }

        /// <summary>
        /// Shows the given message and returns false when no stored character is loaded.
        /// </summary>
        private bool WithCharacter(string ErrorMessage)
        {
            if (character == null)
            {
                MessageBox.Show(ErrorMessage,
                    "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            return true;
        }
        #endregion

        #region ProcessTriggers
        /// <summary>
        /// Runs every enabled trigger whose Happen does not start with '@' against one cleaned
        /// chunk. A trigger matches by regular expression, by plain substring (lower-cased for
        /// case-insensitive triggers), or through CParseStrings.sscanf, which fills incognitas. A
        /// leading '^' or trailing '$' then requires the text to start or end with the pattern. A
        /// match starts ExecuteTrigger unless the trigger is already running.
        /// </summary>
        private void ProcessTriggers(string text)
        {
            if (_tr_col == null) return;
            // para recibir los parámetros del patrón =)
            List<string> incognitas;
            // Lower-cased copy used for case-insensitive substring and sscanf matching.
            string text2 = text.ToLower();
            bool to_add;

            incognitas = new List<string>();
            foreach (CTrigger trigger in _tr_col)
            {
                to_add = false;
                // cada trigger sólo lleva sus propias incógnitas
                incognitas.Clear();
                // el trigger está habilitado y no empieza por @, ya que los triggers con @ se lanzan en ProcessInputCommand
                if (trigger.Enabled && !trigger.Happen.StartsWith("@"))
                {

                    string happen = trigger.Happen;
                    bool star_start = false, star_end = false;

                    // '^' and '$' are stripped into flags: '^Hola$' becomes 'Hola' with both flags
                    // set.
                    if (happen.StartsWith("^"))
                    {
                        star_start = true;
                        happen = happen.Substring(1);
                    }
                    if (happen.EndsWith("$"))
                    {
                        star_end = true;
                        happen = happen.Substring(0, happen.Length - 1);
                    }

                    #region Triggers con incógnitas (Boton cortar)
                    // The checks short-circuit in order, so sscanf runs and fills incognitas only
                    // when the regex and substring tests fail.
                    if ((trigger.UseRegExp &&
                                Regex.IsMatch(text, trigger.Happen,
                                trigger.CaseSensitive ? 
                                RegexOptions.Singleline : RegexOptions.IgnoreCase | RegexOptions.Singleline))
                        || text.Contains(happen)
                        || (!trigger.CaseSensitive && text2.Contains(happen.ToLower()))
                        || (trigger.CaseSensitive && (CParseStrings.sscanf(text,
                        trigger.Happen, incognitas) > 0))
                        || (!trigger.CaseSensitive && 
                        (CParseStrings.sscanf(text2, trigger.Happen.ToLower(),
                        incognitas) > 0)))
                    #endregion
                    {
                        to_add = true;
                        // queremos que se de la cadena exacta........
                        if ((star_start || star_end) && incognitas.Count == 0)
                        {
                            // Anchors are checked only when no values were captured, first against
                            // the whole chunk with blank lines trimmed. text is reassigned here,
                            // so later triggers in this loop see the trimmed text.
                            text = CFunctions.TrimBlankLines(text);
                            if (star_start && !text.StartsWith(happen)) to_add = false;
                            if (to_add && star_end && !text.EndsWith(happen)) to_add = false;

                            // si el estandarizado no lo ha reconocido, intentamos con el trozo dividido (esto es
                            // un tema difícil de explicar... =)
                            if (!to_add)
                            {
                                // dividimos la entrada
                                string[] delimitadores = { "\r\n", "\r", "\n" };
                                // If the whole chunk fails, each non-empty line is tried: with
                                // '^Hola', 'Bienvenido' followed by a line 'Hola amigo' fails as a
                                // whole but matches on its second line.
                                string[] patrones = text.Split(delimitadores, StringSplitOptions.RemoveEmptyEntries);

                                // obviamente si no se han dividido es que tenemos el mismo patrón que la primera
                                // vez que lo hemos comprobado....
                                foreach (string patron in patrones)
                                    if ((star_start && star_end
                                        && patron.StartsWith(happen) && patron.EndsWith(happen))
                                        || (star_start && !star_end && patron.StartsWith(happen))
                                        || (!star_start && star_end && patron.EndsWith(happen)))
                                    {
                                        to_add = true;
                                        break;
                                    }
                            }
                        }

                        if (to_add)
                        {
                            // IsExecutting keeps a trigger from starting again while an earlier
                            // run is still in progress.
                            if (!trigger.IsExecutting)
                            {
                                // ejecutamos el trigger
                                ExecuteTrigger(trigger, text, incognitas.ToArray(), null);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region ExecuteTrigger
        /// <summary>
        /// Realiza la acción que indica el trigger
        /// </summary>
        /// <param name="tr">Datos del trigger</param>
        /// <param name="text">Línea de texto ya con las incógnitas procesadas, si existen</param>
        /// <param name="incognitas">Cadenas con cada una de las incógnitas del trigger</param>
        /// <param name="command">Línea concatenada de comando completa (éxitos, orden)</param>
        private void ExecuteTrigger(CTrigger tr, string text, string[] incognitas, string command)
        {
            if (tr == null) return;
            
            // Ejecución de orden
            if (tr.What == CTrigger.TriggerAction.Boot || tr.What == CTrigger.TriggerAction.SendCommand)
            {
                #region Acción de comando boot
                #region Con expresiones regulares?
                // Regex triggers substitute match groups into the action with Match.Result: Happen
                // '(\w+) te saluda' with action 'saludar $1' on 'orco te saluda' sends 'saludar
                // orco'. If the match fails here, the action is sent unchanged.
                if (tr.UseRegExp)
                {
                    // se manda la acción, con los grupos de la coincidencia ($1...) sustituidos
                    Match coincidencia;
                    if (tr.CaseSensitive)
                    {
                        coincidencia = Regex.Match(text, tr.Happen, RegexOptions.Singleline);
                    }
                    else
                    {
                        coincidencia = Regex.Match(text, tr.Happen, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    }
                    ProcessInputCommand(coincidencia.Success ? coincidencia.Result(tr.Action) : tr.Action);
                }
                else
                {
                    #region Sin expresiones regulares

                    // si tengo cadenas en las incógnitas...
                    if (incognitas.Length != 0)
                    {
                        // las incógnitas se sustituyen en la acción a partir de %1
                        string outp = tr.Action;
                        // Captured values replace %1, %2 and so on in order: with ['orco'] and
                        // action 'matar %1', the command becomes 'matar orco'.
                        for (int i = 0; i < incognitas.Length; i++)
                        {
                            outp = outp.Replace("%" + Convert.ToString(i + 1), incognitas[i]);
                        }

                        ProcessInputCommand(outp);
                        // Returning here means a Boot trigger with captured values does not reach
                        // the sound step below.
                        return;
                    }

                    // si llego aquí es que no procede ni arrastrar incógnitas ni expresiones regulares, así que mandamos el
                    // comando sin más
                    ProcessInputCommand(tr.Action);
                    #endregion
                    #endregion
                }
                #endregion
            }
            
            // Ejecución de sonido
            if (tr.What == CTrigger.TriggerAction.Boot || tr.What == CTrigger.TriggerAction.PlaySound)
            {
                #region Sonido
                // The sound is skipped when the window is inactive and out-of-window sounds are
                // off.
                if (!activo && !_options.PlaySoundsOutOfWindow)
                    return;

                CSounds.PlaySound(tr.Sound);
                #endregion
            }
            
            // Ejecución de código dinámico
            if (tr.What == CTrigger.TriggerAction.Sharp || tr.What == CTrigger.TriggerAction.VBNet)
            {
                #region Ejecución de código
                // Code triggers are compiled once into a DLL named after the character and the
                // trigger's Guid, and the loaded instance is cached in DynamicCode, so later runs
                // skip compiling and loading.
                if (tr.DynamicCode == null)
                {
                    try
                    {
                        Assembly a;
                        // si no existe la Guid de este trigger, la creamos y modificamos el fichero de la base de datos
                        if (String.IsNullOrEmpty(tr.Guid))
                        {
                            string guidStr;
                            do
                            {
                                // A fresh Guid is drawn until no stored trigger of this character
                                // uses it, then saved with the trigger, so the DLL name stays
                                // stable across sessions.
                                guidStr = Guid.NewGuid().ToString();
                            } while (CRegistro.GetTriggerByGuid(guidStr, character.ID) != null);

                            tr.Guid = guidStr;
                            // guardamos el trigger nuevo (actualizamos las propiedades, sólo el guid)
                            CRegistro.ModifyTrigger(tr.Name, character.ID, tr);
                        }

                        string resp;

                        // si no está compilado
                        if (!File.Exists(CTrigger.GetUserTriggerPath() + "\\" + character.ID + "_" + tr.Guid + ".dll")
                            && !CTrigger.CompileCode(character.ID, tr.Guid,
                            tr.Action, tr.What, out resp))
                        {
                                // Compilation happens only when the DLL file is absent; a failed
                                // compile is reported and the trigger is not run.
                                MessageBox.Show("Error al ejecutar el Trigger " + tr.Name +
                                    ". Edítalo, y comprueba los errores de compilación que resulten al volver a guardarlo.\n");
                                return;
                        }

                        // The assembly is loaded from a byte array, so the DLL file is not held
                        // open; the compiled code must provide DynamicTrigger.CDynamicTrigger as a
                        // CTriggerFunctions.
                        a = Assembly.Load(File.ReadAllBytes(CTrigger.GetUserTriggerPath() + "\\" + character.ID + "_" + tr.Guid + ".dll"));
                        tr.DynamicCode = (CTriggerFunctions)a.CreateInstance("DynamicTrigger.CDynamicTrigger");
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Error al crear el objeto para ejecutar las instrucciones para este trigger: "
                            + e.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return;
                    }
                }

                try
                {
                    // Esta parte me permite lanzar un thread con parámetros. De esta forma no se me pilla
                    // el programa en ejecución de trigger, y evito conflictos.
                    CThreadTrigger.ThreadTriggerCallbackParam tup;
                    // Trigger code runs on a thread-pool thread, with the trigger, the captured
                    // values and the full command; form methods it calls, such as SendCommand and
                    // AddMessage, marshal themselves to the UI thread.
                    tup = new CThreadTrigger.ThreadTriggerCallbackParam();
                    tup.fn = tr.DynamicCode;
                    tup.trigger = tr;
                    tup.incognitas = incognitas;
                    tup.FullCommand = command;

                    // hacemos que se ejecute con esta misma aplicación
                    tr.DynamicCode.AsignClientForm(this);

                    ThreadPool.QueueUserWorkItem(
                        new WaitCallback(new CThreadTrigger().CallbackMethod),
                        tup);


                }
                catch (Exception e)
                {
                    MessageBox.Show("Se ha producido un error durante la ejecución del trigger.\n" +
                        "Detalles de la excepción: " + e.Message + "\nOrígen: " + e.Source +
                        "\nTraza completa: " + e.StackTrace + "\nEl error se ha copiado al " +
                        "portapapeles.",
                        "¡Error en la ejecución del trigger!", 
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);

                    // Only exceptions raised while preparing or queueing the work item reach here;
                    // their details also go to the clipboard.
                    Clipboard.SetText(e.Message + "\nOrígen: " + e.Source + "\nTraza: " + e.StackTrace);
                }
                #endregion
            }
        }
        #endregion

        #region AddAlias
        
        /// <summary>
        /// Validates and stores a new alias. An empty command or action, and the 'æ' character in
        /// either, are refused, as is a command that already has an alias; an action already used
        /// by another alias needs confirmation. The alias is saved with CRegistro first and added
        /// to memory only on success.
        /// </summary>
        private void AddAlias(string command, string action)
        {
            string str_for_send = "", str_tmp;

            #region Comprobamos que los parámetros pasados son correctos...

            if (command.Length == 0)
            {
                str_for_send = "El comando del alias no puede estar vacío.\n";
                cliente_dataReceived(this, str_for_send, str_for_send.Length);
                return;
            }

            if (action.Length == 0)
            {
                str_for_send = "La acción del alias no puede estar vacía.\n";
                cliente_dataReceived(this, str_for_send, str_for_send.Length);
                return;
            }

            if (command.Contains("æ"))
            {
                str_for_send = "El name del alias no puede contener el caracter ae (æ).\n";
                cliente_dataReceived(this, str_for_send, str_for_send.Length);
                return;
            }

            if (action.Contains("æ"))
            {
                str_for_send = "La acción del alias no puede contener el caracter ae (æ).\n";
                cliente_dataReceived(this, str_for_send, str_for_send.Length);
                return;
            }

            // si hay un alias con este name, ya no lo podemos hacer, tenemos que cambiarlo
            if (_al_col != null && _al_col[command] != null)
            {
                str_for_send = "Ya existe un alias para el comando especificado. " +
                                "Borra ese alias con el comando uncalias, o bien, edítalo desde acciones / alias.\n";
                cliente_dataReceived(this, str_for_send, str_for_send.Length);
                return;
            }

            // si no hay ningún alias con esa name, pero sí hay un alias que lleva al trigger que intentamos introducir nuevo,
            // no lo podemos hacer
            int pos;
            // IndexOfValue finds an alias with the same action; the user may still confirm and
            // create a second one.
            if (_al_col != null && ((pos = _al_col.IndexOfValue(action)) != -1))
            {
                if (MessageBox.Show("El alias " + _al_col[pos].Command + " ya está asociado a la acción "
                        + action + ". ¿Estás seguro de que quieres crear otro para la misma acción?\n",
                        "¡Atención!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    str_for_send = "Alias cancelado.\n";
                    cliente_dataReceived(this, str_for_send, str_for_send.Length);
                    return;
                }
            }
            #endregion

            CAlias tmp;

            if (!CRegistro.AddAlias(tmp = new CAlias(command, action), character.ID))
            {
                str_tmp = "¡Error al insertar el alias!";
                cliente_dataReceived(this, str_tmp, str_tmp.Length);
                return;
            }


            // The collection is created on demand for sessions that started without one.
            if (_al_col == null)
                _al_col = new CAliasCollection();

            _al_col.AddAlias(tmp);

            str_tmp = "Alias " + command + " insertado correctamente.\n";
            cliente_dataReceived(this, str_tmp, str_tmp.Length);
        }
        #endregion                

        #region TxtReadOnly_KeyDown (para saltar enlaces con el teclado en el cuadro para recibir)

        /// <summary>
        /// Enter on a recognisable URL or address in a read-only pane opens it and suppresses the
        /// key press, so TxtReadOnly_KeyPress does not forward it to TxtEnviar.
        /// </summary>
        private void TxtReadOnly_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.KeyCode == Keys.Return)
            {
                string url = GetUrl((RichTextBox)sender);
                if (!String.IsNullOrEmpty(url))
                {
                    LinkClickedEventArgs e2 = new LinkClickedEventArgs(url);
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    TxtReadOnly_LinkClicked(sender, e2);
                }
            }
        }
        #endregion

        #endregion

        #region Recolector de basura (provisional)
        
        /// <summary>
        /// Disposes the designer's components container together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Código generado por el diseñador

        /// <summary>
        /// Designer layout: the input and output controls start disabled and are enabled by
        /// ResultOperation. KeyPreview lets FrmCliente_KeyDown see keys before the focused control;
        /// TmrSecs ticks every second and TmrMsgStatus fires after two seconds.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCliente));
            this.BtnAccion = new System.Windows.Forms.Button();
            this.TmrSecs = new System.Windows.Forms.Timer(this.components);
            this.LblEnviar = new System.Windows.Forms.Label();
            this.TxtEnviar = new System.Windows.Forms.TextBox();
            this.LblRecibidos = new System.Windows.Forms.Label();
            this.TxtRecibido = new System.Windows.Forms.RichTextBox();
            this.LblMensajes = new System.Windows.Forms.Label();
            this.TxtMensajes = new System.Windows.Forms.RichTextBox();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.StatusBar = new System.Windows.Forms.StatusStrip();
            this.StlInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.StlSecs = new System.Windows.Forms.ToolStripStatusLabel();
            this.StlMsg = new System.Windows.Forms.ToolStripStatusLabel();
            this.TmrMsgStatus = new System.Windows.Forms.Timer(this.components);
            this.StatusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnAccion
            // 
            this.BtnAccion.AccessibleDescription = "Cancelar";
            this.BtnAccion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BtnAccion.AutoSize = true;
            this.BtnAccion.Location = new System.Drawing.Point(13, 591);
            this.BtnAccion.Name = "BtnAccion";
            this.BtnAccion.Size = new System.Drawing.Size(75, 23);
            this.BtnAccion.TabIndex = 4;
            this.BtnAccion.Tag = "Cancelar";
            this.BtnAccion.Text = "&Cancelar";
            this.BtnAccion.UseVisualStyleBackColor = true;
            this.BtnAccion.Click += new System.EventHandler(this.BtnAccion_Click);
            // 
            // TmrSecs
            // 
            this.TmrSecs.Interval = 1000;
            this.TmrSecs.Tick += new System.EventHandler(this.TmrSecs_Tick);
            // 
            // LblEnviar
            // 
            this.LblEnviar.AccessibleDescription = "Texto a enviar:";
            this.LblEnviar.AccessibleName = "Texto a enviar:";
            this.LblEnviar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LblEnviar.AutoSize = true;
            this.LblEnviar.BackColor = System.Drawing.Color.Transparent;
            this.LblEnviar.Enabled = false;
            this.LblEnviar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblEnviar.ForeColor = System.Drawing.Color.White;
            this.LblEnviar.Location = new System.Drawing.Point(8, 538);
            this.LblEnviar.Name = "LblEnviar";
            this.LblEnviar.Size = new System.Drawing.Size(101, 15);
            this.LblEnviar.TabIndex = 6;
            this.LblEnviar.Text = "&Texto a enviar:";
            // 
            // TxtEnviar
            // 
            this.TxtEnviar.AccessibleDescription = "Texto a enviar";
            this.TxtEnviar.AccessibleName = "Texto a enviar:";
            this.TxtEnviar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TxtEnviar.Enabled = false;
            this.TxtEnviar.Location = new System.Drawing.Point(147, 537);
            this.TxtEnviar.Multiline = true;
            this.TxtEnviar.Name = "TxtEnviar";
            this.TxtEnviar.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtEnviar.Size = new System.Drawing.Size(412, 80);
            this.TxtEnviar.TabIndex = 7;
            this.TxtEnviar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtEnviar_KeyDown);
            this.TxtEnviar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TxtEnviar_KeyUp);
            // 
            // LblRecibidos
            // 
            this.LblRecibidos.AccessibleDescription = "Recibidos:";
            this.LblRecibidos.AccessibleName = "Recibidos:";
            this.LblRecibidos.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LblRecibidos.AutoSize = true;
            this.LblRecibidos.BackColor = System.Drawing.Color.Transparent;
            this.LblRecibidos.Enabled = false;
            this.LblRecibidos.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblRecibidos.ForeColor = System.Drawing.Color.White;
            this.LblRecibidos.Location = new System.Drawing.Point(15, 190);
            this.LblRecibidos.Name = "LblRecibidos";
            this.LblRecibidos.Size = new System.Drawing.Size(68, 15);
            this.LblRecibidos.TabIndex = 8;
            this.LblRecibidos.Text = "&Recibido:";
            // 
            // TxtRecibido
            // 
            this.TxtRecibido.AccessibleDescription = "Recibido:";
            this.TxtRecibido.AccessibleName = "Recibido:";
            this.TxtRecibido.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TxtRecibido.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.TxtRecibido.Enabled = false;
            this.TxtRecibido.Location = new System.Drawing.Point(147, 190);
            this.TxtRecibido.Name = "TxtRecibido";
            this.TxtRecibido.ReadOnly = true;
            this.TxtRecibido.Size = new System.Drawing.Size(412, 342);
            this.TxtRecibido.TabIndex = 9;
            this.TxtRecibido.Text = "";
            this.TxtRecibido.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtReadOnly_KeyDown);
            this.TxtRecibido.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.TxtReadOnly_LinkClicked);
            this.TxtRecibido.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtReadOnly_KeyPress);
            // 
            // LblMensajes
            // 
            this.LblMensajes.AccessibleDescription = "Mensaes:";
            this.LblMensajes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LblMensajes.AutoSize = true;
            this.LblMensajes.BackColor = System.Drawing.Color.Transparent;
            this.LblMensajes.Enabled = false;
            this.LblMensajes.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblMensajes.ForeColor = System.Drawing.Color.White;
            this.LblMensajes.Location = new System.Drawing.Point(10, 13);
            this.LblMensajes.Name = "LblMensajes";
            this.LblMensajes.Size = new System.Drawing.Size(73, 15);
            this.LblMensajes.TabIndex = 10;
            this.LblMensajes.Text = "&Mensajes:";
            // 
            // TxtMensajes
            // 
            this.TxtMensajes.AccessibleDescription = "Mensajes";
            this.TxtMensajes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TxtMensajes.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.TxtMensajes.Enabled = false;
            this.TxtMensajes.Location = new System.Drawing.Point(147, 12);
            this.TxtMensajes.Name = "TxtMensajes";
            this.TxtMensajes.ReadOnly = true;
            this.TxtMensajes.Size = new System.Drawing.Size(412, 172);
            this.TxtMensajes.TabIndex = 11;
            this.TxtMensajes.Text = "";
            this.TxtMensajes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtReadOnly_KeyDown);
            this.TxtMensajes.SelectionChanged += new System.EventHandler(this.TxtMensajes_SelectionChanged);
            this.TxtMensajes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtReadOnly_KeyPress);
            // 
            // StatusBar
            // 
            this.StatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StlInfo,
            this.StlSecs,
            this.StlMsg});
            this.StatusBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.StatusBar.Location = new System.Drawing.Point(0, 622);
            this.StatusBar.Name = "StatusBar";
            this.StatusBar.Size = new System.Drawing.Size(607, 22);
            this.StatusBar.SizingGrip = false;
            this.StatusBar.TabIndex = 12;
            this.StatusBar.Text = "statusStrip1";
            // 
            // StlInfo
            // 
            this.StlInfo.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.StlInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StlInfo.MergeIndex = 0;
            this.StlInfo.Name = "StlInfo";
            this.StlInfo.Size = new System.Drawing.Size(113, 17);
            this.StlInfo.Spring = true;
            this.StlInfo.Text = "toolStripStatusLabel1";
            // 
            // StlSecs
            // 
            this.StlSecs.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.StlSecs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StlSecs.MergeIndex = 1;
            this.StlSecs.Name = "StlSecs";
            this.StlSecs.Size = new System.Drawing.Size(113, 17);
            this.StlSecs.Spring = true;
            this.StlSecs.Text = "toolStripStatusLabel1";
            // 
            // StlMsg
            // 
            this.StlMsg.MergeIndex = 2;
            this.StlMsg.Name = "StlMsg";
            this.StlMsg.Size = new System.Drawing.Size(109, 17);
            this.StlMsg.Text = "toolStripStatusLabel1";
            // 
            // TmrMsgStatus
            // 
            this.TmrMsgStatus.Interval = 2000;
            this.TmrMsgStatus.Tick += new System.EventHandler(this.TmrMsgStatus_Tick);
            // 
            // FrmCliente
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(607, 644);
            this.Controls.Add(this.StatusBar);
            this.Controls.Add(this.TxtMensajes);
            this.Controls.Add(this.LblMensajes);
            this.Controls.Add(this.TxtRecibido);
            this.Controls.Add(this.LblRecibidos);
            this.Controls.Add(this.TxtEnviar);
            this.Controls.Add(this.LblEnviar);
            this.Controls.Add(this.BtnAccion);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "FrmCliente";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "OmniMud";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FrmCliente_KeyUp);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmCliente_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmCliente_KeyDown);
            this.StatusBar.ResumeLayout(false);
            this.StatusBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
