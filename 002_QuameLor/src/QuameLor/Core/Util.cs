/*
 * Collects static helpers for the partial Util class: scanning through a late-bound COM scanner
 * and saving its base64 result to a temp file, finding a writable home folder, resolving and
 * moving the application's working folder, setting HTTP request headers, and choosing a
 * non-negative minimum. GetHomeFolder tries the documents folder and then the temp path, passing
 * each through ResolveWorkingFolder. It stores a result in the shared cachedHomeFolder only when
 * no subfolder name was asked for, and later calls reuse that cache. ResolveWorkingFolder takes
 * its home folder from environment variables or registry values and moves an existing folder from
 * an older location into it. The longer methods call CheckInitialized first and wrap their work in
 * Logger.Indent and Unindent, so nested log lines are indented under their caller.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.ClassExtensions;

using Win32 = Microsoft.Win32;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Net.NetworkInformation;
using System.Web;
using System.Xml.Serialization;
using System.Diagnostics.Eventing.Reader;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// PerformScan
        /// </summary>
        /// <param name="scannedFile">contains path to scanned file, null if user canceled or if exception thrown</param>
        /// <returns>0 - OK, 1 - Cancelled, 2 - Error</returns>
        public static int PerformScan2(IWin32Window owner, out string scannedFile, int nDPI = 300)
        {
            Logger.Log(ResourceLoader.WS["ID_STRINGS_27975"], Logger.Verbosity.DEFAULT);
            Logger.Indent();
            // This call runs before the try, so any exception it throws is not caught by the
            // handler below.
            CheckInitialized();

            // The value starts at 2 (error), so the early return for a missing COM class and the
            // catch path report an error without assigning it again.
            int nRetVal = 2;
            // This is only the starting value of the by-reference slot in args; the scanner writes
            // its result back into args, not into this variable.
            string strVal2 = "";
            scannedFile = null;
            try
            {
                Logger.Log(ResourceLoader.WS["ID_STRINGS_28012"], Logger.Verbosity.DEFAULT);

                // The ProgID binds the scanner at run time; GetTypeFromProgID returns null when
                // the ProgID is not registered, which the next check handles.
                Type objScanClass = Type.GetTypeFromProgID("TWAINScanCOM");

                if (objScanClass == null)
                {
                    Logger.Log(ResourceLoader.WS["ID_STRINGS_28055"], Logger.Verbosity.DEFAULT);
                    ShowMessage(null, Resources.Error_Scan_COM, Resources.Error_Scan, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                    return nRetVal;
                }

                var scanObj = Activator.CreateInstance(objScanClass);
                // SetProperty with a one-element array assigns the property named TransferImage,
                // and this happens before ScanToPDF is invoked.
                objScanClass.InvokeMember("TransferImage", BindingFlags.SetProperty, null, scanObj, new string[] { Resources.WS_Language });  // UI language

                // The argument order follows ScanToPDF: the owner window handle as uint (0 when
                // there is no owner), the DPI, and then the string slot that receives the result.
                object[] args = new object[]
                {
                    (uint)((owner != null) ? owner.Handle.ToInt32() : 0),
                    nDPI,
                    strVal2
                };
                // A ParameterModifier has one flag per argument and marks the ones passed by
                // reference; only the last flag is set, so interop copies the scanner's written
                // value back into args after the call.
                ParameterModifier modifier = new ParameterModifier(args.Length);
                modifier[args.Length - 1] = true; // last argument is returned by reference
                ParameterModifier[] modifiers = new ParameterModifier[] { modifier };

                Logger.Log(ResourceLoader.WS["ID_STRINGS_28148"] + ((owner != null) ? ResourceLoader.WS["ID_STRINGS_28199"] : String.Empty) + ResourceLoader.WS["ID_STRINGS_28251"], Logger.Verbosity.DEFAULT);

                //                                    MethodName  , Parameter  ,BindingFlags  , MyBinder                 , MyBinder , Parameters in Array ,ParameterModifier[null or Array with parametercount length], Culture , NamedParameter[null ,array same length as parameter IN array, eg. {"Name"} ]
                nRetVal = (int)objScanClass.InvokeMember("ScanToPDF", System.Reflection.BindingFlags.InvokeMethod,  null, scanObj, args , modifiers, null, null);

                // The code returned by ScanToPDF selects the branch below; codes other than 0 and
                // 1 only log and are returned unchanged, so callers can see values other than 0, 1
                // or 2.
                Logger.Log(String.Format(ResourceLoader.WS["ID_STRINGS_28272"], nRetVal), Logger.Verbosity.DEFAULT);
                if (nRetVal == 0)
                {
                    // ok
                    var aa = args[args.GetUpperBound(0)];
                    // After the call the last slot holds the document as base64 text; if the COM
                    // side returned a non-string, the cast throws, and the catch below reports it
                    // as a scan error.
                    string strVal = (string)aa;
                    // A success code with empty data leaves scannedFile null while the method
                    // still returns 0, so callers must check scannedFile as well as the return
                    // code.
                    if (String.IsNullOrEmpty(strVal))
                    {
                        Logger.Log(ResourceLoader.WS["ID_STRINGS_28338"], Logger.Verbosity.DEFAULT);
                        DialogResult result = ShowMessage(null, Resources.Warning_Scan_NoData, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                    }
                    else
                    {
                        Logger.Log(ResourceLoader.WS["ID_STRINGS_28394"], Logger.Verbosity.DEFAULT);

                        // temp folder
                        string temp = GetTempFile_Save(true);
                        // Convert.FromBase64String throws FormatException on invalid text; the
                        // catch then returns nRetVal, which is now 0, while scannedFile is still
                        // null.
                        File.WriteAllBytes(temp, Convert.FromBase64String(strVal));
                        // scannedFile is set only after the bytes are written, so it never points
                        // at a file that failed to write.
                        scannedFile = temp;
                    }
                }
                else if (nRetVal == 1)
                {
                    Logger.Log(ResourceLoader.WS["ID_STRINGS_28439"], Logger.Verbosity.DEFAULT);
                }
                else
                {
                    Logger.Log(ResourceLoader.WS["ID_STRINGS_28483"], Logger.Verbosity.DEFAULT);
                }
                return nRetVal;
            }
            catch(Exception e)
            {
                Logger.Log(ResourceLoader.WS["ID_STRINGS_28530"] + e.ToString(), Logger.Verbosity.DEFAULT);
                // On an exception the full exception text goes into a detailed dialog owned by the
                // owner window, not into a plain message box.
                DetailedMessageDlg dlg = new DetailedMessageDlg
                    (
                        String.Format(Resources.Error_Scan_Exception, e.Message),
                        Resources.Error_Scan,
                        e.ToString(),
                        DetailedMessageDlg.DMButtons.OK,
                        MessageBoxIcon.Error
                    );
                dlg.ShowDialog(owner, false, null);
                // This returns whatever nRetVal held when the exception occurred: 2 if it came
                // before or from ScanToPDF, or the scanner's code if decoding or writing failed.
                return nRetVal;
            }
            finally
            {
                // The finally block runs on every return, including the early one for a missing
                // COM class, so indentation is always undone and the outcome is logged.
                Logger.Unindent();
                Logger.Log(String.Format(ResourceLoader.WS["ID_STRINGS_28604"], nRetVal, StringValueOrNullStr(scannedFile)), Logger.Verbosity.DEFAULT);
            }
        }


        /// <summary>
        /// Returns a writable folder path, or an empty string when none could be found or created;
        /// onTargetFileExists is passed through to ResolveWorkingFolder, which uses it when moving
        /// an older folder.
        /// </summary>
        public static string GetHomeFolder(string desiredName, Func<string, string, bool> onTargetFileExists = null)
        {
            Logger.Log(ResourceLoader.WS["ID_STRINGS_28657"] + StringOrNullStr(desiredName) + "'", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            CheckInitialized();

            string result = String.Empty;

            try
            {
                // Fast path: once a call without desiredName has cached a folder, later calls
                // create or reuse the subfolder under it and skip ResolveWorkingFolder.
                if (!String.IsNullOrEmpty(cachedHomeFolder))
                {
                    try
                    {
                        Logger.Log(ResourceLoader.WS["ID_STRINGS_28700"], Logger.Verbosity.DEFAULT);
                        if (!String.IsNullOrEmpty(desiredName))
                        {
                            string p = Path.Combine(cachedHomeFolder, StringOrEmpty(desiredName));
                            // CreateDirectory does not fail when the folder already exists, so
                            // this line both creates and reuses the subfolder.
                            DirectoryInfo di = Directory.CreateDirectory(p);
                            // If the subfolder is not writable, result stays empty and the method
                            // returns it without trying the documents and temp fallbacks.
                            if (IsDirectoryWriteable(p))
                            {
                                result = p;
                            }
                        }
                        else
                        {
                            result = cachedHomeFolder;
                        }
                        return result;
                    }
                    catch (Exception x)
                    {
                        // Any exception on the cached path falls through to the full search below
                        // instead of ending the call.
                        Logger.Log(String.Format("GetHomeFolder: White list check failed, exception caught:\n{0}", x), Logger.Verbosity.DEFAULT);
                    }
                }

                string myDocumentsFolder = String.Empty;

                // There are two passes: i = 0 uses the documents folder as parent and i = 1 the
                // temp path; the loop stops at the first folder that exists and is writable, or
                // that can be created.
                for (int i = 0; i < 2; ++i)
                {
                    switch (i)
                    {
                        case 0: myDocumentsFolder = EnsureTerminatingSlash(ResolveWorkingFolder(Util.GetMyDocumentsFolder(), desiredName, onTargetFileExists)); break;
                        case 1: myDocumentsFolder = EnsureTerminatingSlash(ResolveWorkingFolder(Util.GetTempPath(), desiredName, onTargetFileExists)); break;
                    }
                    Logger.Log(String.Format(ResourceLoader.WS["ID_STRINGS_28745"], i + 1, myDocumentsFolder), Logger.Verbosity.DEFAULT);

                    if (Directory.Exists(myDocumentsFolder))
                    {
                        Logger.Log(ResourceLoader.WS["ID_STRINGS_28786"], Logger.Verbosity.DEFAULT);
                        if (IsDirectoryWriteable(myDocumentsFolder))
                        {
                            Logger.Log(ResourceLoader.WS["ID_STRINGS_28872"], Logger.Verbosity.DEFAULT);
                            result = myDocumentsFolder;
                            // Only a folder found without desiredName is cached, because a cached
                            // named subfolder would be wrong for later calls asking for another
                            // name or none.
                            if (!String.IsNullOrEmpty(desiredName)) break;
                            else
                            {
                                cachedHomeFolder = result;
                                break;
                            }
                        }
                        // An existing folder that is not writable moves the loop to the next pass;
                        // after the temp pass, result stays empty.
                        Logger.Log(ResourceLoader.WS["ID_STRINGS_28929"], Logger.Verbosity.DEFAULT);
                    }
                    else
                    {
                        Logger.Log(ResourceLoader.WS["ID_STRINGS_28984"], Logger.Verbosity.DEFAULT);

                        try
                        {
                            // A newly created folder is accepted without the IsDirectoryWriteable
                            // check applied to existing folders.
                            result = Directory.CreateDirectory(myDocumentsFolder).FullName;
                            if (String.IsNullOrEmpty(desiredName))
                            {
                                cachedHomeFolder = result;
                            }
                            break;
                        }
                        catch (Exception)
                        {
                            // If creation fails, the loop goes on to the temp path; on the second
                            // pass it ends with result still empty.
                            Logger.Log(ResourceLoader.WS["ID_STRINGS_29029"], Logger.Verbosity.DEFAULT);
                        }
                    }
                }

                if (String.IsNullOrEmpty(result))
                {
                    Logger.Log(ResourceLoader.WS["ID_STRINGS_29112"], Logger.Verbosity.DEFAULT);
                }

                return result;
            }
            catch (Exception e)
            {
                Logger.Log(ResourceLoader.WS["ID_STRINGS_29137"] + e.ToString(), Logger.Verbosity.DEFAULT);
                // Any unexpected exception gives callers an empty string, the same value as when
                // no folder was found.
                result = String.Empty;
                return result;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(ResourceLoader.WS["ID_STRINGS_29214"] + StringValueOrNullStr(result) + "'", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// In IE protected mode this returns IE_GetLocalLowFolder instead of the system temp path.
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
        /// In IE protected mode this returns the same IE_GetLocalLowFolder as GetTempPath, so both
        /// passes of GetHomeFolder share one parent folder.
        /// </summary>
        public static string GetMyDocumentsFolder()
        {
            if (Common.StartedFromIEProtectedMode)
            {
                return IE_GetLocalLowFolder();
            }

            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// Returns the working folder path for the calling application under a home folder, and
        /// first moves any folder found at an older location into it; on an exception it returns
        /// the fallback held in candidate0.
        /// </summary>
        public static string ResolveWorkingFolder(string parentFolder, string workingFolderName, Func<string, string, bool> onTargetFileExists = null)
        {
            Logger.Log("Util.ResolveWorkingFolder('" + parentFolder + "', '" + StringValueOrNullStr(workingFolderName) + "')", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            CheckInitialized();

            // A null name becomes empty so Path.Combine does not throw; path0_real then equals
            // parentFolder itself.
            string innerfolderName = String.IsNullOrEmpty(workingFolderName) ? String.Empty : workingFolderName;
            // Example with parentFolder C:\Docs and name Work: path0 is C:\Docs\Work, path1 is
            // C:\Docs\CallingAppNameLong\Work, path2 is C:\Docs\CallingAppNameShort\Work, path3 is
            // C:\Docs\PtprotDocumentsFolder\CallingAppNameShort, and path4 is path3\Work.
            string path0_real = Path.Combine(parentFolder, innerfolderName); // requested path (from parentFolder)
            string path1_real = Path.Combine(parentFolder, CallingAppNameLong, innerfolderName); // standard path (from parentFolder)
            string path2_real = Path.Combine(parentFolder, CallingAppNameShort, innerfolderName); // path standard (from parentFolder)
            string path3_real = Path.Combine(parentFolder, Settings.Default.PtprotDocumentsFolder, CallingAppNameShort); // PTPROT path (from parentFolder)
            string path4_real = Path.Combine(path3_real, innerfolderName); // PTPROT path (from parentFolder)
            // path5_ad keeps path4_real so it can later be compared with the target, which decides
            // whether the saved setting is cleared.
            string path5_ad = path4_real;

            eCallingApp callingApp = GetCallingApp();
            // Any calling app other than eToken uses the Signer variable and registry keys.
            string regSubkey = (callingApp == eCallingApp.eToken) ? Constants.Registry.Keys.eToken : Constants.Registry.Keys.Signer;
            string home = String.Empty;
            // candidate0 is the value returned on failure and logged in finally; it starts as
            // path2_real.
            string candidate0 = path2_real;

            // The home folder is looked up in this order: machine environment variable, user
            // environment variable, machine registry value, then user registry value, and the
            // first non-blank one wins. Only the registry values have environment variables
            // expanded.
            string pt1 = GetEnvironmentVariable_Safe(regSubkey, EnvironmentVariableTarget.Machine, false);
            if (!String.IsNullOrWhiteSpace(pt1))
            {
                home = pt1;
                Logger.Log(ResourceLoader.WS["ID_STRINGS_29291"] + home + "'", Logger.Verbosity.DEFAULT);
            }
            else
            {
                string pt2 = GetEnvironmentVariable_Safe(regSubkey, EnvironmentVariableTarget.User, false);
                if (!String.IsNullOrWhiteSpace(pt2))
                {
                    home = pt2;
                    Logger.Log(ResourceLoader.WS["ID_STRINGS_29326"] + home + "'", Logger.Verbosity.DEFAULT);
                }
            }

            if (String.IsNullOrEmpty(home))
            {
                string pt1a = (string)Registry_GetValue_Safe(callingApp == eCallingApp.eToken ? Constants.Registry.Keys.Machine.ETOKEN : Constants.Registry.Keys.Machine.SIGNER, Constants.Registry.Values.PARENT_APP_FOLDER, String.Empty, false);
                if (!String.IsNullOrWhiteSpace(pt1a))
                {
                    home = Environment.ExpandEnvironmentVariables(pt1a);
                    Logger.Log(ResourceLoader.WS["ID_STRINGS_29363"] + home + "'", Logger.Verbosity.DEFAULT);
                }
                else
                {
                    string pt2a = (string)Registry_GetValue_Safe(callingApp == eCallingApp.eToken ? Constants.Registry.Keys.User.ETOKEN : Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.PARENT_APP_FOLDER, String.Empty, false);
                    if (!String.IsNullOrWhiteSpace(pt2a))
                    {
                        home = Environment.ExpandEnvironmentVariables(pt2a);
                        Logger.Log(ResourceLoader.WS["ID_STRINGS_29420"] + home + "'", Logger.Verbosity.DEFAULT);
                    }
                }
            }

            if (String.IsNullOrEmpty(home))
            {
                // With nothing configured, home becomes path3_real, so candidate2 equals
                // path4_real.
                home = path3_real;
            }
            // candidate2 is the target folder that is returned on success.
            string candidate2 = Path.Combine(home, innerfolderName);

            try
            {
                try
                {
                    // GetAccessControl only probes that home exists and can be read; its result is
                    // not used.
                    DirectorySecurity security = Directory.GetAccessControl(home);
                }
                catch (UnauthorizedAccessException e)
                {
                    Logger.Log(ResourceLoader.WS["ID_STRINGS_29508"] + home + ResourceLoader.WS["ID_STRINGS_29527"] + e.Message + ResourceLoader.WS["ID_STRINGS_29590"], Logger.Verbosity.DEFAULT);
                    // When access is denied, home itself is returned, without the inner folder
                    // name and without any move.
                    candidate0 = home;
                    return candidate0;
                }
                catch (Exception)
                {
                    Logger.Log("'" + home + ResourceLoader.WS["ID_STRINGS_29641"], Logger.Verbosity.DEFAULT);
                    // Any other probe failure, such as the folder not existing, leads to creating
                    // home; if creating it throws, the outer catch returns path2_real.
                    DirectoryInfo dirInfo = Directory.CreateDirectory(home);
                }

                // Consider settings, registry
                string valHomeFolder = (callingApp == eCallingApp.Signer) ? Settings.Default.HomeFolderSigner : Settings.Default.HomeFolderEToken;
                DirectoryInfo sa = null;

                // The source folder is chosen in this order, and the first match wins: the saved
                // setting if it exists and differs from the target, then path0 (only with a name),
                // path1, path2, and path4.
                if (!String.IsNullOrEmpty(valHomeFolder) && Directory.Exists(valHomeFolder) && !CheckPathsAreEqual(valHomeFolder, candidate2))
                {
                    Logger.Log(ResourceLoader.WS["ID_STRINGS_29714"] + valHomeFolder + "'", Logger.Verbosity.DEFAULT);
                    sa = new DirectoryInfo(valHomeFolder);
                }
                // solve priorities
                else if (!String.IsNullOrEmpty(innerfolderName) && Directory.Exists(path0_real))
                {
                    Logger.Log(StringOrEmptyStr(ResourceLoader.WS["ID_STRINGS_29780"] + path0_real + ResourceLoader.WS["ID_STRINGS_29811"]), Logger.Verbosity.DEFAULT);
                    sa = new DirectoryInfo(path0_real);
                }
                else if (Directory.Exists(path1_real))
                {
                    Logger.Log(StringOrEmptyStr(ResourceLoader.WS["ID_STRINGS_29780"] + path1_real + ResourceLoader.WS["ID_STRINGS_29811"]), Logger.Verbosity.DEFAULT);
                    sa = new DirectoryInfo(path1_real);
                }
                else if (Directory.Exists(path2_real))
                {
                    Logger.Log(StringOrEmptyStr(ResourceLoader.WS["ID_STRINGS_29780"] + path2_real + ResourceLoader.WS["ID_STRINGS_29811"]), Logger.Verbosity.DEFAULT);
                    sa = new DirectoryInfo(path2_real);
                }
                else if (Directory.Exists(path4_real))
                {
                    // If path4 is already the target, the folder is in place and nothing is moved.
                    if (!path4_real.EqualsIgnoreCase(candidate2))
                    {
                        Logger.Log(StringOrEmptyStr(ResourceLoader.WS["ID_STRINGS_29844"] + path4_real + ResourceLoader.WS["ID_STRINGS_29811"]), Logger.Verbosity.DEFAULT);
                        sa = new DirectoryInfo(path4_real);
                    }
                }

                if (sa != null)
                {
                    Logger.Log(ResourceLoader.WS["ID_STRINGS_29858"], Logger.Verbosity.DEFAULT);
                    string targetBackupFolder = Environment.ExpandEnvironmentVariables(ResourceLoader.WS["ID_STRINGS_29915"]);
                    // The source is zipped to a backup location before the move; the returned flag
                    // does not affect what follows.
                    bool isTargetFolder = sa.ZipTo(targetBackupFolder, false);
                    // b74 is true when the target is the default path4 location.
                    bool b74 = CheckPathsAreEqual(path5_ad, candidate2);
                    if (b74)
                    {
                        Logger.Log(ResourceLoader.WS["ID_STRINGS_29994"], Logger.Verbosity.DEFAULT);
                    }
                    else
                    {
                        Logger.Log(ResourceLoader.WS["ID_STRINGS_30092"], Logger.Verbosity.DEFAULT);
                    }
                    // The settings are updated only when MoveTo reports success; a failed move
                    // leaves them unchanged.
                    if (sa.MoveTo(candidate2, 0, onTargetFileExists))
                    {
                        try
                        {
                            if (callingApp == eCallingApp.Signer)
                            {
                                // An empty string is stored when the target is the default
                                // location, so the setting holds only non-default locations and
                                // the first check in the selection above skips it next time.
                                Settings.Default.HomeFolderSigner = b74 ? String.Empty : candidate2;
                                Settings.Default.Save();
                            }
                            else if (callingApp == eCallingApp.eToken)
                            {
                                Settings.Default.HomeFolderEToken = b74 ? String.Empty : candidate2;
                                Settings.Default.Save();
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure to save settings is only logged; the target path is still
                            // returned.
                            Logger.Log(ResourceLoader.WS["ID_STRINGS_30169"] + e.Message, Logger.Verbosity.DEFAULT);
                        }
                    }
                }

                // candidate2 is returned even when no source was found or the move failed.
                candidate0 = candidate2;
                return candidate0;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString(), Logger.Verbosity.DEFAULT);
                return candidate0;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(ResourceLoader.WS["ID_STRINGS_33416"] + candidate0 + ResourceLoader.WS["ID_STRINGS_33461"], Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Sets one header on the request and routes some headers to their dedicated properties; it
        /// returns true only when the value was set without an exception, and false for a null
        /// request, an empty key or value, or an exception.
        /// </summary>
        public static bool SetRequestHeader(ref HttpWebRequest request, string key, string value)
        {
            CheckInitialized();

            if (request == null)
            {
                Logger.Log("SetRequestHeader: Null request object", Logger.Verbosity.DEFAULT);
            }
            else if (String.IsNullOrEmpty(key) || String.IsNullOrEmpty(value))
            {
                Logger.Log("SetRequestHeader: Empty key or value", Logger.Verbosity.DEFAULT);
            }
            else
            {
                try
                {
                    Logger.DebugLog(String.Format("Setting request header key: '{0}', value: '{1}'", key, value));

                    // some headers are better to set from the point of HttpWebRequest

                    if (key.Equals("content-type", StringComparison.OrdinalIgnoreCase)) { request.ContentType = value; }
                    else if (key.Equals("user-agent", StringComparison.OrdinalIgnoreCase)) { request.UserAgent = value; }
                    else if (key.Equals("connection", StringComparison.OrdinalIgnoreCase))
                    {
                        // The value comparison is case-sensitive: keep-alive sets KeepAlive, while
                        // any other value, including one that differs only in case, goes to
                        // Connection. HttpWebRequest rejects keep-alive or close there with
                        // ArgumentException, which the catch below turns into false.
                        if (value.Equals("keep-alive")) { request.KeepAlive = true; }
                        else { request.Connection = value; }
                    }

                    // host, content-length, expect, if-modified-since, range, referer, transfer-encoding, you should use the appropriate property or method, instead of setting them using this property.
                    // note: Transfer-Encoding requires request.SendChunked = true;

                    else
                    {
                        // Restricted headers such as Host or Content-Length make Headers.Add throw
                        // ArgumentException, which is caught below and returns false.
                        request.Headers.Add(key, value);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    Logger.Log(String.Format("SetRequestHeader: Exception after setting key: '{0}', exception message: '{1}'", key, e.Message), Logger.Verbosity.DEFAULT);
                }
            }
            // Every failure path ends here.
            return false;
        }

        /// <summary>
        /// if a < b        return a if it is a positive number, otherwise b
        /// else if a > b   return b if it is a positive number, otherwise a
        /// </summary>
        public static int PositiveMin(int a, int b)
        {
            // Zero counts as positive because the test is < 0. Examples: (3, 7) gives 3, (-1, 7)
            // gives 7, (7, 3) gives 3, (5, 5) takes the else branch and gives 5, and (-2, -5)
            // takes the else branch where b is negative, so it gives -2, the larger of two
            // negatives.
            if (a < b)
                return a < 0 ? b : a;
            else
                return b < 0 ? a : b;
        }

    }
}
