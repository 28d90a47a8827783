/*
 * Creates or edits one command-to-action alias for a character, with the mode fixed by which
 * constructor is used. In edit mode, Load fills both boxes from the alias being edited. The Accept
 * handler trims the input, rejects bad text, and treats an unchanged edit as a cancel. It then
 * checks the character's stored aliases from CRegistro for a duplicate command, and asks before
 * allowing a duplicate action. Saving also goes through CRegistro: a modify when the command is
 * unchanged, a remove followed by an add when it changed, or a plain add for a new alias.
 */
using System;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// formulario para añadir o editar alias
    /// </summary>
    public partial class FrmAddEditAlias : Form
    {
        /// <summary>
        /// Records which constructor built the form; Load and the Accept handler branch on it.
        /// </summary>
        private enum EAccion
        {
            Edit,
            New
        }

        #region Variables
        /// <summary>
        /// Only the two-argument constructor sets this to Edit and assigns _alias, so every read of
        /// _alias in this class sits behind an Edit check.
        /// </summary>
        private EAccion _tipo = EAccion.New;
        private CCharacter _character;
        private CAlias _alias;
        #endregion

        #region Constructor
        public FrmAddEditAlias(CCharacter character)
        {
            InitializeComponent();
            _tipo = EAccion.New;
            _character = character;
        }

        /// <summary>
        /// Edit mode: the alias's original command and action are what the later checks compare the
        /// trimmed input against.
        /// </summary>
        public FrmAddEditAlias(CCharacter character, CAlias al)
        {
            InitializeComponent();
            _tipo = EAccion.Edit;
            _character = character;
            _alias = al;
        }

        private void FrmAddEditAlias_Load(object sender, EventArgs e)
        {
            if (_tipo == EAccion.Edit)
            {
                this.Text = "Editar alias";
                TxtComando.Text = _alias.Command;
                // Selecting the prefilled text lets typing replace it at once.
                TxtComando.SelectAll();
                TxtAccion.Text = _alias.Action;
                TxtAccion.SelectAll();
            }
            else
            {
                this.Text = "Crear nuevo alias";
            }
        }

        /// <summary>
        /// Closing comes from the Cancel DialogResult set on this button in the designer; it is
        /// also the form's CancelButton, so Escape does the same.
        /// </summary>
        private void BtnCancelar_Click(object sender, EventArgs e)
        {
        }
        #endregion

        private void BtnAceptar_Click(object sender, EventArgs e)
        {

            CAliasCollection alias = null;
            string MsgError = "";
            bool retval = false;

            // The trimmed text is written back to the boxes, so every later comparison and the
            // saved values use the trimmed form.
            TxtComando.Text = TxtComando.Text.Trim();
            TxtAccion.Text = TxtAccion.Text.Trim();

            // The rules are checked in else-if order, so only the first failing rule is reported,
            // and focus returns to the command box.
            if (TxtComando.Text.Length == 0)
            {
                MsgError = "El campo del comando debe contener texto.\n";
            }
            else if (TxtComando.Text.IndexOf(' ') != -1)
            {
                MsgError = "No se admiten espacios en el comando para el alias.\n";
            }
            else if (TxtComando.Text.IndexOf('æ') != -1)
            {
                MsgError = "Has introducido el único carácter no válido para los alias en el " + 
                    Application.ProductName + ", el síbmolo de AE (æ).\n";
            }

            if (!string.IsNullOrEmpty(MsgError))
            {
                MessageBox.Show(MsgError, "¡error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                TxtComando.Focus();
                return;
            }

            // MsgError is still empty here, because any command error has already returned.
            if (TxtAccion.Text.Length == 0)
            {
                MsgError = "El campo de la acción del alias no debe quedar vacío.\n";
            }
            else if (TxtAccion.Text.IndexOf('æ') != -1)
            {
                MsgError = "Has introducido el único carácter no permitido en los alias del " + 
                    Application.ProductName + ", el símbolo de AE (æ).\n";
            }

            if (!string.IsNullOrEmpty(MsgError))
            {
                MessageBox.Show(MsgError, "¡error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                TxtAccion.Focus();
                return;
            }

            if (_tipo == EAccion.Edit)
            {
                if ((TxtComando.Text == _alias.Command) &&
                    (TxtAccion.Text == _alias.Action))
                {
                    // An edit that changes nothing closes the dialog as Cancel without touching
                    // storage.
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
            }

            // For example, the command "n" with the action "n" is refused as pointless.
            if (TxtComando.Text == TxtAccion.Text)
            {
                MessageBox.Show("El comando y la acción equivalente son iguales. " +
                    "NO es preciso crear un alias para esto.", "¡Error!", 
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            //Comprueba que no exista un alias en el personaje con ese comando ó con igual acción
            alias = CRegistro.GetAliases(_character.ID);
            // A null collection means no stored aliases to clash with, so both duplicate checks
            // are skipped.
            if (alias != null)
            {
                // When an edit keeps its command, this lookup is skipped, since it would only find
                // the alias being edited.
                if ((_tipo == EAccion.New) || ((_tipo == EAccion.Edit) && (_alias.Command != TxtComando.Text)))
                {
                    if (alias[TxtComando.Text] != null)
                    {
                        MessageBox.Show("Ya existe un alias con el comando especificado.\n", "¡Error!",
                            MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        TxtComando.Focus();
                        return;
                    }
                }

                if ((_tipo == EAccion.New) || ((_tipo == EAccion.Edit) && (_alias.Action != TxtAccion.Text)))
                {
                    int index;
                    // IndexOfValue searches by action; the index it returns reads the other alias
                    // so its command can be named in the question.
                    if ((index = alias.IndexOfValue(TxtAccion.Text)) != -1)
                    {
                        CAlias rAlias = alias[index];
                        if (MessageBox.Show("Ya existe un alias para esta misma acción, asociado al comando " +
                            rAlias.Command + ".\n¿Deseas añadirlo de todos modos?\n", "¡atención!", 
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            TxtAccion.Focus();
                            return;
                        }
                    }
                }
            }

            //tras todo lo anterior, ya añadimos / modificamos el alias
            if ((_tipo == EAccion.Edit) && (_alias.Command == TxtComando.Text))
            {
                // The command is unchanged, so the alias is found by its old command and only its
                // action is replaced.
                retval = CRegistro.ModifyAlias(_alias.Command, TxtAccion.Text, _character.ID);
            }
            else if ((_tipo == EAccion.Edit) && (_alias.Command != TxtComando.Text))
            {
                // The command changed, so the old entry is removed before the new one is added. If
                // removal fails, nothing is added; if the add fails, the old entry is put back.
                if (CRegistro.RemoveAlias(_alias.Command, _character.ID) == false)
                {
                    MessageBox.Show("Error al modificar el alias.", 
                        "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                retval = CRegistro.AddAlias(new CAlias(TxtComando.Text, TxtAccion.Text), _character.ID);
                // The original alias is put back, but retval stays false, so the failure message
                // below is still shown.
                if (!retval)
                    CRegistro.AddAlias(_alias, _character.ID);
            }
            else
            {
                retval = CRegistro.AddAlias(new CAlias(TxtComando.Text, TxtAccion.Text), _character.ID);
            }

            if (!retval)
            {
                MessageBox.Show("No se ha podido agregar el alias.\n", "¡error!",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // OK is set before Close so the caller can tell a saved alias from a cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The form disposes itself once, guarded against a second dispose, and then forces a
        /// garbage collection.
        /// </summary>
        private void FrmAddEditAlias_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!this.IsDisposed && !this.Disposing)
            {
                this.Dispose(true);
            }
            GC.Collect();
        }
    }
}
