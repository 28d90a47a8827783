/*
 * Collects a name, an e-mail and a free-text report, checks them, and sends them as a bug report
 * or a suggestion through the Reporting client, together with the product version, the current
 * time, a per-install GUID and an OS description. Constructors call InitializeComponent first,
 * then set ReportType, which retitles the form, the report label and the send button, and then
 * load or create the stored personal info. On Load, the stored name and e-mail fill the fields and
 * the first empty field gets focus. Show(Form) hides the owner while the form is open, and
 * FormClosed shows the owner again.
 */
using System;
using System.Windows.Forms;
using omnimud.OmnimudReporting;
using System.Text.RegularExpressions;
using System.Text;
using System.Diagnostics; 

namespace omnimud
{
    public partial class FrmReports : Form
    {
        /// <summary>
        /// Chooses both the wording in the ReportType setter and which Reporting method
        /// BtnEnviar_Click calls.
        /// </summary>
        public enum ReportTypes
        {
            Bug = 0,
            Suggestion = 1
        }

        /// <summary>
        /// Written only by the ReportType setter, so the stored type and the visible captions stay
        /// matched.
        /// </summary>
        private ReportTypes _report_type;

        public ReportTypes ReportType
        {
            get
            {
                return _report_type;
            }
            // Touches LblReport and BtnEnviar, so it must run after InitializeComponent has
            // created them. Both constructors keep that order.
            set
            {
                _report_type = value;

                switch (value)
                {
                    case ReportTypes.Bug:
                        this.Text = "Enviar error";
                        this.LblReport.Text = "&Error (*):";
                        this.LblReport.AccessibleDescription = this.LblReport.AccessibleName = "Error (*):";
                        this.BtnEnviar.Text = "&Enviar error";
                        this.BtnEnviar.AccessibleDescription = this.BtnEnviar.AccessibleName = "Enviar error";
                        break;
                    case ReportTypes.Suggestion:
                        this.Text = "Enviar sugerencia";
                        this.LblReport.AccessibleDescription = this.LblReport.AccessibleName = "Sugerencia (*):";
                        this.LblReport.Text = "&Sugerencia (*):";
                        this.BtnEnviar.Text = "&Enviar sugerencia";
                        this.BtnEnviar.AccessibleDescription = this.BtnEnviar.AccessibleName = "Enviar sugerencia";
                        break;
                }
            }
        }
        /// <summary>
        /// Set in both branches of LoadPersonalInfo, so it is non-null once either constructor
        /// returns. Its Guid goes out with every report.
        /// </summary>
        private CPersonalInfo _personal_info; 

        public FrmReports()
        {
            InitializeComponent();
            this.ReportType = ReportTypes.Bug;
            LoadPersonalInfo();
        }
        public FrmReports( ReportTypes _rpt )
        {
            InitializeComponent();
            this.ReportType = _rpt;
            LoadPersonalInfo(); 
        }
        /// <summary>
        /// When no record is stored, a new one gets a fresh GUID and is saved through
        /// CRegistro.SetPersonalInfo before it is used. Name and Email stay unset on that new
        /// record, so Load leaves the fields empty.
        /// </summary>
        private void LoadPersonalInfo()
        {
            CPersonalInfo _info = CRegistro.GetPersonalInfo();
            if (_info == null)
            {
                _info = new CPersonalInfo();
                _info.Guid = Guid.NewGuid().ToString();
                CRegistro.SetPersonalInfo( _info ); 
                this._personal_info = _info; 
            }
            else
            {
                this._personal_info = _info; 
            }
        }
        /// <summary>
        /// Owner must be set before base.Show() so that FrmReports_FormClosed can bring the hidden
        /// owner back. Passing null throws before anything is shown.
        /// </summary>
        public void Show( Form own )
        {
            if (own == null)
                throw new ArgumentNullException("Own no puede ser un valor nulo. Debe corresponder a un formulario propietario.\n"); 
            base.Owner = own;
            base.Show();
            own.Hide();
        }

