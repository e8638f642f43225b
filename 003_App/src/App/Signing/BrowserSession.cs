using System;
using System.Runtime.InteropServices;
using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// The browser that started the program (Program.BrowserProcess). When the program's work for
    /// the browser's request is over, the browser's window gets the focus back, so the user is
    /// returned to the page that asked.
    /// </summary>
    internal static class BrowserSession
    {
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Ends the browser's request: brings the browser's main window to the front. Does nothing
        /// when the browser is not known, has exited or has no window, and where user32 is not
        /// there (Mono on Linux).
        /// </summary>
        public static void SendRequestEnd()
        {
            try
            {
                System.Diagnostics.Process browser = Program.BrowserProcess;
                if (browser == null)
                    return;
                browser.Refresh();
                if (browser.HasExited || !Native.IsWindow(browser.MainWindowHandle))
                    return;
                bool activated = NativeSetForegroundWindow(browser.MainWindowHandle);
                Logger.Log("Browser request ended, browser window activated: " + activated, Logger.Verbosity.Normal);
            }
            catch (Exception ex)
            {
                // user32 missing, or the browser process no longer readable: the request still ends.
                Logger.Log("Browser request ended, browser window not activated: " + ex.Message, Logger.Verbosity.Normal);
            }
        }
    }
}
