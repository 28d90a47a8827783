/*
 * Runs a one-form updater: it downloads an XML catalog, compares its version with the running
 * program's version, shows the release details, then downloads the package and runs the operations
 * the catalog lists. Control moves through events. Form load starts the catalog download, its
 * completion handler parses the catalog, the button starts the package download, and that
 * completion handler runs the operations. The u_state field is shared by every step, and the
 * closing handlers read it to decide whether the window may close and whether the temporary files
 * are deleted at once or only after the download client is disposed.
 */
using System;
using System.Windows.Forms;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Xml;
using System.Text;
using ICSharpCode.SharpZipLib.Core;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;

namespace AutoUpdater
{
    public class FrmPrincipal : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox TxtUPdate;
        private System.Windows.Forms.Label LblDetalles;
        private System.Windows.Forms.Button BtnContinuar;
        private System.Windows.Forms.Button BtnCancelar;
       
        [DllImport("jfwapi.dll", EntryPoint = "JFWSayString")]
        public static extern int JFWSayString(string sText, bool iInterrupt);
        
        #region "Variables"

        /// <summary>
        /// Version string of the installed program; CompareVersions compares it with the catalog
        /// version, and it must equal the miniupdate node's version attribute for the mini path to
        /// be taken.
        /// </summary>
        private string program_version;
        private string program_name;
        /// <summary>
        /// Base folder for everything on disk: update.xml, the downloaded package, and every
        /// relative path named in exec, unzip and delete operations.
        /// </summary>
        private string program_path;
        private string xml_file;
        /// <summary>
        /// Package URL taken from the url attribute of either the download node or the miniupdate
        /// node; DownloadUpdate also takes the package file's extension from it.
        /// </summary>
        private string url_descarga;
        /// <summary>
        /// Package size already formatted by GetLength, computed once from the response length so
        /// each progress update can show "X de Y" without asking the server again.
        /// </summary>
        private string tamano_descarga;
        /// <summary>
        /// Extension of the package file without the dot, or empty. The same value names the saved
        /// file and the file DeleteUpdateFiles removes, so both must use it.
        /// </summary>
        private string extension_fich_descarga;
        private string program_proxy;
        /// <summary>
        /// Process id that the killprogramprocess operation stops.
        /// </summary>
        private int program_process_id;
        
        /// <summary>
        /// Holds a point in time, stored as ticks, at which the last speed sample was taken; it is
        /// not a duration despite its type.
        /// </summary>
        private TimeSpan intervalo_descarga;
        private long velocidad_actual;
        /// <summary>
        /// Bytes received at the last speed sample; the next speed is the difference from this over
        /// the elapsed whole seconds.
        /// </summary>
        private long bytes_descarga;

        /// <summary>
        /// Starts as ShowingDetails, the enum's first member, so closing while the catalog is still
        /// downloading needs no confirmation.
        /// </summary>
        private UpdateState u_state;

        private WebClient downloader;
        /// <summary>
        /// The catalog's current node; ProcessXmlCatalog sets it, and PerformXmlOperations and the
        /// success message read it later.
        /// </summary>
        private XmlNode actual;
        /// <summary>
        /// Picks which operation list runs: minioperations when true, operations otherwise.
        /// ProcessXmlCatalog resets it to false before it decides.
        /// </summary>
        private bool miniupdate;

