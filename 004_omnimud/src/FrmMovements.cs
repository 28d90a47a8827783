/*
 * Edits the numeric-keypad keys bound to direction strings for one id and level, reading and
 * writing CRegistro on every action instead of keeping a copy. Loading fills the key combo with
 * the ten keypad keys and the list with the stored bindings. Selecting a row copies it into the
 * combo and text box. Guardar adds or replaces the binding of the chosen key and Quitar deletes
 * the selected one, and both then refill the list from CRegistro. On close, the owner is shown
 * again and, if it is a FrmCliente, given the current bindings.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace omnimud
{
	/// <summary>
	/// Teclas del teclado numérico asignadas a direcciones, para un mud o un personaje. FrmCliente
	/// envía la dirección al pulsar la tecla cuando el modo movimiento (F2) está activado.
	/// </summary>
	public class FrmMovements : Form
	{
		/// <summary>
		/// _id and _level identify the movement set in CRegistro and are passed unchanged to every
		/// call.
		/// </summary>
		private string _id;
		private CRegistro.MovementDeepLevel _level;
		private Label LblMovimientos;
		private ListView LstMovimientos;
		private Label LblTecla;
		private ComboBox CmbTecla;
		private Label LblDireccion;
		private TextBox TxtDireccion;
		private Button BtnGuardar;
		private Button BtnQuitar;
		private Button BtnCerrar;

		public FrmMovements(string id, CRegistro.MovementDeepLevel level)
		{
			InitializeComponent();
			_id = id;
			_level = level;
		}
		private void FrmMovements_Load(object sender, EventArgs e)
		{
			int i;

			LstMovimientos.Columns.Add("Tecla", 150);
			LstMovimientos.Columns.Add("Dirección", 200);
			// Index i of the combo is Keys.NumPad0 + i, the keys CMovement.IsNumericPad accepts.
			for (i = 0; i <= 9; i++)
				CmbTecla.Items.Add("Teclado numérico " + i.ToString());
			// Index 8 preselects NumPad8.
			CmbTecla.SelectedIndex = 8;
			// Keys.None matches no stored key, so the list starts with nothing selected.
			RefillList(Keys.None);
		}
		private void RefillList(Keys selected)
		{
			// The result may be null, and the list then stays empty.
			CMovementCollection movements = CRegistro.GetMovements(_id, _level);
			ListViewItem item;

			LstMovimientos.Items.Clear();
			if (movements != null) {
				foreach (CMovement m in movements) {
					// The key minus NumPad0 gives the digit shown: NumPad8 gives 8.
					item = new ListViewItem(new string[] { "Teclado numérico " + (m.NumberKey - Keys.NumPad0).ToString(), m.Direction });
					// Tag keeps the key, so selection and Quitar never parse the row text.
					item.Tag = m.NumberKey;
					LstMovimientos.Items.Add(item);
					// After a save, the row of the key just saved is selected again.
					if (m.NumberKey == selected)
						item.Selected = item.Focused = true;
				}
			}
			// Quitar can be enabled with no row selected; its handler then returns early.
			BtnQuitar.Enabled = LstMovimientos.Items.Count > 0;
		}
		private void LstMovimientos_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (LstMovimientos.SelectedItems.Count == 0)
				return;
			// The reverse of the mapping in BtnGuardar_Click: NumPad3 selects combo index 3.
			CmbTecla.SelectedIndex = (Keys)LstMovimientos.SelectedItems[0].Tag - Keys.NumPad0;
			TxtDireccion.Text = LstMovimientos.SelectedItems[0].SubItems[1].Text;
		}
		/// <summary>
		/// Guarda la dirección de la tecla elegida: la modifica si ya estaba asignada o la agrega si no.
		/// </summary>
		private void BtnGuardar_Click(object sender, EventArgs e)
		{
			Keys key = Keys.NumPad0 + CmbTecla.SelectedIndex;
			// The text is trimmed before the check, so a direction made only of spaces counts as
			// empty.
			string dir = TxtDireccion.Text.Trim();
			bool ok;

			if (dir.Length == 0 || dir.Contains("æ")) {
				MessageBox.Show("La dirección no puede estar vacía ni contener el carácter æ.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				TxtDireccion.Focus();
				return;
			}
			// An existing binding for the key is modified rather than added a second time.
			// AddMovement takes the movement first, unlike the other calls.
			if (CRegistro.GetMovement(_id, _level, key) != null)
				ok = CRegistro.ModifyMovement(_id, _level, key, dir);
			else
				ok = CRegistro.AddMovement(new CMovement(key, dir), _id, _level);
			// On failure the list is not refilled, so it still shows the stored state.
			if (!ok) {
				MessageBox.Show("No se pudo guardar el movimiento.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			RefillList(key);
		}
		private void BtnQuitar_Click(object sender, EventArgs e)
		{
			if (LstMovimientos.SelectedItems.Count == 0)
				return;
			ListViewItem item = LstMovimientos.SelectedItems[0];

			if (MessageBox.Show("¿Estás seguro de que deseas quitar el movimiento de la tecla " + item.Text + "?", "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
				return;
			if (!CRegistro.RemoveMovement(_id, _level, (Keys)item.Tag)) {
				MessageBox.Show("No se pudo quitar el movimiento.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// Nothing is reselected because the removed key no longer exists.
			RefillList(Keys.None);
		}
		private void BtnCerrar_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		private void FrmMovements_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The owner is shown again and given the stored movements.
			if (this.Owner != null)
				this.Owner.Show();
			if (this.Owner is FrmCliente)
				((FrmCliente)this.Owner).Movements = CRegistro.GetMovements(_id, _level);

			if (!IsDisposed && !Disposing)
				this.Dispose(true);
		}
		/// <summary>
		/// Builds the bold, white, transparent labels of the left column at x = 8.
		/// </summary>
		private Label NewLabel(string name, string text, string accessible, int y, int tab)
		{
			Label l = new Label();
			l.AccessibleName = l.AccessibleDescription = accessible;
			l.AutoSize = true;
			l.BackColor = Color.Transparent;
			l.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			l.ForeColor = Color.White;
			l.Location = new Point(8, y);
			l.Name = name;
			l.TabIndex = tab;
			l.Text = text;
			return l;
		}
		private void InitializeComponent()
		{
			this.LblMovimientos = NewLabel("LblMovimientos", "&Movimientos:", "Movimientos:", 16, 0);
			this.LstMovimientos = new ListView();
			this.LblTecla = NewLabel("LblTecla", "&Tecla:", "Tecla:", 176, 2);
			this.CmbTecla = new ComboBox();
			this.LblDireccion = NewLabel("LblDireccion", "&Dirección:", "Dirección:", 208, 4);
			this.TxtDireccion = new TextBox();
			this.BtnGuardar = FrmTriggers.NewButton("BtnGuardar", "&Guardar", "Guardar", 110, 244, 6, this.BtnGuardar_Click);
			this.BtnQuitar = FrmTriggers.NewButton("BtnQuitar", "&Quitar", "Quitar", 235, 244, 7, this.BtnQuitar_Click);
			this.BtnCerrar = FrmTriggers.NewButton("BtnCerrar", "&Cerrar", "Cerrar", 360, 244, 8, this.BtnCerrar_Click);
			this.SuspendLayout();

			this.LstMovimientos.AccessibleName = this.LstMovimientos.AccessibleDescription = "Movimientos:";
			this.LstMovimientos.FullRowSelect = true;
			this.LstMovimientos.HideSelection = false;
			this.LstMovimientos.Location = new Point(110, 16);
			this.LstMovimientos.MultiSelect = false;
			this.LstMovimientos.Name = "LstMovimientos";
			this.LstMovimientos.Size = new Size(365, 145);
			this.LstMovimientos.TabIndex = 1;
			this.LstMovimientos.View = View.Details;
			this.LstMovimientos.SelectedIndexChanged += new EventHandler(this.LstMovimientos_SelectedIndexChanged);

			this.CmbTecla.AccessibleName = this.CmbTecla.AccessibleDescription = "Tecla:";
			this.CmbTecla.DropDownStyle = ComboBoxStyle.DropDownList;
			this.CmbTecla.Location = new Point(110, 173);
			this.CmbTecla.Name = "CmbTecla";
			this.CmbTecla.Size = new Size(200, 21);
			this.CmbTecla.TabIndex = 3;

			this.TxtDireccion.AccessibleName = this.TxtDireccion.AccessibleDescription = "Dirección:";
			this.TxtDireccion.Location = new Point(110, 205);
			this.TxtDireccion.Name = "TxtDireccion";
			this.TxtDireccion.Size = new Size(200, 20);
			this.TxtDireccion.TabIndex = 5;

			this.BtnCerrar.DialogResult = DialogResult.Cancel;

			this.AccessibleName = this.AccessibleDescription = "Teclas de movimiento";
			this.AcceptButton = this.BtnGuardar;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = omnimud.Properties.Resources.fondograde2;
			this.CancelButton = this.BtnCerrar;
			this.ClientSize = new Size(492, 280);
			this.Controls.AddRange(new Control[] { this.LblMovimientos, this.LstMovimientos, this.LblTecla, this.CmbTecla,
				this.LblDireccion, this.TxtDireccion, this.BtnGuardar, this.BtnQuitar, this.BtnCerrar });
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmMovements";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Teclas de movimiento";
			this.Load += new EventHandler(this.FrmMovements_Load);
			this.FormClosed += new FormClosedEventHandler(this.FrmMovements_FormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
