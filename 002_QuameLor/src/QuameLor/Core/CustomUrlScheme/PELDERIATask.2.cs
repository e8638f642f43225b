/*
 * Builds a task description from an XML element, pulling browser, language, version and package
 * settings out of its children. The constructor takes one of two paths. On the first, a child
 * named by the step attribute gives the package URL and document id directly. On the second, an
 * xhr child must give an api base and a Base64 task id, which is decrypted into the document id
 * and used to assemble the package URL. Missing xhr parts raise exceptions. An unmet minimum
 * version only clears CurrentVersionSupported for the caller to check.
 */
using System;
using System.Web;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.PELDERIA;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme {
    public class PELDERIATask : CUSTask {

        /// <summary>
        /// Holds the step attribute, which also names the child element read as the package on the
        /// direct path.
        /// </summary>
        public string Type;
        public string PackageUrl;
        public string FormUrl;
        public string PELDERIA;
        public string UserAgent;
        public string DocId;
        public EncryptedString Acc;
        private string xhrPackageDataInBase64Coded;
        public string Lang = "cs";
        public bool Debug;
        public FormData task;
        private bool useXHR;
        public string BrowserVersion;
        public string MinVersion = "1.1.6";
        public bool CurrentVersionSupported = true;
        public CUSBrowser Browser = CUSBrowser.UNKNOWN;

        public PELDERIATask() {
            Util.CheckInitialized();
        }

        public PELDERIATask(XmlElement task) {
            Util.CheckInitialized();
            if (task == null) {
                throw new ArgumentNullException("task");
            }
            XmlElement element = null;

            Type = task.GetAttribute("step");

            FormUrl = (element != null ? element.InnerText : null);
            Logger.DebugLog("FormUrl: " + FormUrl);

            UserAgent = ((element = task.GetFirstChildWithName("userAgent")) != null ? element.InnerText : null);
            Logger.DebugLog("UserAgent: " + UserAgent);
            if (!String.IsNullOrEmpty(UserAgent)) {
                // Every CUSBrowser name, UNKNOWN included, is searched for in the user agent in
                // declaration order and the first hit wins.
                int length = Enum.GetNames(typeof(CUSBrowser)).Length;
                for (int i = 0; i < length; i++) {
                    String item = Enum.GetName(typeof(CUSBrowser), i);
                    int index = UserAgent.IndexOf(item);
                    if (index > 0) {
                        Browser = (CUSBrowser)i;
                        // The +1 skips the character after the name, expected to be a slash; the
                        // version runs to the next slash or to the end, so a user agent ending in
                        // "Firefox/9.1" gives BrowserVersion "9.1".
                        int start = index + item.Length + 1;
                        int end = UserAgent.IndexOf("/", start);
                        BrowserVersion = end < start ? UserAgent.Substring(start) : UserAgent.Substring(start, end - start);
                        break;
                    }
                }
            }

            Logger.Log("brosersi version: " + Browser + "/" + BrowserVersion + ":", Logger.Verbosity.DEFAULT);
            
            // If the element is absent, Lang becomes null rather than keeping its "cs"
            // initializer; MinVersion below behaves the same way and then skips the version check.
            Lang = ((element = task.GetFirstChildWithName("language")) != null ? element.InnerText : null);
            Logger.DebugLog("Lang: " + Lang);

            MinVersion = ((element = task.GetFirstChildWithName("minimumSupportedVersion")) != null ? element.InnerText : null);
            if (MinVersion != null) {
                Logger.DebugLog("MinVersion: " + MinVersion);
                Util.CompareVersionsResult result = Util.CompareVersions(Common.AppVersion, MinVersion);
                // An Error result is treated like an older app, and construction still continues.
                if (result == Util.CompareVersionsResult.SecondNewer || result == Util.CompareVersionsResult.Error) {
                    Logger.Log("Current version of App is not supported, require version " + MinVersion + ".", Logger.Verbosity.DEFAULT);
                    CurrentVersionSupported = false;
                }
            }

            // A useXHR child sends parsing on to the xhr element; without it, a child named by
            // Type gives url and docId and the constructor returns early.
            if ((element = task.GetFirstChildWithName("useXHR")) != null) {
                bool useXhr;
                // Text that is not a valid boolean leaves UseXHR at false.
                if (bool.TryParse(element.InnerText, out useXhr)) {
                    UseXHR = useXhr;
                }
                if (UseXHR) {
                    Logger.Log("Will use XHR package loading!", Logger.Verbosity.DEFAULT);
                }
            } else {
                XmlElement packageElement = task.GetFirstChildWithName(Type);
                if (packageElement != null) {
                    PackageUrl = ((element = packageElement.GetFirstChildWithName("url")) != null ? element.InnerText : null);
                    DocId = ((element = packageElement.GetFirstChildWithName("docId")) != null ? element.InnerText : null);

                    XHRPackageDataInBase64 = ((element = task.GetFirstChildWithName("xhrPackageData")) != null ? element.InnerText : null);
                    return;
                }
            }

            // Reached when useXHR is present, whatever its value, or when no child matches Type;
            // from here xhr, api and task are required.
            XmlElement xhr = task.GetFirstChildWithName("xhr");
            if (xhr == null) {
                Logger.Log("XML did not contain xhr Element.", Logger.Verbosity.DEFAULT);
                throw new ArgumentNullException("xhr");
            }

            if ((element = xhr.GetFirstChildWithName("api")) == null) {
                Logger.Log("XHR Element did not contain api element (api url).", Logger.Verbosity.DEFAULT);
                throw new ArgumentNullException("api");
            }
            PELDERIA = element.InnerText;
            Logger.DebugLog("PELDERIA: " + PELDERIA);

            // The acc element is optional; its text is URL-unescaped before wrapping, and Acc
            // stays null when it is missing or empty.
            if (!String.IsNullOrEmpty((element = xhr.GetFirstChildWithName("acc")) != null ? element.InnerText : null)) {
                Acc = new EncryptedString(Uri.UnescapeDataString(element.InnerText));
            }
            Logger.DebugLog("Acc: " + Acc);

            if ((element = xhr.GetFirstChildWithName("task")) == null) {
                Logger.Log("XHR Element did not contain task element (task id).", Logger.Verbosity.DEFAULT);
                throw new ArgumentNullException("task");
            }
            String taskId = element.InnerText;
            Logger.DebugLog("taskId: " + taskId);
            // The task id must be valid Base64 or Convert throws FormatException; a null
            // decryption result is turned into an exception below.
            DocId = Util.DecryptTaskId(Convert.FromBase64String(taskId));
            if (DocId == null) {
                Logger.Log("taskId  could not be decoded.", Logger.Verbosity.DEFAULT);
                throw new Exception("Nepodarilo se dekodovat docId.");
            }
            Logger.DebugLog("docId: " + DocId);

            PackageUrl = PELDERIA + ":8080/api/task/package/" + DocId;
            
        }

        /// <summary>
        /// Set only on the direct path, from the task's xhrPackageData child, and null when that
        /// child is absent.
        /// </summary>
        public String XHRPackageDataInBase64 {
            get {
                return xhrPackageDataInBase64Coded;
            }
            private set {
                xhrPackageDataInBase64Coded = value;
            }
        }
        /// <summary>
        /// Set only from the useXHR child during construction.
        /// </summary>
        public bool UseXHR {
            get {
                return useXHR;
            }
            private set {
                useXHR = value;
            }
        }

        /// <summary>
        /// Returns a fixed string regardless of the task's fields.
        /// </summary>
        public string GetAppUpdateLink() {
                return "updates.example/signer_apps/eidsign-win/latest/eidsign-win.x64.msi";
        }

        /// <summary>
        /// Names are matched against the user agent and loop indices are cast to this type, so
        /// member names and order both matter.
        /// </summary>
        public enum CUSBrowser {
            Edge,
            Firefox,
            UNKNOWN,
        }
    }
}
