// Members of Util that the signing program (App.Signing: Program, SigningForm) calls and that no
// copy of Util has: how the browser started the program for native messaging, the installed
// browser versions, resource texts looked up by name, the e-mail service switch, keeping the
// login session's cookies, and short notices on the status bar.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public partial class Util
    {
        private const string CHROMIUM_EXTENSION_ORIGIN = "chrome-extension://";
        private const string EDGE_EXTENSION_ORIGIN = "ms-browser-extension://";
        private const string CHROME_BEACON_KEY = @"HKEY_CURRENT_USER\Software\Google\Chrome\BLBeacon";
        private const string EDGE_BEACON_KEY = @"HKEY_CURRENT_USER\Software\Microsoft\Edge\BLBeacon";

        /// <summary>
        /// Chromium browsers (Chrome, Edge) start a native messaging host with the caller's origin
        /// ("chrome-extension://id/") among the arguments; true when one is there, with the origin
        /// in <paramref name="origin"/>.
        /// </summary>
        public static bool IsChromiumNativeMessagingExtension(string[] args, out string origin)
        {
            origin = FindArgumentWithPrefix(args, CHROMIUM_EXTENSION_ORIGIN);
            return origin != null;
        }

        /// <summary>
        /// Firefox starts a native messaging host with the path of the host's manifest (a .json
        /// file) and the extension's id; true for such a start, with the browser (the parent of
        /// process <paramref name="procId"/>) in <paramref name="browser"/> when it can be found.
        /// </summary>
        public static bool IsFirefoxNativeMessagingExtension(string[] args, int procId, out Process browser)
        {
            browser = null;
            if (args == null || args.Length < 2 || string.IsNullOrEmpty(args[0])
                || !args[0].EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                return false;
            browser = GetParentProcess(procId);
            return true;
        }

        /// <summary>
        /// The older Edge starts a native messaging host with its own extension origin
        /// ("ms-browser-extension://"); true for such a start, with the browser (the parent of
        /// this process) in <paramref name="browser"/> when it can be found.
        /// </summary>
        public static bool IsEdgeNativeMessagingExtension(string[] args, out Process browser)
        {
            browser = null;
            if (FindArgumentWithPrefix(args, EDGE_EXTENSION_ORIGIN) == null)
                return false;
            using (Process current = Process.GetCurrentProcess())
                browser = GetParentProcess(current.Id);
            return true;
        }

        /// <summary>The installed Chrome's version (logged), or null when it is not known.</summary>
        public static string GetChromeVersion()
        {
            return GetBrowserVersion("Chrome", CHROME_BEACON_KEY);
        }

        /// <summary>The installed Edge's version (logged), or null when it is not known.</summary>
        public static string GetMSEdgeVersion()
        {
            return GetBrowserVersion("Edge", EDGE_BEACON_KEY);
        }

        private static string GetBrowserVersion(string browserName, string beaconKey)
        {
            string version = Registry_GetValue_Safe(beaconKey, "version", null) as string;
            Logger.Log($"{browserName} version: {StringValueOrNullStr(version)}", Logger.Verbosity.DEFAULT);
            return version;
        }

        private static string FindArgumentWithPrefix(string[] args, string prefix)
        {
            if (args == null)
                return null;
            foreach (string arg in args)
            {
                if (arg != null && arg.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    return arg;
            }
            return null;
        }

        private static Process GetParentProcess(int procId)
        {
            try
            {
                int parentId = GetParentProcessPid(procId);
                return parentId > 0 ? Process.GetProcessById(parentId) : null;
            }
            catch (Exception ex)
            {
                // The parent may have ended already; the caller then has no owner window.
                Logger.Log("Parent process not found: " + ex.Message, Logger.Verbosity.DEFAULT);
                return null;
            }
        }

        /// <summary>
        /// The resource text of the given name (in the UI culture); the name itself when the
        /// resources hold no such text.
        /// </summary>
        public static string RetrieveString(string name)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            return Properties.Resources.ResourceManager.GetString(name, Properties.Resources.Culture) ?? name;
        }

        /// <summary>
        /// Whether the e-mail service of the account (the notice about logins from a new device)
        /// is on: the machine's "EmailService" value of the Signer key, off when missing.
        /// </summary>
        public static bool EmailServiceEnabled
        {
            get { return Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "EmailService", 0).ToInt() != 0; }
        }

        /// <summary>Cookies of the account's login session.</summary>
        public static CookieCollection SessionCookies { get; } = new CookieCollection();

        /// <summary>
        /// Keeps the session cookies that have not expired in "cookies.dat" of the user's home
        /// folder, one a line in the Set-Cookie form that CookieFromString reads.
        /// </summary>
        public static void SaveCookies()
        {
            try
            {
                var lines = new List<string>();
                foreach (Cookie cookie in SessionCookies)
                {
                    if (cookie.Expired)
                        continue;
                    string line = cookie.Name + "=" + cookie.Value;
                    if (!string.IsNullOrEmpty(cookie.Domain))
                        line += "; domain=" + cookie.Domain;
                    if (!string.IsNullOrEmpty(cookie.Path))
                        line += "; path=" + cookie.Path;
                    if (cookie.Expires != DateTime.MinValue)
                        line += "; expires=" + cookie.Expires.ToString("R");
                    lines.Add(line);
                }
                File.WriteAllLines(Path.Combine(GetHomeFolder(null), "cookies.dat"), lines);
                Logger.Log($"Saved {lines.Count} session cookies", Logger.Verbosity.DEFAULT);
            }
            catch (Exception ex)
            {
                Logger.Log("Saving the session cookies failed: " + ex.Message, Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Shows a short notice on a status bar label; it is cleared after a few seconds unless the
        /// label shows something else by then.
        /// </summary>
        public static void SmallPopUp(string message, ToolStripStatusLabel label)
        {
            if (label == null)
                return;
            label.Text = message ?? string.Empty;
            label.Visible = true;
            Timer timer = new Timer { Interval = 5000 };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                timer.Dispose();
                if (label.Text == message)
                    label.Text = string.Empty;
            };
            timer.Start();
        }

        /// <summary>
        /// Tells on a status bar label that the program works offline (the "OfflineMode" text);
        /// the notice stays until the label is changed.
        /// </summary>
        public static void OfflineModeToast(ToolStripStatusLabel label)
        {
            if (label == null)
                return;
            label.Text = RetrieveString("OfflineMode");
            label.ToolTipText = label.Text;
            label.Visible = true;
        }
    }
}
