namespace omnimud
{
    partial class FrmPrueba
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
            this.TbPestanas = new System.Windows.Forms.TabControl();
            this.SuspendLayout();
            // 
            // TbPestanas
            // 
            this.TbPestanas.Location = new System.Drawing.Point(0, 0);
            this.TbPestanas.Name = "TbPestanas";
            this.TbPestanas.SelectedIndex = 0;
            this.TbPestanas.Size = new System.Drawing.Size(200, 100);
            this.TbPestanas.TabIndex = 0;
            // 
            // FrmPrueba
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.TbPestanas);
            this.Name = "FrmPrueba";
            this.Text = "FrmPrueba";
            this.Load += new System.EventHandler(this.FrmPrueba_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl TbPestanas;
    }
}
