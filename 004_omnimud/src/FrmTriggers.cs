/*
 * Shows the stored triggers of one character and lets the user add, edit, remove, export and
 * import them. Every change goes to CRegistro first, and the list is then rebuilt from storage by
 * RefillList, so the list always mirrors what is stored rather than being edited in place. Adding
 * and editing hide this form while FrmAddEditTrigger is open. Closing the form shows the owner
 * again and hands a FrmCliente owner a fresh copy of the stored triggers.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace omnimud
{
	/// <summary>
	/// Lista de triggers del personaje. Agregar y editar abren FrmAddEditTrigger con este formulario
	/// como dueño; éste llama a RefillList al guardar y vuelve a mostrarlo al cerrarse.
	/// </summary>
	public class FrmTriggers : Form
	{
		/// <summary>
		/// The character whose ID keys every CRegistro call here and the name of a compiled trigger
		/// DLL; it is set once, in the constructor.
		/// </summary>
		private CCharacter _character;
		private Label LblTriggers;
		private ListView LstTriggers;
		private Button BtnAgregar;
		private Button BtnEditar;
		private Button BtnQuitar;
		private Button BtnExportar;
		private Button BtnImportar;
		private Button BtnCerrar;

		public FrmTriggers(CCharacter character)
		{
			// Assigning _character after InitializeComponent is enough, because Load, the first
			// handler to read it, only fires when the form is shown.
			InitializeComponent();
			_character = character;
		}
		private void FrmTriggers_Load(object sender, EventArgs e)
		{
			// The three columns match the three strings each item gets in RefillList: name, event
			// and action text.
			LstTriggers.Columns.Add("Nombre", 120);
			LstTriggers.Columns.Add("Suceso", 160);
			LstTriggers.Columns.Add("Acción", 100);
			RefillList(null);
		}
		/// <summary>
		/// Rellena la lista desde el registro y selecciona el trigger nameToSelect, o el primero si no está.
		/// </summary>
		public void RefillList(string nameToSelect)
		{
			// Indexed by the integer value of t.What, so the order must follow the TriggerAction
			// values and only values 0 to 4 are shown; a trigger whose What casts to 3 shows
			// "Código c#".
			string[] tipos = { "Realizar una acción", "Reproducir un sonido", "Ambas cosas", "Código c#", "Código Vb.Net" };
			// GetTriggers may return null, which the check below handles by leaving the list
			// empty.
			CTriggerCollection triggers = CRegistro.GetTriggers(_character.ID);
			ListViewItem item;

			LstTriggers.Items.Clear();
			if (triggers != null) {
				foreach (CTrigger t in triggers) {
					item = new ListViewItem(new string[] { t.Name, t.Happen, tipos[(int)t.What] });
					LstTriggers.Items.Add(item);
					if (t.Name == nameToSelect)
						item.Selected = item.Focused = true;
				}
			}
			// With null, or a name not in the list, the first trigger is selected so that Edit and
			// Remove always have a target when the list is not empty.
			if (LstTriggers.Items.Count > 0 && LstTriggers.SelectedItems.Count == 0)
				LstTriggers.Items[0].Selected = LstTriggers.Items[0].Focused = true;
			// Edit, remove and export need at least one trigger; add and import stay enabled on an
			// empty list.
			BtnEditar.Enabled = BtnQuitar.Enabled = BtnExportar.Enabled = LstTriggers.Items.Count > 0;
		}
		private void BtnAgregar_Click(object sender, EventArgs e)
		{
			new FrmAddEditTrigger(_character) { Owner = this }.Show();
			this.Hide();
		}
		private void BtnEditar_Click(object sender, EventArgs e)
		{
			CTrigger trigger;

			if (LstTriggers.SelectedItems.Count == 0)
				return;
			// The trigger may be gone from storage since the list was filled; nothing opens then.
			trigger = CRegistro.GetTrigger(LstTriggers.SelectedItems[0].Text, _character.ID);
			if (trigger == null) return;

			new FrmAddEditTrigger(_character, trigger) { Owner = this }.Show();
			this.Hide();
		}
		private void BtnQuitar_Click(object sender, EventArgs e)
		{
			CTrigger trigger;
			string dll;

			if (LstTriggers.SelectedItems.Count == 0)
				return;
			// The trigger is read again from storage by the name in the first column, because its
			// What and Guid are needed below and the list holds only display text.
			trigger = CRegistro.GetTrigger(LstTriggers.SelectedItems[0].Text, _character.ID);
			if (trigger == null) return;

			// Anything but Yes, including closing the box, cancels the removal.
			if (MessageBox.Show("¿Estás seguro de que deseas eliminar el trigger " + trigger.Name + "?", "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
				return;
			// When removal fails, the DLL is kept and the list is not refilled.
			if (!CRegistro.RemoveTrigger(trigger.Name, _character.ID)) {
				MessageBox.Show("No se pudo eliminar el trigger.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// A code trigger also leaves its compiled DLL behind, which is deleted as FrmAddEditTrigger does.
			if (trigger.What == CTrigger.TriggerAction.Sharp || trigger.What == CTrigger.TriggerAction.VBNet) {
				// The DLL name joins the character ID and the trigger Guid; ID "7" and Guid "abc"
				// give "7_abc.dll" in the user trigger folder.
				dll = CTrigger.GetUserTriggerPath() + "\\" + _character.ID + "_" + trigger.Guid + ".dll";
				// A failed delete only warns; the trigger is already gone from storage and the
				// list is still refilled.
				try {
					if (File.Exists(dll))
						File.Delete(dll);
				} catch (Exception) {
					MessageBox.Show("Error al borrar la DLL del trigger compilado. Intenta borrar este archivo a mano:\n" + dll, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			RefillList(null);
		}
		private void BtnExportar_Click(object sender, EventArgs e)
		{
			string filename;

			// ExportDialog returns the chosen path through filename; any result but OK cancels.
			if (CXmlOperations.ExportDialog("Exportar triggers", out filename) != DialogResult.OK)
				return;
			try {
				// The whole stored collection is exported, read fresh from storage and not from
				// the list; any failure becomes a message.
				CRegistro.GetTriggers(_character.ID).ExportToXml(filename);
			} catch (Exception ex) {
				MessageBox.Show("Error al exportar los triggers: " + ex.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		private void BtnImportar_Click(object sender, EventArgs e)
		{
			string filename;
			CTriggerCollection triggers;

			if (CXmlOperations.ImportDialog("Importar triggers", out filename) != DialogResult.OK)
				return;
			try {
				// Imported triggers merge into the stored ones; ImportFromXml asks about name clashes and signatures.
				triggers = CRegistro.GetTriggers(_character.ID) ?? new CTriggerCollection();
				triggers.ImportFromXml(filename, _character.ID);
				// If saving fails, the merged triggers exist only in memory and the list keeps
				// showing the old state.
				if (!CRegistro.SetTriggers(triggers, _character.ID)) {
					MessageBox.Show("Error al guardar los triggers importados.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
			} catch (Exception ex) {
				MessageBox.Show("Error al importar los triggers: " + ex.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			RefillList(null);
		}
		private void BtnCerrar_Click(object sender, EventArgs e)
		{
			// Close raises FormClosed below, which restores the owner.
			this.Close();
		}
		private void FrmTriggers_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The owner is shown again and given the stored triggers.
			if (this.Owner != null)
				this.Owner.Show();
			// Only a FrmCliente owner gets its Triggers replaced, read from storage so the running
			// client uses what was just edited.
			if (this.Owner is FrmCliente)
				((FrmCliente)this.Owner).Triggers = CRegistro.GetTriggers(_character.ID);

			if (!IsDisposed && !Disposing)
				this.Dispose(true);
		}
		/// <summary>
		/// Un botón de las listas (también las de FrmMovements), con su nombre accesible.
		/// </summary>
		internal static Button NewButton(string name, string text, string accessible, int x, int y, int tab, EventHandler click)
		{
			// AutoSize is on, so the 115 by 23 size is a minimum and the button grows to fit
			// longer text.
			Button b = new Button();
			b.AccessibleName = b.AccessibleDescription = accessible;
			b.AutoSize = true;
			b.Location = new Point(x, y);
			b.Name = name;
			b.Size = new Size(115, 23);
			b.TabIndex = tab;
			b.Text = text;
			b.UseVisualStyleBackColor = true;
			b.Click += click;
			return b;
		}
		/// <summary>
		/// Buttons are built through NewButton before SuspendLayout; tab order runs label, list,
		/// then the buttons row by row, and CancelButton makes Escape press BtnCerrar.
		/// </summary>
		private void InitializeComponent()
		{
			this.LblTriggers = new Label();
			this.LstTriggers = new ListView();
			this.BtnAgregar = NewButton("BtnAgregar", "A&gregar", "Agregar", 71, 189, 2, this.BtnAgregar_Click);
			this.BtnEditar = NewButton("BtnEditar", "&Editar", "Editar", 216, 189, 3, this.BtnEditar_Click);
			this.BtnQuitar = NewButton("BtnQuitar", "&Quitar", "Quitar", 356, 189, 4, this.BtnQuitar_Click);
			this.BtnExportar = NewButton("BtnExportar", "E&xportar...", "Exportar...", 71, 227, 5, this.BtnExportar_Click);
			this.BtnImportar = NewButton("BtnImportar", "Im&portar...", "Importar...", 216, 227, 6, this.BtnImportar_Click);
			this.BtnCerrar = NewButton("BtnCerrar", "&Cerrar", "Cerrar", 356, 227, 7, this.BtnCerrar_Click);
			this.SuspendLayout();

			this.LblTriggers.AccessibleName = this.LblTriggers.AccessibleDescription = "Triggers:";
			this.LblTriggers.AutoSize = true;
			this.LblTriggers.BackColor = Color.Transparent;
			this.LblTriggers.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LblTriggers.ForeColor = Color.White;
			this.LblTriggers.Location = new Point(8, 24);
			this.LblTriggers.Name = "LblTriggers";
			this.LblTriggers.TabIndex = 0;
			this.LblTriggers.Text = "&Triggers:";

			this.LstTriggers.AccessibleName = this.LstTriggers.AccessibleDescription = "Triggers:";
			this.LstTriggers.FullRowSelect = true;
			this.LstTriggers.HideSelection = false;
			this.LstTriggers.Location = new Point(71, 24);
			this.LstTriggers.MultiSelect = false;
			this.LstTriggers.Name = "LstTriggers";
			this.LstTriggers.Size = new Size(400, 150);
			this.LstTriggers.TabIndex = 1;
			this.LstTriggers.View = View.Details;

			this.BtnCerrar.DialogResult = DialogResult.Cancel;

			this.AccessibleName = this.AccessibleDescription = "Triggers";
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = omnimud.Properties.Resources.fondograde2;
			this.CancelButton = this.BtnCerrar;
			this.ClientSize = new Size(492, 264);
			this.Controls.AddRange(new Control[] { this.LblTriggers, this.LstTriggers, this.BtnAgregar, this.BtnEditar,
				this.BtnQuitar, this.BtnExportar, this.BtnImportar, this.BtnCerrar });
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmTriggers";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Triggers";
			this.Load += new EventHandler(this.FrmTriggers_Load);
			this.FormClosed += new FormClosedEventHandler(this.FrmTriggers_FormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
