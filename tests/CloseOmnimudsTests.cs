/*
 * Starts two processes whose executable is named omnimud, then invokes the non-public static Main
 * of CloseOmnimuds.Program by reflection with an empty argument array. The test passes only if
 * both processes have exited within five seconds each. The executable is a copy of sleep placed in
 * a fresh temporary folder, and the folder is deleted at the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace omnimud.Tests
{
    public class CloseOmnimudsTests
    {
        [Fact]
        public void EndsEveryProcessNamedOmnimud()
        {
            // Un programa cualquiera copiado con el nombre omnimud hace de cliente en marcha.
            string sleep = Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator)
                .Select(d => Path.Combine(d, "sleep")).First(File.Exists);
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            // The file name omnimud, with no extension, is what Main has to match.
            string fake = Path.Combine(dir, "omnimud");
            File.Copy(sleep, fake);
            // Marks the copy executable before it is started, and waits for chmod to finish first.
            Process.Start("chmod", "+x \"" + fake + "\"").WaitForExit();
            // Each copy sleeps 60 s, far longer than the 5000 ms waits below, so only Main ending
            // them lets WaitForExit return true.
            Process[] clients = { Process.Start(fake, "60"), Process.Start(fake, "60") };

            // Main is reached through the loaded CloseOmnimuds assembly because it is static and
            // non-public.
            Assembly.Load("CloseOmnimuds").GetType("CloseOmnimuds.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { new string[0] });

            foreach (Process client in clients)
                Assert.True(client.WaitForExit(5000));
            // Deleting recursively removes the copied executable together with the folder.
            Directory.Delete(dir, true);
        }
    }
}
