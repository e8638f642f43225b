/*
 * Picks service URLs for the current debug environment and manages the settings and startup of an
 * external eToken executable. It also holds shared WinForms helpers for TLS certificate prompts,
 * URL and command-line normalisation, column naming, and logged message boxes. Environment choice
 * comes from Common.RegSettings, and debug URLs override the Pre, Dev and Test presets, which
 * override the production constants. The eToken helpers rely on GetETokenLocation, which caches
 * the executable path it resolves from the registry. Every message box goes through ShowMessage,
 * which logs each dialog under a numbered id and can hand it to a registered handler instead of
 * showing it.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;
using QuameLor.Core.Properties;
using QuameLor.Core.ClassExtensions;
using System.Drawing;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.IO;
using System.Diagnostics;

namespace QuameLor.Core
{
    public partial class Util
    {
        public static string TranslateWSToTSA(string WSURL)
        {
            try
            {
                Logger.Indent();
                Logger.Log("Called");

                if (string.IsNullOrEmpty(WSURL))
                {
                    Logger.Log("Returning default TSA (because WSURL is empty)");
                    return Constants.URL.DEFAULT_TIMESTAMP;
                }

                var url = WSURL.ToLower();
                Logger.Log("Scanning WSURL=" + url);
                if (url.EndsWith(""))
                {
                    var tsa = "pdf.asmx";
                    var idx = url.LastIndexOf('/');
                    if (idx > 0)
                    {
                        var item = url.Substring(idx + 1);
                        Logger.Log("Detected service name: " + item);
                        // Replace changes every occurrence of "/"+segment in the URL, not just the
                        // last one.
                        var fixedUrl = url.Replace("/" + item, "/" + tsa);
                        Logger.Log("Returning fixed TSA=" + fixedUrl);
                        return fixedUrl;
                    }
                }
                else
                {
                    Logger.Log("Not fixing WS URL because it doesn't match pattern");
                }
            }
            finally
            {
                Logger.Unindent();
            }

            return Constants.URL.DEFAULT_TIMESTAMP;
        }

        /// <summary>
        /// Applies the same precedence as GetDefaultPDFServiceUrl, then maps the result through
        /// TranslateWSToTSA. Two differences apply. The debug PDFA_Url is used only while
        /// LTDDisabled is false. The Pre, Dev and Test presets are checked only when a Debug
        /// section exists.
        /// </summary>
        public static string GetDefaultTSAURL()
        {
            if (Common.RegSettings?.Debug != null)
            {
                if (!string.IsNullOrEmpty(Common.RegSettings.Debug.PDFA_Url) && !Common.RegSettings.LTDDisabled)
                {
                    return TranslateWSToTSA(Common.RegSettings.Debug.PDFA_Url);
                }
                if (Common.RegSettings.IsDebugPre())
                {
                    return TranslateWSToTSA(Constants.URL.DEFAULT_PDF_SERVICE_PRE);
                }
                else if (Common.RegSettings.IsDebugDev())
                {
                    return TranslateWSToTSA(Constants.URL.DEFAULT_PDF_SERVICE_DEV);
                }
                else if (Common.RegSettings.IsDebugTest())
                {
                    return TranslateWSToTSA(Constants.URL.DEFAULT_PDF_SERVICE_TEST);
                }
            }

            return TranslateWSToTSA(Constants.URL.DEFAULT_PDF_SERVICE);
        }

        /// <summary>
        /// Precedence is a non-empty debug PDFA_Url, then the Pre, Dev and Test presets in that
        /// order, then the production constant. The presets are checked even when Debug is null, as
        /// long as RegSettings exists.
        /// </summary>
        public static string GetDefaultPDFServiceUrl()
        {
            if (Common.RegSettings != null && Common.RegSettings.Debug != null)
            {
                if (!string.IsNullOrEmpty(Common.RegSettings.Debug.PDFA_Url))
                {
                    Logger.DebugLog("Using PDF service URL from debug settings: " + Common.RegSettings.Debug.PDFA_Url);
                    return Common.RegSettings.Debug.PDFA_Url;
                }
            }
            if (Common.RegSettings != null)
            {
                if (Common.RegSettings.IsDebugPre())
                {
                    return Constants.URL.DEFAULT_PDF_SERVICE_PRE;
                }
                if (Common.RegSettings.IsDebugDev())
                {
                    return Constants.URL.DEFAULT_PDF_SERVICE_DEV;
                }
                else if (Common.RegSettings.IsDebugTest())
                {
                    return Constants.URL.DEFAULT_PDF_SERVICE_TEST;
                }
            }

            return Constants.URL.DEFAULT_PDF_SERVICE;
        }

        /// <summary>
        /// Mirrors GetDefaultPDFServiceUrl for the QWS service, with the same precedence: debug
        /// QWS_Url, then Pre, Dev, Test, then the production URL.
        /// </summary>
        public static string GetDefaultQWSUrl()
        {
            if (Common.RegSettings != null && Common.RegSettings.Debug != null)
            {
                if (!string.IsNullOrEmpty(Common.RegSettings.Debug.QWS_Url))
                {
                    Logger.DebugLog("Using QWS URL from debug settings: " + Common.RegSettings.Debug.QWS_Url);
                    return Common.RegSettings.Debug.QWS_Url;
                }
            }
            if (Common.RegSettings != null)
            {
                if (Common.RegSettings.IsDebugPre())
                {
                    return Constants.URL.DEFAULT_ESIGN_QWS_URL_PRE;
                }
                if (Common.RegSettings.IsDebugDev())
                {
                    return Constants.URL.DEFAULT_ESIGN_QWS_URL_DEV;
                }
                if (Common.RegSettings.IsDebugTest())
                {
                    return Constants.URL.DEFAULT_ESIGN_QWS_URL_TEST;
                }
            }

            return Constants.URL.DEFAULT_ESIGN_QWS_URL;
        }

        /// <summary>
        /// Adds a handler to the process-wide ServicePointManager callback. Each call adds one more
        /// handler, and the handlers are never removed here. The handler affects only connections
        /// with no SSL policy errors whose certificate then fails X509Certificate2.Verify. Any
        /// connection that already has policy errors is rejected without a prompt.
        /// </summary>
        public static void SetCertValidationCallback(Form parent)
        {
            ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) =>
            {
                if (sslPolicyErrors == SslPolicyErrors.None)
                {
                    if (!new X509Certificate2(cert).Verify())
                    {
                        Logger.Log("Certificate invalid: " + cert.GetCertHashString());
                        // Abort is the default so that a null parent, with no dialog shown, ends
                        // in rejection.
                        DialogResult cont = DialogResult.Abort;

                        if (parent != null)
                        {
                            // The callback can run on a network thread, so the dialog is
                            // marshalled onto the parent's UI thread. The result is written back
                            // through the captured cont.
                            parent.Invoke((MethodInvoker)delegate
                            {
                                cont = ShowMessage(parent, string.Format(Resources.Error_SSL_Untrusted_Continue_Anyway, cert.Issuer), Resources.Error_SSL_Title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                            });

                            // Answering No shows an information dialog. Its OK or Cancel result
                            // can never equal Yes, so the connection is still refused. Only Yes to
                            // the first dialog accepts the certificate.
                            if (cont == DialogResult.No)
                            {
                                cont = DialogResult.Cancel;
                                parent.Invoke((MethodInvoker)delegate
                                {
                                    cont = ShowMessage(parent, Resources.Error_SSL_Alert_Certificate_About, Resources.About, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                });
                            }
                        }

                        if (cont != DialogResult.Yes)
                        {
                            // Setting error flags makes the final comparison with None false,
                            // which is how the connection gets rejected.
                            sslPolicyErrors =
                                SslPolicyErrors.RemoteCertificateChainErrors |
                                SslPolicyErrors.RemoteCertificateNameMismatch |
                                SslPolicyErrors.RemoteCertificateNotAvailable;
                        }
                    }
                }

                return (sslPolicyErrors == SslPolicyErrors.None);
            };
        }

        /// <summary>
        /// Returns the process user's name with ".CurrentUser" appended, or plain "User" when no
        /// name is found. GetUserHKCUCurrentUser below follows the same pattern with ".HKCU".
        /// </summary>
        internal static string GetUserUserCurrentUser()
        {
            CheckInitialized();

            var user = System.Diagnostics.Process.GetCurrentProcess().GetUser();

            if (string.IsNullOrEmpty(user))
            {
                return "User";
            }

            return user + ".CurrentUser";
        }

        internal static string GetUserHKCUCurrentUser()
        {
            CheckInitialized();

            var user = System.Diagnostics.Process.GetCurrentProcess().GetUser();

            if (string.IsNullOrEmpty(user))
            {
                return "HKCU";
            }

            return user + ".HKCU";
        }

        /// <summary>
        /// Launches the eToken executable with the base arguments. The optional flags are appended
        /// by plain string concatenation, so each constant must carry its own separator.
        /// UseShellExecute is false, so the file is started directly rather than through the shell.
        /// Returns false when the executable cannot be located or Process.Start reports failure.
        /// </summary>
        public static bool StartEToken(bool quiet = false, bool suppressAutoLogin = false)
        {
            CheckInitialized();
            Logger.Log("Called");

            // Warning: Do not change the flags of eToken.exe here, there are too many places which use or test for these flags. This is only the fallback.

            var eTokenLocation = GetETokenLocation();
            if (eTokenLocation == null)
            {
                Logger.Log("Failed to start eToken process (executable not found)", Logger.Verbosity.DEFAULT);
                return false;
            }
            var psi = new ProcessStartInfo(eTokenLocation)
            {
                Arguments = Constants.Command.ETOKEN_PROCESS_ARGS
            };
            if (quiet)
                psi.Arguments += Constants.Command.ETOKEN_PROCESS_ARG_NO_OPEN_WINDOW;
            if (suppressAutoLogin)
                psi.Arguments += Constants.Command.ETOKEN_PROCESS_ARG_SUPPRESS_AUTO_LOGIN;
            psi.UseShellExecute = false;

            bool success = new Process()
            {
                StartInfo = psi
            }.Start();

            if (success)
                Logger.Log(Constants.LOG_MESSAGE_SUCCESS);
            else
                Logger.Log(string.Format("Failed to start eToken process (result: {0})", success), Logger.Verbosity.DEFAULT);
            return success;
        }

        /// <summary>
        /// Reads the eToken install directory from the registry only while the cached path is
        /// empty, and caches directory + ETOKEN_EXE. When the registry has no entry, whatever the
        /// cache already holds is used. Each call checks that the file still exists and returns
        /// null if it does not. A missing file does not clear the cache, so later calls never
        /// re-read the registry.
        /// </summary>
        public static string GetETokenLocation()
        {
            CheckInitialized();
            if (string.IsNullOrEmpty(cachedETokenLocation))
            {
                string eTokenDir = RegistrySettings.GetETokenInstallDir();
                if (!string.IsNullOrEmpty(eTokenDir))
                {
                    Logger.Log("Got eToken install dir from registry: " + eTokenDir + "; attaching executable name...");
                    cachedETokenLocation = Path.Combine(eTokenDir, Constants.FILE.ETOKEN_EXE);
                }
                else
                {
                    Logger.Log("Cannot find eToken install dir in registry; using eToken location from settings...");
                }
            }

            if (!string.IsNullOrEmpty(cachedETokenLocation))
            {
                FileInfo info = new FileInfo(cachedETokenLocation);
                if (!info.Exists)
                {
                    return null;
                }
                return info.FullName;
            }

            return null;
        }

        /// <summary>
        /// Reports whether an autostart Run entry points at the resolved eToken path. The machine
        /// entry is checked before the user entry, and the match is a case-insensitive substring
        /// test. fromHKLM is true only for a machine match. regValue ends up holding the last value
        /// read, so after a failed machine check it holds the user value or null.
        /// </summary>
        public static bool GetETokenStartWithWindows(out string regValue, out bool fromHKLM)
        {
            CheckInitialized();
            regValue = null;
            fromHKLM = false;
            var loc = GetETokenLocation();
            if (loc == null)
            {
                return false;
            }
            regValue = (string)Registry_GetValue_Safe(Constants.Registry.Keys.Machine.AUTOSTART, Constants.Registry.Subs.Autostart.ENTRY_ETOKEN, null, false);
            if (regValue != null)
            {
                if (regValue.ContainsIgnoreCase(loc))
                {
                    if (File.Exists(loc))
                    {
                        Logger.Log("Using start entry ETOKEN for HKLM");
                        fromHKLM = true;
                        return true;
                    }
                }
            }
            regValue = (string)Registry_GetValue_Safe(Constants.Registry.Keys.User.AUTOSTART, Constants.Registry.Subs.Autostart.ENTRY_ETOKEN, null, false);
            if (regValue != null)
            {
                if (regValue.ContainsIgnoreCase(loc))
                {
                    if (File.Exists(loc))
                    {
                        Logger.Log("Using start entry ETOKEN for HKCU");
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the current user's Run key is written here, never the machine key. When enabling,
        /// the value is the quoted executable path followed by the minimized argument, for example
        /// "\"&lt;path&gt;\" &lt;arg&gt;". The path is this application's own path when called from
        /// eToken itself, and GetETokenLocation otherwise. Any exception is logged and, if a form
        /// is given, shown to the user. The method then returns false.
        /// </summary>
        public static bool SetETokenStartWithWindows(bool callingFromEToken, bool startWithWindows, Form form)
        {
            CheckInitialized();

            try
            {
                using (var regKeyAutoStart = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    if (startWithWindows)
                    {
                        var keyValue = string.Format(@"""{0}"" {1}",
                                callingFromEToken ? Application.ExecutablePath : GetETokenLocation(),
                                Constants.Command.ETOKEN_PROCESS_ARG_MINIMIZED);
                        regKeyAutoStart.SetValue(Constants.Registry.Subs.Autostart.ENTRY_ETOKEN, keyValue, RegistryValueKind.String);
                        Logger.Log(string.Format("HKCU autostart: Created entry with value '{0}'", keyValue));
                    }
                    else
                    {
                        // The false argument makes removing an entry that does not exist a no-op
                        // rather than an error.
                        regKeyAutoStart.DeleteValue(Constants.Registry.Subs.Autostart.ENTRY_ETOKEN, false);
                        Logger.Log("HKCU autostart: Deleted entry");
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("ERROR setting or resetting autostart entry (startWithWindows=" + startWithWindows.ToString() + "): " + ex.ToString(), Logger.Verbosity.DEFAULT);
                if (form != null)
                {
                    DialogResult res = ShowMessage(form, string.Format(startWithWindows ? Resources.Error_Keychain602_Settings_Startup_Registry_Set : Resources.Error_Keychain602_Settings_Startup_Registry_Remove, ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }
        }

        /// <summary>
        /// A machine value of 0 or more overrides the user setting. The -1 default means the
        /// machine value is absent. Only the exact value 1 means enabled, at both levels. If the
        /// user value is missing it defaults to 0, so auto-login is off.
        /// </summary>
        public static bool GetETokenAutoLogin(out bool fromHKLM)
        {
            CheckInitialized();
            fromHKLM = false;
            // Check if autologin is disabled for the whole machine --> overrides settings from individual users!
            var res = (int)Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, Constants.Registry.Subs.ETokenValues.AUTO_LOGIN, -1, false);
            if (res > -1)
            {
                fromHKLM = true;
                return res == 1;
            }
            // User setting
            return (int)Registry_GetValue_Safe(Constants.Registry.Keys.User.ETOKEN, Constants.Registry.Subs.ETokenValues.AUTO_LOGIN, 0, false) == 1;
        }

        /// <summary>
        /// Writes the current user's auto-login DWORD, 1 or 0, creating the key with read/write
        /// rights if it is missing. This never touches the machine value, so a machine override
        /// read by GetETokenAutoLogin still wins. On failure the error is shown using form as owner
        /// and the method returns false.
        /// </summary>
        public static bool SetETokenAutoLogin(bool autoLogin, Form form)
        {
            CheckInitialized();

            try
            {
                RegistryKey regKeyEtoken = Registry.CurrentUser.OpenSubKey(Constants.Registry.Keys.User.ROOT, true);
                if (regKeyEtoken == null)
                {
                    regKeyEtoken = Registry.CurrentUser.CreateSubKey(Constants.Registry.Keys.User.ROOT, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                if (regKeyEtoken != null)
                {
                    regKeyEtoken.SetValue(Constants.Registry.Subs.ETokenValues.AUTO_LOGIN, autoLogin ? 1 : 0, RegistryValueKind.DWord);
                    regKeyEtoken.Close();
                    regKeyEtoken.Dispose();
                }

                return true;
            }
            catch (Exception ex)
            {
                DialogResult res = ShowMessage(form, string.Format(Resources.Error_Keychain602_Settings_AutoLogin_Registry_Set, ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Same machine-over-user rule as GetETokenAutoLogin, except that any positive value counts
        /// as enabled. A missing user value defaults to 1, so notification is on unless it is
        /// turned off.
        /// </summary>
        public static bool GetETokenNotifyAlreadyRunning(out bool fromHKLM)
        {
            CheckInitialized();
            fromHKLM = false;
            // Check if notification is disabled for the whole machine --> overrides settings from individual users!
            var res = (int)Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, Constants.Registry.Subs.ETokenValues.NOTIFY_IF_ALREADY_RUNNING, -1, false);
            if (res > -1)
            {
                fromHKLM = true;
                return res > 0;
            }
            // User setting
            return (int)Registry_GetValue_Safe(Constants.Registry.Keys.User.ETOKEN, Constants.Registry.Subs.ETokenValues.NOTIFY_IF_ALREADY_RUNNING, 1, false) > 0;
        }

        /// <summary>
        /// Counterpart of SetETokenAutoLogin for the notify-if-already-running DWORD. It uses the
        /// same key creation, close sequence and error dialog.
        /// </summary>
        public static bool SetETokenNotifyAlreadyRunning(bool notify, Form form)
        {
            CheckInitialized();

            try
            {
                RegistryKey regKeyEtoken = Registry.CurrentUser.OpenSubKey(Constants.Registry.Keys.User.ROOT, true);
                if (regKeyEtoken == null)
                {
                    regKeyEtoken = Registry.CurrentUser.CreateSubKey(Constants.Registry.Keys.User.ROOT, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                if (regKeyEtoken != null)
                {
                    regKeyEtoken.SetValue(Constants.Registry.Subs.ETokenValues.NOTIFY_IF_ALREADY_RUNNING, notify ? 1 : 0, RegistryValueKind.DWord);
                    regKeyEtoken.Close();
                    regKeyEtoken.Dispose();
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowMessage(form, string.Format(Resources.Error_Keychain602_Settings_AlreadyRunning_Registry_Set, ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// When the app was started by another program, the short app name is put in front so the
        /// dialog can be identified. For example, "Error" becomes "&lt;APP_NAME_SHORT&gt; (Error)".
        /// Otherwise the title is returned unchanged.
        /// </summary>
        public static string CreateMsgBoxTitle(string title)
        {
            if (Common.WasInvokedExternally())
                return String.Format("{0} ({1})", Common.APP_NAME_SHORT, title);
            else
                return title;
        }

        public static string CreateErrorTitle()
        {
            return Util.CreateMsgBoxTitle(Resources.Error);
        }

        /// <summary>
        /// Collects the windows of every thread in the current process through the native
        /// per-thread enumeration. The callback returns true so enumeration continues through all
        /// windows. The list is filled synchronously before it is returned.
        /// </summary>
        public static IEnumerable<IntPtr> EnumerateProcessWindowHandles()
        {
            var handles = new List<IntPtr>();

            foreach (ProcessThread thread in System.Diagnostics.Process.GetCurrentProcess().Threads)
                Native.EnumThreadWindows(thread.Id,
                    (hWnd, lParam) => { handles.Add(hWnd); return true; }, IntPtr.Zero);

            return handles;
        }

        public static string FixURL(string url, bool bHTTPSRequired)
        {
            Logger.Log("Called with url=[" + url + "]; bHTTPSRequired=[" + bHTTPSRequired.ToString() + "]");
            string originalUrl = url;

            if (bHTTPSRequired)
            {
                if (!url.HasHttpsScheme())
                {
                    url = "https://" + (url.HasHttpScheme() ? url.Substring("http://".Length) : url);
                }
            }
            else 
            {
                if (!url.HasHttpScheme())
                    if (!url.HasHttpsScheme())
                        url = "http://" + url;
            }

            if (!url.Equals(originalUrl))
            {
                Logger.Log("URL was changed from " + originalUrl + " to " + url + ".");
            }
            Logger.Log("Returning fixed url=[" + url + "]");
            return url;
        }

        /// <summary>
        /// Splits a command line into the executable and the rest, after trimming. Both outputs are
        /// null for null or whitespace input.
        /// </summary>
        public static void ParseCommandLine(string cmdLine, out string command, out string parameters)
        {
            if (string.IsNullOrWhiteSpace(cmdLine))
            {
                command = parameters = null;
                return;
            }

            cmdLine = cmdLine.Trim();

            int endOfCommand;
            // A quoted command ends at the next quote. For example, "\"C:\\a b\\x.exe\" -m" gives
            // the command C:\a b\x.exe and parameters "-m". A closing quote at the very end leaves
            // parameters as an empty string. With no closing quote, the whole line, opening quote
            // included, becomes the command.
            if (cmdLine.StartsWith("\""))
            {
                endOfCommand = cmdLine.IndexOf('"', 1);
                if (endOfCommand > 0)
                {
                    command = cmdLine.Substring(1, endOfCommand - 1);
                    parameters = cmdLine.Substring(endOfCommand + 1);
                    parameters = parameters.Trim();
                }
                else
                {
                    command = cmdLine;
                    parameters = null;
                }
            }
            else
            {
                // An unquoted command ends at the first space, so "x.exe -m a" gives "x.exe" and
                // "-m a". With no space, parameters is null.
                endOfCommand = cmdLine.IndexOf(' ');
                if (endOfCommand > 0)
                {
                    command = cmdLine.Substring(0, endOfCommand);
                    parameters = cmdLine.Substring(endOfCommand + 1);
                    parameters = parameters.Trim();
                }
                else
                {
                    command = cmdLine;
                    parameters = null;
                }
            }
        }

        /// <summary>
        /// Gives unnamed ColumnHeaders the name of the private field that holds them. First it
        /// walks up the parent chain to the control that has a private instance field named after
        /// the list and holding this exact list. Then it looks in that control's fields for one
        /// whose declared type equals the column's runtime type and that references the column.
        /// Columns with no such field, or no such owning control, keep their empty name. Errors
        /// while setting the name are swallowed.
        /// </summary>
        public static void FixColumnNames(ListView list)
        {
            List<ColumnHeader> colsWithoutNames = new List<ColumnHeader>();
            foreach (ColumnHeader column in list.Columns)
            {
                if (string.IsNullOrEmpty(column.Name))
                {
                    colsWithoutNames.Add(column);
                }
            }
            if (colsWithoutNames.Count == 0)
            {
                return;
            }

            // Find the control that holds the list view in a field
            Control ct = list.Parent;
            FieldInfo fieldWithListInstance;
            while (ct != null)
            {
                fieldWithListInstance = ct.GetType().GetField(list.Name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (fieldWithListInstance != null && fieldWithListInstance.GetValue(ct) == list)
                {
                    break;
                }
                ct = ct.Parent;
            }

            if (ct != null)
            {
                // Now we have the owning control. Let's associate all columns
                foreach (ColumnHeader column in colsWithoutNames)
                {
                    FieldInfo fieldName = null;
                    foreach (FieldInfo info in ct.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                    {
                        if (info.FieldType == column.GetType())
                        {
                            if (info.GetValue(ct) == column)
                            {
                                fieldName = info;
                                break;
                            }
                        }
                    }
                    if (fieldName != null)
                    {
                        try
                        {
                            column.Name = fieldName.Name;
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Adds up Left and Top from the control through every parent. For example, a button at
        /// (10,20) in a panel at (5,5) on a form at (100,200) gives (115,225).
        /// </summary>
        public static Point GetControlPositionOnScreen(Control control)
        {
            int x = 0, y = 0;
            for (Control ctl = control; ctl != null; ctl = ctl.Parent)
            {
                x += ctl.Left;
                y += ctl.Top;
            }
            return new Point(x, y);
        }

        /// <summary>
        /// Adds a leading dot only when one is missing, so "pdf" and ".pdf" both give ".pdf". A
        /// null or empty extension appends nothing to the result of ExtractFileName(fileName,
        /// false).
        /// </summary>
        public static string ChangeExtension(string fileName, string newExtension)
        {
            string extension = "";
            if (!string.IsNullOrEmpty(newExtension))
            {
                extension = newExtension.StartsWith(".") ? newExtension : "." + newExtension;
            }
            return ExtractFileName(fileName, false) + extension;
        }

        public static bool IsProviderException_Cancelled(System.Exception ex)
        {
            return false;
        }

        public static bool IsProviderException_WrongPIN(System.Exception ex)
        {
            return false;
        }

        /// <summary>
        /// Increments the shared lastMessageId and logs the dialog under it, so the matching
        /// LogMessageResult line can be paired by that id. Line breaks are replaced with a marker
        /// and the text is shortened through Ellipsize(…, 100, 1), so each entry stays on one log
        /// line.
        /// </summary>
        public static int LogMessageStart(string text, string caption, string buttons)
        {
            int msgId = ++lastMessageId;
            Logger.Log(string.Format("Message {0} text: {1} caption: {2} buttons: {3}", msgId,
                Ellipsize(text.Replace("\n", Constants.TextSymbols.GENERATED_NEWLINE_SHORT).Replace("\r", Constants.TextSymbols.GENERATED_NEWLINE_SHORT), 100, 1), caption, buttons));
            return msgId;
        }

        public static void LogMessageResult(int msgId, DialogResult dr)
        {
            Logger.Log(string.Format("Message {0} result: {1}", msgId, dr));
        }

        /// <summary>
        /// A registered showMessageHandler can take over the message. If it returns true and
        /// forceShow is false, the method returns Cancel without logging or showing anything. With
        /// forceShow set, the box is shown even after the handler has dealt with it.
        /// </summary>
        public static DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool forceShow = false)
        {
            if (showMessageHandler != null)
            {
                if (showMessageHandler(new StatusMessageData(owner, caption, text, buttons, icon, forceShow)))
                {
                    if (!forceShow)
                    {
                        return DialogResult.Cancel;
                    }
                }
            }
            int msgId = LogMessageStart(text, caption, buttons.ToString());

            // The taskbar is flashed before the modal box opens, so a window in the background
            // still signals that input is needed.
            TaskbarFlasher.Flash(owner);

            var dr = MessageBox.Show(owner, text, caption, buttons, icon);

            LogMessageResult(msgId, dr);
            return dr;
        }

        /// <summary>
        /// These short overloads use OK only, no icon, and an empty caption unless one is given.
        /// They all pass through the handler-aware overload above.
        /// </summary>
        public static DialogResult ShowMessage(string text)
        {
            return ShowMessage(null, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult ShowMessage(IWin32Window owner, string text)
        {
            return ShowMessage(owner, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult ShowMessage(IWin32Window owner, string text, string caption)
        {
            return ShowMessage(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        /// <summary>
        /// This overload skips showMessageHandler entirely, so the box is always shown and logged.
        /// </summary>
        public static DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            int msgId = LogMessageStart(text, caption, buttons.ToString());
            bool flashed = TaskbarFlasher.Flash(owner);

            var dr = MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, options);

            LogMessageResult(msgId, dr);
            return dr;
        }

        /// <summary>
        /// Writes the data to a file in the temp folder and returns its path. The file name is the
        /// current time formatted with API_LOG_MASK, then "-&lt;operation&gt;" if an operation is
        /// given, then the log extension. Null or empty data, or any write failure, returns null,
        /// and a failure is only logged.
        /// </summary>
        public static string BackupDataToTempFile(string operation, byte[] data)
        {
            if (data != null && data.Length > 0)
            {
                string saveFilePath = null;
                try
                {
                    var oper = string.IsNullOrWhiteSpace(operation) ? string.Empty : "-" + operation;

                    // The UseTempFolderTimestamp flag is turned off only while the folder is
                    // fetched, and turned back on before the file is written.
                    Util.UseTempFolderTimestamp = false;
                    string folder = GetTempFolder(true);

                    var now = DateTime.Now;

                    saveFilePath = Path.Combine(folder, now.ToString(Constants.FILE.API_LOG_MASK) + oper + Constants.FILE.API_LOG_EXTENSION);
                    Util.UseTempFolderTimestamp = true;

                    File.WriteAllBytes(saveFilePath, data);

                    Logger.Log("Backed up received data to temp file: " + saveFilePath + ".");
                    return saveFilePath;
                }
                catch (Exception ex)
                {
                    Logger.Log("Failed to save temp file: "  + saveFilePath + ": " + ex.Message);
                }
            }

            return null;
        }
    }
}
