using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;

namespace QuameLor.Core
{
    /// <summary>
    /// @classes RSAKeyFileUtil The RSA key file helper class
    /// </summary>
    public class RSAKeyFileUtil
    {
        #region SID_NAME_USE enumeration from winnt.h
        /// <summary>
        /// @enum SID_NAME_USE
        ///
        /// @summary
        /// Contains values that specify the type of a security identifier (SID).
        /// </summary>
        private enum SID_NAME_USE
        {
            SidTypeUser = 1,
            SidTypeGroup,
            SidTypeDomain,
            SidTypeAlias,
            SidTypeWellKnownGroup,
            SidTypeDeletedAccount,
            SidTypeInvalid,
            SidTypeUnknown,
            SidTypeComputer
        }
        #endregion

        const int TOKEN_USER = 1;
        const int TOKEN_QUERY = 0x00000008;
        const int ERROR_INSUFFICIENT_BUFFER = 122;

        #region DLL Imports

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern IntPtr GetCurrentProcess();

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr handle);

        [DllImport("Advapi32.dll", SetLastError = true)]
        static extern bool OpenProcessToken(IntPtr ProcessHandle, Int32 DesiredAccess, out IntPtr TokenHandle);

        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool LookupAccountName(string lpSystemName, string lpAccountName, IntPtr sid, ref int cbSid, IntPtr referencedDomainName, ref int cbReferencedDomainName, out SID_NAME_USE tip);

        [DllImport("Advapi32.dll", SetLastError = true)]
        static extern bool GetTokenInformation(IntPtr hToken, Int32 tokenInfoClass, IntPtr pTokenInfo, Int32 tokenInfoLength, out Int32 returnLength);

        [DllImport("Advapi32.dll", EntryPoint = "ConvertSidToStringSidW", SetLastError = true)]
        static extern bool ConvertSidToStringSid(IntPtr pSID, out IntPtr ptrSid);

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern IntPtr LocalFree(IntPtr hMem);

        #endregion

        private RSAKeyFileUtil() { }

