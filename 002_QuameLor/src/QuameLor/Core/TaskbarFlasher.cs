using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// Flashes a window's taskbar button until the window comes to the foreground, so a message
    /// from a background window is noticed.
    /// </summary>
    public static class TaskbarFlasher
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        private const uint FLASHW_ALL = 0x00000003;
        private const uint FLASHW_TIMERNOFG = 0x0000000C;

        [DllImport("user32.dll")]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        /// <summary>
        /// Returns whether the window was flashed; false without a window or where the system
        /// offers no flashing.
        /// </summary>
        public static bool Flash(IWin32Window window)
        {
            if (window == null || window.Handle == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                var info = new FLASHWINFO
                {
                    cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO)),
                    hwnd = window.Handle,
                    dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG,
                    uCount = uint.MaxValue,
                    dwTimeout = 0
                };
                FlashWindowEx(ref info);
                return true;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
