using System.Runtime.InteropServices;

namespace App
{
    /// <summary>
    /// The Win32 functions the login agent calls itself. Under Mono, Signer.LoginAgent.exe.config
    /// maps user32.dll to the native stand-in built from stubs/native.
    /// </summary>
    internal static class Native
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetProcessDPIAware();
    }
}
