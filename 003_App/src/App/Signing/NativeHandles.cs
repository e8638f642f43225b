using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace App.Signing
{
    /// <summary>
    /// The named mutex that marks a running instance of the program, so that installers and other
    /// instances can see it. Created at start-up and released at exit.
    /// </summary>
    internal static class NativeHandles
    {
        /// <summary>
        /// The mutex name: one per user session.
        /// </summary>
        private const string InstanceMutexName = "Local\\App.Signing.Signer.Instance";

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ReleaseMutex(IntPtr hMutex);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Creates (or opens) the instance mutex, owned by this thread. Throws Win32Exception when
        /// the mutex cannot be created.
        /// </summary>
        internal static IntPtr CreateInstanceMutex()
        {
            IntPtr handle = CreateMutex(IntPtr.Zero, true, InstanceMutexName);
            if (handle == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return handle;
        }

        /// <summary>
        /// Releases and closes the mutex created by CreateInstanceMutex. True when both succeeded.
        /// </summary>
        internal static bool ReleaseInstanceMutex(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return false;
            bool released = ReleaseMutex(handle);
            bool closed = CloseHandle(handle);
            return released && closed;
        }
    }
}
