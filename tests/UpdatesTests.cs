/*
 * Starts the AutoUpdater and ReportService executables from the test output folder, and drives the
 * updater window in process, to check argument parsing, bug numbering and a full update from
 * catalog to file operations. Every test works in its own temporary folder from NewDir and removes
 * it at the end, and child processes are killed when they are still running. The update test
 * serves the catalog once through a local HTTP listener acting as proxy, then runs again from the
 * file URI to reach the error path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using omnimud.OmnimudReporting;
using Xunit;

namespace omnimud.Tests
{
    public class UpdatesTests
    {
        static string NewDir()
        {
            // A GUID in the name gives each test its own folder.
            string dir = Path.Combine(Path.GetTempPath(), "upd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string Beside(string exe)
        {
            // BaseDirectory is the test output folder, so both executables must be copied there
            // alongside the tests.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);
        }

        [Fact]
        public void AutoUpdaterReadsTheCommandLineOfCheckUpdates()
        {
            // Every value carries a '-': read wrongly, AutoUpdater stops at an unknown option or
            // a missing folder and never fetches the catalog into the folder given with -p.
            string dir = NewDir();
            string catalog = Path.Combine(dir, "cat-x.xml");
            File.WriteAllText(catalog, "<current><version>1.0</version></current>");
            // The argument string comes from CCheckUpdates.GetArguments, so this checks its
            // quoting and order against the updater's own parser.
            string args = CCheckUpdates.GetArguments("1.0", "omni-mud", dir, Process.GetCurrentProcess().Id, new Uri(catalog).AbsoluteUri, "my-proxy:8080");
            Process updater = Process.Start(Beside("AutoUpdater.exe"), args);
            // Polls every 100 ms for at most 300 tries, about 30 seconds, and stops early once
            // update.xml exists or the updater exits.
            for (int i = 0; i < 300 && !File.Exists(Path.Combine(dir, "update.xml")) && !updater.HasExited; i++)
                Thread.Sleep(100);
            bool fetched = File.Exists(Path.Combine(dir, "update.xml"));
            // Killed before the folder is deleted, because a running updater may still hold files
            // in it.
            if (!updater.HasExited)
                updater.Kill();
            Directory.Delete(dir, true);
            Assert.True(fetched);
        }

        [Fact]
        public void ReportServiceNumbersABug()
        {
            string file = Path.Combine(NewDir(), "reports.txt");
            int port = MudStandIn.FreePort();
            // The arguments are the port, the quoted report path and 60; the quotes keep a temp
            // path that contains spaces as a single argument.
            Process service = Process.Start(new ProcessStartInfo(Beside("ReportService.exe"), port + " \"" + file + "\" 60")
                { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // Reading one line blocks until the service prints, and the test treats that as
                // its signal that the service is ready; without it the SOAP call could race the
                // startup.
                service.StandardOutput.ReadLine();
                Reporting reporting = new Reporting { Url = "http://127.0.0.1:" + port + "/Reporting.asmx" };
                // The first report written into a fresh file is expected to receive number 1, and
                // its description is written with the report prefix.
                object returned = reporting.SendError("1.0", DateTime.Now, "guid", "Linux", "Ana", "ana@example.es", "No conecta", null, null, null, null, 1);
                Assert.Equal(1, (int)returned);
                Assert.Contains("report: No conecta", File.ReadAllText(file));
            }
            finally
            {
                // Runs even when an assertion fails, so the service lets go of the port and the
                // report file before the folder is deleted.
                service.Kill();
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }

        [Fact]
        public void AutoUpdaterShowsANewerCatalogAndRunsItsOperations()
        {
            string dir = NewDir();
            string zip = Path.Combine(dir, "paquete.zip");
            // Disposing the stream finishes the archive before the updater downloads it or the
            // test reads its size.
            using (ZipOutputStream z = new ZipOutputStream(File.Create(zip)))
            {
                byte[] text = Encoding.UTF8.GetBytes("versión 2");
                z.PutNextEntry(new ZipEntry("nuevo.txt"));
                z.Write(text, 0, text.Length);
            }
            // Created only so that the catalog's delete operation has a file to remove.
            File.WriteAllText(Path.Combine(dir, "viejo.txt"), "1");
            string catalog = Path.Combine(dir, "current.xml");
            // The download is a zip while the operation unzips update.zip, so the updater must
            // store the download under that name; both update files are then expected to be
            // removed after success.
            File.WriteAllText(catalog, "<updates><current><version>1.10.0.0</version><comments/><download url=\"" +
                new Uri(zip).AbsoluteUri + "\"/><operations><unzip>update.zip</unzip><delete>viejo.txt</delete></operations></current></updates>");
            // The catalog's host is reached only through the proxy, a stand-in that answers once.
            int port = MudStandIn.FreePort();
            HttpListener proxy = new HttpListener();
            // The first run's host ends in .invalid, a reserved domain that never resolves, so the
            // catalog can arrive only through this listener.
            proxy.Prefixes.Add("http://*:" + port + "/");
            proxy.Start();
            // BeginGetContext is called once, so only one request is served; the second run reads
            // a file URI and needs no proxy.
            proxy.BeginGetContext(r =>
            {
                HttpListenerResponse answer = proxy.EndGetContext(r).Response;
                byte[] body = File.ReadAllBytes(catalog);
                answer.OutputStream.Write(body, 0, body.Length);
                answer.Close();
            }, null);

            // 1.10 is newer than 1.9; an empty comment; no <msgsuccess>: the plain success box is closed, and so is the window after it.
            List<string> boxes = new List<string>();
            Action<string, string> update = (url, through) =>
            {
                AutoUpdater.FrmPrincipal form = new AutoUpdater.FrmPrincipal("1.9.0.0", "omnimud", dir, 0, url, through);
                MudStandIn.WithModals(() =>
                {
                    form.Show();
                    MudStandIn.WaitFor(() => form.Controls["TxtUPdate"].Text.Contains("Tamaño: "));
                    Assert.Contains("Versión: 1.10.0.0.\nFecha de lanzamiento: Desconocida.\nComentarios para la versión: \n", form.Controls["TxtUPdate"].Text);
                    Assert.Contains("Tamaño: " + new FileInfo(zip).Length + " bytes.", form.Controls["TxtUPdate"].Text);
                    // Invoked with the form itself as sender to start the download and its
                    // operations; the window is then expected to dispose itself.
                    form.GetType().GetMethod("BtnContinuar_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
                    MudStandIn.WaitFor(() => form.IsDisposed);
                }, m => { boxes.Add(m.Text); m.Close(); });
            };
            update("http://actualizaciones.invalid/current.xml", "127.0.0.1:" + port);
            proxy.Close();
            // After a success, neither the downloaded catalog nor the zip is left in the folder.
            Assert.False(File.Exists(Path.Combine(dir, "update.xml")) || File.Exists(Path.Combine(dir, "update.zip")));
            Assert.Equal("versión 2", File.ReadAllText(Path.Combine(dir, "nuevo.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "viejo.txt")));
            Assert.Equal(new[] { "¡Enhorabuena!" }, boxes);

            // Once more: viejo.txt is gone, so its delete fails and the update ends in an error, not a success.
            boxes.Clear();
            // The second run reads the catalog straight from its file URI, with no proxy.
            update(new Uri(catalog).AbsoluteUri, null);
            Assert.Equal(new[] { "¡Error!" }, boxes);
            Directory.Delete(dir, true);
        }
    }
}
