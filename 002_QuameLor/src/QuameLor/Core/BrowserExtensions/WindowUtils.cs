using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// Checks on owner windows handed in from outside (the browser's window for native messaging),
    /// which may have closed before a dialog is shown over them.
    /// </summary>
    public static class WindowUtils
    {
        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        private static extern bool NativeIsWindow(IntPtr hWnd);

        /// <summary>
        /// True when the handle names an existing window. Where user32 is not there (Mono on
        /// Linux), only this process's own controls can be checked.
        /// </summary>
        public static bool IsWindow(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return false;
            try
            {
                return NativeIsWindow(handle);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return Control.FromHandle(handle) != null;
            }
        }

        /// <summary>
        /// The owner if its window still exists. Otherwise null when nullIfClosed is set (the
        /// dialog then has no owner), or the owner unchanged.
        /// </summary>
        public static IWin32Window CheckOwnerWindow(IWin32Window owner, bool nullIfClosed)
        {
            if (owner == null)
                return null;
            if (IsWindow(owner.Handle))
                return owner;
            return nullIfClosed ? null : owner;
        }
    }
}
