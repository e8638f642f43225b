using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using QuameLor.Core.ASN1;
using QuameLor.Core.AsyncHelpers;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CLIProtocol;
using QuameLor.Core.FOP;
using QuameLor.Core.PDFTKnet;
using QuameLor.Core.Properties;
using QuameLor.Core.Tsl;
using QuameLor.Core.Tuples;
using QuameLor.Core.XML;
using QuameLor.Core.XPS;
using Dalvavia.Utils.NET;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Numerics;
using Newtonsoft.Json.Linq;

namespace QuameLor.Core {
    public partial class Util {
        public enum CompareVersionsResult {
            Error = -1,     // Failed to compare
            Equal,          // same versions
            FirstNewer,     // first version is newer compared to the second one (first is greater than second)
            SecondNewer,    // second version is newer compared to the first one (second is greater than first)        
        }


        [Flags()]
        public enum EInputStringEmptiness {
            Null = 1,
            NullOrEmpty = 2,
            NullOrWhiteSpace = 3
        }


        public enum OpenETokenResult {
            Failure = 0,
            NotInstalled = 1,
            NotStarted = 2,
            OpenRequested = 3
        }


        public enum SizeUnit {
            kB = 1,
            MB = 2,
            GB = 3,
            TB = 4
        }


        private delegate bool IsWow64ProcessDelegate([In] IntPtr handle, out bool isWow64Process);

        private delegate DialogResult ShowMessageDelegate(IWin32Window parent, string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon, bool forceShow);

        private delegate DialogResult ShowDetailedMessageDelegate(IWin32Window parent, string msg, string title, string details, DetailedMessage.DMButtons buttons, MessageBoxIcon icon, bool showDetails);

        private delegate string ShowPasswordDlgDelegate(Control uiContext, PasswordDlg.PasswordDlgMode mode, string arg);

        private delegate Pair ShowSealDlgDelegate(IWin32Window parent, SealDlg.Options options, string title);


        public static byte[] DownloadFromUrl(string url, int timeoutMillis) {
            byte[] bytes = null;
            Logger.Log($"DownloadFromUrl: Initiating download from URL '{StringValueOrNullStr(url)}' with timeout {timeoutMillis} milliseconds", Logger.Verbosity.DEFAULT);
            var request = CreateHttpWebRequest(url, "GET");
            if (timeoutMillis > 0) {
                Logger.Log($"DownloadFromUrl: Setting timeout to {timeoutMillis} milliseconds", Logger.Verbosity.DEFAULT);
                request.Timeout = timeoutMillis;
            }
            Logger.Log($"DownloadFromUrl: GetResponse() began for '{url}'", Logger.Verbosity.DEFAULT);
            using (var response = (HttpWebResponse)request.GetResponse()) {
                using (var ms = new MemoryStream()) {
                    response.GetResponseStream().CopyTo(ms);
                    bytes = ms.ToArray();
                    Logger.Log($"DownloadFromUrl: Downloaded data count is: {((bytes != null) ? bytes.Length : 0)}", Logger.Verbosity.DEFAULT);
                    var logCount = Math.Min(20, bytes.Length);
                    Logger.Log($"DownloadFromUrl: first {logCount} downloaded data bytes: {BitConverter.ToString(bytes, 0, logCount)}", Logger.Verbosity.DEFAULT);
                }
            }
            return bytes;
        }


        public static System.IO.Stream GetUrlStream(string url) {
            var request = CreateHttpWebRequest(url, "GET");
            WebResponse response = request?.GetResponse();
            var httpWebResponse = response as HttpWebResponse;
            return httpWebResponse?.GetResponseStream();
        }


        public static async Task<System.IO.Stream> GetUrlStreamAsync(string url) {
            var request = CreateHttpWebRequest(url, "GET");
            WebResponse response = await request?.GetResponseAsync();
            var httpWebResponse = response as HttpWebResponse;
            return httpWebResponse.GetResponseStream();
        }


        public static string[] PadToLines(string what, int blockLen) {
            var table = new List<string>();
            var start = 0;
            var len = what.Length;
            var stop = Math.Min(blockLen, len);
            while (start < len) {
                var line = what.Substring(start, stop - start);
                table.Add(line);
                start += line.Length;
                stop = Math.Min(stop + blockLen, len);
            }
            return table.ToArray();
        }


        public static Color ColorFromHex(string hex) {
            var hexColor = hex.ToLower();
            if (hexColor.StartsWith("#"))
                hexColor = hexColor.Substring(1);
            if (hexColor.Length != 6 && hexColor.Length != 8)
                throw new ArgumentException();
            short alpha, red, green, blue;
            var i = 0;
            alpha = (hexColor.Length == 8) ? short.Parse(hexColor.Substring(i, 2), NumberStyles.HexNumber) : (short)0xFF;
            i += (hexColor.Length == 8) ? 2 : 0;
            red = short.Parse(hexColor.Substring(i, 2), NumberStyles.HexNumber);
            green = short.Parse(hexColor.Substring(i + 2, 2), NumberStyles.HexNumber);
            blue = short.Parse(hexColor.Substring(i + 4, 2), NumberStyles.HexNumber);
            return Color.FromArgb(alpha, red, green, blue);
        }


