/*
 * Adds a new character or edits an existing one. The edit constructor prefills the name and
 * password, and Load fills the mud list with names looked up from CRegistro's mud ids. Accept
 * validates the input, lowercases the name, and maps the chosen mud name back to its mud through
 * GetMudId. It refuses a name already used in that mud, then saves the character through
 * CRegistro. Afterwards it asks an owning FrmCharacters to refill its list, and closing shows the
 * owner again and disposes the form.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// formulario para añadir o editar personajes
    /// </summary>
    public partial class FrmAddEditCharacter : Form
    {
        public const int TIPO_AGREGAR = 0;
        public const int TIPO_EDITAR = 1;
        /// <summary>
        /// The parameterless constructor never sets this, so it stays at the int default 0, which
        /// is TIPO_AGREGAR.
        /// </summary>
        private int tipo_form;
        /// <summary>
        /// Stays null when adding; reads that dereference it run only in edit mode, and the refill
        /// call checks it for null.
        /// </summary>
        private CCharacter personaje = null;


        #region Constructor
        public FrmAddEditCharacter(CCharacter character)
        {
            InitializeComponent();
            personaje = character;
            this.Text = "Editando " + personaje.Name;
            tipo_form = FrmAddEditCharacter.TIPO_EDITAR;

            TxtNombre.Text = personaje.Name;
            TxtNombre.SelectAll();
            TxtPassword.Text = personaje.Password;
            TxtPassword.SelectAll();
            if (String.IsNullOrEmpty(personaje.Password))
            {
                // Unchecking the box fires CheckStateChanged, which disables the password label
                // and box for a character with no stored password.
                ChkRecordar.Checked = false;
            }

        }

        public FrmAddEditCharacter()
        {
            InitializeComponent();
            this.Text = "Agregar personaje";
        }

        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void FrmAddEditCharacter_Load(object sender, EventArgs e)
        {
            string[] muds = CRegistro.GetMudsIds();
            if (muds == null)
            {
                // With no mud ids the combo stays empty and nothing is selected.
                return;
            }

            for (int i = 0; i < muds.Length; i++)
            {
                // The combo holds names, not ids, and is sorted; Accept maps the chosen name back
                // to an id.
                CmbMuds.Items.Add(CRegistro.GetMudName(muds[i]));
            }

            if (tipo_form == FrmAddEditCharacter.TIPO_EDITAR)
            {
                CmbMuds.SelectedItem = CRegistro.GetMudName(personaje.Mud);
            }
            else
            {
                // A new character defaults to the first name in sorted order.
                CmbMuds.SelectedIndex = 0;
            }
        }

        private void BtnAceptar_Click(object sender, EventArgs e)
        {
            StringBuilder Texto = new StringBuilder();
            TextBox ctrl = null;

            TxtNombre.Text = TxtNombre.Text.Trim();
            TxtPassword.Text = TxtPassword.Text.Trim();

            // Both checks run and their messages build up, and ctrl ends on the last failing box,
            // so the password box gets focus when both fail.
            if (TxtNombre.Text.Length == 0)
            {
                Texto.Append("Debes introducir el name del personaje.\n");
                ctrl = TxtNombre;
            }

            if ((ChkRecordar.Checked) && (TxtPassword.Text.Length == 0))
            {
                Texto.Append("Debes introducir la contraseña del personaje, o bien, desverificar la casilla de recordar contraseña.\n");
                ctrl = TxtPassword;
            }


            if (Texto.Length > 0)
            {
                MessageBox.Show(Texto.ToString(), "¡error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                ctrl.Focus();
                return;
            }

            // Lowercasing before the lookup and the save makes "Bob" and "bob" the same name.
            TxtNombre.Text = TxtNombre.Text.ToLower();
            CMud mud = CRegistro.GetMud(CRegistro.GetMudId((string)CmbMuds.SelectedItem));

            // A new character, or one moved to another mud, conflicts with any character of the
            // same name in the target mud.
            if ((tipo_form == FrmAddEditCharacter.TIPO_AGREGAR) || 
                (personaje.Mud != mud.ID))
            {
                if (CRegistro.GetCharacter(CRegistro.GetCharacterId(TxtNombre.Text, mud.ID)) != null)
                {
                    MessageBox.Show("El name de este personaje ya existe en " + mud.Name + ".\n", "¡error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    TxtNombre.Focus();
                    return;
                }
            }
            else
            {
                // In the same mud, only a rename is checked; for example, renaming "ana" to "luis"
                // looks for an existing "luis".
                if ((TxtNombre.Text != personaje.Name) &&
                    (CRegistro.GetCharacter(CRegistro.GetCharacterId(TxtNombre.Text, mud.ID)) != null))
                {
                    MessageBox.Show("El name de este personaje ya existe.\n", "¡error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    TxtNombre.Focus();
                    return;
                }
            }


            if (tipo_form == FrmAddEditCharacter.TIPO_AGREGAR)
            {
                // With remembering off, an empty password is stored.
                if (!CRegistro.AddCharacter(TxtNombre.Text, ((ChkRecordar.Checked) ? TxtPassword.Text.Trim() : ""), mud.ID))
                {
                    MessageBox.Show("Error al añadir al personaje.\n", "¡error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
            }
            else
            {
                // The three writes run in order and short-circuit at the first failure; writes
                // that already succeeded are not undone.
                if ((!CRegistro.SetCharacterValue(personaje.ID, "name", TxtNombre.Text)) ||
                    (!CRegistro.SetCharacterValue(personaje.ID, "password", ((ChkRecordar.Checked) ? CEncriptar.CryptString(TxtPassword.Text) : ""))) ||
                    (!CRegistro.SetCharacterValue(personaje.ID, "mud", mud.ID)))
                {
                    MessageBox.Show("Error al actualizar los valores del personaje.\n", "¡error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
            }


            // Passes the edited character's ID, or null when adding.
            if ((Owner != null) && (Owner is FrmCharacters))
            {
                ((FrmCharacters)(Owner)).RefillCharacterList((personaje != null ?  personaje.ID : null));
            }

            this.Close();
        }
        private void ChkRecordar_CheckStateChanged(object sender, EventArgs e)
        {
            if (ChkRecordar.Checked)
            {
                LblPassword.Enabled = true;
                TxtPassword.Enabled = true;
            }
            else
            {
                LblPassword.Enabled = false;
                TxtPassword.Enabled = false;
            }
        } 
        #endregion

        /// <summary>
        /// Shows the owner again, disposes once, and forces a garbage collection.
        /// </summary>
        private void FrmAddEditCharacter_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (Owner != null)
            {
                Owner.Show();
            }
            if (!this.IsDisposed && !this.Disposing)
            {
                this.Dispose(true);
            }
            GC.Collect();
        }
    }
}
