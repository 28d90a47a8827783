/*
 * Shows the logged-in character's paths in a sorted list and lets the user add, edit, remove,
 * export them to XML, or import them from a file or from another stored character. All reads and
 * writes go through CRegistro, keyed by the character's ID, and changes end with FillList
 * rebuilding the list from storage. Add and Edit open FrmAddEditPath owned by this form and hide
 * it. On close the owner is shown again and, if it is a FrmCliente, gets the reloaded paths. The
 * list menu items are created in the Load handler, so FillList and
 * ChangeInteractiveControlsListState must not run before Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace omnimud
{
	public class FrmPaths : System.Windows.Forms.Form
	{
		// Miembros
		private omnimud.CCharacter _character;
		/// <summary>
		/// Direction collection received from the caller; it is not read here, only passed to each
		/// FrmAddEditPath this form opens.
		/// </summary>
		private omnimud.CPathDictionaryCollection _ptd_col;
		/// <summary>
		/// Created in FrmPaths_Load and kept as fields so their Enabled state can follow the
		/// buttons; null until Load runs.
		/// </summary>
		private System.Windows.Forms.MenuItem MnuAccionesLstQuitar;
		private System.Windows.Forms.MenuItem MnuAccionesLstEditar;

		#region Código generado por el Diseñador de Windows Forms
		/// <summary>
		/// Variable del diseñador requerida.
		/// </summary>
		private System.ComponentModel.IContainer components;

		// Controles
		private System.Windows.Forms.Label LblPaths;
		private System.Windows.Forms.ListBox LstPaths;
		private System.Windows.Forms.Button BtnAgregar;
		private System.Windows.Forms.Button BtnQuitar;
		private System.Windows.Forms.Button BtnEditar;
		private System.Windows.Forms.Button BtnCerrar;
		private System.Windows.Forms.Button BtnExportar;
		private System.Windows.Forms.Button BtnImportar;

		/// <summary>
		/// Enables or disables, as a group, the controls that need paths in the list. Add and
		/// Import are left alone because they also work on an empty list.
		/// </summary>
		private void ChangeInteractiveControlsListState(bool state)
		{
			this.MnuAccionesLstQuitar.Enabled = this.MnuAccionesLstEditar.Enabled =
			this.BtnQuitar.Enabled = this.BtnEditar.Enabled =
			this.BtnExportar.Enabled = state;
		}

		/// <summary>
		/// Limpiar los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Método necesario para admitir el Diseñador.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmPaths));
			this.LblPaths = new System.Windows.Forms.Label();
			this.LstPaths = new System.Windows.Forms.ListBox();
			this.BtnAgregar = new System.Windows.Forms.Button();
			this.BtnQuitar = new System.Windows.Forms.Button();
			this.BtnEditar = new System.Windows.Forms.Button();
			this.BtnCerrar = new System.Windows.Forms.Button();
			this.BtnExportar = new System.Windows.Forms.Button();
			this.BtnImportar = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LblPaths
			// 
			this.LblPaths.AccessibleDescription = "Paths";
			this.LblPaths.AutoSize = true;
			this.LblPaths.BackColor = System.Drawing.Color.Transparent;
			this.LblPaths.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.LblPaths.ForeColor = System.Drawing.Color.White;
			this.LblPaths.Location = new System.Drawing.Point(8, 16);
			this.LblPaths.Name = "LblPaths";
			this.LblPaths.Size = new System.Drawing.Size(43, 15);
			this.LblPaths.TabIndex = 0;
			this.LblPaths.Text = "&Paths";
			// 
			// LstPaths
			// 
			this.LstPaths.AccessibleDescription = "Paths";
			this.LstPaths.FormattingEnabled = true;
			this.LstPaths.Location = new System.Drawing.Point(93, 15);
			this.LstPaths.Name = "LstPaths";
			this.LstPaths.Size = new System.Drawing.Size(387, 134);
			this.LstPaths.Sorted = true;
			this.LstPaths.TabIndex = 1;
			// 
			// BtnAgregar
			// 
			this.BtnAgregar.AccessibleDescription = "Agregar";
			this.BtnAgregar.AutoSize = true;
			this.BtnAgregar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnAgregar.Location = new System.Drawing.Point(93, 166);
			this.BtnAgregar.Name = "BtnAgregar";
			this.BtnAgregar.Size = new System.Drawing.Size(123, 23);
			this.BtnAgregar.TabIndex = 2;
			this.BtnAgregar.Text = "&Agregar";
			this.BtnAgregar.UseVisualStyleBackColor = true;
			this.BtnAgregar.Click += new System.EventHandler(this.BtnAgregar_Click);
			// 
			// BtnQuitar
			// 
			this.BtnQuitar.AccessibleDescription = "Quitar";
			this.BtnQuitar.AutoSize = true;
			this.BtnQuitar.Location = new System.Drawing.Point(357, 166);
			this.BtnQuitar.Name = "BtnQuitar";
			this.BtnQuitar.Size = new System.Drawing.Size(123, 23);
			this.BtnQuitar.TabIndex = 3;
			this.BtnQuitar.Text = "&Quitar";
			this.BtnQuitar.UseVisualStyleBackColor = true;
			this.BtnQuitar.Click += new System.EventHandler(this.BtnQuitar_Click);
			// 
			// BtnEditar
			// 
			this.BtnEditar.AccessibleDescription = "Editar";
			this.BtnEditar.AutoSize = true;
			this.BtnEditar.Location = new System.Drawing.Point(225, 166);
			this.BtnEditar.Name = "BtnEditar";
			this.BtnEditar.Size = new System.Drawing.Size(123, 23);
			this.BtnEditar.TabIndex = 4;
			this.BtnEditar.Text = "&Editar";
			this.BtnEditar.UseVisualStyleBackColor = true;
			this.BtnEditar.Click += new System.EventHandler(this.BtnEditar_Click);
			// 
			// BtnCerrar
			// 
			this.BtnCerrar.AccessibleDescription = "Cerrar";
			this.BtnCerrar.AutoSize = true;
			this.BtnCerrar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnCerrar.Location = new System.Drawing.Point(357, 213);
			this.BtnCerrar.Name = "BtnCerrar";
			this.BtnCerrar.Size = new System.Drawing.Size(123, 23);
			this.BtnCerrar.TabIndex = 7;
			this.BtnCerrar.Text = "&Cerrar";
			this.BtnCerrar.UseVisualStyleBackColor = true;
			this.BtnCerrar.Click += new System.EventHandler(this.BtnCerrar_Click);
			// 
			// BtnExportar
			// 
			this.BtnExportar.AccessibleDescription = "Exportar...";
			this.BtnExportar.AccessibleName = "Exportar...";
			this.BtnExportar.AutoSize = true;
			this.BtnExportar.Location = new System.Drawing.Point(93, 213);
			this.BtnExportar.Name = "BtnExportar";
			this.BtnExportar.Size = new System.Drawing.Size(123, 23);
			this.BtnExportar.TabIndex = 5;
			this.BtnExportar.Text = "&Exportar...";
			this.BtnExportar.UseVisualStyleBackColor = true;
			this.BtnExportar.Click += new System.EventHandler(this.BtnExportar_Click);
			// 
			// BtnImportar
			// 
			this.BtnImportar.AccessibleDescription = "Importar";
			this.BtnImportar.AccessibleName = "Importar";
			this.BtnImportar.AutoSize = true;
			this.BtnImportar.Location = new System.Drawing.Point(225, 213);
			this.BtnImportar.Name = "BtnImportar";
			this.BtnImportar.Size = new System.Drawing.Size(123, 23);
			this.BtnImportar.TabIndex = 6;
			this.BtnImportar.Text = "&Importar";
			this.BtnImportar.UseVisualStyleBackColor = true;
			this.BtnImportar.Click += new System.EventHandler(this.BtnImportar_Click);
			// 
			// FrmPaths
			// 
			this.AccessibleDescription = "Paths";
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
			this.CancelButton = this.BtnCerrar;
			this.ClientSize = new System.Drawing.Size(492, 248);
			this.Controls.Add(this.BtnImportar);
			this.Controls.Add(this.BtnExportar);
			this.Controls.Add(this.BtnCerrar);
			this.Controls.Add(this.BtnEditar);
			this.Controls.Add(this.BtnQuitar);
			this.Controls.Add(this.BtnAgregar);
			this.Controls.Add(this.LstPaths);
			this.Controls.Add(this.LblPaths);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FrmPaths";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Paths";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPaths_FormClosed);
			this.Load += new System.EventHandler(this.FrmPaths_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		// Constructor
		public FrmPaths(CCharacter character, CPathDictionaryCollection PtdCol)
		{
			this.InitializeComponent();
			
			// Establecemos los datos del personaje
			this._character = character;
			this._ptd_col = PtdCol;
		}
		
		private void FrmPaths_Load(object sender, EventArgs e)
		{
			// Creamos los menús
			ContextMenu mnulst;
			ContextMenu mnubtn;

			MenuItem mnubtn_fichero = new MenuItem("Desde &fichero...");
			// Filled below with one entry per other stored character, with its ID in Tag for
			// mn_Click; the current character is skipped, and if none remain a placeholder with no
			// click handler is added.
			MenuItem mnubtn_mnupath = new MenuItem("Desde otro &personaje");
			MenuItem mnulst_agregar = new MenuItem("&Agregar path");

			CCharacterCollection col_characters = CRegistro.GetCharacters();

			// Creamos los menús
			this.MnuAccionesLstEditar = new MenuItem("&Editar");
			this.MnuAccionesLstQuitar = new MenuItem("&Quitar");

			// Asociamos los eventos
			mnulst_agregar.Click += new EventHandler(this.MnuAccionesLstAgregar_Click);
			this.MnuAccionesLstEditar.Click += new EventHandler(this.MnuAccionesLstEditar_Click);
			// Makes Del on the list act like Remove.
			this.MnuAccionesLstQuitar.Shortcut = Shortcut.Del;
			this.MnuAccionesLstQuitar.Click += new EventHandler(this.MnuAccionesLstQuitar_Click);

			// Creamos el menú
			mnulst = new ContextMenu(new MenuItem[] { mnulst_agregar, this.MnuAccionesLstEditar, this.MnuAccionesLstQuitar			});
			mnulst.Popup += new EventHandler(this.MnuAccionesLst_Popup);

			// Asociamos los eventos
			mnubtn_fichero.Click += new EventHandler(this.MnuBtnImportarFichero_Click);

			// Creamos el menú
			mnubtn = new ContextMenu(new MenuItem[] { mnubtn_fichero, mnubtn_mnupath });

			// Recorremos los diferentes personajes 
			foreach (CCharacter chr in col_characters)
			{
				// Si es el personaje en cuestión no procesamos
				if (this._character != null && chr.ID == this._character.ID)
					continue;

				// Creamos el path
				MenuItem mn = new MenuItem(chr.Name + " (" + CRegistro.GetMudName(chr.Mud) + ")");
				// Añadimos el asociado
				mn.Tag = chr.ID;
				// Asociamos el evento
				mn.Click += new EventHandler(this.mn_Click);
				// Añadimos el path
				mnubtn_mnupath.MenuItems.Add(mn);
			}

			// Si el menú está vacío
			if (mnubtn_mnupath.MenuItems.Count == 0)
				mnubtn_mnupath.MenuItems.Add(new MenuItem("No hay más personajes"));

			// Añadimos los menús
			this.BtnImportar.ContextMenu = mnubtn;
			this.LstPaths.ContextMenu = mnulst;
			
			// Without a character there is no ID to query, so every editing and import control is
			// disabled, and FillList is skipped because it dereferences _character.
			if (this._character == null)
			{
				MessageBox.Show("No se puede acceder a los paths si no has iniciado sesión con un personaje.\n",
					"¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				ChangeInteractiveControlsListState(false);
				this.BtnAgregar.Enabled = this.BtnImportar.Enabled = this.LstPaths.Enabled = false;
				return;
			}

			// Listamos los paths
			this.FillList();
		}

		/// <summary>
		/// Rebuilds the list from storage and tries to keep the selection position: the saved index
		/// if it still fits, else the one before it, else nothing; with no previous selection the
		/// first item is chosen. A null or empty result leaves the list empty and the controls
		/// disabled.
		/// </summary>
		public void FillList()
		{
			// Obtenemos los paths
			CPathCollection col_paths = CRegistro.GetPaths(this._character.ID);
			// Almacenamos el elemento seleccionado
			int selIndex = this.LstPaths.SelectedIndex;

			// Limpiamos la lista
			this.LstPaths.Items.Clear();

			// Si se han obtenido registros
			if (col_paths != null && col_paths.Count > 0)
			{
				// Cargamos los nombres
				foreach (CPath path in col_paths)
					this.LstPaths.Items.Add(path.Name);

				// Establecemos el elemento
				if (selIndex > -1)
				{
					// Example: index 4 of 5 was selected and storage now holds 4. The test 4 < 4
					// fails, selIndex is decremented inside the condition to 3, and item 3 is
					// selected.
					if (
						(this.LstPaths.Items.Count > selIndex) ||
						((selIndex > 0) && ((selIndex -= 1) < this.LstPaths.Items.Count))
						)
						this.LstPaths.SelectedIndex = selIndex;
				}
				else
					this.LstPaths.SelectedIndex = 0;

				// Habilitamos los controles
				this.ChangeInteractiveControlsListState(true);
			}
			else
			{
				// Deshabilitamos los controles
				this.ChangeInteractiveControlsListState(false);
			}
		}

		private void BtnCerrar_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Runs however the form is closed: re-shows the hidden owner, refreshes a FrmCliente
		/// owner's paths, then disposes this form.
		/// </summary>
		private void FrmPaths_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Restauramos el formulario padre
			if (this.Owner != null)
				this.Owner.Show();

			// Actualizamos los paths
			if (this.Owner is FrmCliente && this._character != null)
				(this.Owner as FrmCliente).Paths = CRegistro.GetPaths(this._character.ID);

			// Lo liberamos
			if (!this.IsDisposed && !this.Disposing)
				this.Dispose(true);

			GC.Collect();
			}

		/// <summary>
		/// Deletes from storage before touching the list, so a failed delete leaves both unchanged.
		/// Selection then follows the FillList rule; removing the only item leaves count 0 and
		/// selIndex 0, so nothing is selected. Control state is recomputed even if the user answers
		/// No.
		/// </summary>
		private void BtnQuitar_Click(object sender, EventArgs e)
		{
			// Si no hay items seleccionados
			if (this.LstPaths.SelectedIndex == -1)
				return;
			
			// Pedimos confirmación
			if (MessageBox.Show("¿Estás seguro de que deseas borrar el path " + this.LstPaths.SelectedItem.ToString() + "?",
				"Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
			{
				// Borramos el path
				 if (!CRegistro.RemovePath(this._character.ID, this.LstPaths.Text))
				{
					MessageBox.Show("No se pudo borrar el path seleccionado.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}

				// Guardamos el índice seleccionado
				int selIndex = this.LstPaths.SelectedIndex;

				// Quitamos el path de la lista
				this.LstPaths.Items.Remove(this.LstPaths.SelectedItem);

				// Pasamos el foco
				this.LstPaths.Focus();
				
				// Establecemos el elemento
				if (selIndex > -1)
				{
					if (
						(this.LstPaths.Items.Count > selIndex) ||
						((selIndex > 0) && ((selIndex -= 1) < this.LstPaths.Items.Count))
						)
						this.LstPaths.SelectedIndex = selIndex;
				}
				else
					this.LstPaths.SelectedIndex = 0;
			}

			// Si está vacío, deshabilitamos los controles
			if (this.LstPaths.Items.Count == 0)
				this.ChangeInteractiveControlsListState(false);
			else
				ChangeInteractiveControlsListState(true);

		}

		/// <summary>
		/// Opens the dialog without waiting for it, with this form as Owner, and hides this form.
		/// </summary>
		private void BtnAgregar_Click(object sender, EventArgs e)
		{
			// Mostramos el formulario
			new FrmAddEditPath(this._character, _ptd_col) { Owner = this }.Show();
			this.Hide();
		}

		private void BtnEditar_Click(object sender, EventArgs e)
		{
			// Si no hay items en el control, salimos
			if (this.LstPaths.Items.Count == 0 || this.LstPaths.SelectedIndex == -1)
				return;

			// Reloaded from storage by its displayed name; if it no longer exists the edit is
			// skipped silently.
			CPath path = CRegistro.GetPath(this._character.ID, this.LstPaths.SelectedItem.ToString());

			if (path == null)
				return;

			new FrmAddEditPath(this._character, path, this._ptd_col) { Owner = this }.Show();

			this.Hide();
		}

		/// <summary>
		/// The menu handlers reuse the button handlers so both entry points apply the same checks.
		/// </summary>
		private void MnuAccionesLstEditar_Click(object sender, EventArgs e)
		{
			this.BtnEditar_Click(sender, e);
		}

		private void MnuAccionesLstAgregar_Click(object sender, EventArgs e)
		{
			this.BtnAgregar_Click(sender, e);
		}

		private void MnuAccionesLstQuitar_Click(object sender, EventArgs e)
		{
			this.BtnQuitar_Click(sender, e);
		}

		/// <summary>
		/// Recomputes the group from the current selection, so Edit and Remove are disabled when
		/// the list has items but none is selected.
		/// </summary>
		private void MnuAccionesLst_Popup(object sender, EventArgs e)
		{
			// Si no hay elementos en la lista, o el índice seleccionado es inválido
			if (this.LstPaths.SelectedIndex == -1 || this.LstPaths.Items.Count == 0 )
				this.MnuAccionesLstEditar.Enabled = this.MnuAccionesLstQuitar.Enabled =
				this.BtnQuitar.Enabled = this.BtnEditar.Enabled = this.BtnExportar.Enabled = false;
			else
				this.MnuAccionesLstEditar.Enabled = this.MnuAccionesLstQuitar.Enabled =
				this.BtnQuitar.Enabled = this.BtnEditar.Enabled = this.BtnExportar.Enabled = true;
		}

		private void BtnExportar_Click(object sender, EventArgs e)
		{
			// Pedimos el fichero donde se va a exportar
			string fileName;
			// ExportDialog reports cancel as DialogResult.No; ImportDialog below uses
			// DialogResult.Cancel.
			if (CXmlOperations.ExportDialog("Exportar paths", out fileName) == DialogResult.No)
				return;

			try
			{
				// Exportamos los paths
				CRegistro.GetPaths ( this._character.ID ).ExportToXml( fileName );
			}
			catch ( XmlInvalidOxfFileException ex )
			{
				MessageBox.Show("Error al exportar los paths: " + ex.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void MnuBtnImportarFichero_Click(object sender, EventArgs e)
		{
			// Pedimos el fichero a importar
			string fileName;
			CPathCollection paths;
			if (CXmlOperations.ImportDialog("Importar paths", out fileName) == DialogResult.Cancel)
				return;

			try
			{
				// Obtenemos los paths actuales
				paths = CRegistro.GetPaths ( this._character.ID );
				// Si no hay paths creamos los contenedores
				if (paths == null)
					paths = new CPathCollection ();
				// File entries are merged into the existing collection, or into a new empty one,
				// and the result is saved with SetPaths.
				paths.ImportFromXml( fileName );

				// Guardamos los paths
				if (!CRegistro.SetPaths( paths, this._character.ID))
				{
					MessageBox.Show("Error al guardar los paths importados.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}

				// Listamos los paths
				this.FillList();
			}
			catch ( XmlInvalidPathException ex )
			{
				MessageBox.Show("Error al importar los paths: " + ex.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch ( Exception ex )
			{
				MessageBox.Show("Error al importar los alias: " + ex.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Copies the paths of the character whose ID is in the clicked item's Tag. On a name clash
		/// the user chooses: overwrite replaces only the existing entry's Path, refusal skips it.
		/// add counts additions and overwrites, so 3 source paths with one refused clash report 2.
		/// Everything is saved once at the end.
		/// </summary>
		private void mn_Click(object sender, EventArgs e)
		{
			string character_id = (string)((MenuItem)sender).Tag;

			CCharacter character = CRegistro.GetCharacter ( character_id );
			CPathCollection col_paths, col_local;
			CPath path;

			// Contador de paths añadidos
			int add = 0;

			// Si no existe
			if ( character == null )
				return;

			// Obtenemos los paths
			col_paths = CRegistro.GetPaths ( character.ID );

			// Si no tiene ningún path
			if ( col_paths == null ||  col_paths.Count == 0 )
			{
				MessageBox.Show (character.Name + " (" + CRegistro.GetMudName(character.Mud) + "), no tiene paths asociados.", "Omnimud", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Obtenemos los paths propios
			col_local = CRegistro.GetPaths ( this._character.ID );
			// Si no existen, los creamos
			if ( col_local == null )
				col_local = new CPathCollection ();

			// Recorremos los paths
			foreach ( CPath item in col_paths )
			{
				// Si ya existe un path con el mismo nombre
				if ( ( path = col_local [ item.Name ] ) != null )
				{
					// Confirmación sobreescritura
					if ( MessageBox.Show("Ya existe un path llamado " + path.Name + ". ¿Deseas sobreescribirlo?",
						"Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No )
						continue;

					// Sobreescribimos el path
					path.Path = item.Path;
				}
				else
					// Añadimos el path
					col_local.Add ( item );

				// Incrementamos el contador
				add ++;
			}

			// Guardamos los paths
			if ( !CRegistro.SetPaths ( col_local, this._character.ID ) )
			{
				MessageBox.Show("Error al almacenar los nuevos paths",
					"¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			MessageBox.Show(add.ToString () + " path" +(add != 1 ? "s importados":" importado") +" satisfactoriamente.",
				"Omnimud", MessageBoxButtons.OK, MessageBoxIcon.Information);

			// Listamos los paths
			this.FillList();
		}

		/// <summary>
		/// Opens the import menu at the button's top-left corner, given in this form's client
		/// coordinates because the button is a direct child.
		/// </summary>
		private void BtnImportar_Click(object sender, EventArgs e)
		{
			// Mostramos el menú contextual
			this.BtnImportar.ContextMenu.Show ( this, this.BtnImportar.Location );
		}
	}
}
