using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QuameLor.Core.ClassExtensions
{
    public static class ProcessExtension
    {
        #region Other
        /// <summary>Retrieves information about the session identified by its ID.</summary>
        /// <param name="hServer">Handle to the server.</param>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="WTSInfoClass">Specifies the type of information to retrieve.</param>
        /// <param name="ppBuffer">Receives a pointer to the requested information.</param>
        /// <param name="pBytesReturned">Receives the size of the returned data.</param>
        /// <returns>True if the information was retrieved.</returns>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSQuerySessionInformationW")]
        static private extern bool WTSQuerySessionInformation(
            IntPtr hServer, int sessionId, int WTSInfoClass, out IntPtr ppBuffer, out IntPtr pBytesReturned);

        /// <summary>Handle to the specified RD Session Host server.</summary>
        static internal IntPtr WTS_CURRENT_SERVER_HANDLE = IntPtr.Zero;

        /// <summary>The value returned is a string that contains the name of the client user account.</summary>
        static internal int WTSUserName = 5;
        #endregion


        /// <summary>
        /// Returns the user account name of the session the process runs in, or null if the query
        /// fails or throws.
        /// </summary>
        public static string GetUser(this Process process)
        {
            try
            {
                IntPtr buffer, strBuffer;

                // A zero server handle means the local server. Info class 5 asks for the user name
                // as a wide string, so Unicode marshalling is used below.
                if (WTSQuerySessionInformation
                    (WTS_CURRENT_SERVER_HANDLE, process.SessionId,
                        WTSUserName, out strBuffer, out buffer))
                {
                    // The buffer comes from WTSQuerySessionInformation, which expects the caller
                    // to release it with WTSFreeMemory.
                    return Marshal.PtrToStringUni(strBuffer);
                }
            }
            catch (Exception)
            { }

            return null;
        }
    }
}
