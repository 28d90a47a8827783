/*
 * A Windows Forms dialog that shows one character's aliases, each a command and its action, and
 * lets the user add, edit, remove, export and import them. Every change is first written to
 * CRegistro under the character's ID, and RefillList then reloads the list from there. RefillList
 * also reselects the earlier row by its command text and hands the fresh collection to an owning
 * FrmCliente. The Load handler builds the context menus and the sorter that later handlers use,
 * and it reads the character given to the second constructor.
 */
#pragma warning disable 0169, 0108, 0168, 0219

using System;
using System.Collections.Generic;
using System.Collections;
using omnimud.Properties;
using OmnimudCommonRules;

using System.Windows.Forms;
using System.Drawing;

namespace omnimud
{
	public class FrmAliases : Form
	{
		/// <summary>
		/// Every registry read and write in this form is keyed by this character's ID.
		/// </summary>
		private CCharacter _current_character;
		/// <summary>
		/// Built in the Load handler, not in InitializeComponent; RefillList enables and disables
		/// it together with the matching buttons.
		/// </summary>
		private MenuItem MnuQuitar;
		private MenuItem MnuEditar;
		/// <summary>
		/// Created in Load before the first RefillList, because RefillList calls Sort, which uses
		/// it.
		/// </summary>
		private ListViewColumnSorter LvCSorter;
		private System.ComponentModel.IContainer components;
		private Label LblAlias;
		private Button BtnAgregar;
		private Button BtnQuitar;
		private Button BtnEditar;
		private Button BtnCerrar;
		private ListView LstAliases;
		private Button BtnExportar;
		private Button BtnImportar;

