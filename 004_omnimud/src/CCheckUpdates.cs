using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// Starts the AutoUpdater that the build copies beside omnimud.exe. The catalog URL comes from
    /// the UpdatesCatalogUrl setting (omnimud.exe.config).
    /// </summary>
    public static class CCheckUpdates
    {
        public static bool GetCheckUpdates()
        {
            return CRegistro.GetSetting("", "CheckUpdates") == "1";
        }

        public static void SaveCheckUpdates(bool check)
        {
            CRegistro.SaveSetting("", "CheckUpdates", check ? 1 : 0);
        }

        /// <summary>
        /// The check at start-up: a failure to start the updater is not reported.
        /// </summary>
        public static void CheckUpdates()
        {
            CheckUpdates(false);
        }

        public static void CheckUpdates(bool manual)
        {
            COptions opc = CRegistro.GetGlobalOptions();
            string proxy = (opc.ProxyType == COptions.ProxyConfigType.Manual) ? opc.ProxyHost + ":" + opc.ProxyPort : null;
            try
            {
                Process.Start(Path.Combine(Application.StartupPath, "AutoUpdater.exe"),
                    GetArguments(Application.ProductVersion, Application.ProductName, Application.StartupPath,
                        Process.GetCurrentProcess().Id, Properties.Settings.Default.UpdatesCatalogUrl, proxy));
            }
            catch (Exception ex)
            {
                if (manual)
                    MessageBox.Show("No se pudo iniciar el actualizador (AutoUpdater.exe, en la carpeta de OmniMud): " + ex.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Each switch goes quoted, with every '-' of its value doubled: AutoUpdater takes a single
        /// '-' as the start of the next switch and "--" as a hyphen. A null proxy leaves out -o.
        /// </summary>
        public static string GetArguments(string version, string name, string path, int processId, string catalogUrl, string proxy)
        {
            string args = Switch('v', version) + Switch('n', name) + Switch('p', path) + Switch('i', processId.ToString()) + Switch('x', catalogUrl);
            if (proxy != null)
                args += Switch('o', proxy);
            return args.TrimEnd();
        }

        private static string Switch(char letter, string value)
        {
            return "\"-" + letter + value.Replace("-", "--") + "\" ";
        }
    }
}
