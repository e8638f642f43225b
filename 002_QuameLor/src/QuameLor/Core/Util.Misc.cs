/*
 * Static helpers of the partial Util class: string-to-value parsing, certificate dialogs and
 * logging, path and file checks, format checks, version strings, Base64 and JSON byte round trips,
 * and message-box prompts. Most helpers are independent and keep no state of their own; they share
 * only Logger output, the Common.LogCertificateExclusionReason switch and the resource strings
 * used in messages. Some delegate to others: the TElX509Certificate overload of
 * DisplaySystemCertInfo converts and hands over to the X509Certificate2 overload,
 * CheckZFOFileIsCompressedForm opens a read-only stream for CheckZFOStreamIsCompressedForm, and
 * CreateSignPDFAttachmentString cleans the name through ProtectPdfAttachmentName.
 * SerializeToJsonBytes and DeserializeJsonFromBytes are meant to be used as a pair.
 */
using Newtonsoft.Json;
using SBUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuameLor.Core;
using System.Management;
using QuameLor.Core.Logging;
using System.Drawing;
using System.Diagnostics;
using SBX509;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;
using Microsoft.Identity.Client;
using System.Runtime.InteropServices;
using System.Web;
using QuameLor.Core.ClassExtensions;
using System.Security.Principal;
using System.Threading;

namespace QuameLor.Core
{
    public partial class Util
    {
        #region Arithmetic Conversions

        /// <summary>
        /// Returns a boxed value of the requested type, or null when the type is not supported,
        /// either argument is null, or parsing fails. Each failure path falls through to the single
        /// log call at the end. For example, (typeof(Int32), "abc") logs and returns null, and
        /// typeof(Decimal) always returns null because no branch handles it.
        /// </summary>
        public static Object ValueTypeFromString(Type type, string str)
        {
            if (type != null && str != null)
            {
                // Enum.Parse is case-sensitive here and also accepts numeric text and
                // comma-separated flag names; its exception is swallowed so that the null path
                // below is reached.
                if (type.IsEnum)
                {
                    try { return Enum.Parse(type, str); } catch (Exception) { }
                }

                if (type.Equals(typeof(Int32)))
                {
                    if (Int32.TryParse(str, out Int32 value)) return value;
                }

                if (type.Equals(typeof(Int64)))
                {
                    if (Int64.TryParse(str, out Int64 value)) return value;
                }

                // The float, double and DateTime TryParse overloads use the current culture, so
                // "1,5" or a date order can parse differently on different machines.
                if (type.Equals(typeof(Single)))
                {
                    if (Single.TryParse(str, out Single value)) return value;
                }

                if (type.Equals(typeof(Double)))
                {
                    if (Double.TryParse(str, out Double value)) return value;
                }

                if (type.Equals(typeof(DateTime)))
                {
                    if (DateTime.TryParse(str, out DateTime value)) return value;
                }

                if (type.Equals(typeof(Boolean)))
                {
                    if (Boolean.TryParse(str, out Boolean value)) return value;
                }

                if (type.Equals(typeof(Char)))
                {
                    if (Char.TryParse(str, out char value)) return value;
                }

                if (type.Equals(typeof(Int16)))
                {
                    if (Int16.TryParse(str, out Int16 value)) return value;
                }

                if (type.Equals(typeof(UInt16)))
                {
                    if (UInt16.TryParse(str, out UInt16 value)) return value;
                }

                if (type.Equals(typeof(UInt32)))
                {
                    if (UInt32.TryParse(str, out UInt32 value)) return value;
                }

                if (type.Equals(typeof(UInt64)))
                {
                    if (UInt64.TryParse(str, out UInt64 value)) return value;
                }
            }

            // When type is null the null-conditional leaves the target name empty in the message.
            Logger.Log("Error converting string to type: " + StringValueOrNullStr(str) + " to " + type?.Name, Logger.Verbosity.DEFAULT);
            return null;
        }
        #endregion Arithmetic Conversions

