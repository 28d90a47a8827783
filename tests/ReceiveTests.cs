/*
 * Runs a connected FrmCliente against MudStandIn, which echoes each line sent, so a command comes
 * back as received text. The constructor stores a mud that points at the server's port, with two
 * silent WAV files in its sound folder. It adds a character with a trigger and options and waits
 * for the greeting. Dispose then undoes all of it. Tests send lines with ProcessInputCommand, or
 * call private handlers by reflection. They wait on MudStandIn.WaitFor for the text, sounds or
 * speech that result, and capture speech through Console.Out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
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
        /// <summary>
        /// The echo server, the client form and the stored mud and sound folder, all created per
        /// test and released in Dispose.
        /// </summary>
        readonly MudStandIn _server;
        readonly FrmCliente _frm;
        readonly string _mudId, _dir;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own server, mud and
        /// connected form.
        /// </summary>
        public ReceiveTests()
        {
            _server = new MudStandIn();
            // The runner's StartupPath is its own, away from ProcessRules, so the rule is handed to
            // CProcessRules directly.
            typeof(CProcessRules).GetField("_rules", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new List<IRule> { new MundoMooRules.MundoMooRule() });
            // Two silent WAVs of 8 s in the mud's sound folder.
            _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Each file is a WAV header followed by 800 zero bytes. The RIFF size 36 + 800 counts
            // the header bytes after that field plus the data, and 800 bytes at 100 bytes per
            // second last 8 s.
            Directory.CreateDirectory(_dir);
            foreach (string wav in new[] { "beep", "musica" })
                using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(_dir, wav + ".wav"))))
                {
                    w.Write("RIFF".ToCharArray()); w.Write(36 + 800); w.Write("WAVEfmt ".ToCharArray()); w.Write(16);
                    w.Write((short)1); w.Write((short)1); w.Write(100); w.Write(100); w.Write((short)1); w.Write((short)8);
                    w.Write("data".ToCharArray()); w.Write(800); w.Write(new byte[800]);
                }

            string name = "pruebas" + Guid.NewGuid().ToString("N");
            // The mud uses the server's port, the Mundo-MOO rule and the WAV folder as its sound
            // directory.
            CRegistro.AddMud(name, "127.0.0.1", _server.Port, "", "quit", "Mundo-MOO", _dir);
            _mudId = CRegistro.GetMudId(name);
            CRegistro.AddCharacter("pepe", "secreta", _mudId);
            string pj = CRegistro.GetCharacterId("pepe", _mudId);
            // Confirming and saving on exit are turned off, and Window-Eyes, sounds out of the
            // window and web downloads are turned on, as the tests below assume.
            CRegistro.SetCharacterOptions(new COptions { ConfirmBeforeExiting = false, TrySaveBeforeExiting = false,
                ScreenReader = COptions.ScreenReaders.WindowEyes, PlaySoundsOutOfWindow = true, DownloadSoundsFromWeb = true }, pj);
            // A trigger that answers any line containing "te saluda" by sending "devuelvo el
            // saludo", which the server echoes back.
            CRegistro.AddTrigger(new CTrigger("saludo", "te saluda", "devuelvo el saludo", null, CTrigger.TriggerAction.SendCommand, null), pj);

            _frm = new FrmCliente(CRegistro.GetMud(_mudId), CRegistro.GetCharacter(pj));
            _frm.Show();
            _frm.Connect();
            // Connect alone does not wait, so the constructor blocks until the greeting naming the
            // character arrives.
            MudStandIn.WaitFor(() => Box("TxtRecibido").Text.Contains("Hola, pepe"));
        }

        public void Dispose()
        {
            // The form is closed before the server is disposed, and only then are the mud and the
            // folder removed.
            _frm.Close();
            _frm.Dispose();
            _server.Dispose();
            CRegistro.DeleteMud(_mudId, true);
            Directory.Delete(_dir, true);
        }

        RichTextBox Box(string name)
        {
            return (RichTextBox)_frm.Controls.Find(name, true)[0];
        }

        /// <summary>What the stand-ins say (Window-Eyes among them) while action runs.</summary>
        static string Spoken(Action action)
        {
            // Console.Out is swapped for a StringWriter and put back in finally, so the output
            // stays redirected only while the action runs, even when it throws.
            TextWriter old = Console.Out;
            StringWriter said = new StringWriter();
            Console.SetOut(said);
            try { action(); }
            finally { Console.SetOut(old); }
            return said.ToString();
        }

        Color ColourOf(string word)
        {
            RichTextBox box = Box("TxtRecibido");
            // LastIndexOf selects the newest occurrence, so words repeated from an earlier test
            // line do not mislead the check.
            box.Select(box.Text.LastIndexOf(word), word.Length);
            return box.SelectionColor;
        }

        [Fact]
        public void TextIsColouredRuledAndTriggers()
        {
            // The echoed line carries colour codes, so the received box shows "rojo" in red and
            // resets to black after code 0.
            _frm.ProcessInputCommand("\\e[31mrojo\\e[0m y negro");
            MudStandIn.WaitFor(() => Box("TxtRecibido").Text.Contains("rojo y negro"));
            Assert.Equal(Color.Red, ColourOf("rojo"));
            Assert.Equal(Color.Black, ColourOf("negro"));
            // The default foreground is the box's own, not white on its white background.
            _frm.ProcessInputCommand("\\e[32mverde\\e[39m y claro");
            MudStandIn.WaitFor(() => Box("TxtRecibido").Text.Contains("verde y claro"));
            Assert.Equal(Color.Black, ColourOf("claro"));

            // A line in a Mundo-MOO format is copied into TxtMensajes; earlier plain lines such as
            // "rojo y negro" are not.
            _frm.ProcessInputCommand("Pepe dice: hola");
            MudStandIn.WaitFor(() => Box("TxtMensajes").Text.Contains("Pepe dice: hola"));
            Assert.DoesNotContain("negro", Box("TxtMensajes").Text);
            // Ctrl+1 sent to the form's KeyDown handler makes it speak message 1, numbered in the
            // spoken text.
            string said = Spoken(() => _frm.GetType().GetMethod("FrmCliente_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(_frm, new object[] { _frm, new KeyEventArgs(Keys.Control | Keys.D1) }));
            Assert.Contains("1: Pepe dice: hola", said);

            // The echoed line fires the trigger, whose command is echoed back in turn.
            _frm.ProcessInputCommand("Juan te saluda");
            MudStandIn.WaitFor(() => Box("TxtRecibido").Text.Contains("devuelvo el saludo"));
        }

        [Fact]
        public void EchoNegotiationMasksThePassword()
        {
            // The bytes as CClient decodes them: IAC WILL ECHO, then IAC WONT ECHO.
            TextBox enviar = (TextBox)_frm.Controls.Find("TxtEnviar", true)[0];
            // The third argument is the byte count: 3 negotiation bytes plus the 7 characters of
            // "Clave: " give 10. The negotiation bytes are kept out of the received text.
            _frm.cliente_dataReceived(null, Encoding.Default.GetString(new byte[] { 255, 251, 1 }) + "Clave: ", 10);
            Assert.Equal('*', enviar.PasswordChar);
            Assert.EndsWith("Clave: ", Box("TxtRecibido").Text);
            _frm.cliente_dataReceived(null, Encoding.Default.GetString(new byte[] { 255, 252, 1 }), 3);
            // After the second negotiation, PasswordChar returns to '\0', which shows typed text
            // again.
            Assert.Equal('\0', enviar.PasswordChar);
        }

        [Fact]
        public void SoundLinePlaysTheMudsSound()
        {
            // The sound line is acted on, naming a file from the mud's folder, and does not appear
            // as received text.
            _frm.ProcessInputCommand("!!SOUND(beep V=50)");
            MudStandIn.WaitFor(() => CSounds.SoundNames.Exists(n => n.EndsWith("beep.wav")));
            Assert.DoesNotContain("SOUND", Box("TxtRecibido").Text);
        }

        [Fact]
        public void AutoDetectFindsWindowEyes()
        {
            // A process named wineyes, a copy of sleep running for 30 s, is what auto-detection
            // finds. Kill in finally ends it even when the assertion fails.
            string exe = Path.Combine(_dir, "wineyes");
            File.Copy("/bin/sleep", exe);
            Process wineyes = Process.Start(exe, "30");
            try { Assert.Contains("[Window-Eyes] dice: hola", Spoken(() => CSintetizer.SayText("hola", false, COptions.ScreenReaders.AutoDetect))); }
            finally { wineyes.Kill(); }
        }

        [Fact]
        public void MissingSoundIsDownloadedIntoItsTypeFolderAndPlayed()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "web", "fx"));
            File.Copy(Path.Combine(_dir, "beep.wav"), Path.Combine(_dir, "web", "fx", "x.wav"));
            // U is a file URI ending in "/" for the web folder, and T names the fx subfolder the
            // file is fetched from.
            _frm.ProcessInputCommand("!!SOUND(x.wav T=fx U=" + new Uri(Path.Combine(_dir, "web")).AbsoluteUri + "/)");
            MudStandIn.WaitFor(() => CSounds.SoundNames.Exists(n => n.EndsWith("\\fx\\x.wav")));
            // The downloaded file lands in the mud's sound folder under its type, fx, and is
            // played from there.
            Assert.True(File.Exists(Path.Combine(_dir, "fx", "x.wav")));
        }

        [Fact]
        public void F8LeavesTheSilentModeTypedWithCallate()
        {
            // The Activated handler is invoked first, as when the window gains focus.
            _frm.GetType().GetMethod("Form1_Activated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_frm, new object[] { _frm, EventArgs.Empty });
            _frm.ProcessInputCommand("callate");
            // After "callate", echoed text is received but not spoken.
            Assert.DoesNotContain("uno", Spoken(() => { _frm.ProcessInputCommand("uno"); MudStandIn.WaitFor(() => Box("TxtRecibido").Text.Contains("uno")); }));
            // The silent-mode menu handler turns silent mode off, so the next line is spoken
            // again.
            _frm.GetType().GetMethod("MnuHerramientasModoSilencio_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_frm, new object[] { null, EventArgs.Empty });
            Assert.Contains("dos", Spoken(() => { _frm.ProcessInputCommand("dos"); MudStandIn.WaitFor(() => Box("TxtRecibido").Text.Contains("dos")); }));
        }

        [Fact]
        public void CountOfNoTicksStopsItsLoopingSoundAndPlaysTheEnd()
        {
            // The sound folder as on Windows, where the engine's names and the stored ones agree.
            string dir = _dir.Replace('/', '\\') + "\\";
            // The form's mud now uses the Windows-style folder, so the names passed to
            // CSounds.Engine below match the ones the trigger plays.
            _frm.Mud.SoundDirectory = dir;
            CTriggerFunctions trigger = new CTriggerFunctions();
            trigger.AsignClientForm(_frm);
            // A count of zero makes the trigger stop the looping musica.wav and play beep.wav at
            // once.
            trigger.StartCount(0, "c", "musica.wav", "beep.wav");
            MudStandIn.WaitFor(() => !CSounds.Engine.IsCurrentlyPlaying(dir + "musica.wav") && CSounds.Engine.IsCurrentlyPlaying(dir + "beep.wav"));
        }

        [Fact]
        public void HigherPrioritySoundStopsTheLowerOne()
        {
            _frm.ProcessInputCommand("!!SOUND(musica.wav P=10)");
            MudStandIn.WaitFor(() => CSounds.TblSoundPriority.ContainsValue(10));
            _frm.ProcessInputCommand("!!SOUND(beep.wav P=90)");
            // Once the priority 90 sound starts, only one entry is left in the priority table.
            MudStandIn.WaitFor(() => CSounds.TblSoundPriority.Count == 1 && CSounds.TblSoundPriority.ContainsValue(90));
            // The form is still alive after the sound switch.
            Assert.False(_frm.IsDisposed);
        }
    }
}
