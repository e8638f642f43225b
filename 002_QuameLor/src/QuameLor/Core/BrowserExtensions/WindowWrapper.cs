/*
 * Wraps a raw Win32 window handle so it can act as a WinForms IWin32Window owner, and can also be
 * queried or raised. Window text and class name are read through user32 P/Invoke into
 * 1000-character buffers, and any exception becomes an empty string. IsWindowCredentialDialog uses
 * the class-name query and matches it against two fixed class names. SetTopMost lifts the window
 * above non-topmost windows without moving or resizing it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace QuameLor.Core.BrowserExtensions
{
    public class WindowWrapper : IWin32Window
    {
        private const string credentialDialogXamlHostWindowClassName = "Credential Dialog Xaml Host";
        /// <summary>
        /// "#32770" is the standard Win32 dialog box class, so any ordinary system dialog matches,
        /// not only credential prompts.
        /// </summary>
        private const string win32WindowClassName = "#32770";
        IntPtr hWnd;

        public WindowWrapper(IntPtr handle)
        {
            hWnd = handle;
        }

        public IntPtr Handle
        {
            get { return hWnd; }
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, StringBuilder lParam);

        [DllImport("user32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        public string GetWindowText()
        {
            try
            {
                const uint WM_GETTEXT = 0x000D;
                // WM_GETTEXT copies at most Capacity characters, including the terminator, so
                // longer titles come back truncated. The SendMessage return value is ignored, and
                // the string simply ends where the text ends.
                StringBuilder wText = new StringBuilder(1000);
                IntPtr result = SendMessage(hWnd, WM_GETTEXT, wText.Capacity, wText);
                return wText.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public string GetWindowClassName()
        {
            try
            {
                StringBuilder wClassName = new StringBuilder(1000);
                // The Ansi entry point is used and the returned character count is ignored, so an
                // unknown handle yields an empty builder.
                int result = GetClassName(hWnd, wClassName, wClassName.Capacity);
                return wClassName.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowPos", SetLastError = true)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SetWindowPosFlags uFlags);

        /// <summary>
        /// Minus one is the special insert-after value that places the window above all non-topmost
        /// windows.
        /// </summary>
        private readonly IntPtr HWND_TOPMOST = new IntPtr(-1);

        [Flags()]
        public enum SetWindowPosFlags : uint
        {
            SWP_NOSIZE = 0x0001,
            SWP_NOMOVE = 0x0002,
            SWP_SHOWWINDOW = 0x0040
        }

        private void SetWindowPos(IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SetWindowPosFlags uFlags)
        {
            try
            {
                SetWindowPos(hWnd, hWndInsertAfter, X, Y, cx, cy, uFlags);
            }
            catch (Exception)
            {
            }
        }

        public void SetTopMost()
        {
            // NOSIZE and NOMOVE make the zero position and size arguments ignored, and SHOWWINDOW
            // also makes the window visible. The boolean result is discarded, so a failure is
            // silent.
            SetWindowPos(hWnd, HWND_TOPMOST, 0, 0, 0, 0, SetWindowPosFlags.SWP_NOSIZE | SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_SHOWWINDOW);
        }

        /// <summary>
        /// Determines if window is credential dialog
        /// </summary>
        /// <param name="windowClass"></param>
        /// <returns></returns>
        public bool IsWindowCredentialDialog(out string windowClass)
        {
            // The out value stays null whenever false is returned, including when the class name
            // could not be read.
            windowClass = null;
            string wClass = GetWindowClassName();
            if (String.IsNullOrEmpty(wClass))
            {
                return false;
            }

            // The comparison is ordinal and case-insensitive, so "credential dialog xaml host"
            // matches as well.
            bool retVal = wClass.Equals(credentialDialogXamlHostWindowClassName, StringComparison.OrdinalIgnoreCase)
                   || wClass.Equals(win32WindowClassName, StringComparison.OrdinalIgnoreCase);
            if (retVal)
            {
                windowClass = wClass;
            }
            return retVal;
        }
    }
}