        /// <summary>
        /// @method public static string GetRsaKeyContainerFilename(string keyContainerName, bool isMachineKey)
        ///
        /// @summary Returns the filename of the key file associated with the supplied RSA key container name. Return value is null if the key container name cannot be found.
        ///
        /// @param keyContainerName the RSA key container name to find the associated RSA key filename for
        /// @param isMachineKey whether or not the RSA key was created as a machine RSA key or a user RSA key
        ///
        /// @return the key file path of the requested key container or null if it cannot be found
        /// </summary>
        /// <param name="keyContainerName"></param>
        /// <param name="isMachineKey"></param>
        /// <returns></returns>
        public static string GetRsaKeyContainerFilename(string keyContainerName, bool isMachineKey)
        {
            string retVal = null;
            Logger.Indent();
            Logger.Log("RSAKeyFileUtil::GetRsaKeyContainerFilename:NAME:" + keyContainerName + ":IsMachineKey:" + isMachineKey.ToString() + "::START", Logger.Verbosity.DEFAULT);
            // Any exception, including a null keyContainerName or a failed SID lookup, is logged
            // and turns into a null result, never a throw.
            try
            {
                string prefix = GetRsaKeyContainerPrefix(keyContainerName).ToLower();
                Logger.Log(" PREFIX:" + prefix, Logger.Verbosity.DEFAULT);
                if (String.IsNullOrEmpty(prefix))
                {
                    return null;
                }
                string machineGuid = GetMachineGuid();
                Logger.Log(" machineGuid::" + machineGuid, Logger.Verbosity.DEFAULT);
                // The key file name is the 32-character prefix, an underscore and the machine
                // GUID. If the GUID value is missing it is null, and the name ends in "_".
                string filename = prefix + "_" + machineGuid;
                Logger.Log(" filename::" + filename, Logger.Verbosity.DEFAULT);
                string folderPath = GetRsaKeyPath(isMachineKey);
                Logger.Log(" folderPath::" + folderPath, Logger.Verbosity.DEFAULT);
                retVal = Path.Combine(folderPath, filename);
            }
            catch (Exception ex)
            {
                Logger.Log(" Exception during Fetching Key Path . Details :" + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Log(" Retval : " + retVal + "::END", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
            return retVal;
        }

        /// <summary>
        /// @method public static string GetRsaKeyPath(bool isMachineKey)
        ///
        /// @summary Returns the machine-wide key path or appropriate user-specific key path for the current process.
        ///
        /// @param isMachineKey return the machine-wide key path
        /// </summary>
        /// <param name="isMachineKey"></param>
        /// <returns></returns>
        public static string GetRsaKeyPath(bool isMachineKey)
        {
            string path;
            if (isMachineKey)
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                       "Microsoft\\Crypto\\RSA\\MachineKeys");
            }
            else
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                     "Microsoft\\Crypto\\RSA");

                // User keys sit in a subfolder named by the current user's SID string, such as
                // "S-1-5-21-...". The SID comes from the process token, so it follows the account
                // the process runs under.
                path = Path.Combine(path, GetCurrentUserSidString());
            }
            return path;
        }

        /// <summary>
        /// @method public static string GetRsaKeyContainerPrefix(string keyContainerName)
        ///
        /// @summary Returns the key container name fingerprint that is prefixed to the generated RSA key filename.
        ///
        /// @param keyContainerName container name to get fingerprint of
        /// </summary>
        /// <param name="keyContainerName"></param>
        /// <returns></returns>
        public static string GetRsaKeyContainerPrefix(string keyContainerName)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // The name is lowercased and hashed with a trailing NUL byte, so "Key" and "key" give
            // the same prefix. Non-ASCII characters become '?' under ASCII encoding before
            // hashing.
            byte[] keyContainerNameBytes = Encoding.ASCII.GetBytes(keyContainerName.ToLower() + "\0");
            byte[] fingerprintBytes = md5.ComputeHash(keyContainerNameBytes);
            // MD5 yields 16 bytes, seen here as four 4-byte words. Reversing each word flips the
            // byte order inside it, so bytes 0..3 become 3..0 and so on. The hex string is always
            // 32 characters.
            for (int i = 0; i < 4; i++)
            {
                Array.Reverse(fingerprintBytes, i * 4, 4);
            }
            return BinaryToHexString(fingerprintBytes);
        }

        /// <summary>
        /// @method public static string GetMachineGuid()
        ///
        /// @summary Returns the machine GUID associated with the machine. <see cref="http://support.microsoft.com/default.aspx?scid=kb;en-us;907987" />.
        /// </summary>
        /// <returns></returns>
        public static string GetMachineGuid()
        {
            // OpenSubKey returns null when the key is absent, so rk.GetValue throws.
            // GetRsaKeyContainerFilename catches that and returns null.
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Cryptography"))
            {
                object machineGuid = rk.GetValue("MachineGuid");
                return machineGuid == null ? null : machineGuid.ToString();
            }
        }

        /// <summary>
        /// @method public static string BinaryToHexString(byte[] binary)
        ///
        /// @summary Returns a hexidecimal represenation of the supplied byte array.
        ///
        /// @param binary byte array to convert to string
        /// </summary>
        /// <param name="binary"></param>
        /// <returns></returns>
        public static string BinaryToHexString(byte[] binary)
        {
            StringBuilder sb = new StringBuilder(binary.Length * 2);
            foreach (byte b in binary)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }
        /// <summary>
        /// @method public static string GetCurrentUserSidString()
        ///
        /// @summary Returns the SID associated with the current user running the current proess.
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentUserSidString()
        {
            IntPtr userTokenHandle = IntPtr.Zero;
            IntPtr tokenInfo = IntPtr.Zero;
            IntPtr strPtrSid = IntPtr.Zero;
            Int32 tokenInfoLength = 0;

            // Every handle and buffer starts at IntPtr.Zero, so the finally block frees only what
            // was actually obtained when a throw happens part way.
            try
            {
                if (!OpenProcessToken(GetCurrentProcess(), TOKEN_QUERY, out userTokenHandle))
                {
                    throw new ApplicationException("Could not get process token (" + Marshal.GetLastWin32Error().ToString());
                }

                // call GetTokenInformation to get the buffer size
                bool getTokenInfoResult = GetTokenInformation(userTokenHandle, TOKEN_USER,
                 tokenInfo, tokenInfoLength, out tokenInfoLength);

                // verify that GetTokenInformation failed for lack of a large enough buffer
                int getTokenInfoError = Marshal.GetLastWin32Error();
                // Any error other than ERROR_INSUFFICIENT_BUFFER means the size query itself
                // failed, and tokenInfoLength cannot be trusted.
                if (getTokenInfoError != ERROR_INSUFFICIENT_BUFFER)
                {
                    throw new ApplicationException("Failed to get length of user account token information (" + getTokenInfoError.ToString());
                }

                // Allocate buffer
                tokenInfo = Marshal.AllocHGlobal(tokenInfoLength);

                // Retrieve the user account information for the access token
                if (!GetTokenInformation(userTokenHandle, TOKEN_USER, tokenInfo, tokenInfoLength, out tokenInfoLength))
                {
                    throw new ApplicationException("Failed to get length of user account token information (" + Marshal.GetLastWin32Error().ToString());
                }

                // Convert the SID to string format for use as the file name for the key
                if (!ConvertSidToStringSid(Marshal.ReadIntPtr(tokenInfo), out strPtrSid))
                {
                    throw new ApplicationException("Failed to convert SID for filename (" + Marshal.GetLastWin32Error().ToString());
                }

                // Return SID string as a Unicode string
                return Marshal.PtrToStringUni(strPtrSid);
            }
            finally
            {
                // Free allocated memory
                if (strPtrSid != IntPtr.Zero)
                {
                    // The string from ConvertSidToStringSid is allocated by the system and must be
                    // released with LocalFree, not Marshal.FreeHGlobal.
                    IntPtr ret1 = LocalFree(strPtrSid);
                }
                if (tokenInfo != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(tokenInfo);
                }
                if (userTokenHandle != IntPtr.Zero)
                {
                    bool ret2 = CloseHandle(userTokenHandle);
                }
            }
        }
    }
}
