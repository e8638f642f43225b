using System;
using System.Runtime.InteropServices;

namespace App.Signing
{
    /// <summary>
    /// The user32 calls the start-up path makes. Where user32 is not there (Mono on Linux) the
    /// calls fall back instead of throwing, so start-up goes on.
    /// </summary>
    internal static class Native
    {
        [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
        private static extern bool NativeSetProcessDPIAware();

        /// <summary>
        /// Marks the process as DPI aware. False when the call failed or is not available.
        /// </summary>
        internal static bool SetProcessDPIAware()
        {
            try
            {
                return NativeSetProcessDPIAware();
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the handle names an existing window.
        /// </summary>
        internal static bool IsWindow(IntPtr handle)
        {
            return QuameLor.Core.WindowUtils.IsWindow(handle);
        }
    }
}
