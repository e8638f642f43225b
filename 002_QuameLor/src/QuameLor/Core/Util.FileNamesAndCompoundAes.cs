// Members of Util that callers use and that neither copy of Util (002 nor 005) has, written from
// what the callers, names and comments tell.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using SBX509;

namespace QuameLor.Core
{

    public partial class Util
    {
        #region Initialization

        private static readonly object mInitLock = new object();
        private static bool mInitialized;
        private static bool mSBBInitialized;

        /// <summary>
        /// Name the application passed to Initialize (used for its home folder and logs).
        /// </summary>
        public static string ApplicationName { get; private set; }

        /// <summary>
        /// Marks the library as initialized for the calling application. Returns false when it was
        /// already initialized; the first name is kept then.
        /// </summary>
        public static bool Initialize(string appName)
        {
            lock (mInitLock)
            {
                if (mInitialized)
                {
                    return false;
                }
                ApplicationName = appName;
                mInitialized = true;
                return true;
            }
        }

        /// <summary>
        /// Throws when Initialize has not been called yet: the library's classes need the
        /// application set up first.
        /// </summary>
        public static void CheckInitialized()
        {
            if (!mInitialized)
            {
                throw new InvalidOperationException("QuameLor.Core.Util.Initialize must be called first.");
            }
        }

