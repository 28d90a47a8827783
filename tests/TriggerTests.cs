/*
 * Drives the client window through reflection and checks that saved movements, text triggers and
 * compiled code triggers each come out as a line on a loopback socket, and that an import keeps a
 * trigger whose replacement's signature fails verification. Each client test goes through
 * WithClient, which registers a throwaway mud and character, connects the window to a local
 * listener and hands the body a line reader. The mud is deleted in a finally block even when an
 * assertion fails. Private handlers are invoked by name through Call and controls are found by
 * name through Ctl, so renaming either breaks these tests only at run time.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace omnimud.Tests
{
    public class TriggerTests
    {
        /// <summary>
        /// Matches private instance members only; GetMethod with these flags does not return
        /// private methods declared in base classes.
        /// </summary>
        const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;

        static void Call(object o, string method, params object[] args)
        {
            // GetMethod returns null when no such method exists, so a renamed handler shows up as
            // a NullReferenceException; exceptions thrown inside the handler arrive wrapped in
            // TargetInvocationException.
            o.GetType().GetMethod(method, Priv).Invoke(o, args);
        }

        static T Ctl<T>(Form f, string name) where T : Control
        {
            // Passing true searches nested containers too; the first match wins, and indexing
            // throws IndexOutOfRangeException when no control has that name.
            return (T)f.Controls.Find(name, true)[0];
        }

        // A client window for a new character, connected to a loopback listener. The body gets a
        // reader of the lines the client sends; it pumps messages, as code triggers send through Invoke.
        static void WithClient(Action<FrmCliente, CCharacter, Func<string>> body)
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint so
            // the mud is registered with the real one.
            TcpListener srv = new TcpListener(IPAddress.Loopback, 0);
            srv.Start();
            int port = ((IPEndPoint)srv.LocalEndpoint).Port;
            // The GUID suffix keeps the name unique, so GetMudId finds this mud rather than one
            // left behind by an earlier run.
            string name = "PruebaTriggers" + Guid.NewGuid().ToString("N");
            Assert.True(CRegistro.AddMud(name, "127.0.0.1", port, "", "", "", ""));
            string id = CRegistro.GetMudId(name);
            try
            {
                Assert.True(CRegistro.AddCharacter("pepe", "", id));
                CCharacter ch = CRegistro.GetCharacter(CRegistro.GetCharacterId("pepe", id));
                FrmCliente cli = new FrmCliente(CRegistro.GetMud(id), ch);
                cli.Show();
                ((cClient)typeof(FrmCliente).GetField("cliente", Priv).GetValue(cli)).GetClient.Connect(IPAddress.Loopback, port);
                using (TcpClient peer = srv.AcceptTcpClient())
                {
                    NetworkStream s = peer.GetStream();
                    body(cli, ch, () =>
                    {
                        StringBuilder sb = new StringBuilder();
                        // Reads until a newline or a 30-second deadline; on timeout the partial
                        // text is returned, so a missing send fails the assertion instead of
                        // hanging the test.
                        for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end; )
                        {
                            // Pumping messages while no byte is waiting is what lets sends that
                            // are queued to this same UI thread run at all.
                            if (!s.DataAvailable) { Application.DoEvents(); continue; }
                            int b = s.ReadByte();
                            // Each byte is cast straight to a char, so a carriage return sent
                            // before the newline would remain in the returned text.
                            if (b == '\n') break;
                            sb.Append((char)b);
                        }
                        return sb.ToString();
                    });
                }
                // Reached only when the body returns normally; either way, the finally block
                // deletes the mud and stops the listener.
                cli.Dispose();
            }
            finally
            {
                CRegistro.DeleteMud(id);
                srv.Stop();
            }
        }

        [Fact]
        public void KeypadSendsTheDirectionSavedInFrmMovements()
        {
            WithClient((cli, ch, line) =>
            {
                FrmMovements frm = new FrmMovements(ch.ID, CRegistro.MovementDeepLevel.Character);
                frm.Show(cli);
                // Index 8 must be the NumPad8 entry, the key that is read back from the store and
                // pressed on the client below.
                Ctl<ComboBox>(frm, "CmbTecla").SelectedIndex = 8;
                Ctl<TextBox>(frm, "TxtDireccion").Text = "norte";
                Call(frm, "BtnGuardar_Click", null, EventArgs.Empty);
                // Saving again for the same key replaces the earlier direction: the store ends
                // with a single movement holding the later text.
                Ctl<TextBox>(frm, "TxtDireccion").Text = "n";
                Call(frm, "BtnGuardar_Click", null, EventArgs.Empty);
                Assert.Single(CRegistro.GetMovements(ch.ID, CRegistro.MovementDeepLevel.Character));
                Assert.Equal("n", CRegistro.GetMovement(ch.ID, CRegistro.MovementDeepLevel.Character, Keys.NumPad8).Direction);
                frm.Close();

                // The menu handler runs before the key press, and the NumPad8 key-down is then
                // expected to send the saved direction as one line.
                Call(cli, "MnuHerramientasMovimiento_Click", null, EventArgs.Empty);
                Call(cli, "TxtEnviar_KeyDown", null, new KeyEventArgs(Keys.NumPad8));
                Assert.Equal("n", line());
            });
        }

        [Fact]
        public void TriggerAddedInFrmTriggersSendsItsCommand()
        {
            WithClient((cli, ch, line) =>
            {
                FrmTriggers frm = new FrmTriggers(ch) { Owner = cli };
                frm.Show();
                // The add dialog opens as a form owned by frm, which is why OwnedForms[0] reaches
                // it.
                Call(frm, "BtnAgregar_Click", null, EventArgs.Empty);
                Form add = frm.OwnedForms[0];
                // From a sound back to code, the action box takes the code again.
                Ctl<ComboBox>(add, "CmbWhat").SelectedIndex = 1;
                Ctl<ComboBox>(add, "CmbWhat").SelectedIndex = 3;
                Assert.True(Ctl<TextBox>(add, "TxtAction").Enabled);
                Ctl<ComboBox>(add, "CmbWhat").SelectedIndex = 0;
                Ctl<TextBox>(add, "TxtName").Text = "saludo";
                // The %s capture in the pattern feeds %1 in the action, so the incoming line below
                // yields the action with the captured word substituted.
                Ctl<TextBox>(add, "TxtHappen").Text = "%s te saluda";
                Ctl<TextBox>(add, "TxtAction").Text = "saludar %1";
                Call(add, "BtnAceptar_Click", null, EventArgs.Empty);
                Assert.Equal("saludo", Ctl<ListView>(frm, "LstTriggers").Items[0].Text);
                frm.Close();

                // cli.Triggers is never assigned in this test, so the trigger saved through the
                // dialog must already be active on the client.
                Call(cli, "ProcessTriggers", "juan te saluda");
                Assert.Equal("saludar juan", line());
            });
        }

        [Fact]
        public void EachTriggerSendsItsOwnActionWithItsOwnCaptures()
        {
            WithClient((cli, ch, line) =>
            {
                // Three triggers each match a different part of a single line; the third is built
                // with the extra flag arguments and uses a parenthesised group with $1, while the
                // other two use %w with %1.
                cli.Triggers = new CTriggerCollection {
                    new CTrigger("saludo", "%w te saluda", "saludar %1", null, CTrigger.TriggerAction.SendCommand, null),
                    new CTrigger("mirada", "%w te mira", "mirar %1", null, CTrigger.TriggerAction.SendCommand, null),
                    new CTrigger("vida", @"vida: (\d+)", "beber $1", null, CTrigger.TriggerAction.SendCommand, null, true, false, true) };
                Call(cli, "ProcessTriggers", "juan te saluda, pepe te mira, vida: 5");
                // Lines are read back in collection order, so each action must carry its own
                // capture and must not reuse another trigger's.
                Assert.Equal(new[] { "saludar juan", "mirar pepe", "beber 5" }, new[] { line(), line(), line() });
            });
        }

        [Theory]
        [InlineData(CTrigger.TriggerAction.Sharp, "OmSend(\"eco \" + args[0]);")]
        [InlineData(CTrigger.TriggerAction.VBNet, "OmSend(\"eco \" & args(0))")]
        public void CodeTriggerRunsItsCompiledCode(CTrigger.TriggerAction kind, string code)
        {
            WithClient((cli, ch, line) =>
            {
                // CTrigger.CompileCode references Application.ExecutablePath, which is the test host
                // here, so the DLL is built from the same template against the omnimud assembly.
                string guid = CTrigger.CreateGuid(ch.ID);
                bool cs = kind == CTrigger.TriggerAction.Sharp;
                CompilerParameters prms = new CompilerParameters(new[] { typeof(CTrigger).Assembly.Location, "System.Windows.Forms.dll", "System.dll" },
                    Path.Combine(CTrigger.GetUserTriggerPath(), ch.ID + "_" + guid + ".dll"));
                CompilerResults r = CodeDomProvider.CreateProvider(cs ? "CSharp" : "VisualBasic").CompileAssemblyFromSource(prms,
                    (cs ? CTrigger.BaseCodeCSharp : CTrigger.BaseCodeVB).Replace("@@USER_CODE@@", "\n" + code + "\n"));
                // Errors also collects warnings, so the template together with the code must
                // compile without any diagnostic.
                Assert.Empty(r.Errors);

                cli.Triggers = new CTriggerCollection { new CTrigger("codigo", "%s te saluda", code, null, kind, guid) };
                Call(cli, "ProcessTriggers", "juan te saluda");
                Assert.Equal("eco juan", line());
                // Deleted only after the assertion passes; a failing run leaves the DLL behind in
                // the user trigger folder.
                File.Delete(prms.OutputAssembly);
            });
        }

        [Fact]
        public void SignatureFromAnotherKeyIsRefused()
        {
            string code = "OmSend(\"mirar\");";
            // The signature is made with a newly generated 1024-bit key over the UTF-16 bytes of
            // the code, so it is not expected to verify.
            byte[] sig = new RSACryptoServiceProvider(1024).SignData(Encoding.Unicode.GetBytes(code), new SHA1CryptoServiceProvider());
            Assert.False(CTrigger.VerifyTriggerCodeSignature(code, Convert.ToBase64String(sig)));

            // Imported over a trigger of the same name: overwriting is accepted, the tampered code is not; the old one stays.
            CTriggerCollection mine = new CTriggerCollection { new CTrigger("codigo", "hola", "mirar", null, CTrigger.TriggerAction.SendCommand, null) };
            CTriggerCollection other = new CTriggerCollection { new CTrigger("codigo", "hola", code, null, CTrigger.TriggerAction.Sharp, null,
                true, false, false, CTrigger.TriggerRegExpTypes.RegExp, Convert.ToBase64String(sig)) };
            string file = Path.GetTempFileName();
            other.ExportToXml(file);
            // Only the box titled Atención is answered Yes and every other box No, so any
            // overwrite prompt is accepted while the import still has to reject the code.
            MudStandIn.WithModals(() => mine.ImportFromXml(file, null), m => m.DialogResult = m.Text == "Atención" ? DialogResult.Yes : DialogResult.No);
            File.Delete(file);
            // Assert.Single also shows that the import added no second trigger beside the existing
            // one of the same name.
            Assert.Equal("mirar", Assert.Single(mine.Cast<CTrigger>()).Action);
        }
    }
}