        #endregion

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
            this.TxtUPdate = new System.Windows.Forms.RichTextBox();
            this.LblDetalles = new System.Windows.Forms.Label();
            this.BtnContinuar = new System.Windows.Forms.Button();
            this.BtnCancelar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TxtUPdate
            // 
            this.TxtUPdate.Location = new System.Drawing.Point(160, 15);
            this.TxtUPdate.Name = "TxtUPdate";
            this.TxtUPdate.ReadOnly = true;
            this.TxtUPdate.Size = new System.Drawing.Size(290, 500);
            this.TxtUPdate.TabIndex = 1;
            this.TxtUPdate.Text = "";
            // 
            // LblDetalles
            // 
            this.LblDetalles.AccessibleDescription = "Detalles de la actualización";
            this.LblDetalles.AccessibleName = "Detalles de la actualización:";
            this.LblDetalles.AutoSize = true;
            this.LblDetalles.Location = new System.Drawing.Point(10, 15);
            this.LblDetalles.Name = "LblDetalles";
            this.LblDetalles.Size = new System.Drawing.Size(139, 13);
            this.LblDetalles.TabIndex = 0;
            this.LblDetalles.Text = "Detalles de la actualización:";
            // 
            // BtnContinuar
            // 
            this.BtnContinuar.AccessibleDescription = "Descargar actualización";
            this.BtnContinuar.AccessibleName = "Descargar actualización";
            this.BtnContinuar.AutoSize = true;
            this.BtnContinuar.Location = new System.Drawing.Point(10, 525);
            this.BtnContinuar.Name = "BtnContinuar";
            this.BtnContinuar.Size = new System.Drawing.Size(131, 23);
            this.BtnContinuar.TabIndex = 2;
            this.BtnContinuar.Text = "&Descargar actualización";
            this.BtnContinuar.UseVisualStyleBackColor = true;
            this.BtnContinuar.Click += new System.EventHandler(this.BtnContinuar_Click);
            // 
            // BtnCancelar
            // 
            this.BtnCancelar.AccessibleDescription = "Cancelar";
            this.BtnCancelar.AccessibleName = "Cancelar";
            this.BtnCancelar.AutoSize = true;
            this.BtnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancelar.Location = new System.Drawing.Point(375, 525);
            this.BtnCancelar.Name = "BtnCancelar";
            this.BtnCancelar.Size = new System.Drawing.Size(75, 23);
            this.BtnCancelar.TabIndex = 3;
            this.BtnCancelar.Text = "&Cancelar";
            this.BtnCancelar.UseVisualStyleBackColor = true;
            this.BtnCancelar.Click += new System.EventHandler(this.BtnCancelar_Click);
            // 
            // FrmPrincipal
            // 
            this.AcceptButton = this.BtnContinuar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BtnCancelar;
            this.ClientSize = new System.Drawing.Size(492, 666);
            this.Controls.Add(this.BtnCancelar);
            this.Controls.Add(this.BtnContinuar);
            this.Controls.Add(this.LblDetalles);
            this.Controls.Add(this.TxtUPdate);
            this.Name = "FrmPrincipal";
            this.Text = "AutoActualizador";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPrincipal_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmPrincipal_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Keeps the caller's arguments only; no network work starts until the Load event fires.
        /// </summary>
        public FrmPrincipal(string ver, string p_name, string p_path, int p_id, string xmlf, string p_proxy)
        {
            this.InitializeComponent();
            
            program_version = ver;
            program_name = p_name;
            program_path = p_path;
            program_process_id = p_id;
            xml_file = xmlf;
            program_proxy = p_proxy;
        }

        /// <summary>
        /// Returns true only when the catalog version is strictly newer. Parts are compared
        /// numerically one position at a time, and a missing part counts as 0. Example: "1.2" vs
        /// "1.10" compares 2 with 10 and returns true; "1.2" vs "1.2.0" finds every part equal and
        /// returns false.
        /// </summary>
        private bool CompareVersions(string current, string FromXml)
        {
            string[] current_number;
            string[] XmlVersion;

            current_number = current.Split('.');
            XmlVersion = FromXml.Split('.');
            // Runs to the length of the longer version so that trailing parts still count, e.g.
            // "1.2" vs "1.2.1" returns true on the third part.
            for (int i = 0; i < current_number.Length || i < XmlVersion.Length; i++)
            {
                int parte_actual = (i < current_number.Length) ? int.Parse(current_number[i]) : 0;
                int parte_xml = (i < XmlVersion.Length) ? int.Parse(XmlVersion[i]) : 0;
                if (parte_xml != parte_actual)
                    return parte_xml > parte_actual;
            }
            return false;
        }
        /// <summary>
        /// Formats a byte count with one truncated decimal digit and a comma as separator. Example:
        /// 1536 bytes gives entero 1, remainder 512, and 10*512/1024 = 5, so "1,5 KB"; 3,670,016
        /// bytes gives 3 and 10*524,288/1,048,576 = 5, so "3,5 MB".
        /// </summary>
        private string GetLength(long bytes)
        {
            if (bytes < 1024)
                return bytes.ToString() + " bytes";
           
            long entero, decimales;
            if (bytes < 1048576)
            {
                entero = bytes / 1024;
                decimales = bytes % 1024;
                decimales = (10 * decimales) / 1024;
                return entero.ToString() + "," + ((decimales > 0) ? (decimales).ToString() : "") + " KB";
            }
            
            entero = bytes / 1048576;
            decimales = bytes % 1048576;
            decimales = (10 * decimales) / 1048576;
            return entero.ToString() + "," + decimales.ToString() + " MB";
        }

