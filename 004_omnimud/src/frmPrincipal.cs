/*
 * Main window of the program. Load builds the menu bar in code, runs the optional startup update
 * check and may ask for personal info, while Activated rebuilds the connect context menu each time
 * the window returns. Buttons and menu entries open other forms non-modally with this form as
 * Owner and then hide it, and several menu handlers just forward to the matching button handler.
 * Default characters come from CRegistro as ids, which are resolved to characters and listed as
 * 'name (mud name)' entries; each entry's Tag holds the character ID that MnuBtnConectarPJ_Click
 * reads back to connect.
 */
using System;
using System.Windows.Forms;
using OmnimudCommonRules;

namespace omnimud
{
    public partial class FrmPrincipal : Form
    {
        /// <summary>
        /// Kept as fields because MnuHerramientas_Popup and the toggle handler change their Enabled
        /// or Checked state after Load creates them.
        /// </summary>
        private MenuItem MnuHerramientasPersonajes;
        private MenuItem MnuHerramientasPredeterminado;
        private MenuItem MnuHerramientasComprobarActualizacionesAlInicio;
        /// <summary>
        /// Context menu shown by BtnConectar; it is null until FrmPrincipal_Load creates it, and
        /// FrmPrincipal_Activated refills it.
        /// </summary>
        private ContextMenu MnuBtnConectar;

        public FrmPrincipal()
        {
            InitializeComponent();
        }

        private void BtnSalir_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens the muds form without blocking and hides this window, giving the new form this one
        /// as Owner; MnuHerramientasMuds_Click reuses this handler.
        /// </summary>
        private void BtnMuds_Click(object sender, EventArgs e)
        {
            FrmMuds fr = new FrmMuds();
            fr.Owner = this;
            fr.Show();
            Hide();
        }

        /// <summary>
        /// Same show, set-Owner, hide pattern for the characters form;
        /// MnuHerramientasPersonajes_Click reuses it.
        /// </summary>
        private void BtnPersonajes_Click(object sender, EventArgs e)
        {
            FrmCharacters fr = new FrmCharacters();
            fr.Owner = this;
            fr.Show();
            Hide();
        }

        /// <summary>
        /// Rebuilds the connect menu on every activation, so changes made in other forms appear
        /// when this window comes back. It exits while Load hasn't created the menu yet or the
        /// window is hidden. It disables BtnConectar when CRegistro has no character ids or no
        /// default characters.
        /// </summary>
        private void FrmPrincipal_Activated(object sender, EventArgs e)
        {
            if ((MnuBtnConectar == null) || !Visible) return;
            MenuItem mnu;
            if(CRegistro.GetCharactersIds()==null)
            {
                BtnConectar.Enabled = false;
                return;
            }
            CCharacter Personaje;
            string[] Pjs = CRegistro.GetDefaultCharacters();
            if ((Pjs==null) || (Pjs.Length==0))
            {
                BtnConectar.Enabled = false;
                return;
            }
            // Resets the caption. The accessible name and description get the plain text, while
            // Text gets '&' prepended for the Alt+C mnemonic.
            BtnConectar.AccessibleDescription = BtnConectar.AccessibleName = BtnConectar.Text = "Conectar con...";
            BtnConectar.Text = "&" + BtnConectar.Text;
            BtnConectar.Enabled = true;
            // Cleared first so repeated activations don't pile up duplicate entries.
            MnuBtnConectar.MenuItems.Clear();
            foreach (string id in Pjs)
            {
                // Ids that no longer resolve to a character are skipped silently.
                Personaje = CRegistro.GetCharacter(id);
                if (Personaje == null) continue;
                // For character X on mud Y the entry reads 'X (Y)'; the Tag keeps the ID so the
                // click handler can look the character up again.
                mnu = new MenuItem(Personaje.Name + " (" + CRegistro.GetMud(Personaje.Mud).Name + ")");
                mnu.Tag = Personaje.ID;
                mnu.Click += new EventHandler(MnuBtnConectarPJ_Click);
                MnuBtnConectar.MenuItems.Add(mnu);
            }
            // If every id was skipped, a placeholder with no Click handler is added so the menu
            // isn't empty.
            if (MnuBtnConectar.MenuItems.Count == 0)
            {
                MnuBtnConectar.MenuItems.Add("No existen personajes predeterminados");
            }
        }

