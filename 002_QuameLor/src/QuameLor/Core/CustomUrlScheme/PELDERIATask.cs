/*
 * Holds one task from the browser and can parse it from an XML element. The XML constructor reads
 * the form URL and user agent, works out the browser and its version from the user agent, and
 * checks the minimum app version. It then takes one of two paths. A data element, looked at only
 * when there is no xhr element, gives the package URL, document id and base64 package data
 * directly and ends parsing. Otherwise the form element must supply the pelderia base, an optional
 * acc value and an encrypted task id, which together give the package URL; a missing required
 * element throws.
 */
using System;
using System.Xml;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;

namespace QuameLor.Core.CustomUrlScheme
{
    public class PELDERIATask : CUSTask
    {
        /// <summary>
        /// Member names are searched for literally in the user agent, in declaration order, so Edge
        /// is tried before Firefox and the first hit wins.
        /// </summary>
        public enum CUSBrowser
        {
            Edge,
            Firefox,
            UNKNOWN
        }

        /// <summary>
        /// Link schemes of a task from the browser: the custom URL scheme (as in
        /// Constants.SCHEME_CALL_SIGNER) and the older auf: links.
        /// </summary>
        public const string SCHEME_CUS = Constants.SCHEME_CALL_SIGNER;
        public const string SCHEME_AUF_DEPRECATED = "auf:";

        public string Type;
        public string PackageUrl;
        public string FormUrl;
        public string PELDERIA;
        public string UserAgent;
        public string DocId;
        public EncryptedString Acc;
        /// <summary>
        /// The XML constructor overwrites this and MinVersion with null when their elements are
        /// missing, so these defaults survive only with the parameterless constructor.
        /// </summary>
        public string Lang = "cs_CZ";
        public string MinVersion = "0";
        private string _xhrPackageDataInBase64;
        /// <summary>
        /// Only the XML constructor sets this, from the pelderiaData element at the task root.
        /// </summary>
        public string XHRPackageDataInBase64 { 
            get
            {
                return _xhrPackageDataInBase64;
            }
            private set
            {
                _xhrPackageDataInBase64 = value;
            }
        }
        public bool Debug;

        public FormData task;