        public static string ColorToHex(Color color) {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
        }


        public static string CreateGUIDString(bool hyphensAllowed) {
            var guid = Guid.NewGuid().ToString();
            if (!hyphensAllowed)
                guid = guid.Replace("-", string.Empty);
            return guid;
        }


        public static void CopyFile(string src, string dst, bool overwrite) {
            Logger.Log($"CopyFile(src='{StringValueOrNullStr(src)}', dst='{StringValueOrNullStr(dst)}', overwrite='{overwrite}')", Logger.Verbosity.DEFAULT);
            File.Copy(src, dst, overwrite);
        }


        public static bool IsReservedDNCharacter(char c) {
            switch (c) {
                case ',':
                case '+':
                case '"':
                case '\\':
                case '<':
                case '>':
                case ';':
                case '=':
                case '#':
                    return true;
                default:
                    break;
            }
            return false;
        }


        public static List<string> SplitDNString(string dn) {
            var retVal = new List<string>();
            if (!string.IsNullOrEmpty(dn)) {
                var sb = new StringBuilder();
                string temp = null;
                bool quoted = false;
                for (int c = 0; c < dn.Length; c++) {
                    try {
                        // special cases
                        if (dn[c] == '\\') {
                            if (c + 1 < dn.Length) {
                                if (IsReservedDNCharacter(dn[c + 1])) {
                                    sb.Append(dn[c + 1]);
                                    c++; // skip escaped char
                                    continue;
                                } else if (c + 2 < dn.Length) {
                                    var bytes = HexToBytes($"{dn[c + 1]}{dn[c + 2]}");
                                    if (bytes != null && bytes.Length > 0) {
                                        sb.Append((char)bytes[0]);
                                        c += 2; // skip escaped char
                                        continue;
                                    }
                                }
                            }
                            continue;
                        }
                        if (dn[c] == ',' && !quoted) {
                            temp = sb.ToString();
                            if (!string.IsNullOrWhiteSpace(temp))
                                retVal.Add(temp.Trim());
                            sb.Clear();
                            continue;
                        }
                        if (dn[c] == '"') {
                            quoted = !quoted;
                            continue;
                        }
                        sb.Append(dn[c]);
                    } catch (Exception ex) {
                        Logger.Log($"SplitDNString(): error occured:\r\n{ex}", Logger.Verbosity.DEFAULT);
                    }
                }
                temp = sb.ToString();
                if (!string.IsNullOrWhiteSpace(temp))
                    retVal.Add(temp.Trim());
                sb.Clear();
            }
            return retVal;
        }


        /// <summary>
        /// spliting for DN string AND parsing attributes
        /// </summary>
        public static Dictionary<string, string> ParseDNStringAttributes(string dn, bool allowMultipleValuesConcatenation, string multipleValuesDelimiter = ",") {
            var retVal = new Dictionary<string, string>();
            foreach (var name in SplitDNString(dn)) {
                var iEqual = name.IndexOf('=');
                if (iEqual > 0 && iEqual < name.Length) {
                    try {
                        var key = name.Substring(0, iEqual);
                        var value = name.Substring(iEqual + 1);
                        if (allowMultipleValuesConcatenation) {
                            if (retVal.TryGetValue(key, out var previousValue)) // CN=names;CN=title
                                value = $"{previousValue}{multipleValuesDelimiter} {value}";
                        }
                        retVal[key] = value;
                    } catch (Exception ex) {
                        Logger.Log("ParseDNStringAttributes(): exception occured: " + ex, Logger.Verbosity.DEFAULT);
                    }
                }
            }
            return retVal;
        }


        public static string GetDNStringAttribute(string dn, string attr) {
            var aliased = ASN1.OID.OIDsToAliases(dn);
            var dict = ParseDNStringAttributes(aliased, true);
            return dict.TryGetValue(attr, out var value) ? value : null;
        }


