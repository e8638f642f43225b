// Stand-in for the native SignPDF.dll that Dalvavia.SignPDF P/Invokes. Under Mono the library
// libSignPDF.so (stubs/native/SignPDF.c) exports the functions the callers reach and forwards each call
// here, through the table of function pointers Table() hands out. The arguments arrive as the
// callers' marshalling lays them out (ANSI strings as UTF-8, Unicode strings as UTF-16,
// PDF_SIGNATURE_INFO as its native structure); results handed back are allocated with malloc
// (Marshal.AllocHGlobal) and released by the caller through PdfFree.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SignPDFStandIn
{
    public static class Exports
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void PathFn(IntPtr path);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void VoidFn();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int OpenFn(IntPtr path, IntPtr pdf, IntPtr password);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int OpenMemFn(IntPtr data, uint length, IntPtr pdf, IntPtr password);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int PrepareFn(IntPtr pdf, IntPtr sigInfo, IntPtr request, IntPtr requestLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int BuildFn(IntPtr pdf, IntPtr sigInfo, IntPtr algorithm, IntPtr signature, uint signatureLen, IntPtr x509, uint x509Len, IntPtr request, IntPtr requestLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int FinalizeFn(IntPtr pdf, IntPtr timeStamp, uint timeStampLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int ProcessFn(IntPtr pdf, IntPtr command, IntPtr param1, IntPtr param2, IntPtr result);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int LastErrorFn(IntPtr pdf, IntPtr error);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int SaveFn(IntPtr pdf, IntPtr path);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int SaveMemFn(IntPtr pdf, IntPtr data, IntPtr length);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void CloseFn(IntPtr pdf);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int PropFn(IntPtr name, IntPtr value);

        private static Delegate[] _delegates;
        private static IntPtr _table;

        private static readonly object Lock = new object();
        private static readonly Dictionary<long, PdfSession> Sessions = new Dictionary<long, PdfSession>();
        private static long _nextHandle;
        private static int _lastError;
        private static string _lastErrorMessage = "";

        /// <summary>Settings the callers pass without a document (PdfProcess with a zero handle, PdfSetGlobalProp).</summary>
        private static readonly Dictionary<string, string> Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static string _logPath;

        /// <summary>
        /// The function pointers of the exports, in the order SignPDF.c expects them; the delegates are
        /// kept alive for the life of the process.
        /// </summary>
        public static IntPtr Table()
        {
            lock (Lock)
            {
                if (_table != IntPtr.Zero) return _table;
                _delegates = new Delegate[]
                {
                    new PathFn(PdfSetDebugLog), new VoidFn(PdfLogOpenSSLVersion), new OpenFn(PdfOpen), new OpenMemFn(PdfOpenMem),
                    new PrepareFn(PdfPrepareSignature), new BuildFn(PdfBuildSignature), new FinalizeFn(PdfFinalizeSignature),
                    new ProcessFn(PdfProcess), new LastErrorFn(PdfGetLastError), new SaveFn(PdfSave), new SaveMemFn(PdfSaveMem),
                    new CloseFn(PdfClose), new PropFn(PdfSetGlobalProp),
                };
                _table = Marshal.AllocHGlobal(IntPtr.Size * _delegates.Length);
                for (int i = 0; i < _delegates.Length; i++)
                    Marshal.WriteIntPtr(_table, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(_delegates[i]));
                return _table;
            }
        }

        #region Exports

        private static void PdfSetDebugLog(IntPtr path)
        {
            // The callers name their own log file; the library's lines go beside it with the suffix
            // the callers announce (".signpdf").
            string file = Utf8(path);
            _logPath = string.IsNullOrEmpty(file) ? null : file + ".signpdf";
            Log("PdfSetDebugLog: logging started");
        }

        private static void PdfLogOpenSSLVersion()
        {
            // The cryptography of this stand-in is BouncyCastle's.
            Log("Cryptography: " + typeof(Org.BouncyCastle.Security.DigestUtilities).Assembly.GetName());
        }

        private static int PdfOpen(IntPtr path, IntPtr pdf, IntPtr password)
        {
            string file = Utf8(path);
            return Open(pdf, () => File.ReadAllBytes(file), Utf16(password), file);
        }

        private static int PdfOpenMem(IntPtr data, uint length, IntPtr pdf, IntPtr password)
        {
            return Open(pdf, () =>
            {
                if (data == IntPtr.Zero || length == 0) throw new StandInException(PdfSession.ERR_ZERO_LENGTH, "No PDF data");
                var bytes = new byte[length];
                Marshal.Copy(data, bytes, 0, (int)length);
                return bytes;
            }, Utf16(password), "memory");
        }

        private static int Open(IntPtr pdf, Func<byte[]> read, string password, string source)
        {
            Marshal.WriteIntPtr(pdf, IntPtr.Zero);
            try
            {
                var session = PdfSession.Open(read(), password);
                lock (Lock)
                {
                    long handle = ++_nextHandle;
                    Sessions[handle] = session;
                    Marshal.WriteIntPtr(pdf, new IntPtr(handle));
                }
                SetGlobalError(0, "");
                Log("PdfOpen(" + source + "): OK");
                return 1;
            }
            catch (Exception e)
            {
                SetGlobalError(e is StandInException s ? s.Code : e is IOException ? PdfSession.ERR_LOAD : PdfSession.ERR_FAILED, e.Message);
                Log("PdfOpen(" + source + "): " + e.Message);
                return 0;
            }
        }

        private static int PdfPrepareSignature(IntPtr pdf, IntPtr sigInfo, IntPtr request, IntPtr requestLen)
        {
            return Run(pdf, "PdfPrepareSignature", s => Hand(s.Prepare(new SignatureInfo(sigInfo)), request, requestLen));
        }

        private static int PdfBuildSignature(IntPtr pdf, IntPtr sigInfo, IntPtr algorithm, IntPtr signature, uint signatureLen, IntPtr x509, uint x509Len, IntPtr request, IntPtr requestLen)
        {
            return Run(pdf, "PdfBuildSignature", s => Hand(s.Build(new SignatureInfo(sigInfo), Utf8(algorithm), Bytes(signature, signatureLen), Bytes(x509, x509Len)), request, requestLen));
        }

        private static int PdfFinalizeSignature(IntPtr pdf, IntPtr timeStamp, uint timeStampLen)
        {
            return Run(pdf, "PdfFinalizeSignature", s => s.Finalize(Bytes(timeStamp, timeStampLen))) == PdfSession.ERR_OK ? 1 : 0;
        }

        private static int PdfProcess(IntPtr pdf, IntPtr command, IntPtr param1, IntPtr param2, IntPtr result)
        {
            string name = Utf16(command), p1 = Utf16(param1), p2 = Utf16(param2);
            if (pdf == IntPtr.Zero)
            {
                // Global commands (SetDebugLogID, SetNSSConfigDir, SetHSMURL, ...) are settings; the
                // second parameter, when given, is kept under the command's name with "2" added.
                lock (Lock)
                {
                    Settings[name ?? ""] = p1 ?? "";
                    Settings[(name ?? "") + "2"] = p2 ?? "";
                }
                Log("PdfProcess(" + name + ")");
                return 1;
            }
            return Run(pdf, "PdfProcess(" + name + ")", s =>
            {
                string output = s.Process(name, p1, p2);
                Marshal.WriteIntPtr(result, AllocUtf8(output));
                return PdfSession.ERR_OK;
            }) == PdfSession.ERR_OK ? 1 : 0;
        }

        private static int PdfGetLastError(IntPtr pdf, IntPtr error)
        {
            int code;
            string message;
            lock (Lock)
            {
                if (pdf != IntPtr.Zero && Sessions.TryGetValue(pdf.ToInt64(), out PdfSession s))
                {
                    code = s.LastError;
                    message = s.LastErrorMessage;
                }
                else
                {
                    code = _lastError;
                    message = _lastErrorMessage;
                }
            }
            Marshal.WriteIntPtr(error, AllocUtf8(message ?? ""));
            return code;
        }

        private static int PdfSave(IntPtr pdf, IntPtr path)
        {
            string file = Utf8(path);
            return Run(pdf, "PdfSave", s =>
            {
                try
                {
                    File.WriteAllBytes(file, s.Save());
                }
                catch (IOException e)
                {
                    throw new StandInException(PdfSession.ERR_SAVING_FAILED, e.Message);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new StandInException(PdfSession.ERR_SAVING_FAILED, e.Message);
                }
                return PdfSession.ERR_OK;
            }) == PdfSession.ERR_OK ? 1 : 0;
        }

        /// <summary>Without a buffer, gives the size and returns false; with one, fills it and returns true.</summary>
        private static int PdfSaveMem(IntPtr pdf, IntPtr data, IntPtr length)
        {
            bool copied = false;
            int code = Run(pdf, "PdfSaveMem", s =>
            {
                byte[] bytes = s.Save();
                Marshal.WriteInt32(length, bytes.Length);
                if (data != IntPtr.Zero)
                {
                    Marshal.Copy(bytes, 0, data, bytes.Length);
                    copied = true;
                }
                return PdfSession.ERR_OK;
            });
            return code == PdfSession.ERR_OK && copied ? 1 : 0;
        }

        private static void PdfClose(IntPtr pdf)
        {
            lock (Lock)
                Sessions.Remove(pdf.ToInt64());
        }

        private static int PdfSetGlobalProp(IntPtr name, IntPtr value)
        {
            string key = Utf8(name) ?? "";
            lock (Lock)
                Settings[key] = Utf8(value) ?? "";
            return 1;
        }

        #endregion

        /// <summary>Runs an operation on the document behind the handle; its result code becomes the document's last error.</summary>
        private static int Run(IntPtr pdf, string what, Func<PdfSession, int> operation)
        {
            PdfSession session;
            lock (Lock)
                Sessions.TryGetValue(pdf.ToInt64(), out session);
            if (session == null)
            {
                SetGlobalError(PdfSession.ERR_INVALID_PARAMETER, "No open PDF document");
                return PdfSession.ERR_INVALID_PARAMETER;
            }
            int code;
            string message = "";
            try
            {
                lock (session)
                    code = operation(session);
            }
            catch (StandInException e)
            {
                code = e.Code;
                message = e.Message;
            }
            catch (Exception e)
            {
                code = PdfSession.ERR_FAILED;
                message = e.Message;
                Log(what + ": " + e);
            }
            session.LastError = code;
            session.LastErrorMessage = message;
            Log(what + ": " + code + (message.Length > 0 ? " " + message : ""));
            return code;
        }

        /// <summary>Hands a byte result (a hash or a time-stamp request) to the caller; none gives a zero length.</summary>
        private static int Hand(byte[] result, IntPtr request, IntPtr requestLen)
        {
            if (result != null && result.Length > 0)
            {
                IntPtr buffer = Marshal.AllocHGlobal(result.Length);
                Marshal.Copy(result, 0, buffer, result.Length);
                Marshal.WriteIntPtr(request, buffer);
                Marshal.WriteInt32(requestLen, result.Length);
            }
            return PdfSession.ERR_OK;
        }

        private static void SetGlobalError(int code, string message)
        {
            lock (Lock)
            {
                _lastError = code;
                _lastErrorMessage = message ?? "";
            }
        }

        /// <summary>A global setting (e.g. ImageDir), or null.</summary>
        internal static string Setting(string name)
        {
            lock (Lock)
                return Settings.TryGetValue(name, out string value) ? value : null;
        }

        internal static void Log(string message)
        {
            string path = _logPath;
            if (path == null) return;
            string id = Setting("SetDebugLogID");
            try
            {
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)
                    + (string.IsNullOrEmpty(id) ? "" : " [" + id + "]") + " " + message + Environment.NewLine);
            }
            catch (IOException)
            {
                // A log that cannot be written does not stop the work.
            }
        }

        internal static string Utf8(IntPtr text)
        {
            if (text == IntPtr.Zero) return null;
            int length = 0;
            while (Marshal.ReadByte(text, length) != 0) length++;
            var bytes = new byte[length];
            Marshal.Copy(text, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }

        internal static string Utf16(IntPtr text) => text == IntPtr.Zero ? null : Marshal.PtrToStringUni(text);

        private static byte[] Bytes(IntPtr data, uint length)
        {
            var bytes = new byte[data == IntPtr.Zero ? 0 : length];
            if (bytes.Length > 0) Marshal.Copy(data, bytes, 0, bytes.Length);
            return bytes;
        }

        private static IntPtr AllocUtf8(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            IntPtr buffer = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, buffer, bytes.Length);
            Marshal.WriteByte(buffer, bytes.Length, 0);
            return buffer;
        }
    }

    /// <summary>An error with the library's result code (ERR_*).</summary>
    internal sealed class StandInException : Exception
    {
        public StandInException(int code, string message) : base(message) { Code = code; }
        public int Code { get; }
    }

    /// <summary>
    /// The native layout of Dalvavia.PDF_SIGNATURE_INFO (strings as UTF-16 pointers, wszError inline,
    /// the three signature names as ANSI pointers), read from the caller's structure; the results of
    /// preparing (ByteRange, /Contents place) are written back into it.
    /// </summary>
    internal sealed class SignatureInfo
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct Native
        {
            public uint dwStructSize;
            public uint dwFlags;
            public IntPtr wszCertificateID, wszPKeyPassword, wszReason, wszLocation, wszContact, wszComment, wszImagePath;
            public int PosX, PosY, SizeX, SizeY;
            public IntPtr wszText;
            public IntPtr lpTSAInfo;
            public uint dwReservedSpace;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)] public string wszError;
            public uint dwMaxError;
            public IntPtr wszUserPassword;
            public int nPage;
            public IntPtr wszAppName, wszAppVer, wszLogoFile, wszValidSignature, wszCertParams;
            public uint dwContentsOfs, dwContentsLen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public uint[] ByteRange;
            public IntPtr szSignatureType, szSignatureFilter, szSignatureSubFilter;
            public IntPtr wszHashAlgorithm, lpSigner, lpSignatureHashForTSA;
            public uint dwSignatureHashLen;
            public IntPtr lpHashForSigning;
            public uint dwHashForSigningLen;
            public IntPtr wszSigFieldName, wszAddSigMeta, wszTextHeader, wszForceTime, wszAdditionalOptions, lpBufferList;
        }

        private readonly IntPtr _ptr;

        public SignatureInfo(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero) throw new StandInException(PdfSession.ERR_INVALID_PARAMETER, "No signature information");
            _ptr = ptr;
            var n = (Native)Marshal.PtrToStructure(ptr, typeof(Native));
            Flags = n.dwFlags;
            CertificateID = Exports.Utf16(n.wszCertificateID);
            Reason = Exports.Utf16(n.wszReason);
            Location = Exports.Utf16(n.wszLocation);
            Contact = Exports.Utf16(n.wszContact);
            ImagePath = Exports.Utf16(n.wszImagePath);
            PosX = n.PosX; PosY = n.PosY; SizeX = n.SizeX; SizeY = n.SizeY;
            Text = Exports.Utf16(n.wszText);
            ReservedSpace = n.dwReservedSpace;
            Page = n.nPage;
            AppName = Exports.Utf16(n.wszAppName);
            AppVersion = Exports.Utf16(n.wszAppVer);
            LogoFile = Exports.Utf16(n.wszLogoFile);
            SignatureFilter = Exports.Utf8(n.szSignatureFilter);
            SignatureSubFilter = Exports.Utf8(n.szSignatureSubFilter);
            HashAlgorithm = Exports.Utf16(n.wszHashAlgorithm);
            SigFieldName = Exports.Utf16(n.wszSigFieldName);
            TextHeader = Exports.Utf16(n.wszTextHeader);
            ForceTime = Exports.Utf16(n.wszForceTime);
            AdditionalOptions = Exports.Utf16(n.wszAdditionalOptions);
        }

        public uint Flags { get; }
        public string CertificateID { get; }
        public string Reason { get; }
        public string Location { get; }
        public string Contact { get; }
        public string ImagePath { get; }
        public int PosX { get; }
        public int PosY { get; }
        public int SizeX { get; }
        public int SizeY { get; }
        public string Text { get; }
        public uint ReservedSpace { get; }
        public int Page { get; }
        public string AppName { get; }
        public string AppVersion { get; }
        public string LogoFile { get; }
        public string SignatureFilter { get; }
        public string SignatureSubFilter { get; }
        public string HashAlgorithm { get; }
        public string SigFieldName { get; }
        public string TextHeader { get; }
        public string ForceTime { get; }
        public string AdditionalOptions { get; }

        public bool Has(uint flag) => (Flags & flag) != 0;

        /// <summary>Where the signature went: the /Contents hex string and the signed byte ranges.</summary>
        public void SetPlacement(int contentsOffset, int contentsLength, int[] byteRange)
        {
            Marshal.WriteInt32(_ptr, (int)Marshal.OffsetOf(typeof(Native), "dwContentsOfs"), contentsOffset);
            Marshal.WriteInt32(_ptr, (int)Marshal.OffsetOf(typeof(Native), "dwContentsLen"), contentsLength);
            int at = (int)Marshal.OffsetOf(typeof(Native), "ByteRange");
            for (int i = 0; i < 4; i++) Marshal.WriteInt32(_ptr, at + 4 * i, byteRange[i]);
        }
    }
}
