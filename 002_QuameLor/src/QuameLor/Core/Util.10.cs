/*
 * Static helpers on the partial Util class. They find and migrate a writable per-user working
 * folder, set HttpWebRequest headers, mask and hex-convert strings, parse Set-Cookie text, read
 * URI query values, check small values, build a hashed time token and configure the proxy of an
 * SBHTTPSClient client. GetHomeFolder drives the folder logic: it asks GetWorkingFolder for a
 * location under MyDocuments and then under the temp path, and keeps the bare home root in
 * cachedHomeFolder for later calls. Under IE Protected Mode, both of those base folders become the
 * LocalLow folder. Many methods call CheckInitialized first, log through Logger inside
 * Indent/Unindent pairs, and read shared settings from Common.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Configuration;
using QuameLor.Core.ClassExtensions;
using System.Runtime.InteropServices;
using SBHTTPSClient;
using System.Net.Sockets;
using System.Resources;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace QuameLor.Core
{
    public partial class Util
    {

        #region File Handling ********************************************************************

        // This will return a user specified working folder, typically but not necessary MyDocuments\<CallingAppNameShort>
        // If desiredName is null or empty, it is not considered and only the default root of MyDocuments will be returned
        public static string GetHomeFolder(string desiredName, Func<string, string, bool> onTargetFileExists = null)
        {
            // Returns a usable folder path, or null when none works. With an empty desiredName the
            // result is the home root itself and is cached; with a name it is a subfolder, and
            // only its root comes from the cache. Because CheckInitialized runs before the try, an
            // exception from it reaches the caller, while exceptions from the search are logged
            // and yield null.
            Logger.Log("GetHomeFolder: " + StringOrNullStr(desiredName) + "...");
            Logger.Indent();

            CheckInitialized();

            string homeFolder = null;

            try
            {
                String tempStr = null;

                // If we already did this, just get value from cache
                if (!String.IsNullOrEmpty(cachedHomeFolder))
                {
                    // Cache hit: with a desiredName, the subfolder is created under the cached
                    // root and returned only if IsDirectoryWriteable passes, otherwise null. This
                    // return happens even when homeFolder stays null, so an unwritable subfolder
                    // does not start a new search. Only an exception, such as CreateDirectory
                    // failing, falls through to the search below.
                    try
                    {
                        Logger.Log("GetHomeFolder: HomeFolder was already initialized in this runtime, getting from cache");
                        if (!String.IsNullOrEmpty(desiredName))
                        {
                            String newPath = System.IO.Path.Combine(cachedHomeFolder, StringOrEmpty(desiredName));
                            Directory.CreateDirectory(newPath);

                            if (IsDirectoryWriteable(newPath))
                                homeFolder = newPath;
                        }
                        else
                        {
                            homeFolder = cachedHomeFolder;
                        }

                        return homeFolder;
                    }
                    catch (Exception e)
                    {
                        Logger.Log(String.Format("GetHomeFolder: cached MyHomeFolder value is not usable, getting a new one. {0}", e));
                    }
                }

                tempStr = null;
                // Two passes: pass 0 uses MyDocuments and pass 1 the temp path, and the first
                // usable folder ends the loop with break. Under IE Protected Mode both helpers
                // return the same LocalLow folder, so pass 1 repeats the candidate from pass 0.
                for (var i = 0; i < 2; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // trying MyDocuments first
                            tempStr = EnsureTerminatingSlash(GetWorkingFolder(GetMyDocumentsFolder(), desiredName, onTargetFileExists));
                            break;

                        case 1:
                            // MyDocuments failed, trying temp path
                            tempStr = EnsureTerminatingSlash(GetWorkingFolder(GetTempPath(), desiredName, onTargetFileExists));
                            break;
                    }

                    Logger.Log("GetHomeFolder: Attempt " + (i + 1) + " to get base folder: " + tempStr + "...");
                    // An existing folder is accepted only after the write test and otherwise leads
                    // to the next pass. A folder this method has just created is accepted without
                    // that test.
                    if (Directory.Exists(tempStr))
                    {
                        Logger.Log("GetHomeFolder: Target folder already exists");
                        if (IsDirectoryWriteable(tempStr))
                        {
                            Logger.Log("GetHomeFolder: Detected target folder write access, using this folder set homeFolder");
                            homeFolder = tempStr;
                            if (String.IsNullOrEmpty(desiredName)) cachedHomeFolder = homeFolder; // set cache only for home path, not for desiredName subpath
                            break; // usable folder found, stop searching
                        }
                        Logger.Log("GetHomeFolder: No write access to existing target directory");
                    }
                    else
                    {
                        Logger.Log("GetHomeFolder: Target folder doesn't exist yet; creating...");
                        try
                        {
                            // Remains null if it fails
                            homeFolder = Directory.CreateDirectory(tempStr).FullName;
                            if (String.IsNullOrEmpty(desiredName)) cachedHomeFolder = homeFolder; // set cache only for home path, not for desiredName subpath

                            break; // usable folder found, stop searching
                        }
                        catch (Exception)
                        {
                            Logger.Log("GetHomeFolder: Failed to create target folder");
                            // skip to next possible default folder
                        }
                    }
                }

                // If all attempts failed, don't use home folder
                if (String.IsNullOrEmpty(homeFolder))
                {
                    Logger.Log("GetHomeFolder: All attempts failed to get a usable home folder");
                }

                return homeFolder;
            }
            catch (Exception e)
            {
                Logger.Log("GetHomeFolder: " + e.ToString());
                homeFolder = null;
                return homeFolder;
            }
            finally
            {
                Logger.Unindent();
                // Runs on every exit, including the early cache return, so the log always shows
                // the value actually returned.
                Logger.Log("GetHomeFolder: " + StringValueOrNullStr(homeFolder) + "...");
            }
        }

        /// <summary>
        /// Under IE Protected Mode the process runs at low integrity, where LocalLow is the
        /// writable per-user location, so it replaces the normal temp path.
        /// </summary>
        public static string GetTempPath()
        {
            if (Common.StartedFromIEProtectedMode)
            {
                return IE_GetLocalLowFolder();
            }
            return Path.GetTempPath();
        }

        /// <summary>
        /// SpecialFolder.Personal is the user's documents folder; LocalLow replaces it under IE
        /// Protected Mode, as in GetTempPath.
        /// </summary>
        public static string GetMyDocumentsFolder()
        {
            if (Common.StartedFromIEProtectedMode)
            {
                return IE_GetLocalLowFolder();
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        // this will return a directory named "workingFolderName" (or <CallingAppNameShort> if parameter is null or empty) in "parentFolder", and MOVE any existing "workingFolderName" directory
        public static string GetWorkingFolder(string parentFolder, string workingFolderName, Func<string, string, bool> onTargetFileExists = null)
        {
            // Computes the target parentFolder-independent path registryDataFolder\name, looks for
            // a legacy folder at up to four locations, zips and moves the first one found to the
            // target, and returns the target. Example with parent D, name X and no environment
            // setting: the candidates are D\X, D\<Long>\X, D\<Short>\X and D\AppData\<Short>\X,
            // and the target is D\AppData\<Short>\X.
            Logger.Log("GetWorkingFolder(" + parentFolder + ", " + StringValueOrNullStr(workingFolderName) + ")...");
            Logger.Indent();

            CheckInitialized();

            // A null name becomes empty so that the Path.Combine calls below never receive null.
            string name = String.IsNullOrEmpty(workingFolderName) ? String.Empty : workingFolderName;

            // this is the default result, if there is no need, no chance or no success to move a legacy folder
            string defaultFolder = Path.Combine(parentFolder, name);
            // ret starts as parentFolder\name, so an exception thrown before any later assignment
            // returns this path.
            string ret = defaultFolder;

            // add "<CallingAppNameLong>" to the parent path
            var Foldername = Path.Combine(parentFolder, CallingAppNameLong, name);
            string applicationDataFolderShortName = Path.Combine(parentFolder, CallingAppNameShort, name);
            // default application data folder, used if no folder is configured in the environment
            string applicationDataFolder = Path.Combine(parentFolder, "AppData", CallingAppNameShort);
            string applicationDataSubfolder = Path.Combine(applicationDataFolder, name);

            // determine the application data folder from the environment variables
            var registryKeyname = GetCallingApp() == eCallingApp.eToken ? "HomeFolderSigner" : "HomeFolderClient";
            String registryDataFolder = null;
            var val = GetEnvironmentVariable_Safe(registryKeyname, EnvironmentVariableTarget.Machine, false);
            if (!String.IsNullOrWhiteSpace(val))
                registryDataFolder = val;
            else
            {
                val = GetEnvironmentVariable_Safe(registryKeyname, EnvironmentVariableTarget.User, false);
                if (!String.IsNullOrWhiteSpace(val))
                    registryDataFolder = val;
            }

            // Without a configured folder, parent\AppData\<CallingAppNameShort> becomes the base
            // for the target.
            if (String.IsNullOrEmpty(registryDataFolder))
                registryDataFolder = applicationDataFolder;

            var legacyRegistryPath = Path.Combine(registryDataFolder, name);

            try
            {
                // If we can't access the configured folder, don't start migration, but return that folder
                try
                {
                    // GetAccessControl serves as a probe. UnauthorizedAccessException means the
                    // configured folder cannot be inspected, so that folder itself, without the
                    // name appended, is returned and no migration happens. Any other exception,
                    // such as the folder not existing, leads to creating it and continuing.
                    Directory.GetAccessControl(registryDataFolder);
                }
                catch (UnauthorizedAccessException e)
                {
                    Logger.Log("Could not access registry path " + registryDataFolder + ", message was: " + e.Message + ", not attempting any data migration");
                    ret = registryDataFolder;
                    return ret;
                }
                catch (Exception)
                {
                    Logger.Log("Registry folder '" + registryDataFolder + "' does not exist, creating it...");
                    Directory.CreateDirectory(registryDataFolder);
                }

                // Check, if any of the four paths exists
                DirectoryInfo workingDir = null;
                // defaultFolder counts as a legacy folder only with a non-empty name. With an
                // empty name it equals parentFolder itself, which always exists and would
                // otherwise be zipped and moved whole.
                if (!String.IsNullOrEmpty(name) && Directory.Exists(defaultFolder))
                {
                    Logger.Log("GetWorkingFolder: Already exists: " + defaultFolder);
                    workingDir = new DirectoryInfo(defaultFolder);
                }
                else if (Directory.Exists(Foldername))
                {
                    Logger.Log("GetWorkingFolder: Already exists: " + Foldername);
                    workingDir = new DirectoryInfo(Foldername);
                }
                else if (Directory.Exists(applicationDataFolderShortName))
                {
                    Logger.Log("GetWorkingFolder: Already exists: " + applicationDataFolderShortName);
                    workingDir = new DirectoryInfo(applicationDataFolderShortName);
                }
                else if (Directory.Exists(applicationDataSubfolder))
                {
                    // The AppData candidate is skipped when it is the target itself (compared
                    // case-insensitively), so a folder already in place is never moved onto
                    // itself.
                    if (!applicationDataSubfolder.EqualsIgnoreCase(legacyRegistryPath))
                    {
                        Logger.Log("GetWorkingFolder: Already exists: " + applicationDataSubfolder);
                        workingDir = new DirectoryInfo(applicationDataSubfolder);
                    }
                }

                if (workingDir != null)
                {
                    // An existing working folder was found, migrate (move) it to the final location
                    Logger.Log("GetWorkingFolder: Now zipping source folder...");
                    // A zip backup of the found folder goes to MigratedFiles.zip on the user's
                    // desktop before the move; false keeps an existing zip of that name. The
                    // result of neither step changes the returned path.
                    var success = workingDir.ZipTo(Environment.ExpandEnvironmentVariables("%userprofile%\\Desktop\\MigratedFiles.zip"),
                                                        false); // don't overwrite, if the target filename already exists

                    Logger.Log("GetWorkingFolder: Source folder zipped, now moving to target folder...");
                    // onTargetFileExists is passed on to MoveTo unchanged from GetHomeFolder.
                    success = workingDir.MoveTo(legacyRegistryPath, MoveOptions.None, onTargetFileExists);
                    ret = legacyRegistryPath;
                    return ret;
                }

                // so no legacy folder has been found, just return the default path and the caller will create it
                ret = legacyRegistryPath;

                return ret;
            }
            catch (Exception e)
            {
                // At this point ret still holds its first value, parentFolder\name, since every
                // later assignment is followed directly by a return.
                Logger.Log(e.ToString());
                return ret;
            }

            finally
            {
                Logger.Unindent();
                Logger.Log("GetWorkingFolder: " + ret + " <--- RETURNING");
            }
        }

        #endregion

        #region Http Helpers *********************************************************************

        /// <summary>
        /// Returns true once the header is applied. It returns false for a null request, an empty
        /// key or value, or any exception. The request is passed by ref but never reassigned.
        /// </summary>
        public static bool SetRequestHeader(ref HttpWebRequest request, string key, string value)
        {
            CheckInitialized();

            if (request == null)
            {
                Logger.Log("SetRequestHeader: request is null");
                return false;
            }
            if ((string.IsNullOrEmpty(key)) || (string.IsNullOrEmpty(value)))
            {
                Logger.Log("SetRequestHeader: Key or Value are empty");
                return false;
            }
            try
            {
                // Headers that carry credentials or cookies are logged masked, with the same
                // number of bullet characters as the value.
                var loggedValue = (key.Equals("Authorization", StringComparison.OrdinalIgnoreCase)
                    || key.Equals("Proxy-Authorization", StringComparison.OrdinalIgnoreCase)
                    || key.Equals("Cookie", StringComparison.OrdinalIgnoreCase)) ? HidePassword(value) : value;
                Logger.DebugLog(string.Format("SetRequestHeader: {0} --> {1}", key, loggedValue));

                // specially handle the reserved request headers
                if (key.Equals("Content-Type"))
                {
                    // HttpWebRequest throws ArgumentException when restricted headers go through
                    // Headers.Add, so these three are set through their properties. The key match
                    // is case-sensitive, so other casings reach Headers.Add, and if that throws
                    // the method returns false.
                    request.ContentType = value;
                }
                else if (key.Equals("User-Agent"))
                {
                    request.UserAgent = value;
                }
                else if (key.Equals("Connection"))
                {
                    // for the https keep alive option, kind of a hack
                    if (value.Equals("Keep-Alive"))
                    {
                        // HttpWebRequest.Connection rejects the value Keep-Alive, so that exact
                        // value is mapped to the KeepAlive flag instead.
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
                Logger.Log(string.Format("SetRequestHeader: Exception setting key '{0}': {1}", key, e.Message));
            }
            return false;
        }

        #endregion

        #region Misc Helpers *********************************************************************

        /// <summary>
        /// Returns the smaller argument unless it is negative, in which case it returns the other
        /// one. Examples: (3, 5) gives 3, (-1, 5) gives 5, and (-2, -1) gives -1, since no
        /// non-negative choice exists.
        /// </summary>
        public static int PositiveMin(int a, int b)
        {
            if (a < b)
            {
                return a < 0 ? b : a;
            }

            return b < 0 ? a : b;
        }

        /// <summary>
        /// Returns true only when the native check succeeds and reports Protected Mode. A failing
        /// HRESULT or an exception gives false.
        /// </summary>
        public static bool IE_IsInProtectedMode()
        {
            CheckInitialized();

            Logger.Indent();

            try
            {
                var ptrToProtectedModeBool = new Boolean();
                int thResult = Native.IEIsProtectedModeProcess(ref ptrToProtectedModeBool);

                Logger.Log("IsInProtectedMode: result=" + thResult + ", isInProtectedMode=" + ptrToProtectedModeBool);

                // An HRESULT of 0 is S_OK; any other result leaves the flag unused.
                if (thResult == 0) // call successful
                {
                    return ptrToProtectedModeBool;
                }
            }
            catch (Exception e)
            {
                Logger.Log("GetIsInProtectedMode: " + e.ToString());
            }
            finally
            {
                Logger.Unindent();
            }

            return false;
        }

        /// <summary>
        /// Returns the LocalLow known-folder path, or an empty string when the lookup fails or
        /// throws.
        /// </summary>
        public static string IE_GetLocalLowFolder()
        {
            CheckInitialized();

            Logger.Indent();

            var retVal = "";

            try
            {
                var ptrToPath = IntPtr.Zero;

                var uknownFolder_LocalAppDataLow = new Guid("{A520A1A4-1780-4FF6-BD18-167343C5AF16}"); //http://msdn.microsoft.com/en-us/library/windows/desktop/dd378457(v=vs.85).aspx

                // Flags 0 and a zero token request the folder of the current user.
                var result = Native.SHGetKnownFolderPath(uknownFolder_LocalAppDataLow, 0, IntPtr.Zero, out ptrToPath);
                if (result == 0)
                {
                    retVal = Marshal.PtrToStringUni(ptrToPath);
                    Logger.Log("SHGetKnownFolderPath: " + retVal);
                }

                // SHGetKnownFolderPath allocates the string with the COM task allocator, so it is
                // freed here after PtrToStringUni has copied it, including when the call failed
                // but set a pointer.
                if (ptrToPath != IntPtr.Zero) Marshal.FreeCoTaskMem(ptrToPath); // free the memory allocated by the native API

                return retVal;
            }
            catch (Exception e)
            {
                Logger.Log("SHGetKnownFolderPath: " + e.ToString());
            }
            finally
            {
                Logger.Unindent();
            }
            return retVal;
        }

        public static void DEBUG_DisplayReadyMessageBox(IWin32Window owner, string overrideMessage = null, string overrideTitle = null)
        {
        }

        /// <summary>
        /// Masks the end of the part before '@' and keeps the '@' part. Null gives null, and
        /// whitespace-only gives an empty string.
        /// </summary>
        public static string HideUserName(string userName)
        {
            if (userName == null) return null;
            if (userName.Trim().Length == 0) return "";
            var index = userName.IndexOf('@');
            var namePart = index == -1 ? userName : userName.Substring(0, index);
            var providerPart = index == -1 ? "" : userName.Substring(index);
            // Stars cover the name length minus 2, clamped to 1..7. Examples: abcdef gives ab****,
            // ab gives a*, a gives *, and a 12-character name keeps 5 characters and gets 7 stars.
            var permidlen = Math.Max(1, Math.Min(7, namePart.Length - 2));
            var builder = new StringBuilder();
            builder.Append(userName.Substring(0, namePart.Length - permidlen));
            for (var i = 0; i < permidlen; i++) builder.Append('*');
            builder.Append(providerPart);
            return builder.ToString();
        }

        /// <summary>
        /// Produces one bullet per character, so the masked string is as long as the input. Null or
        /// empty gives an empty string.
        /// </summary>
        public static string HidePassword(string password)
        {
            if (string.IsNullOrEmpty(password)) return string.Empty;
            var builder = new StringBuilder();
            for (var i = 0; i < password.Length; i++) builder.Append("•");
            return builder.ToString();
        }

        /// <summary>
        /// Parses hex with optional dashes. A trailing odd character is ignored because of the
        /// integer division. A null input or a non-hex character makes an exception, and the method
        /// returns null.
        /// </summary>
        public static byte[] HexToBytes(String Input)
        {
            byte[] Result;
            try
            {
                Input = Input.Replace("-", "");
                int NumberChars = Input.Length;
                byte[] Bytes = new byte[NumberChars / 2];
                for (int i = 0; i < NumberChars / 2; i += 1)
                    Bytes[i] = (byte)((16 * Uri.FromHex(Input[2 * i])) + Uri.FromHex(Input[2 * i + 1]));
                Result = Bytes;
            }
            catch
            {
                Result = null;
            }
            return Result;
        }

        /// <summary>
        /// BitConverter gives uppercase pairs joined by dashes, e.g. "0A-FF". useDashes false gives
        /// "0AFF", and lowerCase gives "0a-ff". An empty array gives an empty string.
        /// </summary>
        public static string BytesToHex(byte[] bytes, bool useDashes = true, bool lowerCase = false)
        {
            var hex = BitConverter.ToString(bytes);
            if (!String.IsNullOrEmpty(hex))
            {
                if (!useDashes) hex = hex.Replace("-", "");
                if (lowerCase) hex = hex.ToLower();
            }
            return hex;
        }

        #endregion

        #region Cookie Handling ******************************************************************

        /// <summary>
        /// Builds a Cookie from one Set-Cookie value. It returns null for empty input, for a
        /// missing name, or when parsing throws.
        /// </summary>
        public static Cookie CookieFromString(String setCookieString)
        {
            string path = null, domain = null, name = null, value = null;
            DateTime expires = DateTime.MinValue;

            if (String.IsNullOrEmpty(setCookieString))
                return null;

            try
            {
                // Replace removes the prefix wherever it occurs, not only at the start.
                String value1 = setCookieString.Replace("Set-Cookie: ", "");
                var split = value1.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var part in split)
                {
                    var _s = part.Trim();
                    if (_s.Equals("HttpOnly"))
                        continue;
                    if (_s.Equals("Secure"))
                        continue;
                    if (_s.Equals("SameSite=None"))
                        continue;
                    // Only segments with exactly one '=' are used, so a segment whose value itself
                    // contains '=' is dropped. Key names are matched case-sensitively.
                    var split2 = _s.Split(new Char[] { '=' }, StringSplitOptions.None);
                    if (split2 != null && split2.Length == 2)
                    {
                        var key1 = split2[0];
                        var value2 = split2[1];

                        if (key1.Equals("path"))
                            path = value2;
                        else if (key1.Equals("domain"))
                            domain = value2;
                        else if (key1.Equals("SameSite=None"))
                        {
                            // ignored attribute
                        }
                        else if (key1.Equals("expires"))
                        {
                            // specifies the cookie expiration date
                            DateTime.TryParse(split2[1], out expires);
                        }
                        else if (String.IsNullOrEmpty(name)) // this is the actual name and value pair
                        {
                            // The first key=value pair that is not a known attribute becomes the
                            // cookie's name. Later unrecognized pairs, such as Max-Age, are
                            // dropped.
                            name = key1;
                            value = value2;
                        }
                    }
                }

                if (String.IsNullOrEmpty(name))
                    return null;

                var cookie = new Cookie(name, (value != null) ? value : "");
                if (!String.IsNullOrEmpty(domain))
                    cookie.Domain = domain;
                if (!String.IsNullOrEmpty(path))
                    cookie.Path = path;
                if (!expires.Equals(DateTime.MinValue))
                    cookie.Expires = expires;
                return cookie;
            }
            catch (Exception e)
            {
                Logger.Log("Util.CookieFromString error parsing: " + e.ToString());
                return null;
            }
        }

        #endregion

        #region Misc Functions *******************************************************************

        /// <summary>
        /// The Uri constructor throws for relative or malformed strings, and this overload does not
        /// catch that.
        /// </summary>
        public static String GetUriParameter(String uri, String paramName)
        {
            if (String.IsNullOrEmpty(uri) || String.IsNullOrEmpty(paramName)) return null;
            return GetUriParameter(new Uri(uri), paramName);
        }

        /// <summary>
        /// Returns the value of the first query pair whose name matches, case-insensitively. It
        /// returns null when the query is empty or only a "?" or when nothing matches.
        /// </summary>
        public static String GetUriParameter(Uri uri, String paramName)
        {
            if (uri == null || String.IsNullOrEmpty(paramName)) return null;
            if (!String.IsNullOrEmpty(uri.Query))
            {
                String query = uri.Query;
                if (query.StartsWith("?"))
                {
                    if (query.Length == 1) return null;
                    query = query.Substring(1);
                }
                string[] pairs = query.Split(new Char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string P in pairs)
                {
                    // The prefix includes "=", so name "id" does not match "idx=1". Example:
                    // "?a=1&b=2" with "B" returns "2".
                    if (P.StartsWith(paramName + "=", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The value is returned as it appears in Uri.Query, without URL decoding,
                        // and may be empty for "a=".
                        return P.Substring(P.IndexOf('=') + 1);
                    }
                }

            }
            return null;
        }

        public static String GetOnOffString(bool bValue)
        {
            return (!bValue) ? "Off" : "On";
        }

        /// <summary>
        /// Adds up every value of the enum. For flags 1, 2 and 4 the sum is 7, the mask of all
        /// flags; duplicated values are counted twice. Any exception gives 0.
        /// </summary>
        public static long ComputeEnumSum(Type enumeration)
        {
            long retVal = 0;
            try
            {
                var Vals = Enum.GetValues(enumeration);
                foreach (int enumValue in Vals)
                {
                    retVal += enumValue;
                }
            }
            catch (Exception)
            {
                retVal = 0;
            }
            return retVal;
        }

        /// <summary>
        /// The first line checks the closed range; the next two drop an excluded end. Example:
        /// value 5, from 5 with includeFrom false gives false.
        /// </summary>
        public static bool FitsInterval(int value, int from, bool includeFrom, int to, bool includeTo)
        {
            bool retVal = (value >= from) && (value <= to);
            retVal = retVal && ((includeFrom) ? (value >= from) : (value > from));
            retVal = retVal && ((includeTo) ? (value <= to) : (value < to));

            return retVal;
        }

        /// <summary>
        /// Join a list of strings by using a give separator using String.Join together with a few checks.
        /// </summary>
        /// <param name="list">The list of strings which should be joined</param>
        /// <param name="separator">The separator which should be used. If none is given "|" is used as default.</param>
        /// <returns>The string based on the list of strings joined by the separator. Returns a marker text when given an uninitialized or an empty list.</returns>
        public static string ListToString(List<string> list, string separator = "|")
        {
            if (list == null)
            {
                return "NULL";
            }

            return list.Count == 0 ? "EMPTY" : string.Join(separator, list);
        }

        public static bool IsNullOrEmpty<T>(ref T[] array)
        {
            return ((array == null) || (array.Length == 0));
        }

        /// <summary>
        /// Count() walks the whole sequence when it is not a collection.
        /// </summary>
        public static bool IsNullOrEmpty<T>(IEnumerable<T> en)
        {
            return ((en == null) || (en.Count() == 0));
        }

        public static bool IsNullOrEmpty(XmlNodeList list)
        {
            return (list == null) || (list.Count == 0);
        }

        /// <summary>
        /// Returns defaultValue when the key is absent. A null dictionary or a null key throws.
        /// </summary>
        public static V GetValueOrDefault<K, V>(Dictionary<K, V> dict, K key, V defaultValue = default(V))
        {
            V value;
            return dict.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Returns Base64 of the UTF-8 text name:password, without a "Basic " prefix. Example: a
        /// and b give "a:b", which encodes to YTpi. An empty name or password gives an empty
        /// string.
        /// </summary>
        public static string CreateBasicAuthValue(string name, string password)
        {
            CheckInitialized();

            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                return "";
            }
            string authstring = name + ":" + password;
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(authstring));
        }

        /// <summary>
        /// This operates by taking two 16 char strings, a fixed first number and a DateTime.Now.Ticks that's either started from or trimmed to 16 chars.
        /// These strings are then concatenated with a fixed secret to create an input for SHA256. The resulting hash is appended to the concatenated first 32 chars,
        /// and the value is encoded to a Base64 resulting string.
        /// </summary>
        /// <returns></returns>
        public static string GetLTDXRT()
        {
            CheckInitialized();

            string firstNumber = "9685376225886417".Substring(0, 16);
            // DateTime.Now uses local time. Its tick count is currently longer than 16 digits, so
            // only the last 16 digits are kept.
            string modifiedTicksString = DateTime.Now.Ticks.ToString();
            if (modifiedTicksString.Length > 16)
            {
                modifiedTicksString = modifiedTicksString.Substring(modifiedTicksString.Length - 16);
            }
            else
            {
                modifiedTicksString = modifiedTicksString.PadLeft(16, '0');
            }

            string SECURITY = "ywWGWW53dgaj152VualEIy83itibiTsn";
            string input = firstNumber + modifiedTicksString + SECURITY;
            byte[] data = System.Text.Encoding.UTF8.GetBytes(input);

            //Hash the bytes
            SHA256 sha = new SHA256Managed();

            byte[] shaHash = sha.ComputeHash(data);

            // Concatenate SHA hash onto first number and ticks, and convert these 64 bytes to Base64 to create the output
            byte[] output = new byte[64];
            // The first 32 characters are all ASCII digits, so UTF-8 gives exactly 32 bytes. They
            // are followed by the 32-byte SHA-256 hash, and the 64 bytes encode to 88 Base64
            // characters.
            Array.Copy(System.Text.Encoding.UTF8.GetBytes(firstNumber + modifiedTicksString), 0, output, 0, 32);
            Array.Copy(shaHash, 0, output, 32, 32);
            return Convert.ToBase64String(output);
        }

        #endregion

        #region Proxy Handling *******************************************************************

        /// <summary>
        /// Sets the client's proxy from Common.ProxySettings and returns the same client instance,
        /// or null when the client is null.
        /// </summary>
        public static TElHTTPSClient ApplyProxy(ref TElHTTPSClient client, string url)
        {
            Logger.Log("ApplyProxy(" + StringValueOrNullStr(url) + ")...");
            Logger.Indent();

            if (client == null)
            {
                Logger.Log("ApplyProxy: client is null");
                return null;
            }

            try
            {
                Logger.Log("ApplyProxy: config mode == " + Common.ProxySettings.Mode);
                if (Common.ProxySettings.Mode == ProxySettings.ProxyMode.NO_PROXY)
                {
                    Logger.Log("ApplyProxy: NOT using a proxy for communication");
                    client.UseHTTPProxy = false;
                }
                else if (Common.ProxySettings.Mode == ProxySettings.ProxyMode.CUSTOM_PROXY && !string.IsNullOrEmpty(Common.ProxySettings.URL))
                {
                    // This branch needs a non-empty URL. CUSTOM_PROXY with an empty URL falls
                    // through to the system-proxy branch below.
                    Logger.Log("ApplyProxy: we're running inside a browser and using configured SBHTTPSClient proxy settings");
                    var proxyUrl = new Uri(Common.ProxySettings.URL);

                    // Uri.Port supplies the scheme's default port when the URL names none, for
                    // example 80 for http.
                    client.HTTPProxyHost = proxyUrl.Host;
                    client.HTTPProxyPort = proxyUrl.Port;
                    client.UseHTTPProxy = true;

                    if (!string.IsNullOrEmpty(Common.ProxySettings.Username))
                    {
                        client.HTTPProxyAuthentication = 1; // basic authentication
                        client.HTTPProxyUsername = Common.ProxySettings.Username;
                        client.HTTPProxyPassword = Common.ProxySettings.Password;
                    }
                }
                else
                {
                    Logger.Log("ApplyProxy: we are using local proxy");
                    // Default is Use System Proxy
                    var proxyUrl = GetSystemProxyUri(url);
                    // A null result from GetSystemProxyUri means the request goes out directly.
                    if (proxyUrl == null)
                    {
                        client.UseHTTPProxy = false;
                    }
                    else
                    {
                        // Proxy is used, configure accordingly
                        client.UseHTTPProxy = true;
                        client.HTTPProxyHost = proxyUrl.Host;
                        client.HTTPProxyPort = proxyUrl.Port;
                        client.HTTPProxyAuthentication = 3;
                    }
                }

                if (client.UseHTTPProxy)
                {
                    Logger.Log(string.Format("ApplyProxy: using proxy {0}:{1}", client.HTTPProxyHost, client.HTTPProxyPort));
                }
            }
            catch (Exception e)
            {
                Logger.Log("ApplyProxy: " + e.ToString());
                Logger.Log("ApplyProxy: using no proxy for communication due to Exception");
                // Any failure while reading settings or parsing the proxy URL leaves the client
                // without a proxy.
                client.UseHTTPProxy = false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("ApplyProxy: <--- RETURNING");
            }
            return client;
        }
        #endregion

    }
}
