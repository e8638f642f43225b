/*
 * Returns a user name for a process by asking the Windows Terminal Services API about the session
 * the process runs in. The answer depends only on SessionId, so every process in one session gets
 * the same name.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QuameLor.Core.ClassExtensions
{
    public static class ProcessExtension
    {
        // ************************* PInvoke *************************

        [DllImport("Wtsapi32.dll", EntryPoint = "WTSQuerySessionInformationW")]
        private static extern bool WTSQuerySessionInformation(
            IntPtr hServer, int sessionId, int wtsInfoClass, out IntPtr ppBuffer, out IntPtr pBytesReturned);

        [DllImport("Wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        // ************************* Value *************************

        internal static IntPtr WTS_CURRENT_SERVER_HANDLE = IntPtr.Zero;
        internal static int WTS_USERNAME = 5;
        // WTS_INFO_CLASS
        // https://msdn.microsoft.com/en-us/library/windows/desktop/aa383861(v=vs.85).aspx
        // ************************* ProcessExtension *************************
        // https://stackoverflow.com/questions/5883359/getting-the-username-that-owns-a-process
        // https://msdn.microsoft.com/en-us/library/windows/desktop/aa383861(v=vs.85).aspx
        public static string GetUser(this Process process)
        {
            try
            {
                IntPtr bufferAddress;
                IntPtr readBytes;
                // WTSQuerySessionInformation allocates the buffer it returns. The buffer is read
                // as a UTF-16 string and then released through WTSFreeMemory before the method
                // returns.
                if (WTSQuerySessionInformation(WTS_CURRENT_SERVER_HANDLE, process.SessionId, WTS_USERNAME,
                    out bufferAddress, out readBytes))
                {
                    string user = Marshal.PtrToStringUni(bufferAddress);
                    WTSFreeMemory(bufferAddress);
                    return user;
                };
            }
            catch (Exception)
            {
            }
            // A failed query or any exception thrown is swallowed and gives null, so callers must
            // check for it.
            return null;
        }
    }
}
