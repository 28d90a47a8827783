// Stand-in for a MUD server (telnet), for trying the client on 127.0.0.1.
// Usage: MudServer.exe [puerto=4000] [minutos sin conexión antes de parar=10] [orden de salida=quit]
// It greets and asks for the name, asks for the password between IAC WILL ECHO and IAC WONT ECHO
// (the client sends both; both are printed, as is each later line), then echoes each line with "\e" turned
// into ESC, so ANSI colours, !!SOUND(...) lines and chat lines can be tried. The quit command
// closes the connection; "shutdown" also stops the server. Telnet commands received are skipped.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace MudServer
{
    static class Program
    {
        const byte IAC = 255, SB = 250, SE = 240, WILL = 251, WONT = 252, ECHO = 1;
        static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

        static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 4000;
            int idle = (args.Length > 1 ? int.Parse(args[1]) : 10) * 60000;
            string quit = args.Length > 2 ? args[2] : "quit";
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Servidor MUD de pruebas en 127.0.0.1:" + port);
            bool running = true;
            while (running)
            {
                IAsyncResult ar = listener.BeginAcceptTcpClient(null, null);
                if (!ar.AsyncWaitHandle.WaitOne(idle))
                {
                    Console.WriteLine("Sin conexiones en " + idle / 60000 + " minutos: me paro.");
                    break;
                }
                using (TcpClient tcp = listener.EndAcceptTcpClient(ar))
                {
                    tcp.ReceiveTimeout = idle;
                    Console.WriteLine("Conexión desde " + tcp.Client.RemoteEndPoint);
                    try
                    {
                        running = Session(tcp.GetStream(), quit);
                    }
                    catch (IOException ex)
                    {
                        Console.WriteLine("Conexión perdida: " + ex.Message);
                    }
                }
            }
            listener.Stop();
            return 0;
        }

        /// <summary>False when told to shut down.</summary>
        static bool Session(NetworkStream s, string quit)
        {
            Send(s, "Bienvenido al MUD de pruebas.\r\n¿Cómo te llamas? ");
            string name = ReadLine(s);
            if (name == null) return true;
            Send(s, (char)IAC + "" + (char)WILL + (char)ECHO + "Contraseña: ");
            string password = ReadLine(s);
            if (password == null) return true;
            Console.WriteLine("Entra " + name + " con la contraseña " + password);
            Send(s, (char)IAC + "" + (char)WONT + (char)ECHO + "\r\n¡Hola, " + name + "! Te devuelvo cada línea (\\e es ESC); '" + quit + "' para salir.\r\n");
            string line;
            while ((line = ReadLine(s)) != null)
            {
                Console.WriteLine("< " + line);
                if (line == quit || line == "shutdown")
                {
                    Send(s, "¡Hasta pronto, " + name + "!\r\n");
                    return line != "shutdown";
                }
                Send(s, line.Replace("\\e", "\x1B") + "\r\n");
            }
            return true;
        }

        static void Send(NetworkStream s, string text)
        {
            byte[] b = Latin1.GetBytes(text);
            s.Write(b, 0, b.Length);
        }

        /// <summary>One line without its end, skipping telnet commands; null when the client closes.</summary>
        static string ReadLine(NetworkStream s)
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = s.ReadByte()) != -1)
            {
                if (b == IAC)
                {
                    b = s.ReadByte();
                    if (b == SB)
                        while ((b = s.ReadByte()) != -1 && !(b == IAC && s.ReadByte() == SE)) { }
                    else if (b >= WILL && b <= 254)
                        s.ReadByte();
                    if (b == IAC) line.WriteByte(IAC);
                }
                else if (b == '\n')
                    return Latin1.GetString(line.ToArray()).TrimEnd('\r');
                else
                    line.WriteByte((byte)b);
            }
            return null;
        }
    }
}
