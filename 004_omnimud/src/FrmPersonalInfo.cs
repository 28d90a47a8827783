/*
 * Dialog for editing the user's name and email, stored through CRegistro. Load fills both boxes
 * from any saved record. Aceptar validates the fields, keeps or creates an identifier, saves the
 * data, and closes with OK or Cancel depending on whether saving succeeded. Cancelar, also the
 * form's CancelButton, just closes.
 */
using System;
using OmnimudCommonRules;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace omnimud
{
    public partial class FrmPersonalInfo : Form
    {
        public FrmPersonalInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which shows an error and focuses the
        /// box at fault.
        /// </summary>
        private void BtnAceptar_Click(object sender, EventArgs e)
        {
            if (TxtNombre.Text.Trim() == String.Empty) //No ha puesto nada...
            {
                MessageBox.Show("Debes escribir el nombre." + "\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                TxtNombre.Focus();
                return;
            }
            // Length is counted after trimming, so '  ab ' becomes 'ab', length 2, and is
            // rejected; the 255 upper bound comes from the box's MaxLength.
            if (TxtNombre.Text.Trim().Length < 3)
            {
                MessageBox.Show("El nombre debe estar comprendido entre 3 y 255 caracteres.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                TxtNombre.Focus();
                return;
            }
            if (TxtEmail.Text.Trim() == String.Empty)
            {
                MessageBox.Show("Debes introducir tu dirección de correo electrónico.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                TxtEmail.Focus();
                return;
            }
            if (Regex.IsMatch(TxtEmail.Text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*") == false)
            {
                MessageBox.Show("La dirección de correo electrónico tiene un formato incorrecto.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                TxtEmail.Focus();
                return;
            }
            // An existing Guid is reused so the record keeps its identifier across edits; a new
            // one is made only when nothing is stored or the stored Guid is empty.
            string Guid;
            CPersonalInfo Info = CRegistro.GetPersonalInfo();
            if ((Info == null) || (String.IsNullOrEmpty(Info.Guid)))
            {
                Guid = System.Guid.NewGuid().ToString();
            }
            else
            {
                Guid = Info.Guid;
            }
            // The name is saved trimmed, the email as typed.
            Info = new CPersonalInfo(TxtNombre.Text.Trim(), TxtEmail.Text, Guid);
            // When saving fails, DialogResult becomes Cancel, otherwise OK. Close runs in both cases.
            if (CRegistro.SetPersonalInfo(Info) == false) //Error al guardar los datos :-(
            {
                MessageBox.Show("Error al almacenar tu información personal.", "¡Error_!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
            this.Close(); //Cerramos la pantalla.
        }

        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Leaves both boxes empty when nothing is stored; otherwise fills them and selects their
        /// text.
        /// </summary>
        private void FrmPersonalInfo_Load(object sender, EventArgs e)
        {
            CPersonalInfo Info = CRegistro.GetPersonalInfo();
            if (Info == null)
            {
                return;
            }
            TxtNombre.Text = Info.Name;
            TxtEmail.Text = Info.Email;
            TxtNombre.SelectAll();
            TxtEmail.SelectAll();
        }
    }
}