        /// <summary>
        /// With no proxy configured, returns the system default proxy with the current user's
        /// credentials. Otherwise it splits "host:port" at the last colon, and a missing or
        /// non-numeric port becomes 8080. Example: "proxy.local:3128" gives port 3128, while
        /// "proxy.local" and "proxy.local:abc" both give 8080.
        /// </summary>
        private WebProxy GetProxy()
        {
            WebProxy proxy;

            if (string.IsNullOrEmpty(program_proxy))
            {
                proxy = WebProxy.GetDefaultProxy();
                proxy.Credentials = CredentialCache.DefaultCredentials;
                return proxy;
            }

            string proxy_host;
            int proxy_port;
            int pos;

            // The last colon is used so that only the text after it is read as the port.
            pos = program_proxy.LastIndexOf(":");

            if (pos == -1)
            {
                proxy_host = program_proxy;
                proxy_port = 8080;
            }
            else
            {
                proxy_host = program_proxy.Substring(0, pos);
                if (!int.TryParse(program_proxy.Substring(pos + 1), out proxy_port))
                    proxy_port = 8080;
            }

            proxy = new WebProxy(proxy_host, proxy_port);
            proxy.UseDefaultCredentials = true;

            return proxy;
        }
        
        /// <summary>
        /// Starts the catalog download without blocking the form. The result goes to update.xml
        /// under program_path, and wc_DownloadFileCompleted continues the flow when it finishes.
        /// Each call creates a new WebClient.
        /// </summary>
        private void DownloadXml(string file)
        {
            WebClient xml_downloader = new WebClient();

            // Writes the line that wc_DownloadProgressChanged overwrites on every progress event;
            // only the first line is kept above it.
            this.TxtUPdate.Text += "Progreso: 0% completado.\n";

            xml_downloader.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
            xml_downloader.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(wc_DownloadFileCompleted);
            xml_downloader.Proxy = GetProxy();

            xml_downloader.DownloadFileAsync(new Uri(file), program_path + "\\update.xml");

        }

