/*
 * Static helpers on the partial Util class for web and Windows work: native calls for the IE
 * protected-mode state, a known IE folder and the Windows certificate dialogs; masking of user
 * names and passwords; hex and Set-Cookie parsing; URI query lookup; and small collection and
 * formatting helpers. Two header builders produce a Basic credential and an LTD-XRT value, the
 * second from Common.SessionID. The two ApplyProxy overloads copy Common.ProxySettings onto an
 * HTTPS or an LDAP client. No fields are declared here, so each method works only on its arguments
 * and on the shared Common and Logger state. Several entry points call CheckInitialized before
 * touching native or Common state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using QuameLor.Core.Logging;
using SBX509;


namespace QuameLor.Core
{
    public partial class Util
    {
        // Returns true if we are running as a low rights IE process
        public static bool IE_IsInProtectedMode()
        {
            CheckInitialized();

            Logger.Indent();

            try
            {
                // The flag starts false so that the log line has a defined value even when the
                // native call does not set it.
                bool fInProtectedMode = false;
                int result = Native.IEIsProtectedModeProcess(ref fInProtectedMode);

                Logger.Log("LTDutil.IE_IsInProtectedMode - result:" + result + ", fInProtectedMode: " + fInProtectedMode.ToString());

                // The reported flag is returned only when the call returns zero. Any other result,
                // or an exception, reaches the final return false, so callers cannot tell a failed
                // query from a process that is not in protected mode.
                if (result == 0)
                    return fInProtectedMode;
            }
            catch (Exception e)
            {
                Logger.Log("LTDutil.IE_InProtectedMode exception: " + e.ToString());
            }
            finally
            {
                Logger.Unindent();
            }

            return false;
        }

        // Get special LocalLow folder from which IE can load ActiveX controls 
        public static string IE_GetLocalLowFolder()
        {
            CheckInitialized();

            Logger.Indent();

            // folder starts as "" so that a non-zero result or an exception returns an empty
            // string rather than null.
            string folder = "";

            try
            {
                // Get low IE folder path
                IntPtr ppszPath;
                // The GUID selects the known folder to look up. On success the path comes back in
                // ppszPath as a native wide string that this method must release.
                if (Native.SHGetKnownFolderPath(
                    new Guid("{A520A1A4-1780-4FF6-BD18-167343C5AF16}"),
                    0,
                    IntPtr.Zero, // no token, current user
                    out ppszPath) == 0) // S_OK
                {
                    // PtrToStringUni copies the UTF-16 text into a managed string, which is why
                    // the native buffer can be released right after.
                    folder = Marshal.PtrToStringUni(ppszPath);
                    Logger.Log("LTDutil.IE_GetLocalLowFolder - " + folder);
                }

                // Freed whether the call succeeded or not, as the API requires; folder stays "" on
                // failure.
                if (ppszPath != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(ppszPath);
            }
            catch (Exception e)
            {
                Logger.Log("LTDutil.IE_GetLocalLowFolder exception: " + e.ToString());
            }
            finally
            {
                Logger.Unindent();
            }

            return folder;
        }

        // Obfuscates user login name so it shows only partial login name. 
        // Returns null if userName is null, empty string if userName is blank
        public static string HideUserName(String userName)
        {
            // Null and blank input are kept apart: null stays null, and a whitespace-only name
            // becomes "".
            if (userName == null) return null;
            if (userName.Trim().Length == 0) return "";

            int atIndex = userName.IndexOf('@');

            // Without '@' the whole name is the masked part. With '@', only the text before it
            // (held in domain) is masked, and the '@' and everything after it are kept verbatim in
            // postfix.
            string domain = (atIndex == -1) ? userName : userName.Substring(0, atIndex);
            string postfix = (atIndex == -1) ? "" : userName.Substring(atIndex);
            // hideCount is the masked part's length minus two, clamped to 1..7. "abcd@host"
            // becomes "ab**@host", "abcdefghij" keeps 3 characters as "abc*******", and "a"
            // becomes "*".
            int hideCount = Math.Max(1, Math.Min(7, domain.Length - 2));

            StringBuilder maskedName = new StringBuilder();
            // Taking the prefix from userName gives the same text as taking it from domain,
            // because domain always starts at index 0.
            maskedName.Append(userName.Substring(0, domain.Length - hideCount));

            for (int i = 0; i < hideCount; i++)
                maskedName.Append('*');

            maskedName.Append(postfix);
            return maskedName.ToString();

        }

        // Obfuscates password so it shows only asterisks 
        // Returns empty string if password is null or empty
        public static string HidePassword(String password)
        {
            // One asterisk is written per character, so "abc" becomes "***" and the output length
            // still matches the input.
            if (string.IsNullOrEmpty(password)) return string.Empty;

            StringBuilder maskedPassword = new StringBuilder();
            for (int i = 0; i < password.Length; i++)
                maskedPassword.Append('*');

            return maskedPassword.ToString();
        }

        /// <summary>
        /// Converts hex string to byte[]
        /// </summary>
        public static byte[] HexToBytes(String Input)
        {
            try
            {
                // Spaces are stripped first, so "0A FF" and "0AFF" parse to the same two bytes.
                var hex = Input.Replace(" ", "");
                int NumberChars = hex.Length;
                // NumberChars / 2 truncates, so with an odd count the last character is dropped:
                // "ABC" yields the single byte 0xAB.
                byte[] bytes = new byte[NumberChars / 2];
                for (int i = 0; i < NumberChars / 2; i++)
                {
                    // Each pair is high nibble times 16 plus low nibble, so "1f" gives 16*1 + 15 =
                    // 31. Uri.FromHex accepts only 0-9, a-f and A-F. Any other character throws,
                    // and the catch turns that, or a null Input, into a null result.
                    bytes[i] = (byte)(16 * Uri.FromHex(hex[(2 * i)]) + Uri.FromHex(hex[(2 * i) + 1]));
                }

                return bytes;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Convert byte[] to hex string
        /// </summary>
        /// <param name="useDashes">Using dashes</param>
        /// <param name="lowerCase">Using lower case</param>
        public static string BytesToHex(byte[] bytes, bool useDashes = true, bool lowerCase = false)
        {
            // BitConverter.ToString writes upper-case pairs joined by dashes. {0x0A, 0xFF} gives
            // "0A-FF", "0AFF" when useDashes is false, and "0a-ff" when lowerCase is true. An
            // empty array gives "" unchanged, and a null array throws out of this method.
            string hex = BitConverter.ToString(bytes);
            if (string.IsNullOrEmpty(hex) == false)
            {
                if (!useDashes)
                {
                    hex = hex.Replace("-", "");
                }

                if (lowerCase)
                {
                    hex = hex.ToLower();
                }
            }

            return hex;
        }

        // HTTP utilities

        /// <summary>
        /// Converts the string returned by the Set-Cookie header into a .NET Cookie object.
        /// </summary>
        /// <param name="setCookieString">String containing the Set-Cookie header.</param>
        /// <returns>A <see cref="System.Net.Cookie"/> object representing the cookies in <paramref name="setCookieString"/>.</returns>
        public static Cookie CookieFromString(String setCookieString)
        {
            String path = null;
            String domain = null;
            String cookieName = null;
            String cookieValue = null;
            DateTime expDate = DateTime.MinValue;

            // Null or empty input returns null before any parsing. So does input with no
            // name=value pair, and so does any exception during parsing.
            if (String.IsNullOrEmpty(setCookieString))
                return null;
            try
            {
                char[] separator = { ';' };
                char[] valueSeparator = { '=' };

                // The "Set-Cookie:" prefix is removed wherever it occurs, then entries are split
                // on ';' with empty entries dropped. "Set-Cookie: sid=abc; Path=/; HttpOnly"
                // yields name sid, value abc and path "/".
                String[] cookieEntries = setCookieString.Replace("Set-Cookie:", "").Split(separator, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < cookieEntries.Length; ++i)
                {
                    String cookieStr = cookieEntries[i].Trim();
                    // The bare HttpOnly and Secure flags are skipped, so the returned Cookie keeps
                    // the default false for both.
                    if (cookieStr.Equals("HttpOnly")) continue;
                    if (cookieStr.Equals("Secure")) continue;
                    // Splitting is on every '=', so an entry whose value itself contains '=' gives
                    // more than two parts and is skipped, as is an entry with no '=' at all.
                    String[] keyValue = cookieStr.Split(valueSeparator);
                    if (keyValue == null) continue;
                    if (keyValue.Length != 2) continue;
                    // Attribute names are matched case-insensitively; any other key=value pair is
                    // taken as the cookie name and value, and the last such pair wins.
                    if (keyValue[0].Equals("domain", StringComparison.OrdinalIgnoreCase))
                    {
                        domain = keyValue[1];
                    }
                    else if (keyValue[0].Equals("path", StringComparison.OrdinalIgnoreCase))
                    {
                        path = keyValue[1];
                    }
                    else if (keyValue[0].Equals("HttpOnly")) continue;
                    else if (keyValue[0].Equals("expires", StringComparison.OrdinalIgnoreCase))
                    {
                        // The expiry is parsed with the current culture. On failure TryParse
                        // leaves expDate at DateTime.MinValue, which later means that Expires is
                        // not set.
                        DateTime.TryParse(keyValue[1], out expDate);
                    }
                    else
                    {
                        cookieName = keyValue[0];
                        cookieValue = keyValue[1];
                    }
                }

                if (string.IsNullOrEmpty(cookieName))
                    return null;

                // Domain, Path and Expires are applied only when found; otherwise the Cookie keeps
                // its own defaults. A name or value that the Cookie constructor rejects throws,
                // and the catch below turns that into null.
                Cookie cookie = new Cookie(cookieName, cookieValue ?? "");
                if (!string.IsNullOrEmpty(domain))
                    cookie.Domain = domain;
                if (!string.IsNullOrEmpty(path))
                    cookie.Path = path;
                if (!expDate.Equals(DateTime.MinValue))
                    cookie.Expires = expDate;

                return cookie;
            }
            catch (Exception e)
            {
                Logger.Log("HttpUtil.CookieFromString. Exception: " + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Retieves parameter value from provided URI
        /// </summary>
        /// <param name="uri">Uri as string value to be parsed</param>
        /// <param name="paramName">Param name to be extracted</param>
        public static string GetUriParameter(string uri, string paramName)
        {
            // Null or empty arguments give null, but new Uri throws for a string that is not an
            // absolute URI, and nothing here catches that.
            if (string.IsNullOrEmpty(uri) || string.IsNullOrEmpty(paramName))
            {
                return null;
            }

            return GetUriParameter(new Uri(uri), paramName);
        }

        /// <summary>
        /// Retrieves parameter value from provided URI
        /// </summary>
        /// <param name="uri">Uri</param>
        /// <param name="paramName">Param name to be extracted</param>
        public static string GetUriParameter(Uri uri, string paramName)
        {
            if (uri == null || string.IsNullOrEmpty(paramName))
            {
                return null;
            }

            // Uri.Query includes the leading '?', which is stripped. A lone "?" means there are no
            // parameters.
            if (!String.IsNullOrEmpty(uri.Query))
            {
                string query = uri.Query;
                if (query.StartsWith("?"))
                {
                    if (query.Length == 1)
                    {
                        return null;
                    }
                    query = query.Substring(1);
                }

                string[] parameters = query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < parameters.Length; i++)
                {
                    string parameter = parameters[i];
                    if (parameter.StartsWith(paramName + "=", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return parameter.Substring(parameter.IndexOf('=') + 1);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets "ON"/"OFF" from a bool value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetOnOffString(bool value)
        {
            return value ? "ON" : "OFF";
        }

        /// <summary>
        /// Sums all values in enumeration
        /// </summary>
        /// <param name="enumeration">Enumeration to be summed</param>
        public static long ComputeEnumSum(Type enumeration)
        {
            long sum = 0;
            try
            {
                // Each value is unboxed to int, so this works only for enums whose underlying type
                // is int. Other underlying types, or a Type that is not an enum, throw, and the
                // sum falls back to 0. For an enum with values 1, 2 and 4 the sum is 7.
                foreach (var flag in Enum.GetValues(enumeration))
                {
                    sum += (int)flag;
                }
            }
            catch (Exception)
            {
                sum = 0;
            }
            return sum;
        }

        /// <summary>
        /// Compares value with interval
        /// </summary>
        /// <param name="value">Value to be compared</param>
        /// <param name="from">Interval start</param>
        /// <param name="includeFrom">True if inclusive</param>
        /// <param name="to">Interval end</param>
        /// <param name="includeTo">True if inclusive</param>
        /// <returns>True if value fits</returns>
        public static bool FitsInterval(int value,
                                        int from,
                                        bool includeFrom,
                                        int to,
                                        bool includeTo)
        {
            // The first check rejects anything outside [from, to]; the next two apply exclusivity
            // at each end. With from 5 and to 10, value 5 passes only if includeFrom, value 10
            // only if includeTo, and 7 passes either way. If from is greater than to, every value
            // fails.
            if (value < from || value > to)
            {
                return false;
            }

            bool meetsLowerBound = includeFrom ? value >= from : value > from;
            if (!meetsLowerBound)
            {
                return false;
            }

            return includeTo ? value <= to : value < to;
        }

        public static string ListToString(List<string> list, string separator = "|")
        {
            // The "null" and "Empty" markers keep a missing list and an empty one apart in log
            // text. ["a", "b"] with the default separator gives "a|b".
            if (list == null)
            {
                return "null";
            }

            if (list.Count == 0)
            {
                return "Empty";
            }

            return string.Join(separator, list);
        }

        /// <summary>
        /// The array is taken by ref but not changed. Callers must pass an assignable variable with
        /// ref, and a call without ref binds to the IEnumerable overload instead.
        /// </summary>
        public static bool IsNullOrEmpty<T>(ref T[] array)
        {
            return (null == array) || (array.Length == 0);
        }

        public static bool IsNullOrEmpty<T>(IEnumerable<T> items)
        {
            // Count() may walk the whole sequence when items is not a collection, and a lazy
            // sequence is run once just for this check.
            return null == items || items.Count() == 0;
        }

        public static bool IsNullOrEmpty(XmlNodeList list)
        {
            return null == list || list.Count == 0;
        }

        public static V GetValueOrDefault<K, V>(Dictionary<K, V> dict, K key, V defaultValue = default(V))
        {
            V value = defaultValue;
            // On a miss, TryGetValue sets value to default(V), so defaultValue has to be returned
            // explicitly. A null dict or null key throws.
            if (dict.TryGetValue(key, out value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Creates Basic authorization header value from name and password
        /// </summary>
        /// <param name="name">User name</param>
        /// <param name="password">user password</param>
        /// <returns>Base64 encoded string or an empty string if input data not valid or exception happened during encoding</returns>
        public static string CreateBasicAuthValue(string name, string password)
        {
            CheckInitialized();

            // Both parts must be non-empty, or "" is returned, which callers can test before
            // building a header.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                return "";
            }

            // The result has no "Basic " prefix: name "user" and password "pw" give "user:pw",
            // which encodes to "dXNlcjpwdw==".
            string credential = string.Format("{0}:{1}", name, password);

            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(credential));
        }

        /// <summary>
        /// Generates value for LTD-XRT header
        /// </summary>
        /// <returns>LTD-XRT header value</returns>
        public static string GetLTDXRT()
        {
            CheckInitialized();

            // Substring(0, 16) needs Common.SessionID to have at least 16 characters; a shorter
            // one throws out of this method.
            var guid = Common.SessionID.Substring(0, 16); // 128 bits: GUID
            // Ticks is taken from local time and is normally an 18-digit number, so its last 16
            // digits are kept; a shorter string is left-padded with zeros. Either way the
            // timestamp is exactly 16 characters.
            var timestamp = DateTime.Now.Ticks.ToString(); // 64 bits: timestamp
            if (timestamp.Length > 16)
            {
                timestamp = timestamp.Substring(timestamp.Length - 16);
            }
            else
            {
                timestamp = timestamp.PadLeft(16, '0');
            }
            // This fixed string is appended only to the hashed input and never to the sent bytes,
            // so it affects the result only through the hash.
            var cs = "D74B248537A14FEAA6883348967E8945";  // 128 bits:  X17 internal constant

            var timestamp_guid = string.Format("{0}{1}", guid, timestamp); // GUID + timestamp
            var timestamp_guid_cs = string.Format("{0}{1}{2}", guid, timestamp, cs); // GUID + timestamp + X17CS
            var bytes_toSendToShaFunction = UTF8Encoding.UTF8.GetBytes(timestamp_guid_cs);
            // SHA-256 yields 32 bytes, which fill the second half of the 64-byte buffer.
            var shaChecksum = new SHA256Managed().ComputeHash(bytes_toSendToShaFunction);

            var bytes = new byte[64];
            // Array.Copy takes exactly the first 32 UTF-8 bytes of session prefix plus timestamp,
            // which is all of them when those characters are single-byte. The 64 bytes encode to
            // an 88-character Base64 string that changes with the clock.
            Array.Copy(UTF8Encoding.UTF8.GetBytes(timestamp_guid), 0, bytes, 0, 32); // timestamp_guid in first 32 bytes
            Array.Copy(shaChecksum, 0, bytes, 32, 32);

            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Sets the HTTPS client's proxy from Common.ProxySettings and returns the same client it
        /// was given. NO_PROXY turns the proxy off. CUSTOM_PROXY with a non-empty URL uses that
        /// URL's host and port, plus credentials when a user name is set. Any other case, including
        /// CUSTOM_PROXY with an empty URL, asks GetSystemProxyUri for the proxy to use for url. An
        /// exception while applying settings leaves the proxy off instead of reaching the caller.
        /// </summary>
        public static SBHTTPSClient.TElHTTPSClient ApplyProxy(ref SBHTTPSClient.TElHTTPSClient client, string url)
        {
            Logger.Log("Util.ApplyProxy url: " + StringValueOrNullStr(url) + ": " + Environment.NewLine);

            Logger.Indent();

            // A null client returns null at once, without reading the proxy settings.
            if (null == client)
            {
                Logger.Log("Util.ApplyProxy > Client is null");
                return null;
            }

            try
            {
                Logger.Log("Proxy config from customization: Proxy mode: " + Common.ProxySettings.Mode);
                if (ProxySettings.ProxyMode.NO_PROXY == Common.ProxySettings.Mode)
                {
                    Logger.Log("Use no proxy");
                    client.UseHTTPProxy = false;
                }
                else if (ProxySettings.ProxyMode.CUSTOM_PROXY == Common.ProxySettings.Mode && false == String.IsNullOrEmpty(Common.ProxySettings.URL))
                {
                    Logger.Log("Use manual proxy settings");

                    Uri customUri = new Uri(Common.ProxySettings.URL);
                    client.HTTPProxyHost = customUri.Host;
                    client.HTTPProxyPort = customUri.Port;

                    client.UseHTTPProxy = true;

                    // Credentials are set only when a user name is present; the password is copied
                    // as stored, even if it is empty.
                    if (false == String.IsNullOrEmpty(Common.ProxySettings.Username))
                    {
                        client.HTTPProxyAuthentication = 1;
                        client.HTTPProxyUsername = Common.ProxySettings.Username;
                        client.HTTPProxyPassword = Common.ProxySettings.Password;
                    }
                }
                else
                {
                    // N.B Proxy config for URL is determined automatically.
                    Logger.Log("Use auto detected proxy settings");
                    // A null result from GetSystemProxyUri is read as a direct connection.
                    Uri reqProxyUri = GetSystemProxyUri(url);
                    if (null == reqProxyUri)
                    {
                        client.UseHTTPProxy = false;
                    }
                    else
                    {
                        client.UseHTTPProxy = true;
                        client.HTTPProxyHost = reqProxyUri.Host;
                        client.HTTPProxyPort = reqProxyUri.Port;
                        client.HTTPProxyAuthentication = 3;
                    }
                }

                // UseHTTPProxy is read back so the log shows the host and port actually applied in
                // either proxy branch.
                if (client.UseHTTPProxy)
                {
                    Logger.Log(String.Format("Using proxy server {0}:{1}", client.HTTPProxyHost, client.HTTPProxyPort));
                }
            }
            catch (Exception exc)
            {
                Logger.Log("Failed to set client proxy settings: " + exc.ToString());
                Logger.Log("Use no proxy");

                // The fallback only clears UseHTTPProxy; a host, port or credentials written
                // before the exception stay on the client.
                client.UseHTTPProxy = false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("END Util.ApplyProxy");
            }

            return client;
        }

        /// <summary>
        /// Makes the same three-way decision as the HTTPS overload, but writes the chosen proxy to
        /// the client's SOCKS settings and sets no credentials in any branch.
        /// </summary>
        public static SBLDAPSClient.TElLDAPSClient ApplyProxy(ref SBLDAPSClient.TElLDAPSClient client, string url)
        {
            Logger.Log("Util.ApplyProxy url: " + StringValueOrNullStr(url) + ": " + Environment.NewLine);

            Logger.Indent();

            if (null == client)
            {
                Logger.Log("Util.ApplyProxy > Client is null");
                return null;
            }

            try
            {
                Logger.Log("Proxy config from customization: Proxy mode: " + Common.ProxySettings.Mode);
                if (ProxySettings.ProxyMode.NO_PROXY == Common.ProxySettings.Mode)
                {
                    Logger.Log("Use no proxy");
                    client.UseSocks = false;
                }
                else if (ProxySettings.ProxyMode.CUSTOM_PROXY == Common.ProxySettings.Mode && false == String.IsNullOrEmpty(Common.ProxySettings.URL))
                {
                    Logger.Log("Use manual proxy settings");

                    // Only the host and port of the configured URL reach the client; the URL's
                    // scheme is not used.
                    Uri customUri = new Uri(Common.ProxySettings.URL);
                    client.SocksServer = customUri.Host;
                    client.SocksPort = customUri.Port;

                    client.UseSocks = true;
                }
                else
                {
                    // N.B Proxy config for URL is determined automatically.
                    Logger.Log("Use auto detected proxy settings");
                    // As in the HTTPS overload, a null result from GetSystemProxyUri leaves SOCKS
                    // off.
                    Uri reqProxyUri = GetSystemProxyUri(url);
                    if (null == reqProxyUri)
                    {
                        client.UseSocks = false;
                    }
                    else
                    {
                        client.UseSocks = true;
                        client.SocksServer = reqProxyUri.Host;
                        client.SocksPort = reqProxyUri.Port;
                    }
                }

                if (client.UseSocks)
                {
                    Logger.Log(String.Format("Using proxy server {0}:{1}", client.SocksServer, client.SocksPort));
                }
            }
            catch (Exception exc)
            {
                Logger.Log("Failed to set client proxy settings: " + exc.ToString());
                Logger.Log("Use no proxy");

                // The fallback only clears UseSocks; a server and port written before the
                // exception stay on the client.
                client.UseSocks = false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("END Util.ApplyProxy");
            }

            return client;
        }

        /// <summary>
        /// Runs the system certificate import wizard
        /// </summary>
        public static bool RunSystemCertImporter(string file, IntPtr owner)
        {
            CheckInitialized();

            Native.CRYPTUI_WIZ_IMPORT_SRC_INFO cmdInfo = new Native.CRYPTUI_WIZ_IMPORT_SRC_INFO();
            // dwSize is taken from Marshal.SizeOf, the size of the structure as marshalled, so the
            // native side reads the layout it expects.
            cmdInfo.dwSize = Marshal.SizeOf(cmdInfo);
            cmdInfo.dwSubjectChoice = 1;
            cmdInfo.pwszFileName = StringOrEmpty(file);
            cmdInfo.pwszPassword = "";
            cmdInfo.dwFlags = 3;

            // A false return is logged with the last Win32 error code and reported as false. A
            // true return is reported as success with no further checks.
            if (!Native.CryptUIWizImport(
                    0x20000,
                    owner,
                    IntPtr.Zero,
                    ref cmdInfo,
                    IntPtr.Zero))
            {
                Logger.Log("CryptUIWizImport error code: " + Marshal.GetLastWin32Error());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Displays a certificate info window.
        /// Returns Win32 error code if error occurs, otherwise 0.
        /// </summary>
        public static int RunSystemCertInfo(X509Certificate cert, IntPtr parent, string title)
        {
            CheckInitialized();

            // A null certificate returns 0x57 without calling native code, in the same Win32
            // error-code form as the other results.
            if (null == cert)
            {
                // ERROR_INVALID_PARAMETER
                return 0x57;
            }

            Native.CRYPTUI_VIEWCERTIFICATE_STRUCT cmdInfo = new Native.CRYPTUI_VIEWCERTIFICATE_STRUCT();
            cmdInfo.dwSize = Marshal.SizeOf(cmdInfo);
            // cert.Handle supplies the native certificate context that the dialog displays.
            cmdInfo.pCertContext = cert.Handle;
            // Title and parent window are set only when given; otherwise the fields keep the
            // values the new structure started with.
            if (null != title)
                cmdInfo.szTitle = title;
            cmdInfo.dwFlags = 0x10;
            cmdInfo.nStartPage = 0;
            if (IntPtr.Zero != parent)
                cmdInfo.hwndParent = parent;
            // fPropertiesChanged receives the native out value but is not read after the call.
            bool fPropertiesChanged = false;
            if (!Native.CryptUIDlgViewCertificate(ref cmdInfo, ref fPropertiesChanged))
            {
                int errCode = Marshal.GetLastWin32Error();
                // A cancelled dialog counts as success and returns 0; any other failure is logged
                // and its error code is returned.
                if (0x4C7 != errCode) // ERROR_CANCELLED
                {
                    Logger.Log("CryptUIDlgViewCertificate error code: " + errCode);
                    return errCode;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same flow as RunSystemCertInfo. The body contains no await, so it runs to completion on
        /// the caller's thread and returns an already completed task.
        /// </summary>
        public static async Task<int> RunSystemCertInfoAsync(X509Certificate cert, IntPtr parent, string title)
        {
            CheckInitialized();

            if (null == cert)
            {
                // ERROR_INVALID_PARAMETER
                return 0x57;
            }

            Native.CRYPTUI_VIEWCERTIFICATE_STRUCT cmdInfo = new Native.CRYPTUI_VIEWCERTIFICATE_STRUCT();
            cmdInfo.dwSize = Marshal.SizeOf(cmdInfo);
            cmdInfo.pCertContext = cert.Handle;
            if (null != title)
                cmdInfo.szTitle = title;
            cmdInfo.dwFlags = 0x10;
            cmdInfo.nStartPage = 0;
            if (IntPtr.Zero != parent)
                cmdInfo.hwndParent = parent;
            bool fPropertiesChanged = false;
            if (!Native.CryptUIDlgViewCertificate(ref cmdInfo, ref fPropertiesChanged))
            {
                int errCode = Marshal.GetLastWin32Error();
                if (0x4C7 != errCode) // ERROR_CANCELLED
                {
                    Logger.Log("CryptUIDlgViewCertificate error code: " + errCode);
                    return errCode;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same flow for a TElX509Certificate, whose Handle is placed in pCertContext. Like the
        /// overload above, it has no await and completes synchronously.
        /// </summary>
        public static async Task<int> RunSystemCertInfoAsync(TElX509Certificate cert, IntPtr parent, string title)
        {
            CheckInitialized();

            if (null == cert)
            {
                // ERROR_INVALID_PARAMETER
                return 0x57;
            }

            Native.CRYPTUI_VIEWCERTIFICATE_STRUCT cmdInfo = new Native.CRYPTUI_VIEWCERTIFICATE_STRUCT();
            cmdInfo.dwSize = Marshal.SizeOf(cmdInfo);
            cmdInfo.pCertContext = cert.Handle;
            if (null != title)
                cmdInfo.szTitle = title;
            cmdInfo.dwFlags = 0x10;
            cmdInfo.nStartPage = 0;
            if (IntPtr.Zero != parent)
                cmdInfo.hwndParent = parent;
            bool fPropertiesChanged = false;
            if (!Native.CryptUIDlgViewCertificate(ref cmdInfo, ref fPropertiesChanged))
            {
                int errCode = Marshal.GetLastWin32Error();
                if (0x4C7 != errCode) // ERROR_CANCELLED
                {
                    Logger.Log("CryptUIDlgViewCertificate error code: " + errCode);
                    return errCode;
                }
            }
            return 0;
        }
    }
}