        public static void DisplaySystemCertInfo(IWin32Window parent, TElX509Certificate cert)
        {
            try
            {
                // A null cert becomes a null X509Certificate2, which the other overload reports as
                // "not specified"; exceptions from the conversion are shown to the user instead of
                // being thrown.
                DisplaySystemCertInfo(parent, cert?.ToX509Certificate2(true));
            }
            catch (Exception exception)
            {
                ShowMessage(parent, string.Format(Properties.Resources.Error_CertificateProcessing_Detail, exception.Message), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public static void DisplaySystemCertInfo(IWin32Window parent, X509Certificate2 cert)
        {
            if (cert == null)
            {
                ShowMessage(parent, Properties.Resources.Error_SystemCertInfo_CertNotSpecified, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // A missing parent window is passed as IntPtr.Zero, so the dialog gets no owner
                // handle. Any nonzero return value from RunSystemCertInfo is treated as an error
                // code and shown to the user.
                int returnValue = RunSystemCertInfo(cert, parent?.Handle ?? IntPtr.Zero, Properties.Resources.CertDlg_Details_Title);
                if (returnValue != 0)
                {
                    DialogResult result = ShowMessage(parent, string.Format(Properties.Resources.Error_SystemCertInfo_ErrorCode, returnValue), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception exception)
            {
                ShowMessage(parent, string.Format(Properties.Resources.Error_CertificateProcessing_Detail, exception.Message), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public static void LogCertificateExclusionReason(TElX509Certificate cert, string reason)
        {
            // Nothing is logged unless the global Common switch is on, so this can be called
            // freely from certificate filters.
            if (!Common.LogCertificateExclusionReason)
            {
                return;
            }

            if (cert == null)
            {
                Logger.Log("Certificate not found: NULL", Logger.Verbosity.DEFAULT);
                return;
            }

            // BitConverter.ToString renders the serial as hyphen-separated hex, e.g. bytes {0x0A,
            // 0xFF} become "0A-FF".
            Logger.Log("Certificate Not Found: " +
                cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonName) +
                " SerialNumber: " + BitConverter.ToString(cert.SerialNumber) +
                " Reason: " + reason, Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// Resolves a relative path against the directory that ExtractPath returns for the
        /// executing assembly's location. On any exception it rethrows when rethrow is true and
        /// otherwise returns the input unchanged.
        /// </summary>
        public static string GetAbsolutePathFor(string relativePath, bool rethrow)
        {
            try
            {
                Assembly assembly = typeof(Util).Assembly;

                if (relativePath == null) return null;

                // A rooted path such as "C:\x" is returned as is; a path whose root is just the
                // separator ("\x") is not, and continues to the combining step.
                if (Path.IsPathRooted(relativePath))
                {
                    string root = Path.GetPathRoot(relativePath);
                    if (!root.Equals(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) return relativePath;
                }

                DirectoryInfo directory = new DirectoryInfo(ExtractPath(Assembly.GetExecutingAssembly().Location));

                string workPath = relativePath;
                // Each leading "..\" moves one directory up; with base C:\A\B, "..\x.txt" gives
                // C:\A\x.txt. Climbing past the drive root leaves directory null and throws, which
                // the catch handles according to rethrow.
                while (workPath.StartsWith("..\\"))
                {
                    directory = directory.Parent;
                    workPath = workPath.Substring(3);
                }
                if (workPath.StartsWith(".\\")) workPath = workPath.Substring(2);
                return Path.Combine(directory.FullName, workPath);
            }
            catch (Exception)
            {
                if (rethrow) throw;
                return relativePath;
            }
        }

        /// <summary>
        /// Counts '\n' characters plus one, so "a\nb" gives 2 and "a\n" also gives 2; null or empty
        /// text gives 0. A lone '\r' does not start a new line.
        /// </summary>
        public static int CountLines(string text)
        {
            int lineCount = 0;
            if (!string.IsNullOrEmpty(text))
            {
                lineCount = 1;
                foreach (char c in text)
                {
                    if (c.Equals('\n'))
                        lineCount++;
                }
            }

            return lineCount;
        }

        public static string HidePasswordInRelease(string password)
        {
            // Delegates unconditionally to HidePassword; there is no build-dependent branch here.
            return HidePassword(password);
        }

        public static T IfDebugElse<T>(T debugValue, T elseValue)
        {
            // debugValue is ignored and elseValue is always returned.
            return elseValue;
        }

        /// <summary>
        /// The search starts at the control's parent, so a Form passed in is not returned itself;
        /// the nearest ancestor Form is returned, or null.
        /// </summary>
        public static Form GetParentForm(Control control)
        {
            if (control != null)
            {
                Control parent = control.Parent;

                while (parent != null)
                {
                    if (parent is Form) return parent as Form;
                    parent = parent.Parent;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces colons and backslashes in the PDF attachment name by underscores.
        /// </summary>
        public static string ProtectPdfAttachmentName(string attachmentName)
        {
            // A null name yields an empty string rather than null; example: "a:b\c" becomes
            // "a_b_c".
            var updatedAttachmentName = string.Empty;
            if (attachmentName != null)
            {
                updatedAttachmentName = attachmentName.Replace(":", "_").Replace("\\", "_");
            }

            // Only logs when the text changed; a null input is reported with StringValueOrNullStr.
            if (!updatedAttachmentName.EqualsIgnoreCase(attachmentName))
            {
                Logger.Log("PDF attachment name changed from '" + StringValueOrNullStr(attachmentName) + "' to '" + updatedAttachmentName + "'", Logger.Verbosity.DEFAULT);
            }
            return updatedAttachmentName;
        }

        /// <summary>
        /// Checks if the stream <paramref name="stream"/> begins with signature PK\3\4
        /// </summary>
        public static bool CheckZFOStreamIsCompressedForm(Stream stream)
        {
            // The stream must be seekable because Position is set without a try. Afterwards it is
            // left after the bytes read, up to four, so callers that read it again must reset
            // Position. ReadByte returns -1 at the end, so streams shorter than four bytes give
            // false.
            stream.Position = 0;

            if (stream.ReadByte() == 'P')
            {
                if (stream.ReadByte() == 'K')
                {
                    if (stream.ReadByte() == 3)
                    {
                        if (stream.ReadByte() == 4) return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the file <paramref name="filePath"/> begins with signature PK\3\4
        /// </summary>
        public static bool CheckZFOFileIsCompressedForm(string filePath)
        {
            // FileShare.Read lets other readers keep the file open; opening errors such as a
            // missing file are not caught.
            using (FileStream file = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return CheckZFOStreamIsCompressedForm(file);
            }
        }

        /// <summary>
        /// Returns Yes when the image exists and loads, and No when the path is empty, the file is
        /// missing, or the user accepts the fallback offered for an unreadable image. It returns
        /// Cancel when the user declines that fallback. The finally block logs the final result
        /// after the indentation set at entry is undone.
        /// </summary>
        public static DialogResult CheckUserDefinedImage(Form parentForm, string imagePath, VisualSignatureImageOrigin imageOrigin)
        {
            Logger.Log(String.Format("Check image [{0}] from origin {1}.", StringValueOrNullStr(imagePath), imageOrigin), Logger.Verbosity.DEFAULT);
            Logger.Indent();
            DialogResult result = DialogResult.No;

            try
            {
                if (String.IsNullOrEmpty(imagePath))
                {
                    Logger.Log(String.Format("Image from origin {0} is not specified.", imageOrigin), Logger.Verbosity.DEFAULT);
                    result = DialogResult.No;
                    return result;
                }

                if (!File.Exists(imagePath))
                {
                    Logger.Log(String.Format("Image from origin {0} does not exist: {1}.", imageOrigin, StringValueOrNullStr(imagePath)), Logger.Verbosity.DEFAULT);
                    result = DialogResult.No;
                    return result;
                }

                try
                {
                    // Loading the image fully is the validity test; the using block releases the
                    // file lock that Image.FromFile holds.
                    using (var image = Image.FromFile(imagePath))
                    {
                        Logger.Log(String.Format("Image {0}: size = [{1}x{2}].", imageOrigin, image.Width, image.Height), Logger.Verbosity.DEFAULT);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(string.Format("...invalid image ({0}).", e), Logger.Verbosity.DEFAULT);

                    String message;
                    // Images from the signing profile fall back to the general setting, others to
                    // the default, which is why the warning text differs.
                    if (imageOrigin == VisualSignatureImageOrigin.SIGNING_PROFILE)
                    {
                        message = Properties.Resources.Warning_CUS_External_Visual_CheckImage_UseGeneral;
                    }
                    else
                    {
                        message = Properties.Resources.Warning_CUS_External_Visual_CheckImage_UseDefault;
                    }

                    var dialogResult = ShowMessage(parentForm, string.Format(message, e.Message), Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (dialogResult == DialogResult.Yes)
                    {
                        result = DialogResult.No;
                        return result;
                    }
                    else if (dialogResult == DialogResult.No)
                    {
                        result = DialogResult.Cancel;
                        return result;
                    }
                }

                result = DialogResult.Yes;
                return result;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(String.Format("...result = {0}.", result), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Builds "{type}{name}{" followed by the Base64 file content, with the final group left
        /// open. For example, type "pdf" and name "a:b" produce "{pdf}{a_b}{" plus the Base64 text.
        /// The whole file is read into memory.
        /// </summary>
        public static string CreateSignPDFAttachmentString(string attachmentFile, string attachmentType, string attachmentName)
        {
            var bytes = File.ReadAllBytes(attachmentFile);

            var base64AttachmentEncodedContent = Convert.ToBase64String(bytes, 0, bytes.Length);
            return "{" + attachmentType + "}{" + ProtectPdfAttachmentName(attachmentName) + "}{" + base64AttachmentEncodedContent;
        }

        public static bool CheckISO3661Alpha2Code(string code, bool europeanCommisionAlternativesAllowed = true)
        {
            // Anything that is not exactly two characters is rejected before RegionInfo is
            // consulted.
            if (code == null || code.Length != 2) return false;

            try
            {  
                // The RegionInfo constructor throws for unknown codes, so success alone means the
                // code is accepted.
                var region = new RegionInfo(code);
                return true;
            }
            catch (Exception e)
            {
                //there are some exceptions to the ISO rule
                if (europeanCommisionAlternativesAllowed)
                {
                    // "EL" and "UK" are accepted only when the alternatives flag is true, the
                    // default.
                    if (StringExtension.EqualsIgnoreCase("EL", code)) return true;
                    if (StringExtension.EqualsIgnoreCase("UK", code)) return true;
                }

                return false;
            }
        }

        public static int GetCurrentManagedThreadId()
        {
            Thread currentThread = Thread.CurrentThread;
            // Falls back to 1 if no current thread object is available.
            return currentThread?.ManagedThreadId ?? 1;
        }

        public static string VersionToString(Version version)
        {
            if (version == null) return null;
            return String.Format("{0}.{1}.{2}{3}.{4}",
                version.Major, version.Minor, version.Build, version.Revision < 1000 ? "-" : "", version.Revision);
        }

        /// <summary>
        /// Uses the same layout as VersionToString, but the last number and the "-" test come from
        /// ProductPrivatePart while the first three come from the file version parts.
        /// </summary>
        public static string FileVersionInfoToString(FileVersionInfo fileVersionInfo)
        {
            if (fileVersionInfo == null) return null;
            return String.Format("{0}.{1}.{2}{3}.{4}",
                fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart,
                fileVersionInfo.ProductPrivatePart < 1000 ? "-" : "", fileVersionInfo.ProductPrivatePart);
        }

        public static string BuildPipeIDForCurrentUser(string pipeName)
        {
            // Prefixes the pipe name with whatever GetUser returns for this process plus "_",
            // keeping per-user names apart; a null or empty result leaves the name unchanged.
            string userSID = Process.GetCurrentProcess().GetUser();
            if (!string.IsNullOrEmpty(userSID))
            {
                return userSID + "_" + pipeName;
            }
            return pipeName;
        }

        public static string Join(string str1, string str2, string delimiter = " ")
        {
            return Join(str1, str2, null, delimiter);
        }

        /// <summary>
        /// Null and empty parts are dropped before joining, so ("a", null, "b") gives "a b" and
        /// all-empty input gives "".
        /// </summary>
        public static string Join(string str1, string str2, string str3, string delimiter = " ")
        {
            string[] parts = { str1, str2, str3 };
            return string.Join(delimiter, parts.Where(s => !string.IsNullOrEmpty(s)));
        }

        public static bool CouldBeAFilePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return false;
            // Both checks only look at characters; nothing on disk is touched.
            if (path.IndexOfAny(Path.GetInvalidPathChars()) != -1) return false; //checks combined path string consisting of dir, backslash, filename
            if (ExtractFileName(path, true, "").IndexOfAny(Path.GetInvalidFileNameChars()) != -1) return false; //checks filename itself
            return true;
        }

        public static bool CheckPathsAreEqual(string absFolder1, string absFolder2)
        {
            if (absFolder1 == null || absFolder2 == null) return false;
            // Null on either side gives false. Otherwise each path goes through
            // EnsureTerminatingSlash and they are compared with EqualsIgnoreCase; no other
            // normalization, such as resolving "..", happens here.
            return EnsureTerminatingSlash(absFolder1).EqualsIgnoreCase(EnsureTerminatingSlash(absFolder2));
        }

        public static string TrimEndingNewline(string str)
        {
            if (str != null)
            {
                // Only one line break is removed: "a\n\n" becomes "a\n", and a trailing lone "\r"
                // is kept.
                if (str.EndsWith("\r\n")) return str.Substring(0, str.Length - 2);
                if (str.EndsWith("\n")) return str.Substring(0, str.Length - 1);
            }
            return str;
        }

        /// <summary>
        /// Rounds value up to the next multiple of step, capped at max, and logs the change. For
        /// example (7, 5, 20) gives 10 and (19, 5, 17) gives 17. Negative values give 0, exact
        /// multiples are returned unchanged even above max, and step must not be zero.
        /// </summary>
        public static int FixInterval(int value, int step, int max)
        {
            if (value < 0) return 0;
            else if (value % step != 0)
            {
                var correctValue = Math.Min(max, (((value / step) + 1) * step));
                Logger.Log(string.Format(@"UI validation rules checks: {0} => {1}", value, correctValue), Logger.Verbosity.DEFAULT);
                return correctValue;
            }
            return value;
        }

        internal static Stream GetEmbeddedResourceStream(string name)
        {
            // Resources are looked up under the "QuameLor.Core.Resources." prefix;
            // GetManifestResourceStream returns null for an unknown name, and the caller owns and
            // disposes the stream.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("QuameLor.Core.Resources." + name);
        }

        public static String GetUserSID()
        {
            // CheckInitialized runs first, so this must not be called before whatever
            // initialization it checks.
            CheckInitialized();
            return WindowsIdentity.GetCurrent()?.User?.Value;
        }

        public static String FileToBase64(String path)
        {
            return Convert.ToBase64String(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Invalid Base64 or a null input makes the decode throw, which is turned into false with a
        /// null result. Bytes that are not valid UTF-8 do not fail; they decode to replacement
        /// characters.
        /// </summary>
        public static bool TryDecodeFromBase64ToString(string base64, out string result)
        {
            try
            {
                result = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64));
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
        
        /// <summary>
        /// Reads the bytes from offset to the end of the array as a big-endian number, e.g. {0x01,
        /// 0x02} gives 1*256 + 2 = 258. More than four bytes throws ArgumentException. No bytes
        /// left, or an offset past the end, returns 0.
        /// </summary>
        public static int BytesToIntBE(byte[] bytes, int offset = 0)
        {
            int length = bytes.Length - offset;
            if (length == 0)
                return 0;

            if (length > 4)
                throw new ArgumentException("Only bytes length up to 4 are supported");

            int result = 0;
            for (int i = 0; i < length; ++i)
                result += bytes[offset + i] * (int)Math.Pow(256, length - i - 1);

            return result;
        }

        /// <summary>
        /// Sets URL parameter to the URL string
        /// </summary>
        public static string SetUrlParam(string url, string name, string value)
        {
            // UriBuilder throws UriFormatException for text it cannot parse as a URI.
            var builder = new UriBuilder(url);
            var query = HttpUtility.ParseQueryString(builder.Query);
            // The indexer replaces an existing value for the name or adds a new one; ToString
            // URL-encodes the rebuilt query.
            query[name] = value;
            builder.Query = query.ToString();
            return builder.ToString();
        }

        /// <summary>
        /// Both writers must be flushed before ToArray, or buffered characters never reach the
        /// MemoryStream. StreamWriter with System.Text.Encoding.UTF8 writes a byte-order mark, so the bytes
        /// start with EF BB BF. The StreamReader in DeserializeJsonFromBytes skips it.
        /// </summary>
        public static byte[] SerializeToJsonBytes(Object obj)
        {
            using (var ms = new MemoryStream())
            using (var streamWriter = new StreamWriter(ms, System.Text.Encoding.UTF8))
            using (var writer = new JsonTextWriter(streamWriter))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, obj);
                writer.Flush();
                streamWriter.Flush();
                return ms.ToArray();
            }
        }


        /// <summary>
        /// Uses a default JsonSerializer, so only types that round-trip with default Json.NET
        /// settings come back intact. The JSON literal null yields default(T), and a null data
        /// array throws from the MemoryStream constructor.
        /// </summary>
        public static T DeserializeJsonFromBytes<T>(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            using (var streamReader = new StreamReader(ms, System.Text.Encoding.UTF8))
            using (var reader = new JsonTextReader(streamReader))
            {
                JsonSerializer serializer = new JsonSerializer();
                return serializer.Deserialize<T>(reader);
            }
        }

        public static List<string> GetQuotedValues(List<string> values)
        {
            // Wraps each value in single quotes without changing its contents, e.g. abc becomes
            // 'abc'; a null list throws.
            return values.Select(value => "'" + value + "'").ToList();
        }

        public static void DisplayNotConnectedWarning(Form parent)
        {
            Logger.Log("Not Connected", Logger.Verbosity.DEFAULT);
            ShowMessage(parent, Properties.Resources.Warning_NotConnected, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static bool FileExistsSafe(string path)
        {
            // Null or empty paths give false without calling File.Exists, and any exception from
            // the check is turned into false.
            if (string.IsNullOrEmpty(path)) return false;

            try
            {
                return File.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts five hyphen-separated groups of 8, 4, 4, 4 and 12 letters or digits, anchored at
        /// both ends. A null input makes Match throw, and the catch turns that into false.
        /// </summary>
        public static bool CheckGUIDFormat(string str)
        {
            try
            {
                //E01671B0-0000-0000-0000-000053DC32F1
                Regex regex = new Regex(@"^[a-zA-Z\d]{8}-[a-zA-Z\d]{4}-[a-zA-Z\d]{4}-[a-zA-Z\d]{4}-[a-zA-Z\d]{12}$");
                return regex.Match(str).Success;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
