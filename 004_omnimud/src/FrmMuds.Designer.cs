namespace omnimud
{
    partial class FrmMuds
    {
        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMuds));
            this.LblMuds = new System.Windows.Forms.Label();
            this.ListMuds = new System.Windows.Forms.ListView();
            this.BtnAgregar = new System.Windows.Forms.Button();
            this.BtnEditar = new System.Windows.Forms.Button();
            this.BtnQuitar = new System.Windows.Forms.Button();
            this.BtnCerrar = new System.Windows.Forms.Button();
            this.BtnConectar = new System.Windows.Forms.Button();
            this.BtnExportar = new System.Windows.Forms.Button();
            this.BtnImportar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LblMuds
            // 
            this.LblMuds.AccessibleDescription = "Muds:";
            this.LblMuds.AccessibleName = "Muds:";
            this.LblMuds.AutoSize = true;
            this.LblMuds.BackColor = System.Drawing.Color.Transparent;
            this.LblMuds.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblMuds.ForeColor = System.Drawing.Color.White;
            this.LblMuds.Location = new System.Drawing.Point(12, 27);
            this.LblMuds.Name = "LblMuds";
            this.LblMuds.Size = new System.Drawing.Size(46, 15);
            this.LblMuds.TabIndex = 0;
            this.LblMuds.Text = "&Muds:";
            // 
            // ListMuds
            // 
            this.ListMuds.AccessibleDescription = "Muds:";
            this.ListMuds.AccessibleName = "Muds:";
            this.ListMuds.Location = new System.Drawing.Point(68, 27);
            this.ListMuds.MaximumSize = new System.Drawing.Size(400, 100);
            this.ListMuds.MultiSelect = false;
            this.ListMuds.Name = "ListMuds";
            this.ListMuds.ShowGroups = false;
            this.ListMuds.Size = new System.Drawing.Size(400, 100);
            this.ListMuds.TabIndex = 1;
            this.ListMuds.UseCompatibleStateImageBehavior = false;
            this.ListMuds.View = System.Windows.Forms.View.Details;
            this.ListMuds.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ListMuds_MouseDoubleClick);
            this.ListMuds.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListMuds_ColumnClick);
            // 
            // BtnAgregar
            // 
            this.BtnAgregar.AccessibleDescription = "Agregar...";
            this.BtnAgregar.AccessibleName = "Agregar...";
            this.BtnAgregar.AutoSize = true;
            this.BtnAgregar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnAgregar.Location = new System.Drawing.Point(68, 152);
            this.BtnAgregar.Name = "BtnAgregar";
            this.BtnAgregar.Size = new System.Drawing.Size(110, 23);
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
            this.BtnEditar.Location = new System.Drawing.Point(211, 152);
            this.BtnEditar.Name = "BtnEditar";
            this.BtnEditar.Size = new System.Drawing.Size(110, 23);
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
            this.BtnQuitar.Location = new System.Drawing.Point(358, 152);
            this.BtnQuitar.Name = "BtnQuitar";
            this.BtnQuitar.Size = new System.Drawing.Size(110, 23);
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
            this.BtnCerrar.Location = new System.Drawing.Point(211, 228);
            this.BtnCerrar.Name = "BtnCerrar";
            this.BtnCerrar.Size = new System.Drawing.Size(110, 23);
            this.BtnCerrar.TabIndex = 8;
            this.BtnCerrar.Text = "&Cerrar";
            this.BtnCerrar.UseVisualStyleBackColor = true;
            this.BtnCerrar.Click += new System.EventHandler(this.BtnCerrar_Click);
            // 
            // BtnConectar
            // 
            this.BtnConectar.AccessibleDescription = "Conectar";
            this.BtnConectar.AccessibleName = "Conectar";
            this.BtnConectar.AutoSize = true;
            this.BtnConectar.Location = new System.Drawing.Point(68, 190);
            this.BtnConectar.Name = "BtnConectar";
            this.BtnConectar.Size = new System.Drawing.Size(110, 23);
            this.BtnConectar.TabIndex = 5;
            this.BtnConectar.Text = "C&onectar";
            this.BtnConectar.UseVisualStyleBackColor = true;
            this.BtnConectar.Click += new System.EventHandler(this.BtnConectar_Click);
            // 
            // BtnExportar
            // 
            this.BtnExportar.AccessibleDescription = "Exportar";
            this.BtnExportar.AccessibleName = "Exportar";
            this.BtnExportar.Location = new System.Drawing.Point(211, 190);
            this.BtnExportar.Name = "BtnExportar";
            this.BtnExportar.Size = new System.Drawing.Size(110, 23);
            this.BtnExportar.TabIndex = 6;
            this.BtnExportar.Text = "E&xportar";
            this.BtnExportar.UseVisualStyleBackColor = true;
            this.BtnExportar.Click += new System.EventHandler(this.BtnExportar_Click);
            // 
            // BtnImportar
            // 
            this.BtnImportar.AccessibleDescription = "Importar...";
            this.BtnImportar.AccessibleName = "Importar...";
            this.BtnImportar.Location = new System.Drawing.Point(358, 190);
            this.BtnImportar.Name = "BtnImportar";
            this.BtnImportar.Size = new System.Drawing.Size(110, 23);
            this.BtnImportar.TabIndex = 7;
            this.BtnImportar.Text = "Impo&rtar...";
            this.BtnImportar.UseVisualStyleBackColor = true;
            this.BtnImportar.Click += new System.EventHandler(this.BtnImportar_Click);
            // 
            // FrmMuds
            // 
            this.AcceptButton = this.BtnConectar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.CancelButton = this.BtnCerrar;
            this.ClientSize = new System.Drawing.Size(492, 266);
            this.Controls.Add(this.BtnImportar);
            this.Controls.Add(this.BtnExportar);
            this.Controls.Add(this.BtnConectar);
            this.Controls.Add(this.BtnCerrar);
            this.Controls.Add(this.BtnQuitar);
            this.Controls.Add(this.BtnEditar);
            this.Controls.Add(this.BtnAgregar);
            this.Controls.Add(this.ListMuds);
            this.Controls.Add(this.LblMuds);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmMuds";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Lista de muds";
            this.Load += new System.EventHandler(this.FrmMuds_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMuds_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