        /// <summary>
        /// Loads update.xml, checks the catalog step by step and shows an error and closes at the
        /// first missing piece. It then chooses the full or the mini path, asks the server for the
        /// package size and shows the details. Every failure returns early, so u_state becomes
        /// ShowingDetails only when all checks pass.
        /// </summary>
        private void ProcessXmlCatalog()
        {
            XmlDocument Catalog = new XmlDocument();
            XmlNode Node;
            string text;
            StringBuilder valores = new StringBuilder();

            this.miniupdate = false;

            try
            {
                XmlReaderSettings reader_settings = new XmlReaderSettings();
                // Ignore skips a DTD declaration in the catalog instead of raising an error while
                // loading.
                reader_settings.DtdProcessing = DtdProcessing.Ignore;
                using (XmlReader reader = XmlReader.Create(program_path + "\\update.xml", reader_settings))
                    Catalog.Load(reader);
            }
            catch (Exception e)
            {
                MessageBox.Show("Error al cargar el ficheero de catálogo." + "\n" +
                    "Detalle del error: " + e.Message + "\n\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
            this.actual = Catalog.SelectSingleNode("//current");
            if (this.actual == null)
            {
                MessageBox.Show("Error al obtener la información del catálogo." + "\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
            // A path starting with // searches the whole document, not only the children of the
            // current node; the same applies to every later query made through this.actual.
            Node = this.actual.SelectSingleNode("//version");
            if (Node == null)
            {
                MessageBox.Show("No se encontró información de versión en el fichero XML." + "\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
            // Stops here unless the catalog version is newer than the running one.
            if (!CompareVersions(this.program_version, Node.InnerText))
            {
                MessageBox.Show("No hay actualizaciones actualmente para " + program_name + "." + "\n", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
                return;
            }
            Node = this.actual.SelectSingleNode("//miniupdate");
            // The mini path is taken only when a miniupdate node exists and its version attribute
            // equals the installed version. Otherwise the full path needs both an operations node
            // and a download node.
            if (Node == null || Node.Attributes["version"].Value != this.program_version)
            {

                if (this.actual.SelectSingleNode("//operations") == null)
                {
                    MessageBox.Show("No se definieron operaciones en el catálogo de actualización." + "\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }
                Node = this.actual.SelectSingleNode("//download");
                if (Node == null)
                {
                    MessageBox.Show("No se encontró la URL de descarga para la actualización." + "\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }
            }
            else
            {
                // Mini actualizacion
                if (this.actual.SelectSingleNode("//minioperations") == null)
                {
                    MessageBox.Show("No se definieron operaciones de instalación en el catálogo de actualizaciones." + "\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }
                // On the mini path Node still points at the miniupdate node, so its url attribute
                // becomes the download URL below.
                this.miniupdate = true;
            }
            
            WebRequest webRequest;
            WebResponse data;
            try
            {
                // A GET request is sent only to read the response's ContentLength; the response is
                // closed right after, and the real download happens later through WebClient.
                webRequest = WebRequest.Create(Node.Attributes["url"].Value);
                webRequest.Method = "GET";
                webRequest.Proxy = GetProxy();
                data = webRequest.GetResponse();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error al obtener información sobre el fichero de actualización. Inténtalo de nuevo más tarde. Si el problema persiste," +
                    " contacta conmigo en soporte@updates.example." + "\n" +
                    "Mensaje de error: " + e.Message + "", "¡Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
            this.tamano_descarga = this.GetLength(data.ContentLength);
            data.Close();
            this.url_descarga = Node.Attributes["url"].Value;
            // The window title changes only after the catalog is valid, so an early close keeps
            // the default title.
            this.Text = "Autoactualizador para " + this.program_name;

            valores.Append("Programa a actualizar: " + this.program_name + "." + "\n");
            Node = this.actual.SelectSingleNode("//author");
            text = Node == null ? "Desconocido" : Node.InnerText;
            valores.Append("Autor: " + text + "." + "\n");

            Node = this.actual.SelectSingleNode("//version");
            text = Node == null ? "Desconocida" : Node.InnerText;
            valores.Append("Versión: " + text + "." + "\n");

            // A release date that parses in the current culture is shown in local format; anything
            // else is shown as written.
            Node = this.actual.SelectSingleNode("//reldate");
            text = Node == null ? "Desconocida" : Node.InnerText;
            DateTime fecha;
            if (DateTime.TryParse(text, out fecha))
                text = fecha.ToString();
            valores.Append("Fecha de lanzamiento: " + text + "." + "\n");

            Node = this.actual.SelectSingleNode("//comments");
            text = Node == null ? "No hay comentarios" : Node.InnerText;
            // A newline is added only when the comments text lacks one, so two line breaks never
            // appear in a row.
            valores.Append("Comentarios para la versión: " + text + (!text.EndsWith("\n") ? "\n" : ""));

            Node = this.actual.SelectSingleNode("//priority");
            text = Node == null ? "desconocida" : Node.InnerText;
            valores.Append("Prioridad de la descarga: " + text + ".\n");




            valores.Append("Tamaño: " + tamano_descarga + ".\n");
            this.TxtUPdate.Text += "\n\n" + "Detalles de la actualización:" + "\n\n" + valores.ToString() + "\n";
            // Only this state lets the form close without a prompt while the details are shown and
            // the user decides.
            this.u_state = UpdateState.ShowingDetails;
        }
       
        private void DownloadUpdate()
        {
            downloader = new WebClient();
            downloader.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(downloader_DownloadFileCompleted);
            downloader.DownloadProgressChanged += new DownloadProgressChangedEventHandler(downloader_DownloadProgressChanged);
            // Disposing the client, which FormClosed does on cancel, triggers DeleteUpdateFiles
            // through this handler.
            downloader.Disposed += new EventHandler(downloader_Disposed);

            int pos = url_descarga.LastIndexOf(".");
            if (pos == -1 || pos < url_descarga.LastIndexOf("/") || pos == url_descarga.Length)
                extension_fich_descarga = "";
            else
                extension_fich_descarga = url_descarga.Substring(pos + 1);

            try
            {
                downloader.Proxy = GetProxy();
                downloader.DownloadFileAsync(new Uri(url_descarga), program_path + "\\update" + ((extension_fich_descarga != string.Empty) ? "." + extension_fich_descarga : ""));
                TxtUPdate.Clear();
                TxtUPdate.Text = "Descargando actualización...\n";
                TxtUPdate.Focus();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error al comenzar la descarga de la actualización." + "\n" +
                    "Mensaje de error: " + e.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
            u_state = UpdateState.DownloadingUpdate;
            // Starts the speed clock after a successful start; bytes_descarga is still 0 from
            // field initialization, so the first sample counts from the beginning.
            intervalo_descarga = new TimeSpan(DateTime.Now.Ticks);
        }

        /// <summary>
        /// Deletes update.xml and the package file if they exist. Each failure is caught on its
        /// own, so one locked file does not stop the other attempt, and one message lists every
        /// file that could not be removed.
        /// </summary>
        private void DeleteUpdateFiles()
        {
            bool delete_error = false;
            string x_files = null;

            if (File.Exists(program_path + "\\update.xml"))
            {
                try
                {
                    File.Delete(program_path + "\\update.xml");
                }
                catch (Exception)
                {
                    x_files = "update.xml";
                    delete_error = true;
                }
            }

            if (File.Exists(program_path + "\\update." + extension_fich_descarga))
            {
                try
                {
                    File.Delete(program_path + "\\update." + extension_fich_descarga);
                }
                catch (Exception)
                {
                    if (string.IsNullOrEmpty(x_files))
                    {
                        x_files = "update." + extension_fich_descarga;
                    }
                    else
                    {
                        x_files += ", update." + extension_fich_descarga;
                    }
                    delete_error = true;
                }
            }
            if (delete_error)
            {
                MessageBox.Show("Quedaron ficheros sin borrar del proceso de instalación. Deberás borrarlos manualmente. Los ficheros son: " + x_files + ".\n", "¡Atención!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Runs the child nodes of the chosen operation list in document order. Node names that
        /// match no case are skipped. Every failing operation sets u_state to Error before it calls
        /// Close, because FormClosing refuses to close in PerformingOperations, and then returns,
        /// so the caller can tell success from failure by the state.
        /// </summary>
        private void PerformXmlOperations()
        {
            TxtUPdate.Text = "Realizando operaciones de actualización...\n";
            XmlNode op;
            if (miniupdate)
                op = actual.SelectSingleNode("//minioperations");
            else
                op = actual.SelectSingleNode("//operations");
            XmlNodeList ops = op.ChildNodes;
            // From here the form refuses to close until the state changes again.
            u_state = UpdateState.PerformingOperations;
            foreach (XmlNode node in ops)
            {
                switch (node.Name)
                {
                    case "displaymessage":
                        MessageBoxIcon icono;
                        // A missing or unknown type attribute falls back to the information icon.
                        if (node.Attributes["type"] == null)
                        {
                            icono = MessageBoxIcon.Information;
                        }
                        else
                        {
                            switch (node.Attributes["type"].Value)
                            {
                                case "information":
                                    {
                                        icono = MessageBoxIcon.Information;
                                        break;
                                    }
                                case "error":
                                    {
                                        icono = MessageBoxIcon.Error;
                                        break;
                                    }
                                case "exclamation":
                                    {
                                        icono = MessageBoxIcon.Exclamation;
                                        break;
                                    }
                                default:
                                    {
                                        icono = MessageBoxIcon.Information;
                                        break;
                                    }
                            }
                        }
                        MessageBox.Show(node.InnerText, (node.Attributes["title"] == null) ? "Mensaje del actualizador" : node.Attributes["title"].Value, MessageBoxButtons.OK, icono);
                        break;

                    case "killprogramprocess":
                        TxtUPdate.AppendText("Intentando detener el proceso " + program_process_id.ToString() + "." + "\n");
                        Process process_to_kill = null;
                        try
                        {
                            // If no process has that id, the lookup error is swallowed and the
                            // kill is skipped, so an already stopped program is not treated as an
                            // error.
                            process_to_kill = Process.GetProcessById(program_process_id);
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            if (process_to_kill != null)
                                process_to_kill.Kill();
                        }
                        catch (Exception kill_e)
                        {
                            u_state = UpdateState.Error;
                            MessageBox.Show("Error al finalizar el proceso del programa a actualizar. Mensaje de error: " + kill_e.Message + "\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            return;
                        }
                        break;


                    case "exec":
                        // Paths in exec are relative to program_path, and the file must exist
                        // before it is started.
                        if (!File.Exists(program_path + "\\" + node.InnerText))
                        {
                            u_state = UpdateState.Error;
                            MessageBox.Show("No existe el programa a ejecutar." + "\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            return;
                        }
                        Process pcs;
                        try
                        {
                            TxtUPdate.AppendText("Ejecutando " + node.InnerText + "." + "\n");
                            pcs = Process.Start(program_path + "\\" + node.InnerText);
                        }
                        catch (Exception exec_error)
                        {
                            u_state = UpdateState.Error;
                            MessageBox.Show("Error al iniciar el proceso " + node.InnerText + ".\n" +
                                "Error: " + exec_error.Message + "\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            return;
                        }
                        // The operation waits only when a wait attribute exists with a value other
                        // than "false"; with no attribute the operation list goes on at once.
                        if (node.Attributes["wait"] != null)
                        {
                            if (node.Attributes["wait"].Value != "false")
                            {
                                try
                                {
                                    // WaitForInputIdle throws for processes without a window; that
                                    // error is ignored because WaitForExit below is what matters.
                                    pcs.WaitForInputIdle();
                                }
                                catch (Exception)
                                {
                                }
                                pcs.WaitForExit();
                                if (node.Attributes["setupfactory6"] != null)
                                {
                                    if (node.Attributes["setupfactory6"].Value == "true")
                                    {
                                        TxtUPdate.AppendText("Esperando al runtime de SetupFactory 6..." + "\n");
                                        Process[] setupprocs;
                                        // The short pause gives the second installer process time
                                        // to appear after the first one exits; the newest match in
                                        // the returned array is then awaited.
                                        Thread.Sleep(400);
                                        setupprocs = Process.GetProcessesByName("irsetup");
                                        if (setupprocs.Length > 0)
                                        {
                                            Process setp = setupprocs[setupprocs.Length - 1];
                                            TxtUPdate.AppendText("Esperando el final de la ejecución del proceso de instalación..." + "\n");
                                            setp.WaitForInputIdle();
                                            setp.WaitForExit();
                                        }
                                    }
                                }
                            }
                        }
                        break;



                    case "unzip":
                        TxtUPdate.AppendText("Descomprimiendo ficheros..." + "\n");
                        if (!File.Exists(program_path + "\\" + node.InnerText))
                        {
                            u_state = UpdateState.Error;
                            MessageBox.Show("No se encontró el fichero" + node.InnerText + " para descomprimir.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            return;
                        }
                        FastZip fast_zip = new FastZip();
                        try
                        {
                            // Extracts into program_path itself, so files in the archive replace
                            // files of the installed program that have the same relative path.
                            fast_zip.ExtractZip(program_path + "\\" + node.InnerText, program_path, null);

                        }
                        catch (Exception ext_err)
                        {
                            u_state = UpdateState.Error;
                            MessageBox.Show("Error al descomprimir el fichero. Error: " + ext_err.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            return;
                        }
                        break;
                    case "delete":
                        {
                            string checkIfExists;

                            // With checkIfExists missing, empty or "true", a missing file is an
                            // error that stops the update. Any other value lets a missing file be
                            // skipped without a message.
                            if (node.Attributes["checkIfExists"] == null)
                                checkIfExists = null; 
                            else
                                checkIfExists = node.Attributes["checkIfExists"].Value;
                            
                            if (string.IsNullOrEmpty(checkIfExists) || checkIfExists == "true")
                            {
                                if (!File.Exists(program_path + "\\" + node.InnerText))
                                {
                                    u_state = UpdateState.Error;
                                    MessageBox.Show("No se encontró el fichero" + node.InnerText + " para borrar.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    this.Close();
                                    return;
                                }
                            }
                            try
                            {
                                if (File.Exists(program_path + "\\" + node.InnerText))
                                File.Delete(program_path + "\\" + node.InnerText);
                            }
                            catch (Exception b)
                            {
                                u_state = UpdateState.Error;
                                MessageBox.Show("Error al eliminar " + node.InnerText + ". " + b.Message + ".\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                this.Close();
                                return;
                            }
                            break;
                        }
                        
                }
            }
        }

        private void FastZip_FileCompleted(object sender, ScanEventArgs e)
        {
        }



        /// <summary>
        /// Rebuilds the text from its first line plus a fresh progress line, so progress replaces
        /// the old line instead of adding new ones.
        /// </summary>
        protected void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            TxtUPdate.Text = TxtUPdate.Lines[0] + "\n" + "Progreso: " + e.ProgressPercentage.ToString() + "% completado.\n";
        }
        /// <summary>
        /// Runs when the catalog download ends. A failure shows its message and closes the form;
        /// success hands over to ProcessXmlCatalog, which reads the file just written.
        /// </summary>
        protected void wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                u_state = UpdateState.Error;
                this.Close();
                return;
            }
            TxtUPdate.Text = TxtUPdate.Lines[0] + "\n" + "Progreso: " + "Catálogo descargado.\n";
            this.ProcessXmlCatalog();

        }

        

       
        /// <summary>
        /// Any synchronous error from starting the catalog download, such as a bad URI, is
        /// reported, but the form stays open.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            TxtUPdate.Text = "Recuperando fichero de actualizaciones...\n";
            try
            {
                this.DownloadXml(xml_file);
            }
            catch (Exception err)
            {
                MessageBox.Show("Error al descargar el fichero de actualizaciones." + "\n" +
                    "Mensaje de error: " + err.Message + "\n" + "Si el problema persiste, envíame un e-mail a: soporte@updates.example.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// Runs when the package download ends, including after a cancel. When u_state is
        /// cancelled, set by FormClosed before CancelAsync, both the error report and the
        /// operations are skipped. After the operations, only a state still at PerformingOperations
        /// means every step succeeded.
        /// </summary>
        private void downloader_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null && u_state != UpdateState.cancelled)
            {
                MessageBox.Show(e.Error.Message);
                u_state =  UpdateState.Error;
                this.Close();
                return;
            }
            if (u_state != UpdateState.cancelled)
            {
                this.PerformXmlOperations();
                if (u_state != UpdateState.PerformingOperations)
                    return;
                XmlNode close_node = this.actual.SelectSingleNode("//msgsuccess");
                if (close_node == null)
                    MessageBox.Show("Actualización finalizada con éxito!", "¡Enhorabuena!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                {
                    string c_title, c_text;
                    c_title = (close_node.Attributes["title"] == null) ? "¡Enhorabuena!" : close_node.Attributes["title"].Value;
                    c_text = (close_node.Attributes["text"] == null) ? "¡Actualización finalizada!" : close_node.Attributes["text"].Value;
                    MessageBox.Show(c_text, c_title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // The state must leave PerformingOperations before Close, or FormClosing would
                // refuse to close.
                u_state = UpdateState.Finished;
                this.Close();
            }
        }

        /// <summary>
        /// Measures speed over whole seconds. A new sample is taken only once at least one second
        /// has passed, and events inside the same second reuse the last speed. Example: 300,000
        /// bytes over 2 s gives 150,000 B/s, shown as "146,4 KB por seg.". The caret position is
        /// saved and restored because the whole text is replaced.
        /// </summary>
        private void downloader_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            int pos = TxtUPdate.SelectionStart;
            TimeSpan actual, intervalo;
            actual = new TimeSpan(DateTime.Now.Ticks);
            intervalo = actual.Subtract(intervalo_descarga);
            if ((long)intervalo.TotalSeconds > 0)
            {
                velocidad_actual = (e.BytesReceived - bytes_descarga) / (long)intervalo.TotalSeconds;
            }
            TxtUPdate.Text = "Descargando actualización...\n" + e.ProgressPercentage.ToString() + "% completado. " + GetLength(e.BytesReceived) + " de " + tamano_descarga + ". " + (velocidad_actual > 0 ? "Velocidad: " + GetLength(velocidad_actual) + " por seg." : "");
            if ((long)intervalo.TotalSeconds > 0)
            {
                intervalo_descarga = new TimeSpan(System.DateTime.Now.Ticks);
                bytes_descarga = e.BytesReceived;
            }
            TxtUPdate.SelectionStart = pos;
            TxtUPdate.ScrollToCaret();
        }
       
        /// <summary>
        /// Cleanup is delayed to this point during a cancelled download, so that the client has
        /// stopped writing the package before the file is deleted.
        /// </summary>
        private void downloader_Disposed(object sender, EventArgs e)
        {
            this.DeleteUpdateFiles();
        }
        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The button is disabled after the download starts, so a second click cannot start another
        /// download.
        /// </summary>
        private void BtnContinuar_Click(object sender, EventArgs e)
        {
            this.DownloadUpdate();
            this.BtnContinuar.Enabled = false;
        }

        /// <summary>
        /// Closing is allowed at once while details are shown, needs a yes during the package
        /// download, and is refused while operations run. Error and Finished fall through, so
        /// Cancel keeps its default and the form closes.
        /// </summary>
        private void FrmPrincipal_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (u_state == UpdateState.ShowingDetails)
            {
                e.Cancel = false;
                return;
            }
            if (u_state == UpdateState.DownloadingUpdate)
            {
                DialogResult result = MessageBox.Show("¿Estás seguro de que deseas cancelar la descarga y la actualización?", "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
                {
                    e.Cancel = false;
                    return;
                }
                e.Cancel = true;
                return;
            }
            else if (u_state == UpdateState.PerformingOperations)
            {
                MessageBox.Show("Imposible cancelar mientras se completa la actualización. Esto podría causar inestabilidad en el sistema.\n", "¡Atención!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Always ends in the cancelled state, so a later download completion does nothing. When a
        /// download is running, the client is cancelled and disposed and the Disposed handler
        /// deletes the files; in every other state they are deleted here directly.
        /// </summary>
        private void FrmPrincipal_FormClosed(object sender, FormClosedEventArgs e)
        {
            bool dispose = false;
            if (u_state == UpdateState.DownloadingUpdate)
            {
                u_state = UpdateState.cancelled;
                dispose = true;
                downloader.CancelAsync();
                downloader.Dispose();
            }
            else
            {
                u_state = UpdateState.cancelled;
            }
            
            if (!dispose) 
            {
                DeleteUpdateFiles();
            }
        }

        /// <summary>
        /// Lifecycle of one update run. Handlers set it and the closing handlers read it to decide
        /// whether closing is allowed and how cleanup runs.
        /// </summary>
        private enum UpdateState
        {
            ShowingDetails,
            DownloadingUpdate,
            PerformingOperations,
            Error,
            cancelled,
            Finished
        }


        
    }
}
