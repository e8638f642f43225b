/*
 * Static helpers in the partial Util class for three jobs: mapping a PDF rectangle into rotated,
 * crop-box-relative page coordinates with pdftron page matrices; reading proxy configuration from
 * RegistrySettings.Proxy and setting process-wide .NET networking options; and file-system and
 * string helpers for moving install-folder content, cleaning names, shortening text and resolving
 * a known folder. Most methods write their steps through Logging.Logger, using Indent and Unindent
 * to nest the output. LoadProxySettings loads the shared RegistrySettings.Proxy store first and
 * reads all later values from it, including the encrypted password it passes to Unprotect and
 * ReEncryptInRegistry.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// Transforms rect in place, since pdftron.PDF.Rect is a reference type whose fields are
        /// overwritten; ref also lets a caller see the same object. The rotation step runs first
        /// and the crop-box shift second, so the shift is applied to already rotated coordinates.
        /// </summary>
        public static void GetRotatedRectangle(pdftron.PDF.Page.Rotate displayRotation, pdftron.PDF.Page page, ref pdftron.PDF.Rect rect, bool checkPageBoxes, bool log = true)
        {
            // page?.GetIndex() keeps the log call from throwing when page is null, because the
            // null check comes after this line.
            Logging.Logger.LogIf(log, string.Format("Util.GetRotatedRectangle: displayRotation={0}, page={1}, rect={2}", displayRotation, page?.GetIndex(), RectToString(rect)));
            // The matching UnindentIf is in the finally block, so the early returns below still
            // restore the log indentation.
            Logging.Logger.IndentIf(log);

            try
            {
                // A null page or rect leaves rect unchanged and returns without an exception.
                if (page == null)
                {
                    Logging.Logger.LogIf(log, "page has null value");
                    return;
                }

                if (rect == null)
                {
                    Logging.Logger.LogIf(log, "rect has null value");
                    return;
                }

                // Provedeme transformaci jen pokud bude nutná. Pokud je /Rotate == 0 a displayRotation == 0, tak transformace nebude nutná.
                pdftron.PDF.Page.Rotate rotateProperty = page.GetRotation();
                Logging.Logger.LogIf(log, string.Format("rotateProperty={0}", rotateProperty));
                // Only when both the page's /Rotate entry and the requested display rotation are
                // zero is the rectangle left in its original coordinates.
                if (rotateProperty == pdftron.PDF.Page.Rotate.e_0 && displayRotation == pdftron.PDF.Page.Rotate.e_0)
                {
                    Logging.Logger.LogIf(log, "No rotation transformation needed");
                }
                else
                {
                    // The corners are copied to locals because Matrix2D.Mult takes ref doubles and
                    // cannot write to the Rect properties directly.
                    double x1 = rect.x1;
                    double x2 = rect.x2;
                    double y1 = rect.y1;
                    double y2 = rect.y2;

                    Logging.Logger.LogIf(log, "GetDefaultMatrix(false, pdftron.PDF.Page.Box.e_crop, displayRotation)");
                    // With no display rotation, the parameterless default matrix is used, so only
                    // the page's own rotation applies; otherwise the matrix is built for the crop
                    // box with displayRotation.
                    pdftron.Common.Matrix2D rectMatrix = displayRotation == pdftron.PDF.Page.Rotate.e_0 ? page.GetDefaultMatrix() : page.GetDefaultMatrix(false, pdftron.PDF.Page.Box.e_crop, displayRotation);

                    // Each corner is transformed separately, so after a 90 or 270 degree turn x1
                    // may be greater than x2; the corners are not re-ordered.
                    rectMatrix.Mult(ref x1, ref y1);
                    rectMatrix.Mult(ref x2, ref y2);

                    rect.x1 = x1;
                    rect.x2 = x2;
                    rect.y1 = y1;
                    rect.y2 = y2;
                }

                // This step makes the rectangle relative to the crop box origin. The media box is
                // only logged and plays no part in the result.
                if (checkPageBoxes)
                {
                    pdftron.PDF.Rect mediaBox = page.GetBox(pdftron.PDF.Page.Box.e_media);
                    Logging.Logger.LogIf(log, null != mediaBox
                        ? $"MediaBox: {RectToString(mediaBox)}"
                        : "MediaBox rect has null value");

                    pdftron.PDF.Rect cropBox = page.GetBox(pdftron.PDF.Page.Box.e_crop);
                    Logging.Logger.LogIf(log, null != cropBox
                        ? $"CropBox: {RectToString(cropBox)}"
                        : "CropBox rect has null value");


                    // With a missing crop box both offsets stay 0, and the shifts below are
                    // skipped.
                    double cMinX = 0, cMinY = 0;

                    if (null != cropBox)
                    {
                        // Min is used because a box may store its corners in either order.
                        cMinX = Math.Min(cropBox.x1, cropBox.x2);
                        cMinY = Math.Min(cropBox.y1, cropBox.y2);
                    }

                    if (Math.Abs(cMinX) > 0)
                    {
                        Logging.Logger.LogIf(log, $"Right-shifting for translate-X ({cMinX})...");
                        // Example: a crop box from x=36 to x=576 gives cMinX=36, so a rect from
                        // x=100 to x=200 becomes 64 to 164.
                        rect.x1 = rect.x1 - cMinX;
                        rect.x2 = rect.x2 - cMinX;
                    }

                    if (Math.Abs(cMinY) > 0)
                    {
                        Logging.Logger.LogIf(log, $"Right-shifting for translate-Y ({cMinY})...");
                        rect.y1 = rect.y1 - cMinY;
                        rect.y2 = rect.y2 - cMinY;
                    }
                }

                Logging.Logger.LogIf(log, $"Rectangle now: {RectToString(rect)}");
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown unchanged, so callers still see the
                // failure.
                Logging.Logger.LogIf(log, string.Format("Util.GetRotatedRectangle exit with info: {0}", e));
                throw;
            }
            finally
            {
                Logging.Logger.UnindentIf(log);
                Logging.Logger.LogIf(log, "...done");
            }
        }

        public static string RectToString(pdftron.PDF.Rect rect)
        {
            // Rounds to two decimals for logging only, e.g. x1=10.456 becomes 10.46, giving output
            // such as "[10.46,20] : [30,40]".
            return rect == null ? "rect has null value" : $"[{Math.Round(rect.x1, 2)},{Math.Round(rect.y1, 2)}] : [{Math.Round(rect.x2, 2)},{Math.Round(rect.y2, 2)}]";
        }

        /// <summary>
        /// Builds a ProxySettings object from the registry. If the registry read fails, it falls
        /// back to IE_PROXY instead of throwing.
        /// </summary>
        public static ProxySettings LoadProxySettings(eCallingApp app)
        {
            Logging.Logger.Log($"Util.LoadProxySettings for {app}");

            Logging.Logger.Indent();

            ProxySettings proxySettings = new ProxySettings();

            try
            {
                bool isSetSspecialCredentials = false;

                Logging.Logger.Log($"RegistrySettings[{app}].Load() ...");
                // Load must run before any RegistrySettings.Proxy property is read, because all
                // later values, including LoadedFromHKLM, come from this call.
                RegistrySettings.Proxy.Load();

                int proxyNum = RegistrySettings.Proxy.ModeInt;
                // A value of -1 and any value outside the ProxyMode enum both leave
                // proxySettings.Mode at the value the new ProxySettings started with; only the log
                // line differs.
                if (proxyNum == -1)
                {
                    // Mode is not available
                    Logging.Logger.Log("Mode is not available");
                }
                else if (Enum.IsDefined(typeof(ProxySettings.ProxyMode), proxyNum))
                {
                    // Is deifined value
                    proxySettings.Mode = (ProxySettings.ProxyMode)proxyNum;

                    Logging.Logger.Log($"{(RegistrySettings.Proxy.LoadedFromHKLM ? "HKLM" : "HKCU")}.Mode: 1 - CUSTOM_PROXY; 2 - IE_PROXY; 0 - NO_PROXY; {proxySettings.Mode}");
                }
                else
                {
                    // Is not deifined value
                    Logging.Logger.Log($"{(RegistrySettings.Proxy.LoadedFromHKLM ? "HKLM" : "HKCU")}.Mode: {proxyNum}");
                }

                Logging.Logger.Log($"proxySettings.Mode = {proxySettings.Mode}");

                proxySettings.URL = RegistrySettings.Proxy.URL;

                // Normalises the mode. NO_PROXY is turned into IE_PROXY, and CUSTOM_PROXY without
                // a URL also falls back to IE_PROXY. Credentials are read only for IE_PROXY and
                // for CUSTOM_PROXY with a URL.
                switch (proxySettings.Mode)
                {
                    case ProxySettings.ProxyMode.NO_PROXY:

                        Logging.Logger.Log($"Mode {ProxySettings.ProxyMode.NO_PROXY} -> Change to {ProxySettings.ProxyMode.IE_PROXY}");
                        proxySettings.Mode = ProxySettings.ProxyMode.IE_PROXY;
                        break;

                    case ProxySettings.ProxyMode.CUSTOM_PROXY:

                        if (string.IsNullOrEmpty(proxySettings.URL))
                        {
                            Logging.Logger.Log($"Mode {ProxySettings.ProxyMode.CUSTOM_PROXY} -> Change to {ProxySettings.ProxyMode.IE_PROXY}");
                            proxySettings.Mode = ProxySettings.ProxyMode.IE_PROXY;
                        }
                        else
                        {
                            isSetSspecialCredentials = true;
                        }

                        break;

                    case ProxySettings.ProxyMode.IE_PROXY:
                        isSetSspecialCredentials = true;
                        break;
                }

                if (isSetSspecialCredentials)
                {
                    Logging.Logger.Log("NTLM ...");

                    proxySettings.Username = RegistrySettings.Proxy.UserName;
                    if (proxySettings.Username == null)
                    {
                        Logging.Logger.Log($"Username not exists");
                    }
                    else
                    {
                        Logging.Logger.Log($"Username = {StringValueOrNullStr(proxySettings.Username)}");
                    }

                    // An empty string is skipped without a log line; only a null value logs that
                    // no password exists.
                    string encryptedPass = RegistrySettings.Proxy.EncryptedPassword;
                    if (!string.IsNullOrEmpty(encryptedPass))
                    {
                        bool wasReEncrypted;
                        // The data protection scope follows the hive the settings came from:
                        // LocalMachine for HKLM, CurrentUser for HKCU. The same hive and scope are
                        // used when the value is written back.
                        proxySettings.Password = Unprotect(encryptedPass, Constants.REG_ENT_PROXY_PASS, out wasReEncrypted, RegistrySettings.Proxy.LoadedFromHKLM ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser);
                        if (wasReEncrypted)
                        {
                            // When Unprotect reports that the value was re-encrypted, the
                            // decrypted password is protected again and stored under the same
                            // hive's proxy key. The returned flag is not checked.
                            bool success = ReEncryptInRegistry(
                                RegistrySettings.Proxy.LoadedFromHKLM ? GetHKLMKeyFor(app) : GetHKCUKeyFor(app), Constants.RegPathMinBase + Constants.REG_PROXY,
                                proxySettings.Password, Constants.REG_ENT_PROXY_PASS,
                                RegistrySettings.Proxy.LoadedFromHKLM ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser);
                        }
                    }
                    else if (encryptedPass == null)
                    {
                        Logging.Logger.Log($"Password not exists");
                    }
                }

                if (proxySettings.Mode == ProxySettings.ProxyMode.NO_PROXY)
                {
                    // nech to jak je - není proxy -> není co řešit
                }
                else
                {
                    // Any positive Compat value turns on HTTP/1.0 compatibility. It also switches
                    // off Expect100Continue on ServicePointManager, which affects every later
                    // request in the process, not just this proxy.
                    int compat = RegistrySettings.Proxy.Compat;
                    if (compat > 0)
                    {
                        Logging.Logger.Log($"Setting HTTP10Compatibility and Expect100Continue because Proxy.Compat overload default");
                        proxySettings.HTTP10Compatibility = true;

                        System.Net.ServicePointManager.Expect100Continue = false;
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Logger.Log($"readProxySettings exit with info: {e.ToString()}");
                Logging.Logger.Log($"Returning proxy settings with mode {ProxySettings.ProxyMode.IE_PROXY}");

                // Any exception during loading leaves the fields read so far in place, but forces
                // the mode to IE_PROXY.
                proxySettings.Mode = ProxySettings.ProxyMode.IE_PROXY;
            }

            // Kompatibilita se starou verzí, kdy SA nebrala Proxy Settings kterým se nastaví Default Proxy pro .Net,
            // ale nasetovávala to ručně podle .ini souboru a registrů settings.
            if (proxySettings.Mode == ProxySettings.ProxyMode.IE_PROXY)
            {
                // The test URI is only a probe: GetProxy returns the same URI when the system
                // proxy would bypass it, which is read as having no proxy.
                Uri testUri = new Uri("http://DSigProbe.Test");

                // The result is only logged; the returned settings are not changed by this probe.
                Uri addr = System.Net.WebRequest.DefaultWebProxy.GetProxy(testUri);

                if (addr == null || addr.Host.Equals(testUri.Host))
                {
                    Logging.Logger.Log($"No proxy read from OS");
                }
                else
                {
                    Logging.Logger.Log($"{ProxySettings.ProxyMode.IE_PROXY} mode, obtaining {addr.Host} @ {addr.Port}");
                }
            }

            Logging.Logger.Unindent();

            Logging.Logger.Log("Util.LoadProxySettings ... done");
            return proxySettings;
        }

        /// <summary>
        /// Adds or removes protocol flags on the process-wide ServicePointManager.SecurityProtocol,
        /// keeping flags that are already set. Exceptions are logged and not rethrown.
        /// </summary>
        public static void SetSecurityProtocol()
        {
            Logging.Logger.Log("Util.SetSecurityProtocol");
            Logging.Logger.Indent();

            try
            {
                // Each bit of proto selects one protocol: 32 and 16 and 8 add protocols, while a
                // clear 4 or 2 removes one. With 62 (32+16+8+4+2) every tested bit is set, so this
                // run only adds Tls13, Tls12 and Tls11.
                Int16 proto = 62;

                Logging.Logger.Log($"HKLM.SecurityProtocol/HKCU.SecurityProtocol(registry key on HTTP Client .NET section) = {proto}");

                bool sp_use_tls12_DotNet4plus = (proto & 32) > 0;
                if (sp_use_tls12_DotNet4plus)
                {
                    Logging.Logger.Log($"Provide use of TLS1.2 - DotNet 4+");

                    //https://docs.microsoft.com/en-us/dotnet/framework/network-programming/tls
                    System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls13;
                }


                bool sp_use_tls12 = (proto & 16) > 0;
                if (sp_use_tls12)
                {
                    Logging.Logger.Log($"Provide use of TLS1.2");

                    System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;
                }

                bool sp_use_tls11 = (proto & 8) > 0;
                if (sp_use_tls11)
                {
                    Logging.Logger.Log($"Provide use of TLS1.1");

                    System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11;
                }

                bool sp_use_tls10 = (proto & 4) > 0;
                if (!sp_use_tls10)
                {
                    Logging.Logger.Log($"Avoid use of TLS1.0");

                    // &= ~flag removes only that protocol and keeps the others already enabled.
                    System.Net.ServicePointManager.SecurityProtocol &= ~System.Net.SecurityProtocolType.Tls;
                }

                bool sp_use_ssl3 = (proto & 2) > 0;
                if (!sp_use_ssl3)
                {
                    Logging.Logger.Log($"Avoid use of SSL3.0");

                    System.Net.ServicePointManager.SecurityProtocol &= ~System.Net.SecurityProtocolType.Ssl3;
                }
            }
            catch (Exception e)
            {
                Logging.Logger.Log($"Util.SetSecurityProtocol exit with info: {e.ToString()}");
            }
            finally
            {
                Logging.Logger.Unindent();
            }
        }

        /// <summary>
        /// Synchronizuje složku "installFolderName" se složkou "targetFolder" zároveň s tím, že žádné soubory v "targetFolder" nepřepisuje (MoveOptions.KeepExisting)
        /// Vrací dojde-li k tomu, že se MŮŽE operovat dál. v targetFolder... vrátí targetFolder. Pokud není jasné -> vrátí installFolder.
        /// </summary>
        public static string MoveFromInstallPathToUser(string folderName, string fileName, string targetFolder, Func<string, string, bool> onTargetFileExists = null)
        {
            // The path is built by plain concatenation: base directory (or ".\" when empty), then
            // folderName plus a backslash, then fileName. Empty parts are simply left out.
            string sourcePath =
                string.Concat(string.IsNullOrEmpty(AppDomain.CurrentDomain.BaseDirectory) ? @".\" : AppDomain.CurrentDomain.BaseDirectory,
                string.IsNullOrEmpty(folderName) ? string.Empty : folderName + @"\",
                string.IsNullOrEmpty(fileName) ? string.Empty : fileName);

            // With no fileName, the whole folder is moved with KeepNewerFiles. The target folder
            // is returned unless MoveTo reports failure. It is also returned when the source
            // folder does not exist.
            if (string.IsNullOrEmpty(fileName))
            {
                if (Directory.Exists(sourcePath))
                {
                    if (!new DirectoryInfo(sourcePath).MoveTo(targetFolder, MoveOptions.KeepNewerFiles, onTargetFileExists))
                    {
                        return sourcePath;
                    }
                }

                return targetFolder;
            }


            string targetPath = Path.Combine(targetFolder, fileName);
            if (File.Exists(sourcePath))
            {
                // When a callback is given, it is called whenever the source file exists, not only
                // when the target exists, and this method does not move the file itself. A false
                // result keeps the caller on the source path.
                if (onTargetFileExists != null)
                {
                    if (!onTargetFileExists(sourcePath, targetPath))
                    {
                        return sourcePath;
                    }
                }
                else
                {
                    try
                    {
                        // RethrowException turns a failed move into an exception, so the catch
                        // below can return the source path instead of the target.
                        bool move = Move(sourcePath, targetPath, MoveOptions.RethrowException | MoveOptions.KeepNewerFiles);
                    }
                    catch (Exception ex)
                    {
                        Logging.Logger.Log($"Util.MoveFromInstallPath excepted while moving {fileName} to {targetFolder}: {ex.ToString()}");
                        return sourcePath;
                    }
                }
            }

            // Also returned when the source file does not exist, on the assumption that the file
            // is already in the target folder.
            return targetPath;
        }

        /// <summary>
        /// Always returns a path ending in a backslash: null gives "\", "C:\data" gives "C:\data\",
        /// and "C:\data\" is returned unchanged.
        /// </summary>
        public static string EnsureTerminatingSlash(string path)
        {
            if(path == null)
            {
                return @"\";
            }

            if(path.EndsWith(@"\"))
            {
                return path;
            }

            return path + @"\";
        }

        /// <summary>
        /// Get realm from header value of www-auth
        /// </summary>
        public static string GetRealm(string wwwAuth)
        {
            if (!string.IsNullOrWhiteSpace(wwwAuth))
            {
                // Requires a space before realm=, and realmIdx > 0 means a scheme must come first,
                // so a header that starts with "realm=" returns null.
                int realmIdx = wwwAuth.IndexOf(" realm=");

                if (realmIdx > 0)
                {
                    // 6 + 1 is the length of " realm=", so the result starts right after the
                    // equals sign. Everything to the end of the header is kept, apart from one
                    // trailing quote.
                    string realPart = wwwAuth.Substring(realmIdx + 6 + 1);

                    if (realPart.EndsWith("\""))
                        realPart = realPart.Substring(0, realPart.Length - 1);

                    return realPart;
                }
            }

            return null;
        }

        /// <summary>
        /// http://stackoverflow.com/a/19051627 
        /// </summary>
        public static string ReplaceInvalidFileNameCharacters(string where, char byWhat)
        {
            // A null input is returned as null; an empty string is returned unchanged.
            if (where == null)
                return where;

            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();

            // If the replacement character is itself invalid in a file name, '_' is used instead.
            // For example, "a/b" with '/' as the replacement becomes "a_b".
            var c = invalidFileNameChars.Contains(byWhat) ? '_' : byWhat;

            string result = where;
            foreach (char invalidChar in invalidFileNameChars)
            {
                result = result.Replace(invalidChar, c);
            }

            // The log line is written only when at least one character was replaced.
            if (!result.EqualsIgnoreCase(where))
            {
                Logging.Logger.Log($"Util.ReplaceInvalidFileNameCharacters Replacing invalid chars in {@where} as {result}");
            }

            return result;
        }

        public static string ReplaceInvalidPathCharacters(string where, char byWhat)
        {
            if (where == null)
                return where;

            // GetInvalidPathChars does not include directory separators, so a full path keeps its
            // backslashes while other invalid characters are replaced.
            char[] invalidPathChars = Path.GetInvalidPathChars();

            var c = invalidPathChars.Contains(byWhat) ? '_' : byWhat;

            string result = where;
            foreach (char invalidChar in invalidPathChars)
            {
                result = result.Replace(invalidChar, c);
            }

            if (!result.EqualsIgnoreCase(where))
            {
                Logging.Logger.Log($"Util.ReplaceInvalidPathCharacters Replacing invalid chars in {@where} as {result}");
            }

            return result;
        }

        /// <summary>
        /// Only shortens text longer than 2 * chunkSize. Example with "abcdefghij" and chunkSize 3:
        /// mode 0 gives "...hij", mode 1 gives "abc...hij", and mode 2 gives "abc...". Any other
        /// mode, or a shorter input, returns the input unchanged. A null input gives an empty
        /// string.
        /// </summary>
        public static string Ellipsize(string input, int chunkSize, int mode = 1)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            // chunkSize must not be negative: a negative value passes this test and makes
            // Substring throw.
            if (input.Length > (2 * chunkSize))
            {
                if (mode == 0)
                    return "..." + input.Substring(input.Length - (chunkSize));

                if (mode == 1)
                    return input.Substring(0, (chunkSize)) + "..." + input.Substring(input.Length - (chunkSize));

                if (mode == 2)
                    return input.Substring(0, (chunkSize)) + "...";
            }

            return input;
        }

        public static string GetLocalLowFolderPath()
        {
            // http://www.pinvoke.net/default.aspx/shell32/SHGetKnownFolderPath.html
            //https://msdn.microsoft.com/en-us/library/windows/desktop/dd378457.aspx
            //virtual %USERPROFILE%\AppData\LocalLow (non-localized)
            //normal C:\Users\%USERNAME%\AppData\LocalLow (localized)

            IntPtr ptr = IntPtr.Zero;

            try
            {
                // A negative HRESULT means failure and yields an empty string instead of an
                // exception.
                int hr = Native.SHGetKnownFolderPath(new Guid("A520A1A4-1780-4FF6-BD18-167343C5AF16"), 0, IntPtr.Zero, out ptr);

                return hr < 0 ? string.Empty : Marshal.PtrToStringAuto(ptr);
            }
            finally
            {
                // The shell allocates the returned string with the COM task allocator. It is freed
                // in finally even after a failed call, as long as a pointer came back.
                if (IntPtr.Zero != ptr)
                {
                    Marshal.FreeCoTaskMem(ptr);
                }
            }
        }

        /// <summary>
        /// Returns true when the attribute was set. Any exception, such as a missing file, is
        /// logged and gives false, unless rethrow is set, in which case the original exception
        /// propagates.
        /// </summary>
        public static bool SetReadOnly_Safe(string file, bool readOnly, bool rethrow = false)
        {
            try
            {
                new FileInfo(file).IsReadOnly = readOnly;
                return true;
            }
            catch (Exception ex)
            {
                Logging.Logger.Log($"Util.SetReadOnly_Safe for {readOnly} {file} got msg: {ex.Message}");
                if (rethrow)
                {
                    throw;
                }

                return false;
            }
        }
    }
}
