/*
 * Dialog that adds or edits one entry of a MUD's direction dictionary, made of RealDir, a
 * one-character AbbrDir and OtherRealDir. Aceptar reloads the whole collection from CRegistro and
 * gathers every validation error into one message. It then changes the matching entry or appends a
 * new one, and writes the whole collection back with SetPathsDictionary. After a successful save
 * the owner list is refilled, and on close the owner is shown again and the form disposes itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace omnimud
{
    public class FrmAddEditPathDictionary : System.Windows.Forms.Form
    {
        private enum FormType
        {
            Add, Edit
        };
        private FormType _form_type;
        /// <summary>
        /// Null in Add mode. In Edit mode it is the entry passed in, and on save it is replaced by
        /// the entry with the same AbbrDir in the freshly loaded collection.
        /// </summary>
        private CPathDictionary _ptd = null;
        private CMud _mud;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label LblDireccion;
        private System.Windows.Forms.TextBox TxtDireccion;
        private System.Windows.Forms.Label LblAbbr;
        private System.Windows.Forms.TextBox TxtAbbr;
        private System.Windows.Forms.Label LblContraria;
        private System.Windows.Forms.TextBox TxtContraria;
        private System.Windows.Forms.Button BtnAceptar;
        private System.Windows.Forms.Button BtnCancelar;
        //---------------------------------------------------
        public FrmAddEditPathDictionary(CMud mud)
        {
            InitializeComponent();
            _form_type = FormType.Add;
            _mud = mud;
            _ptd = null;
        }

        public FrmAddEditPathDictionary(CMud mud, CPathDictionary ptd)
        {
            InitializeComponent();
            _form_type = FormType.Edit;
            _ptd = ptd;
            _mud = mud;
        }
        //---------------------------------------------------
        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
        //---------------------------------------------------
        private void FrmAddEditPathDictionary_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (Owner != null)
            {
                Owner.Show();
            }
            if (!IsDisposed && !Disposing)
                Dispose(true);
            GC.Collect();

        }
        //---------------------------------------------------
        private void FrmAddEditPathDictionary_Load(object sender, EventArgs e)
        {
            switch (_form_type)
            {
                case FormType.Add:
                    this.Text = "Agregar nueva dirección";
                    break;
                case FormType.Edit:
                    this.Text = "Editando dirección";
                    TxtDireccion.Text = _ptd.RealDir;
                    TxtDireccion.SelectAll();
                    // AbbrDir is a char, shown through ToString in the one-character box.
                    TxtAbbr.Text = _ptd.AbbrDir.ToString();
                    TxtAbbr.SelectAll();
                    TxtContraria.Text = _ptd.OtherRealDir;
                    TxtContraria.SelectAll();
                    break;
            }
        }


        //---------------------------------------------------
        private void BtnAceptar_Click(object sender, EventArgs e)
        {
            // PrmError keeps the first box that failed, so focus lands on the earliest problem
            // while the message lists all of them.
            TextBox PrmError = null;
            StringBuilder error = new StringBuilder();
            // Loaded on every click so the duplicate check and the save both work on the stored
            // collection, not on a copy held since the form opened.
            CPathDictionaryCollection col = CRegistro.GetPathsDictionary(_mud.ID);
            CPathDictionary ptd;

            //Comprobaciones
            if (TxtDireccion.Text.Trim().Length == 0)
            {
                error.Append("Debes especificar la dirección a añadir.\n");
                PrmError = TxtDireccion;
            }
            else if (CRegistro.CountainRegSeparator(TxtDireccion.Text))
            {
                error.Append("La dirección no puede contener el caracter æ.\n");
                PrmError = TxtDireccion;
            }
            if (TxtAbbr.Text.Trim().Length == 0)
            {
                error.Append("La dirección abreviada debe contener un carácter.\n");
                if (PrmError == null)
                    PrmError = TxtAbbr;
            }
            else if (CRegistro.CountainRegSeparator(TxtAbbr.Text))
            {
                error.Append("Tiene guasa que el carácter para abreviar la dirección sea el carácter æ... Vamos, con lo difícil que es escribirlo eso son ganas de reventar la aplicación XD.\n");
                if (PrmError == null)
                    PrmError = TxtAbbr;
            }
            else if (col != null)
            {
                // The abbreviation is the first character of the trimmed text, and the collection
                // indexer yields null for an unused one. Keeping an entry's own abbreviation is
                // not a clash; only a change to one already in use is. For example, editing n into
                // s while s exists reports the s entry's RealDir. When col is null this check is
                // skipped.
                if ((_form_type == FormType.Edit && _ptd.AbbrDir != TxtAbbr.Text.Trim().ToCharArray()[0] && ((ptd = col[TxtAbbr.Text.Trim().ToCharArray()[0]]) != null)) || ((_form_type == FormType.Add && ((ptd = col[TxtAbbr.Text.Trim().ToCharArray()[0]]) != null))))
                {
                    error.Append("Ya existe una dirección con la abreviatura " + TxtAbbr.Text.Trim() + " asociada a la dirección real " + ptd.RealDir + ". Si quieres modificarla, edítala.\n");
                    if (PrmError == null)
                        PrmError = TxtAbbr;
                }
            }
            if (TxtContraria.Text.Trim().Length == 0)
            {
                error.Append("La dirección contraria es obligatoria.\n");
                if (PrmError == null)
                    PrmError = TxtContraria;
            }
            else if (CRegistro.CountainRegSeparator(TxtContraria.Text))
            {
                error.Append("La dirección contraria no puede contener el carácter æ.\n");
                if (PrmError == null)
                    PrmError = TxtContraria;
            }
            // Any collected error stops the save; nothing has been changed in col yet.
            if (error.Length > 0)
            {
                MessageBox.Show(error.ToString(), "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                if (PrmError != null)
                    PrmError.Focus();
                return;
            }
            //Guardar
            if (_form_type == FormType.Edit)
            {
                // The edited entry is looked up again by its old abbreviation in the collection
                // just loaded, so the changes land in the object that SetPathsDictionary writes
                // back.
                _ptd = col[_ptd.AbbrDir];
                _ptd.RealDir = TxtDireccion.Text.Trim();
                _ptd.AbbrDir = TxtAbbr.Text.Trim().ToCharArray()[0];
                _ptd.OtherRealDir = TxtContraria.Text.Trim();
            }
            else
            {
                // With no stored dictionary a new collection is started, so the first entry can be
                // saved.
                if (col == null)
                    col = new CPathDictionaryCollection();
                ptd = new CPathDictionary(TxtDireccion.Text.Trim(), TxtAbbr.Text.Trim().ToCharArray()[0], TxtContraria.Text.Trim());
                col.Add(ptd);
            }
            if (!CRegistro.SetPathsDictionary(col, _mud.ID))
            {
                MessageBox.Show("Error al guardar la dirección.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The cast requires the owner to be a FrmPathsDictionary; any other owner type makes
            // it throw after the save has already been written.
            if (Owner != null)
                ((FrmPathsDictionary)Owner).FillList();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// TxtAbbr has MaxLength 1, which keeps the typed abbreviation to a single character,
        /// matching the first-character reads in BtnAceptar_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.LblDireccion = new System.Windows.Forms.Label();
            this.TxtDireccion = new System.Windows.Forms.TextBox();
            this.LblAbbr = new System.Windows.Forms.Label();
            this.TxtAbbr = new System.Windows.Forms.TextBox();
            this.LblContraria = new System.Windows.Forms.Label();
            this.TxtContraria = new System.Windows.Forms.TextBox();
            this.BtnAceptar = new System.Windows.Forms.Button();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LblDireccion
            // 
            this.LblDireccion.AccessibleDescription = "Dirección:";
            this.LblDireccion.AccessibleName = "Dirección:";
            this.LblDireccion.AutoSize = true;
            this.LblDireccion.BackColor = System.Drawing.Color.Transparent;
            this.LblDireccion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblDireccion.ForeColor = System.Drawing.Color.White;
            this.LblDireccion.Location = new System.Drawing.Point(15, 15);
            this.LblDireccion.Name = "LblDireccion";
            this.LblDireccion.Size = new System.Drawing.Size(68, 15);
            this.LblDireccion.TabIndex = 0;
            this.LblDireccion.Text = "&Dirección";
            // 
            // TxtDireccion
            // 
            this.TxtDireccion.AccessibleDescription = "Dirección:";
            this.TxtDireccion.AccessibleName = "Dirección:";
            this.TxtDireccion.Location = new System.Drawing.Point(170, 14);
            this.TxtDireccion.Name = "TxtDireccion";
            this.TxtDireccion.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtDireccion.Size = new System.Drawing.Size(351, 20);
            this.TxtDireccion.TabIndex = 1;
            // 
            // LblAbbr
            // 
            this.LblAbbr.AccessibleDescription = "Abreviatura:";
            this.LblAbbr.AccessibleName = "Abreviatura:";
            this.LblAbbr.AutoSize = true;
            this.LblAbbr.BackColor = System.Drawing.Color.Transparent;
            this.LblAbbr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblAbbr.ForeColor = System.Drawing.Color.White;
            this.LblAbbr.Location = new System.Drawing.Point(15, 50);
            this.LblAbbr.Name = "LblAbbr";
            this.LblAbbr.Size = new System.Drawing.Size(83, 15);
            this.LblAbbr.TabIndex = 2;
            this.LblAbbr.Text = "A&breviatura:";
            // 
            // TxtAbbr
            // 
            this.TxtAbbr.Location = new System.Drawing.Point(170, 45);
            this.TxtAbbr.MaxLength = 1;
            this.TxtAbbr.Name = "TxtAbbr";
            this.TxtAbbr.Size = new System.Drawing.Size(20, 20);
            this.TxtAbbr.TabIndex = 3;
            // 
            // LblContraria
            // 
            this.LblContraria.AccessibleDescription = "Dirección contraria:";
            this.LblContraria.AccessibleName = "Dirección contraria:";
            this.LblContraria.AutoSize = true;
            this.LblContraria.BackColor = System.Drawing.Color.Transparent;
            this.LblContraria.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblContraria.ForeColor = System.Drawing.Color.White;
            this.LblContraria.Location = new System.Drawing.Point(15, 82);
            this.LblContraria.Name = "LblContraria";
            this.LblContraria.Size = new System.Drawing.Size(129, 15);
            this.LblContraria.TabIndex = 4;
            this.LblContraria.Text = "&Dirección contraria";
            // 
            // TxtContraria
            // 
            this.TxtContraria.Location = new System.Drawing.Point(170, 77);
            this.TxtContraria.Name = "TxtContraria";
            this.TxtContraria.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtContraria.Size = new System.Drawing.Size(351, 20);
            this.TxtContraria.TabIndex = 5;
            // 
            // BtnAceptar
            // 
            this.BtnAceptar.AccessibleDescription = "Aceptar";
            this.BtnAceptar.AccessibleName = "Aceptar";
            this.BtnAceptar.AutoSize = true;
            this.BtnAceptar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnAceptar.Location = new System.Drawing.Point(15, 135);
            this.BtnAceptar.Name = "BtnAceptar";
            this.BtnAceptar.Size = new System.Drawing.Size(75, 23);
            this.BtnAceptar.TabIndex = 6;
            this.BtnAceptar.Text = "&Aceptar";
            this.BtnAceptar.UseVisualStyleBackColor = true;
            this.BtnAceptar.Click += new System.EventHandler(this.BtnAceptar_Click);
            // 
            // BtnCancelar
            // 
            this.BtnCancelar.AccessibleDescription = "Cancelar";
            this.BtnCancelar.AccessibleName = "Cancelar";
            this.BtnCancelar.AutoSize = true;
            this.BtnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancelar.Location = new System.Drawing.Point(123, 135);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(75, 23);
            this.BtnCancelar.TabIndex = 7;
            this.BtnCancelar.Text = "&Cancelar";
            this.BtnCancelar.UseVisualStyleBackColor = true;
            this.BtnCancelar.Click += new System.EventHandler(this.BtnCancelar_Click);
            // 
            // FrmAddEditPathDictionary
            // 
            this.AcceptButton = this.BtnAceptar;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.ClientSize = new System.Drawing.Size(557, 185);
            this.Controls.Add(this.LblDireccion);
            this.Controls.Add(this.TxtDireccion);
            this.Controls.Add(this.LblAbbr);
            this.Controls.Add(this.TxtAbbr);
            this.Controls.Add(this.LblContraria);
            this.Controls.Add(this.TxtContraria);
            this.Controls.Add(this.BtnAceptar);
            this.Controls.Add(this.BtnCancelar);
            this.Name = "FrmAddEditPathDictionary";
            this.Load += new System.EventHandler(this.FrmAddEditPathDictionary_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmAddEditPathDictionary_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
