namespace omnimud
{
    partial class FrmReports
    {
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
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
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.LblNombre = new System.Windows.Forms.Label();
            this.TxtNombre = new System.Windows.Forms.TextBox();
            this.LblEmail = new System.Windows.Forms.Label();
            this.TxtEmail = new System.Windows.Forms.TextBox();
            this.LblReport = new System.Windows.Forms.Label();
            this.TxtReport = new System.Windows.Forms.TextBox();
            this.BtnEnviar = new System.Windows.Forms.Button();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LblNombre
            // 
            this.LblNombre.AccessibleDescription = "Nombre (*):";
            this.LblNombre.AccessibleName = "Nombre (*):";
            this.LblNombre.AutoSize = true;
            this.LblNombre.Location = new System.Drawing.Point(15, 28);
            this.LblNombre.Name = "LblNombre";
            this.LblNombre.Size = new System.Drawing.Size(60, 13);
            this.LblNombre.TabIndex = 0;
            this.LblNombre.Text = "&Nombre (*):";
            // 
            // TxtNombre
            // 
            this.TxtNombre.AccessibleDescription = "Nombre (*):";
            this.TxtNombre.AccessibleName = "Nombre (*):";
            this.TxtNombre.Location = new System.Drawing.Point(126, 24);
            this.TxtNombre.MaxLength = 255;
            this.TxtNombre.Name = "TxtNombre";
            this.TxtNombre.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtNombre.Size = new System.Drawing.Size(254, 20);
            this.TxtNombre.TabIndex = 1;
            // 
            // LblEmail
            // 
            this.LblEmail.AccessibleDescription = "E-mail (*):";
            this.LblEmail.AccessibleName = "E-mail (*):";
            this.LblEmail.AutoSize = true;
            this.LblEmail.Location = new System.Drawing.Point(15, 66);
            this.LblEmail.Name = "LblEmail";
            this.LblEmail.Size = new System.Drawing.Size(51, 13);
            this.LblEmail.TabIndex = 2;
            this.LblEmail.Text = "&E-mail (*):";
            // 
            // TxtEmail
            // 
            this.TxtEmail.AccessibleDescription = "E-mail (*):";
            this.TxtEmail.AccessibleName = "E-mail (*):";
            this.TxtEmail.Location = new System.Drawing.Point(126, 62);
            this.TxtEmail.MaxLength = 255;
            this.TxtEmail.Name = "TxtEmail";
            this.TxtEmail.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtEmail.Size = new System.Drawing.Size(254, 20);
            this.TxtEmail.TabIndex = 3;
            // 
            // LblReport
            // 
            this.LblReport.AutoSize = true;
            this.LblReport.Location = new System.Drawing.Point(15, 110);
            this.LblReport.MaximumSize = new System.Drawing.Size(150, 13);
            this.LblReport.Name = "LblReport";
            this.LblReport.Size = new System.Drawing.Size(35, 13);
            this.LblReport.TabIndex = 4;
            this.LblReport.Text = "label1";
            // 
            // TxtReport
            // 
            this.TxtReport.AcceptsReturn = true;
            this.TxtReport.Location = new System.Drawing.Point(126, 102);
            this.TxtReport.Multiline = true;
            this.TxtReport.Name = "TxtReport";
            this.TxtReport.Size = new System.Drawing.Size(254, 150);
            this.TxtReport.TabIndex = 5;
            // 
            // BtnEnviar
            // 
            this.BtnEnviar.AccessibleDescription = "Enviar";
            this.BtnEnviar.AccessibleName = "Enviar";
            this.BtnEnviar.AutoSize = true;
            this.BtnEnviar.Location = new System.Drawing.Point(79, 302);
            this.BtnEnviar.MaximumSize = new System.Drawing.Size(150, 23);
            this.BtnEnviar.Name = "BtnEnviar";
            this.BtnEnviar.Size = new System.Drawing.Size(75, 23);
            this.BtnEnviar.TabIndex = 6;
            this.BtnEnviar.Text = "button1";
            this.BtnEnviar.UseVisualStyleBackColor = true;
            this.BtnEnviar.Click += new System.EventHandler(this.BtnEnviar_Click);
            // 
            // BtnCancelar
            // 
            this.BtnCancelar.AccessibleDescription = "Cancelar";
            this.BtnCancelar.AccessibleName = "Cancelar";
            this.BtnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancelar.Location = new System.Drawing.Point(256, 302);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(75, 23);
            this.BtnCancelar.TabIndex = 7;
            this.BtnCancelar.Text = "&Cancelar";
            this.BtnCancelar.UseVisualStyleBackColor = true;
            this.BtnCancelar.Click += new System.EventHandler(this.BtnCancelar_Click);
            // 
            // FrmReports
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.CancelButton = this.BtnCancelar;
            this.ClientSize = new System.Drawing.Size(392, 366);
            this.Controls.Add(this.BtnCancelar);
            this.Controls.Add(this.BtnEnviar);
            this.Controls.Add(this.TxtReport);
            this.Controls.Add(this.LblReport);
            this.Controls.Add(this.TxtEmail);
            this.Controls.Add(this.LblEmail);
            this.Controls.Add(this.TxtNombre);
            this.Controls.Add(this.LblNombre);
            this.Name = "FrmReports";
            this.Text = "Reportes";
            this.Load += new System.EventHandler(this.FrmReports_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmReports_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label LblNombre;
        private System.Windows.Forms.TextBox TxtNombre;
        private System.Windows.Forms.Label LblEmail;
        private System.Windows.Forms.TextBox TxtEmail;
        private System.Windows.Forms.Label LblReport;
        private System.Windows.Forms.TextBox TxtReport;
        private System.Windows.Forms.Button BtnEnviar;
        private System.Windows.Forms.Button BtnCancelar;
    }
}
