using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography.X509Certificates;

namespace Dalvavia
{
    public class SignPDF : System.IDisposable
    {
        // Log callback: logLevel, message
        public delegate string LogCallback(int logLevel, string format, params Object[] args);

        // ServerSigning callback: HashToSign, SignatureBlock
        public delegate int GetServerSignatureCallback(
                                 object ServerSigningData,
                                 byte[] HashToSign, int HashLen,
                                 out byte[] Signature, out int SignatureLen);

        // TS callback: UserAgent, Hash, Flags, Error, HTTPStatus
        public delegate string GetTimeStampCallback(
                                 string UserAgent, string Hash, long Flags,
                                 out string Error, string CustomURL,
                                 string Username, string Password, out int HTTPStatus);

        // LogLevels
        enum LogLevels
        {
            Trace = 6,
            Debug = 5,
            Info = 4,
            Warning = 3,
            Error = 2,
            Critical = 1,
            None = 0
        }

        const string dllName = "SignPDF.dll";
        private LogCallback DbgLog = null;

        public GetTimeStampCallback GetTimeStamp = null;
        public GetServerSignatureCallback GetServerSignature = null;
        public object ServerSigningData = null;

        #region Constants
        public static int PDFSignReservedSpace = 12000;
        public static int NativeLibLogLevel = (int)LogLevels.Debug;

        // Flags for PDF_SIGNATURE_INFO.dwFlags
        public const uint PDF_SIGN_SHOW_IMAGE = 0x00000001; // Show signature image
        public const uint PDF_SIGN_SHOW_TEXT = 0x00000002; // Show signature text
        public const uint PDF_SIGN_ADD_TIMESTAMP = 0x00000004; // Add time-stamp

        public const uint PDF_SIGN_DYNAMIC_IMAGE = 0x00000008; // Use image from PDF (must have name X602_DYNAMIC_SIGNATURE_IMAGE)
        public const uint PDF_SIGN_DYNAMIC_TEXT_IMAGE = 0x00000020; // Use text image from PDF (must have name X602_DYNAMIC_SIGNATURE_IMAGE with correct size, text is shifted by wszTextHeader)
        public const uint PDF_SIGN_USE_PORTAL = 0x00000010; // Link signature image with online portal
        public const uint PDF_SIGN_TRANSPARENT = 0x00000040; // Signature image File contain alpha channel - is important for automatic image size 
        public const uint PDF_SIGN_DOCTIMESTAMP = 0x00000080; // Sign/timestamp doc. w/o certificate (Doc. timestamp)
        public const uint PDF_SIGN_NO_TSA_CONNECT = 0x00000100; // Used then SigInfo.dwHashForSigningLen is set
        public const uint PDF_SIGN_DONT_SIGN = 0x00000200; // PdfPrepareSignature/PdfFinalizeSignature lib. internal (dont sign)
        public const uint PDF_SIGN_ON_SERVER = 0x00000400; // Sign by external server
        public const uint PDF_SIGN_BES = 0x00000800; // Sign using time-stamp policy (Basic Electronic Signature)
        public const uint PDF_SIGN_PREPARE_RETURN_DATA  = 0x00001000; // Return data for further adjustment in TSAInfo
        public const uint PDF_SIGN_ENABLE_EXPIRED = 0x00004000; // Allow expired time-stamps
        public const uint PDF_SIGN_DEBUG = 0x00008000; // Enable custom logging
        public const uint PDF_SIGN_EMPTY = 0x00010000; // Do not build sinature but use empty one - is important for automatic image size
        public const uint PDF_SIGN_EXISTING = 0x00100000; // Is important for automatic image size

        public const uint PDF_TSA_FORCE_SHA1 = 0x00200000; // Forces SHA1 in TS requests (for problematic TSA)
        public const uint PDF_SIGN_TEXT_USE_NEW_FONT = 0x00400000; // i.g. each time you change font per line etc must insert to line start sequence U+2029 as paragraph separator, se new sample bin folder
        public const uint PDF_SIGN_HEADER_WITH_TEXT = 0x00800000; // Render wszTextLines entry in bold on each first line of signature text
        public const uint PDF_SIGN_IMAGE_SIGNER = 0x01000000; // Add signer image name as it is 
        public const uint PDF_SIGN_DISABLE_BES = 0x02000000; // disable PDF_SIGN_BES (if also set)
        public const uint PDF_SIGN_LINE_ATTRIBUTES = 0x04000000; // Use custom PDF attributes embedded into signature text using control chars as '*' as Bold etc.
        public const uint PDF_SIGN_BIT_DESIGN = 0x08000000; // Use signature text attributes and custom TCA alg., text is word wrapped up to (TextLines-1), must be combib. with PDF_SIGN_DYNAMIC_IMAGE/PDF_SIGN_DYNAMIC_TEXT_IMAGE (wszImagePath must be set, content doesn't matter)
        public const uint PDF_SIGN_TSA_HASH_ONLY = 0x40000000; // Send only hash in TSRequest body

        // Line modifers for PDF_SIGN_LINE_ATTRIBUTES for signature text
        public const char TEXTLINE_ATTR_CONTROL_CHAR_BOLD = '*';
        public const char TEXTLINE_ATTR_CONTROL_CHAR_ITALICS = '_';
        public const char TEXTLINE_ATTR_CONTROL_CHAR_UNBREAKABLE = '!';


        public const int ERR_OK = 0;
        public const int ERR_FAILED = 1;
        public const int ERR_UNEXPECTED_EOF = 2;
        public const int ERR_VERIFY_USER_PASS = 3;
        public const int ERR_UNSUPP_ENCRYPT = 4;
        public const int ERR_SIG_NOT_PREPARED = 5;
        public const int ERR_SAVING_FAILED = 6;
        public const int ERR_ADDING_TIMESTAMP = 7;
        public const int ERR_MEMORY = 8;
        public const int ERR_LOAD = 9;
        public const int ERR_ZERO_LENGTH = 10;
        public const int ERR_CREATE_KEY = 11;
        public const int ERR_FINALIZE_KEY = 12;
        public const int ERR_BUILD_SIGNATURE = 13;
        public const int ERR_MISSING_TIMESTAMP = 14;
        public const int ERR_SIGN_CANCELLED = 15;
        public const int ERR_SIGN_NO_CERT = 16;
        public const int ERR_SIGN_CERT_EXPIRED = 17;
        public const int ERR_SIGN_NO_PKEY = 18;
        public const int ERR_PDF_PROCESS = 19;
        public const int ERR_ADD_PADES_INFO = 20;
        public const int ERR_PLACE_SIGNATURE = 21;
        public const int ERR_GET_INFO = 22;
        public const int ERR_INVALID_PARAMETER = 23;
        public const int ERR_RENDER_SIGNATURE = 24;
        public const int ERR_LAST = 25;
        #endregion Constants

        /*****************************
         * Connector implementation: *
         *****************************/
        #region Imports


