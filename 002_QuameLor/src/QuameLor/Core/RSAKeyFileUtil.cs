/*
    Simple utility class that provides static methods for locating the keystore files for RSA keys
    created either for a user or for the machine.

    The library determines the location of an RSA key store file (and optionally does return that
    contents). A key store file can be kept for a specific user - and that key store is used by
    utilities such as X509Certificate2.PrivateKey as well as SecureBlackbox.

*/

namespace QuameLor.Core
{
    using Microsoft.Win32;
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.IO;
    using QuameLor.Core.Logging;

    /// <summary>
    /// Provides functionality for locating the file name for a specific RSA key container
    /// </summary>
    public class RSAKeyFileUtil
    {
        /// <summary>
        /// The access right needed for the token to be queried by GetTokenInformation.
        /// </summary>
        private const int TOKEN_QUERY = 8;

        /// <summary>
        /// The TOKEN_INFORMATION_CLASS value that asks for the token's user SID.
        /// </summary>
        private const int TokenUser = 1;

        /// <summary>
        /// The error the sizing call in GetCurrentUserSidString is expected to fail with.
        /// </summary>
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern IntPtr GetCurrentProcess();

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr Handle);

        [DllImport("Advapi32.dll", SetLastError = true)]
        static extern bool OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, out IntPtr TokenHandle);

        enum SidNameUse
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

        [DllImport("Advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool LookupAccountName(string lpSystemName, string lpAccountName, IntPtr psid, ref Int32 cbsid, IntPtr domainName, ref Int32 cbdomainLength, out SidNameUse use);

        [DllImport("Advapi32.dll", SetLastError = true)]
        static extern bool GetTokenInformation(IntPtr TokenHandle, int TokenInformationClass, IntPtr TokenInformation, int TokenInformationLength, out int ReturnLength);

        [DllImport("Advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool ConvertSidToStringSid(IntPtr Sid, out IntPtr StringSid);

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr LocalFree(IntPtr hMem);

        private RSAKeyFileUtil()
        {
        }

        /// <summary>
        /// Gets the RSA key container filename assuming that it was created with specific settings for
        /// CspParameters regarding KeyContainerPermissionAccess and ProviderType=PROV_RSA_FULL
        /// </summary>
        /// <param name="keyContainerName">name of key to lookup filename for</param>
        /// <param name="isMachineKey">whether the key was created as a machine key or a current-user key</param>
        /// <returns>full path including filename for the keystore, or an empty string if the path cannot
        /// be determined</returns>
        public static string GetRsaKeyContainerFilename(string keyContainerName, bool isMachineKey)
        {
            // Never throws. Any failure is logged and an empty string is returned. The finally
            // block keeps the Indent/Unindent calls paired, including on the early return.
            string ret = string.Empty;

            Logger.Indent();            
            Logger.Log("GetRsaKeyContainerFilename BEGIN: arguments: keyContainerName=" + keyContainerName +
                        " isMachineKey=" + isMachineKey.ToString(), Logger.Verbosity.DEFAULT);

            try
            {
                // The hex prefix comes back in uppercase and is lowercased here. The resulting
                // file name is 32 hex characters, then "_", then the MachineGuid.
                string containerPrefix = GetRsaKeyContainerPrefix(keyContainerName).ToLower();
                Logger.Log("GetRsaKeyContainerFilename: containerPrefix=" + containerPrefix, Logger.Verbosity.DEFAULT);

                if (string.IsNullOrEmpty(containerPrefix))
                    return string.Empty;

                string machineGuid = GetMachineGuid();
                Logger.Log("GetRsaKeyContainerFilename: machineGuid=" + machineGuid, Logger.Verbosity.DEFAULT);

                // Assumes CryptoAPI.
                string containerFilename = containerPrefix + "_" + machineGuid;

                Logger.Log("GetRsaKeyContainerFilename: containerFilename=" + containerFilename, Logger.Verbosity.DEFAULT);

                string path = GetRsaKeyPath(isMachineKey);
        
                Logger.Log("GetRsaKeyContainerFilename: path=" + path, Logger.Verbosity.DEFAULT);
                ret = Path.Combine(path, containerFilename);
            }
            catch (Exception e)
            {
                Logger.Log("GetRsaKeyContainerFilename: failed: " + e.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Log("GetRsaKeyContainerFilename END: returning " + ret, Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
            return ret;
        }

        /// <summary>
        /// Machine keys are found under CommonApplicationData\Microsoft\Crypto\RSA\MachineKeys.
        /// User keys are found under ApplicationData\Microsoft\Crypto\RSA\&lt;current user SID&gt;.
        /// For user keys, the SID lookup can throw.
        /// </summary>
        public static string GetRsaKeyPath(bool isMachineKey)
        {
            string path;
            if (isMachineKey)
            {
                // Machine key.
                    path = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        @"Microsoft\Crypto\RSA\MachineKeys");
            }
            else
            {
                // User key.
                    path = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        @"Microsoft\Crypto\RSA");
                    path = Path.Combine(path, GetCurrentUserSidString());
            }
            return path;
        }
        /// <summary>
        /// Computes the MD5 of the lowercased name plus a terminating NUL, ASCII encoded, so
        /// non-ASCII characters become '?'. Each 4-byte group is then reversed, so bytes 00 01 02
        /// 03 become 03 02 01 00. A null name throws.
        /// </summary>
        public static string GetRsaKeyContainerPrefix(string keyContainerName)
        {
            MD5CryptoServiceProvider p = new MD5CryptoServiceProvider();

            // Hash key container name.
            byte[] pb = System.Text.Encoding.ASCII.GetBytes(keyContainerName.ToLower() + "\0");
            byte[] hash = p.ComputeHash(pb);

            // Convert up to 4 DWORDs (in CryptoAPI byte order).
            for (int i = 0; i < 4; i++)
                Array.Reverse(hash, i * 4, 4);

            // Convert to hex string.
            return BinaryToHexString(hash);
        }

        /// <summary>
        /// Returns empty when the MachineGuid value is absent. If the key cannot be opened, reg is
        /// null and this throws NullReferenceException.
        /// </summary>
        public static string GetMachineGuid()
        {
            using (RegistryKey reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Cryptography"))
            {
                object guid = reg.GetValue("MachineGuid");
                return guid != null ? guid.ToString() : string.Empty;
            }
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits, so 0x0A gives "0A" and 16 bytes give 32
        /// characters.
        /// </summary>
        public static string BinaryToHexString(byte[] binary)
        {
            StringBuilder sb = new StringBuilder(binary.Length * 2);
            foreach (byte b in binary)
                sb.AppendFormat("{0:X02}", b);
            return sb.ToString();
        }

        /// <summary>
        /// Returns the process token's user SID as a string such as "S-1-5-...". Every failure
        /// throws ApplicationException with the Win32 error code.
        /// </summary>
        public static string GetCurrentUserSidString()
        {
            IntPtr tokenHandle = IntPtr.Zero;
            IntPtr tokenInformationPtr = IntPtr.Zero;
            IntPtr sidPtr = IntPtr.Zero;
            try
            {
                if (!OpenProcessToken(GetCurrentProcess(), TOKEN_QUERY, out tokenHandle))
                    throw new ApplicationException(string.Format("OpenProcessToken error: GetLastError() returned {0}",
                                Marshal.GetLastWin32Error().ToString()));
                // The first call uses a zero-sized buffer. It must fail with
                // ERROR_INSUFFICIENT_BUFFER and put the required size in userSize, and any other
                // error aborts. Its bool result is not needed.
                int userSize = 0;
                // Obtain size of structure.
                bool stagedOK = GetTokenInformation(tokenHandle, TokenUser, tokenInformationPtr, userSize, out userSize);
                int gleInformation = Marshal.GetLastWin32Error();
                if (gleInformation != ERROR_INSUFFICIENT_BUFFER)
                    throw new ApplicationException(string.Format("GetTokenInformation error: GetLastError() returned {0}",
                                gleInformation.ToString()));
                // Allocate buffer.
                tokenInformationPtr = Marshal.AllocHGlobal(userSize);
                if (!GetTokenInformation(tokenHandle, TokenUser, tokenInformationPtr, userSize, out userSize))
                    throw new ApplicationException(string.Format("GetTokenInformation error: GetLastError() returned {0}",
                                Marshal.GetLastWin32Error().ToString()));
                // TOKEN_USER begins with a SID pointer, so reading at offset 0 gives the PSID.
                // That pointer points into this buffer, so the buffer is freed only in the finally
                // block.
                if (!ConvertSidToStringSid(Marshal.ReadIntPtr(tokenInformationPtr), out sidPtr))
                    throw new ApplicationException(string.Format("ConvertSidToStringSidA error: GetLastError() returned {0}",
                                Marshal.GetLastWin32Error().ToString()));
                // The string is copied into managed memory before the finally block releases
                // sidPtr with LocalFree.
                return Marshal.PtrToStringUni(sidPtr);
            }
            finally
            {
                // Each resource is released only if it was acquired, so an early throw frees
                // nothing it did not get.
                if (sidPtr != IntPtr.Zero)
                    LocalFree(sidPtr);
                if (tokenInformationPtr != IntPtr.Zero)
                    Marshal.FreeHGlobal(tokenInformationPtr);
                if (tokenHandle != IntPtr.Zero)
                    CloseHandle(tokenHandle);
            }
        }
    }
}
