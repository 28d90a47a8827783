/*
 * Reads a set of command-line options naming a program, its current version, its install folder, a
 * process ID, a version XML source and an optional proxy, then opens the updater window with them.
 * The options are rejoined into one string and split on hyphens, so each piece starts with its
 * option letter. Any invalid, unknown or missing option shows an error box and exits before a
 * window is created.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace AutoUpdater {
    static class Program {
        /// <summary>
        /// Punto de entrada principal de la aplicación.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            string strVersionActual = null;
            string strNombre = null;
            string strPath = null;
            string strXML = null;
            string strProxy = null;
            // -1 marks "no ID given" and is tested in the required-options check below.
            int intID = -1;

            // With no arguments only the usage text is shown and the program exits.
            if ((args == null) || (args.Length == 0)) {
                MessageBox.Show("AutoActualizador.\nUso: autoupdater -v version_actual\n" +
                                "-n nombre del programa" +
                                "\n-p path de instalación" +
                                "\n-i ID del proceso" +
                                "\n-x Fichero XML de versión más reciente" +
                                "\n-o Proxy (host:puerto)" +
                                "\n\nEjemplo:" +
                                "\nautoupdater -nMiPrograma -pc:\\archivos de programa\\miprograma -fmiprograma.exe -v1.0.0.4 -xhttp://updates.example/current.xml\n", "Uso", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // A doubled hyphen is swapped for a placeholder before splitting, so "--" inside a
            // value survives as a single literal "-", e.g. "-pC:\my--app" gives the path
            // "C:\my-app".
            string strParams = string.Join(" ", args).Replace("--", "@g@u@i@o@n");
            string[] separadores = new[] { " -", "-" };
            // Splitting "-v1.0 -nApp" gives "", "v1.0", "nApp". A single hyphen inside a value
            // also splits it, which is why "--" is escaped above.
            args = strParams.Split(separadores, StringSplitOptions.None);

            for (int i = 0; i < args.Length; ++i) {
                // The empty leading piece is skipped, as is any piece under two characters, such
                // as a letter with no value.
                if (!string.IsNullOrEmpty(args[i]) && args[i].Length >= 2) {
                    // The value is everything after the option letter, trimmed, with the escaped
                    // hyphen restored.
                    string strParam = args[i].Substring(1).Trim().Replace("@g@u@i@o@n", "-");
                    switch (args[i].Substring(0, 1)) {
                     // ID del proceso
                        case "i":
                            // TryParse sets intID to 0 on failure, but the method returns at once
                            // in that case.
                            if (!int.TryParse(strParam, out intID)) {
                                MessageBox.Show("Error al obtener la ID del proceso. La ID debe ser un valor" +
                                                " numérico correspondiente a una ID de proceso.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            break;
                     // Path
                        case "p":
                            strPath = strParam;
                            break;
                     // Proxy
                        case "o":
                            strProxy = strParam;
                            break;
                     // Version actual
                        case "v":
                            strVersionActual = strParam;
                            break;
                     // XML donde esta la ultima versión
                        case "x":
                            strXML = strParam;
                            break;
                     // Programa
                        case "n":
                            strNombre = strParam;
                            break;
                        default:
                            MessageBox.Show("Opcion desconocida: -" + args[i].Substring(0, 1) +
                                            ".\nEscribe autoupdater, para ver la sintaxis correcta.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                    }
                }
            }

            // The proxy is the only optional value, and strProxy stays null when it is omitted.
            if (string.IsNullOrEmpty(strNombre) || string.IsNullOrEmpty(strVersionActual) ||
                string.IsNullOrEmpty(strXML) || (intID == -1) || string.IsNullOrEmpty(strPath))
            {
                MessageBox.Show("Error, falta alguno de los parametros requeridos.\n" +
                                "Escribe autoupdater, para ver la sintaxis correcta.\n", "¡Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            // strPath is non-empty here, so this is safe; "C:\App\" becomes "C:\App".
            if (strPath.Substring(strPath.Length - 1, 1) == "\\") {
                strPath = strPath.Remove(strPath.Length - 1, 1);
            }

            if (!Directory.Exists(strPath)) {
                MessageBox.Show("El path del programa a actualizar no existe. " +
                                "Asegúrate de haberlo escrito correctamente.", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The values are handed on unchanged, apart from the trimmed path, and the form runs
            // until it closes.
            Application.Run(new FrmPrincipal(strVersionActual, strNombre, strPath, intID, strXML, strProxy));
        }
    }
}
