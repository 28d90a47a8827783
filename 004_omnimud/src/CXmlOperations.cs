/*
 * Shows open and save dialogs limited to .oxf files and writes XML files through a callback. Both
 * dialogs return the chosen name through FileName along with the dialog result, so callers must
 * check that the result is OK before using the name.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace omnimud
{
    public static class CXmlOperations
    {
        /// <summary>
        /// Only one existing file can be chosen; on cancel, FileName keeps the dialog's default, an
        /// empty string.
        /// </summary>
        public static System.Windows.Forms.DialogResult ImportDialog(string title, out string FileName)
        {
            OpenFileDialog dlg=new OpenFileDialog ();
            dlg.Title = title;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.AddExtension = true;
            dlg.DefaultExt = "*.oxf";
            dlg.Filter = "Ficheros xml de Omnimud (*.oxf)|*.oxf";
            dlg.Multiselect = false;
            dlg.ReadOnlyChecked = false;
            dlg.ShowReadOnly = false;
            DialogResult res = dlg.ShowDialog();
            FileName = dlg.FileName;
            return res;
        }
       
        /// <summary>
        /// Asks for confirmation before an existing file is overwritten.
        /// </summary>
        public static System.Windows.Forms.DialogResult ExportDialog(string title, out string FileName)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = title;
            dlg.OverwritePrompt = true;
            dlg.Filter = "Ficheros xml de omnimud (*.oxf)|*.oxf";
            dlg.DefaultExt = "*.oxf";
            dlg.CheckPathExists = true;
            dlg.AddExtension = true;
            dlg.ValidateNames = true;
            DialogResult res = dlg.ShowDialog();
            FileName = dlg.FileName;
            return res;
        }

        /// <summary>
        /// Creates or overwrites the file at path as indented XML declared as UTF-8, with what write
        /// puts in it. The file is closed even when writing fails.
        /// </summary>
        public static void WriteXmlFile(string path, Action<XmlTextWriter> write)
        {
            using (XmlTextWriter wrt = new XmlTextWriter(path, Encoding.UTF8))
            {
                wrt.Formatting = Formatting.Indented;
                wrt.WriteStartDocument();
                write(wrt);
                // WriteEndDocument closes any elements that write left open before the buffer is
                // flushed.
                wrt.WriteEndDocument();
                wrt.Flush();
            }
        }
    }
}