        /// <summary>
        /// Loads the SecureBlackbox units the library works with. Returns whether they are usable.
        /// Repeated calls only report the first result.
        /// </summary>
        public static bool InitSBB()
        {
            lock (mInitLock)
            {
                if (mSBBInitialized)
                {
                    return true;
                }
                try
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TElX509Certificate).TypeHandle);
                    mSBBInitialized = true;
                }
                catch (Exception ex)
                {
                    Logger.Log("InitSBB: " + ex, Logger.Verbosity.DEFAULT);
                }
                return mSBBInitialized;
            }
        }

        private static eCallingApp mCallingApp = eCallingApp.Signer;

        /// <summary>
        /// The application on whose behalf the library currently works (its registry keys, pipes).
        /// </summary>
        public static eCallingApp GetCallingApp()
        {
            return mCallingApp;
        }

        public static void SetCallingApp(eCallingApp app)
        {
            mCallingApp = app;
        }

        /// <summary>
        /// Long and short names of the calling application: they name its folders under a parent
        /// folder (ResolveWorkingFolder).
        /// </summary>
        public static string CallingAppNameLong => GetCallingApp() == eCallingApp.eToken ? Constants.APP_NAME_ETOKEN : Constants.APP_NAME_SIGNER_LONG;

        public static string CallingAppNameShort => GetCallingApp() == eCallingApp.eToken ? Constants.APP_NAME_ETOKEN : Constants.APP_NAME_SIGNER_SHORT;

        /// <summary>
        /// Address of the version file of the calling application (first line the latest version,
        /// then the change notes) on its product site.
        /// </summary>
        public static string VersionDownloadURL()
        {
            string site = GetCallingApp() == eCallingApp.eToken ? Constants.URL.ETOKEN : Constants.URL.SIGNER;
            return site.TrimEnd('/') + "/version.txt";
        }

        /// <summary>
        /// The empty string, for fields that start empty.
        /// </summary>
        public const string mEmpty = "";

        /// <summary>
        /// Tag (Logging.Logger.tag) of the log lines about key expiration and the encrypted pipe
        /// messages that carry it.
        /// </summary>
        public const string KEY_EXPIRATION_LOG_TAG = "KEYEXP";

        /// <summary>
        /// Moves the file with no move option set (see Move(string, string, MoveOptions)).
        /// </summary>
        public static bool Move(string srcFile, string destFile)
        {
            return Move(srcFile, destFile, 0);
        }

        #endregion

        #region Paths and names

        /// <summary>
        /// The extension of a file path or URL, with its leading dot (".pdf"); empty when there is
        /// none. toLower returns it in lower case.
        /// </summary>
        public static string ExtractExtension(string path, bool toLower = false)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            string name = ExtractFileName(path, true);
            string ext;
            try
            {
                ext = Path.GetExtension(name) ?? string.Empty;
            }
            catch (ArgumentException)
            {
                int dot = name.LastIndexOf('.');
                ext = dot >= 0 ? name.Substring(dot) : string.Empty;
            }
            return toLower ? ext.ToLowerInvariant() : ext;
        }

        public static string ExtractFileName(string path)
        {
            return ExtractFileName(path, true);
        }

        /// <summary>
        /// The folder part of a file path, without the file name; empty for a bare file name.
        /// </summary>
        public static string ExtractPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            try
            {
                return Path.GetDirectoryName(path) ?? string.Empty;
            }
            catch (ArgumentException)
            {
                int sep = path.LastIndexOfAny(new[] { '\\', '/' });
                return sep > 0 ? path.Substring(0, sep) : string.Empty;
            }
        }

        /// <summary>
        /// Whether a file can be created in the folder.
        /// </summary>
        public static bool IsDirectoryWriteable(string path)
        {
            try
            {
                string probe = Path.Combine(path, Path.GetRandomFileName());
                using (new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log($"IsDirectoryWriteable('{StringValueOrNullStr(path)}'): {ex.Message}", Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// The home folder found by GetHomeFolder, kept for later calls in this process.
        /// </summary>
        private static string cachedHomeFolder;

        /// <summary>
        /// Inserts a suffix before the extension: "a.pdf" + "_signed" gives "a_signed.pdf".
        /// keepPath false returns the file name only.
        /// </summary>
        public static string AddSuffix(string path, string suffix, bool keepPath = true)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string ext = ExtractExtension(path);
            string name = ExtractFileName(path, false) + StringOrEmpty(suffix) + ext;
            string folder = ExtractPath(path);
            return keepPath && !string.IsNullOrEmpty(folder) ? Path.Combine(folder, name) : name;
        }

        /// <summary>
        /// The name of the current process's executable without extension, for finding its other
        /// instances.
        /// </summary>
        public static string GetProcessName()
        {
            return Process.GetCurrentProcess().ProcessName;
        }

        /// <summary>
        /// Reads a registry value; null when it is missing or cannot be read.
        /// </summary>
        public static object Registry_GetValue_Safe(string keyName, string valueName)
        {
            return Registry_GetValue_Safe(keyName, valueName, null, false);
        }

        #endregion

        #region Pipes

        /// <summary>
        /// Handshake pipe of the login agent, for the current user.
        /// </summary>
        public static string GetHandshakePipeName()
        {
            return BuildPipeIDForCurrentUser(Constants.LoginAgentHandshakePipeName);
        }

        /// <summary>
        /// The login agent's pipe that a client first connects to: its handshake pipe.
        /// </summary>
        public static string GetLoginAgentPipeName()
        {
            return GetHandshakePipeName();
        }

        /// <summary>
        /// Communication pipe of eToken, for the current user.
        /// </summary>
        public static string GetEtokenPipeName()
        {
            return BuildPipeIDForCurrentUser(Constants.ETokenPipeId);
        }

        /// <summary>
        /// Handshake pipe of eToken, for the current user.
        /// </summary>
        public static string GetHandshakePipeSuffix()
        {
            return BuildPipeIDForCurrentUser(Constants.ETokenHandshakePipeId);
        }

        #endregion

        #region Encryption

        /// <summary>
        /// Salt used when a caller passes none.
        /// </summary>
        public static readonly string DefaultSalt = typeof(Util).Assembly.GetName().Name;

        /// <summary>
        /// Key data used when a caller passes none.
        /// </summary>
        public static readonly byte[] DefaultKeyData = System.Text.Encoding.UTF8.GetBytes(DefaultSalt);

        /// <summary>
        /// A key version chosen at random from 2 (the lowest with a key) to maxVersion.
        /// </summary>
        public static int GetRandomCipherVersion(int maxVersion)
        {
            if (maxVersion <= 2)
            {
                return 2;
            }
            byte[] buf = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buf);
            }
            return 2 + (int)(BitConverter.ToUInt32(buf, 0) % (uint)(maxVersion - 1));
        }

        /// <summary>
        /// AES-encrypts data with the key of keyVersion. The version is the first byte of the
        /// cipher text, so DecryptAESCompoundStringWithVersionDetection finds the key again.
        /// </summary>
        public static string EncryptAESToCompoundString(byte[] data, int keyVersion, out RetCodes errorCode)
        {
            byte[] key = GetKeyForVersion(keyVersion);
            if (key == null)
            {
                errorCode = RetCodes.EncryptionError;
                return null;
            }
            byte[] enc = EncryptAES(data, key, out byte[] iv, out errorCode);
            if (errorCode != RetCodes.OK || enc == null)
            {
                return null;
            }
            byte[] withVersion = new byte[enc.Length + 1];
            withVersion[0] = (byte)keyVersion;
            Array.Copy(enc, 0, withVersion, 1, enc.Length);
            return new CompoundString(withVersion, iv).ToString();
        }

        /// <summary>
        /// AES-encrypts data with the given key data into a compound string ("cipher|iv",
        /// Base64), the form DecryptAESCompoundString reads back with the same key data.
        /// </summary>
        public static string EncryptAESToCompoundString(byte[] data, byte[] keyData, out RetCodes errorCode)
        {
            byte[] enc = EncryptAES(data, keyData, out byte[] iv, out errorCode);
            return errorCode == RetCodes.OK && enc != null ? new CompoundString(enc, iv).ToString() : null;
        }

        /// <summary>
        /// Decrypts what EncryptAESToCompoundString(byte[], int, ...) made: the key version is
        /// the first byte of the cipher text. canReencrypt: the caller can have the data
        /// encrypted and sent again, so a failure is thrown to it; otherwise a failure is only
        /// reported in errorCode (null returned).
        /// </summary>
        public static byte[] DecryptAESCompoundStringWithVersionDetection(string base64CompoundData, bool canReencrypt, out RetCodes errorCode)
        {
            try
            {
                string[] parts = base64CompoundData?.Split('|');
                if (parts == null || parts.Length < 2)
                {
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                byte[] withVersion = Convert.FromBase64String(parts[0]);
                if (withVersion.Length < 2)
                {
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                byte[] key = GetKeyForVersion(withVersion[0]);
                if (key == null)
                {
                    errorCode = RetCodes.DecryptionError;
                    return null;
                }
                byte[] enc = new byte[withVersion.Length - 1];
                Array.Copy(withVersion, 1, enc, 0, enc.Length);
                string rest = new CompoundString(enc, Convert.FromBase64String(parts[1])).ToString();
                return DecryptAES(rest, key, canReencrypt, out errorCode);
            }
            catch (Exception ex)
            {
                Logger.Log("DecryptAESCompoundStringWithVersionDetection: " + ex, Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (canReencrypt)
                {
                    throw;
                }
                return null;
            }
        }

        /// <summary>
        /// Decrypts an AES compound string ("cipher|iv", Base64) with the given key data.
        /// </summary>
        public static byte[] DecryptAESCompoundString(string base64CompoundData, byte[] keyData, bool bRethrowException, out RetCodes errorCode)
        {
            return DecryptAES(base64CompoundData, keyData, bRethrowException, out errorCode);
        }

        /// <summary>
        /// Decrypts a task id sent in a custom URL: an AES compound string in UTF-8 bytes, made
        /// with the default key.
        /// </summary>
        public static string DecryptTaskId(byte[] encryptedTaskId)
        {
            if (encryptedTaskId == null)
            {
                return null;
            }
            byte[] plain = DecryptAES(System.Text.Encoding.UTF8.GetString(encryptedTaskId), null, false, out RetCodes code);
            return code == RetCodes.OK && plain != null ? System.Text.Encoding.UTF8.GetString(plain) : null;
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Reads the whole stream as UTF-8 text.
        /// </summary>
        public static string StreamToString(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static bool StringNullOrEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// The string, or an empty string for null.
        /// </summary>
        public static string StringOrEmptyStr(string str)
        {
            return str ?? string.Empty;
        }

        /// <summary>
        /// Reads up to eight bytes as a big-endian number. The array is passed by reference only to
        /// avoid a copy; it is not changed.
        /// </summary>
        public static long BytesToLongBE(ref byte[] data)
        {
            long result = 0;
            if (data == null)
            {
                return result;
            }
            int start = Math.Max(0, data.Length - 8);
            for (int i = start; i < data.Length; i++)
            {
                result = (result << 8) | data[i];
            }
            return result;
        }

        /// <summary>
        /// A byte count converted to the given unit (1 kB = 1024 bytes).
        /// </summary>
        public static double GetSizeInUnits(long size, SizeUnit unit)
        {
            return size / Math.Pow(1024, (int)unit);
        }

        /// <summary>
        /// A byte count in the largest unit that keeps it at least 1, e.g. "1.5 MB".
        /// </summary>
        public static string GetBestSizeString(long size)
        {
            SizeUnit best = 0;
            foreach (SizeUnit unit in new[] { SizeUnit.kB, SizeUnit.MB, SizeUnit.GB, SizeUnit.TB })
            {
                if (GetSizeInUnits(Math.Abs(size), unit) >= 1)
                {
                    best = unit;
                }
            }
            return best == 0 ? size + " B" : GetSizeInUnits(size, best).ToString("0.##") + " " + best;
        }

        /// <summary>
        /// Casts the response of a web request to its HTTP form; null for other responses.
        /// </summary>
        public static HttpWebResponse GetHttpWebResponse(WebResponse response)
        {
            return response as HttpWebResponse;
        }

        /// <summary>
        /// An empty node list, for code that iterates over the nodes of a missing element.
        /// </summary>
        public static readonly XmlNodeList EMPTY_XML_NODE_LIST = new XmlDocument().ChildNodes;

        /// <summary>
        /// A new certificate object holding the same certificate and its private key.
        /// </summary>
        public static TElX509Certificate GetCloneCert(TElX509Certificate cert)
        {
            if (cert == null)
            {
                return null;
            }
            var clone = new TElX509Certificate();
            cert.Clone(clone, true);
            return clone;
        }

        /// <summary>
        /// Replaces the date and time templates of a visual signature text with the current
        /// values: {date}, {time} and {datetime}, and {date:FORMAT} with a .NET format.
        /// </summary>
        public static string ProcessVisualizationDateTimeTemplates(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            DateTime now = DateTime.Now;
            return System.Text.RegularExpressions.Regex.Replace(text, @"\{(date|time|datetime)(?::([^}]*))?\}", m =>
            {
                string format = m.Groups[2].Success ? m.Groups[2].Value : null;
                switch (m.Groups[1].Value.ToLowerInvariant())
                {
                    case "date": return now.ToString(format ?? "d");
                    case "time": return now.ToString(format ?? "T");
                    default: return now.ToString(format ?? "G");
                }
            }, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        public static string ProcessVisualisationDateTimeTemplates(string text)
        {
            return ProcessVisualizationDateTimeTemplates(text);
        }

        #endregion

        #region Dialog helpers

        /// <summary>
        /// Shows or hides the wait cursor of the application while a long task runs.
        /// </summary>
        public static void ShowLoadingIcon(bool show)
        {
            Application.UseWaitCursor = show;
            Cursor.Current = show ? Cursors.WaitCursor : Cursors.Default;
        }

        /// <summary>
        /// Asks for a password in a PasswordDlg on the UI thread of uiContext; null when cancelled.
        /// </summary>
        public static string InvokeAskForPassword(Control uiContext, PasswordDlg.PasswordDlgMode mode, params string[] args)
        {
            Func<string> ask = () =>
            {
                using (var dlg = new PasswordDlg(mode, args))
                {
                    return dlg.ShowDialog(uiContext) == DialogResult.OK ? dlg.Password : null;
                }
            };
            return uiContext != null && uiContext.InvokeRequired ? (string)uiContext.Invoke(ask) : ask();
        }

        /// <summary>
        /// Shows the seal PIN dialog on the owner's UI thread; returns its result and the PIN.
        /// </summary>
        public static Tuples.Pair<DialogResult, string> InvokeSealDlg(IWin32Window owner, SealDlg.Options options, string title)
        {
            Func<Tuples.Pair<DialogResult, string>> show = () =>
            {
                using (var dlg = new SealDlg(options, title))
                {
                    DialogResult dr = dlg.ShowDialog(owner);
                    return new Tuples.Pair<DialogResult, string>(dr, dr == DialogResult.OK ? dlg.PIN : null);
                }
            };
            var form = owner as Control;
            return form != null && form.InvokeRequired ? (Tuples.Pair<DialogResult, string>)form.Invoke(show) : show();
        }

        #endregion
    }
}
