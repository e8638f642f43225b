/*
 * Looks up the user name for a process's session through a Native query, reading the returned
 * buffer as a UTF-16 string and freeing it with WTSFreeMemory.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QuameLor.Core.ClassExtensions
{
    public static class ProcessExtension
    {
        #region Members

        internal static IntPtr ServerHandle = IntPtr.Zero;
        internal static int UserNameInfoClass = 5;

        #endregion

        #region Public methods

        public static string GetUser(this Process process)
        {
            try
            {
                // ServerHandle and UserNameInfoClass are passed through unchanged.
                if (Native.WTSQuerySessionInformationW(ServerHandle, process.SessionId, UserNameInfoClass, out IntPtr buffer, out IntPtr strLen))
                {
                    try
                    {
                        return Marshal.PtrToStringUni(buffer);
                    }
                    finally
                    {
                        // PtrToStringUni has already copied the text into a managed string, so the
                        // buffer is freed after the return value is built.
                        WTSFreeMemory(buffer);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any failed query or thrown exception ends up as null.
            return null;
        }

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr memory);

        #endregion
    }
}