        // Log
        [DllImport(dllName, EntryPoint = "PdfSetDebugLog", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern void c_PdfSetDebugLog(string debugLogPath);

        // Log
        [DllImport(dllName, EntryPoint = "PdfLogOpenSSLVersion", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern void c_PdfLogOpenSSLVersion();


        // Open/close functions
        [DllImport(dllName, EntryPoint = "PdfOpen", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern bool c_PdfOpen([MarshalAs(UnmanagedType.LPStr)] string FilePath, out IntPtr hPDF, [MarshalAs(UnmanagedType.LPWStr)] string OpenPassword);

        [DllImport(dllName, EntryPoint = "PdfOpenMem", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool c_PdfOpenMem(byte[] Data, uint Length, out IntPtr hPDF, string OpenPassword);

        [DllImport(dllName, EntryPoint = "PdfAttach", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool c_PdfAttach(byte[] lpData, uint dwLength, out IntPtr hPDF, string OpenPassword);

        [DllImport(dllName, EntryPoint = "PdfGetInfo", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern bool c_PdfGetInfo(IntPtr hPDF, string Key, out IntPtr Value);

        [DllImport(dllName, EntryPoint = "PdfGetInfoXML3", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern int c_PdfGetInfoXML3(IntPtr hPDF, byte[] szPdfInfoResponseTemplate, out IntPtr szPdfInfoResponse);

        [DllImport(dllName, EntryPoint = "PdfPrepareSignature", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern int c_PdfPrepareSignature(IntPtr hPDF, [In, Out] PDF_SIGNATURE_INFO SigInfo, out IntPtr TSRequest, out uint TSRequestLen);

        [DllImport(dllName, EntryPoint = "PdfBuildSignature", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern int c_PdfBuildSignature(IntPtr hPDF, [In, Out] PDF_SIGNATURE_INFO SigInfo, string SignatureAlgorithm, byte[] RSASignature, uint SignatureLen, byte[] X509, uint X509Len, out IntPtr TSRequest, out uint TSRequestLen);

        [DllImport(dllName, EntryPoint = "PdfFinalizeSignature", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern bool c_PdfFinalizeSignature(IntPtr hPDF, byte[] TimeStampData, uint TimeStampDataLen);

        [DllImport(dllName, EntryPoint = "PdfProcess", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool c_PdfProcess(IntPtr hPDF,
                        string Command,
                        string Param1,
                        string Param2,
                        out IntPtr Result);

        [DllImport(dllName, EntryPoint = "PdfGetLastError", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern int c_PdfGetLastError(IntPtr hPDF, out IntPtr errString);

        [DllImport(dllName, EntryPoint = "PdfSave", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern bool c_PdfSave(IntPtr hPDF, string FilePath);

        [DllImport(dllName, EntryPoint = "PdfSaveMem", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern bool c_PdfSaveMem(IntPtr pdfHandle, IntPtr lpData, out uint lpdwLength);

        [DllImport(dllName, EntryPoint = "PdfClose", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern void c_PdfClose(IntPtr hPDF);

        [DllImport(dllName, EntryPoint = "PdfFree", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern void c_PdfFree(IntPtr ptr);

        [DllImport(dllName, EntryPoint = "CryptData", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern bool c_CryptData(IntPtr data, int length, byte[] password, bool bEncrypt);

        [DllImport(dllName, EntryPoint = "PdfRenderSignature", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int c_PdfRenderSignature(IntPtr X509Data, int X509DataLength, string Params, out IntPtr lpData, out uint lpdwLength, out IntPtr szError);

        [DllImport(dllName, EntryPoint = "SignHashEx", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int c_SignHash(string wszCertificateID, byte[] lpHash, uint dwHashLen, string wszHashOID, out IntPtr lplpSignature, out uint lpdwSignatureLen, out IntPtr szError);

        [DllImport(dllName, EntryPoint = "PdfGetSigningCertificate", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int c_PdfGetSigningCertificate(string wszCertificateID, out IntPtr lplpCertData, out uint lpdwCertLen, out IntPtr szError);

        [DllImport(dllName, EntryPoint = "PdfSetVisualSigParams", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool c_PdfSetVisualSigParams(string wszParams,
                                    [In, Out] PDF_SIGNATURE_INFO SigInfo);

        [DllImport(dllName, EntryPoint = "PdfSetGlobalProp", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern bool c_PdfSetGlobalProp(string szName, string szValue);

        [DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto)]
        static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string path, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int shortPathLength);
        #endregion Imports

        #region Lib helper methods
        /// <summary>
        /// Logging is a no-op returning "" when no callback was supplied.
        /// </summary>
        string Log(LogLevels logLevel, string format, params Object[] args)   // wrapper
        {
            return DbgLog != null ? DbgLog((int)logLevel, format, args) : "";
        }

        string Log(string format, params Object[] args)   // default logging with LogLevel = Debug
        {
            return Log(LogLevels.Debug, format, args);
        }
        #endregion Lib helper methods

        private IntPtr hPDF = IntPtr.Zero;
        private int _LastError;
        private string _LastErrorMessage = "";
        public string BitDesignSignatureConfig = "BlendTop=180,BlendBottom=0,ScaleDlg=100,ScalePreview=80,ScalePDF=80";

        public SignPDF(string NativeLibLogPath)
        {
            Init("", NativeLibLogPath, null, "");
        }

        public SignPDF(string NativeLibDir, string NativeLibLogPath, LogCallback LogCallback, string JobID)
        {
            Init(NativeLibDir, NativeLibLogPath, LogCallback, JobID);
        }

        void Init(string NativeLibDir, string NativeLibLogPath, LogCallback LogCallback, string JobID)
        {
            // Set logger
            DbgLog = LogCallback;
            string lc = LogCallback != null ? "LogCallback" : "null";

            Log(LogLevels.Info, "SignPDF::SignPDF('" + NativeLibDir + "', '" + NativeLibLogPath + "', " + lc + ", '" + JobID + "') - START");

            // External native library location
            string LibDir = !string.IsNullOrEmpty(NativeLibDir) ? NativeLibDir + (IntPtr.Size == 8 ? "x64\\" : "x86\\") : "";
            if (LibDir != "")
                AddEnvironmentPath(LibDir);

            Log("Loading {0}...", dllName);
            Log("PdfProcess.SetDebugLogID: {0}", JobID);
            // This is a global setting, passed with a zero handle before any document is open. It
            // is the first call into SignPDF.dll and so triggers the load.
            c_PdfProcess(IntPtr.Zero, "SetDebugLogID", JobID, "", out IntPtr Result);

            // Set debug log callback for native library logging
            if (!string.IsNullOrEmpty(NativeLibLogPath))
            {
                Log("Calling PdfSetDebugLog('{0}')...", NativeLibLogPath);
                c_PdfSetDebugLog(NativeLibLogPath);
            }

            // Set NSS config directory
            if (LibDir != "")
            {
                Log("PdfProcess.SetNSSConfigDir: {0}", LibDir);
                // The NSS configuration directory is the same architecture-specific folder that
                // was added to PATH.
                c_PdfProcess(IntPtr.Zero, "SetNSSConfigDir", LibDir, "", out Result);
            }

            try
            {
                Log("PdfSetGlobalProp('ImageDir', '{0}')", NativeLibDir);
                // This runs even when NativeLibDir is empty. Failures, such as a missing export,
                // are only logged so that construction still succeeds.
                c_PdfSetGlobalProp("ImageDir", NativeLibDir);
            }
            catch (Exception ex)
            {
                Log(LogLevels.Warning, "PdfSetGlobalProp calling exception: {0}", ex.ToString());
            }

            try
            {
                Log("PdfSetGlobalProp('DebugLogLevel', '{0}')", NativeLibLogLevel);
                c_PdfSetGlobalProp("DebugLogLevel", NativeLibLogLevel.ToString());
            }
            catch (Exception ex)
            {
                Log(LogLevels.Warning, "PdfSetGlobalProp calling exception: {0}", ex.ToString());
            }

            Log(LogLevels.Info, "SignPDF::SignPDF - END");
        }

        /// <summary>
        /// The finalizer only closes the native handle. It cannot use the logger, because the
        /// delegate may already have been collected.
        /// </summary>
        ~SignPDF()
        {
            if (hPDF != IntPtr.Zero)
            {
                c_PdfClose(hPDF);
                hPDF = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Close();
        }

        void AddEnvironmentPath(string path)
        {
            string pathVariable = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            // This is a plain substring test, so a longer PATH entry that contains this path also
            // counts as present and nothing is added.
            if (pathVariable.Contains(path))
            {
                Log(LogLevels.Debug, "AddEnvironmentPath - PATH already contains '{0}'", path);
                return;
            }

            if (pathVariable.Length > 0)
                pathVariable += ";";

            Log(LogLevels.Debug, "AddEnvironmentPath - adding path: '{0}'", path);

            // This changes PATH for the whole process, not just for this instance.
            Environment.SetEnvironmentVariable("PATH", pathVariable + path);
        }

        public void LogOpenSSLVersion()
        {
            c_PdfLogOpenSSLVersion();
        }


        /// <summary>
        /// Open PDF file. User must call Close function to free memory.
        /// </summary>
        /// <param name="Path">Full path to the PDF file.</param>
        /// <param name="OpenPassword">Password for encrypted PDF.</param>
        /// <returns>True if PDF file was opened.</returns>
        public bool Open(string Path, string OpenPassword)
        {
            // The path goes through GetShortPathName because the native open takes an ANSI string,
            // and the 8.3 form keeps non-ANSI characters out of it. If no short name exists, the
            // long path is used unchanged.
            bool bRet = c_PdfOpen(GetShortPath(Path), out hPDF, OpenPassword);
            FillLastError();
            return bRet;
        }

        /// <summary>
        /// Open PDF saved in stream. User must call Close function to free memory.
        /// </summary>
        /// <param name="Data">Streamed PDF file</param>
        /// <param name="OpenPassword">Password for encrypted PDF.</param>
        /// <returns>True if PDF file was opened.</returns>
        public bool Attach(byte[] Data, string OpenPassword)
        {
            // A null array is passed with length 0. The native side decides how to report that.
            bool bRet = c_PdfOpenMem(Data, (uint)(Data != null ? Data.Length : 0), out hPDF, OpenPassword);
            FillLastError();
            return bRet;
        }

        /// <summary>
        /// Open PDF file in mamory block. Must call Close function to free memory.
        /// </summary>
        /// <param name="Data">Memory block with PDF.</param>
        /// <param name="Length">Size of memory block.</param>
        /// <param name="OpenPassword">Password for encrypted PDF.</param>
        /// <returns>True if PDF file was opened.</returns>
        public bool OpenMem(byte[] Data, int Length, string OpenPassword)
        {
            // Length is taken as given and is not checked against Data.Length.
            bool bRet = c_PdfOpenMem(Data, (uint)Length, out hPDF, OpenPassword);
            FillLastError();
            return bRet;
        }

        /// <summary>
        /// Save PDF file to disk.
        /// </summary>
        /// <param name="Path">Full path to the PDF file.</param>
        /// <returns>True if OK.</returns>
        public bool Save(string Path)
        {
            bool bRet = c_PdfSave(hPDF, GetShortPath(Path));
            FillLastError();
            return bRet;
        }

        /// <summary>
        /// Save PDF file into memory.
        /// </summary>
        /// <returns>Memory block with PDF file.</returns>
        public byte[] SaveMem()
        {
            bool bRet = true;
            byte[] data = null;
            uint dwLength = 0;

            // Get size of PDF file
            if (!c_PdfSaveMem(hPDF, IntPtr.Zero, out dwLength))
            {
                // The buffer is freed right after the copy, whether or not the second call
                // succeeds.
                IntPtr IntPtrData = Marshal.AllocCoTaskMem((int)dwLength);
                bRet = c_PdfSaveMem(hPDF, IntPtrData, out dwLength);

                if (bRet)
                {
                    data = new byte[dwLength];
                    Marshal.Copy(IntPtrData, data, 0, (int)dwLength);
                    
                }
                Marshal.FreeCoTaskMem(IntPtrData);
            }

            // This records the native error state before the fallback, so the log line below can
            // report why saving to memory failed.
            FillLastError();

            // Try to save using temporary file as fallback
            if (!bRet)
            {
                Log(LogLevels.Info, "SignPDF.SaveMem - c_PdfSaveMem eror {0} ({1}), trying disk save", LastError, LastErrorMessage);

                data = null;
                // GetTempFileName creates an empty file, which Save then overwrites.
                string szTempPDF = Path.GetTempFileName();

                // If the disk save also fails, data stays null and LastError keeps the error from
                // Save.
                if (Save(szTempPDF))
                {
                    Log("Save OK -> reading file to memory...");
                    FillLastError();

                    // The temporary file is read before it is deleted. A failed delete leaves the
                    // file behind but still returns the data.
                    data = File.ReadAllBytes(szTempPDF);
                    try
                    {
                        File.Delete(szTempPDF);
                    }
                    catch {
                        // local variable only -> no problem if delete failed
                    }

                    Log(LogLevels.Info, "OK, returning {0}B", data.Length);
                }
            }

            return data;
        }

        /// <summary>
        /// Close opened PDF file (free internal memory).
        /// </summary>
        public void Close()
        {
            if (hPDF != IntPtr.Zero)
            {
                try
                {
                    c_PdfClose(hPDF);
                }
                catch {
                    // prevent e.g. invalid finalizer error (in case of miss-use usecase, no error in normal use)
                }

                // The handle and error state are cleared even if the native close throws, so Close
                // can be called again and the finalizer will not close the same handle twice.
                hPDF = IntPtr.Zero;
                _LastError = ERR_OK;
                _LastErrorMessage = "";
            }
        }

        /// <summary>
        /// Get extended information on PDF.
        /// </summary>
        /// <param name="Key">Key specifying type of information requested (empty string to obtain globally suported keys by COM if allowed).</param>
        /// <returns>Value from PDF or COM component for specified key. Function returns empty string if error or required value not found.</returns>
        public string GetInfo(string Key)
        {
            string strRet = "";

            try
            {
                IntPtr pBuffer = IntPtr.Zero;

                // The native string is UTF-8 and is owned by the library, so it is converted first
                // and then released with PdfFree.
                if (c_PdfGetInfo(hPDF, Key, out pBuffer))
                {
                    strRet = Utf8ToUnicode(pBuffer);
                    c_PdfFree(pBuffer);
                }

                FillLastError();
            }
            catch (Exception ex)
            {
                Log(LogLevels.Error, "SignPDF::GetInfo exception: {0}", ex.ToString());
                strRet = "";
                // A managed exception, for example a failed load of the native DLL, is recorded as
                // ERR_FAILED so that callers still see it through LastError.
                _LastError = ERR_FAILED;
                _LastErrorMessage = ex.Message;
            }

            return strRet;
        }

        /// <summary>
        /// Free memory allocated in native interface (e.g. from GetInfo).
        /// </summary>
        /// <param name="Data">Native COM support allocated memory block (GetInfo result).</param>
        public void FreeMemory(IntPtr Data)
        {
            c_PdfFree(Data);
        }


        /// <summary>
        /// Crypt memory block.
        /// </summary>
        /// <param name="data">Memory block.</param>
        /// <param name="password">Key using for encryption.</param>
        /// <param name="bEncrypt">If true memory block will be encrypted, else decrypted.</param>
        /// <returns>True if process finished succesfully.</returns>
        public bool CryptData(ref byte[] data, byte[] password, bool bEncrypt)
        {
            // Data is copied into unmanaged memory because the native routine works on the buffer
            // in place. It is copied back only on success, so data stays unchanged on failure. A
            // null data throws here.
            int nByteLength = data.Length;
            IntPtr CryptData = Marshal.AllocCoTaskMem(nByteLength);
            Marshal.Copy(data, 0, CryptData, nByteLength);

            bool bRet = c_CryptData(CryptData, nByteLength, password, bEncrypt);

            if (bRet)
                Marshal.Copy(CryptData, data, 0, nByteLength);

            Marshal.FreeCoTaskMem(CryptData);

            return bRet;
        }

        /// <summary> 
        /// Obtaion PDF and other PDF specific information using XML interface. 
        /// </summary> 
        /// <param name="Template">XML template which define required information (see GetInfoXML in XML help files). </param> 
        /// <returns>XML with response defined by Template parameter.</returns> 
        public string GetInfoXML(string Template)
        {
            string response = "";
            IntPtr buffer = IntPtr.Zero;

            // The template is passed as UTF-8 bytes so that non-ANSI characters are kept. The
            // native side reads them as a NUL-terminated string, so the terminator is appended
            // before encoding.
            if (c_PdfGetInfoXML3(hPDF, System.Text.Encoding.UTF8.GetBytes(Template + "\0"), out buffer) == ERR_OK)
            {
                response = Utf8ToUnicode(buffer);
                c_PdfFree(buffer);
            }

            FillLastError();

            return response;
        }

        /// <summary>
        /// Setup HSM services.
        /// </summary>
        /// <param name="HSMInfo">URL of HSM service, path to certificate for protected access in PKCS#11 format etc.</param>
        public void SetupHSMConnection(HSM_INFO HSMInfo)
        {
            if (HSMInfo != null)
            {
                Log(LogLevels.Info, "SetHSMURL: {0}", HSMInfo.URL);
                // These are process-wide settings, passed with a zero handle, so they stay in
                // effect for later signing calls and for other instances. Each credential pair
                // travels as Param1/Param2.
                c_PdfProcess(IntPtr.Zero, "SetHSMURL", HSMInfo.URL, "", out IntPtr Result);

                Log(LogLevels.Info, "SetHSMAuthCert: {0}", HSMInfo.AuthCertPath);
                c_PdfProcess(IntPtr.Zero, "SetHSMAuthCert", HSMInfo.AuthCertPath, HSMInfo.AuthCertPass, out Result);

                Log(LogLevels.Info, "SetHSMUser: {0}", HSMInfo.User);
                c_PdfProcess(IntPtr.Zero, "SetHSMUser", HSMInfo.User, HSMInfo.Pass, out Result);

                Log(LogLevels.Info, "SetHSMProxyURL: {0}", HSMInfo.ProxyURL);
                c_PdfProcess(IntPtr.Zero, "SetHSMProxyURL", HSMInfo.ProxyURL, "", out Result);

                Log(LogLevels.Info, "SetHSMProxyUser: {0}", HSMInfo.ProxyUser);
                c_PdfProcess(IntPtr.Zero, "SetHSMProxyUser", HSMInfo.ProxyUser, HSMInfo.ProxyPass, out Result);
            }
            else
                Log(LogLevels.Warning, "HSMInfo not set!");
        }

        /// <summary>
        /// Sign PDF with X509 key and certificate.
        /// </summary>
        /// <param name="SigInfo">See PDF_SIGNATURE_INFO structure comment in SignPDF.h.</param>
        /// <param name="TSAInfo">See TSA_INFO structure comment in SignPDF.h.</param>
        /// <returns>0 if function succeeds, otherwise see ERR_* constants.</returns>
        public int Sign(PDF_SIGNATURE_INFO SigInfo, ref TSA_INFO TSAInfo)
        {
            return Sign(SigInfo, ref TSAInfo, null);
        }

        /// <summary>
        /// Sign PDF with X509 key and certificate.
        /// </summary>
        /// <param name="SigInfo">See PDF_SIGNATURE_INFO structure comment in SignPDF.h.</param>
        /// <param name="TSAInfo">See TSA_INFO structure comment in SignPDF.h.</param>
        /// <param name="HSMInfo">See HSM_INFOn structure comment in SignPDF.h (optional).</param>
        /// <returns></returns>
        public int Sign(PDF_SIGNATURE_INFO SigInfo, ref TSA_INFO TSAInfo, HSM_INFO HSMInfo)
        {
            Log(LogLevels.Info, "Sign - START");

            // Init structures
            SigInfo.dwStructSize = (uint)Marshal.SizeOf<PDF_SIGNATURE_INFO>(SigInfo);
            Log(LogLevels.Info, "SigInfo.dwStructSize set to {0}", SigInfo.dwStructSize);

            // A zero dwReservedSpace means "use the default". With PDFSignReservedSpace at 12000
            // this gives 24000 bytes when PDF_SIGN_ADD_TIMESTAMP is set and 12000 otherwise,
            // because the time-stamp token is embedded in the same reserved block.
            if (SigInfo.dwReservedSpace == 0)
                SigInfo.dwReservedSpace = (uint)((SigInfo.dwFlags & PDF_SIGN_ADD_TIMESTAMP) != 0 ? PDFSignReservedSpace * 2 : PDFSignReservedSpace);

            // The native library is kept from contacting the TSA itself. Any time-stamp is fetched
            // through the GetTimeStamp callback further down and passed in at finalization.
            SigInfo.dwFlags |= PDF_SIGN_NO_TSA_CONNECT;  // used then SigInfo.dwHashForSigningLen is set - we must process TSA manually

            Log(LogLevels.Trace, "SigInfo.wszCertificateID = {0}", SigInfo.wszCertificateID);
            Log(LogLevels.Trace, "SigInfo.wszImagePath = {0}", SigInfo.wszImagePath);

            // The native side reads dwStructSize to tell which layout it was given, so it is set
            // from the marshalled size, not the managed one.
            TSAInfo.dwStructSize = (uint)Marshal.SizeOf<TSA_INFO>(TSAInfo);
            Log(LogLevels.Info, "TSAInfo.dwStructSize set to {0}", TSAInfo.dwStructSize);

            // This starts as 200 and is overwritten only when the time-stamp callback fails, so
            // callers can read the TSA HTTP status from TSAInfo after Sign returns.
            TSAInfo.dwHTTP_status = 200; // HTTP_STATUS_OK
            Log(LogLevels.Info, "Check point: TSAInfo.dwHTTP_status set to 200");

            // Marshal
            Log("Marshalling TSAInfo...");
            // The TSA_INFO copy lives in unmanaged memory owned by this method. It is freed on
            // every path at the end of Sign, so the native library must not keep the pointer after
            // these calls return.
            SigInfo.lpTSAInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf<TSA_INFO>(TSAInfo));
            Marshal.StructureToPtr<TSA_INFO>(TSAInfo, SigInfo.lpTSAInfo, false);

            // HSM
            SetupHSMConnection(HSMInfo);

            // Prepare signature
            Log(LogLevels.Info, "Check point: SigInfo.dwHashForSigningLen set to 99");
            // 99 is not a real length. Any non-zero value makes the prepare call return the raw
            // hash in TSRequest instead of a full time-stamp request.
            SigInfo.dwHashForSigningLen = 99; // must be non-zero as signal for lib - hash is returned in TSRequest, not TSRequest itseld

            IntPtr TSRequest = IntPtr.Zero;
            uint TSRequestLen = 0;
            Log("Calling c_PdfPrepareSignature...");
            int nRet = c_PdfPrepareSignature(hPDF, SigInfo, out TSRequest, out TSRequestLen);
            Log("c_PdfPrepareSignature returned {0}", nRet);

            FillLastError();

            // Process server-side signing
            if (nRet == ERR_OK)
            {
                byte[] TimeStampResponse;

                // In server signing the buffer from the prepare call holds the document hash, not
                // a time-stamp request. It is sent to GetServerSignature, which must be assigned
                // whenever PDF_SIGN_ON_SERVER is set.
                if (TSRequestLen != 0 && (SigInfo.dwFlags & PDF_SIGN_ON_SERVER) != 0)
                {
                    Log("Marshalling TSRequest (document hash) for server signing...");
                    byte[] hashToSign = new byte[TSRequestLen];
                    Marshal.Copy(TSRequest, hashToSign, 0, (int)TSRequestLen);

                    Log("Calling GetServerSignature");
                    byte[] signature;
                    if ((_LastError = nRet = GetServerSignature(ServerSigningData, hashToSign, hashToSign.Length, out signature, out int sigLen)) == ERR_OK)
                    {
                        // The server flag is cleared so the build call below inserts the returned
                        // signature and does not ask for server signing again.
                        SigInfo.dwFlags &= ~PDF_SIGN_ON_SERVER;

                        // Prepare X509 Certificate
                        byte[] X509 = Convert.FromBase64String(SigInfo.wszCertificateID.Replace("X509:", string.Empty));

                        // Call c_PdfBuildSignature with returned RSA sign
                        TSRequest = IntPtr.Zero;
                        // The outputs are reset so that a build call which returns no request
                        // leaves the length at 0, and the time-stamp step is then skipped.
                        TSRequestLen = 0;
                        if (c_PdfBuildSignature(hPDF, SigInfo, "SHA256", signature, (uint)sigLen, X509, (uint)X509.Length, out TSRequest, out TSRequestLen) != ERR_OK)
                        {
                            FillLastError();
                            nRet = _LastError;
                        }
                    }
                }

                // Call TAS with returned hash (regular Time-Stamp or document hash time-stamp (PDF extension none EU standard))
                TimeStampResponse = null;
                // The time-stamp step runs only when the last native call returned a request and
                // one of the time-stamp flags is set. Without those flags, TimeStampResponse stays
                // null and finalization gets a length of 0.
                if (nRet == ERR_OK && TSRequestLen != 0 && ((SigInfo.dwFlags & PDF_SIGN_ADD_TIMESTAMP) != 0 || (SigInfo.dwFlags & PDF_SIGN_DOCTIMESTAMP) != 0))
                {
                    Log("Marshalling TSRequest...");
                    byte[] TSRequestData = new byte[TSRequestLen];
                    Marshal.Copy(TSRequest, TSRequestData, 0, (int)TSRequestLen);
                    // The native buffer is released once it has been copied, so TSRequest must not
                    // be read after this line.
                    FreeMemory(TSRequest);

                    string TSResponseB64 = "";
                    string Error = "";
                    int HTTPStatus = 0;

                    Log("Calling GetTimeStamp...");
                    // By default the payload is prefixed with "TSRequest:". With
                    // PDF_SIGN_TSA_HASH_ONLY the Base64 data is sent without that prefix.
                    string Request = (SigInfo.dwFlags & PDF_SIGN_TSA_HASH_ONLY) != 0 ? "" : "TSRequest:";
                    // An empty string from the callback counts as failure. In that case Error and
                    // HTTPStatus are the only details kept, and the returned value must be valid
                    // Base64.
                    if ("" != (TSResponseB64 = GetTimeStamp("SignPDF_NET", Request + Convert.ToBase64String(TSRequestData), 1, out Error, TSAInfo.wszAddress, TSAInfo.wszUser, TSAInfo.wszPassword, out HTTPStatus)))
                    {
                        TimeStampResponse = Convert.FromBase64String(TSResponseB64);
                    }
                    else
                    {
                        TSAInfo.dwHTTP_status = (uint)HTTPStatus;

                        // This sets a wrapper-level error code directly and does not call
                        // FillLastError, so the message comes from the callback rather than the
                        // native library.
                        _LastError = nRet = ERR_ADDING_TIMESTAMP;
                        _LastErrorMessage = "Add timestamp error: " + Error;
                    }
                }

                // Finalize signature
                if (nRet == ERR_OK)
                {
                    Log("Calling c_PdfFinalizeSignature...");
                    // The response length is passed as 0 when there is no time-stamp, so
                    // finalization also works for signatures without one.
                    if (c_PdfFinalizeSignature(hPDF, TimeStampResponse, (uint)(TimeStampResponse != null ? TimeStampResponse.Length : 0)) == false)
                    {
                        FillLastError();
                        nRet = _LastError;
                    }
                }
            }

            Log("Freeing TSAInfo...");

            // Free memory
            Marshal.FreeCoTaskMem(SigInfo.lpTSAInfo);

            Log(LogLevels.Info, "Sign - END({0})", nRet);

            return nRet;
        }

        /// <summary>
        /// Helper function to create signature based on HSMInfo connection, certificate from HSM based, hash value etc.
        /// </summary>
        /// <param name="CertificateID">HSM certificate ID or path to cert.pfx (including ID and Pass prefix).</param>
        /// <param name="Hash">Hash value.</param>
        /// <param name="HashAlgorithm">Hash algotithm (SHA256).</param>
        /// <param name="Signature">Result signature.</param>
        /// <returns>0 if operation succeeded, otherwise one of ERR_* error code.</returns>
        public int SignHash(string CertificateID, byte[] Hash, string HashAlgorithm, out byte[] Signature)
        {
            Signature = null;

            // exec
            IntPtr SignBuff;
            uint uSignBuffLen;
            IntPtr ErrBuff;
            // _LastError is set straight from the native return value. FillLastError is not called
            // because this operation does not use a document handle.
            _LastError = c_SignHash(CertificateID, Hash, (uint)Hash.Length, HashAlgorithm, out SignBuff, out uSignBuffLen, out ErrBuff);
                
            if (_LastError == ERR_OK)
            {
                // A signature buffer is allocated only on success. On failure, ErrBuff holds a
                // UTF-8 message that must be released.
                Signature = new byte[uSignBuffLen];
                Marshal.Copy(SignBuff, Signature, 0, (int)uSignBuffLen);
                c_PdfFree(SignBuff);
            }
            else
            {
                _LastErrorMessage = Utf8ToUnicode(ErrBuff);
                c_PdfFree(ErrBuff);
            }
                

            return _LastError;
        }

        /// <summary>
        /// Helper function to get certificate from HSM.
        /// </summary>
        /// <param name="CertificateID">HSM certificate ID or path to cert.pfx (including ID and Pass prefix).</param>
        /// <param name="HSMInfo">HSMInfo structure from SignPDF.h - can have null value if same certificate will be used as for signing over ac. PdfSetupHSMConnection.</param>
        /// <param name="Certificate">Returned certificate data.</param>
        /// <returns>0 if function succeeds, otherwise one of ERR_* error code.</returns>
        public int GetSigningCertificate(string CertificateID, HSM_INFO HSMInfo, out X509Certificate2 Certificate)
        {
            Certificate = null;

            // A null HSMInfo keeps the HSM settings that were set earlier, for example by
            // SetupHSMConnection, which are process-wide.
            if (HSMInfo != null)
            {
                Log(LogLevels.Info, "SetHSMURL: {0}", HSMInfo.URL);
                c_PdfProcess(IntPtr.Zero, "SetHSMURL", HSMInfo.URL, "", out IntPtr Result);

                Log(LogLevels.Info, "SetHSMAuthCert: {0}", HSMInfo.AuthCertPath);
                c_PdfProcess(IntPtr.Zero, "SetHSMAuthCert", HSMInfo.AuthCertPath, HSMInfo.AuthCertPass, out Result);

                Log(LogLevels.Info, "SetHSMUser: {0}", HSMInfo.User);
                c_PdfProcess(IntPtr.Zero, "SetHSMUser", HSMInfo.User, HSMInfo.Pass, out Result);

                Log(LogLevels.Info, "SetHSMProxyURL: {0}", HSMInfo.ProxyURL);
                c_PdfProcess(IntPtr.Zero, "SetHSMProxyURL", HSMInfo.ProxyURL, "", out Result);

                Log(LogLevels.Info, "SetHSMProxyUser: {0}", HSMInfo.ProxyUser);
                c_PdfProcess(IntPtr.Zero, "SetHSMProxyUser", HSMInfo.ProxyUser, HSMInfo.ProxyPass, out Result);
            }

            Log(LogLevels.Info, "GetSigningCertificate: CertificateID = '{0}'", CertificateID);
            IntPtr CertData;
            uint CertLen;
            IntPtr ErrBuff;
            _LastError = c_PdfGetSigningCertificate(CertificateID, out CertData, out CertLen, out ErrBuff);

            if (_LastError == ERR_OK)
            {
                byte[] rawData = new byte[CertLen];
                Marshal.Copy(CertData, rawData, 0, (int)CertLen);
                c_PdfFree(CertData);
                // The bytes are expected to be DER or another format X509Certificate2 accepts.
                // Otherwise the constructor throws after _LastError has already been set to
                // ERR_OK.
                Certificate = new X509Certificate2(rawData);
            }
            else
            {
                _LastErrorMessage = Utf8ToUnicode(ErrBuff);
                c_PdfFree(ErrBuff);
            }

            return _LastError;
        }

        /// <summary>
        /// Execute a command of the native library on the opened PDF document.
        /// </summary>
        /// <param name="Command">Operation mode - e.g. SetHSMURL.</param>
        /// <param name="Param1">First command parameter (e.g. URL of HSM service).</param>
        /// <param name="Param2">Optional extra parameter.</param>
        /// <param name="Result">Operation result value.</param>
        /// <returns>True if method ended succesfully.</returns>
        public bool Process(string Command,
                            string Param1,
                            string Param2,
                            out string Result)
        {
            IntPtr IntPtrResult = IntPtr.Zero;
            bool bRet = c_PdfProcess(hPDF, Command, Param1, Param2, out IntPtrResult);
            // Result is converted and released even when the call fails. Utf8ToUnicode gives ""
            // for a null pointer.
            Result = Utf8ToUnicode(IntPtrResult);

            c_PdfFree(IntPtrResult);
            FillLastError();

            return bRet;
        }


        /// <summary>
        /// Create visual signature from provided DER encoded X509 certificate and parameters (not requiring loaed PDF document).
        /// </summary>
        /// <param name="X509Certificate">DER encoded X509 certificate.</param>
        /// <param name="Params">Visual signature parameters - same as PDF_SIGN_SHOW_IMAGE/PDF_SIGN_SHOW_TEXT/PDF_SIGN_IMAGE_SIGNER flags implicitly.</param>
        /// <param name="SignatureImage">Result signature/PNG or null.</param>
        /// <returns></returns>
        public int RenderSignature(byte[] X509Certificate, string Params, out byte[] SignatureImage)
        {
            SignatureImage = null;

            int certLen = X509Certificate != null ? X509Certificate.Length : 0;
            // A null certificate is passed as a zero pointer with length 0, so the image can be
            // rendered without a signer.
            IntPtr IntPtrCertData = X509Certificate != null ? Marshal.AllocCoTaskMem(certLen) : IntPtr.Zero;
            if (X509Certificate != null)
                Marshal.Copy(X509Certificate, 0, IntPtrCertData, certLen);

            Log(LogLevels.Trace, "Calling PdfRenderSignature('{0}', '{1}')...", X509Certificate != null ? Convert.ToBase64String(X509Certificate) : "null", Params);

            IntPtr SigImgData;
            uint SigImgLen;
            IntPtr ErrBuff;
            _LastError = c_PdfRenderSignature(IntPtrCertData, certLen, Params, out SigImgData, out SigImgLen, out ErrBuff);

            // The certificate copy is freed right after the native call, so the native side must
            // not keep the pointer.
            if (IntPtrCertData != IntPtr.Zero)
                Marshal.FreeCoTaskMem(IntPtrCertData);

            Log(LogLevels.Trace, "PdfRenderSignature returned {0} (SigImgLen = {1})", _LastError, SigImgLen);

            if (_LastError == ERR_OK)
            {
                // The image buffer returned on success is copied here, and SignatureImage is set
                // only on that path.
                SignatureImage = new byte[SigImgLen];
                Marshal.Copy(SigImgData, SignatureImage, 0, (int)SigImgLen);
            }
            else
            {
                _LastErrorMessage = Utf8ToUnicode(ErrBuff);
                c_PdfFree(ErrBuff);
            }

            return _LastError;
        }

        /// <summary>
        /// Prepare PDF for digital signature.
        /// </summary>
        /// <param name="SigInfo">Info with desired signature appearance.</param>
        /// <param name="TSRequest">TimeStamp request body.</param>
        /// <returns>0 if PDF document has been prepared succesfully, otherwise one of ERR_* error code.</returns>
        public int PrepareSignature(PDF_SIGNATURE_INFO SigInfo, out byte[] TSRequest)
        {
            Log(LogLevels.Info, "PrepareSignature - START");

            // Init structures
            SigInfo.dwStructSize = (uint)Marshal.SizeOf<PDF_SIGNATURE_INFO>(SigInfo);
            Log(LogLevels.Info, "SigInfo.dwStructSize set to {0}", SigInfo.dwStructSize);

            if (SigInfo.dwReservedSpace == 0)
                SigInfo.dwReservedSpace = (uint)((SigInfo.dwFlags & PDF_SIGN_ADD_TIMESTAMP) != 0 ? PDFSignReservedSpace * 2 : PDFSignReservedSpace);

            SigInfo.dwFlags |= PDF_SIGN_NO_TSA_CONNECT;  // used then SigInfo.dwHashForSigningLen is set - we must process TSA manually

            // Prepare signature
            TSRequest = null;
            IntPtr IntPtrTSRequest = IntPtr.Zero;
            uint TSRequestLen = 0;
            Log("Calling c_PdfPrepareSignature...");
            int nRet = c_PdfPrepareSignature(hPDF, SigInfo, out IntPtrTSRequest, out TSRequestLen);
            Log("c_PdfPrepareSignature returned {0}", nRet);
            FillLastError();

            // A request buffer can come back even on failure, so it is copied and released
            // whenever it is present, whatever nRet is. TSRequest stays null when none is
            // returned.
            if (IntPtrTSRequest != IntPtr.Zero && TSRequestLen != 0)
            {
                Log("Marshalling retuned TSRequest...");
                TSRequest = new byte[TSRequestLen];
                Marshal.Copy(IntPtrTSRequest, TSRequest, 0, (int)TSRequestLen);
                c_PdfFree(IntPtrTSRequest);
            }

            Log(LogLevels.Info, "PrepareSignature - END ({0})", nRet);

            return nRet;
        }

        /// <summary>
        /// This is the second step of external signing: it inserts a PKCS#1 signature made
        /// elsewhere, together with the DER signing certificate. Both arrays must be non-null
        /// because their lengths are read directly.
        /// </summary>
        public int BuildSignature(PDF_SIGNATURE_INFO SigInfo, string HashAlgorithm, byte[] PKCS1Signature, byte[] SigningCertData, out byte[] TSRequest)
        {
            Log(LogLevels.Info, "BuildSignature - START");

            // Prepare signature
            TSRequest = null;
            IntPtr IntPtrTSRequest = IntPtr.Zero;
            uint TSRequestLen = 0;

            // Init structures
            SigInfo.dwStructSize = (uint)Marshal.SizeOf<PDF_SIGNATURE_INFO>(SigInfo);
            Log(LogLevels.Info, "SigInfo.dwStructSize set to {0}", SigInfo.dwStructSize);

            // This uses the same default reservation and TSA bypass as PrepareSignature. Both
            // steps must agree, or the space prepared in the document will not match.
            if (SigInfo.dwReservedSpace == 0)
                SigInfo.dwReservedSpace = (uint)((SigInfo.dwFlags & PDF_SIGN_ADD_TIMESTAMP) != 0 ? PDFSignReservedSpace * 2 : PDFSignReservedSpace);

            SigInfo.dwFlags |= PDF_SIGN_NO_TSA_CONNECT;  // used then SigInfo.dwHashForSigningLen is set - we must process TSA manually

            Log("Calling c_PdfBuildSignature...");
            int nRet = c_PdfBuildSignature(hPDF, SigInfo, HashAlgorithm, PKCS1Signature, (uint)PKCS1Signature.Length, SigningCertData, (uint)SigningCertData.Length, out IntPtrTSRequest, out TSRequestLen);
            
            Log("c_PdfBuildSignature returned {0}", nRet);
            FillLastError();

            if (IntPtrTSRequest != IntPtr.Zero && TSRequestLen != 0)
            {
                Log("Marshalling retuned TSRequest...");
                TSRequest = new byte[TSRequestLen];
                Marshal.Copy(IntPtrTSRequest, TSRequest, 0, (int)TSRequestLen);
                c_PdfFree(IntPtrTSRequest);
            }

            Log(LogLevels.Info, "BuildSignature - END ({0})", nRet);

            return nRet;
        }

        /// <summary>
        /// Finalize PDF document signature initiated in PdfPrepareSignature.
        /// </summary>
        /// <param name="TSResponse"></param>
        /// <returns></returns>
        public int FinalizeSignature(byte[] TSResponse)
        {
            int nRet = ERR_OK;

            Log("Calling c_PdfFinalizeSignature...");

            // A null response means no time-stamp. After the earlier steps, this call completes
            // the signature on the open document.
            bool bResult = c_PdfFinalizeSignature(hPDF, TSResponse, (uint)(TSResponse != null ? TSResponse.Length : 0));

            Log("c_PdfFinalizeSignature returned {0}", bResult);

            if (bResult == false)
            {
                FillLastError();
                nRet = _LastError;
            }


            return nRet;
        }

        /// <summary>
        /// This overwrites both error fields with the native state of the current handle. Callers
        /// that set their own error code must do so after calling this.
        /// </summary>
        private void FillLastError()
        {
            Log(LogLevels.Info, "FillLastError - START");

            IntPtr buffer = IntPtr.Zero;
            Log("Calling c_PdfGetLastError...");
            // The handle may be zero, for example after a failed open. The native side then
            // reports the global last error.
            _LastError = c_PdfGetLastError(hPDF, out buffer); 
            _LastErrorMessage = Utf8ToUnicode(buffer);

            Log("_LastError = {0}, _LastErrorMessage = '{1}'", _LastError, _LastErrorMessage);

            Log(LogLevels.Trace, "Calling c_PdfFree...");
            c_PdfFree(buffer);

            Log(LogLevels.Info, "FillLastError - END");
        }

        public int LastError
        {
            get { return _LastError; }
        }
        public string LastErrorMessage
        {
            get { return _LastErrorMessage; }
        }

        #region Signature parameters parsing
        // Hexa and/or decimal number parser
        int GetNumParam(string Value)
        {
            // "0x" or "0X" prefixes are read as hex, so "0x101" and "257" both give 257. Any other
            // text goes to Convert.ToInt32, which throws on bad input; ParseSignatureConfig
            // catches that.
            if (Value.ToLower().StartsWith("0x"))
                return Convert.ToInt32(Value.Substring(2), 16);

            return Convert.ToInt32(Value);
        }

        /// <summary>
        /// Sets as many SigInfo properties as possible based on the Params parameter.
        /// </summary>
        /// <param name="Params">Contains parameters for the corresponding PDF_SIGNATURE_INFO structure members with the following mapping:
        /// 
        /// Attribute(s)            CONFIGURATION TOKEN(S)      FLAG (ONLY ONE)
        ///      
        /// dwFlags                 flags                       -
        /// wszReason               reason                      -
        /// wszColaction            location                    -
        /// wszContact              contact                     -
        /// nPage                   page
        /// PosX                    posx
        /// PosY                    posy
        /// SizeX                   sizex
        /// SizeY                   sizey
        /// wszText                 text
        /// wszTextHeader           textheader
        /// wszImagePath            image
        /// wszCertificateID        certid
        /// wszPKeyPassword         certpass
        /// wszForceTime            forcetime
        /// wszSigFieldName         sigfieldname
        /// 
        /// Flags - PDF_SIGN_SHOW_IMAGE, PDF_SIGN_SHOW_TEXT, PDF_SIGN_ADD_TIMESTAMP, PDF_SIGN_DYNAMIC_IMAGE,
        /// PDF_SIGN_DYNAMIC_TEXT_IMAGE, PDF_SIGN_USE_PORTAL, PDF_SIGN_TRANSPARENT, PDF_SIGN_DOCTIMESTAMP,
        /// PDF_SIGN_NO_TSA_CONNECT, PDF_SIGN_DONT_SIGN, PDF_SIGN_ON_SERVER, PDF_SIGN_BES,
        /// PDF_SIGN_ENABLE_EXPIRED, PDF_SIGN_DEBUG, PDF_SIGN_EMPTY, PDF_SIGN_EXISTING, PDF_TSA_FORCE_SHA1
        /// PDF_SIGN_TEXT_USE_NEW_FONT, PDF_SIGN_HEADER_WITH_TEXT, PDF_SIGN_IMAGE_SIGNER, PDF_SIGN_DISABLE_BES
        /// Pairs valid separator: ";" and "," - but if contains space " " whole configuration string expected in ""
        /// Sample configurations strings are as follows:
        ///
        ///  name="Right place" value="image=c:\\images\\visual_stamp_512px.png;text=Verified;posx=130;posy=20;sizex=200;sizey=100;flags=257;"
        ///  name="Right place" value="image=c:\\images\\visual_stamp_512px.png;text=Verified;posx=130;posy=20;sizex=200;sizey=100"
        ///  name="Right place" value="flags=258"
        ///  name="Right place" value="page=2;posx=1;posy=31;sizex=200;sizey=100;flags=2"
        ///  name="Right placeText" value="flags=280;page=2"
        ///  name="Right placeText" value="page=2;posx=1;posy=31;sizex=200;sizey=100;flags=282"
        /// </param>
        /// <param name="SigInfo">New (empty) instance of PDF_SIGNATURE_INFO structure.</param>
        /// <returns>True if succeeded.</returns>
        public bool ParseSignatureConfig(string Params, out PDF_SIGNATURE_INFO SigInfo)
        {
            SigInfo = new PDF_SIGNATURE_INFO();
            // Parsing always starts from a new structure, so fields not named in Params keep their
            // defaults.
            SigInfo.dwStructSize = (uint)Marshal.SizeOf<PDF_SIGNATURE_INFO>(SigInfo);

            // Both ';' and ',' end a pair, so any value that contains either character must be
            // wrapped in double quotes.
            var prms = ParseParams(Params, new char[] { ';', ',' }, '=', true);

            // NameValueCollection joins repeated keys with commas, so "flags" given twice becomes
            // "1,2" and fails GetNumParam. Keys are compared without regard to case.
            foreach (string key in prms.Keys)
            {
                try
                {
                    switch (key.ToLower())
                    {
                        case "flags":
                            // The flags are combined with OR into the current value, not assigned.
                            SigInfo.dwFlags |= (uint)GetNumParam(prms[key]);
                            break;
                        case "reason":
                            SigInfo.wszReason = prms[key];
                            break;
                        case "location":
                            SigInfo.wszLocation = prms[key];
                            break;
                        case "contact":
                            SigInfo.wszContact = prms[key];
                            break;
                        case "page":
                            SigInfo.nPage = GetNumParam(prms[key]);
                            break;
                        case "posx":
                            SigInfo.PosX = GetNumParam(prms[key]);
                            break;
                        case "posy":
                            SigInfo.PosY = GetNumParam(prms[key]);
                            break;
                        case "sizex":
                            SigInfo.SizeX = GetNumParam(prms[key]);
                            break;
                        case "sizey":
                            SigInfo.SizeY = GetNumParam(prms[key]);
                            break;
                        case "text":
                            SigInfo.wszText = prms[key];
                            break;
                        case "textheader":
                            SigInfo.wszTextHeader = prms[key];
                            break;
                        case "image":
                            SigInfo.wszImagePath = prms[key];
                            break;
                        case "certid":
                            SigInfo.wszCertificateID = prms[key];
                            break;
                        case "certpass":
                            SigInfo.wszPKeyPassword = prms[key];
                            break;
                        case "forcetime":
                            SigInfo.wszForceTime = prms[key];
                            break;
                        case "sigfieldname":
                            SigInfo.wszSigFieldName = prms[key];
                            break;
                        default:
                            Log("Unsupported parameter '{0}'", key);
                            break;
                    }
                }
                catch (Exception ex) {
                    // The first value that fails to parse stops parsing and returns false. SigInfo
                    // is then only partly filled and is not given a default reserved space.
                    _LastErrorMessage = string.Format("Invalid '{0}' parameter value: {1}", key, ex.Message); ;
                    return false;
                }
            }

            // No config token sets dwReservedSpace, so this always applies the default: 24000
            // bytes when the timestamp flag is set, 12000 otherwise.
            if (SigInfo.dwReservedSpace == 0)
                SigInfo.dwReservedSpace = (uint)((SigInfo.dwFlags & PDF_SIGN_ADD_TIMESTAMP) != 0 ? PDFSignReservedSpace * 2 : PDFSignReservedSpace);


            // Setup the bit design
            if ((SigInfo.dwFlags & PDF_SIGN_BIT_DESIGN) != 0)
            {
                Log("Setting properties for Sofa 4.3 bit design...");
                // The bit design renders onto an internal background bitmap, so transparency is
                // forced on so that automatic image sizing works.
                SigInfo.dwFlags |= PDF_SIGN_TRANSPARENT;
                SigInfo.wszLogoFile = "InternalBitmap:BkgBits";

                if (!string.IsNullOrEmpty(SigInfo.wszTextHeader))
                {
                    SigInfo.dwFlags |= PDF_SIGN_LINE_ATTRIBUTES;
                    // The header becomes the first line, prefixed with the bold control character
                    // '*'. PDF_SIGN_LINE_ATTRIBUTES makes that character a style marker. The
                    // header is then cleared so it is not drawn twice. For example, header
                    // "Signed" and text "Name" give "*Signed\nName".
                    SigInfo.wszText = string.Format("*{0}\n{1}", SigInfo.wszTextHeader, SigInfo.wszText);
                    SigInfo.wszTextHeader = "";
                    Log("wszTextHeader embedded into wszText: '{0}'", SigInfo.wszText);
                }

                // This runs last, so the layout settings see the final flags and text. Its result
                // is ignored, and the method still returns true.
                c_PdfSetVisualSigParams(BitDesignSignatureConfig, SigInfo);
            }

            return true;
        }
        #endregion Signature parameters parsing

        #region Static helper functions
        /// <summary>
        /// Convert unmanaged UTF-8 string to string using .net encoding.
        /// </summary>
        /// <param name="utf8">Pointer to unmanged memory with string in UTF-8.</param>
        /// <returns></returns>
        public static string Utf8ToUnicode(IntPtr utf8)
        {
            if (utf8 == IntPtr.Zero)
                return string.Empty;

            // Find the Null terminator.
            int length = 0;
            // The string is scanned byte by byte for its NUL terminator, so the pointer must point
            // to a NUL-terminated buffer. The bytes are decoded as UTF-8, not as the ANSI code
            // page.
            while (Marshal.ReadByte(utf8, length) != 0)
                ++length;

            if (length == 0)
                return string.Empty;

            byte[] buffer = new byte[length];

            Marshal.Copy(utf8, buffer, 0, length);

            return Encoding.UTF8.GetString(buffer);
        }

        /// <summary>
        /// Method return lpath in short / MS DOS format.
        /// </summary>
        /// <param name="LongPath">Path in long format.</param>
        /// <returns></returns>
        string GetShortPath(string LongPath)
        {
            string shortPath = LongPath;
            try {
                StringBuilder shortPathBuilder = new StringBuilder(1024);
                // A result of 0 means the call failed, for example because the file does not exist
                // yet, as before a Save. The long path is then used. The 1024-character buffer
                // limits how long a short path can be.
                if (GetShortPathName(LongPath, shortPathBuilder, 1024) == 0)
                {
                    shortPath = LongPath;
                }
                else
                {
                    shortPath = shortPathBuilder.ToString();
                }
            }
            catch {
                // local variable only -> no problem if failed - return long path
            }
            
            return shortPath;
        }

        // Parser
        NameValueCollection ParseParams(string Params, char[] PairSeparator, char? ValueSeparator, bool EnableEmptyValue)
        {
            var parsedParams = new NameValueCollection();
            if (string.IsNullOrEmpty(Params))
                return parsedParams;

            bool isInQuotes = false;
            StringBuilder kvpBuffer = new StringBuilder();

            List<string> kvPairs = new List<string>();
            int STSP_config = 0;

            // parse paramsetring
            for (int i = 0; i < Params.Length; ++i)
            {
                char currentLetter = Params[i];

                // Once STSP_config is above 1, separators are no longer honoured. It starts at 0
                // and nothing here changes it, so this condition currently always holds.
                if (STSP_config <= 1 && // ignore parsing if STSP args found and only flags/image expected
                    !isInQuotes && Array.IndexOf(PairSeparator, currentLetter) >= 0) //if current letter is a pair separator and we're not currently within quotes
                {
                    kvPairs.Add(kvpBuffer.ToString()); //store the current string buffer in the pairs array
                    kvpBuffer.Length = 0;              //and reset the buffer
                }
                else //otherwise
                {
                    if (currentLetter == '"') //if we found quotes
                    {
                        // A quote preceded by '\' inside a quoted section does not end the
                        // section. The quote characters and backslashes are still kept in the
                        // buffer.
                        if (i == 0 || !isInQuotes || Params[i - 1] != '\\') //we flip the isInQuotes flag
                            isInQuotes = !isInQuotes; //unless we're inside quotes and escape char precedes the quote
                    }

                    kvpBuffer.Append(currentLetter); //and in either case, we store the current char in the buffer
                }
            }

            // A trailing separator leaves nothing here, but an empty pair between two separators
            // is still added, and it becomes an empty key with an empty value.
            if (kvpBuffer.Length > 0)
                kvPairs.Add(kvpBuffer.ToString()); //store any content remaining in the buffer as the last pair (in case there was no trailing separator)


            // parse KV pairs
            foreach (string kvp in kvPairs)
            {
                // The split is at the first '=' only, so values may contain '='. A pair with no
                // '=' gets an empty value.
                int separatorPos = ValueSeparator.HasValue ? kvp.IndexOf((char)ValueSeparator) : -1; //separator is optional

                string key = separatorPos >= 0 ? kvp.Substring(0, separatorPos) : kvp;
                string value = separatorPos >= 0 ? kvp.Substring(separatorPos + 1) : "";

                key = key.Trim();
                // Only the surrounding quotes are removed. Escaped quotes inside keep their
                // backslashes.
                parsedParams.Add(key, value.Trim().Trim('"'));
            }

            return parsedParams;
        }
        #endregion Static helper functions
    }
}
