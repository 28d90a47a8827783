/*
 * Dialog that creates or changes a named path (a route of directions) for one character. The
 * constructor used sets Adding or Editing mode, and Load fills the boxes in Editing mode. Aceptar
 * checks the name and route, validates the route against a CPathDictionaryCollection, collapses it
 * with CPath.CollapsePath and compares it with the character's other stored paths, then saves
 * through CRegistro. On close the form refreshes whichever owner opened it, shows that owner again
 * and disposes itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace omnimud
{
    public class FrmAddEditPath : System.Windows.Forms.Form
    {
        //--------------------------------------------------------
        public enum FormType
        {
            Adding, Editing
        };
        /// <summary>
        /// Picks AddPath or ModifyPath in BtnAceptar_Click and decides whether Load copies _unpath
        /// into the boxes.
        /// </summary>
        private FormType _type;
        /// <summary>
        /// Set only by the editing constructor; in Adding mode it stays null, and each read of it
        /// is behind an Editing check.
        /// </summary>
        private CPath _unpath;
        private CCharacter _character;
        /// <summary>
        /// The direction dictionary the route is validated against; if it is null or empty, Aceptar
        /// refuses to save.
        /// </summary>
        private CPathDictionaryCollection _ptd_col;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label LblNombre;
        private System.Windows.Forms.Label LblPath;
        private System.Windows.Forms.Button BtnAceptar;
        private System.Windows.Forms.Button BtnCancelar;
        public System.Windows.Forms.TextBox TxtNombre;
        public System.Windows.Forms.TextBox TxtCamino;
        //--------------------------------------------------------
        public FrmAddEditPath(CCharacter character, CPathDictionaryCollection PtdCol)
        {
            InitializeComponent();
            _type = FormType.Adding;
            _character = character;
            _ptd_col = PtdCol;
        }
        public FrmAddEditPath(CCharacter character, CPath unpath, CPathDictionaryCollection PtdCol)
        {
            InitializeComponent();
            _type = FormType.Editing;
            _character = character;
            _unpath = unpath;
            _ptd_col = PtdCol;
        }
        //--------------------------------------------------------
        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
        //--------------------------------------------------------
        private void FrmAddEditPath_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs whether the user saved or cancelled, so each known owner type reloads its data
            // from storage and shows the current state.
            if (Owner is FrmPaths)
                ((FrmPaths)Owner).FillList();
            if (Owner is FrmCliente)
                ((FrmCliente)Owner).Paths = CRegistro.GetPaths(_character.ID);
            if (Owner != null)
                Owner.Show();

            // Skips the explicit Dispose when the form is already disposed or is disposing.
            if (!IsDisposed && !Disposing)
                Dispose(true);

            GC.Collect();
        }
        //--------------------------------------------------------
        private void FrmAddEditPath_Load(object sender, EventArgs e)
        {
            // In Editing mode both boxes start with the stored values selected, so typing replaces
            // them.
            if (_type == FormType.Editing)
            {
                TxtNombre.Text = _unpath.Name;
                TxtNombre.SelectAll();
                TxtCamino.Text = _unpath.Path;
                TxtCamino.SelectAll();

                this.Text = "Editando el path " + _unpath.Name;
            }
            else
            { this.Text = "Agregar nuevo path"; }
        }
        //--------------------------------------------------------
        private void BtnAceptar_Click(object sender, EventArgs e)
        {
            CPath other_path;
            string real_path;
            CPathCollection pcol;

            // Checks run in order (empty name, name over 200 characters, separator in name, empty
            // route, separator in route), and the first failing one shows its message and returns.
            if (TxtNombre.Text.Trim() == string.Empty)
            {
                MessageBox.Show("El name del path no puede estar vacío.\n", "¡Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                TxtNombre.Focus();
                return;
            }
            // The limit counts the untrimmed text, so surrounding spaces count toward 200 even
            // though the name is saved trimmed.
            if (TxtNombre.Text.Length > 200)
            {
                MessageBox.Show("El name del path no puede sobrepasar los 200 caracteres.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                TxtNombre.Focus();
                return;
            }
            if (CRegistro.CountainRegSeparator(TxtNombre.Text))
            {
                MessageBox.Show("No puedes introducir el carácter AE (æ) en el name de un path.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            if (TxtCamino.Text.Trim() == string.Empty)
            {
                MessageBox.Show("No has especificado direccioens para este path.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                TxtCamino.Focus();
                return;
            }
            if (CRegistro.CountainRegSeparator(TxtCamino.Text))
            {
                MessageBox.Show("No puedes introducir el carácter AE (æ) en el camino de un path.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The lookup uses the trimmed name. When editing, a match that is the path being
            // edited is cleared, so keeping the same name is not a conflict.
            other_path = CRegistro.GetPath(_character.ID, TxtNombre.Text.Trim());
            if (_type == FormType.Editing && other_path == _unpath)
                other_path = null;
            if (other_path != null)
            {
                MessageBox.Show("Ya existe un path con el name especificado.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                TxtNombre.Focus();
                return;
            }
            if (_ptd_col == null || _ptd_col.Count == 0)
            {
                MessageBox.Show("No tienes definido aún un diccionario de direcciones para los paths. Créalo desde herramientas / direcciones para los paths.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // Validation runs on the trimmed route before it is collapsed; the collapsed form is
            // what gets compared and stored.
            if (!CPath.IsValid(TxtCamino.Text.Trim(), _ptd_col))
            {
                MessageBox.Show("El path introducido no es válido. Asegúrate de haberlo escrito correctamente.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                TxtCamino.Focus();
                TxtCamino.SelectAll();
                return;
            }
            real_path = CPath.CollapsePath(TxtCamino.Text.Trim());

            pcol = CRegistro.GetPaths(_character.ID);
            // In Editing mode the edited path is taken out of pcol first, so its own unchanged
            // route is not reported as a duplicate of itself.
            if (_type == FormType.Editing)
                pcol.Remove(_unpath);
            if (pcol != null && pcol.Count > 0)
                foreach (CPath p in pcol)
                {
                    // A repeated route only warns: No sends the user back to the route box, while
                    // Yes stops the scan at this first match and goes on to save.
                    if (p.Path == real_path)
                    {
                        if (MessageBox.Show("Ya existe un path llamado " + p.Name + " que tiene las mismas direcciones que el que estás intentando introducir. ¿Deseas continuar de todos modos? ºn", "¡Atención!", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                        {
                            TxtCamino.Focus();
                            TxtCamino.SelectAll();
                            return;
                        }
                        break;
                    }
                }



            // The CPath is built with the dictionary so it has a ReversePath; a null ReversePath
            // only warns, and the user may save a path that cannot be reversed.
            other_path = new CPath(TxtNombre.Text.Trim(), real_path, _ptd_col);

            if (other_path.ReversePath == null)
                if (MessageBox.Show("Hay un error en las direcciones o alguna dirección no es conocida. Si continúas, este path no tendrá disponible la opción de revertir. ¿Deseas continuar?", "¡Atención!", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                {
                    TxtCamino.Focus();
                    return;
                }

            // Adding stores the new CPath object. Editing instead passes the old stored name
            // together with the new trimmed name and collapsed route.
            switch (_type)
            {
                case FormType.Adding:
                    if (!CRegistro.AddPath(other_path, _character.ID))
                    {
                        MessageBox.Show("Error al añadir el path", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    break;
                case FormType.Editing:
                    if (!CRegistro.ModifyPath(_character.ID, _unpath.Name, TxtNombre.Text.Trim(), real_path))
                    {
                        MessageBox.Show("Error al modificar el path.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    break;
            }
            // Reached only after a successful save; every failure above returns and leaves the
            // dialog open for correction.
            Close();
        }
        //--------------------------------------------------------

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton map Enter to Aceptar and Escape to Cancelar. Each label's
        /// &amp; mnemonic moves focus to the next control in tab order, which is its text box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAddEditPath));
            this.LblNombre = new System.Windows.Forms.Label();
            this.TxtNombre = new System.Windows.Forms.TextBox();
            this.LblPath = new System.Windows.Forms.Label();
            this.TxtCamino = new System.Windows.Forms.TextBox();
            this.BtnAceptar = new System.Windows.Forms.Button();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LblNombre
            // 
            this.LblNombre.AccessibleDescription = "Nombre:";
            this.LblNombre.AccessibleName = "Nombre:";
            this.LblNombre.AutoSize = true;
            this.LblNombre.BackColor = System.Drawing.Color.Transparent;
            this.LblNombre.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblNombre.ForeColor = System.Drawing.Color.White;
            this.LblNombre.Location = new System.Drawing.Point(16, 24);
            this.LblNombre.Name = "LblNombre";
            this.LblNombre.Size = new System.Drawing.Size(58, 15);
            this.LblNombre.TabIndex = 0;
            this.LblNombre.Text = "&Nombre";
            // 
            // TxtNombre
            // 
            this.TxtNombre.AccessibleDescription = "Nombre:";
            this.TxtNombre.AccessibleName = "Nombre:";
            this.TxtNombre.Location = new System.Drawing.Point(238, 24);
            this.TxtNombre.Name = "TxtNombre";
            this.TxtNombre.Size = new System.Drawing.Size(220, 20);
            this.TxtNombre.TabIndex = 1;
            // 
            // LblPath
            // 
            this.LblPath.AccessibleDescription = "Camino:";
            this.LblPath.AutoSize = true;
            this.LblPath.BackColor = System.Drawing.Color.Transparent;
            this.LblPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblPath.ForeColor = System.Drawing.Color.White;
            this.LblPath.Location = new System.Drawing.Point(16, 59);
            this.LblPath.Name = "LblPath";
            this.LblPath.Size = new System.Drawing.Size(60, 15);
            this.LblPath.TabIndex = 2;
            this.LblPath.Text = "&Camino:";
            // 
            // TxtCamino
            // 
            this.TxtCamino.AccessibleDescription = "Camino:";
            this.TxtCamino.Location = new System.Drawing.Point(238, 56);
            this.TxtCamino.Name = "TxtCamino";
            this.TxtCamino.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtCamino.Size = new System.Drawing.Size(220, 20);
            this.TxtCamino.TabIndex = 3;
            // 
            // BtnAceptar
            // 
            this.BtnAceptar.AccessibleDescription = "Aceptar";
            this.BtnAceptar.Location = new System.Drawing.Point(238, 116);
            this.BtnAceptar.Name = "BtnAceptar";
            this.BtnAceptar.Size = new System.Drawing.Size(93, 23);
            this.BtnAceptar.TabIndex = 4;
            this.BtnAceptar.Text = "&Aceptar";
            this.BtnAceptar.UseVisualStyleBackColor = true;
            this.BtnAceptar.Click += new System.EventHandler(this.BtnAceptar_Click);
            // 
            // BtnCancelar
            // 
            this.BtnCancelar.AccessibleDescription = "Cancelar";
            this.BtnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancelar.Location = new System.Drawing.Point(369, 116);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(89, 23);
            this.BtnCancelar.TabIndex = 5;
            this.BtnCancelar.Text = "Ca&ncelar";
            this.BtnCancelar.UseVisualStyleBackColor = true;
            this.BtnCancelar.Click += new System.EventHandler(this.BtnCancelar_Click);
            // 
            // FrmAddEditPath
            // 
            this.AcceptButton = this.BtnAceptar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.CancelButton = this.BtnCancelar;
            this.ClientSize = new System.Drawing.Size(492, 266);
            this.Controls.Add(this.BtnCancelar);
            this.Controls.Add(this.BtnAceptar);
            this.Controls.Add(this.TxtCamino);
            this.Controls.Add(this.LblPath);
            this.Controls.Add(this.TxtNombre);
            this.Controls.Add(this.LblNombre);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmAddEditPath";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmAddEditPath_FormClosed);
            this.Load += new System.EventHandler(this.FrmAddEditPath_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
