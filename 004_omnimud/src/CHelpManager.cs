using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// Clase para la gestión de la ayuda de la interfaz de la aplicación.
    /// </summary>
    public static class CHelpManager
    {
        /// <summary>
        /// Crea el menu de ayuda para añadirlo a la aplicación.
        /// </summary>
        /// <returns>Devuelve un objeto MenuItem con los submenus para añadirlo a la aplicación</returns>
        public static MenuItem CreateHelpMenu()
        {
            // The returned item owns every submenu built here, so the caller only has to add it to
            // its main menu. The handlers are static, so no instance of this class is needed.
            MenuItem mnuAyuda = new MenuItem("Ay&uda");
            MenuItem mnuAyudaAcerca = new MenuItem("&Acerca de...");
            MenuItem mnuAyudaManual = new MenuItem("&Manual de usuario");
            MenuItem mnuAyudaWeb = new MenuItem("Omnimud en la web");
            MenuItem mnuAyudaWebPag = new MenuItem("Página principal de OMnimud");
            MenuItem mnuAyudaWebLista = new MenuItem("Lista de distribución");
            MenuItem mnuAyudaWebEmail = new MenuItem("Enviar e-mail al autor");
            MenuItem mnuAyudaSugYBugs = new MenuItem("&Enviar errores o sugerencias");
            MenuItem mnuAyudaSugYBugsSugerencias = new MenuItem("Enviar &sugerencia");
            MenuItem mnuAyudaSugYBugsBugs = new MenuItem("Enviar &error");
            
            mnuAyudaAcerca.Click += new EventHandler(MnuAyudaAcerca_Click);
            mnuAyudaManual.Click += new EventHandler(MnuAyudaManual_Click);
            mnuAyudaWebPag.Click += new EventHandler(MnuAyudaWebPag_Click);
            mnuAyudaWebLista.Click += new EventHandler(MnuAyudaWebLista_Click);
            mnuAyudaWebEmail.Click += new EventHandler(MnuAyudaWebEmail_Click);
            mnuAyudaSugYBugsSugerencias.Click += new EventHandler(MnuAyudaSugYBugsSugerencias_Click);
            mnuAyudaSugYBugsBugs.Click += new EventHandler(MnuAyudaSugYBugsBugs_Click);

            // F1 opens the manual from anywhere in the form that owns the menu, not only when the
            // help menu is open.
            mnuAyudaManual.Shortcut = Shortcut.F1;

            mnuAyuda.MenuItems.Add(mnuAyudaAcerca);
            mnuAyuda.MenuItems.Add(mnuAyudaManual);
            // The three web entries form a nested submenu. Items appear in the order they are
            // added.
            mnuAyudaWeb.MenuItems.AddRange(new MenuItem[] { mnuAyudaWebPag, mnuAyudaWebLista, mnuAyudaWebEmail });
            mnuAyuda.MenuItems.Add(mnuAyudaWeb);
            mnuAyudaSugYBugs.MenuItems.Add(mnuAyudaSugYBugsSugerencias);
            mnuAyudaSugYBugs.MenuItems.Add(mnuAyudaSugYBugsBugs);
            mnuAyuda.MenuItems.Add(mnuAyudaSugYBugs);

            return mnuAyuda;
        }
        /// <summary>
        /// Manejador del evento click para el mail de comunicación con el autor
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento click</param>
        public static void MnuAyudaWebEmail_Click(Object sender, EventArgs e)
        {
            // Process.Start hands a mailto or http URI to the shell's default handler and returns
            // without waiting for it.
            System.Diagnostics.Process.Start("mailto:info@mudclient.example");
        }
        /// <summary>
        /// Manejador del evento click para abrir el enlace a la lista de distribución
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento click</param>
        public static void MnuAyudaWebLista_Click(Object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://lists.mudclient.example");
        }
        /// <summary>
        /// Manejador del evento click para abrir el enlace a la página Web del omnimud
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento click</param>
        public static void MnuAyudaWebPag_Click(Object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.mudclient.example");
        }
        /// <summary>
        /// Manejador del evento click para el envío de bugs.
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento click</param>
        public static void MnuAyudaSugYBugsBugs_Click(Object sender, EventArgs e)
        {
            Form frmPadre;

            // The sender must be a MenuItem inside a MainMenu that is attached to a form, because
            // GetMainMenu returns null for items in a context menu. Show(owner) keeps the report
            // window non-modal but owned, so it stays above the parent and closes with it.
            frmPadre = ((MenuItem)sender).GetMainMenu().GetForm();
            FrmReports frm = new FrmReports(FrmReports.ReportTypes.Bug);
            frm.Show(frmPadre);
        }
        /// <summary>
        /// Manejador del evento click para el envío de sugerencias.
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento click</param>
        public static void MnuAyudaSugYBugsSugerencias_Click(Object sender, EventArgs e)
        {
            Form frmPadre;

            // This has the same precondition as the bug handler: the item must belong to a form's
            // MainMenu.
            frmPadre = ((MenuItem)sender).GetMainMenu().GetForm();
            FrmReports frm = new FrmReports(FrmReports.ReportTypes.Suggestion);
            frm.Show(frmPadre);
        }
        /// <summary>
        /// Manejador del evento click para mostrar el archivo de ayuda.
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento click</param>
        public static void MnuAyudaManual_Click(Object sender, EventArgs e)
        {
            // The help file is looked up only next to the executable. Checking first shows a
            // message box instead of letting Process.Start throw on a missing file.
            if (!File.Exists(Application.StartupPath + "\\omnimud.chm"))
            {
                MessageBox.Show("No se encontró el fichero de ayuda.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            System.Diagnostics.Process.Start(Application.StartupPath + "\\omnimud.chm");
        }
        /// <summary>
        /// Manejador del evento click para mostrar la información de la versión.
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento click</param>
        public static void MnuAyudaAcerca_Click(Object sender, EventArgs e)
        {
            // The version is read from the assembly's product version at run time, so it follows
            // the build without editing this text.
            MessageBox.Show("OmniMud, versión " + Application.ProductVersion + ".\nPedro Ruiz Gómez.\ninfo@mudclient.example\nwww.mudclient.example",
                "Acerca de OmniMud", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
