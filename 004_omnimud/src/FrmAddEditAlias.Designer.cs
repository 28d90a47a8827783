namespace omnimud
{
    partial class FrmAddEditAlias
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAddEditAlias));
            this.LblComando = new System.Windows.Forms.Label();
            this.TxtComando = new System.Windows.Forms.TextBox();
            this.LblAccion = new System.Windows.Forms.Label();
            this.TxtAccion = new System.Windows.Forms.TextBox();
            this.BtnAceptar = new System.Windows.Forms.Button();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LblComando
            // 
            this.LblComando.AccessibleDescription = "Comando";
            this.LblComando.AutoSize = true;
            this.LblComando.BackColor = System.Drawing.Color.Transparent;
            this.LblComando.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblComando.ForeColor = System.Drawing.Color.White;
            this.LblComando.Location = new System.Drawing.Point(30, 29);
            this.LblComando.Name = "LblComando";
            this.LblComando.Size = new System.Drawing.Size(68, 15);
            this.LblComando.TabIndex = 0;
            this.LblComando.Text = "&Comando";
            // 
            // TxtComando
            // 
            this.TxtComando.AccessibleDescription = "Comando:";
            this.TxtComando.Location = new System.Drawing.Point(216, 29);
            this.TxtComando.MaxLength = 255;
            this.TxtComando.Name = "TxtComando";
            this.TxtComando.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtComando.Size = new System.Drawing.Size(249, 20);
            this.TxtComando.TabIndex = 1;
            this.TxtComando.WordWrap = false;
            // 
            // LblAccion
            // 
            this.LblAccion.AccessibleDescription = "Acción:";
            this.LblAccion.AutoSize = true;
            this.LblAccion.BackColor = System.Drawing.Color.Transparent;
            this.LblAccion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblAccion.ForeColor = System.Drawing.Color.White;
            this.LblAccion.Location = new System.Drawing.Point(30, 64);
            this.LblAccion.Name = "LblAccion";
            this.LblAccion.Size = new System.Drawing.Size(49, 15);
            this.LblAccion.TabIndex = 2;
            this.LblAccion.Text = "&Acción";
            // 
            // TxtAccion
            // 
            this.TxtAccion.AccessibleDescription = "Acción:";
            this.TxtAccion.Location = new System.Drawing.Point(216, 64);
            this.TxtAccion.MaxLength = 500;
            this.TxtAccion.Name = "TxtAccion";
            this.TxtAccion.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TxtAccion.Size = new System.Drawing.Size(249, 20);
            this.TxtAccion.TabIndex = 3;
            // 
            // BtnAceptar
            // 
            this.BtnAceptar.AccessibleDescription = "Aceptar";
            this.BtnAceptar.AutoSize = true;
            this.BtnAceptar.Location = new System.Drawing.Point(216, 114);
            this.BtnAceptar.Name = "BtnAceptar";
            this.BtnAceptar.Size = new System.Drawing.Size(100, 23);
            this.BtnAceptar.TabIndex = 4;
            this.BtnAceptar.Text = "&Aceptar";
            this.BtnAceptar.UseVisualStyleBackColor = true;
            this.BtnAceptar.Click += new System.EventHandler(this.BtnAceptar_Click);
            // 
            // BtnCancelar
            // 
            this.BtnCancelar.AccessibleDescription = "Cancelar";
            this.BtnCancelar.AutoSize = true;
            this.BtnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancelar.Location = new System.Drawing.Point(365, 114);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(100, 23);
            this.BtnCancelar.TabIndex = 5;
            this.BtnCancelar.Text = "Ca&ncelar";
            this.BtnCancelar.UseVisualStyleBackColor = true;
            this.BtnCancelar.Click += new System.EventHandler(this.BtnCancelar_Click);
            // 
            // FrmAddEditAlias
            // 
            this.AcceptButton = this.BtnAceptar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.CancelButton = this.BtnCancelar;
            this.ClientSize = new System.Drawing.Size(492, 266);
            this.Controls.Add(this.BtnCancelar);
            this.Controls.Add(this.BtnAceptar);
            this.Controls.Add(this.TxtAccion);
            this.Controls.Add(this.LblAccion);
            this.Controls.Add(this.TxtComando);
            this.Controls.Add(this.LblComando);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAddEditAlias";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FrmAddEditAlias";
            this.Load += new System.EventHandler(this.FrmAddEditAlias_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmAddEditAlias_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label LblComando;
        private System.Windows.Forms.TextBox TxtComando;
        private System.Windows.Forms.Label LblAccion;
        private System.Windows.Forms.TextBox TxtAccion;
        private System.Windows.Forms.Button BtnAceptar;
        private System.Windows.Forms.Button BtnCancelar;
    }
}
