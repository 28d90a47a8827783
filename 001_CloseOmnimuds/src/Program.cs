/*
 * Forcibly ends every running process named omnimud on the local machine, skipping any that cannot
 * be killed.
 */
using System.Diagnostics;

namespace CloseOmnimuds
{
    class Program
    {
        static void Main(string[] args)
        {
            var processes = Process.GetProcessesByName("omnimud");

            foreach (var process in processes)
            {
                // Kill throws if the process has already exited or access is denied; the empty
                // catch lets the loop continue.
                try
                {
                    process.Kill();
                }
                catch
                {
                }
            }
        }
    }
}
