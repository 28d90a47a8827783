/*
 * Sends text to the screen reader picked by a COptions.ScreenReaders value. SayText routes it to a
 * COM speech object (WindowEyes) or to native functions in jfwapi.dll (JAWS) or
 * nvdaControllerClient32.dll (NVDA), and shows any failure in a message box. AutoDetect works out
 * which reader is active and calls SayText again with a concrete value, so detection runs again on
 * each call. The only shared state is the SpeakClass instance, created on first use.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GWSPEAKLib;
using System.Diagnostics;
using System.Text;

namespace omnimud
{

    

public static class CSintetizer {
    /// <summary>
    /// Stays null until the first WindowEyes message; GWSayString then creates it and reuses it for
    /// later calls.
    /// </summary>
    private static SpeakClass gwc;
    /// <summary>
    /// These P/Invoke declarations bind by entry-point name, so a missing DLL or export only shows
    /// up as an exception when the function is first called, which the SayText branches catch.
    /// </summary>
    [DllImport("jfwapi.dll")]
    public static extern Int32 JFWSayString(String sText,
                                       Boolean iInterrupt);

    [DllImport("jfwapi.dll")]
    public static extern Boolean JFWRunScript(String lpszScriptName);

    [DllImport("nvdaControllerClient32.dll")]
    public static extern void nvdaController_speakText(byte[] chars);

    [DllImport("nvdaControllerClient32.dll")]
    public static extern Boolean nvdaController_cancelSpeech();

    /// <summary>
    /// SayText treats a return value of zero as NVDA running; any other value moves detection on to
    /// the JAWS and WindowEyes process checks.
    /// </summary>
    [DllImport("nvdaControllerClient32.dll")]
    public static extern Int32 nvdaController_testIfRunning();
        
    public static void GWSayString(string str, bool Interrupt)
	{
		// Creating the COM object happens inside the try, so a failed creation is reported like a
		// failed speech call and leaves gwc null, and the next call tries again.
		try
		{
            if (gwc == null)
            {
                gwc = new SpeakClass();
            }
			// Silence runs before SpeakString so the new text replaces speech still in progress
			// instead of queueing behind it.
			if (Interrupt)
			{
				gwc.Silence();
			}
			gwc.SpeakString(str);
		}
		catch (Exception ex)
		{
			MessageBox.Show("Error al conectar con Window Eyes: " + ex.Message, "Error Window Eyes", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

    public static void SayText(string text, bool interrupt, COptions.ScreenReaders scr)
    {
        // A null text returns at once for every reader, None included, before any native call.
        if (text == null)
            return;

        switch (scr)
        {
            case COptions.ScreenReaders.None:
                break;
            case COptions.ScreenReaders.WindowEyes:
                GWSayString(text, interrupt);
                break;
            case COptions.ScreenReaders.JAWS:
                try
                {
                    JFWSayString(text, interrupt);
                }
                catch (Exception e)
                {
                    MessageBox.Show("Se produjo un error al comunicar con JAWS: " + e.Message + ". Asegúrate de que en el directorio del programa, " + Application.StartupPath + ", se encuentra el fichero jfwapi.dll.\n", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                break;
            case COptions.ScreenReaders.NVDA:
                try
                {
                    if (interrupt)
                        nvdaController_cancelSpeech();
                    // The text is passed as UTF-16 little-endian bytes, the wide-character form
                    // the NVDA controller expects, ending in a zero character.
                    nvdaController_speakText(Encoding.Unicode.GetBytes(text + "\0"));
                }
                catch (Exception e)
                {
                    MessageBox.Show("Se produjo un error al comunicar con NVDA: " + e.Message + ". Asegúrate de que el fichero \"nvdaControllerClient32.dll\" se encuentra en el directorio del programa: " + Application.StartupPath + ".", "¡ErrorBlinkStyle!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                break;
            // Detection order is NVDA, then a process named JFW, then one named wineyes; the first
            // match wins, and if none is found the text is dropped silently.
            case COptions.ScreenReaders.AutoDetect:
                if (nvdaController_testIfRunning() == 0)
                {
                    SayText(text, interrupt, COptions.ScreenReaders.NVDA);
                }
                else
                {
                    // GetProcessesByName takes the process name without its .exe extension and
                    // returns an empty array when none is running.
                    Process[] pArr = Process.GetProcessesByName("JFW");
                    if (pArr.Length > 0)
                    {
                        SayText(text, interrupt, COptions.ScreenReaders.JAWS);
                    }
                    else
                    {
                        pArr = Process.GetProcessesByName("wineyes");
                        if (pArr.Length > 0)
                        {
                            SayText(text, interrupt, COptions.ScreenReaders.WindowEyes);
                        }
                    }
                }
                break;
        }
    }
}
}
