/*
 * Runs a line-based TCP receiver: Listen, given an already started TcpListener as its thread
 * argument, accepts connections in a loop and gives each socket its own thread running
 * StartDialog, which reads lines until the peer closes and passes each to
 * CSintetizer.JFWSayString. Stopping the listener makes AcceptSocket throw SocketException, which
 * ends Listen.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.IO;

namespace omnimud
{
    public static class CServer
    {
        public static void Listen(Object LtObj)
        {
            TcpListener tl = (TcpListener)LtObj;
            try
            {
                while (true)
                {
                    Socket sk = tl.AcceptSocket();
                    Thread NewThread = new Thread(new ParameterizedThreadStart(StartDialog));
                    NewThread.Start(sk);
                }
            }
            catch (SocketException)
            {
                //Excepción provocada cuando mandamos cerrar la comunicación.
                return;
            }
        }
        private static void StartDialog(Object SkObj)
        {
            Socket sk = (Socket)SkObj;
            if (sk == null || !sk.Connected) return;
            NetworkStream NsStream = new NetworkStream(sk);
            StreamWriter sw = new StreamWriter(NsStream);
            StreamReader sr = new StreamReader(NsStream);
            try
            {
                while (true)
                {
                    string strBuff = sr.ReadLine();
                    // ReadLine returns null once the peer has closed its side; the finally block
                    // then closes the reader, the writer and the socket.
                    if (strBuff == null || !sk.Connected)
                    {
                        CSintetizer.JFWSayString("¡Desconectado!", false);
                        break;
                    }
                    CSintetizer.JFWSayString("Leído: " + strBuff + ".", false);
                }
            }
            catch (Exception ex)
            {
                CSintetizer.JFWSayString("Escepción: " + ex.Message + ".", false);
            }
            finally
            {
                sr.Close();
                sw.Close();
                sk.Close();
            }
        }
    }
}
