using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OmnimudCommonRules;
using Xunit;

namespace omnimud.Tests
{
    /// <summary>
    /// The client connected to the MUD stand-in (stubs/MudServer), which echoes each line sent.
    /// </summary>
    public class ReceiveTests : IDisposable
    {
        readonly Process _server;
        readonly FrmCliente _frm;
        readonly string _mudId, _dir;

        public ReceiveTests()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string exe = Directory.GetFiles(Path.Combine(root, "stubs", "MudServer", "bin"), "MudServer.exe", SearchOption.AllDirectories)[0];
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " 1") { UseShellExecute = false, RedirectStandardOutput = true });
            ManualResetEvent listening = new ManualResetEvent(false);
            _server.OutputDataReceived += (s, e) => listening.Set();
            _server.BeginOutputReadLine();
            listening.WaitOne(20000);

            // The test runner runs a shadow copy of omnimud.exe, away from the native stand-ins, and
            // its StartupPath is the runner's, so the rule is handed to CProcessRules directly.
            string exeDir = Path.GetDirectoryName(typeof(FrmCliente).Assembly.Location);
            foreach (string so in Directory.GetFiles(Path.Combine(root, "004_omnimud", "bin"), "lib*.so", SearchOption.AllDirectories))
                File.Copy(so, Path.Combine(exeDir, Path.GetFileName(so)), true);
            typeof(CProcessRules).GetField("_rules", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new List<IRule> { new MundoMooRules.MundoMooRule() });
            // A short silent WAV in the mud's sound folder.
            _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(_dir, "beep.wav"))))
            {
                w.Write("RIFF".ToCharArray()); w.Write(36 + 800); w.Write("WAVEfmt ".ToCharArray()); w.Write(16);
                w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                w.Write("data".ToCharArray()); w.Write(800); w.Write(new byte[800]);
            }

            string name = "pruebas" + Guid.NewGuid().ToString("N");
            CRegistro.AddMud(name, "127.0.0.1", port, "", "quit", "Mundo-MOO", _dir);
            _mudId = CRegistro.GetMudId(name);
            CRegistro.AddCharacter("pepe", "secreta", _mudId);
            string pj = CRegistro.GetCharacterId("pepe", _mudId);
            CRegistro.SetCharacterOptions(new COptions { ConfirmBeforeExiting = false, TrySaveBeforeExiting = false,
                ScreenReader = COptions.ScreenReaders.None, PlaySoundsOutOfWindow = true }, pj);
            CRegistro.AddTrigger(new CTrigger("saludo", "te saluda", "devuelvo el saludo", null, CTrigger.TriggerAction.SendCommand, null), pj);

            _frm = new FrmCliente(CRegistro.GetMud(_mudId), CRegistro.GetCharacter(pj));
            _frm.Show();
            _frm.Connect();
            WaitFor(() => Box("TxtRecibido").Text.Contains("Hola, pepe"));
        }

        public void Dispose()
        {
            _frm.Close();
            _frm.Dispose();
            if (!_server.HasExited) _server.Kill();
            CRegistro.DeleteMud(_mudId, true);
            Directory.Delete(_dir, true);
        }

        RichTextBox Box(string name)
        {
            return (RichTextBox)_frm.Controls.Find(name, true)[0];
        }

        static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        Color ColourOf(string word)
        {
            RichTextBox box = Box("TxtRecibido");
            box.Select(box.Text.LastIndexOf(word), word.Length);
            return box.SelectionColor;
        }

        [Fact]
        public void TextIsColouredRuledAndTriggers()
        {
            _frm.ProcessInputCommand("\\e[31mrojo\\e[0m y negro");
            WaitFor(() => Box("TxtRecibido").Text.Contains("rojo y negro"));
            Assert.Equal(Color.Red, ColourOf("rojo"));
            Assert.Equal(Color.Black, ColourOf("negro"));

            _frm.ProcessInputCommand("Pepe dice: hola");
            WaitFor(() => Box("TxtMensajes").Text.Contains("Pepe dice: hola"));
            Assert.DoesNotContain("negro", Box("TxtMensajes").Text);

            _frm.ProcessInputCommand("Juan te saluda");
            WaitFor(() => Box("TxtRecibido").Text.Contains("devuelvo el saludo"));
        }

        [Fact]
        public void SoundLinePlaysTheMudsSound()
        {
            _frm.ProcessInputCommand("!!SOUND(beep V=50)");
            WaitFor(() => CSounds.SoundNames.Exists(n => n.EndsWith("beep.wav")));
            Assert.DoesNotContain("SOUND", Box("TxtRecibido").Text);
        }
    }
}
