namespace omnimud
{
    partial class FrmAddEditTrigger
    {
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAddEditTrigger));
            this.LblName = new System.Windows.Forms.Label();
            this.TxtName = new System.Windows.Forms.TextBox();
            this.LblHappen = new System.Windows.Forms.Label();
            this.TxtHappen = new System.Windows.Forms.TextBox();
            this.LblWhat = new System.Windows.Forms.Label();
            this.CmbWhat = new System.Windows.Forms.ComboBox();
            this.LblAction = new System.Windows.Forms.Label();
            this.TxtAction = new System.Windows.Forms.TextBox();
            this.LblSound = new System.Windows.Forms.Label();
            this.TxtSound = new System.Windows.Forms.TextBox();
            this.BtnBrowse = new System.Windows.Forms.Button();
            this.ChkCaseSensitive = new System.Windows.Forms.CheckBox();
            this.BtnAceptar = new System.Windows.Forms.Button();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.OpenDialog = new System.Windows.Forms.OpenFileDialog();
            this.ChkRegExp = new System.Windows.Forms.CheckBox();
            this.LblRegExpType = new System.Windows.Forms.Label();
            this.CmbRegExpType = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // LblName
            // 
            this.LblName.AccessibleDescription = "Nombre:";
            this.LblName.AutoSize = true;
            this.LblName.BackColor = System.Drawing.Color.Transparent;
            this.LblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblName.ForeColor = System.Drawing.Color.White;
            this.LblName.Location = new System.Drawing.Point(8, 8);
            this.LblName.Name = "LblName";
            this.LblName.Size = new System.Drawing.Size(62, 15);
            this.LblName.TabIndex = 0;
            this.LblName.Text = "&Nombre:";
            // 
            // TxtName
            // 
            this.TxtName.AccessibleDescription = "Nombre:";
            this.TxtName.Location = new System.Drawing.Point(225, 8);
            this.TxtName.Name = "TxtName";
            this.TxtName.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtName.Size = new System.Drawing.Size(250, 20);
            this.TxtName.TabIndex = 1;
            // 
            // LblHappen
            // 
            this.LblHappen.AccessibleDescription = "Texto que desencadenará el suceso:";
            this.LblHappen.AutoSize = true;
            this.LblHappen.BackColor = System.Drawing.Color.Transparent;
            this.LblHappen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblHappen.ForeColor = System.Drawing.Color.White;
            this.LblHappen.Location = new System.Drawing.Point(8, 41);
            this.LblHappen.Name = "LblHappen";
            this.LblHappen.Size = new System.Drawing.Size(213, 13);
            this.LblHappen.TabIndex = 2;
            this.LblHappen.Text = "&Texto que desencadenará el suceso";
            // 
            // TxtHappen
            // 
            this.TxtHappen.AcceptsReturn = true;
            this.TxtHappen.AccessibleDescription = "Texto que desencadenará el suceso";
            this.TxtHappen.AccessibleName = "Texto que desencadenará el evento";
            this.TxtHappen.Location = new System.Drawing.Point(225, 37);
            this.TxtHappen.Multiline = true;
            this.TxtHappen.Name = "TxtHappen";
            this.TxtHappen.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TxtHappen.Size = new System.Drawing.Size(250, 80);
            this.TxtHappen.TabIndex = 3;
            this.TxtHappen.TextChanged += new System.EventHandler(this.TxtHappen_TextChanged);
            // 
            // LblWhat
            // 
            this.LblWhat.AccessibleDescription = "¿Qué hará este trigger?";
            this.LblWhat.AutoSize = true;
            this.LblWhat.BackColor = System.Drawing.Color.Transparent;
            this.LblWhat.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblWhat.ForeColor = System.Drawing.Color.White;
            this.LblWhat.Location = new System.Drawing.Point(8, 228);
            this.LblWhat.Name = "LblWhat";
            this.LblWhat.Size = new System.Drawing.Size(159, 15);
            this.LblWhat.TabIndex = 8;
            this.LblWhat.Text = "¿&Qué hará este trigger?";
            // 
            // CmbWhat
            // 
            this.CmbWhat.AccessibleDescription = "1";
            this.CmbWhat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CmbWhat.FormattingEnabled = true;
            this.CmbWhat.Location = new System.Drawing.Point(225, 228);
            this.CmbWhat.Name = "CmbWhat";
            this.CmbWhat.Size = new System.Drawing.Size(250, 21);
            this.CmbWhat.TabIndex = 9;
            this.CmbWhat.SelectedIndexChanged += new System.EventHandler(this.CmbWhat_SelectedIndexChanged);
            // 
            // LblAction
            // 
            this.LblAction.AccessibleDescription = "Acción:";
            this.LblAction.AutoSize = true;
            this.LblAction.BackColor = System.Drawing.Color.Transparent;
            this.LblAction.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblAction.ForeColor = System.Drawing.Color.White;
            this.LblAction.Location = new System.Drawing.Point(7, 264);
            this.LblAction.Name = "LblAction";
            this.LblAction.Size = new System.Drawing.Size(53, 15);
            this.LblAction.TabIndex = 10;
            this.LblAction.Text = "Acc&ión:";
            // 
            // TxtAction
            // 
            this.TxtAction.AcceptsReturn = true;
            this.TxtAction.AccessibleDescription = "Acción:";
            this.TxtAction.Location = new System.Drawing.Point(225, 264);
            this.TxtAction.Multiline = true;
            this.TxtAction.Name = "TxtAction";
            this.TxtAction.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TxtAction.Size = new System.Drawing.Size(250, 80);
            this.TxtAction.TabIndex = 11;
            // 
            // LblSound
            // 
            this.LblSound.AccessibleDescription = "Sonido:";
            this.LblSound.AutoSize = true;
            this.LblSound.BackColor = System.Drawing.Color.Transparent;
            this.LblSound.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblSound.ForeColor = System.Drawing.Color.White;
            this.LblSound.Location = new System.Drawing.Point(7, 362);
            this.LblSound.Name = "LblSound";
            this.LblSound.Size = new System.Drawing.Size(56, 15);
            this.LblSound.TabIndex = 12;
            this.LblSound.Text = "&Sonido:";
            // 
            // TxtSound
            // 
            this.TxtSound.AccessibleDescription = "Sonido:";
            this.TxtSound.Location = new System.Drawing.Point(225, 361);
            this.TxtSound.Name = "TxtSound";
            this.TxtSound.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtSound.Size = new System.Drawing.Size(165, 20);
            this.TxtSound.TabIndex = 13;
            // 
            // BtnBrowse
            // 
            this.BtnBrowse.AccessibleDescription = "Examinar...";
            this.BtnBrowse.AutoSize = true;
            this.BtnBrowse.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnBrowse.Location = new System.Drawing.Point(400, 359);
            this.BtnBrowse.Name = "BtnBrowse";
            this.BtnBrowse.Size = new System.Drawing.Size(75, 23);
            this.BtnBrowse.TabIndex = 14;
            this.BtnBrowse.Text = "&Examinar...";
            this.BtnBrowse.UseVisualStyleBackColor = true;
            this.BtnBrowse.Click += new System.EventHandler(this.BtnBrowse_Click);
            // 
            // ChkCaseSensitive
            // 
            this.ChkCaseSensitive.AccessibleDescription = "Distinguir mayúsculas de minúsculas";
            this.ChkCaseSensitive.AutoSize = true;
            this.ChkCaseSensitive.BackColor = System.Drawing.Color.Transparent;
            this.ChkCaseSensitive.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ChkCaseSensitive.ForeColor = System.Drawing.Color.White;
            this.ChkCaseSensitive.Location = new System.Drawing.Point(225, 130);
            this.ChkCaseSensitive.Name = "ChkCaseSensitive";
            this.ChkCaseSensitive.Size = new System.Drawing.Size(264, 19);
            this.ChkCaseSensitive.TabIndex = 4;
            this.ChkCaseSensitive.Text = "&Distinguir mayúsculas de minúsculas";
            this.ChkCaseSensitive.UseVisualStyleBackColor = false;
            // 
            // BtnAceptar
            // 
            this.BtnAceptar.AccessibleDescription = "Aceptar";
            this.BtnAceptar.AutoSize = true;
            this.BtnAceptar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnAceptar.Location = new System.Drawing.Point(225, 424);
            this.BtnAceptar.Name = "BtnAceptar";
            this.BtnAceptar.Size = new System.Drawing.Size(109, 23);
            this.BtnAceptar.TabIndex = 15;
            this.BtnAceptar.Text = "&Aceptar";
            this.BtnAceptar.UseVisualStyleBackColor = true;
            this.BtnAceptar.Click += new System.EventHandler(this.BtnAceptar_Click);
            // 
            // BtnCancelar
            // 
            this.BtnCancelar.AccessibleDescription = "Cancelar";
            this.BtnCancelar.AutoSize = true;
            this.BtnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancelar.Location = new System.Drawing.Point(367, 424);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(108, 23);
            this.BtnCancelar.TabIndex = 16;
            this.BtnCancelar.Text = "&Cancelar";
            this.BtnCancelar.UseVisualStyleBackColor = true;
            this.BtnCancelar.Click += new System.EventHandler(this.BtnCancelar_Click);
            // 
            // OpenDialog
            // 
            this.OpenDialog.DefaultExt = "*.wav";
            this.OpenDialog.Filter = "Ficheros wav (*.wav)|*.wav|Ficheros mp3 (*.mp3)|*.mp3|Todos los archivos (*.*)|*.*";
            this.OpenDialog.Title = "Seleccionar archivo de sonido para el trigger";
            // 
            // ChkRegExp
            // 
            this.ChkRegExp.AccessibleDescription = "Usar expresiones regulares en el suceso";
            this.ChkRegExp.AutoSize = true;
            this.ChkRegExp.BackColor = System.Drawing.Color.Transparent;
            this.ChkRegExp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ChkRegExp.ForeColor = System.Drawing.Color.White;
            this.ChkRegExp.Location = new System.Drawing.Point(225, 162);
            this.ChkRegExp.Name = "ChkRegExp";
            this.ChkRegExp.Size = new System.Drawing.Size(255, 17);
            this.ChkRegExp.TabIndex = 5;
            this.ChkRegExp.Text = "&Usar expresiones regulares en el suceso";
            this.ChkRegExp.UseVisualStyleBackColor = false;
            this.ChkRegExp.CheckedChanged += new System.EventHandler(this.ChkRegExp_CheckedChanged);
            // 
            // LblRegExpType
            // 
            this.LblRegExpType.AccessibleDescription = "Tipo de expresión regular";
            this.LblRegExpType.AutoSize = true;
            this.LblRegExpType.BackColor = System.Drawing.Color.Transparent;
            this.LblRegExpType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblRegExpType.ForeColor = System.Drawing.Color.White;
            this.LblRegExpType.Location = new System.Drawing.Point(8, 196);
            this.LblRegExpType.Name = "LblRegExpType";
            this.LblRegExpType.Size = new System.Drawing.Size(172, 15);
            this.LblRegExpType.TabIndex = 6;
            this.LblRegExpType.Text = "T&ipo de expresión regular";
            // 
            // CmbRegExpType
            // 
            this.CmbRegExpType.AccessibleDescription = "Tipo de expresión regular";
            this.CmbRegExpType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CmbRegExpType.FormattingEnabled = true;
            this.CmbRegExpType.Location = new System.Drawing.Point(225, 196);
            this.CmbRegExpType.Name = "CmbRegExpType";
            this.CmbRegExpType.Size = new System.Drawing.Size(250, 21);
            this.CmbRegExpType.TabIndex = 7;
            // 
            // FrmAddEditTrigger
            // 
            this.AcceptButton = this.BtnAceptar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.CancelButton = this.BtnCancelar;
            this.ClientSize = new System.Drawing.Size(504, 471);
            this.Controls.Add(this.CmbRegExpType);
            this.Controls.Add(this.LblRegExpType);
            this.Controls.Add(this.ChkRegExp);
            this.Controls.Add(this.BtnCancelar);
            this.Controls.Add(this.BtnAceptar);
            this.Controls.Add(this.ChkCaseSensitive);
            this.Controls.Add(this.BtnBrowse);
            this.Controls.Add(this.TxtSound);
            this.Controls.Add(this.LblSound);
            this.Controls.Add(this.TxtAction);
            this.Controls.Add(this.LblAction);
            this.Controls.Add(this.CmbWhat);
            this.Controls.Add(this.LblWhat);
            this.Controls.Add(this.TxtHappen);
            this.Controls.Add(this.LblHappen);
            this.Controls.Add(this.TxtName);
            this.Controls.Add(this.LblName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAddEditTrigger";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FrmAddEditTrigger";
            this.Load += new System.EventHandler(this.FrmAddEditTrigger_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmAddEditTrigger_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label LblName;
        private System.Windows.Forms.TextBox TxtName;
        private System.Windows.Forms.Label LblHappen;
        private System.Windows.Forms.TextBox TxtHappen;
        private System.Windows.Forms.Label LblWhat;
        private System.Windows.Forms.ComboBox CmbWhat;
        private System.Windows.Forms.Label LblAction;
        private System.Windows.Forms.TextBox TxtAction;
        private System.Windows.Forms.Label LblSound;
        private System.Windows.Forms.TextBox TxtSound;
        private System.Windows.Forms.Button BtnBrowse;
        private System.Windows.Forms.CheckBox ChkCaseSensitive;
        private System.Windows.Forms.Button BtnAceptar;
        private System.Windows.Forms.Button BtnCancelar;
        private System.Windows.Forms.OpenFileDialog OpenDialog;
        private System.Windows.Forms.CheckBox ChkRegExp;
        private System.Windows.Forms.Label LblRegExpType;
        private System.Windows.Forms.ComboBox CmbRegExpType;
    }
}