        /// <summary>
        /// Runs every check before reporting, so one dialog lists all problems. Focus goes to the
        /// first failing field in the order name, e-mail, report. Example: a blank name and a blank
        /// e-mail give three messages, because the blank e-mail also fails the format check, and
        /// focus goes to TxtNombre.
        /// </summary>
        private void BtnEnviar_Click(object sender, EventArgs e)
        {
            StringBuilder _error_messages = new StringBuilder();
            TextBox _focus_on_control = null;

            if (this.TxtNombre.Text.Trim().Length == 0)
            {
                _error_messages.Append("El nombre es obligatorio.\n");
                _focus_on_control = this.TxtNombre;
            }
            if (this.TxtEmail.Text.Trim().Length == 0)
            {
                _error_messages.Append("El e-mail es obligatorio.\n");
                if (_focus_on_control == null)
                    _focus_on_control = this.TxtEmail;
            }
            if (!Regex.IsMatch(this.TxtEmail.Text.Trim(), @"^([\w\d\-\.]+)@{1}(([\w\d\-_]{1,67})|(([\w\d\-_]+\.)+[\w\d\-]{1,67}))\.(([a-zA-Z\d]{2,})(\.[a-zA-Z\d]{2})?)$"))
            {
                _error_messages.Append("El e-mail tiene un formato incorrecto. Asegúrate de haberlo escrito correctamente.\n");
                if (_focus_on_control == null)
                    _focus_on_control = this.TxtEmail;
            }
            if (this.TxtReport.Text.Trim().Length == 0)
            {
                _error_messages.Append("Debes introducir "+ ((_report_type == ReportTypes.Bug) ? "el error" : "la sugerencia") +".\n");
                if (_focus_on_control == null)
                    _focus_on_control = this.TxtReport;
            }

            // When validation fails, the form stays open so the user can correct the input.
            if (_error_messages.Length > 0)
            {
                MessageBox.Show(_error_messages.ToString(), "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (_focus_on_control != null)
                    _focus_on_control.Select();
            }
            else
            {
                try
                {
                    Reporting _reporting = new Reporting();
                    Object _returned = null;
                    // Both calls build the OS text from COsInfo Name, Edition and ServicePack
                    // joined by single spaces.
                    if (_report_type == ReportTypes.Bug)
                    {
                        _returned = _reporting.SendError(
                            Application.ProductVersion,
                            DateTime.Now,
                            _personal_info.Guid,
                            COsInfo.Name + " " + COsInfo.Edition + " " + COsInfo.ServicePack,
                            this.TxtNombre.Text,
                            this.TxtEmail.Text,
                            this.TxtReport.Text,
                            null,
                            null,
                            null,
                            null,
                            1); 

                    }
                    else
                    {
                        _returned = _reporting.SendSuggestion(Application.ProductVersion,
                            DateTime.Now,
                            _personal_info.Guid,
                            COsInfo.Name + " " + COsInfo.Edition + " " + COsInfo.ServicePack,
                            this.TxtNombre.Text,
                            this.TxtEmail.Text,
                            this.TxtReport.Text);
                    }
                    // A string result is shown as the failure text. For a bug, any other result is
                    // cast to int and shown as the report identifier. A result that is neither
                    // string nor int makes that cast throw, and the general handler below catches
                    // it.
                    if (_returned is string)
                    {
                        MessageBox.Show("Error al enviar "+ ((ReportType == ReportTypes.Bug) ? "el error" : "la sugerencia") + ": " + (string)_returned, "Omnimud", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.Close();                       
                    }
                    else
                    {
                        if (this.ReportType == ReportTypes.Bug)
                            MessageBox.Show("Error enviado satisfactoriamente. El identificador para tu error es: " + ((int)_returned).ToString() + ". Apunta este identificador, para futuras referencias acerca de este error.\nGracias por tu colaboración!", "Omnimud", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            MessageBox.Show("Sugerencia enviada satisfactoriamente.\n¡Gracias por tu colaboración!\n", "OmniMud", MessageBoxButtons.OK, MessageBoxIcon.Information); 
                    }
                }
                catch (System.Net.WebException ex)
                {
                    // WebException is caught before Exception so that network failures show a
                    // short message without the stack trace.
                    MessageBox.Show("Error al enviar tu "+ ((ReportType == ReportTypes.Bug) ? "error" : "sugerencia") +". " + ex.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error extraño al enviar "+ ((ReportType == ReportTypes.Bug) ? "el error" : "la sugerencia") + ": " + ex.Message + ".\nPila: " + ex.StackTrace + "\n\nEnvíame esta pantalla de error a soporte@reports.example para intentar averiguar qué ha pasado. Gracias.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // Runs after every outcome of a send that passed validation, so the form
                    // closes on success and on failure alike.
                    this.Close();
                }
            }
        }

        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmReports_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Brings back the owner that Show(Form) hid.
            if (base.Owner != null)
                base.Owner.Show();
            if (!this.IsDisposed && !this.Disposing)
                this.Dispose(true);

            GC.Collect(); 
        }

        /// <summary>
        /// Only non-empty stored values replace the field text. Focus then goes to the name field
        /// if it is empty, otherwise to the e-mail field if that is empty, otherwise to the report
        /// box.
        /// </summary>
        private void FrmReports_Load(object sender, EventArgs e)
        {
            if (_personal_info != null)
            {
                if (!String.IsNullOrEmpty(_personal_info.Name))
                    this.TxtNombre.Text = _personal_info.Name;
                if (!String.IsNullOrEmpty(_personal_info.Email))
                    this.TxtEmail.Text = _personal_info.Email;

                if (this.TxtNombre.TextLength <= 0)
                    this.TxtNombre.Select();
                else if (this.TxtEmail.TextLength <= 0)
                    this.TxtEmail.Select();
                else
                    this.TxtReport.Select(); 
            }
        }
    }
}
