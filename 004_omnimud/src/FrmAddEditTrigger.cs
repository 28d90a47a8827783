/*
 * Lets the user create a new trigger or edit an existing one for a character, then validates the
 * input and saves it through CRegistro. The constructor sets the mode, and Load fills the combo
 * boxes and, when editing, copies the trigger into the controls. Change handlers on the action
 * combo, the regex check box and the trigger text keep the dependent controls enabled or disabled
 * as the user edits. BtnAceptar_Click validates in stages and stops at the first stage that fails.
 * It then checks for duplicates, compiles code triggers, removes a stale DLL, and inserts or
 * modifies the trigger before refreshing the owner's list.
 */
namespace omnimud
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Formulario para configurar triggers personalizados.
    /// </summary>
    public partial class FrmAddEditTrigger : Form
    {
        #region Atributos
        /// <summary>
        /// Set only by the constructors. It chooses between the insert and modify paths in
        /// BtnAceptar_Click and decides whether Load copies an existing trigger into the controls.
        /// </summary>
        private FormType _type;
        /// <summary>
        /// Its ID keys every registry lookup, the GUID creation, the code compilation and the
        /// compiled DLL file name.
        /// </summary>
        private CCharacter _character;
        /// <summary>
        /// Only the editing constructor assigns it, so it stays null in Add mode. Load and
        /// BtnAceptar_Click read it only on the Edit branch or after an Edit test.
        /// </summary>
        private CTrigger _trigger;
        #endregion

        #region Constructores
        /// <summary>
        /// Crea una instancia de FrmAddEditTrigger para agregar un trigger.
        /// </summary>
        public FrmAddEditTrigger(CCharacter character)
        {
            this.InitializeComponent();
            this._type = FormType.Add;
            this._character = character;
            this.Text = this.AccessibleDescription = "Agregar nuevo trigger";
        }

        /// <summary>
        /// Crea una instancia de FrmAddEditTrigger para editar un trigger.
        /// </summary>
        /// <param name="tr">Trigger a editar</param>
        public FrmAddEditTrigger(CCharacter character, CTrigger tr)
        {
            this.InitializeComponent();
            this._type = FormType.Edit;
            this._character = character;
            this._trigger = tr;
            this.Text = this.AccessibleDescription = "Editar trigger";
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Close raises FormClosed, which shows the owner again and disposes this form.
        /// </summary>
        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The order in which items are added fixes their indices. Here and in BtnAceptar_Click, 0
        /// is SendCommand, 1 is PlaySound, 2 is Boot, 3 is Sharp and 4 is VBNet; for the regex
        /// type, 0 is RegExp and 1 is ReplaceRegExp.
        /// </summary>
        private void FrmAddEditTrigger_Load(object sender, EventArgs e)
        {
            this.CmbWhat.Items.Add("Realizar una acción");
            this.CmbWhat.Items.Add("Reproducir un sonido");
            this.CmbWhat.Items.Add("Ambas cosas");
            this.CmbWhat.Items.Add("Código c#");
            this.CmbWhat.Items.Add("Código Vb.Net");

            this.CmbRegExpType.Items.Add("Expresión regular");
            this.CmbRegExpType.Items.Add("Expresión de reemplazo");

            if (this._type == FormType.Add)
            {
                // Assigning SelectedIndex raises CmbWhat_SelectedIndexChanged, so case 0 runs and
                // disables the sound controls before the form is shown.
                this.CmbWhat.SelectedIndex = 0;
                this.CmbRegExpType.SelectedIndex = 0;
                this.CmbRegExpType.Enabled = false;
            }
            else
            {
                this.TxtName.Text = this._trigger.Name;
                this.TxtHappen.Text = this._trigger.Happen;
                // The action combo is set before the regex type, because for indices 3 and 4 the
                // change handler removes "Expresión de reemplazo" and resets the regex type to
                // index 0. A What value outside these cases leaves SelectedIndex at -1, and then
                // no handler runs.
                switch (this._trigger.What)
                {
                    case CTrigger.TriggerAction.SendCommand:
                        this.CmbWhat.SelectedIndex = 0;
                        break;
                    case CTrigger.TriggerAction.PlaySound:
                        this.CmbWhat.SelectedIndex = 1;
                        break;
                    case CTrigger.TriggerAction.Boot:
                        this.CmbWhat.SelectedIndex = 2;
                        break;
                    case CTrigger.TriggerAction.Sharp:
                        this.CmbWhat.SelectedIndex = 3;
                        break;
                    case CTrigger.TriggerAction.VBNet:
                        this.CmbWhat.SelectedIndex = 4;
                        break;
                }
                switch (this._trigger.TriggerRegExpType)
                {
                    case CTrigger.TriggerRegExpTypes.RegExp:
                        this.CmbRegExpType.SelectedIndex = 0;
                        break;
                    case CTrigger.TriggerRegExpTypes.ReplaceRegExp:
                        this.CmbRegExpType.SelectedIndex = 1;
                        break;
                }
                if (this._trigger.UseRegExp == false)
                {
                    this.CmbRegExpType.Enabled = false;
                }
                if (this._trigger.Action != null)
                {
                    this.TxtAction.Text = this._trigger.Action; ;
                }
                if (this._trigger.Sound != null)
                {
                    this.TxtSound.Text = this._trigger.Sound;
                }
                this.ChkCaseSensitive.Checked = this._trigger.CaseSensitive;
                this.ChkRegExp.Checked = this._trigger.UseRegExp;
            }

            // Only TextBoxes placed directly on the form are reached, since the loop does not look
            // inside nested containers.
            foreach (Control c in this.Controls)
            {
                if(c is TextBox)
                    ((TextBox)c).SelectAll();
            }
        }

        /// <summary>
        /// Restores the action captions and accessible names after the code options changed them.
        /// Cases 0 to 2 of the action combo call it.
        /// </summary>
        private void CambiaANormal()
        {
            this.LblAction.AccessibleDescription = this.LblAction.AccessibleName = "Acción:";
            this.LblAction.Text = "&Acción:";
            this.TxtAction.AccessibleDescription = this.TxtAction.AccessibleName = "Acción:";
        }

        /// <summary>
        /// Enables the action and sound inputs that match the chosen option. Code options (3, 4)
        /// drop the replace regex type, and the other options add it back. For example, moving from
        /// C# to "Ambas cosas" turns the list from ["Expresión regular"] back into two items, with
        /// the replace type at index 1 again.
        /// </summary>
        private void CmbWhat_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.CmbWhat.SelectedIndex)
            {
                case 0: // Realizar una acción
                    this.TxtSound.Enabled = this.BtnBrowse.Enabled = this.LblSound.Enabled = false;
                    this.TxtAction.Enabled = this.LblAction.Enabled = true;
                    // The Contains check avoids adding the replace item twice when the user
                    // switches between options 0, 1 and 2.
                    if(this.CmbRegExpType.Items.Contains("Expresión de reemplazo") == false)
                        this.CmbRegExpType.Items.Add("Expresión de reemplazo");
                    this.CambiaANormal();
                    break;
                case 1: // reproducir un sonido
                    this.TxtAction.Enabled = this.LblAction.Enabled = false;
                    this.TxtSound.Enabled = this.BtnBrowse.Enabled = this.LblSound.Enabled = true;
                    if (this.CmbRegExpType.Items.Contains("Expresión de reemplazo") == false)
                        this.CmbRegExpType.Items.Add("Expresión de reemplazo");
                    this.CambiaANormal();
                    break;
                case 2: //ambas cosas
                    this.LblAction.Enabled = this.TxtAction.Enabled = this.LblSound.Enabled = this.TxtSound.Enabled = this.BtnBrowse.Enabled = true;
                    if (this.CmbRegExpType.Items.Contains("Expresión de reemplazo") == false)
                        this.CmbRegExpType.Items.Add("Expresión de reemplazo");
                    this.CambiaANormal();
                    break;
                case 3: // código c#
                    this.TxtSound.Enabled = this.BtnBrowse.Enabled = this.LblSound.Enabled = false;
                    this.TxtAction.Enabled = this.LblAction.Enabled = true;
                    this.LblAction.AccessibleDescription = this.LblAction.AccessibleName = "Código c#:";
                    this.LblAction.Text = "&Código c#:";
                    this.TxtAction.AccessibleDescription = this.TxtAction.AccessibleName = "Código c#:";
                    // Removing the item while it is selected would leave no selection, so index 0
                    // is selected again right after the removal.
                    if (this.CmbRegExpType.Items.Contains("Expresión de reemplazo"))
                    {
                        this.CmbRegExpType.Items.Remove("Expresión de reemplazo");
                        this.CmbRegExpType.SelectedIndex = 0;
                    }
                    break;
                case 4: // código vb.net
                    this.TxtSound.Enabled = this.BtnBrowse.Enabled = this.LblSound.Enabled = false;
                    this.TxtAction.Enabled = this.LblAction.Enabled = true;
                    this.LblAction.AccessibleDescription = this.LblAction.AccessibleName = "Código Vb.Net:";
                    this.LblAction.Text = "&Código Vb.Net:";
                    this.TxtAction.AccessibleDescription = this.TxtAction.AccessibleName = "Código Vb.Net:";
                    if (this.CmbRegExpType.Items.Contains("Expresión de reemplazo"))
                    {
                        this.CmbRegExpType.Items.Remove("Expresión de reemplazo");
                        this.CmbRegExpType.SelectedIndex = 0;
                    }
                    break;
            }
        }

        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            // The text box changes only when the user confirms a file, so a cancelled dialog keeps
            // the earlier path.
            if (this.OpenDialog.ShowDialog() == DialogResult.OK)
            {
                this.TxtSound.Text = this.OpenDialog.FileName;
                this.TxtSound.SelectAll();
            }
        }

        /// <summary>
        /// Validates, saves and closes, in this order: name and "@" command checks, regex test,
        /// trigger text, action or code, sound, name uniqueness, trigger text duplicates, GUID,
        /// compilation, stale DLL removal, then save. Any failed stage shows a message and returns
        /// with the form still open.
        /// </summary>
        private void BtnAceptar_Click(object sender, EventArgs e)
        {
            string sError = "";
            string guid;
            CTriggerCollection trs;
            bool boSave;

            // verificar valores introducidos
            this.TxtName.Text = this.TxtName.Text.Trim();
            // The trimmed text is written back to the controls, so everything after this sees the
            // same text that will be saved.
            this.TxtHappen.Text = this.TxtHappen.Text.Trim();
            this.TxtAction.Text = this.TxtAction.Text.Trim();
            this.TxtSound.Text = this.TxtSound.Text.Trim();

            // verificar name del trigger
            if (this.TxtName.Text.Length == 0)
            {
                sError = "El name del trigger no puede estar vacío.\n";
            }
            else if (this.TxtName.Text.Contains("æ"))
            {
                sError = "Has introducido el único carácter que no se puede introducir en el name " +
                    "del trigger, el caracter de AE (æ).\n";
            }
            // A trigger text starting with "@" ties the trigger to a command. "@" alone and "@go
            // north" are rejected, while "@kill" passes.
            if ((this.TxtHappen.Text.StartsWith("@")) && (this.TxtHappen.TextLength == 1))
            {
				sError += "Si deseas asociar este trigger a un comando, debes especificar el comando al que deseas asignarlo.\n";
			}
            else if ((this.TxtHappen.Text.StartsWith("@")) && (this.TxtHappen.Text.Contains(" ")))
            {
				sError += "Si deseas asignar este trigger a un comando, dicho comando no puede contener espacios.\n";
			}
            // The pattern is tested on the sample string "prueba" only to make it compile. In
            // replace mode the action text is the replacement, so its substitution syntax is
            // checked as well. A bad pattern returns here, before any name or "@" messages
            // collected above are shown.
            if (this.ChkRegExp.Checked == true)
            {
                try
                {
                    if (this.CmbRegExpType.SelectedIndex == 0)
                    {
                        Regex.Match("prueba", this.TxtHappen.Text, RegexOptions.None);
                    }
                    else
                    {
                        Regex.Replace("prueba", this.TxtHappen.Text, this.TxtAction.Text);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("La expresión regular no está bien construida. Error: " + ex.Message,
                        "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            if (sError != String.Empty)
            {
                MessageBox.Show(sError, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // sError is empty at this point, because any earlier message returned, so plain
            // assignment is enough.
            if (this.TxtHappen.Text.Length == 0)
            {
                sError = "El texto que desencadenará el trigger no puede estar vacío.\n";
            }
            else if (this.TxtHappen.Text.Contains("æ"))
            {
                sError = "Has introducido el único carácter que no se puede introducir en el texto que " +
                    "desencadenará el trigger, el caracter de AE (æ).\n";
            }
            if (sError != String.Empty)
            {
                MessageBox.Show(sError, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Indices 0 and 2 send an action, so they need a non-empty action text.
            if (this.CmbWhat.SelectedIndex == 0 || this.CmbWhat.SelectedIndex == 2)
            {
                if (this.TxtAction.Text.Length == 0)
                {
                    sError = "La accióndel trigger no puede estar vacía.\n";
                }
                else if (this.TxtAction.Text.Contains("æ"))
                {
                    sError = "Has introducido el único carácter no permitido en la acción de un trigger, " +
                        "el carácter de AE(æ).\n";
                }
                if (sError != String.Empty)
                {
                    MessageBox.Show(sError, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else if(this.CmbWhat.SelectedIndex == 3 || this.CmbWhat.SelectedIndex == 4)
            {
                // For indices 3 and 4, TxtAction holds source code, and the language in the
                // message follows the selected index.
                if (this.TxtAction.TextLength == 0)
                {
                    sError = "Debes escribir código " + ((this.CmbWhat.SelectedIndex == 3)? "c#":"Vb.Net") + " para este trigger.\n";
                }
                else if (this.TxtAction.Text.Contains("æ"))
                {
                    sError = "No puedes introducir el carácter æ en el código para este trigger.\n";
                }
                if (!String.IsNullOrEmpty(sError))
                {
                    MessageBox.Show(sError, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Indices 1 and 2 play a sound, so they need a sound path.
            if (this.CmbWhat.SelectedIndex == 1 || this.CmbWhat.SelectedIndex == 2)
            {
                if (this.TxtSound.Text.Length == 0)
                {
                    sError = "El sonido que reproducirá el trigger no puede estar vacío.\n";
                }
                else if (this.TxtSound.Text.Contains("æ"))
                {
                    sError = "Has introducido el único carácter no permitido en el sonido de un trigger, " +
                        "el carácter de AE(æ).\n";
                }
                if (sError != String.Empty)
                {
                    MessageBox.Show(sError, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // The name must be unique for the character only when adding or renaming. An edit that
            // keeps its name would otherwise match its own stored entry.
            if ((this._type == FormType.Add) || (this._type == FormType.Edit &&
                this._trigger.Name != this.TxtName.Text))
            {
                if (CRegistro.GetTrigger(this.TxtName.Text, this._character.ID) != null)
                {
                    MessageBox.Show("Ya existe un trigger con el name especificado.\n", "¡Error!",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // A new trigger, or an edited one whose trigger text changed, is checked against others
            // with the same text. A match only asks for confirmation, and answering No returns with
            // the text selected.
            if ((this._type == FormType.Add) || (this._type == FormType.Edit && this.TxtHappen.Text != this._trigger.Happen))
            {
                // A matching trigger text only needs confirmation. Only the first match's name
                // appears in the message, and answering No puts the focus back on the trigger
                // text.
                trs = CRegistro.GetTriggersByHappen(this.TxtHappen.Text, this._character.ID);
                if ((trs != null) && (MessageBox.Show("Ya existe un trigger llamado " +
                    trs[0].Name + ", que responde al suceso desencadenante que estás intentando insertar. " +
                    "¿Estás seguro de que deseas insertar este trigger para este mismo suceso?\n",
                    "¡Atención!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No))
                {
                    this.TxtHappen.Focus();
                    this.TxtHappen.SelectAll();
                    return;
                }
            }

            // An edited trigger keeps its GUID, so its compiled DLL name, built from the character
            // ID and the GUID, stays the same.
            if (this._type == FormType.Edit && !String.IsNullOrEmpty(this._trigger.Guid))
            {
                guid = this._trigger.Guid;
            }
            else
            {
                //SI NUEVO O EL ANTERIOR ERA VACÍO, CURRA UNO NUEVO
                guid = CTrigger.CreateGuid(this._character.ID);
            }

            //compilar el código del trigger
            if (this.CmbWhat.SelectedIndex == 3 || this.CmbWhat.SelectedIndex == 4)
            {
                // Code is compiled before anything is saved, so a compile error leaves the stored
                // trigger as it was. On failure, CompileCode fills sError with the messages shown
                // to the user.
                if (CTrigger.CompileCode(this._character.ID, guid, this.TxtAction.Text, (this.CmbWhat.SelectedIndex == 3) ? CTrigger.TriggerAction.Sharp : CTrigger.TriggerAction.VBNet, out sError) == false)
                {
                    MessageBox.Show("Error al compilar el código introducido:\n" + sError,
                        "¡Errores al compilar!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.TxtAction.Focus();
                    return;
                }
            }

            // When an edit turns a C# or VB.Net trigger into a non-code one, the DLL
            // "<characterID>_<guid>.dll" in the user trigger path is deleted. A failed delete only
            // shows the path to remove by hand, and saving goes on.
            if (this._type == FormType.Edit)
			{
				if (this._trigger.What == CTrigger.TriggerAction.Sharp || this._trigger.What == CTrigger.TriggerAction.VBNet)
				{
					if (this.CmbWhat.SelectedIndex != 3 && this.CmbWhat.SelectedIndex != 4)
					{
						String dll = this._character.ID + "_" + guid + ".dll";
						if (System.IO.File.Exists(CTrigger.GetUserTriggerPath() + "\\" + dll))
						{
							try
							{
								System.IO.File.Delete(CTrigger.GetUserTriggerPath() + "\\" + dll);
							}
							catch (Exception)
							{
								MessageBox.Show("Error al borrar la DLL del trigger compilado para " + ((this._trigger.What == CTrigger.TriggerAction.Sharp) ? "c#" : "Vb.net" )+ " para el que este trigger estaba configurado con anterioridad. Intenta borrar este archivo a mano:\n" + CTrigger.GetUserTriggerPath() + "\\" + dll, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				}
			}

            // The nested conditionals map the combo index to TriggerAction in the same order that
            // Load uses. The regex type maps 0 to RegExp and anything else to ReplaceRegExp.
            if (this._type == FormType.Add) // INSERTAR
            {
                boSave = CRegistro.AddTrigger(new CTrigger(this.TxtName.Text,
                    this.TxtHappen.Text,
                    this.TxtAction.Text,
                    this.TxtSound.Text,
                    ((this.CmbWhat.SelectedIndex == 0) ? CTrigger.TriggerAction.SendCommand :
                    ((this.CmbWhat.SelectedIndex == 1) ? CTrigger.TriggerAction.PlaySound :
                    ((this.CmbWhat.SelectedIndex == 2) ? CTrigger.TriggerAction.Boot :
                    ((this.CmbWhat.SelectedIndex == 3) ? CTrigger.TriggerAction.Sharp : CTrigger.TriggerAction.VBNet)))),
                    guid,
					true,
                    this.ChkCaseSensitive.Checked,
                    this.ChkRegExp.Checked,
                    ((this.CmbRegExpType.SelectedIndex == 0) ? CTrigger.TriggerRegExpTypes.RegExp : CTrigger.TriggerRegExpTypes.ReplaceRegExp)),
                    this._character.ID);
            }
            else // EDITAR
            {
                // Decides whether the existing signature is kept. It stays false for non-code
                // triggers, for code triggers without a signature, and for code that no longer
                // matches its signature.
                Boolean esValido = false;
                if (this.CmbWhat.SelectedIndex == 3 || this.CmbWhat.SelectedIndex == 4)
				{
					if (String.IsNullOrEmpty(this._trigger.Signature))
					{
						esValido = false;
					}
					else if (!CTrigger.VerifyTriggerCodeSignature(this.TxtAction.Text, this._trigger.Signature))
					{
						// Answering No returns before ModifyTrigger, so the stored trigger is left
						// unchanged.
						if (MessageBox.Show("El código de este trigger ha cambiado, por lo que la firma de autentificación que poseía ya no es válida. Si continúas, la firma se borrará, lo que conllevará que este trigger no sea considerado como fiable al ser importado en el futuro.\n¿Estás seguro de que deseas cambiar el código del trigger y eliminar la firma de autentificación?","Cambios en el código del trigger original", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) 
						{
							return;
						}
						esValido = false;
					}
					else
					{
						esValido = true;
					}
				}
                // The trigger is looked up by its name before the edit, so a rename replaces the
                // old entry. The signature is passed only when esValido is true, and null
                // otherwise.
                boSave = CRegistro.ModifyTrigger(this._trigger.Name,
                    this._character.ID, new CTrigger(this.TxtName.Text,
                    this.TxtHappen.Text,
                    this.TxtAction.Text,
                    this.TxtSound.Text,
                    ((this.CmbWhat.SelectedIndex == 0) ? CTrigger.TriggerAction.SendCommand :
                    ((this.CmbWhat.SelectedIndex == 1) ? CTrigger.TriggerAction.PlaySound :
                    ((this.CmbWhat.SelectedIndex == 2) ? CTrigger.TriggerAction.Boot :
                    ((this.CmbWhat.SelectedIndex == 3)? CTrigger.TriggerAction.Sharp : CTrigger.TriggerAction.VBNet)))),
                    guid,
					true,
                    this.ChkCaseSensitive.Checked,
                    this.ChkRegExp.Checked,
                    ((this.CmbRegExpType.SelectedIndex == 0) ? CTrigger.TriggerRegExpTypes.RegExp : CTrigger.TriggerRegExpTypes.ReplaceRegExp),
                    ((esValido == true && !String.IsNullOrEmpty(this._trigger.Signature)) ? this._trigger.Signature : null))
                    );
            }

            // When saving fails, the form stays open with the user's input.
            if (boSave == false)
            {
                MessageBox.Show("Error al insertar el nuevo trigger.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The owner is cast to FrmTriggers. In Edit mode it receives the trigger's name before
            // the edit, and null when adding.
            if (this.Owner != null)
            {
                ((FrmTriggers)this.Owner).RefillList((this._type == FormType.Edit) ? this._trigger.Name : null);
            }
            // Closing raises FrmAddEditTrigger_FormClosed, which shows the owner again.
            this.Close();
        }

        private void ChkRegExp_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the regex type combo usable only while regular expressions are on.
            if (this.ChkRegExp.Checked == true)
            {
                this.CmbRegExpType.Enabled = true;
            }
            else
            {
                this.CmbRegExpType.Enabled = false;
            }
        }

        /// <summary>
        /// Brings the owner back into view, disposes the form if disposal has not started yet, and
        /// then forces a garbage collection.
        /// </summary>
        private void FrmAddEditTrigger_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.Owner != null)
            {
                this.Owner.Show();
            }

            if (!this.IsDisposed && !this.Disposing)
            {
                this.Dispose(true);
            }
            GC.Collect();
        }

        private void TxtHappen_TextChanged(object sender, EventArgs e)
        {
            // Triggers tied to a command, written with a leading "@", cannot use regular
            // expressions. Clearing the check box raises ChkRegExp_CheckedChanged, which also
            // disables the regex type combo.
            if (this.TxtHappen.Text.StartsWith("@"))
            {
                this.ChkRegExp.Enabled = false;
                this.ChkRegExp.Checked = false;
            }
            else
            {
                this.ChkRegExp.Enabled = true;
            }
        }
        #endregion

        #region Tipos anidados
        /// <summary>
        /// Chosen by the constructors: Add with no trigger, Edit with the trigger passed in.
        /// </summary>
        private enum FormType
        {
            Add, Edit
        }
        #endregion
    }
}