        /// <summary>
        /// Set to false when the installed version is lower than MinVersion or the comparison
        /// fails; parsing still continues, and callers decide what to do.
        /// </summary>
        public bool CurrentVersionSupported = true;
        public CUSBrowser Browser = CUSBrowser.UNKNOWN;
        public string BrowserVersion;
        private bool _useXHR = false;
        /// <summary>
        /// Becomes true only when the xhr element's text parses as a bool, as "true" or "True" do;
        /// any other text leaves it false.
        /// </summary>
        public bool UseXHR {
            get
            {
                return _useXHR;
            }
            private set
            {
                _useXHR = value;
            }
        }
        public PELDERIATask() {
            Util.CheckInitialized();
        }
        public PELDERIATask(XmlElement task)
        {
            Util.CheckInitialized();
                        
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            XmlElement elem;
            elem = task;
            // GetAttribute returns an empty string, not null, when the attribute is absent.
            Type = elem.GetAttribute("type");
            elem = task.GetFirstChildWithName("formUrl");
            FormUrl = elem != null ? elem.InnerText : default;
            Logger.DebugLog($"[TASK] Form URL: {FormUrl}");
            elem = task.GetFirstChildWithName("userAgent");
            UserAgent = elem != null ? elem.InnerText : default;
            Logger.DebugLog($"[TASK] User Agent:{UserAgent}");

            if (!string.IsNullOrEmpty(UserAgent))
            {
                foreach (string bv in Enum.GetNames(typeof(CUSBrowser)))
                {
                    var index = UserAgent.IndexOf(bv);
                    // Requiring index > 0 ignores a browser name at the very start of the user
                    // agent.
                    if (index > 0)
                    {
                        Browser = (CUSBrowser)Enum.Parse(typeof(CUSBrowser), bv);
                        // Skips the name plus one separator character. Example: "...
                        // Gecko/20100101 Firefox/115.0" matches Firefox, start lands on "1" after
                        // "Firefox/", no later space gives end = -1, so the version is "115.0".
                        var start = index + bv.Length + 1;
                        var end = UserAgent.IndexOf(" ", start);
                        // end < start covers IndexOf returning -1, and the version then runs to
                        // the end of the string.
                        BrowserVersion = end < start ? UserAgent.Substring(start) : UserAgent.Substring(start, end - start);
                        break;
                    }
                }
            }
            Logger.Log($"[TASK] Zjištěný prohlížeč: {Browser}, verze: {BrowserVersion}",Logger.Verbosity.DEFAULT);
            
            elem = task.GetFirstChildWithName("lang");
            Lang = elem != null ? elem.InnerText : default;
            Logger.DebugLog($"[TASK] Interface language: {Lang}");

            elem = task.GetFirstChildWithName("minVersion");
            MinVersion = elem != null ? elem.InnerText : default;
            // With no minVersion element the version check is skipped and CurrentVersionSupported
            // stays true.
            if (MinVersion != null)
            {
                Logger.DebugLog($"[TASK] Minimum version: {MinVersion}");
                // SecondHigher means the required version is above Common.AppVersion.
                Util.CompareVersionsResult compare = Util.CompareVersions(Common.AppVersion, MinVersion);
                switch (compare)
                {
                    case Util.CompareVersionsResult.SecondHigher:
                    case Util.CompareVersionsResult.Error:
                        Logger.Log($"[TASK] Installed APP version is lower, required is {MinVersion}. - ignored",Logger.Verbosity.DEFAULT);
                        CurrentVersionSupported = false;
                        break;
                }
            }
            
            elem = task.GetFirstChildWithName("xhr");
            // With an xhr element present the data element is not looked at, and parsing always
            // goes on to the form section below.
            if (elem != null)
            {
                if (bool.TryParse(elem.InnerText, out bool useXhr))
                {
                    UseXHR = useXhr;
                }
                if (UseXHR)
                {
                    Logger.Log("[TASK] Using XHR to get data.", Logger.Verbosity.DEFAULT);
                }
            }
            else
            {
                var eldata = task.GetFirstChildWithName("data");
                // The data path returns early. PELDERIA and Acc stay unset, and DocId is taken as plain
                // text, not decrypted.
                if (eldata != null)
                {
                    //package
                    elem = eldata.GetFirstChildWithName("url");
                    PackageUrl = elem != null ? elem.InnerText : default;
                    elem = eldata.GetFirstChildWithName("task");
                    DocId = elem != null ? elem.InnerText : default;
                    elem = task.GetFirstChildWithName("pelderiaData");
                    XHRPackageDataInBase64 = elem != null ? elem.InnerText : default;
                    return;
                }
            }
            var formdata = task.GetFirstChildWithName("form");
            if (formdata == null)
            {
                Logger.Log("[TASK] XML doesn't contain Form element", Logger.Verbosity.DEFAULT);
                // Each missing required element throws ArgumentNullException carrying the element
                // name, after logging.
                throw new ArgumentNullException("form");
            }
            elem = formdata.GetFirstChildWithName("pelderia");
            if (elem == null)
            {
                Logger.Log("[TASK] XML doesn't contain PELDERIA element", Logger.Verbosity.DEFAULT);
                throw new ArgumentNullException("pelderia");
            }
            PELDERIA = elem.InnerText;
            Logger.DebugLog($"[TASK] PELDERIA: {PELDERIA}");

            elem = formdata.GetFirstChildWithName("acc");
            // A missing or empty acc element leaves Acc null; a present value is percent-unescaped
            // before it is wrapped.
            if (!string.IsNullOrEmpty(elem != null ? elem.InnerText : default))
            {
                Acc = new EncryptedString(Uri.UnescapeDataString(elem.InnerText));
            }
            Logger.DebugLog($"[TASK] Acc: {Acc}");

            elem = formdata.GetFirstChildWithName("task");
            if (elem == null)
            {
                Logger.Log("[TASK] XML doesn't contain TaskID element", Logger.Verbosity.DEFAULT);
                throw new ArgumentNullException("task");
            }
            var taskenc = elem.InnerText;
            Logger.DebugLog($"[TASK] Encrypted task: {taskenc}");

            // The task text must be valid base64, or Convert.FromBase64String throws
            // FormatException; a null result from decryption is turned into a generic exception.
            DocId = Util.DecryptTaskId(Convert.FromBase64String(taskenc));
            if (DocId == null)
            {
                Logger.Log("[TASK] Decrypting taskID error. - taskID is null", Logger.Verbosity.DEFAULT);
                throw new Exception("TaskId.");
            }
            Logger.DebugLog($"[TASK] DocID: {DocId}");

            // Example: PELDERIA "X" and DocId "42" give "X/pelderia/redirector/package/42".
            PackageUrl = $"{PELDERIA}/pelderia/redirector/package/{DocId}";
        }

        /// <summary>
        /// Returns a fixed constant that depends on no task field.
        /// </summary>
        public string GetAppUpdateLink()
        {
            return "https://www.vendor.example";
        }
    }
}