		public FrmAliases()
		{
			InitializeComponent();
		}
		public FrmAliases(CCharacter character)
		{
			InitializeComponent();
			
			_current_character = character;
		}
		/// <summary>
		/// Rebuilds every row from CRegistro. Each alias becomes a row of command and action, with
		/// the command as Tag. After sorting, the row whose command matches the earlier selection
		/// is selected, or else the first row. For example, if "n" was selected and an alias "s" is
		/// added, the new "n" row is selected again.
		/// </summary>
		private void RefillList(ListViewItem ItSelected)
		{
			if (_current_character == null) return;

			ListViewItem item;
			CAliasCollection aliases = CRegistro.GetAliases(_current_character.ID);
			CAlias alias;
			int i;

			LstAliases.Items.Clear();
			if (aliases == null || aliases.Count == 0) {
				// With nothing stored, edit, remove and export are all switched off, and the list
				// stays empty.
				BtnEditar.Enabled = BtnQuitar.Enabled = MnuEditar.Enabled = MnuQuitar.Enabled = BtnExportar.Enabled = false;
				return;
			}

			BtnEditar.Enabled = BtnQuitar.Enabled = MnuEditar.Enabled = MnuQuitar.Enabled = BtnExportar.Enabled = true;

			for (i = 0; i < aliases.Count; i++) {
				alias = aliases[i];

				item = new ListViewItem(new string[] { alias.Command, alias.Action});
				item.Tag = alias.Command;
				// The items were recreated, so the one selected before is found again by its command.
				if (ItSelected != null && ItSelected.Text == alias.Command)
					ItSelected = item;

				LstAliases.Items.Add(item);
			}
			if (LstAliases.Items.Count > 0) {
				LstAliases.Sort();
				// If no new row matched, ItSelected is still the old, removed item, so IndexOf
				// gives -1 and the first row is chosen.
				if (ItSelected != null && LstAliases.Items.IndexOf(ItSelected) != -1) {
					ItSelected.Focused = ItSelected.Selected = true;
				} else {
					LstAliases.Items[0].Selected = true;
					LstAliases.Items[0].Focused = true;
				}
			}

			// The owning client window gets the same collection that was just read.
			if (!(this.Owner == null) && this.Owner is FrmCliente) {
				((FrmCliente)this.Owner).Aliases = aliases;
			}
		}
		private void RefillList()
		{
			RefillList(null);
		}
		/// <summary>
		/// Builds two context menus. The import button's menu offers "from file" and a submenu with
		/// every other character, each tagged with its ID for mn_Click. The list's menu offers add,
		/// remove (shortcut Del) and edit.
		/// </summary>
		private void FrmAliases_Load(object sender, EventArgs e)
		{
			MenuItem MI_Add_Alias = new MenuItem("&Agregar nuevo alias");
			ContextMenu CM_Aliases = new ContextMenu();
			ContextMenu CM_Add_Aliases;
			MenuItem MI_Add_fichero = new MenuItem("Desde &fichero...");
			MenuItem MI_Add_personaje = new MenuItem("Desde otro & personaje");
			ColumnHeader h;
			CCharacterCollection chars = CRegistro.GetCharacters();

			MI_Add_Alias.Click += new EventHandler(MnuAgregar_Click);

			MnuQuitar = new MenuItem("&Quitar");
			MnuQuitar.Shortcut = Shortcut.Del;
			MnuQuitar.Click += new EventHandler(MnuQuitar_Click);

			MnuEditar = new MenuItem("&Editar");
			MnuEditar.Click += new EventHandler(MnuEditar_Click);

			CM_Add_Aliases = new ContextMenu(new MenuItem[] {MI_Add_Alias, MnuQuitar, MnuEditar});

			MI_Add_fichero.Click += new EventHandler(MnuBtnImportarFichero_Click);

			CM_Aliases.MenuItems.Add(MI_Add_fichero);
			CM_Aliases.MenuItems.Add(MI_Add_personaje);
			foreach (CCharacter ch in chars) {
				MenuItem MI;

				// The current character is left out, so it cannot import its own aliases.
				if (ch.ID == _current_character.ID) continue;

				MI = new MenuItem(ch.Name + " (" + CRegistro.GetMudName(ch.Mud) + ")");
				MI.Tag = ch.ID;
				MI.Click += new EventHandler(mn_Click);

				MI_Add_personaje.MenuItems.Add(MI);
			}
			// The placeholder item has no Click handler, so choosing it does nothing.
			if (MI_Add_personaje.MenuItems.Count == 0) {
				MenuItem mnu = new MenuItem("No hay más personajes");
				MI_Add_personaje.MenuItems.Add(mnu);
			}

			this.BtnImportar.ContextMenu = CM_Aliases;
			this.LstAliases.ContextMenu = CM_Add_Aliases;

			h = new ColumnHeader();
			h.Text = "Comando";
			LstAliases.Columns.Add(h);

			h = new ColumnHeader();
			h.Text = "Acción";
			LstAliases.Columns.Add(h);

			LvCSorter = new ListViewColumnSorter("characters\\" + _current_character.ID, "AliasOrder");
			LstAliases.ListViewItemSorter = LvCSorter;

			RefillList();
		}
		private void MnuEditar_Click(object sender, EventArgs e)
		{
			BtnEditar_Click(sender, e);
		}
		private void MnuQuitar_Click(object sender, EventArgs e)
		{
			BtnQuitar_Click(sender, e);
		}
		private void MnuAgregar_Click(object sender, EventArgs e)
		{
			BtnAgregar_Click(sender, e);
		}
		private void BtnCerrar_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Shows the owner again, gives an owning FrmCliente a fresh read of the stored aliases,
		/// then disposes the form if it is not already disposed.
		/// </summary>
		private void FrmAliases_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (!(this.Owner == null)) {
				this.Owner.Show();
			}
			if (this.Owner is FrmCliente) {
				((FrmCliente)this.Owner).Aliases = CRegistro.GetAliases(_current_character.ID);
			}

