/*
 * A modal find dialog over the RichTextBox passed to the constructor. Clicking Buscar rejects
 * empty text, runs one Find in the chosen direction and case mode, selects the match and closes
 * with OK. When nothing is found it says so and stays open. The search box, case check box and
 * direction radio buttons are public so the caller can read them back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// Find dialog for a read-only text box of the client. Buscar runs the first search in that
    /// box and closes with OK when it finds the text; the caller keeps the text and options for
    /// Buscar siguiente.
    /// </summary>
    public class FrmFindTextBox : Form
    {
        private RichTextBox _txt;

        public TextBox TxtBuscar;
        public CheckBox ChkCaseSensitive;
        public RadioButton RbArriba;
        public RadioButton RbAbajo;
        private Label LblBuscar;
        private GroupBox GrpDireccion;
        private Button BtnBuscar;
        private Button BtnCancelar;

        public FrmFindTextBox(RichTextBox txt)
        {
            InitializeComponent();
            _txt = txt;
        }

        /// <summary>
        /// Downwards it searches from the end of the selection to the end of the text; upwards,
        /// from the start of the text to the start of the selection, taking the last match. The
        /// match found is selected.
        /// </summary>
        private bool Buscar()
        {
            // NoHighlight is set because the match is selected afterwards with Select.
            RichTextBoxFinds opts = RichTextBoxFinds.NoHighlight;
            int res;

            if (ChkCaseSensitive.Checked)
                opts |= RichTextBoxFinds.MatchCase;
            if (RbArriba.Checked)
                res = _txt.Find(TxtBuscar.Text, 0, _txt.SelectionStart, opts | RichTextBoxFinds.Reverse);
            else
                res = _txt.Find(TxtBuscar.Text, _txt.SelectionStart + _txt.SelectionLength, _txt.TextLength, opts);
            // Find returns -1 when there is no match, and the selection is then left as it was.
            if (res < 0)
                return false;
            _txt.Select(res, TxtBuscar.Text.Length);
            return true;
        }

        private void BtnBuscar_Click(object sender, EventArgs e)
        {
            if (TxtBuscar.Text == String.Empty)
            {
                MessageBox.Show("Escribe el texto que quieres buscar.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                TxtBuscar.Focus();
                return;
            }
            if (!Buscar())
            {
                MessageBox.Show("No se ha encontrado \"" + TxtBuscar.Text + "\".", "Buscar", MessageBoxButtons.OK, MessageBoxIcon.Information);
                TxtBuscar.Focus();
                return;
            }
            // Setting DialogResult on a modal form closes it and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.LblBuscar = new Label();
            this.TxtBuscar = new TextBox();
            this.ChkCaseSensitive = new CheckBox();
            this.GrpDireccion = new GroupBox();
            this.RbArriba = new RadioButton();
            this.RbAbajo = new RadioButton();
            this.BtnBuscar = new Button();
            this.BtnCancelar = new Button();
            this.GrpDireccion.SuspendLayout();
            this.SuspendLayout();

            this.LblBuscar.AccessibleName = this.LblBuscar.AccessibleDescription = "Buscar:";
            this.LblBuscar.AutoSize = true;
            this.LblBuscar.BackColor = Color.Transparent;
            this.LblBuscar.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.LblBuscar.ForeColor = Color.White;
            this.LblBuscar.Location = new Point(12, 15);
            this.LblBuscar.Name = "LblBuscar";
            this.LblBuscar.TabIndex = 0;
            this.LblBuscar.Text = "&Buscar:";

            this.TxtBuscar.AccessibleName = "Buscar:";
            this.TxtBuscar.AccessibleDescription = "Texto que se busca";
            this.TxtBuscar.Location = new Point(80, 12);
            this.TxtBuscar.Name = "TxtBuscar";
            this.TxtBuscar.Size = new Size(260, 20);
            this.TxtBuscar.TabIndex = 1;

            this.ChkCaseSensitive.AccessibleName = "Distinguir mayúsculas y minúsculas";
            this.ChkCaseSensitive.AccessibleDescription = "Busca el texto con las mismas mayúsculas y minúsculas";
            this.ChkCaseSensitive.AutoSize = true;
            this.ChkCaseSensitive.BackColor = Color.Transparent;
            this.ChkCaseSensitive.ForeColor = Color.White;
            this.ChkCaseSensitive.Location = new Point(12, 50);
            this.ChkCaseSensitive.Name = "ChkCaseSensitive";
            this.ChkCaseSensitive.TabIndex = 2;
            this.ChkCaseSensitive.Text = "&Distinguir mayúsculas y minúsculas";

            this.GrpDireccion.AccessibleName = "Dirección";
            this.GrpDireccion.AccessibleDescription = "Dirección de la búsqueda";
            this.GrpDireccion.Controls.Add(this.RbArriba);
            this.GrpDireccion.Controls.Add(this.RbAbajo);
            this.GrpDireccion.BackColor = Color.Transparent;
            this.GrpDireccion.ForeColor = Color.White;
            this.GrpDireccion.Location = new Point(12, 80);
            this.GrpDireccion.Name = "GrpDireccion";
            this.GrpDireccion.Size = new Size(200, 70);
            this.GrpDireccion.TabIndex = 3;
            this.GrpDireccion.Text = "Dirección";

            this.RbArriba.AccessibleName = "Arriba";
            this.RbArriba.AccessibleDescription = "Busca hacia el principio del texto";
            this.RbArriba.AutoSize = true;
            this.RbArriba.BackColor = Color.Transparent;
            this.RbArriba.ForeColor = Color.White;
            this.RbArriba.Location = new Point(10, 18);
            this.RbArriba.Name = "RbArriba";
            this.RbArriba.TabIndex = 0;
            this.RbArriba.Text = "&Arriba";

            this.RbAbajo.AccessibleName = "Abajo";
            this.RbAbajo.AccessibleDescription = "Busca hacia el final del texto";
            this.RbAbajo.AutoSize = true;
            this.RbAbajo.Checked = true;
            this.RbAbajo.BackColor = Color.Transparent;
            this.RbAbajo.ForeColor = Color.White;
            this.RbAbajo.Location = new Point(10, 42);
            this.RbAbajo.Name = "RbAbajo";
            this.RbAbajo.TabIndex = 1;
            this.RbAbajo.TabStop = true;
            this.RbAbajo.Text = "Aba&jo";

            this.BtnBuscar.AccessibleName = "Buscar";
            this.BtnBuscar.AccessibleDescription = "Buscar el texto";
            this.BtnBuscar.Location = new Point(250, 80);
            this.BtnBuscar.Name = "BtnBuscar";
            this.BtnBuscar.Size = new Size(90, 23);
            this.BtnBuscar.TabIndex = 4;
            this.BtnBuscar.Text = "B&uscar";
            this.BtnBuscar.Click += new EventHandler(this.BtnBuscar_Click);

            this.BtnCancelar.AccessibleName = "Cancelar";
            this.BtnCancelar.AccessibleDescription = "Cerrar sin buscar";
            this.BtnCancelar.DialogResult = DialogResult.Cancel;
            this.BtnCancelar.Location = new Point(250, 117);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new Size(90, 23);
            this.BtnCancelar.TabIndex = 5;
            this.BtnCancelar.Text = "&Cancelar";

            this.AcceptButton = this.BtnBuscar;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.CancelButton = this.BtnCancelar;
            this.ClientSize = new Size(354, 162);
            this.Controls.Add(this.LblBuscar);
            this.Controls.Add(this.TxtBuscar);
            this.Controls.Add(this.ChkCaseSensitive);
            this.Controls.Add(this.GrpDireccion);
            this.Controls.Add(this.BtnBuscar);
            this.Controls.Add(this.BtnCancelar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmFindTextBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Buscar";
            this.GrpDireccion.ResumeLayout(false);
            this.GrpDireccion.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
