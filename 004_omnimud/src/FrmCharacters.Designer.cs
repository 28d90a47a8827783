using System.ComponentModel;
using System.Windows.Forms;

namespace omnimud
{
    public partial class FrmCharacters : Form
    {
        private Button BtnCerrar;
        private Button BtnQuitar;
        private Button BtnEditar;
        private Button BtnAgregar;
        private Label LblCharacters;
        private Button BtnPredeterminado;
        private Button BtnConectar;
        private Button BtnExportar;
        private Button BtnImportar;
        private MenuItem ListMenuAgregar;
        private MenuItem ListMenuEditar;
        private MenuItem ListMenuQuitar;
        private MenuItem ListMenuExportar;
        private string[] DefaultCharacters;        
        private IContainer components = null;
        private TreeView ListCharacters;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCharacters));
            this.BtnCerrar = new System.Windows.Forms.Button();
            this.BtnQuitar = new System.Windows.Forms.Button();
            this.BtnEditar = new System.Windows.Forms.Button();
            this.BtnAgregar = new System.Windows.Forms.Button();
            this.LblCharacters = new System.Windows.Forms.Label();
            this.BtnPredeterminado = new System.Windows.Forms.Button();
            this.BtnConectar = new System.Windows.Forms.Button();
            this.BtnExportar = new System.Windows.Forms.Button();
            this.BtnImportar = new System.Windows.Forms.Button();
            this.ListCharacters = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // BtnCerrar
            // 
            this.BtnCerrar.AccessibleDescription = "Cerrar";
            this.BtnCerrar.AccessibleName = "Cerrar";
            this.BtnCerrar.AutoSize = true;
            this.BtnCerrar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCerrar.Location = new System.Drawing.Point(359, 205);
            this.BtnCerrar.Name = "BtnCerrar";
            this.BtnCerrar.Size = new System.Drawing.Size(107, 23);
            this.BtnCerrar.TabIndex = 15;
            this.BtnCerrar.Text = "&Cerrar";
            this.BtnCerrar.UseVisualStyleBackColor = true;
            this.BtnCerrar.Click += new System.EventHandler(this.BtnCerrar_Click);
            // 
            // BtnQuitar
            // 
            this.BtnQuitar.AccessibleDescription = "Quitar";
            this.BtnQuitar.AccessibleName = "Quitar";
            this.BtnQuitar.AutoSize = true;
            this.BtnQuitar.Location = new System.Drawing.Point(359, 139);
            this.BtnQuitar.Name = "BtnQuitar";
            this.BtnQuitar.Size = new System.Drawing.Size(107, 23);
            this.BtnQuitar.TabIndex = 10;
            this.BtnQuitar.Text = "&Quitar";
            this.BtnQuitar.UseVisualStyleBackColor = true;
            this.BtnQuitar.Click += new System.EventHandler(this.BtnQuitar_Click);
            // 
            // BtnEditar
            // 
            this.BtnEditar.AccessibleDescription = "Editar...";
            this.BtnEditar.AccessibleName = "Editar...";
            this.BtnEditar.AutoSize = true;
            this.BtnEditar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnEditar.Location = new System.Drawing.Point(221, 139);
            this.BtnEditar.Name = "BtnEditar";
            this.BtnEditar.Size = new System.Drawing.Size(107, 23);
            this.BtnEditar.TabIndex = 9;
            this.BtnEditar.Text = "&Editar...";
            this.BtnEditar.UseVisualStyleBackColor = true;
            this.BtnEditar.Click += new System.EventHandler(this.BtnEditar_Click);
            // 
            // BtnAgregar
            // 
            this.BtnAgregar.AccessibleDescription = "Agregar...";
            this.BtnAgregar.AccessibleName = "Agregar...";
            this.BtnAgregar.AutoSize = true;
            this.BtnAgregar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnAgregar.Location = new System.Drawing.Point(85, 139);
            this.BtnAgregar.Name = "BtnAgregar";
            this.BtnAgregar.Size = new System.Drawing.Size(107, 23);
            this.BtnAgregar.TabIndex = 8;
            this.BtnAgregar.Text = "&Agregar...";
            this.BtnAgregar.UseVisualStyleBackColor = true;
            this.BtnAgregar.Click += new System.EventHandler(this.BtnAgregar_Click);
            // 
            // LblCharacters
            // 
            this.LblCharacters.AccessibleDescription = "Personajes:";
            this.LblCharacters.AccessibleName = "Personajes:";
            this.LblCharacters.AutoSize = true;
            this.LblCharacters.BackColor = System.Drawing.Color.Transparent;
            this.LblCharacters.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblCharacters.ForeColor = System.Drawing.Color.Transparent;
            this.LblCharacters.Location = new System.Drawing.Point(8, 22);
            this.LblCharacters.Name = "LblCharacters";
            this.LblCharacters.Size = new System.Drawing.Size(83, 15);
            this.LblCharacters.TabIndex = 6;
            this.LblCharacters.Text = "&Personajes:";
            // 
            // BtnPredeterminado
            // 
            this.BtnPredeterminado.AccessibleDescription = "Marcar como predeterminado";
            this.BtnPredeterminado.AccessibleName = "Marcar como predeterminado";
            this.BtnPredeterminado.AutoSize = true;
            this.BtnPredeterminado.Location = new System.Drawing.Point(85, 172);
            this.BtnPredeterminado.Name = "BtnPredeterminado";
            this.BtnPredeterminado.Size = new System.Drawing.Size(243, 23);
            this.BtnPredeterminado.TabIndex = 11;
            this.BtnPredeterminado.Text = "&Marcar como predeterminado";
            this.BtnPredeterminado.UseVisualStyleBackColor = true;
            this.BtnPredeterminado.Click += new System.EventHandler(this.BtnPredeterminado_Click);
            // 
            // BtnConectar
            // 
            this.BtnConectar.AccessibleDescription = "Conectar";
            this.BtnConectar.AccessibleName = "Conectar";
            this.BtnConectar.Location = new System.Drawing.Point(359, 172);
            this.BtnConectar.Name = "BtnConectar";
            this.BtnConectar.Size = new System.Drawing.Size(107, 23);
            this.BtnConectar.TabIndex = 12;
            this.BtnConectar.Text = "C&onectar";
            this.BtnConectar.UseVisualStyleBackColor = true;
            this.BtnConectar.Click += new System.EventHandler(this.BtnConectar_Click);
            // 
            // BtnExportar
            // 
            this.BtnExportar.AccessibleDescription = "Exportar...";
            this.BtnExportar.AccessibleName = "Exportar...";
            this.BtnExportar.Location = new System.Drawing.Point(103, 205);
            this.BtnExportar.Name = "BtnExportar";
            this.BtnExportar.Size = new System.Drawing.Size(75, 23);
            this.BtnExportar.TabIndex = 13;
            this.BtnExportar.Text = "E&xportar...";
            this.BtnExportar.UseVisualStyleBackColor = true;
            this.BtnExportar.Click += new System.EventHandler(this.BtnExportar_Click);
            // 
            // BtnImportar
            // 
            this.BtnImportar.AccessibleDescription = "Importar...";
            this.BtnImportar.AccessibleName = "Importar...";
            this.BtnImportar.Location = new System.Drawing.Point(238, 205);
            this.BtnImportar.Name = "BtnImportar";
            this.BtnImportar.Size = new System.Drawing.Size(75, 23);
            this.BtnImportar.TabIndex = 14;
            this.BtnImportar.Text = "Impo&rtar...";
            this.BtnImportar.UseVisualStyleBackColor = true;
            this.BtnImportar.Click += new System.EventHandler(this.BtnImportar_Click);
            // 
            // ListCharacters
            // 
            this.ListCharacters.AccessibleDescription = "Personajes";
            this.ListCharacters.AccessibleName = "Personajes";
            this.ListCharacters.Location = new System.Drawing.Point(90, 22);
            this.ListCharacters.Name = "ListCharacters";
            this.ListCharacters.Size = new System.Drawing.Size(376, 99);
            this.ListCharacters.TabIndex = 7;
            this.ListCharacters.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ListCharacters_AfterSelect);
            // 
            // FrmCharacters
            // 
            this.AcceptButton = this.BtnConectar;
            this.AccessibleDescription = "Personajes";
            this.AccessibleName = "Personajes";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
            this.CancelButton = this.BtnCerrar;
            this.ClientSize = new System.Drawing.Size(492, 246);
            this.Controls.Add(this.ListCharacters);
            this.Controls.Add(this.BtnImportar);
            this.Controls.Add(this.BtnExportar);
            this.Controls.Add(this.BtnConectar);
            this.Controls.Add(this.BtnPredeterminado);
            this.Controls.Add(this.BtnCerrar);
            this.Controls.Add(this.BtnQuitar);
            this.Controls.Add(this.BtnEditar);
            this.Controls.Add(this.BtnAgregar);
            this.Controls.Add(this.LblCharacters);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCharacters";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Personajes";
            this.Load += new System.EventHandler(this.FrmCharacters_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmCharacters_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
