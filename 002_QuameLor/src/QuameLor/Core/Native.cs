using System;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace QuameLor.Core
{
    /// <summary>
    /// Windows API functions, structures and constants that the library calls (user32, kernel32,
    /// crypt32, cryptui, ncrypt, advapi32, shell32, shlwapi, wtsapi32, ieframe). Under Mono they
    /// resolve through the native stand-ins mapped in the application's .config.
    /// </summary>
    public static class Native
    {
        #region Constants

        public const int S_OK = 0;
        public const int ERROR_FILE_NOT_FOUND = 0x2;
        public const int ERROR_INVALID_PARAMETER = 0x57;
        public const int ERROR_CANCELLED = 0x4C7;

        public const uint TH32CS_SNAPPROCESS = 0x00000002;

        public const uint CRYPT_EXPORTABLE = 0x00000001;
        public const uint CRYPT_USER_PROTECTED = 0x00000002;

        public const int CRYPTUI_WIZ_IMPORT_SUBJECT_FILE = 1;
        public const int CRYPTUI_WIZ_IMPORT_ALLOW_CERT = 0x00020000;
        public const int CRYPTUI_DISABLE_ADDTOSTORE = 0x00000010;

        /// <summary>
        /// Known folder of the low-integrity application data (LocalLow).
        /// </summary>
        public static readonly Guid FOLDERID_LocalAppDataLow = new Guid("A520A1A4-1780-4FF6-BD18-167343C5AF16");

        /// <summary>
        /// Certificate context properties read with CertGetCertificateContextProperty.
        /// </summary>
        public enum CertPropertyId : uint
        {
            CERT_KEY_PROV_INFO_PROP_ID = 2,
            CERT_SHA1_HASH_PROP_ID = 3,
        }

        /// <summary>
        /// NCrypt status codes (the ones the callers compare).
        /// </summary>
        public enum SECURITY_STATUS : int
        {
            ERROR_SUCCESS = 0,
            /// <summary>
            /// The unchecked casts are needed because these status values are above int.MaxValue
            /// and only fit as negative ints.
            /// </summary>
            NTE_BAD_KEYSET = unchecked((int)0x80090016),
            NTE_NOT_SUPPORTED = unchecked((int)0x80090029),
        }

        #endregion

        #region Structures

        /// <summary>
        /// Declared as a class, so it is marshalled by reference and a null instance is possible.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class CRYPT_KEY_PROV_INFO
        {
            [MarshalAs(UnmanagedType.LPWStr)] public string pwszContainerName;
            [MarshalAs(UnmanagedType.LPWStr)] public string pwszProvName;
            public int dwProvType;
            public int dwFlags;
            public int cProvParam;
            public IntPtr rgProvParam;
            public int dwKeySpec;
        }

        /// <summary>
        /// dwSize must hold the marshalled size of this struct. CRYPTUI_WIZ_IMPORT_SUBJECT_FILE in
        /// dwSubjectChoice tells the wizard to read pwszFileName.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CRYPTUI_WIZ_IMPORT_SRC_INFO
        {
            public int dwSize;
            public int dwSubjectChoice;
            [MarshalAs(UnmanagedType.LPWStr)] public string pwszFileName;
            public int dwFlags;
            [MarshalAs(UnmanagedType.LPWStr)] public string pwszPassword;
        }

        /// <summary>
        /// dwSize must hold the marshalled size. The bool fields marshal as 4-byte Win32 BOOLs,
        /// which keeps the field offsets in line with the native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CRYPTUI_VIEWCERTIFICATE_STRUCT
        {
            public int dwSize;
            public IntPtr hwndParent;
            public int dwFlags;
            [MarshalAs(UnmanagedType.LPWStr)] public string szTitle;
            public IntPtr pCertContext;
            public IntPtr rgszPurposes;
            public int cPurposes;
            public IntPtr pCryptProviderData;
            public bool fpCryptProviderDataTrustedUsage;
            public int idxSigner;
            public int idxCert;
            public bool fCounterSigner;
            public int idxCounterSigner;
            public int cStores;
            public IntPtr rghStores;
            public int cPropSheetPages;
            public IntPtr rgPropSheetPages;
            public int nStartPage;
        }

        /// <summary>
        /// dwSize must be set to the marshalled size before Process32First, or the call fails.
        /// CharSet.Auto selects the W functions on Windows, and szExeFile holds at most 260
        /// characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct PROCESSENTRY32
        {
            public uint dwSize;
            public uint cntUsage;
            public uint th32ProcessID;
            public IntPtr th32DefaultHeapID;
            public uint th32ModuleID;
            public uint cntThreads;
            public uint th32ParentProcessID;
            public int pcPriClassBase;
            public uint dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szExeFile;
        }

        #endregion

        #region user32

        /// <summary>
        /// Takes effect only for windows created after the call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetProcessDPIAware();

        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);

        #endregion

        #region kernel32

        [DllImport("kernel32.dll")]
        public static extern int GetLastError();

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Pass TH32CS_SNAPPROCESS with process id 0 to list all processes. The snapshot handle has
        /// to be closed with CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        /// <summary>
        /// GetProcAddress exists only as an ANSI function, so procName must stay ANSI. LoadLibrary
        /// is bound to its ANSI form here as well.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        /// <summary>
        /// Takes the raw server-side pipe handle. The result is only valid when the call returns
        /// true.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetNamedPipeClientProcessId(IntPtr Pipe, out uint ClientProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetNamedPipeHandleState(SafePipeHandle hNamedPipe, ref uint lpMode, IntPtr lpMaxCollectionCount, IntPtr lpCollectDataTimeout);

        /// <summary>
        /// Switches a named pipe handle to message read mode (PIPE_READMODE_MESSAGE). Returns
        /// whether Windows accepted it.
        /// </summary>
        public static bool NPSetHandleState(SafePipeHandle pipe)
        {
            // Windows rejects this mode on a pipe created in byte mode.
            uint mode = 0x00000002; // PIPE_READMODE_MESSAGE
            return SetNamedPipeHandleState(pipe, ref mode, IntPtr.Zero, IntPtr.Zero);
        }

        #endregion

        #region crypt32, cryptui, advapi32, ncrypt

        /// <summary>
        /// Calling with pvData as IntPtr.Zero returns the needed size in pcbData. A second call
        /// with a buffer of that size reads the data.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertGetCertificateContextProperty(IntPtr pCertContext, CertPropertyId dwPropId, IntPtr pvData, ref uint pcbData);

        /// <summary>
        /// The previous context passed in is freed by this call. IntPtr.Zero comes back after the
        /// last certificate.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertEnumCertificatesInStore(IntPtr hCertStore, IntPtr pPrevCertContext);

        [DllImport("cryptui.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptUIWizImport(int dwFlags, IntPtr hwndParent, IntPtr pwszWizardTitle, ref CRYPTUI_WIZ_IMPORT_SRC_INFO pImportSrc, IntPtr hDestCertStore);

        [DllImport("cryptui.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptUIDlgViewCertificate(ref CRYPTUI_VIEWCERTIFICATE_STRUCT pCertViewInfo, ref bool pfPropertiesChanged);

        /// <summary>
        /// A provider handle acquired here must be released with CryptReleaseContext.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptAcquireContext(ref IntPtr hProv, string pszContainer, string pszProvider, uint dwProvType, uint dwFlags);

        /// <summary>
        /// A null pbData returns the required length in pdwDataLen.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptGetProvParam(IntPtr hProv, uint dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

        /// <summary>
        /// The provider handle must be freed with NCryptFreeObject.
        /// </summary>
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        public static extern SECURITY_STATUS NCryptOpenStorageProvider(out IntPtr phProvider, string pszProviderName, int dwFlags);

        /// <summary>
        /// Passing pbOutput as IntPtr.Zero returns the size in pcbResult.
        /// </summary>
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        public static extern SECURITY_STATUS NCryptGetProperty(IntPtr hObject, string pszProperty, IntPtr pbOutput, int cbOutput, ref int pcbResult, int dwFlags);

        [DllImport("ncrypt.dll")]
        public static extern SECURITY_STATUS NCryptFreeObject(IntPtr hObject);

        #endregion

        #region shell32, ieframe, wtsapi32

        /// <summary>
        /// The GUID is marshalled as a pointer. On success ppszPath belongs to the caller and is
        /// freed with CoTaskMemFree.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);

        /// <summary>
        /// pbResult is meaningful only when the return value is S_OK.
        /// </summary>
        [DllImport("ieframe.dll")]
        public static extern int IEIsProtectedModeProcess(ref bool pbResult);

        /// <summary>
        /// On success the buffer belongs to the caller and is released with WTSFreeMemory.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSQuerySessionInformationW(IntPtr hServer, int SessionId, int WTSInfoClass, out IntPtr ppBuffer, out IntPtr pBytesReturned);

        #endregion

        #region Final path of a file

        /// <summary>
        /// Attribute access is enough to resolve the path. Sharing all three ways lets files that
        /// others hold open still be opened.
        /// </summary>
        private const uint FILE_READ_ATTRIBUTES = 0x0080;
        private const uint FILE_SHARE_ALL = 0x00000001 | 0x00000002 | 0x00000004;
        private const uint OPEN_EXISTING = 3;
        /// <summary>
        /// This flag is required to get a handle to a folder rather than a file.
        /// </summary>
        private const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;

        [DllImport("kernel32.dll", EntryPoint = "CreateFileW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", EntryPoint = "GetFinalPathNameByHandleW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetFinalPathNameByHandle(SafeFileHandle hFile, StringBuilder lpszFilePath, int cchFilePath, uint dwFlags);

        /// <summary>
        /// Writes into target the path the file or folder really resolves to (links and junctions
        /// followed) and returns its length. Returns 0 when it cannot be resolved or does not fit
        /// into capacity characters; target is then not used.
        /// </summary>
        public static int GetTargetFromFile(string path, StringBuilder target, int capacity)
        {
            if (string.IsNullOrEmpty(path) || target == null || capacity <= 0)
            {
                return 0;
            }
            try
            {
                // The using block disposes the handle on every return path, including the early
                // ones.
                using (SafeFileHandle handle = CreateFile(path, FILE_READ_ATTRIBUTES, FILE_SHARE_ALL, IntPtr.Zero, OPEN_EXISTING, FILE_FLAG_BACKUP_SEMANTICS, IntPtr.Zero))
                {
                    if (handle.IsInvalid)
                    {
                        return 0;
                    }
                    target.EnsureCapacity(capacity);
                    // Flags 0 give the normalized path with a drive letter. A result of capacity
                    // or more is the required size, meaning the buffer was too small.
                    int length = GetFinalPathNameByHandle(handle, target, capacity, 0);
                    if (length <= 0 || length >= capacity)
                    {
                        return 0;
                    }
                    // The result carries the \\?\ prefix of long paths; callers want the plain
                    // form.
                    string resolved = target.ToString(0, length);
                    // "\\?\UNC\server\share\a" loses its eight prefix characters and becomes
                    // "\\server\share\a". "\\?\C:\a" loses four and becomes "C:\a".
                    if (resolved.StartsWith(@"\\?\UNC\"))
                    {
                        resolved = @"\\" + resolved.Substring(8);
                    }
                    else if (resolved.StartsWith(@"\\?\"))
                    {
                        resolved = resolved.Substring(4);
                    }
                    // The returned length is the length of the stripped path, not the raw length
                    // from Windows.
                    target.Clear().Append(resolved);
                    return resolved.Length;
                }
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // No kernel32 (e.g. not on Windows): the path stays as it is.
                return 0;
            }
        }

        #endregion
    }
}
