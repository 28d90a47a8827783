/*
 * Drives a real FrmCliente logged into MudStandIn on a local port and checks what the server
 * received. Each test gets a fresh MUD, path dictionary, character and log folder in CRegistro,
 * and Dispose removes them. Private handlers and fields are reached by reflection. ConnectionTests
 * checks cClient and CServer over loopback sockets without a window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace omnimud.Tests
{
    /// <summary>
    /// The client window logged in on the MUD stand-in ; the stand-in prints
    /// the name and password it got and each later line, which is what the client sent.
    /// </summary>
    public class ClientTests : IDisposable
    {
        /// <summary>
        /// Flags for reaching the private instance handlers and the estado field through
        /// reflection.
        /// </summary>
        const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly MudStandIn _server;
        readonly FrmCliente _frm;
        readonly string _mudId, _pj, _name, _dir;

        public ClientTests()
        {
            _server = new MudStandIn();
            // A unique temporary log folder, deleted with its contents in Dispose.
            _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            // A random MUD name keeps runs apart in CRegistro; its ID is then looked up by that
            // name.
            string mud = "pruebas" + Guid.NewGuid().ToString("N");
            CRegistro.AddMud(mud, "127.0.0.1", _server.Port, "", "quit", "Ninguna", "");
            _mudId = CRegistro.GetMudId(mud);
            CPathDictionaryCollection dic = new CPathDictionaryCollection();
            // Each entry maps a direction name to its letter and its opposite;
            // RecordedPathRunsForwardAndReversed relies on these to expand and reverse a path.
            dic.Add(new CPathDictionary("norte", 'n', "sur"));
            dic.Add(new CPathDictionary("sur", 's', "norte"));
            dic.Add(new CPathDictionary("este", 'e', "oeste"));
            dic.Add(new CPathDictionary("oeste", 'o', "este"));
            CRegistro.SetPathsDictionary(dic, _mudId);
            _name = "pj" + Guid.NewGuid().ToString("N").Substring(0, 8);
            CRegistro.AddCharacter(_name, "secreta", _mudId);
            _pj = CRegistro.GetCharacterId(_name, _mudId);
            // History keeps 2 commands, ";" splitting and "N#" repeating are on, logs go to the
            // temp folder and no exit prompt can block Close.
            CRegistro.SetCharacterOptions(new COptions { ConfirmBeforeExiting = false, TrySaveBeforeExiting = false,
                ScreenReader = COptions.ScreenReaders.None, EnableSounds = false, LogType = COptions.LogTypeEnum.PerDay,
                LogDirectory = _dir, NumberOfLastCommands = 2, UseCharacterConcat = true, UseCharacterRepeat = true }, _pj);

            _frm = new FrmCliente(CRegistro.GetMud(_mudId), CRegistro.GetCharacter(_pj));
            _frm.Show();
            _frm.Connect();
            // Each test starts only after the greeting with the character name has arrived, so the
            // login is done.
            MudStandIn.WaitFor(() => Ctl<RichTextBox>("TxtRecibido").Text.Contains("Hola, " + _name));
        }

        public void Dispose()
        {
            // A test may already have closed the window or had it closed by the server.
            if (!_frm.IsDisposed) _frm.Close();
            _server.Dispose();
            CRegistro.DeleteMud(_mudId, true);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Find searches nested controls too; [0] throws when no control has that name.
        /// </summary>
        T Ctl<T>(string name) where T : Control { return (T)_frm.Controls.Find(name, true)[0]; }

        /// <summary>The lines the stand-in got after the login.</summary>
        List<string> Sent() { return _server.Lines().Where(l => l.StartsWith("< ")).Select(l => l.Substring(2)).ToList(); }

        void Expect(params string[] lines)
        {
            // The whole list is compared, so extra lines fail the test as well as missing ones.
            MudStandIn.WaitFor(() => Sent().Count >= lines.Length);
            Assert.Equal(lines, Sent());
        }

        /// <summary>A key pressed in the send box, through its own handler.</summary>
        void Key(Keys k, string text = null)
        {
            if (text != null) Ctl<TextBox>("TxtEnviar").Text = text;
            // Calls the private KeyDown handler directly with the form as sender, so no real key
            // events are needed.
            _frm.GetType().GetMethod("TxtEnviar_KeyDown", Priv).Invoke(_frm, new object[] { _frm, new KeyEventArgs(k) });
        }

        [Fact]
        public void ConnectLogsInWithTheStoredCharacter()
        {
            // The login line must start with the character name and end with the stored password.
            MudStandIn.WaitFor(() => _server.Lines().Any(l => l.StartsWith("Entra ")));
            string login = _server.Lines().Single(l => l.StartsWith("Entra "));
            Assert.StartsWith("Entra " + _name + " con la contrase", login);
            Assert.EndsWith(" secreta", login);
            // The private estado field is compared by its text, and BtnAccion is tagged to
            // disconnect.
            Assert.Equal("Connected", _frm.GetType().GetField("estado", Priv).GetValue(_frm).ToString());
            Assert.Equal("Desconectar", Ctl<Button>("BtnAccion").Tag);
        }

        [Fact]
        public void EnterSendsRepeatsSplitsAndWalksTheHistory()
        {
            // Trace: "mirar" is sent, an empty Enter repeats it, "uno;dos" splits into two lines,
            // "2#tres" sends "tres" twice, then "cuatro".
            Key(Keys.Return, "mirar");
            Key(Keys.Return);
            Key(Keys.Return, "uno;dos");
            Key(Keys.Return, "2#tres");
            Key(Keys.Return, "cuatro");
            Expect("mirar", "mirar", "uno", "dos", "tres", "tres", "cuatro");

            TextBox box = Ctl<TextBox>("TxtEnviar");
            // History holds the typed text, so two Ups give "2#tres" and not its expansion.
            Key(Keys.Up); Key(Keys.Up);
            Assert.Equal("2#tres", box.Text);
            Key(Keys.Down);
            Assert.Equal("cuatro", box.Text);
            Key(Keys.Return);
            Expect("mirar", "mirar", "uno", "dos", "tres", "tres", "cuatro", "cuatro");
            Key(Keys.Up);
            Assert.Equal("cuatro", box.Text); // the newest again after a recalled command
            // Extra Ups stop at the oldest kept command; "2#tres" is still there only if sending
            // the recalled "cuatro" did not add a second entry.
            for (int i = 0; i < 5; i++) Key(Keys.Up);
            Assert.Equal("2#tres", box.Text); // NumberOfLastCommands is 2
        }

        [Fact]
        public void LogHoldsWhatWasReceivedAndSent()
        {
            // The form is closed before the log is read, and Single requires exactly one .log file
            // under the folder.
            _frm.ProcessInputCommand("\\e[1mnegrita");
            MudStandIn.WaitFor(() => Ctl<RichTextBox>("TxtRecibido").Text.Contains("negrita"));
            _frm.Close();
            string log = File.ReadAllText(Directory.GetFiles(_dir, "*.log", SearchOption.AllDirectories).Single());
            Assert.Contains("Hola, " + _name, log);
            Assert.Contains("\\e[1mnegrita", log);
        }

        [Fact]
        public void TypedAliasesExpandTheFirstWord()
        {
            // Alias commands answer locally in the received text; only "mirar al cielo" and "ojo"
            // reach the server.
            _frm.ProcessInputCommand("calias ojo");
            Assert.Contains("El alias ojo no está almacenado.", Ctl<RichTextBox>("TxtRecibido").Text);
            _frm.ProcessInputCommand("uncalias ojo");
            Assert.Contains("No existe ningún alias con ese name.", Ctl<RichTextBox>("TxtRecibido").Text);
            _frm.ProcessInputCommand("calias ojo mirar");
            Assert.Equal("mirar", CRegistro.GetAlias(_pj, "ojo").Action);
            // Only the first word is expanded: "ojo al cielo" becomes "mirar al cielo"; after
            // removal "ojo" is sent unchanged.
            _frm.ProcessInputCommand("ojo al cielo");
            _frm.ProcessInputCommand("uncalias ojo");
            Assert.Null(CRegistro.GetAliases(_pj)["ojo"]);
            _frm.ProcessInputCommand("ojo");
            Expect("mirar al cielo", "ojo");
        }

        [Fact]
        public void RecordedPathRunsForwardAndReversed()
        {
            // While recording, "n", "n" and "este" are also sent; "este" is stored by its letter,
            // giving "nne", compressed to "2ne" in the path form.
            foreach (string c in new[] { "paths iniciar", "n", "n", "este", "paths grabado" }) _frm.ProcessInputCommand(c);
            MudStandIn.WaitFor(() => Ctl<RichTextBox>("TxtRecibido").Text.Contains("llevas grabado actualmente es:\nnne"));
            _frm.ProcessInputCommand("paths detener");
            FrmAddEditPath add = Application.OpenForms.OfType<FrmAddEditPath>().Single();
            Assert.Equal("2ne", add.TxtCamino.Text);
            add.TxtNombre.Text = "camino";
            // The private accept handler stores the path under the name typed above.
            add.GetType().GetMethod("BtnAceptar_Click", Priv).Invoke(add, new object[] { add, EventArgs.Empty });
            Assert.Equal("2ne", CRegistro.GetPath(_pj, "camino").Path);

            // Replaying "2ne" sends "norte", "norte", "este"; "-r" reverses the order and takes
            // each opposite: "oeste", "sur", "sur".
            _frm.ProcessInputCommand("_camino");
            _frm.ProcessInputCommand("_camino -r");
            Expect("n", "n", "este", "norte", "norte", "este", "oeste", "sur", "sur");
        }

        [Fact]
        public void FindRemembersTheQueryOfTheReceivedText()
        {
            string shown = null;
            // Opens the find box through its menu handler; any other modal is closed, and shown
            // records the text the box opened with.
            Action<string> find = query => MudStandIn.WithModals(
                () => _frm.GetType().GetMethod("MnuEdicionBuscar_Click", Priv).Invoke(_frm, new object[] { _frm, EventArgs.Empty }),
                m =>
                {
                    FrmFindTextBox box = m as FrmFindTextBox;
                    if (box == null) { m.Close(); return; }
                    shown = box.TxtBuscar.Text;
                    box.TxtBuscar.Text = query;
                    box.DialogResult = DialogResult.OK;
                });
            Ctl<RichTextBox>("TxtRecibido").Focus();
            find("Hola");
            Ctl<RichTextBox>("TxtRecibido").Focus();
            // The second search must open with "Hola", the query given the first time.
            find("Hola");
            Assert.Equal("Hola", shown);
        }

        [Fact]
        public void ClsClearsAndServerDropClosesTheWindow()
        {
            _frm.ProcessInputCommand("cls");
            Assert.Equal("", Ctl<RichTextBox>("TxtRecibido").Text);
            // Sending "quit" ends the link from the server side, after which the window disposes
            // itself.
            _frm.ProcessInputCommand("quit");
            MudStandIn.WaitFor(() => _frm.IsDisposed);
        }

        [Fact]
        public void OfflineModeShowsTheLocalAnswers()
        {
            // Stopping the server closes the first window and makes the next connect fail;
            // "Pregunta" boxes get Yes and others OK, and "&Cerrar" marks offline mode.
            _server.Dispose();
            MudStandIn.WaitFor(() => _frm.IsDisposed);
            FrmCliente off = new FrmCliente(CRegistro.GetMud(_mudId), CRegistro.GetCharacter(_pj));
            MudStandIn.WithModals(() =>
            {
                off.Show();
                off.Connect();
                MudStandIn.WaitFor(() => off.Controls.Find("BtnAccion", true)[0].Text == "&Cerrar");
            }, m => m.DialogResult = m.Text == "Pregunta" ? DialogResult.Yes : DialogResult.OK);
            off.ProcessInputCommand("_nada");
            Assert.Contains("No hay ningún path con ese name.", ((RichTextBox)off.Controls.Find("TxtRecibido", true)[0]).Text);
            off.Close();
        }
    }

    /// <summary>cClient and CServer on loopback sockets, with no window.</summary>
    public class ConnectionTests
    {
        /// <summary>
        /// Shared count of data events; it must stay 0 because the handler is removed before any
        /// data arrives.
        /// </summary>
        static int _received;
        static void Received(object sender, string response, int bytesReceived) { Interlocked.Increment(ref _received); }

        [Fact]
        public void ClientRaisesOneDisconnectForEachWayTheLinkEnds()
        {
            // Port 0 lets the system pick a free port.
            TcpListener srv = new TcpListener(IPAddress.Loopback, 0);
            srv.Start();
            int port = ((IPEndPoint)srv.LocalEndpoint).Port;
            try
            {
                // The link ends by an orderly close, by a reset forced with a zero linger, or by
                // the client's own Disconnect; each must raise exactly one event with its reason.
                foreach (string way in new[] { "cierre", "reset", "usuario" })
                {
                    cClient c = new cClient("127.0.0.1", port);
                    List<EventDisconnect.DisconnectByReasons> ends = new List<EventDisconnect.DisconnectByReasons>();
                    // A handler taken off again gets nothing.
                    c.dataReceived += Received;
                    c.dataReceived -= Received;
                    c.ClientDisconnect += (s, e) => { lock (ends) ends.Add(e.DisconnectBy); };
                    c.GetClient.Connect(IPAddress.Loopback, port);
                    using (Socket peer = srv.AcceptSocket())
                    {
                        c.StartReceiving();
                        // Data is sent before the end so the removed handler would have had
                        // something to receive.
                        peer.Send(new byte[] { 65, 10 });
                        Thread.Sleep(300);
                        if (way == "usuario")
                            c.Disconnect();
                        else
                        {
                            if (way == "reset") peer.LingerState = new LingerOption(true, 0);
                            peer.Close();
                        }
                        MudStandIn.WaitFor(() => { lock (ends) return ends.Count > 0; });
                        // The extra wait lets a second event arrive before Assert.Single counts
                        // them.
                        Thread.Sleep(500);
                    }
                    lock (ends) Assert.Equal(way == "usuario" ? EventDisconnect.DisconnectByReasons.User : EventDisconnect.DisconnectByReasons.Server, Assert.Single(ends));
                }
                Assert.Equal(0, _received);
            }
            finally { srv.Stop(); }
        }

        [Fact]
        public void ServerClosesTheSocketOfAClientThatEnds()
        {
            TcpListener srv = new TcpListener(IPAddress.Loopback, 0);
            srv.Start();
            // CServer.Listen runs on a background thread and receives the listener as its
            // parameter.
            new Thread(CServer.Listen) { IsBackground = true }.Start(srv);
            try
            {
                using (TcpClient c = new TcpClient())
                {
                    c.Connect(IPAddress.Loopback, ((IPEndPoint)srv.LocalEndpoint).Port);
                    // After a half-close, a Read returning 0 shows the server closed its socket;
                    // the 5 second timeout makes a hang throw instead of block.
                    c.Client.Shutdown(SocketShutdown.Send);
                    c.ReceiveTimeout = 5000;
                    Assert.Equal(0, c.GetStream().Read(new byte[1], 0, 1));
                }
            }
            finally { srv.Stop(); }
        }
    }
}
