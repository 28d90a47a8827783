/*
 * Dialog for adding a new mud entry or editing an existing one, saving its fields through
 * CRegistro. The constructor used sets TipoForm and, when editing, copies the CMud values into the
 * text boxes; the Load handler then fills the rules combo and selects the stored rule. On accept,
 * the fields are trimmed and validated, and all errors are shown together in one message box.
 * Otherwise the entry is written with AddMud or a chain of SetMudValue calls, and the form closes
 * with DialogResult.OK only if every write reports success.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using OmnimudCommonRules;
#endregion
namespace omnimud
{
	public class FrmAddEditMud : Form
	{
		/// <summary>
		/// TipoForm holds one of these two values; the Load and accept handlers only ask whether it
		/// equals TIPO_FORM_EDITAR.
		/// </summary>
		public const int TIPO_FORM_AGREGAR = 0;
		public const int TIPO_FORM_EDITAR = 1;
		public int TipoForm;
		/// <summary>
		/// Set only by the editing constructor and null in add mode, so every read of it sits
		/// behind a TipoForm == TIPO_FORM_EDITAR check.
		/// </summary>
		private CMud mud;

		#region Controles
		private IContainer components;
		private Label LblNombre;
		public TextBox TxtNombre;
		private Label LblHost;
		public TextBox TxtHost;
		private Label LblPuerto;
		public TextBox TxtPuerto;
		private Label LblSaveCommand;
		private Label LblQuitCommand;
		public TextBox TxtQuitCommand;
		private Button BtnAceptar;
		private Button BtnCancelar;
		public TextBox TxtSaveCommand;
		private ComboBox CmbRules;
		private Label LblRules;
		private Label LblDirectory;
		private TextBox TxtSound;
		private Button BtnExaminar;
		#endregion

	#region Propiedades
	#endregion

		#region Métodos Públicos

		#region Constructores
		public FrmAddEditMud()
		{
			InitializeComponent();
			this.TipoForm = TIPO_FORM_AGREGAR;
			this.Text = "Agregar nuevo mud";

			return;
		}

		public FrmAddEditMud(CMud MudAEditar)
		{
			InitializeComponent();
			this.mud = MudAEditar;
			this.TipoForm = TIPO_FORM_EDITAR;
			this.Text = "Editando " + this.mud.Name;
			this.TxtNombre.Text = this.mud.Name;
			this.TxtHost.Text= this.mud.Host;
			this.TxtPuerto.Text = this.mud.Port.ToString();
			this.TxtSaveCommand.Text = this.mud.SaveCommand;
			this.TxtQuitCommand.Text = this.mud.QuitCommand;
			this.TxtSound.Text = this.mud.SoundDirectory;
			// Only direct children of the form are visited, which covers every TextBox because
			// InitializeComponent adds each one to this.Controls.
			foreach (object c in this.Controls)
				if (c is TextBox)
					((TextBox)c).SelectAll();
			return;
		}

		#endregion
		#endregion
		#region Manejadores de Eventos locales

		private void BtnCancelar_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void BtnAceptar_Click(object sender, EventArgs e)
		{
			// Collects one line per failed check, e.g. an empty name plus port "70000" yields two
			// lines in a single message box.
			StringBuilder msgerr = new StringBuilder();
			int puerto = 0;

			//sacamos espacios en blanco de algunos strings.
			this.TxtNombre.Text = this.TxtNombre.Text.Trim();
			// Fields are trimmed in place before the checks, so the values written to the registry
			// are the trimmed ones.
			this.TxtHost.Text = this.TxtHost.Text.Trim();
			this.TxtPuerto.Text= this.TxtPuerto.Text.Trim();
			this.TxtSaveCommand.Text= this.TxtSaveCommand.Text.Trim();
			this.TxtQuitCommand.Text= this.TxtQuitCommand.Text.Trim();
			this.TxtSound.Text = this.TxtSound.Text.Trim();

			//nombre
			if (this.TxtNombre.Text.Length == 0)
				msgerr.Append("Debes introducir el name del mud.\n");
			else if (this.TxtNombre.Text.Length < 3)
				msgerr.Append("El name del mud debe tener entre 3 y 255 caracteres.\n");
			
			//host
			if (this.TxtHost.Text.Length == 0)
				msgerr.Append("Debes introducir la IP o el name de dominio para este mud.\n");
			

			//puerto
			if (!Int32.TryParse(this.TxtPuerto.Text, out puerto))
				msgerr.Append("El número de puerto no es válido.\n");
			else if (puerto < 1 || puerto > 65535)
				msgerr.Append("El puerto debe estar comprendido entre 1 y 65535.\n");

			//directorio de sonidos de un mud nuevo; al editar se comprueba más abajo
			if (this.TipoForm != TIPO_FORM_EDITAR && this.TxtSound.Text != string.Empty && !new System.IO.DirectoryInfo(this.TxtSound.Text).Exists)
				msgerr.Append("El directorio de sonidos especificado no existe. Asegúrate de haberlo escrito correctamente.\n");
			
			// Any validation message stops the handler here, before any registry write.
			if (msgerr.Length > 0) //hay errores
			{
				MessageBox.Show(msgerr.ToString(), "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			//Realizamos las inserciones o actualizaciones
			if (this.TipoForm == TIPO_FORM_EDITAR)
			{
				//comprobamos que el name del mud no se haya cambiado a uno que ya existe
				if (this.mud.Name != this.TxtNombre.Text &&
					CRegistro.GetMudId(this.TxtNombre.Text) != null)
				{
					// The duplicate-name lookup runs only when the name differs from the one being
					// edited, so keeping the same name never collides with itself.
					MessageBox.Show("Ya existe un mud con el nuevo name especificado para " +  this.mud.Name + ".\n",
						"¡error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
					this.TxtNombre.Focus();
					this.TxtNombre.SelectAll();
					return;
				}
				// In add mode this directory check already ran with the other validations; in edit
				// mode it runs here, after the duplicate-name check.
				if (this.TxtSound.Text != string.Empty && !new System.IO.DirectoryInfo(this.TxtSound.Text).Exists)
				{
					MessageBox.Show("El directorio de sonidos especificado no existe. Asegúrate de haberlo escrito correctamente.\n",
						"¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// The || chain stops at the first SetMudValue that returns false, so fields
				// earlier in the chain keep their new values when the error appears. Combo index 0
				// ("ninguna") is stored as an empty ProcessRules string.
				if(!CRegistro.SetMudValue(this.mud.ID,"name",this.TxtNombre.Text)||
					!CRegistro.SetMudValue(this.mud.ID,"host",this.TxtHost.Text)||
					!CRegistro.SetMudValue(this.mud.ID,"port",puerto)||
					!CRegistro.SetMudValue(this.mud.ID,"SaveCommand",this.TxtSaveCommand.Text)||
					!CRegistro.SetMudValue(this.mud.ID,"QuitCommand",this.TxtQuitCommand.Text)||
					!CRegistro.SetMudValue(this.mud.ID, "ProcessRules", CmbRules.SelectedIndex == 0 ? "" : CmbRules.SelectedItem.ToString())||
					!CRegistro.SetMudValue(this.mud.ID, "SoundDirectory", this.TxtSound.Text))
				{
					MessageBox.Show("Error al actualizar la información sobre este mud.\n",
						"¡error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

			}
			else
			{
				// Same mapping as when editing: combo index 0 is saved as an empty rule name.
				if(!CRegistro.AddMud(this.TxtNombre.Text, this.TxtHost.Text, puerto, this.TxtSaveCommand.Text, this.TxtQuitCommand.Text, CmbRules.SelectedIndex == 0 ? "" : CmbRules.SelectedItem.ToString(), this.TxtSound.Text))
				{
					MessageBox.Show("Error al introducir el nuevo mud.\n", "error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}

			//si no hay problemas, se liquida el formulario.

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void FrmAddEditMud_Load(object sender, EventArgs e)
		{
			// "ninguna" is added first so it is always index 0, the entry both save paths turn
			// into "".
			this.CmbRules.Items.Add("ninguna");
			//annadimos las normas a la lista
			foreach (OmnimudCommonRules.IRule rule in CProcessRules.GetProcessRules())
				this.CmbRules.Items.Add(rule.Name);

			//establecemos el valor predeterminado del combo
			if (TipoForm == TIPO_FORM_EDITAR && !String.IsNullOrEmpty(mud.ProcessRule))
				this.CmbRules.SelectedItem = mud.ProcessRule.Substring(0, 1).ToUpper() + mud.ProcessRule.Substring(1);
			else
				this.CmbRules.SelectedIndex = 0;

			//si la norma guardada ya no existe, se usa la primera opción
			if (this.CmbRules.SelectedIndex == -1)
				this.CmbRules.SelectedIndex = 0;
		}

		/// <summary>
		/// The chosen folder is checked for existence before it replaces TxtSound; cancelling or an
		/// empty path leaves the text unchanged.
		/// </summary>
		private void BtnExaminar_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog browser = new FolderBrowserDialog();
			browser.Description = "Directorio de sonidos";
			browser.RootFolder = Environment.SpecialFolder.Desktop;
			browser.SelectedPath = Application.StartupPath;
			browser.ShowNewFolderButton = true;
			if (browser.ShowDialog() == DialogResult.OK && browser.SelectedPath != string.Empty)
			{
				if (!new System.IO.DirectoryInfo(browser.SelectedPath).Exists)
				{
					MessageBox.Show("El directorio seleccionado no existe.", "¡Error!",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
					this.TxtSound.Text = browser.SelectedPath;
			}
			// The dialog is disposed on every path, including when it was cancelled.
			browser.Dispose();
		}
		#endregion

		#region Diseño del formulario

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Tab indexes 0 to 16 follow the label/field pairs from top to bottom. AcceptButton and
		/// CancelButton make Enter and Escape trigger Aceptar and Cancelar.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmAddEditMud));
			this.LblNombre = new Label();
			this.TxtNombre = new TextBox();
			this.LblHost = new Label();
			this.TxtHost = new TextBox();
			this.LblPuerto = new Label();
			this.TxtPuerto = new TextBox();
			this.LblSaveCommand = new Label();
			this.TxtSaveCommand = new TextBox();
			this.LblQuitCommand = new Label();
			this.TxtQuitCommand = new TextBox();
			this.BtnAceptar = new Button();
			this.BtnCancelar = new Button();
			this.CmbRules = new ComboBox();
			this.LblRules = new Label();
			this.LblDirectory = new Label();
			this.TxtSound = new TextBox();
			this.BtnExaminar = new Button();
			this.SuspendLayout();

			//nombre
			this.LblNombre.AccessibleDescription = "Nombre (*):";
			this.LblNombre.AccessibleName = "Nombre (*): ";
			this.LblNombre.AutoSize = true;
			this.LblNombre.BackColor = Color.Transparent;
			this.LblNombre.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LblNombre.ForeColor = Color.White;
			this.LblNombre.Location = new Point(15, 12);
			this.LblNombre.Name = "LblNombre";
			this.LblNombre.Size = new Size(82, 15);
			this.LblNombre.TabIndex = 0;
			this.LblNombre.Text = "&Nombre (*):";

			this.TxtNombre.AccessibleDescription = "Nombre (*):";
			this.TxtNombre.AccessibleName = "Nombre (*):";
			this.TxtNombre.Location = new Point(262, 12);
			this.TxtNombre.MaxLength = 255;
			this.TxtNombre.Name = "TxtNombre";
			this.TxtNombre.Size = new Size(214, 20);
			this.TxtNombre.TabIndex = 1;

			//host
			this.LblHost.AccessibleDescription = "Dirección (IP / dominio) (*):";
			this.LblHost.AccessibleName = "Dirección (IP / dominio) (*):";
			this.LblHost.AutoSize = true;
			this.LblHost.BackColor = Color.Transparent;
			this.LblHost.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LblHost.ForeColor = Color.White;
			this.LblHost.Location = new Point(15, 45);
			this.LblHost.Name = "LblHost";
			this.LblHost.Size = new Size(183, 15);
			this.LblHost.TabIndex = 2;
			this.LblHost.Text = "&Dirección (IP / dominio) (*):";

			this.TxtHost.AccessibleDescription = "Dirección (IP / dominio) (*):";
			this.TxtHost.AccessibleName = "Dirección (IP / dominio) (*):";
			this.TxtHost.Location = new Point(262, 44);
			this.TxtHost.MaxLength = 255;
			this.TxtHost.Name = "TxtHost";
			this.TxtHost.Size = new Size(214, 20);
			this.TxtHost.TabIndex = 3;

			//puerto
			this.LblPuerto.AccessibleDescription = "Puerto (*):";
			this.LblPuerto.AccessibleName = "Puerto (*):";
			this.LblPuerto.AutoSize = true;
			this.LblPuerto.BackColor = Color.Transparent;
			this.LblPuerto.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LblPuerto.ForeColor = Color.White;
			this.LblPuerto.Location = new Point(15, 80);
			this.LblPuerto.Name = "LblPuerto";
			this.LblPuerto.Size = new Size(73, 15);
			this.LblPuerto.TabIndex = 4;
			this.LblPuerto.Text = "&Puerto (*):";

			this.TxtPuerto.AccessibleDescription = "Puerto (*):";
			this.TxtPuerto.AccessibleName = "Puerto (*):";
			this.TxtPuerto.Location = new Point(262, 79);
			this.TxtPuerto.MaxLength = 5;
			this.TxtPuerto.Name = "TxtPuerto";
			this.TxtPuerto.Size = new Size(214, 20);
			this.TxtPuerto.TabIndex = 5;

			//comando para salvar
			this.LblSaveCommand.AccessibleDescription = "Comando para salvar la partida:";
			this.LblSaveCommand.AccessibleName = "Comando para salvar la partida";
			this.LblSaveCommand.AutoSize = true;
			this.LblSaveCommand.BackColor = Color.Transparent;
			this.LblSaveCommand.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LblSaveCommand.ForeColor = Color.White;
			this.LblSaveCommand.Location = new Point(15, 113);
			this.LblSaveCommand.Name = "LblSaveCommand";
			this.LblSaveCommand.Size = new Size(212, 15);
			this.LblSaveCommand.TabIndex = 6;
			this.LblSaveCommand.Text = "Comando para sa&lvar la partida:";

			this.TxtSaveCommand.AccessibleDescription = "Comando para salvar la partida:";
			this.TxtSaveCommand.AccessibleName = "Comando para salvar la partida";
			this.TxtSaveCommand.Location = new Point(262, 113);
			this.TxtSaveCommand.MaxLength = 255;
			this.TxtSaveCommand.Name = "TxtSaveCommand";
			this.TxtSaveCommand.Size = new Size(214, 20);
			this.TxtSaveCommand.TabIndex = 7;

			//comando para salir
			this.LblQuitCommand.AccessibleDescription = "Comando para salir del mud";
			this.LblQuitCommand.AccessibleName = "Comando para salir del mud";
			this.LblQuitCommand.AutoSize = true;
			this.LblQuitCommand.BackColor = Color.Transparent;
			this.LblQuitCommand.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LblQuitCommand.ForeColor = Color.White;
			this.LblQuitCommand.Location = new Point(15, 149);
			this.LblQuitCommand.Name = "LblQuitCommand";
			this.LblQuitCommand.Size = new Size(189, 15);
			this.LblQuitCommand.TabIndex = 8;
			this.LblQuitCommand.Text = "Comando para &salir del mud";

			this.TxtQuitCommand.AccessibleDescription = "Comando para salir del mud";
			this.TxtQuitCommand.AccessibleName = "Comando para salir del mud";
			this.TxtQuitCommand.Location = new Point(262, 148);
			this.TxtQuitCommand.MaxLength = 255;
			this.TxtQuitCommand.Name = "TxtQuitCommand";
			this.TxtQuitCommand.Size = new Size(214, 20);
			this.TxtQuitCommand.TabIndex = 9;

			//botones
			this.BtnAceptar.AccessibleDescription = "Aceptar";
			this.BtnAceptar.AccessibleName = "Aceptar";
			this.BtnAceptar.AutoSize = true;
			this.BtnAceptar.Location = new Point(262, 255);
			this.BtnAceptar.Name = "BtnAceptar";
			this.BtnAceptar.Size = new Size(93, 23);
			this.BtnAceptar.TabIndex = 15;
			this.BtnAceptar.Text = "&Aceptar";
			this.BtnAceptar.UseVisualStyleBackColor = true;
			this.BtnAceptar.Click += new EventHandler(this.BtnAceptar_Click);

			this.BtnCancelar.AccessibleDescription = "Cancelar";
			this.BtnCancelar.AccessibleName = "Cancelar";
			this.BtnCancelar.AutoSize = true;
			this.BtnCancelar.DialogResult = DialogResult.Cancel;
			this.BtnCancelar.Location = new Point(376, 255);
			this.BtnCancelar.Name = "BtnCancelar";
			this.BtnCancelar.Size = new Size(100, 23);
			this.BtnCancelar.TabIndex = 16;
			this.BtnCancelar.Text = "&Cancelar";
			this.BtnCancelar.UseVisualStyleBackColor = true;
			this.BtnCancelar.Click += new EventHandler(this.BtnCancelar_Click);

			//normas de procesamiento
			this.CmbRules.AccessibleDescription = "Directivas de procesamiento";
			this.CmbRules.DropDownStyle = ComboBoxStyle.DropDownList;
			this.CmbRules.FormattingEnabled = true;
			this.CmbRules.Location = new Point(262, 182);
			this.CmbRules.Name = "CmbRules";
			this.CmbRules.Size = new Size(214, 21);
			this.CmbRules.TabIndex = 11;

			this.LblRules.AccessibleDescription = "Directivas de procesamiento";
			this.LblRules.AutoSize = true;
			this.LblRules.BackColor = Color.Transparent;
			this.LblRules.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LblRules.ForeColor = Color.White;
			this.LblRules.Location = new Point(15, 183);
			this.LblRules.Name = "LblRules";
			this.LblRules.Size = new Size(189, 15);
			this.LblRules.TabIndex = 10;
			this.LblRules.Text = "D&irectivas de procesamiento";

			//directorio de sonidos
			this.LblDirectory.AccessibleDescription = "Directorio de sonidos";
			this.LblDirectory.AutoSize = true;
			this.LblDirectory.BackColor = Color.Transparent;
			this.LblDirectory.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LblDirectory.ForeColor = Color.White;
			this.LblDirectory.Location = new Point(15, 221);
			this.LblDirectory.Name = "LblDirectory";
			this.LblDirectory.Size = new Size(144, 15);
			this.LblDirectory.TabIndex = 12;
			this.LblDirectory.Text = "&Directorio de sonidos";

			this.TxtSound.AccessibleDescription = "Directorio de sonidos";
			this.TxtSound.Location = new Point(262, 221);
			this.TxtSound.Name = "TxtSound";
			this.TxtSound.Size = new Size(100, 20);
			this.TxtSound.TabIndex = 13;

			this.BtnExaminar.AccessibleDescription = "Examinar...";
			this.BtnExaminar.AutoSize = true;
			this.BtnExaminar.Location = new Point(376, 221);
			this.BtnExaminar.Name = "BtnExaminar";
			this.BtnExaminar.Size = new Size(75, 23);
			this.BtnExaminar.TabIndex = 14;
			this.BtnExaminar.Text = "&Examinar...";
			this.BtnExaminar.UseVisualStyleBackColor = true;
			this.BtnExaminar.Click += new EventHandler(this.BtnExaminar_Click);

			//formulario
			this.AcceptButton = this.BtnAceptar;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = global::omnimud.Properties.Resources.fondograde2;
			this.CancelButton = this.BtnCancelar;
			this.ClientSize = new Size(492, 307);
			this.Controls.Add(this.BtnExaminar);
			this.Controls.Add(this.TxtSound);
			this.Controls.Add(this.LblDirectory);
			this.Controls.Add(this.LblRules);
			this.Controls.Add(this.CmbRules);
			this.Controls.Add(this.BtnCancelar);
			this.Controls.Add(this.BtnAceptar);
			this.Controls.Add(this.TxtQuitCommand);
			this.Controls.Add(this.LblQuitCommand);
			this.Controls.Add(this.TxtSaveCommand);
			this.Controls.Add(this.LblSaveCommand);
			this.Controls.Add(this.TxtPuerto);
			this.Controls.Add(this.LblPuerto);
			this.Controls.Add(this.TxtHost);
			this.Controls.Add(this.LblHost);
			this.Controls.Add(this.TxtNombre);
			this.Controls.Add(this.LblNombre);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FrmAddEditMud";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "AddEditMud";
			this.Load += new EventHandler(this.FrmAddEditMud_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

	}
}
