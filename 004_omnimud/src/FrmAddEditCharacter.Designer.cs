namespace omnimud
{
    partial class FrmAddEditCharacter
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAddEditCharacter));
            this.LblNombre = new System.Windows.Forms.Label();
            this.TxtNombre = new System.Windows.Forms.TextBox();
            this.LblPassword = new System.Windows.Forms.Label();
            this.TxtPassword = new System.Windows.Forms.TextBox();
            this.LblMuds = new System.Windows.Forms.Label();
            this.CmbMuds = new System.Windows.Forms.ComboBox();
            this.BtnAceptar = new System.Windows.Forms.Button();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.ChkRecordar = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // LblNombre
            // 
            this.LblNombre.AccessibleDescription = "Nombre del personaje";
            this.LblNombre.AccessibleName = "Nombre del personaje";
            this.LblNombre.AutoSize = true;
            this.LblNombre.BackColor = System.Drawing.Color.Transparent;
            this.LblNombre.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblNombre.ForeColor = System.Drawing.Color.White;
            this.LblNombre.Location = new System.Drawing.Point(21, 26);
            this.LblNombre.Name = "LblNombre";
            this.LblNombre.Size = new System.Drawing.Size(154, 15);
            this.LblNombre.TabIndex = 0;
            this.LblNombre.Text = "&Nombre del personaje:";
            // 
            // TxtNombre
            // 
            this.TxtNombre.AccessibleDescription = "Nombre:";
            this.TxtNombre.AccessibleName = "Nombre:";
            this.TxtNombre.Location = new System.Drawing.Point(238, 23);
            this.TxtNombre.MaxLength = 30;
            this.TxtNombre.Name = "TxtNombre";
            this.TxtNombre.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtNombre.Size = new System.Drawing.Size(220, 20);
            this.TxtNombre.TabIndex = 1;
            this.TxtNombre.WordWrap = false;
            // 
            // LblPassword
            // 
            this.LblPassword.AccessibleDescription = "Contraseña:";
            this.LblPassword.AccessibleName = "Contraseña:";
            this.LblPassword.AutoSize = true;
            this.LblPassword.BackColor = System.Drawing.Color.Transparent;
            this.LblPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblPassword.ForeColor = System.Drawing.Color.White;
            this.LblPassword.Location = new System.Drawing.Point(21, 63);
            this.LblPassword.Name = "LblPassword";
            this.LblPassword.Size = new System.Drawing.Size(88, 15);
            this.LblPassword.TabIndex = 3;
            this.LblPassword.Text = "&Contraseña: ";
            // 
            // TxtPassword
            // 
            this.TxtPassword.AccessibleDescription = "Contraseña:";
            this.TxtPassword.AccessibleName = "Contraseña:";
            this.TxtPassword.Location = new System.Drawing.Point(238, 60);
            this.TxtPassword.MaxLength = 30;
            this.TxtPassword.Name = "TxtPassword";
            this.TxtPassword.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtPassword.Size = new System.Drawing.Size(220, 20);
            this.TxtPassword.TabIndex = 4;
            this.TxtPassword.UseSystemPasswordChar = true;
            // 
            // LblMuds
            // 
            this.LblMuds.AccessibleDescription = "Mud:";
            this.LblMuds.AccessibleName = "Mud:";
            this.LblMuds.AutoSize = true;
            this.LblMuds.BackColor = System.Drawing.Color.Transparent;
            this.LblMuds.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblMuds.ForeColor = System.Drawing.Color.White;
            this.LblMuds.Location = new System.Drawing.Point(21, 132);
            this.LblMuds.Name = "LblMuds";
            this.LblMuds.Size = new System.Drawing.Size(39, 15);
            this.LblMuds.TabIndex = 5;
            this.LblMuds.Text = "&Mud:";
            // 
            // CmbMuds
            // 
            this.CmbMuds.AccessibleDescription = "Muds:";
            this.CmbMuds.AccessibleName = "Muds:";
            this.CmbMuds.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CmbMuds.FormattingEnabled = true;
            this.CmbMuds.Location = new System.Drawing.Point(238, 129);
            this.CmbMuds.Name = "CmbMuds";
            this.CmbMuds.Size = new System.Drawing.Size(220, 21);
            this.CmbMuds.Sorted = true;
            this.CmbMuds.TabIndex = 6;
            // 
            // BtnAceptar
            // 
            this.BtnAceptar.AccessibleDescription = "Aceptar";
            this.BtnAceptar.AccessibleName = "Aceptar";
            this.BtnAceptar.AutoSize = true;
            this.BtnAceptar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnAceptar.Location = new System.Drawing.Point(238, 184);
            this.BtnAceptar.Name = "BtnAceptar";
            this.BtnAceptar.Size = new System.Drawing.Size(91, 23);
            this.BtnAceptar.TabIndex = 7;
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
            this.BtnCancelar.Location = new System.Drawing.Point(366, 184);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(92, 23);
            this.BtnCancelar.TabIndex = 8;
            this.BtnCancelar.Text = "&Cancelar";
            this.BtnCancelar.UseVisualStyleBackColor = true;
            this.BtnCancelar.Click += new System.EventHandler(this.BtnCancelar_Click);
            // 
            // ChkRecordar
            // 
            this.ChkRecordar.AccessibleDescription = "Recordar contraseña";
            this.ChkRecordar.AccessibleName = "Recordar contraseña";
            this.ChkRecordar.AutoSize = true;
            this.ChkRecordar.BackColor = System.Drawing.Color.Transparent;
            this.ChkRecordar.Checked = true;
            this.ChkRecordar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkRecordar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ChkRecordar.ForeColor = System.Drawing.Color.White;
            this.ChkRecordar.Location = new System.Drawing.Point(238, 97);
            this.ChkRecordar.Name = "ChkRecordar";
            this.ChkRecordar.Size = new System.Drawing.Size(160, 19);
            this.ChkRecordar.TabIndex = 2;
            this.ChkRecordar.Text = "&Recordar contraseña";
            this.ChkRecordar.UseVisualStyleBackColor = false;
            this.ChkRecordar.CheckStateChanged += new System.EventHandler(this.ChkRecordar_CheckStateChanged);
            // 
            // FrmAddEditCharacter
            // 
            this.AcceptButton = this.BtnAceptar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.CancelButton = this.BtnCancelar;
            this.ClientSize = new System.Drawing.Size(492, 266);
            this.Controls.Add(this.ChkRecordar);
            this.Controls.Add(this.BtnCancelar);
            this.Controls.Add(this.BtnAceptar);
            this.Controls.Add(this.CmbMuds);
            this.Controls.Add(this.LblMuds);
            this.Controls.Add(this.TxtPassword);
            this.Controls.Add(this.LblPassword);
            this.Controls.Add(this.TxtNombre);
            this.Controls.Add(this.LblNombre);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmAddEditCharacter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FrmAddEditCharacter";
            this.Load += new System.EventHandler(this.FrmAddEditCharacter_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmAddEditCharacter_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label LblNombre;
        private System.Windows.Forms.TextBox TxtNombre;
        private System.Windows.Forms.Label LblPassword;
        private System.Windows.Forms.TextBox TxtPassword;
        private System.Windows.Forms.Label LblMuds;
        private System.Windows.Forms.ComboBox CmbMuds;
        private System.Windows.Forms.Button BtnAceptar;
        private System.Windows.Forms.Button BtnCancelar;
        private System.Windows.Forms.CheckBox ChkRecordar;
    }
}