			if (!IsDisposed && !Disposing)
				this.Dispose(true);
			System.GC.Collect();
		}
		/// <summary>
		/// Reloads only when the add dialog returns OK, keeping the current selection.
		/// </summary>
		private void BtnAgregar_Click(object sender, EventArgs e)
		{
			FrmAddEditAlias Frm = new FrmAddEditAlias(_current_character);
			ListViewItem item;

			Frm.ShowDialog();
			if (Frm.DialogResult == DialogResult.OK) {
				item = LstAliases.SelectedItems.Count > 0 ? LstAliases.SelectedItems[0] : null;
				RefillList(item);
			}
		}
		/// <summary>
		/// Removes by the selected row's command text after a Yes answer. If removal fails, an
		/// error is shown and the list is left as it was.
		/// </summary>
		private void BtnQuitar_Click(object sender, EventArgs e)
		{
			if (LstAliases.SelectedItems.Count == 0)
				return;

			ListViewItem item = LstAliases.SelectedItems[0];

			if (MessageBox.Show("¿Estás seguro de que deseas eliminar este alias?", "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) {
				if (!CRegistro.RemoveAlias(item.Text, _current_character.ID)) {
					MessageBox.Show("No se pudo eliminar el alias.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				RefillList();
			}
		}
		/// <summary>
		/// Reads the alias again from CRegistro by command and does nothing if it is gone. After
		/// OK, the old item is passed on, so a row with the same command is reselected. If the
		/// command was renamed there is no match, and the first row is selected.
		/// </summary>
		private void BtnEditar_Click(object sender, EventArgs e)
		{
			ListViewItem item;
			CAlias alias;
			
			if (LstAliases.SelectedItems.Count == 0)
				return;

			item = LstAliases.SelectedItems[0];
			alias = CRegistro.GetAlias(_current_character.ID, item.Text);
			if (alias == null) return;

			FrmAddEditAlias Frm = new FrmAddEditAlias(_current_character, alias);
			if (Frm.ShowDialog() == DialogResult.OK) {
				RefillList(item);
			}
		}
		/// <summary>
		/// Writes the stored collection, not the visible rows, to the chosen file; any exception is
		/// shown as a message.
		/// </summary>
		private void BtnExportar_Click(object sender, EventArgs e)
		{
			string filename;

			if (CXmlOperations.ExportDialog("Exportar alias", out filename) != DialogResult.OK)
				return;

			try {
				CAliasCollection aliases = CRegistro.GetAliases(_current_character.ID);
				aliases.ExportToXml(filename);
			} catch (Exception ex) {
				MessageBox.Show("Error al exportar los alias: " + ex.Message, "¡Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		/// <summary>
		/// Only Cancel stops here. The file is merged into the existing collection, or into a new
		/// one if none is stored, and the whole collection is saved. An invalid-alias error returns
		/// without refreshing; other errors are shown and the list is still refreshed.
		/// </summary>
		private void MnuBtnImportarFichero_Click(object sender, EventArgs e)
		{
			string filename;

			if (CXmlOperations.ImportDialog("Importar fichero de alias", out filename) == DialogResult.Cancel)
				return;

			try {
				CAliasCollection readed_aliases = CRegistro.GetAliases(_current_character.ID) ?? new CAliasCollection();
				readed_aliases.ImportFromXml(filename);
				if (!CRegistro.SetAliases(readed_aliases, _current_character.ID)) {
					MessageBox.Show("Error al guardar los nuevos alias.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
			} catch (XmlInvalidAliasException ex) {
				MessageBox.Show("Error el el fichero de alias: " + ex.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			} catch (Exception ex) {
				MessageBox.Show("Error: " + ex.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			RefillList((LstAliases.SelectedItems.Count > 0) ? LstAliases.SelectedItems[0] : null);
		}
		/// <summary>
		/// The menu item's Tag holds the source character's ID. For each of its aliases, a command
		/// that is already present needs a Yes to be overwritten. The count covers only added or
		/// overwritten aliases: with 3 source aliases, one conflict and a No, it reports 2.
		/// </summary>
		private void mn_Click(object sender, EventArgs e)
		{
			CCharacter character = CRegistro.GetCharacter((string)((MenuItem)sender).Tag);
			CAliasCollection aliases;
			if (character == null) return;

			aliases = CRegistro.GetAliases(character.ID);

			if (aliases == null || aliases.Count == 0) {
				MessageBox.Show(character.Name + " no tiene alias.", "Omnimud", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			CAliasCollection original_aliases = CRegistro.GetAliases(_current_character.ID) ?? new CAliasCollection();
			CAlias alias;
			object old_action;
			int added = 0;
			int i;

			for (i = 0; i < aliases.Count; i++) {
				alias = aliases[i];
				// The object-keyed indexer returns the existing action or null. To replace the
				// value, the collection is cast to SortedList and assigned through its indexer.
				if ((old_action = original_aliases[(object)alias.Command]) != null) {
					if (MessageBox.Show("Ya existe un alias con el name " + alias.Command + ". Acción del alias actual: " + (string)old_action +
					". Acción del nuevo alias: " + alias.Action + ". ¿Deseas sobreescribirlo?", "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
						continue;
					((SortedList)original_aliases)[alias.Command] = alias.Action;
				} else {
					original_aliases.Add(alias.Command, alias.Action);
				}
				added++;
			}

			if (!CRegistro.SetAliases(original_aliases, _current_character.ID)) {
				MessageBox.Show("Imposible guardar los nuevos alias.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			// "s" is appended unless exactly one was added, so 0 and 2 are plural.
			MessageBox.Show(added.ToString() + " alias importado" + ((added != 1) ? "s" : ""), "Omnimud", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

			RefillList();
		}
		/// <summary>
		/// Location is relative to this form, so the menu opens at the button's top-left corner.
		/// </summary>
		private void BtnImportar_Click(object sender, EventArgs e)
		{
			BtnImportar.ContextMenu.Show(this, BtnImportar.Location);
		}
		/// <summary>
		/// The sorter is told which column was clicked before the list is sorted again.
		/// </summary>
		private void LstAliases_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			LvCSorter.ColumnClick(e.Column);

			LstAliases.Sort();
		}
		/// <summary>
		/// Disposes the designer container only when called with disposing true and when it is not
		/// null.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// BtnCerrar is also the form's CancelButton, so Escape closes the form through it.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAliases));
			this.LblAlias = new Label();
			this.BtnAgregar = new Button();
			this.BtnQuitar = new Button();
			this.BtnEditar = new Button();
			this.BtnCerrar = new Button();
			this.LstAliases = new ListView();
			this.BtnExportar = new Button();
			this.BtnImportar = new Button();
			this.SuspendLayout();

			this.LblAlias.AccessibleDescription = "Alias:";
			this.LblAlias.AutoSize = true;
			this.LblAlias.BackColor = Color.Transparent;
			this.LblAlias.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LblAlias.ForeColor = Color.White;
			this.LblAlias.Location = new Point(15, 24);
			this.LblAlias.Name = "LblAlias";
			this.LblAlias.Size = new Size(42, 15);
			this.LblAlias.TabIndex = 0;
			this.LblAlias.Text = "&Alias:";

			this.BtnAgregar.AccessibleDescription = "Agregar";
			this.BtnAgregar.AutoSize = true;
			this.BtnAgregar.Location = new Point(71, 139);
			this.BtnAgregar.Name = "BtnAgregar";
			this.BtnAgregar.Size = new Size(115, 23);
			this.BtnAgregar.TabIndex = 2;
			this.BtnAgregar.Text = "A&gregar";
			this.BtnAgregar.UseVisualStyleBackColor = true;
			this.BtnAgregar.Click += new EventHandler(this.BtnAgregar_Click);

			this.BtnQuitar.AccessibleDescription = "Quitar";
			this.BtnQuitar.AutoSize = true;
			this.BtnQuitar.Location = new Point(356, 177);
			this.BtnQuitar.Name = "BtnQuitar";
			this.BtnQuitar.Size = new Size(115, 23);
			this.BtnQuitar.TabIndex = 3;
			this.BtnQuitar.Text = "&Quitar";
			this.BtnQuitar.UseVisualStyleBackColor = true;
			this.BtnQuitar.Click += new EventHandler(this.BtnQuitar_Click);

			this.BtnEditar.AccessibleDescription = "Editar";
			this.BtnEditar.AutoSize = true;
			this.BtnEditar.Location = new Point(71, 177);
			this.BtnEditar.Name = "BtnEditar";
			this.BtnEditar.Size = new Size(115, 23);
			this.BtnEditar.TabIndex = 4;
			this.BtnEditar.Text = "&Editar";
			this.BtnEditar.UseVisualStyleBackColor = true;
			this.BtnEditar.Click += new EventHandler(this.BtnEditar_Click);

			this.BtnCerrar.AccessibleDescription = "Cerrar";
			this.BtnCerrar.AutoSize = true;
			this.BtnCerrar.DialogResult = DialogResult.Cancel;
			this.BtnCerrar.Location = new Point(356, 139);
			this.BtnCerrar.Name = "BtnCerrar";
			this.BtnCerrar.Size = new Size(115, 23);
			this.BtnCerrar.TabIndex = 7;
			this.BtnCerrar.Text = "&Cerrar";
			this.BtnCerrar.UseVisualStyleBackColor = true;
			this.BtnCerrar.Click += new EventHandler(this.BtnCerrar_Click);

			this.LstAliases.AccessibleDescription = "Alias:";
			this.LstAliases.CheckBoxes = true;
			this.LstAliases.Location = new Point(71, 24);
			this.LstAliases.MaximumSize = new Size(400, 100);
			this.LstAliases.MultiSelect = false;
			this.LstAliases.Name = "LstAliases";
			this.LstAliases.ShowGroups = false;
			this.LstAliases.Size = new Size(400, 100);
			this.LstAliases.TabIndex = 1;
			this.LstAliases.UseCompatibleStateImageBehavior = false;
			this.LstAliases.View = View.Details;
			this.LstAliases.ColumnClick += new ColumnClickEventHandler(this.LstAliases_ColumnClick);

			this.BtnExportar.AccessibleDescription = "Exportar...";
			this.BtnExportar.AccessibleName = "Exportar...";
			this.BtnExportar.AutoSize = true;
			this.BtnExportar.Location = new Point(216, 139);
			this.BtnExportar.Name = "BtnExportar";
			this.BtnExportar.Size = new Size(115, 23);
			this.BtnExportar.TabIndex = 5;
			this.BtnExportar.Text = "E&xportar...";
			this.BtnExportar.UseVisualStyleBackColor = true;
			this.BtnExportar.Click += new EventHandler(this.BtnExportar_Click);

			this.BtnImportar.AccessibleDescription = "Importar";
			this.BtnImportar.AccessibleName = "Importar";
			this.BtnImportar.AutoSize = true;
			this.BtnImportar.Location = new Point(216, 177);
			this.BtnImportar.Name = "BtnImportar";
			this.BtnImportar.Size = new Size(115, 23);
			this.BtnImportar.TabIndex = 6;
			this.BtnImportar.Text = "Im&portar...";
			this.BtnImportar.UseVisualStyleBackColor = true;
			this.BtnImportar.Click += new EventHandler(this.BtnImportar_Click);

			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = Resources.fondograde2;
			this.CancelButton = this.BtnCerrar;
			this.ClientSize = new Size(492, 214);
			this.Controls.Add(this.BtnImportar);
			this.Controls.Add(this.BtnExportar);
			this.Controls.Add(this.LstAliases);
			this.Controls.Add(this.BtnCerrar);
			this.Controls.Add(this.BtnEditar);
			this.Controls.Add(this.BtnQuitar);
			this.Controls.Add(this.BtnAgregar);
			this.Controls.Add(this.LblAlias);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmAliases";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Alias";
			this.Load += new EventHandler(this.FrmAliases_Load);
			this.FormClosed += new FormClosedEventHandler(this.FrmAliases_FormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