        /// <summary>
        /// Converts a nullable string value to an object of type T (i.e. Generic Parse Method)
        /// </summary>
        /// <param name="type">generic type</param>
        /// <param name="str">Input String</param>
        /// <returns>The generic type value</returns>
        public static object ValueTypeFromString(Type type, string str) {
            if (type != null && str != null) {
                if (type.IsEnum) {
                    try {
                        return Enum.Parse(type, str);
                    } catch (Exception) {
                    }
                }
                if (type == typeof(int)) {
                    if (int.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(long)) {
                    if (long.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(float)) {
                    if (float.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(double)) {
                    if (double.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(DateTime)) {
                    if (DateTime.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(Boolean)) {
                    if (bool.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(Char)) {
                    if (char.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(Int16)) {
                    if (short.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(UInt16)) {
                    if (ushort.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(UInt32)) {
                    if (uint.TryParse(str, out var x))
                        return x;
                } else if (type == typeof(UInt64)) {
                    if (ulong.TryParse(str, out var x))
                        return x;
                }
            }
            Logger.Log("Util.ValueTypeFromString(): TryParse failed for input string '" + StringValueOrNullStr(str) + "' for type '" + (type?.Name), Logger.Verbosity.DEFAULT);
            return null;
        }


        public static string ProtectPdfAttachmentName(string attachmentName) {
            var retVal = string.Empty;
            if (attachmentName != null)
                retVal = attachmentName.Replace("_", "-").Replace(".", "-");
            if (!retVal.EqualsIgnoreCase(attachmentName))
                Logger.Log("ProtectPdfAttachmentName(): '" + StringValueOrNullStr(attachmentName) + "' set to '" + retVal + "' to avoid parser error in acroread'!", Logger.Verbosity.DEFAULT);
            return retVal;
        }


        public delegate bool ShowMessageHandler(StatusMessageData data);


        /// <summary>
        /// Display certificate details - inter-thread safe
        /// </summary>
        /// <param name="parent">the window handle belongs to</param>
        /// <param name="cert">SecureBlackbox certificate</param>
        public static void DisplaySystemCertInfo(IWin32Window parent, SBX509.TElX509Certificate cert) {
            try {
                DisplaySystemCertInfo(parent, cert?.ToX509Certificate2(true));
            } catch (Exception ex) {
                DialogResult dr = ShowMessage(parent, string.Format(Resources.Error_CertificateProcessing_Detail, ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Display certificate details - inter-thread safe
        /// </summary>
        /// <param name="parent">the window handle belongs to</param>
        /// <param name="cert">System.Security.Cryptography.X509Certificates.X509Certificate2</param>
        public static void DisplaySystemCertInfo(IWin32Window parent, X509Certificate2 cert) {
            if (cert == null) {
                ShowMessage(parent, Resources.Error_CertDlg_EmptyTag, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try {
                var result = RunSystemCertInfo(cert, parent.Handle, Resources.CertDlg_Details_Title);
                if (result != 0) {
                    var dr = ShowMessage(parent, string.Format(Resources.Error_CertDlg_Details, result), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } catch (Exception ex) {
                DialogResult dr = ShowMessage(parent, string.Format(Resources.Error_CertificateProcessing_Detail, ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// log why certificate has not been used in pdf signature
        /// </summary>
        /// <param name="cert">certificate being excluded</param>
        /// <param name="reason">the reason</param>
        public static void LogCertificateExclusionReason(SBX509.TElX509Certificate cert, string reason) {
            if (!Common.LogCertificateExclusionReason) return;
            if (cert == null)
                Logger.Log("LogCertificateExclusionReason(): cert = NULL", Logger.Verbosity.DEFAULT);
            else
                Logger.Log($"LogCertificateExclusionReason(): '{cert.SubjectName.CommonName}' - {reason}\r\n", Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// get full path based on relative one
        /// </summary>
        /// <param name="relativePath">relative path to an arbitrary file or folder</param>
        /// <param name="rethrow">allow or deny to throw any exception</param>
        /// <returns>absolute path to provided file or folder</returns>
        public static string GetAbsolutePathFor(string relativePath, bool rethrow) {
            try {
                var ass = typeof(Util).Assembly;
                if (relativePath == null)
                    return null;
                if (Path.IsPathRooted(relativePath)) {
                    var root = Path.GetPathRoot(relativePath);
                    if (!root.Equals(Path.DirectorySeparatorChar.ToString()))
                        return relativePath;
                }
                var currentAssemblyFileName = ExtractPath(Assembly.GetExecutingAssembly().Location);
                var di = new DirectoryInfo(currentAssemblyFileName);
                var temp = relativePath;
                while (temp.StartsWith(@"..\"))
                {
                    di = di.Parent;
                    temp = temp.Substring(3);
                }
                if (temp.StartsWith(@".\"))
                    temp = temp.Substring(2);
                return Path.Combine(di.FullName, temp);
            } catch (Exception ex) {
                if (rethrow)
                    throw;
                return relativePath;
            }
        }

        public static int CountLines(string text) {
            var retVal = 0;
            if (!string.IsNullOrEmpty(text)) {
                retVal = 1; // at least one means if text is not empty
                foreach (var c in text) {
                    if (c.Equals('\n')) retVal++; // and one for each new line
                }
            }
            return retVal;
        }


        public static void DEBUG_ThrowException() {
            Logger.Log("Util.DEBUG_ThrowException() - Exception intentionally thrown.", Logger.Verbosity.DEFAULT);
            throw new Exception("Manual Exception Triggered by Util.DEBUG_ThrowException()");
        }

        public static string HidePasswordInRelease(string password) {
#if DEBUG
            return password;
#else
            return HidePassword(password);
#endif
        }
    }
}
