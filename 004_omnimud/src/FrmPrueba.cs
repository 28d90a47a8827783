/*
 * Form with a single empty tab control; its Load handler does nothing.
 */
using System;
using System.Windows.Forms;
using OmnimudCommonRules;

namespace omnimud
{
    public partial class FrmPrueba : Form
    {
        public FrmPrueba()
        {
            InitializeComponent();
        }

        private void FrmPrueba_Load(object sender, EventArgs e)
        {
        }
    }
}
