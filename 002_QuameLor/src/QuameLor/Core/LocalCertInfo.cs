using System;
using System.IO;
using System.Runtime.InteropServices;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    /// <summary>
    /// Checks on the local certificate sources that do not go through the eToken application:
    /// the token's PKCS#11 library installed in the system folder.
    /// </summary>
    public static class LocalCertInfo
    {
        /// <summary>
        /// File name of the token's PKCS#11 library.
        /// </summary>
        public const string PKCS11_LIBRARY_FILE = "eTPKCS11.dll";

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// True when the token's PKCS#11 library is present in the system folder, loads, and exports
        /// C_GetFunctionList (the entry point every PKCS#11 module has). Otherwise false, with the
        /// reason in <paramref name="msg"/>.
        /// </summary>
        public static bool IsValidPKCS11Library(out string msg)
        {
            string path = Path.Combine(Environment.SystemDirectory ?? string.Empty, PKCS11_LIBRARY_FILE);
            try
            {
                if (!File.Exists(path))
                {
                    msg = $"PKCS#11 library '{path}' not found";
                    return false;
                }

                IntPtr module = Native.LoadLibrary(path);
                if (module == IntPtr.Zero)
                {
                    msg = $"PKCS#11 library '{path}' cannot be loaded (error {Marshal.GetLastWin32Error()})";
                    return false;
                }

                try
                {
                    if (Native.GetProcAddress(module, "C_GetFunctionList") == IntPtr.Zero)
                    {
                        msg = $"'{path}' is not a PKCS#11 library (no C_GetFunctionList)";
                        return false;
                    }
                }
                finally
                {
                    FreeLibrary(module);
                }

                msg = null;
                return true;
            }
            catch (Exception ex)
            {
                // No Win32 loader (e.g. kernel32 missing) counts as no usable library.
                msg = $"PKCS#11 library check failed: {ex.Message}";
                Logger.Log("LocalCertInfo.IsValidPKCS11Library: " + msg, Logger.Verbosity.DEFAULT);
                return false;
            }
        }
    }
}
