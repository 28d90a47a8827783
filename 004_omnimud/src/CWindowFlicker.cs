/*
 * Flashes a window's caption through user32 FlashWindow, once on every 500 ms tick of one shared
 * Windows Forms timer, for a given number of seconds. All state is static, so only one window
 * flashes at a time: a call made while the timer runs resets the elapsed count and sets the new
 * length, but keeps flashing the first handle.
 */
using System;
using System.Runtime.InteropServices;

namespace omnimud
{
    static public class CWindowFlicker
    {
        public struct FLASHWINFO
        {
            public int cbSize;
            public IntPtr hwnd;
            public int dwFlags;
            public int uCount;
            public int dwTimeout;
        }

        private const int FLASHW_CAPTION = 0x01;
        private const int FLASHW_TRAY = 0x02;
        private const int FLASHW_ALL = FLASHW_CAPTION | FLASHW_TRAY;
        private const int FLASHW_STOP = 0;
        private const int FLASHW_TIMER = 0x00000004;
        private const int FLASHW_TIMERNOFG = 0x0000000C;

        static System.Windows.Forms.Timer tmr;
        static int secs;
        static int max_secs;
        static IntPtr current_handle;

        [DllImport("user32.dll")]
        public static extern int FlashWindowEx(ref FLASHWINFO pfwi);
        [DllImport("user32.dll")]
        public static extern bool FlashWindow(IntPtr hWnd, bool bInvert);

        public static void FlickWindow(IntPtr handle)
        {
            FlickWindow(handle, 3);
        }
        /// <summary>
        /// E.g. with seconds 3, ticks 1 to 5 flash, and tick 6 gives 6 / 2 = 3 and stops, about
        /// three seconds in all. As a Windows Forms timer, it raises Tick on the thread running the
        /// message loop.
        /// </summary>
        public static void FlickWindow(IntPtr handle, int seconds)
        {
            if (tmr != null && tmr.Enabled)
            {
                secs = 0;
                max_secs = seconds;
                return;
            }
            max_secs = seconds;
            current_handle = handle;
            if (tmr == null)
            {
                tmr = new System.Windows.Forms.Timer();
                tmr.Tick += new EventHandler(tmr_Tick);
            }
            tmr.Interval = 500;
            tmr.Start();
        }

        static void tmr_Tick(object sender, EventArgs e)
        {
            secs++;
            // Integer division turns half-second ticks into whole seconds; secs is cleared on stop
            // so the next call starts from zero.
            if (secs / 2 == max_secs)
            {
                secs = 0;
                tmr.Stop();
                return;
            }
            FlashWindow(current_handle, true);
        }
    }
}
