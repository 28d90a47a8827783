/*
 * Lists the direction entries stored for one mud, each shown as full direction, one-character
 * abbreviation and opposite direction, and lets the user add, edit or remove them. The
 * abbreviation character serves as the key: it restores the selection after a refresh, picks the
 * entry to delete and indexes the collection for editing. Add and Edit open
 * FrmAddEditPathDictionary owned by this form and hide it. On close the owner, which must be a
 * FrmCliente, receives the reloaded collection and is shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;

namespace omnimud
{
	public class FrmPathsDictionary : System.Windows.Forms.Form
	{
		// Miembros
		private omnimud.CMud _mud;
		/// <summary>
		/// Created in FrmPathsDictionary_Load; null until then.
		/// </summary>
		private System.Windows.Forms.MenuItem MnuAccionesLstEditar;
		private System.Windows.Forms.MenuItem MnuAccionesLstQuitar;

		#region Código generado por el Diseñador de Windows Forms

		/// <summary>
		/// Toggles Edit and Remove, in both menu and button form, together.
		/// </summary>
		private void ChangeInteractiveControlListState(bool state)
		{
			this.MnuAccionesLstEditar.Enabled = this.MnuAccionesLstQuitar.Enabled = 
				this.BtnEditar.Enabled = this.BtnQuitar.Enabled = state;
		}
		/// <summary>
		/// Variable del diseñador requerida.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label LblDirecciones;
		private System.Windows.Forms.ListView LstDirecciones;
		private System.Windows.Forms.ColumnHeader ClDireccion;
		private System.Windows.Forms.ColumnHeader ClAbr;
		private System.Windows.Forms.ColumnHeader ClContraria;
		private System.Windows.Forms.Button BtnAgregar;
		private System.Windows.Forms.Button BtnEditar;
		private System.Windows.Forms.Button BtnQuitar;
		private System.Windows.Forms.Button BtnCerrar;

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
			this.LblDirecciones = new System.Windows.Forms.Label();
			this.LstDirecciones = new System.Windows.Forms.ListView();
			this.ClDireccion = new System.Windows.Forms.ColumnHeader();
			this.ClAbr = new System.Windows.Forms.ColumnHeader();
			this.ClContraria = new System.Windows.Forms.ColumnHeader();
			this.BtnAgregar = new System.Windows.Forms.Button();
			this.BtnEditar = new System.Windows.Forms.Button();
			this.BtnQuitar = new System.Windows.Forms.Button();
			this.BtnCerrar = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LblDirecciones
			// 
			this.LblDirecciones.AccessibleDescription = "Direcciones:";
			this.LblDirecciones.AccessibleName = "Direcciones:";
			this.LblDirecciones.AutoSize = true;
			this.LblDirecciones.BackColor = System.Drawing.Color.Transparent;
			this.LblDirecciones.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.LblDirecciones.ForeColor = System.Drawing.Color.White;
			this.LblDirecciones.Location = new System.Drawing.Point(15, 15);
			this.LblDirecciones.Name = "LblDirecciones";
			this.LblDirecciones.Size = new System.Drawing.Size(87, 15);
			this.LblDirecciones.TabIndex = 0;
			this.LblDirecciones.Text = "&Direcciones:";
			// 
			// LstDirecciones
			// 
			this.LstDirecciones.AccessibleDescription = "Direcciones:";
			this.LstDirecciones.AccessibleName = "Direcciones:";
			this.LstDirecciones.CausesValidation = false;
			this.LstDirecciones.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.ClDireccion,
				this.ClAbr,
				this.ClContraria});
			this.LstDirecciones.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.LstDirecciones.Location = new System.Drawing.Point(121, 15);
			this.LstDirecciones.MultiSelect = false;
			this.LstDirecciones.Name = "LstDirecciones";
			this.LstDirecciones.Size = new System.Drawing.Size(465, 129);
			this.LstDirecciones.TabIndex = 1;
			this.LstDirecciones.UseCompatibleStateImageBehavior = false;
			this.LstDirecciones.View = System.Windows.Forms.View.Details;
			// 
			// ClDireccion
			// 
			this.ClDireccion.Text = "Dirección";
			this.ClDireccion.Width = 187;
			// 
			// ClAbr
			// 
			this.ClAbr.Text = "Abreviatura";
			this.ClAbr.Width = 72;
			// 
			// ClContraria
			// 
			this.ClContraria.Text = "Contraria";
			this.ClContraria.Width = 201;
			// 
			// BtnAgregar
			// 
			this.BtnAgregar.AccessibleDescription = "Agregar...";
			this.BtnAgregar.AccessibleName = "Agregar...";
			this.BtnAgregar.AutoSize = true;
			this.BtnAgregar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnAgregar.Location = new System.Drawing.Point(203, 169);
			this.BtnAgregar.Name = "BtnAgregar";
			this.BtnAgregar.Size = new System.Drawing.Size(75, 23);
			this.BtnAgregar.TabIndex = 2;
			this.BtnAgregar.Text = "&Agregar...";
			this.BtnAgregar.UseVisualStyleBackColor = true;
			this.BtnAgregar.Click += new System.EventHandler(this.BtnAgregar_Click);
			// 
			// BtnEditar
			// 
			this.BtnEditar.AccessibleDescription = "Editar...";
			this.BtnEditar.AccessibleName = "Editar...";
			this.BtnEditar.AutoSize = true;
			this.BtnEditar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnEditar.Location = new System.Drawing.Point(303, 169);
			this.BtnEditar.Name = "BtnEditar";
			this.BtnEditar.Size = new System.Drawing.Size(75, 23);
			this.BtnEditar.TabIndex = 3;
			this.BtnEditar.Text = "&Editar...";
			this.BtnEditar.UseVisualStyleBackColor = true;
			this.BtnEditar.Click += new System.EventHandler(this.BtnEditar_Click);
			// 
			// BtnQuitar
			// 
			this.BtnQuitar.AccessibleDescription = "Quitar";
			this.BtnQuitar.AccessibleName = "Quitar";
			this.BtnQuitar.AutoSize = true;
			this.BtnQuitar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnQuitar.Location = new System.Drawing.Point(409, 169);
			this.BtnQuitar.Name = "BtnQuitar";
			this.BtnQuitar.Size = new System.Drawing.Size(75, 23);
			this.BtnQuitar.TabIndex = 4;
			this.BtnQuitar.Text = "&Quitar";
			this.BtnQuitar.UseVisualStyleBackColor = true;
			this.BtnQuitar.Click += new System.EventHandler(this.BtnQuitar_Click);
			// 
			// BtnCerrar
			// 
			this.BtnCerrar.AccessibleDescription = "Cerrar";
			this.BtnCerrar.AccessibleName = "Cerrar";
			this.BtnCerrar.AutoSize = true;
			this.BtnCerrar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnCerrar.Location = new System.Drawing.Point(510, 169);
			this.BtnCerrar.Name = "BtnCerrar";
			this.BtnCerrar.Size = new System.Drawing.Size(75, 23);
			this.BtnCerrar.TabIndex = 5;
			this.BtnCerrar.Text = "&Cerrar";
			this.BtnCerrar.UseVisualStyleBackColor = true;
			this.BtnCerrar.Click += new System.EventHandler(this.BtnCerrar_Click);
			// 
			// FrmPathsDictionary
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
			this.CancelButton = this.BtnCerrar;
			this.ClientSize = new System.Drawing.Size(598, 214);
			this.Controls.Add(this.BtnCerrar);
			this.Controls.Add(this.BtnQuitar);
			this.Controls.Add(this.BtnEditar);
			this.Controls.Add(this.BtnAgregar);
			this.Controls.Add(this.LstDirecciones);
			this.Controls.Add(this.LblDirecciones);
			this.Name = "FrmPathsDictionary";
			this.Text = "FrmPathsDictionary";
			this.Load += new System.EventHandler(this.FrmPathsDictionary_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPathsDictionary_FormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		// Constructor
		public FrmPathsDictionary(CMud unmud)
		{
			//
			// Necesario para admitir el Diseñador de Windows Forms
			//
			this.InitializeComponent();

			// The mud must not be null, since its Name is read here and its ID by every lookup.
			this._mud = unmud;

			this.Text = "Direcciones de paths para " + this._mud.Name;
		}

		/// <summary>
		/// Rebuilds the list from CRegistro and reselects the row whose abbreviation matches the
		/// one selected before, falling back to the first row; the null character means nothing was
		/// selected. A null or empty collection leaves the list empty and returns before Items[0]
		/// is read.
		/// </summary>
		public void FillList ()
		{
			CPathDictionaryCollection col_pathd = CRegistro.GetPathsDictionary ( this._mud.ID );
			char sel_Char = '\0';

			if ( this.LstDirecciones.SelectedItems.Count > 0 )
				sel_Char = this.LstDirecciones.SelectedItems [ 0 ].SubItems [ 1 ].Text.ToCharArray () [ 0 ];

			// Limpiamos la lista
			this.LstDirecciones.Items.Clear ();

			// Si no hay registros
			if ( col_pathd == null || col_pathd.Count == 0 )
			{
				// Deshabilitamos los botones de editar y quitar
				this.ChangeInteractiveControlListState(false);
				return;
			}

			// Habilitamos los botones de editar y quitar
			this.ChangeInteractiveControlListState(true);

			ListViewItem lvi;

			// Añadimos las diferentes direcciones
			foreach ( CPathDictionary item in col_pathd )
			{
				// Creamos los items
				lvi = new ListViewItem ( new string [] { item.RealDir, item.AbbrDir.ToString (), item.OtherRealDir } );

				// Los añadimos a la lista
				this.LstDirecciones.Items.Add ( lvi );

				// Si es el que estaba seleccionado, lo seleccionamos
				if ( sel_Char != '\0' && item.AbbrDir == sel_Char )
					lvi.Selected = true;
			}

			// Si no lo ha seleccionado el listado, seleccionamos el primero
			if ( this.LstDirecciones.SelectedItems.Count == 0 )
				this.LstDirecciones.Items [ 0 ].Selected = true;
		}

		private void FrmPathsDictionary_Load(object sender, EventArgs e)
		{
			// Añadimos el menu popup
			ContextMenu mnu_lst = new ContextMenu ();

			MenuItem mn_agregar = new MenuItem ("&Agregar...");
			this.MnuAccionesLstEditar = new MenuItem("&Editar...");
			this.MnuAccionesLstQuitar = new MenuItem("&Quitar");

			mn_agregar.Click += new EventHandler(this.MnuAccionesLstAgregar_Click);
			this.MnuAccionesLstEditar.Click += new EventHandler(this.MnuAccionesLstEditar_Click);

			this.MnuAccionesLstQuitar.Click += new EventHandler(this.MnuAccionesLstQuitar_Click);
			this.MnuAccionesLstQuitar.Shortcut = Shortcut.Del;

			mnu_lst.MenuItems.Add ( mn_agregar );
			mnu_lst.MenuItems.Add ( this.MnuAccionesLstEditar );
			mnu_lst.MenuItems.Add ( this.MnuAccionesLstQuitar );
			
			this.LstDirecciones.ContextMenu = mnu_lst;

			// Runs only after the menu items above exist, since FillList toggles them.
			this.FillList ();
		}

		/// <summary>
		/// These handlers pass this form and empty arguments to the button handlers, which ignore
		/// both.
		/// </summary>
		private void MnuAccionesLstQuitar_Click(object sender, EventArgs e)
		{
			this.BtnQuitar_Click(this, new EventArgs ());
		}

		private void MnuAccionesLstEditar_Click(object sender, EventArgs e)
		{
			this.BtnEditar_Click(this, new EventArgs ());
		}

		private void MnuAccionesLstAgregar_Click(object sender, EventArgs e)
		{
			this.BtnAgregar_Click(this, new EventArgs ());
		}

		/// <summary>
		/// The owner is cast to FrmCliente without a check, so this form must be owned by one; it
		/// receives the reloaded dictionary before being shown, then this form is disposed.
		/// </summary>
		private void FrmPathsDictionary_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Restauramos el formulario padre
			if (this.Owner != null)
			{
				( ( FrmCliente ) this.Owner ).PtdCol = CRegistro.GetPathsDictionary ( this._mud.ID );

				this.Owner.Show();
			}

			// Lo liberamos
			if (!this.IsDisposed && !this.Disposing)
				this.Dispose(true);

			GC.Collect();
		}

		private void BtnCerrar_Click(object sender, EventArgs e)
		{
			this.Close ();
		}

		private void BtnQuitar_Click(object sender, EventArgs e)
		{
			// Si no hay ningún item seleccionado
			if ( this.LstDirecciones.SelectedItems.Count == 0 )
				return;

			// MultiSelect is off, so index 0 is the only selection.
			ListViewItem lvi = this.LstDirecciones.SelectedItems [ 0 ];

			// Confirmación
			if ( MessageBox.Show ("¿Segur oque deseas eliminar la dirección " + lvi.SubItems [ 0 ].Text
				+ "?", "Omnimud", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation ) == DialogResult.No )
				return;

			// Eliminamos la dirección
			if ( !CRegistro.RemovePathDictionary ( lvi.SubItems [ 1 ].Text.ToCharArray () [ 0 ], this._mud.ID ) )
			{
				MessageBox.Show("Error al eliminar la dirección especificada.",
					"¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			// Actualizamos la lista
			this.FillList ();
		}

		private void BtnAgregar_Click(object sender, EventArgs e)
		{
			// Mostramos el formulario
			new FrmAddEditPathDictionary ( this._mud ) { Owner = this }.Show();

			// Ocultamos esta ventana
			this.Hide();
		}

		private void BtnEditar_Click(object sender, EventArgs e)
		{
			// Si no hay ningún item seleccionado
			if ( this.LstDirecciones.SelectedItems.Count == 0 )
				return;

			ListViewItem lvi = this.LstDirecciones.SelectedItems [ 0 ];

			// The entry is looked up again in storage by the abbreviation in column 1 and passed
			// to the dialog together with the mud.
			new FrmAddEditPathDictionary ( this._mud, CRegistro.GetPathsDictionary ( this._mud.ID ) [ 
				lvi.SubItems [ 1 ].Text.ToCharArray () [ 0 ]
				] ) { Owner = this }.Show();

			// Ocultamos esta ventana
			this.Hide();
		}
	}
}
