/*
 * Builds a task from an XML element by reading its attribute and child elements in a fixed order
 * and filling public fields from them. The user agent gives a browser kind and version, then Lang
 * and MinVersion are read, and a MinVersion newer than the running application clears
 * CurrentVersionSupported without stopping parsing. The element then takes one of three paths: an
 * XHR flag, a Package element that supplies the package URL directly, or a PELDERIA element whose
 * URI and encrypted TaskId are combined into PackageUrl. Missing required PELDERIA children throw,
 * so an object built through that path always has PELDERIA, DocId and PackageUrl set.
 */
using QuameLor.Core.ClassExtensions;
using System;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme
{
    public class PELDERIATask : CUSTask
    {
        public String Type;
        public String PackageUrl;
        public String FormUrl;
        public String PELDERIA;
        public String UserAgent;
        public String DocId;
        public EncryptedString Acc;
        public String Lang = Resources.Localization.PELDERIATaskLanguage;
        public String MinVersion = Resources.Localization.PELDERIATaskMinVersion;
        public bool Debug;
        public bool CurrentVersionSupported = true;
        public QuameLor.Core.PELDERIA.FormData task;
        /// <summary>
        /// Enum names are matched against the user agent text in declaration order, so Edge is
        /// tested before Firefox; UNKNOWN stays the default when no name matches.
        /// </summary>
        public enum CUSBrowser { Edge, Firefox, UNKNOWN };
        public CUSBrowser Browser = CUSBrowser.UNKNOWN;
        public String BrowserVersion;
        String xhrPackageDataInBase64;
        bool useXHR;
        /// <summary>
        /// Both setters are private and are assigned only in the XmlElement constructor; the
        /// parameterless constructor leaves them null and false.
        /// </summary>
        public String XHRPackageDataInBase64 { get => xhrPackageDataInBase64; private set => xhrPackageDataInBase64 = value; }
        public bool UseXHR { get => useXHR; private set => useXHR = value; }

        public PELDERIATask()
        {
            Util.CheckInitialized();
        }
        public PELDERIATask(XmlElement task)
        {
            Util.CheckInitialized();
            if (task == null)
            {
                throw new System.ArgumentNullException("task");
            }
            XmlElement el = null;
            Type = task.GetAttribute("type");
            FormUrl = el == null ? null : el.InnerText;
            Logger.DebugLog(@"Form URL: " + FormUrl);
            el = task.GetFirstChildWithName("UserAgent");
            UserAgent = el == null ? null : el.InnerText;
            Logger.DebugLog(@"UserAgent: " + UserAgent);
            if (!String.IsNullOrEmpty(UserAgent))
            {
                // The loop covers every enum name, UNKNOWN included, and stops at the first name
                // found after the start of the string.
                int numBrowsers = Enum.GetNames(typeof(CUSBrowser)).Length;
                for (int i = 0; i < numBrowsers; i++)
                {
                    String browserName = Enum.GetName(typeof(CUSBrowser), i);
                    int idx = UserAgent.IndexOf(browserName);
                    if (idx > 0)
                    {
                        Browser = (CUSBrowser)i;
                        // The +1 skips the single separator after the name, such as a slash.
                        // Example: for "Mozilla/5.0 Firefox/115.0" the name is found at 12 and
                        // startVer is 20; no space follows, so the rest of the string gives the
                        // version "115.0".
                        int startVer = idx + browserName.Length + 1;
                        int endVer = UserAgent.IndexOf(@" ", startVer);
                        BrowserVersion = endVer < startVer ? UserAgent.Substring(startVer) : UserAgent.Substring(startVer, endVer - startVer);
                        break;
                    }
                }
            }
            Logger.Log("\r\nBrowser: " + Browser + " ver " + BrowserVersion + "\r\n", Logger.Verbosity.DEFAULT);

            el = task.GetFirstChildWithName("Lang");
            // An absent Lang element sets Lang to null and replaces the resource value from the
            // field initializer; MinVersion below behaves the same way.
            Lang = el == null ? null : el.InnerText;
            Logger.DebugLog(@"Task lang: " + Lang);

            el = task.GetFirstChildWithName("MinVersion");
            MinVersion = el == null ? null : el.InnerText;
            if (MinVersion != null)
            {
                Logger.DebugLog(@"Task min version: " + MinVersion);
                // SecondNewer means MinVersion is above the running version, and an Error result
                // is treated the same way. Neither case stops parsing, so callers must check
                // CurrentVersionSupported themselves.
                Util.CompareVersionsResult vr = Util.CompareVersions(Common.AppVersion, MinVersion);
                if (vr == Util.CompareVersionsResult.SecondNewer || vr == Util.CompareVersionsResult.Error)
                {
                    Logger.Log(@"Current application version is older than the minimal supported version " + MinVersion + ". Current version does not support this task.", Logger.Verbosity.DEFAULT);
                    CurrentVersionSupported = false;
                }
            }

            el = task.GetFirstChildWithName("XHR");
            if (el != null)
            {
                // Text that Boolean.TryParse rejects leaves UseXHR at its default of false. Only
                // "true" or "false" are accepted, in any letter case and with surrounding
                // whitespace allowed.
                if (Boolean.TryParse(el.InnerText, out bool tmp))
                {
                    UseXHR = tmp;
                }
                // When the XHR element is present, the Package branch is skipped even if UseXHR is
                // false, and parsing falls through to the PELDERIA section.
                if (UseXHR == true)
                {
                    Logger.Log("PP: XHR package transfer method.", Logger.Verbosity.DEFAULT);
                }
            }
            else
            {
                //XHR is false
                XmlElement pak = task.GetFirstChildWithName(@"Package");
                if (pak != null)
                {
                    el = pak.GetFirstChildWithName("packageUri");
                    PackageUrl = el == null ? null : el.InnerText;
                    el = pak.GetFirstChildWithName(@"docId");
                    DocId = el == null ? null : el.InnerText;
                    // PackageData is looked up as a child of the task element itself, not inside
                    // Package.
                    el = task.GetFirstChildWithName("PackageData");
                    XHRPackageDataInBase64 = el == null ? null : el.InnerText;
                    // A Package task returns here, so the PELDERIA, TaskId and DocId checks below never
                    // apply to it.
                    return;
                }
            }
            XmlElement pelderia = task.GetFirstChildWithName("PELDERIA");
            // A task with neither XHR nor Package must carry a PELDERIA element, otherwise it is
            // rejected.
            if (pelderia == null)
            {
                Logger.Log("Task is not a PELDERIA task", Logger.Verbosity.DEFAULT);
                throw new System.ArgumentNullException("PELDERIA");
            }

            // URI is required, and without it the constructor throws before it reads Acc or
            // TaskId.
            el = pelderia.GetFirstChildWithName(@"URI");
            if (el == null)
            {
                Logger.Log("Task is not valid PELDERIA task", Logger.Verbosity.DEFAULT);
                throw new System.ArgumentNullException(@"URI");
            }
            PELDERIA = el.InnerText;
            Logger.DebugLog(@"Task PELDERIA URI: " + PELDERIA);

            el = pelderia.GetFirstChildWithName(@"Acc");
            // Acc is optional, and an absent or empty element leaves it null. Otherwise its
            // percent-encoding is undone before the text is wrapped.
            if (!String.IsNullOrEmpty(el == null ? null : el.InnerText))
            {
                Acc = new EncryptedString(Uri.UnescapeDataString(el.InnerText));
            }
            Logger.DebugLog(@"Task Acc: " + Acc);

            // TaskId is required because DocId and PackageUrl are both derived from it.
            el = pelderia.GetFirstChildWithName(@"TaskId");
            if (el == null)
            {
                Logger.Log(@"Task is not a valid form task", Logger.Verbosity.DEFAULT);
                throw new System.ArgumentNullException(@"TaskId");
            }
            String id64 = el.InnerText;
            Logger.DebugLog(@"Task id base64: " + id64);

            // The TaskId text must be valid base64, or Convert.FromBase64String throws
            // FormatException. The decoded bytes then go to Util.DecryptTaskId, and a null result
            // aborts construction.
            DocId = Util.DecryptTaskId(Convert.FromBase64String(id64));
            if (DocId == null)
            {
                Logger.Log(@"Failed to decode base64", Logger.Verbosity.DEFAULT);
                throw new System.Exception(@"DocId is not set");
            }
            Logger.DebugLog(@"Task id: " + DocId);

            // Example: a URI of "base" and a DocId of "42" give
            // "base/PELDERIA/getpackage?docId=42". DocId is appended as it is, without escaping.
            PackageUrl = PELDERIA + @"/PELDERIA/getpackage?docId=" + DocId;
        }

        /// <summary>
        /// Returns the fixed update URL from the localized resources, whatever fields were parsed.
        /// </summary>
        public string GetAppUpdateLink() => Resources.Localization.PELDERIAUpdateURL;
    }
}
