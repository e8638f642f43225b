/*
 * Holds the application's shared static state: the main form, user data, service objects,
 * connection status and a set of flags that record how the program was launched. It also chooses
 * the signing-service endpoint from registry debug settings, keeps a replaceable resolver for
 * document signature validity, and keeps a list of files to delete at exit. Callers set the
 * invocation flags through the Set methods and query them through the matching Was methods. Files
 * are queued with RequestFileDeletionOnExit and all removed in one pass by DeleteRequestedFiles.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public partial class Common
    {
        /// <summary>
        /// Production endpoint, returned by GetAccInfoUrl and GetTSCountUrl when no registry URL
        /// override or debug mode is set.
        /// </summary>
        private const string AWS_URL_PROD = "https://aws.signing-service.example/tsa/info_acc_signer";
        private const string AWS_URL_DEV = "https://awsdev2.signing-service.example/tsa/info_acc_signer";
        private const string AWS_URL_PRE = "https://awspre.signing-service.example/tsa/info_acc_signer";
        private const string AWS_URL_TEST = "https://awstest.signing-service.example/tsa/info_acc_signer";

        /// <summary>
        /// Tracks online or offline state; each transition stamps LastUpdate with local time, so a
        /// null LastUpdate means neither SetOffline nor SetOnline has run yet.
        /// </summary>
        public class ConnectionInfo
        {
            public bool IsOffline { get; private set; }
            public DateTime? LastUpdate { get; private set; }

            /// <summary>
            /// Public field that neither SetOffline nor SetOnline touches, so it keeps whatever
            /// value callers assign.
            /// </summary>
            public DateTime? LastManualUpdateRequest;

            public void SetOffline()
            {
                IsOffline = true;
                LastUpdate = DateTime.Now;
            }

            public void SetOnline()
            {
                IsOffline = false;
                LastUpdate = DateTime.Now;
            }
        }

        public static Form MainForm = null;
        public static DocumentSecurity DocSecurity = null;
        public static ProxySettings ProxySettings = null;
        public static SpecialMode SpecMode = SpecialMode.NONE;

        public static CurrentUserData UserData = null;
        public static QuameLor.Core.HSM.HSMWebServiceEx HSMService =null;
        public static Signer Signer;
        public static TSAParams DefaultTSA = null;
        /// <summary>
        /// Created eagerly, so it starts with IsOffline false and LastUpdate null rather than being
        /// null itself.
        /// </summary>
        public static ConnectionInfo Connection = new ConnectionInfo();

        public static string InstallDir = "";
        public static bool StartedFromIEProtectedMode = false;

        public static string APP_NAME_LONG = "Digital Signature Tool";
        public static string APP_NAME_SHORT = "DSTool";

        private static string AppVersionStr = null;
        /// <summary>
        /// Lazily filled: a null, empty or whitespace cached value makes each get call
        /// Util.GetCoreVersion until a non-blank value is stored. Assigning a blank value through
        /// the setter makes the next get recompute it.
        /// </summary>
        public static string AppVersion { 
            get {
                if (string.IsNullOrWhiteSpace (AppVersionStr))
                {
                    AppVersionStr = Util.GetCoreVersion();
                }

                return AppVersionStr; 
            }

            set {
                AppVersionStr = value;
             }
        }

        public static string BuildDate = "";
        public static string BuildCfg = "";

        public static QuameLor.Core.eToken.eTokenStatus eTokenStatus = null;

        public static string AppLocation;
        public static string AppUserAgent;

        /// <summary>
        /// Each member is a distinct bit, so the Set methods can store combinations such as
        /// External plus Browser in one value.
        /// </summary>
        [Flags]
        public enum InvokeFlags
        {
            InvokedExternally       = 1,
            InvokedByBrowser        = 2,
            InvokedByPELDERIA            = 4, //signature is not required as it is acquired from other soruce; also store can be configured with limitation to show only the pre-defined certificates
            InvokedByOutlookAddIn   = 8
        }
        /// <summary>
        /// Starts at 0, meaning no bit is set and every Was method returns false until a Set method
        /// runs.
        /// </summary>
        public static InvokeFlags InvocationFlags { get; private set; } = 0; 


        public static void SetInvokedExternally()
        {
            Logger.Log("Setting InvokedExternally flag", Logger.Verbosity.DEFAULT);
            // Replaces any earlier flags, so browser, PELDERIA or Outlook bits set before are cleared.
            InvocationFlags = InvokeFlags.InvokedExternally;
        }

        public static void SetInvokedByBrowser()
        {
            Logger.Log("Setting InvokedByBrowser flag", Logger.Verbosity.DEFAULT);
            //Browser invocation is also external invocation
            InvocationFlags = InvokeFlags.InvokedExternally | InvokeFlags.InvokedByBrowser;
        }

        public static void SetInvokedByPELDERIA()
        {
            // A PELDERIA start also sets InvokedByBrowser, so WasInvokedByBrowser is true for it.
            Logger.Log("Setting InvokedByPELDERIA flag", Logger.Verbosity.DEFAULT);
            //Browser invocation is also external invocation
            InvocationFlags = InvokeFlags.InvokedExternally | InvokeFlags.InvokedByBrowser | InvokeFlags.InvokedByPELDERIA;
        }

        /// <summary>
        /// Sets the Outlook and External bits but not the Browser bit, so WasInvokedByBrowser is
        /// false after this call.
        /// </summary>
        public static void SetInvokedByOutlookAddIn()
        {
            Logger.Log("Setting InvokedByOutlookAddIn flag", Logger.Verbosity.DEFAULT);
            InvocationFlags = InvokeFlags.InvokedExternally | InvokeFlags.InvokedByOutlookAddIn;
        }

        /// <summary>
        /// Each Was method tests one bit. For example, SetInvokedByPELDERIA stores 1|2|4 = 7, so
        /// the External, Browser and PELDERIA checks return true and the Outlook check returns
        /// false.
        /// </summary>
        public static bool WasInvokedExternally()
        {
            Logger.DebugLog(string.Format("Flags value = {0}", InvocationFlags));
            return (InvocationFlags & InvokeFlags.InvokedExternally) != 0;
        }

        public static bool WasInvokedByBrowser()
        {
            Logger.DebugLog(string.Format("Flags value = {0}", InvocationFlags));
            return (InvocationFlags & InvokeFlags.InvokedByBrowser) != 0;
        }

        public static bool WasInvokedByPELDERIA()
        {
            Logger.DebugLog(string.Format("Flags value = {0}", InvocationFlags));
            return (InvocationFlags & InvokeFlags.InvokedByPELDERIA) != 0;
        }

        public static bool WasInvokedByOutlookAddIn()
        {
            Logger.DebugLog(string.Format("Flags value = {0}", InvocationFlags));
            return (InvocationFlags & InvokeFlags.InvokedByOutlookAddIn) != 0;
        }

        public static void ClearInvokeFlags()
        {
            Logger.Log("Clearing invocation flags", Logger.Verbosity.DEFAULT);
            // Resets to the initial 0 value, so every Was method returns false afterwards.
            InvocationFlags = 0;
        }

        //AWS TSA URL
        public static string GetAccInfoUrl()
        {
            // Precedence is a non-empty registry URL first, then the Pre, Dev and Test modes, then
            // production. If several debug modes are on, the first one checked wins.
            if (!string.IsNullOrEmpty(RegistrySettings.Debug.AWS_Url))
            {
                Logger.DebugLog(String.Format("Using url from registry = {0}", RegistrySettings.Debug.AWS_Url));
                return RegistrySettings.Debug.AWS_Url;
            }

            if (RegistrySettings.IsDebugPre())
            {
                return AWS_URL_PRE;
            }
            else
            if (RegistrySettings.IsDebugDev())
            {
                return AWS_URL_DEV;
            }
            else
            if (RegistrySettings.IsDebugTest())
            {
                return AWS_URL_TEST;
            }

            return AWS_URL_PROD;
        }

        //AWS Timestamp count
        public static string GetTSCountUrl()
        {
            // Uses the same precedence as GetAccInfoUrl, starting from production and overwriting
            // it. Unlike GetAccInfoUrl, it logs the chosen URL on every call, not only for the
            // registry override.
            string _baseurl = AWS_URL_PROD;

            if (!string.IsNullOrEmpty(RegistrySettings.Debug.AWS_Url))
            {
                _baseurl = RegistrySettings.Debug.AWS_Url;
            }
            else if (RegistrySettings.IsDebugPre())
            {
                _baseurl = AWS_URL_PRE;
            }
            else if (RegistrySettings.IsDebugDev())
            {
                _baseurl = AWS_URL_DEV;
            }
            else if (RegistrySettings.IsDebugTest())
            {
                _baseurl = AWS_URL_TEST;
            }

            Logger.DebugLog(String.Format("Using url {0}", _baseurl));
            return _baseurl;
        }

        //this is in order to allow external signature validity resolvers
        private static QuameLor.Core.SignatureValidityResolvers._SigInfoValidityResolver _DocumentInfoValidityResolver = new SignatureValidityResolvers.BasicSigInfoValidityResolver();

        internal static CertificateFilters.SigningReasonLoader ServiceContext = null;

        public static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData WAPIData = null;

        /// <summary>
        /// Returns true only when the resolver is non-null, differs from the current one by == and
        /// has at least one validation rule. In every other case the current resolver stays, and a
        /// null argument returns false without logging.
        /// </summary>
        public static bool RegisterDocInfoSignatureValidityResolver(QuameLor.Core.SignatureValidityResolvers._SigInfoValidityResolver resolver)
        {
            if (resolver != null)
            {
                // A resolver equal to the current one is refused before its rule count is looked
                // at.
                if (resolver == _DocumentInfoValidityResolver)
                {
                    Logger.Log(String.Format("NOT setting registrable documentinfo resolver {0} - same as current {1}", resolver.GetType().Name, "BasicDocInfoSigResolver"), Logger.Verbosity.DEFAULT);
                    return false;
                }

                // A resolver with zero rules is rejected, so the one created at type
                // initialization, BasicSigInfoValidityResolver, stays in use until a resolver that
                // has rules is registered.
                if (resolver.AllValidationRulesCount > 0)
                {
                    Logger.Log(String.Format("Setting registrable documentinfo resolver {0}", resolver.GetType().Name), Logger.Verbosity.DEFAULT);
                    _DocumentInfoValidityResolver = resolver;
                    return true;
                }
                else
                {
                    if (_DocumentInfoValidityResolver != null)
                    {
                        Logger.Log(String.Format("NOT setting registrable documentinfo resolver {0} - it has no RULES registered; the resolver {1} will remain the current", resolver.GetType().Name, "BasicDocInfoSigResolver"), Logger.Verbosity.DEFAULT);
                    }
                    else
                    {
                        Logger.Log(String.Format("NOT setting registrable documentinfo resolver {0} - it has no RULES registered; the current resolver is {1}", resolver.GetType().Name, _DocumentInfoValidityResolver.GetType().Name), Logger.Verbosity.DEFAULT);
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the resolver as held, so callers see either the initial basic resolver or the
        /// last one RegisterDocInfoSignatureValidityResolver accepted.
        /// </summary>
        public static QuameLor.Core.SignatureValidityResolvers._SigInfoValidityResolver GetCurrentDocInfoSignatureValidityResolver()
        {
            return _DocumentInfoValidityResolver;
        }


        //queues the deletion of the temporary file on exit; this will ensure that if the file is locked(which it can be, especially if a thumbnail is being loaded for it), it will be deleted on application termination
        public static void RequestFileDeletionOnExit(String file)
        {
            // The list is created where it is declared, so this branch only guards against it
            // having been set to null.
            if (_FilesSheduledForDeletionOnExit == null)
            {
                Logger.Log("Files sheduled for deletion list is null - potential error?!", Logger.Verbosity.DEFAULT);
                return;
            }

            // Duplicates are skipped by the list's default string equality, which compares paths
            // case-sensitively, so the same file written with different letter case is queued
            // twice.
            if (!_FilesSheduledForDeletionOnExit.Contains(file))
            {
                Logger.Log(String.Format("Queueing file {0} for deletion on exit", file), Logger.Verbosity.DEFAULT);
                _FilesSheduledForDeletionOnExit.Add(file);
            }
        }

        //deletes all queued files; its target is deletion of the temp files on exit
        public static void DeleteRequestedFiles()
        {
            if (_FilesSheduledForDeletionOnExit == null)
            {
                Logger.Log("Requested for deletion on exit files list is null", Logger.Verbosity.DEFAULT);
                return;
            }

            // Each deletion is tried on its own, and an exception is logged so the remaining files
            // are still attempted. The list is not cleared, so a second call tries every path
            // again.
            foreach (String file in _FilesSheduledForDeletionOnExit)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception exc)
                {
                    Logger.Log(String.Format("Failed to delete the file {0} - {1} ==> this will cause left-overs in the temporary folder; locking in corresponding application; etc", file, exc.Message), Logger.Verbosity.DEFAULT);
                }
            }
        }

        /// <summary>
        /// Returns the default resource image only when the existence check on the user's path
        /// fails and useFallback is true. Otherwise it returns the stored path as it is, which can
        /// be null or name a missing file when useFallback is false.
        /// </summary>
        public static string GetCurrentUsersSigImagePath(bool useFallback)
        {
            if (!Util.FileExistsSafe(UserData?.SigImagePath) && useFallback)
            {
                Logger.Log("SigImagePath file does not exist; Using fallback image", Logger.Verbosity.DEFAULT);
                return Util.GetDefaultSignatureImageFileFromResources();
            }

            Logger.Log(String.Format("Returning SigImagePath file {0}", Util.StringValueOrNullStr(UserData?.SigImagePath)), Logger.Verbosity.DEFAULT);
            return UserData?.SigImagePath;
        }

        /// <summary>
        /// Created eagerly, so it is never null unless reassigned.
        /// </summary>
        public static HWCertsCache HWCertsInfo = new HWCertsCache();

        //list with files sheduled for deletion; will be deleted when application exists; this allows for temp files to be deleted even if they are used by early-loading thumbnail-providers or other shell-extensions
        private static List<String> _FilesSheduledForDeletionOnExit = new List<string>();

        //shall the excluded certifictes be logged - use this flag to disable extensive logging if the user has configured a lot of them
        public static Boolean LogCertificateExclusionReason = false;
    }
}