        /// <summary>
        /// Serves entries from both the context menu and the Herramientas submenu. It re-reads the
        /// character by the entry's Tag and returns quietly if it is gone. Otherwise it opens the
        /// client form for that character's mud, shows it, starts the connection and hides this
        /// window.
        /// </summary>
        private void MnuBtnConectarPJ_Click(object sender, EventArgs e)
        {
            CCharacter Persona = CRegistro.GetCharacter(((MenuItem)sender).Tag.ToString());
            if (Persona == null)
                return;
            FrmCliente fr = new FrmCliente(CRegistro.GetMud(Persona.Mud), Persona);
            fr.Owner = this;
            fr.Show();
            fr.Connect();
            Hide();
        }

        /// <summary>
        /// Pops the menu up at the button's top-left corner; Location is relative to the group box,
        /// so the group box is passed as the reference control.
        /// </summary>
        private void BtnConectar_Click(object sender, EventArgs e)
        {
            MnuBtnConectar.Show(this.gbAdministracion, this.BtnConectar.Location);
        }

        /// <summary>
        /// Builds the whole menu bar in code, then runs the startup steps in order: the update
        /// check, the personal-info prompt, and the sound file.
        /// </summary>
        private void FrmPrincipal_Load(object sender, EventArgs e)
        {
            MainMenu mnuPrincipal = new MainMenu();
            MnuBtnConectar = new ContextMenu();
            string[] Personajes;
            CCharacter Personaje;
            MenuItem mnu;
            MenuItem mnuArchivo = new MenuItem("&Archivo");
            MenuItem mnuHerramientas = new MenuItem("&Herramientas");
            MenuItem mnuArchivoSalir = new MenuItem("&Salir");
            MenuItem mnuHerramientasMuds = new MenuItem("&Muds");
            MenuItem mnuHerramientasActualizar = new MenuItem("&Comprobar actualizaciones");
            MnuHerramientasComprobarActualizacionesAlInicio = new MenuItem("Comprobar act&ualizaciones al iniciar");
            MenuItem mnuHerramientasOpciones = new MenuItem("&Opciones globales");
            MenuItem mnuHerramientasActualizarInfoPersonal = new MenuItem("&Actualizar tu información personal...");
            // This submenu gets its character items only here, once, at load; Popup later only
            // enables or disables it, unlike the button's context menu, which Activated rebuilds.
            MnuHerramientasPersonajes = new MenuItem("&Personajes");
            MnuHerramientasPredeterminado = new MenuItem("&Conectar con...");
            Personajes = CRegistro.GetDefaultCharacters();
            if ((Personajes != null) && (Personajes.Length > 0))
            {
                foreach (string id in Personajes)
                {
                    Personaje = CRegistro.GetCharacter(id);
                    if (Personaje == null) continue;
                    mnu = new MenuItem(Personaje.Name + " (" + CRegistro.GetMud(Personaje.Mud).Name + ")");
                    mnu.Tag = Personaje.ID;
                    mnu.Click += new EventHandler(MnuBtnConectarPJ_Click);
                    MnuHerramientasPredeterminado.MenuItems.Add(mnu);
                }
            }
            // Placeholder used when no default character resolved, so the submenu always has an
            // entry.
            if (MnuHerramientasPredeterminado.MenuItems.Count == 0)
            {
                MnuHerramientasPredeterminado.MenuItems.Add(new MenuItem("No hay personajes predeterminados"));
            }

            mnuArchivoSalir.Click += new EventHandler(MnuArchivoSalir_Click);
            mnuHerramientas.Popup += new EventHandler(MnuHerramientas_Popup);
            MnuHerramientasPredeterminado.Click += new EventHandler(MnuHerramientasPredeterminado_Click);
            MnuHerramientasPersonajes.Click += new EventHandler(MnuHerramientasPersonajes_Click);
            mnuHerramientasMuds.Click += new EventHandler(MnuHerramientasMuds_Click);
            mnuHerramientasActualizar.Click += new EventHandler(MnuHerramientasActualizar_Click);
            mnuHerramientasActualizarInfoPersonal.Click += new EventHandler(MnuHerramientasActualizarInfoPersonal_Click);
            MnuHerramientasComprobarActualizacionesAlInicio.Click += new EventHandler(MnuHerramientasComprobarActualizacionesAlInicio_Click);
            mnuHerramientasOpciones.Click += new EventHandler(MnuHerramientasOpciones_Click);

            mnuArchivo.MenuItems.Add(mnuArchivoSalir);
            mnuHerramientas.MenuItems.Add(mnuHerramientasActualizar);
            mnuHerramientas.MenuItems.Add(MnuHerramientasComprobarActualizacionesAlInicio);
            mnuHerramientas.MenuItems.Add(mnuHerramientasMuds);
            mnuHerramientas.MenuItems.Add(MnuHerramientasPredeterminado);
            mnuHerramientas.MenuItems.Add(mnuHerramientasMuds);
            mnuHerramientas.MenuItems.Add(MnuHerramientasPersonajes);
            mnuHerramientas.MenuItems.Add(mnuHerramientasOpciones);
            mnuHerramientas.MenuItems.Add(mnuHerramientasActualizarInfoPersonal);
            mnuPrincipal.MenuItems.Add(mnuArchivo);
            mnuPrincipal.MenuItems.Add(mnuHerramientas);
            // The Help menu comes ready-made from CHelpManager.
            mnuPrincipal.MenuItems.Add(CHelpManager.CreateHelpMenu());
            Menu = mnuPrincipal;
            // The startup check runs only when the stored setting is on; the same setting drives
            // the check mark set in MnuHerramientas_Popup.
            if (CCheckUpdates.GetCheckUpdates())
            {
                CCheckUpdates.CheckUpdates();
            }
            // Asks only when no personal info is stored and the DontAskMeAgain setting is empty.
            // Answering No stores 'yes' there, so the question doesn't return. Answering Yes opens
            // the dialog, and if that dialog saves nothing, the question repeats on the next
            // start.
            if ((CRegistro.GetPersonalInfo() == null) && (String.IsNullOrEmpty(CRegistro.GetSetting("PersonalInfo", "DontAskMeAgain"))))
            { //No tiene información personal...
                if (MessageBox.Show("¡Atención! Para tu comodidad, se ha implementado un sistema que guarda automáticamente tu nombre y dirección de correo electrónico, para enviarlos automáticamente en los informes de error, sin que tengas que escribirlos cada vez. Te llevará diez segundos, y te ahorrarás escribirla una y otra vez... Bueno, esperemos que no te de muchos errores el programa (sonrisa).\n¿Deseas actualizar tu información personal ahora?", "Información para los informes de error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    MessageBox.Show("Podrás actualizarla manualmente, desde herramientas / Actualizar mi información personal, en la pantalla de entrada de OmniMud.", "Información para el envío de los informes de error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    CRegistro.SaveSetting("PersonalInfo", "DontAskMeAgain", "yes");
                }
                else
                {
                    MnuHerramientasActualizarInfoPersonal_Click(this, new EventArgs());
                }
            }
            // Runs only when that mp3 sits in the startup folder. On certain fixed days a greeting
            // box appears first, and the sound plays on every start while the file is present.
            if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\dedicatoria.mp3"))
            {
                if (System.DateTime.Now.Day == 25)
                {
                    if (System.DateTime.Now.Month == 5)
                    {
                        MessageBox.Show("¡Feliz cumpleaños princesa!", "¡cumpleaños feliz!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                // On this day of the month, one message shows in one particular month and a
                // different one in every other month.
                if (System.DateTime.Now.Day == 27)
                {
                    if (System.DateTime.Now.Month == 6)
                    {
                        MessageBox.Show("¡Feliz aniversario mi niña preciosa! ¡Te quierooóoo! ¡muaaááaáx!", "¡Felicidades", MessageBoxButtons.OK, MessageBoxIcon.Information); 
                    }
                    else
                    {
                        MessageBox.Show("¡Feliz... ¿mesario? ¡Bueno, da igual! Un mes más juntitos, es lo que importa! ¡Muaaááks mi amor! ¡Te quierooó!", "¡Felicidades!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                CSounds.PlaySound(System.Windows.Forms.Application.StartupPath + "\\dedicatoria.mp3");
            }
        }

        /// <summary>
        /// Opens the personal info form modally and ignores its DialogResult; Load also calls this
        /// directly when the user agrees to enter the data.
        /// </summary>
        private void MnuHerramientasActualizarInfoPersonal_Click(object sender, EventArgs e)
        {
            FrmPersonalInfo fr = new FrmPersonalInfo();
            fr.ShowDialog();
        }

        /// <summary>
        /// Flips the persisted 'check updates at startup' setting and mirrors it in the check mark.
        /// </summary>
        private void MnuHerramientasComprobarActualizacionesAlInicio_Click(object sender, EventArgs e)
        {
            if (MnuHerramientasComprobarActualizacionesAlInicio.Checked)
            {
                CCheckUpdates.SaveCheckUpdates(false);
                MnuHerramientasComprobarActualizacionesAlInicio.Checked = false;
                return;
            }
            CCheckUpdates.SaveCheckUpdates(true);
            MnuHerramientasComprobarActualizacionesAlInicio.Checked = true;
        }

        /// <summary>
        /// The manual check from the menu passes true, while the startup call in Load passes no
        /// argument.
        /// </summary>
        private void MnuHerramientasActualizar_Click(object sender, EventArgs e)
        {
            CCheckUpdates.CheckUpdates(true);
        }

        /// <summary>
        /// Menu entries forward to the button handlers so both paths behave the same.
        /// </summary>
        private void MnuHerramientasMuds_Click(object sender, EventArgs e)
        {
            BtnMuds_Click(this, e);
        }

        /// <summary>
        /// Opens the options form with the same show, set-Owner, hide pattern as the other forms.
        /// </summary>
        private void MnuHerramientasOpciones_Click(object sender, EventArgs e)
        {
            FrmOptions fr = new FrmOptions();
            fr.Owner = this;
            fr.Show();
            Hide();
        }

        private void MnuHerramientasPersonajes_Click(object sender, EventArgs e)
        {
            BtnPersonajes_Click(this, e);
        }

        private void MnuHerramientasPredeterminado_Click(object sender, EventArgs e)
        {
            BtnConectar_Click(this, e);
        }

        /// <summary>
        /// Refreshes state each time Herramientas opens. The check mark follows the stored update
        /// setting. Personajes and Conectar con are disabled when CRegistro.GetCharacters returns
        /// null. Otherwise Conectar con is enabled only when at least one default character id
        /// exists.
        /// </summary>
        private void MnuHerramientas_Popup(object sender, EventArgs e)
        {
            if (CCheckUpdates.GetCheckUpdates())
            {
                MnuHerramientasComprobarActualizacionesAlInicio.Checked = true;
            }
            else
            {
                MnuHerramientasComprobarActualizacionesAlInicio.Checked = false;
            }
            if (CRegistro.GetCharacters() == null)
            {
                MnuHerramientasPersonajes.Enabled = MnuHerramientasPredeterminado.Enabled = false;
                return;
            }
            MnuHerramientasPersonajes.Enabled = true;
            string[] Pjs = CRegistro.GetDefaultCharacters();
            if ((Pjs != null) && (Pjs.Length>0))
            {
                MnuHerramientasPredeterminado.Enabled = true;
            }
            else
            {
                MnuHerramientasPredeterminado.Enabled = false;
            }
        }

        /// <summary>
        /// File / Salir forwards to BtnSalir_Click, which closes the form.
        /// </summary>
        private void MnuArchivoSalir_Click(object sender, EventArgs e)
        {
            BtnSalir_Click(this, e);
        }
    }
}
