/*
 * Provides static helpers shared across the library: choosing and migrating a per-application
 * working folder, HttpWebRequest header setting and response reading, cookie and query-string
 * parsing, masking user names and passwords for logs, hex and Base64 conversions, Windows shell
 * and CryptUI interop for certificate dialogs, and small string, collection and file-extension
 * checks. Most helpers call CheckInitialized before doing any work. Errors are mostly logged and
 * turned into null, empty or false results rather than thrown. Logger.Indent and Unindent are
 * paired in finally blocks so the log indentation stays balanced on every exit path.
 */
using QuameLor.Core.ClassExtensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureBlackbox.Base;
using SecureBlackbox.X509;
using SecureBlackbox.XAdES;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mime;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// Returns the folder the calling application should work in, migrating any older folder
        /// into it. The base is taken from an environment variable chosen by calling app, checked
        /// first at Machine then at User scope, with whitespace-only values treated as unset;
        /// without it the base is parent\TMP\short app name. If an existing older folder is found,
        /// it is zipped into %TEMP% and moved to base\workingFolderName, and onTargetFileExists is
        /// passed through to that move. If anything throws inside the main try, the exception is
        /// logged and the initial result parent\workingFolderName is returned.
        /// </summary>
        public static string GetWorkingFolder(string parentFolder, string workingFolderName, Func<string, string, bool> onTargetFileExists = null)
        {
            Logger.Log("GetWorkingFolder : " + parentFolder + ", " + StringValueOrNullStr(workingFolderName), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            CheckInitialized();

            // A null working name is treated as empty so every Path.Combine below gets non-null
            // arguments.
            string safeWorkingFolderName = string.IsNullOrEmpty(workingFolderName) ? string.Empty : workingFolderName;

            // Candidate layout, e.g. parent C:\P, app short name S, working name W: TMPFolder is
            // C:\P\TMP\S\W. With an empty working name, VALNODEXFolder equals parentFolder itself.
            var VALNODEXFolder = Path.Combine(parentFolder, safeWorkingFolderName);
            var VALNODEXFolderLong = Path.Combine(parentFolder, CallingAppNameLong, safeWorkingFolderName);
            var VALNODEXFolderShort = Path.Combine(parentFolder, CallingAppNameShort, safeWorkingFolderName);
            var TMPFolderShort = Path.Combine(parentFolder, "TMP", CallingAppNameShort);
            var TMPFolder = Path.Combine(TMPFolderShort, safeWorkingFolderName);
            var rslt = VALNODEXFolder;


            // The token app and the dotnet app read different override variables.
            var envVarName = GetCallingApp() == eCallingApp.eToken ? VALNODEX_TOKEN_PATH_USE_MACHINE_PROFILE_ENVVAR_NAME : VALNODEX_DOTNET_PATH_USE_MACHINE_PROFILE_ENVVAR_NAME;

            //
            // Check for overriding assignments to the corresponding environment variables
            //
            string tmpFolder = null;

            string envVarVal = GetEnvironmentVariable_Safe(envVarName, EnvironmentVariableTarget.Machine);

            if (!string.IsNullOrWhiteSpace(envVarVal))
            {
                tmpFolder = envVarVal;
            }
            else
            {
                envVarVal = GetEnvironmentVariable_Safe(envVarName, EnvironmentVariableTarget.User);

                if (!string.IsNullOrWhiteSpace(envVarVal))
                {
                    tmpFolder = envVarVal;
                }
            }

            if (string.IsNullOrEmpty(tmpFolder))
            {
                tmpFolder = TMPFolderShort;
            }

            // This is the target folder the method returns on success and the destination for any
            // migrated folder.
            var TMPFolderOverride = Path.Combine(tmpFolder, safeWorkingFolderName);
            //

            try
            {
                try
                {
                    // Reading the ACL serves only as a probe: access denied means the folder
                    // exists but is not ours to manage, while any other failure, such as a missing
                    // folder, leads to creating it.
                    DirectorySecurity secTest = Directory.GetAccessControl(tmpFolder);
                }
                catch (UnauthorizedAccessException e)
                {
                    Logger.Log("UnauthorizedAccessException or " + tmpFolder + ": " + e.Message, Logger.Verbosity.DEFAULT);

                    // Returns the base folder without the working name appended; the finally block
                    // still unindents and logs this value.
                    rslt = tmpFolder;
                    return rslt;
                }
                catch (Exception)
                {
                    Logger.Log("Create directory " + tmpFolder, Logger.Verbosity.DEFAULT);
                    Directory.CreateDirectory(tmpFolder);
                }

                DirectoryInfo sourceDir = null;

                // Try defaultname when there is a request
                if (!string.IsNullOrEmpty(safeWorkingFolderName) && Directory.Exists(VALNODEXFolder))
                {
                    Logger.Log("VALNODEX directory detected. Use it : " + VALNODEXFolder, Logger.Verbosity.DEFAULT);
                    sourceDir = new DirectoryInfo(VALNODEXFolder);
                }
                else if (Directory.Exists(VALNODEXFolderLong))
                {
                    Logger.Log("VALNODEX directory detected. Use it : " + VALNODEXFolderLong, Logger.Verbosity.DEFAULT);
                    sourceDir = new DirectoryInfo(VALNODEXFolderLong);
                }
                else if (Directory.Exists(VALNODEXFolderShort))
                {
                    Logger.Log("VALNODEX directory detected. Use it : " + VALNODEXFolderShort, Logger.Verbosity.DEFAULT);
                    sourceDir = new DirectoryInfo(VALNODEXFolderShort);
                }
                else if (Directory.Exists(TMPFolder) && !TMPFolder.EqualsIgnoreCase(TMPFolderOverride))
                {
                    Logger.Log("TMP directory detected. Use it : " + TMPFolder, Logger.Verbosity.DEFAULT);
                    sourceDir = new DirectoryInfo(TMPFolder);
                }

                if (sourceDir != null)
                {
                    Logger.Log("Zip old work folder.", Logger.Verbosity.DEFAULT);

                    // The archive name is app short name, working name and current ticks, e.g.
                    // %TEMP%\S_W_638000000000000000.zip, so repeated migrations do not collide.
                    bool bZipped = sourceDir.ZipTo(System.Environment.ExpandEnvironmentVariables(@"%TEMP%\" + CallingAppNameShort + "_" + safeWorkingFolderName + "_" + DateTime.Now.Ticks + ".zip"), false);

                    Logger.Log("Move old work folder to application data folder.", Logger.Verbosity.DEFAULT);

                    // TMP or VALNODEX to new TMP location
                    bool bMoved = sourceDir.MoveTo( TMPFolderOverride, MoveOptions.None, onTargetFileExists: onTargetFileExists );
                }

                rslt = TMPFolderOverride;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("GetWorkingFolder=" + rslt, Logger.Verbosity.DEFAULT);
            }

            return rslt;
        }

        /// <summary>
        /// Sets one header on the request and returns true only if it was applied. Null request,
        /// empty key or empty value only log and return false. Content-Type, User-Agent and
        /// Connection are restricted headers that Headers.Add rejects, so they go through the
        /// matching properties instead. The key checks are case-sensitive, so for example
        /// "content-type" falls through to Headers.Add, whose exception is caught, logged and
        /// reported as false.
        /// </summary>
        public static bool SetRequestHeader(ref HttpWebRequest request, string key, string value)
        {
            CheckInitialized();

            if (request == null)
            {
                Logger.Log("Cannot set http request header reference is null.", Logger.Verbosity.DEFAULT);
            }
            else if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                Logger.Log("Key or Value is null or empty.", Logger.Verbosity.DEFAULT);
            }
            else
            {
                try
                {
                    // Authorization values are masked in the debug log so credentials are not
                    // written out.
                    Logger.DebugLog($"Set Header[{key}]:[{(key.Equals("Authorization", StringComparison.OrdinalIgnoreCase) ? HidePassword(value) : value)}]");

                    // Pre Default Header Handling
                    if (key.Equals("Content-Type"))
                    {
                        request.ContentType = value;
                    }
                    else if (key.Equals("User-Agent"))
                    {
                        request.UserAgent = value;
                    }
                    else if (key.Equals("Connection"))
                    {
                        // Set keepalive flag instead of Connection
                        if (value.Equals("keep-alive"))
                        {
                            request.KeepAlive = true;
                        }
                        else
                        {
                            request.Connection = value;
                        }
                    }
                    else
                    {
                        request.Headers.Add(key, value);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    Logger.Log($"Could not set HttpWebRequest Header[{key}], {e.Message}", Logger.Verbosity.DEFAULT);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the smaller of two ints, ignoring a negative one. For example (-1, 5) gives 5
        /// and (3, 7) gives 3. If both are negative, the larger is returned, e.g. (-3, -1) gives
        /// -1.
        /// </summary>
        public static int PositiveMin(int a, int b)
        {
            if (a < b)
            {
                return (a >= 0) ? a : b;
            }
            else
            {
                return (b >= 0) ? b : a;
            }
        }

        /// <summary>
        /// Returns true only when IEIsProtectedModeProcess succeeds with 0 (S_OK) and reports
        /// protected mode. A failing call or an exception both yield false.
        /// </summary>
        public static bool IE_IsInProtectedMode()
        {
            CheckInitialized();

            Logger.Indent(1);

            try
            {
                bool bProtectedMode = false;

                int nRet = Native.IEIsProtectedModeProcess(ref bProtectedMode);

                Logger.Log("IEIsProtectedModeProcess / nRet:" + nRet + ", bProtectedMode:" + bProtectedMode, Logger.Verbosity.DEFAULT);

                if (nRet == 0)
                {
                    return bProtectedMode;
                }
            }
            catch (Exception e)
            {
                Logger.Log("IE_IsInProtectedMode / Exception:" + e.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
            }

            return false;
        }
        /// <summary>
        /// Resolves the LocalLow known folder through SHGetKnownFolderPath and returns an empty
        /// string if the call fails or throws.
        /// </summary>
        public static string IE_GetLocalLowFolder()
        {
            CheckInitialized();

            Logger.Indent(1);

            string sLocalLowFolderPath = "";

            try
            {
                IntPtr folderPath;
                int nRet = Native.SHGetKnownFolderPath(new Guid(Native.FOLDERID_LocalAppDataLow), 0, IntPtr.Zero, out folderPath);

                if (nRet == 0)
                {
                    sLocalLowFolderPath = Marshal.PtrToStringUni(folderPath);
                    Logger.Log("IE_GetLocalLowFolder / LocalLow:" + sLocalLowFolderPath, Logger.Verbosity.DEFAULT);
                }

                // The shell allocates the returned path with the COM allocator, so it must be
                // released with FreeCoTaskMem once it has been copied into a managed string.
                if (folderPath != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(folderPath);
            }
            catch (Exception e)
            {
                Logger.Log("IE_GetLocalLowFolder / Exception:" + e.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
            }

            return sLocalLowFolderPath;
        }

        public static void DEBUG_DisplayReadyMessageBox(IWin32Window owner, string overrideMessage = null, string overrideTitle = null)
        {
        }

        public static string HideUserName(string userName)
        {
            if (userName == null)
            {
                return null;
            }
            else if (userName.Trim().Length == 0)
            {
                return "";
            }
            else
            {
                int i = userName.IndexOf('@');
                string sPre = (i == -1) ? userName : userName.Substring(0, i);
                string sPost = (i == -1) ? ("") : (userName.Substring(i));

                int n = Math.Max(1, Math.Min(7, sPre.Length - 2));
                StringBuilder sb = new StringBuilder();
                sb.Append(userName.Substring(0, sPre.Length - n));
                for (int j = 0; j < n; j++)
                {
                    sb.Append('*');
                }
                sb.Append(sPost);

                return sb.ToString();
            }
        }
        /// <summary>
        /// Replaces every character with '*', so the result keeps the input's length. Null or empty
        /// input gives an empty string.
        /// </summary>
        public static string HidePassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return string.Empty;
            }
            else
            {
                // Hide password.
                var sbHideString = new StringBuilder();
                for (int i = 0; i < password.Length; i++)
                    sbHideString.Append("*");
                return sbHideString.ToString();
            }
        }


        /// <summary>
        /// Parses hex text, with optional dashes, into bytes by combining two hex digits per byte.
        /// "0A-ff" becomes { 0x0A, 0xFF }. With an odd digit count, the last digit is ignored. Null
        /// input or a non-hex character throws inside the try, and the method returns null.
        /// </summary>
        public static byte[] HexToBytes(string Input)
        {
            try
            {
                Input = Input.Replace("-", "");

                int length = Input.Length;
                byte[] rslt = new byte[length / 2];

                for (int i = 0; i < length / 2; i++)
                {
                    rslt[i] = (byte)(16 * Uri.FromHex(Input[2 * i]) + Uri.FromHex(Input[2 * i + 1]));
                }
                return rslt;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Formats bytes as uppercase dash-separated hex, such as "0A-FF". The dashes are removed
        /// and the letters lowercased on request, giving for example "0aff". An empty array yields
        /// an empty string.
        /// </summary>
        public static string BytesToHex(byte[] bytes, bool useDashes = true, bool lowerCase = false)
        {
            string sBytes = BitConverter.ToString(bytes);

            if (!string.IsNullOrEmpty(sBytes))
            {
                if (!useDashes)
                {
                    sBytes = sBytes.Replace("-", "");
                }

                if (lowerCase)
                {
                    sBytes = sBytes.ToLower();
                }
            }

            return sBytes;
        }

        /// <summary>
        /// Builds a Cookie from a Set-Cookie header line split on ';'. The Secure, HttpOnly and
        /// SameSite flags are skipped, and Domain, Path and Expires are read as attributes. Any
        /// other segment with exactly one '=' becomes the cookie's name and value, so the last such
        /// segment wins. Segments with a value that contains '=' are skipped, because they split
        /// into more than two parts. All name comparisons are case-sensitive. The method returns
        /// null for empty input, for a line with no name, or on an exception.
        /// </summary>
        public static Cookie CookieFromString(string setCookieString)
        {
            string path = null;
            string domain = null;
            string name = null;
            string value = null;
            DateTime expireDate = DateTime.MinValue;

            if (string.IsNullOrEmpty(setCookieString))
            {
                return null;
            }

            try
            {
                setCookieString = setCookieString.Replace("Set-Cookie:", "");
                var NAME_VALUE_SEPARATOR = new char[] { ';' };
                var NAME_AND_VALUE_SEPARATOR = new char[] { '=' };

                foreach (var s in setCookieString.Split(NAME_VALUE_SEPARATOR, StringSplitOptions.RemoveEmptyEntries))
                {
                    var t = s.Trim();

                    if (!t.Equals("Secure"))
                    {
                        if (!t.Equals("HttpOnly"))
                        {
                            if (!t.Equals("SameSite"))
                            {
                                var item = t.Split(NAME_AND_VALUE_SEPARATOR, StringSplitOptions.None);

                                if (item != null && item.Length == 2)
                                {
                                    if (item[0].Equals("Domain"))
                                    {
                                        domain = item[1];
                                    }
                                    else if (item[0].Equals("Path"))
                                    {
                                        path = item[1];
                                    }
                                    else if (!item[0].Equals("SameSite"))
                                    {
                                        if (item[0].Equals("Expires"))
                                        {
                                            // If TryParse fails it sets expireDate to MinValue,
                                            // and that value makes the Expires assignment below be
                                            // skipped.
                                            DateTime.TryParse(item[1], out expireDate);
                                        }
                                        else
                                        {
                                            name = item[0];
                                            value = item[1];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }

                Cookie c = new Cookie(name, value ?? "");

                if (!string.IsNullOrEmpty(domain))
                {
                    c.Domain = domain;
                }

                if (!string.IsNullOrEmpty(path))
                {
                    c.Path = path;
                }

                if (!expireDate.Equals(DateTime.MinValue))
                {
                    c.Expires = expireDate;
                }

                return c;
            }
            catch (Exception e)
            {
                Logger.Log("CookieAttributes.FromString / Exception:" + e.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
        }

        /// <summary>
        /// Convenience overload for string input. The Uri constructor throws for a relative or
        /// malformed string, and that exception is not caught here.
        /// </summary>
        public static string GetUriParameter(string uri, string paramName)
        {
            if (string.IsNullOrEmpty(uri) || string.IsNullOrEmpty(paramName))
            {
                return null;
            }
            else
            {
                return GetUriParameter(new Uri(uri), paramName);
            }
        }

        /// <summary>
        /// Returns the raw value of the first query parameter whose name matches
        /// case-insensitively. For example, for ?a=1&amp;Name=x and "name" it returns "x". The
        /// value is not URL-decoded. A parameter present without '=' is not matched, and the method
        /// returns null when nothing matches.
        /// </summary>
        public static string GetUriParameter(Uri uri, string paramName)
        {
            if (uri == null || string.IsNullOrEmpty(paramName))
            {
                return null;
            }

            if (!string.IsNullOrEmpty(uri.Query))
            {
                string sRealQuery = uri.Query;

                // "?" is excluded in some cases...
                if (sRealQuery.StartsWith("?"))
                {
                    if (sRealQuery.Length == 1)
                    {
                        return null;
                    }

                    sRealQuery = sRealQuery.Substring(1);
                }

                string[] parameters = sRealQuery.Split(new char[]{ '&' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string param in parameters)
                {
                    // Matching on name plus '=' stops "id" from matching a parameter such as
                    // "idx=5".
                    if (param.StartsWith(paramName + "=", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return param.Substring(param.IndexOf('=') + 1);
                    }
                }
            }

            return null;
        }

        public static string GetOnOffString(bool bValue)
        {
            if (bValue)
            {
                return "ON";
            }
            else
            {
                return "OFF";
            }
        }
        /// <summary>
        /// Adds up all values of an enum, e.g. 1 + 2 + 4 = 7 for a three-flag enum. Each value is
        /// unboxed as int, so an enum whose underlying type is not int throws and yields 0. A null
        /// or non-enum type also yields 0.
        /// </summary>
        public static long ComputeEnumSum(Type enumeration)
        {
            long sum = 0;

            try
            {
                foreach (int val in Enum.GetValues(enumeration))
                {
                    sum += val;
                }
            }
            catch (Exception)
            {
                sum = 0;
            }

            return sum;
        }

        /// <summary>
        /// Checks value against the interval from..to, with each end inclusive or exclusive. For
        /// example, with value 5, from 5 and includeFrom false, the result is false, while with
        /// includeFrom true it is true.
        /// </summary>
        public static bool FitsInterval(int value, int from, bool includeFrom, int to, bool includeTo)
        {
            if (value < from || value > to)
            {
                return false;
            }

            if ((includeFrom ? (value >= from) : (value > from)) && (includeTo ? (value <= to) : (value < to)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Joins the items with the separator, and uses the markers &lt;null&gt; and &lt;empty&gt;
        /// so that log output tells the two cases apart from an empty join.
        /// </summary>
        public static string ListToString(List<string> list, string separator = "|")
        {
            if (list == null)
            {
                return "<null>";
            }
            else if (list.Count == 0)
            {
                return "<empty>";
            }
            else
            {
                return string.Join(separator, list);
            }
        }

        public static bool IsNullOrEmpty<T>(ref T[] array)
        {
            return (array == null || (array.Length == 0));
        }
        /// <summary>
        /// Count() enumerates the whole sequence unless it is a collection, so a lazy sequence is
        /// fully iterated here.
        /// </summary>
        public static bool IsNullOrEmpty<T>(IEnumerable<T> en)
        {
            if (en == null)
                return true;

            return (en.Count() == 0);
        }

        public static bool IsNullOrEmpty(XmlNodeList list)
        {
            return list == null || list.Count == 0;
        }


        /// <summary>
        /// Returns the stored value or the given default. A null dictionary or a null key throws
        /// rather than returning the default.
        /// </summary>
        public static V GetValueOrDefault<K, V>(Dictionary<K, V> dict, K key, V defaultValue = default(V))
        {
            V val;
            if (dict.TryGetValue(key, out val))
            {
                return val;
            }
            return defaultValue;
        }

        /// <summary>
        /// Builds the Base64 credential part of a Basic Authorization header, without the "Basic "
        /// prefix. For example, "a" and "b" give "a:b", which becomes "YTpi". It returns an empty
        /// string if either part is empty.
        /// </summary>
        public static string CreateBasicAuthValue(string name, string password)
        {
            CheckInitialized();

            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                return "";
            }
            else
            {
                var nameAndPassword = name + ":" + password;
                return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(nameAndPassword));
            }
        }

        /// <summary>
        /// Builds a Base64 token from a 16-character prefix of a constant plus a 16-digit tick
        /// string. The bytes are laid out as the first 32 UTF-8 bytes of prefix + ticks, followed
        /// by the 32-byte SHA-256 of prefix + ticks + a second constant. The 64 bytes encode to 88
        /// Base64 characters.
        /// </summary>
        public static string GetLTDXRT()
        {
            CheckInitialized();

            var so = "REPLACE_WITH_XRT_SO_VALUE_32CHAR";
            var so1 = so.Substring(0, 16);

            var ticks = DateTime.Now.Ticks.ToString();

            // Ticks normally have 18 digits, and only the last 16 are kept, e.g.
            // "638000000012345678" becomes "8000000012345678". A shorter value is left-padded with
            // zeros so this part is always 16 characters.
            if (ticks.Length > 16)
            {
                ticks = ticks.Substring(ticks.Length - 16);
            }
            else
            {
                ticks = ticks.PadLeft(16, '0');
            }

            var s = "REPLACE_WITH_XRT_SALT_VALUE_HERE";
            var sUt8 = so1 + ticks + s;
            var soTicksSByte = Encoding.UTF8.GetBytes(sUt8);
            var sha256 = new SHA256Managed();
            var hashByte = sha256.ComputeHash(soTicksSByte);

            var resultByte = new byte[64];
            Array.Copy(Encoding.UTF8.GetBytes(so1 + ticks), 0, resultByte, 0, 32);
            Array.Copy(hashByte, 0, resultByte, 32, 32);

            return Convert.ToBase64String(resultByte);
        }

        // CSP for Win 10 Import
        public static bool RunSystemCertImporter(string file, IntPtr owner)
        {
            CheckInitialized();

            // The structure size must be filled in before the call so CryptUI can check the layout
            // it receives.
            var ci = new Native.CRYPTUI_WIZ_IMPORT_SRC_INFO();
            ci.dwSize = Marshal.SizeOf(ci);
            ci.dwSubjectChoice = Native.CRYPTUI_WIZ_IMPORT_SUBJECT_FILE;
            // A null file is passed as an empty string, and no password is supplied, so the wizard
            // itself handles any password prompt.
            ci.pwszFileName = StringOrEmpty(file);
            ci.pwszPassword = "";
            // Imported keys are marked exportable and user-protected.
            ci.dwFlags = Native.CRYPT_EXPORTABLE | Native.CRYPT_USER_PROTECTED;

            bool rslt = Native.CryptUIWizImport(
                        Native.CRYPTUI_WIZ_IMPORT_ALLOW_CERT,
                        owner,
                        IntPtr.Zero,
                        ref ci,
                        IntPtr.Zero);

            if (!rslt)
            {
                Logger.Log("CryptUIDlgViewCertificate / Failed(GetLastError) -> " + Marshal.GetLastWin32Error(), Logger.Verbosity.DEFAULT);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the Windows certificate viewer dialog with adding to a store disabled. It returns
        /// ERROR_INVALID_PARAMETER for a null certificate, the Win32 error code if the dialog
        /// fails, and S_OK on success.
        /// </summary>
        public static int RunSystemCertInfo(System.Security.Cryptography.X509Certificates.X509Certificate cert, IntPtr parent, string title)
        {
            CheckInitialized();

            if (cert == null)
            {
                return Native.ERROR_INVALID_PARAMETER;
            }

            var ci = new Native.CRYPTUI_VIEWCERTIFICATE_STRUCT();
            ci.dwSize = Marshal.SizeOf(ci);
            // The dialog reads the certificate context directly from cert.Handle, so the
            // certificate must stay alive while the call runs.
            ci.pCertContext = cert.Handle;

            if (title != null)
            {
                ci.szTitle = title;
            }

            ci.dwFlags = Native.CRYPTUI_DISABLE_ADDTOSTORE;
            ci.nStartPage = 0;
            ci.hwndParent = parent;

            bool fPropertiesChanged = false;

            if (!Native.CryptUIDlgViewCertificate(ref ci, ref fPropertiesChanged))
            {
                int nError = Marshal.GetLastWin32Error();

                // The user closing the dialog reports ERROR_CANCELLED, and that case is treated as
                // success.
                if (nError != Native.ERROR_CANCELLED)
                {
                    Logger.Log("CryptUIDlgViewCertificate / Failed(GetLastError) -> " + nError, Logger.Verbosity.DEFAULT);
                    return nError;
                }
            }

            return Native.S_OK;
        }

        /// <summary>
        /// Reads the whole response body as UTF-8 text in chunks of 2048 bytes, regardless of the
        /// charset the response declares. It returns null for a null response or when reading
        /// throws. The stream is disposed here, but the response is not.
        /// </summary>
        public static string GetHttpWebResponseText(HttpWebResponse response)
        {
            CheckInitialized();

            if (response == null)
            {
                return null;
            }

            try
            {
                StringBuilder sb = new StringBuilder();
                using (Stream s = response.GetResponseStream())
                {
                    int n;
                    byte[] MAX_READ_BYTES = new byte[2048];
                    // A stateful decoder keeps a multi-byte UTF-8 sequence that is split across
                    // two reads and completes it on the next read, so characters are not corrupted
                    // at chunk boundaries.
                    Decoder decoder = Encoding.UTF8.GetDecoder();
                    // The char buffer is sized for the most characters 2048 bytes can decode into,
                    // so GetChars never overflows it.
                    char[] chars = new char[Encoding.UTF8.GetMaxCharCount(MAX_READ_BYTES.Length)];
                    do
                    {
                        n = s.Read(MAX_READ_BYTES, 0, MAX_READ_BYTES.Length);
                        if (n > 0)
                            sb.Append(chars, 0, decoder.GetChars(MAX_READ_BYTES, 0, n, chars, 0));
                    } while (n > 0);
                }
                return sb.ToString();
            }
            catch (Exception e)
            {
                Logger.Log("GetWebResponseText / e.Message:" + e.Message, Logger.Verbosity.DEFAULT);
                return null;
            }
        }

        public static string StringOrEmpty(string str)
        {
            return str ?? string.Empty;
        }
        public static string StringOrNullStr(string str)
        {
            return str ?? " null ";
        }
        /// <summary>
        /// Chooses the default according to the rule: null only, null or whitespace, or by default
        /// null or empty. Any other rule value also falls through to the null-or-empty check after
        /// the switch.
        /// </summary>
        public static string StringOrDefault(string str, string defaultValue, EInputStringEmptiness defaultValueUsageRule = EInputStringEmptiness.NullOrEmpty)
        {
            switch (defaultValueUsageRule)
            {
                case EInputStringEmptiness.Null:
                    return str ?? defaultValue;

                case EInputStringEmptiness.NullOrWhiteSpace:
                    return string.IsNullOrWhiteSpace(str) ? defaultValue : str;
            }

            return string.IsNullOrEmpty(str) ? defaultValue : str;
        }
        /// <summary>
        /// Quotes non-null strings for logs so that an empty string shows as "" and is not confused
        /// with null.
        /// </summary>
        public static string StringValueOrNullStr(string str)
        {
            if (str != null)
            {
                return "\"" + str + "\"";
            }
            else
            {
                return " null ";
            }
        }

        public static string UriToSafeFileName(string uri)
        {
            var replaceList = new string[]
            {
                "/", "&", ":", ".", "%", "-", "?", "*", "#", "\\"
            };

            var safeFileName = uri;

            foreach (var replaceKey in replaceList)
            {
                safeFileName = safeFileName.Replace(replaceKey, "_");
            }

            Logger.Log($"UriToSafeFileName { uri } => { safeFileName }", Logger.Verbosity.DEFAULT);

            return safeFileName;
        }

        public static bool HasOfficeExtension(string fileName)
        {
            return IsOfficeExtension(ExtractExtension(fileName));
        }

        /// <summary>
        /// Accepts the extension with or without a leading dot and compares it case-insensitively,
        /// so ".DOCX" and "pdf" both match. Null or empty input returns false.
        /// </summary>
        public static bool IsOfficeExtension(string extension)
        {
            if (string.IsNullOrEmpty(extension))
                return false;

            var ext = extension.StartsWith(".") ? extension.Substring(1) : extension;

            foreach (var officeExtension in new[] { "xls", "xlsx", "doc", "docx", "ppt", "pptx", "hwp", "hwpx", "pdf" })
            {
                if (ext.Equals(officeExtension, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same dot and case handling as IsOfficeExtension, but checks against the
        /// signature container extensions listed below.
        /// </summary>
        public static bool IsContainerExtension(string extension)
        {
            if (string.IsNullOrEmpty(extension))
                return false;

            var ext = extension.StartsWith(".") ? extension.Substring(1) : extension;

            foreach (var containerExtension in new[] { "sce", "scz", "bdoc", "asice", "ddoc" })
            {
                if (ext.Equals(containerExtension, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a zero pattern with one more zero than needed to cover maxValue's tens. It starts
        /// at "00" and adds one '0' each time the value divided by ten is still at least 10. For
        /// example, 50 gives "00", while 500 gives "000" because 500 becomes 50 and then 5. Any
        /// value below 100 gives "00".
        /// </summary>
        public static string GetOptimumLeadingZeros(int maxValue)
        {
            var nV = (double)maxValue;
            var sb = new StringBuilder();
            sb.Append("0");

            do
            {
                sb.Append("0");
            } while ((nV *= 0.1) >= 10);
            
            return sb.ToString();
        }
    }
}
