using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.eToken;
using QuameLor.Core.HSM;
using QuameLor.Core.SignatureValidityResolvers;
using Dalvavia.SignPDF.NET;
using Dalvavia.Utils;
using PDFNet = pdftron.PDF;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// Class holding static variables that need to be shared
    /// throughout the application
    public class Common
    {
        // info URLs for acceleration
        private const string URL_AWS_info_acc_signer = "https://aws.timestamp-service.example/tsa/info_acc_signer";
        /// <summary>
        /// Pre, dev and test endpoints are chosen only by the RegSettings debug checks; the
        /// production URL above is the fallback.
        /// </summary>
        private const string URL_awsdev_info_acc_signer = "https://awsdev2.timestamp-service.example/tsa/info_acc_signer";
        private const string URL_awspre_info_acc_signer = "https://awspre.timestamp-service.example/tsa/info_acc_signer";
        private const string URL_awstest_info_acc_signer = "https://awstest.timestamp-service.example/tsa/info_acc_signer";

        /// <summary>
        /// Values are distinct bits, so they combine with |; each setter below also sets every
        /// weaker flag, so PELDERIA implies browser implies external.
        /// </summary>
        [Flags]
        public enum InvokeFlags
        {
            InvokedExternally = 1,
            InvokedByBrowser = 1 << 1,
            InvokedByPELDERIA = 1 << 2
        }

        public static Form MainForm = null;

        public static DocumentSecurity DocSecurity = null;

        public static ProxySettings ProxySettings = null;

        public static RegistrySettings RegSettings = null;

        public static SpecialMode SpecMode = SpecialMode.NONE;

        public static CurrentUserData UserData = null;

        public static TSAParams DefaultTSA;

        public static Signer Signer;

        public static HSMWebServiceEx HSMService = null;

        public static string InstallDir = "";

        public static string AppLocation;

        private static string _appVersion = null;

        /// <summary>
        /// Evaluated during type initialization, so the localized text table must be usable before
        /// Common is first touched, or the whole type fails to load.
        /// </summary>
        public static string APP_NAME_LONG = A.DialogsWindows.L(21021);
        public static string APP_NAME_SHORT = A.DialogsWindows.L(21064);

        public static string AppUserAgent;

        /// <summary>
        /// Starts with no flag set; the private setter leaves only the Set and Clear methods below
        /// to change it.
        /// </summary>
        public static InvokeFlags InvocationFlags { get; private set; } = 0; // used for tracking whether application was started from browser

        public static bool StartedFromIEProtectedMode = false;

        public static string BuildDate = "";
        public static string BuildCfg = "";

        // instance of the current doc info signature validity resolver
        private static _SigInfoValidityResolver _sigInfoValidityResolver =
            // create default resolver that merely checks the signature validity
            new BasicSigInfoValidityResolver();

        public static eTokenStatus eTokenStatus = null;

        #region Internal static members

        /// <summary>
        /// Security information obtained from file
        /// </summary>
        internal static A._SecurityInfo SecurityInfo = null;

        /// <summary>
        /// An object holding cached information about hardware certificates
        /// </summary>
        public static HWCertsCache HWCertsInfo = new HWCertsCache();

        /// <summary>
        /// Each path is held at most once, in registration order.
        /// </summary>
        private static List<string> files_to_delete = new List<string>();

        public static bool LogCertificateExclusionReason = false;
        #endregion

        #region App web API
        /// <summary>
        /// Data of current web API invocation
        /// </summary>
        public static WebAPIData WAPIData = null;
        #endregion

        /// <summary>
        /// Application version. If it is not set (or was set to an empty string), it will be
        /// pulled from the version of this assembly.
        /// </summary>
        public static string AppVersion
        {
            // A null, empty or whitespace-only value, even one assigned through the setter, is
            // replaced by the core version on read and then cached, e.g. setting "  " yields
            // Util.GetCoreVersion().
            get
            {
                if (string.IsNullOrWhiteSpace(_appVersion))
                    _appVersion = Util.GetCoreVersion();
                return _appVersion;
            }
            set => _appVersion = value;
        }

        /// <summary>
        /// Mark application as invoked externally
        /// </summary>
        public static void SetInvokedExternally()
        {
            Logger.Log(A.DialogsWindows.L(19657), Logger.Verbosity.DEFAULT);
            // Assigns rather than ORs, so a browser or PELDERIA mark set earlier is dropped; the same
            // holds for the setters below.
            Common.InvocationFlags = InvokeFlags.InvokedExternally;
        }

        /// <summary>
        /// Mark application as invoked externally and by browser
        /// </summary>
        public static void SetInvokedByBrowser()
        {
            Logger.Log(A.DialogsWindows.L(19718), Logger.Verbosity.DEFAULT);
            // Sets external and browser together, replacing any PELDERIA mark.
            Common.InvocationFlags = InvokeFlags.InvokedExternally | InvokeFlags.InvokedByBrowser;
        }

        /// <summary>
        /// Marks application as invoked externally and by browser with PELDERIA software tag attribute
        /// </summary>
        public static void SetInvokedByPELDERIA()
        {
            Logger.Log(A.DialogsWindows.L(19777), Logger.Verbosity.DEFAULT);
            Common.InvocationFlags = InvokeFlags.InvokedExternally | InvokeFlags.InvokedByBrowser | InvokeFlags.InvokedByPELDERIA;
        }

        /// <summary>
        /// Returns whether application was invoked externally
        /// </summary>
        public static bool WasInvokedExternally()
        {
            Logger.DebugLog(A.DialogsWindows.L(19828) + Common.InvocationFlags);
            // True after any of the three setters, because each includes InvokedExternally.
            return ( Common.InvocationFlags & InvokeFlags.InvokedExternally ) != 0;
        }

        /// <summary>
        /// Returns whether application was invoked externally by browser
        /// </summary>
        public static bool WasInvokedByBrowser()
        {
            Logger.DebugLog(A.DialogsWindows.L(19828) + Common.InvocationFlags);
            return ( Common.InvocationFlags & InvokeFlags.InvokedByBrowser ) != 0;
        }

        /// <summary>
        /// Returns whether application was invoked externally by browser with PELDERIA software tag attribute
        /// </summary>
        public static bool WasInvokedByPELDERIA()
        {
            Logger.DebugLog(A.DialogsWindows.L(19828) + Common.InvocationFlags);
            return ( Common.InvocationFlags & InvokeFlags.InvokedByPELDERIA ) != 0;
        }

        /// <summary>
        /// Clears all invocation flags
        /// </summary>
        public static void ClearInvokeFlags()
        {
            // Returns the flags to their start state, so every WasInvoked check yields false.
            Common.InvocationFlags = 0;
        }

        /// <summary>
        /// Returns an URL for acceleration timestamping
        /// </summary>
        public static string GetAccInfoUrl()
        {
            // Precedence: an explicit Debug.AWS_Url wins, then pre, dev and test modes, then
            // production; the mode checks run even when Debug is null.
            if(RegSettings != null)
            {
                if (RegSettings.Debug != null)
                {
                    if (!String.IsNullOrEmpty(RegSettings.Debug.AWS_Url))
                    {
                        Logger.DebugLog(A.DialogsWindows.L(19861)+RegSettings.Debug.AWS_Url);
                        return RegSettings.Debug.AWS_Url;
                    }
                }
            }

            if (RegSettings != null)
            {
                if (RegSettings.IsDebugPre())
                {
                    return URL_awspre_info_acc_signer;
                }
                else if (RegSettings.IsDebugDev())
                {
                    return URL_awsdev_info_acc_signer;
                }
                else if (RegSettings.IsDebugTest())
                {
                    return URL_awstest_info_acc_signer;
                }
            }
            
            return URL_AWS_info_acc_signer;
        }

        /// <summary>
        /// Same precedence as GetAccInfoUrl, but the debug-mode checks run only when
        /// RegSettings.Debug is non-null; otherwise the production URL is returned.
        /// </summary>
        public static string GetTSCountUrl()
        {
            string tsCountUrl = URL_AWS_info_acc_signer;

            if (RegSettings?.Debug != null)
            {
                if (!String.IsNullOrEmpty(RegSettings.Debug.AWS_Url))
                {
                    tsCountUrl = RegSettings.Debug.AWS_Url;
                } else if (RegSettings.IsDebugPre())
                {
                    tsCountUrl = URL_awspre_info_acc_signer;
                }
                else if (RegSettings.IsDebugDev())
                {
                    tsCountUrl = URL_awsdev_info_acc_signer;
                }
                else if (RegSettings.IsDebugTest())
                {
                    tsCountUrl = URL_awstest_info_acc_signer;
                }
                // Logs the chosen URL only when a Debug section exists.
                Logger.DebugLog(A.DialogsWindows.L(20286)+tsCountUrl);
            }

            return tsCountUrl;
        }

        #region Doc Info validation mechanism

        /// <summary>
        /// Registers a resolver for use with the document info signature certificate verification.
        /// </summary>
        /// <param name="resolver">Resolver to register. If <c>null</c> is passed, nothing is done and the
        /// currently registered resolver (if any) remains unchanged. A resolver that is already registered
        /// is not registered again (it returns <c>false</c> without doing anything)</param>
        /// <returns><c>true</c> if the resolver was set for subsequent verifications, <c>false</c> if
        /// the resolved was rejected (either <c>null</c> was passed to this method or no validation rules
        /// were detected on the resolver)</returns>
        public static bool RegisterDocInfoSignatureValidityResolver(_SigInfoValidityResolver resolver)
        {
            if( resolver != null )
            {
                if (resolver == _sigInfoValidityResolver)
                {
                    Logger.Log(A.DialogsWindows.L(20357)+resolver.GetType().Name+A.DialogsWindows.L(20396), Logger.Verbosity.DEFAULT);
                    return false;
                }
                
                // Only a resolver with at least one validation rule replaces the current one;
                // otherwise the current one stays and false is returned.
                if( resolver.AllValidationRulesCount > 0 )
                {
                    Logger.Log(A.DialogsWindows.L(20441)+resolver.GetType().Name, Logger.Verbosity.DEFAULT);
                    _sigInfoValidityResolver = resolver;
                    return true;
                }

                if( _sigInfoValidityResolver != null )
                {
                    Logger.Log(A.DialogsWindows.L(20466)+resolver.GetType().Name+A.DialogsWindows.L(20503), Logger.Verbosity.DEFAULT);
                }
                else
                {
                    Logger.Log(A.DialogsWindows.L(20552)+resolver.GetType().Name+A.DialogsWindows.L(20557)+_sigInfoValidityResolver.GetType().Name, Logger.Verbosity.DEFAULT);
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the currently registered resolver
        /// </summary>
        /// <returns>The currently registered resolver</returns>
        public static _SigInfoValidityResolver GetCurrentDocInfoSignatureValidityResolver()
        {
            return _sigInfoValidityResolver;
        }
        #endregion

        /// <summary>
        /// Registers a file path on which <see cref="DeleteRequestedFiles"/> will attempt to delete the file. Can
        /// be used to clean up temporary files that can't be deleted.
        /// </summary>
        /// <param name="file">Path to a file to delete</param>
        public static void RequestFileDeletionOnExit(string file)
        {
            if( files_to_delete == null )
            {
                Logger.Log(A.DialogsWindows.L(20620), Logger.Verbosity.DEFAULT);
                return;
            }

            // List<string>.Contains compares ordinally and case-sensitively, so C:\a.tmp and
            // c:\A.tmp are both kept.
            if( !files_to_delete.Contains( file ) )
            {
                Logger.Log(A.DialogsWindows.L(20760)+file+A.DialogsWindows.L(20795), Logger.Verbosity.DEFAULT);
                files_to_delete.Add( file );
            }
        }

        /// <summary>
        /// Deletes files that were registered with <see cref="RequestFileDeletionOnExit"/>
        /// </summary>
        public static void DeleteRequestedFiles()
        {
            if( files_to_delete == null )
            {
                Logger.Log(A.DialogsWindows.L(20842), Logger.Verbosity.DEFAULT);
                return;
            }

            // Entries are not removed, so a second call tries every path again.
            foreach( string file in files_to_delete )
            {
                try
                {
                    // File.Delete does not throw for a missing file; other failures, such as a
                    // locked file or an invalid path, are logged and the loop moves on.
                    File.Delete( file );
                }
                catch( Exception e )
                {
                    Logger.Log(A.DialogsWindows.L(20929)+file+A.DialogsWindows.L(21014)+e.Message, Logger.Verbosity.DEFAULT);
                }
            }
        }
    } // Common
} // namespace  QuameLor.Core
