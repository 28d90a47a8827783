using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace omnimud.Tests
{
    /// <summary>
    /// The MUD stand-in (stubs/MudServer) on a free loopback port, with the lines it prints.
    /// </summary>
    sealed class MudStandIn : IDisposable
    {
        public readonly int Port;
        readonly Process _server;
        readonly List<string> _out = new List<string>();

        public MudStandIn()
        {
            Port = FreePort();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MudServer.exe");
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port + " 1") { UseShellExecute = false, RedirectStandardOutput = true });
            _server.OutputDataReceived += (s, e) => { lock (_out) if (e.Data != null) _out.Add(e.Data); };
            _server.BeginOutputReadLine();
            WaitFor(() => Lines().Count > 0);
        }

        /// <summary>A loopback port that nothing listens on now.</summary>
        public static int FreePort()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        public List<string> Lines() { lock (_out) return new List<string>(_out); }

        public void Dispose()
        {
            if (!_server.HasExited) _server.Kill();
        }

        /// <summary>Runs the window's messages until done holds, for ten seconds at most.</summary>
        public static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>Runs test while a timer hands each modal window it opens to answer, which closes it by default.</summary>
        public static void WithModals(Action test, Action<Form> answer = null)
        {
            System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer { Interval = 300 };
            guard.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) (answer ?? (m => m.Close()))(f); };
            guard.Start();
            try { test(); }
            finally { guard.Dispose(); }
        }
    }
}
