namespace omnimud
{
    partial class FrmPrincipal
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmPrincipal));
            this.BtnConectar = new System.Windows.Forms.Button();
            this.BtnMuds = new System.Windows.Forms.Button();
            this.BtnPersonajes = new System.Windows.Forms.Button();
            this.BtnSalir = new System.Windows.Forms.Button();
            this.gbAdministracion = new System.Windows.Forms.GroupBox();
            this.gbAdministracion.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnConectar
            // 
            this.BtnConectar.AccessibleDescription = "Conectar con...";
            this.BtnConectar.AccessibleName = "Conectar con...";
            this.BtnConectar.AutoSize = true;
            this.BtnConectar.BackColor = System.Drawing.Color.Transparent;
            this.BtnConectar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnConectar.ForeColor = System.Drawing.SystemColors.WindowText;
            this.BtnConectar.Location = new System.Drawing.Point(13, 38);
            this.BtnConectar.Name = "BtnConectar";
            this.BtnConectar.Size = new System.Drawing.Size(259, 25);
            this.BtnConectar.TabIndex = 0;
            this.BtnConectar.Text = "&Conectar con...";
            this.BtnConectar.UseVisualStyleBackColor = false;
            this.BtnConectar.Click += new System.EventHandler(this.BtnConectar_Click);
            // 
            // BtnMuds
            // 
            this.BtnMuds.AccessibleDescription = "Muds";
            this.BtnMuds.AccessibleName = "Muds";
            this.BtnMuds.AutoSize = true;
            this.BtnMuds.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnMuds.ForeColor = System.Drawing.SystemColors.WindowText;
            this.BtnMuds.Location = new System.Drawing.Point(93, 69);
            this.BtnMuds.Name = "BtnMuds";
            this.BtnMuds.Size = new System.Drawing.Size(107, 25);
            this.BtnMuds.TabIndex = 1;
            this.BtnMuds.Text = "&Muds";
            this.BtnMuds.UseVisualStyleBackColor = true;
            this.BtnMuds.Click += new System.EventHandler(this.BtnMuds_Click);
            // 
            // BtnPersonajes
            // 
            this.BtnPersonajes.AccessibleDescription = "Personajes";
            this.BtnPersonajes.AccessibleName = "Personajes";
            this.BtnPersonajes.AutoSize = true;
            this.BtnPersonajes.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnPersonajes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnPersonajes.ForeColor = System.Drawing.SystemColors.WindowText;
            this.BtnPersonajes.Location = new System.Drawing.Point(93, 100);
            this.BtnPersonajes.Name = "BtnPersonajes";
            this.BtnPersonajes.Size = new System.Drawing.Size(107, 25);
            this.BtnPersonajes.TabIndex = 2;
            this.BtnPersonajes.Text = "&Personajes";
            this.BtnPersonajes.UseVisualStyleBackColor = true;
            this.BtnPersonajes.Click += new System.EventHandler(this.BtnPersonajes_Click);
            // 
            // BtnSalir
            // 
            this.BtnSalir.AccessibleDescription = "Salir";
            this.BtnSalir.AccessibleName = "Salir";
            this.BtnSalir.AutoSize = true;
            this.BtnSalir.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnSalir.ForeColor = System.Drawing.SystemColors.WindowText;
            this.BtnSalir.Location = new System.Drawing.Point(93, 131);
            this.BtnSalir.Name = "BtnSalir";
            this.BtnSalir.Size = new System.Drawing.Size(107, 25);
            this.BtnSalir.TabIndex = 3;
            this.BtnSalir.Text = "&Salir";
            this.BtnSalir.UseVisualStyleBackColor = true;
            this.BtnSalir.Click += new System.EventHandler(this.BtnSalir_Click);
            // 
            // gbAdministracion
            // 
            this.gbAdministracion.AccessibleDescription = " ";
            this.gbAdministracion.AccessibleName = " ";
            this.gbAdministracion.BackColor = System.Drawing.Color.Transparent;
            this.gbAdministracion.Controls.Add(this.BtnSalir);
            this.gbAdministracion.Controls.Add(this.BtnPersonajes);
            this.gbAdministracion.Controls.Add(this.BtnMuds);
            this.gbAdministracion.Controls.Add(this.BtnConectar);
            this.gbAdministracion.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbAdministracion.ForeColor = System.Drawing.Color.White;
            this.gbAdministracion.Location = new System.Drawing.Point(11, 8);
            this.gbAdministracion.Name = "gbAdministracion";
            this.gbAdministracion.Size = new System.Drawing.Size(278, 186);
            this.gbAdministracion.TabIndex = 4;
            this.gbAdministracion.TabStop = false;
            // 
            // FrmPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.ClientSize = new System.Drawing.Size(319, 226);
            this.Controls.Add(this.gbAdministracion);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FrmPrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "OmniMud";
            this.Load += new System.EventHandler(this.FrmPrincipal_Load);
            this.Activated += new System.EventHandler(this.FrmPrincipal_Activated);
            this.gbAdministracion.ResumeLayout(false);
            this.gbAdministracion.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button BtnConectar;
        private System.Windows.Forms.Button BtnMuds;
        private System.Windows.Forms.Button BtnPersonajes;
        private System.Windows.Forms.Button BtnSalir;
        private System.Windows.Forms.GroupBox gbAdministracion;
    }
}
