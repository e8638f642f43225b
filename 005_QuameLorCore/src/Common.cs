using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using QuameLor.Core.ASIC;
using QuameLor.Core.eToken;
using QuameLor.Core.Extensions;
using QuameLor.Core.HSM;
using SBCrls;
using SBPDF;

namespace QuameLor.Core
{
	public class Common
	{
        #region URLs

        const string DEBUG_URL_LEGACY_AWS = "https://aws.signing-service.example/tsa/info_acc_signer";

        const string DEBUG_URL_AWS_DEV2 = "https://awsdev2.signing-service.example/tsa/info_acc_signer";
        const string DEBUG_URL_AWS_PRE = "https://awspre.signing-service.example/tsa/info_acc_signer";
        const string DEBUG_URL_AWS_TEST = "https://awstest.signing-service.example/tsa/info_acc_signer";

        #endregion

        public static Form MainForm = null;
		public static TSAParams DefaultTSA;
		public static DocumentSecurity DocSecurity = null;
		public static Signer Signer;
		public static ProxySettings ProxySettings = null;
		public static RegistrySettings RegSettings = null;
		public static SpecialMode SpecMode = SpecialMode.NONE;
		public static CurrentUserData UserData = null;
		public static HSMWebServiceEx HSMService = null;
		public static string InstallDir = "";
		public static bool StartedFromIEProtectedMode = false;
		public static string APP_NAME_LONG = "Státní správa";
		public static string APP_NAME_SHORT = "Státní správa";
		public static string AppLocation;  // Full path to DLL dir
		public static string AppUserAgent;
		private static string _appVersion = null;
		public static string BuildDate = "";
		public static string BuildCfg = "";
        /// <summary>
        /// Holds current status of certificate 
        /// </summary>
        public static eTokenStatus eTokenStatus = null;

        /// <summary>
        /// List of known flags, which specify how was the application invoked.
        /// </summary>
        [Flags]
        public enum InvokeFlags
        {
            InvokedExternally = 0x01,
            InvokedByBrowser = 0x02,
            InvokedByPELDERIA = 0x04,
        }

        /// <summary>
        /// Holds information about the source of the application invocation, if any.
        /// </summary>
        private static InvokeFlags _invocationFlags = 0;

        /// <summary>
        /// Sets flags for application being started in external mode.
        /// </summary>
        public static void SetInvokedExternally()
        {
            Logger.Log("Called SetInvokedExternally", Logger.Verbosity.DEFAULT);
            // Each setter replaces the flags rather than adding to them; the later modes include
            // the earlier flags, so PELDERIA implies browser and external.
            InvocationFlags = InvokeFlags.InvokedExternally;
        }

        public static void SetInvokedByBrowser()
        {
            Logger.Log("Called SetInvokedByBrowser", Logger.Verbosity.DEFAULT);
            InvocationFlags = InvokeFlags.InvokedExternally | InvokeFlags.InvokedByBrowser;
        }

        public static void SetInvokedByPELDERIA()
        {
            Logger.Log("Called SetInvokedByPELDERIA", Logger.Verbosity.DEFAULT);
            InvocationFlags = InvokeFlags.InvokedExternally | InvokeFlags.InvokedByBrowser | InvokeFlags.InvokedByPELDERIA;
        }

        /// <summary>
        /// Checks if the InvokedExternally flag is enabled in the InvokeFlags.
        /// </summary>
        /// <returns></returns>
        public static bool WasInvokedExternally()
        {
            Logger.DebugLog("Common.WasInvokedExternally():" + InvocationFlags);
            // Any mode set through the setters includes InvokedExternally, so this is true for
            // browser and PELDERIA starts too.
            return (InvocationFlags & InvokeFlags.InvokedExternally) != 0;
        }

        
        /// <summary>
        /// Checks if the InvokedByBrowser flag is enabled in the InvokeFlags.
        /// </summary>
        /// <returns></returns>
        public static bool WasInvokedByBrowser()
        {
            Logger.DebugLog("Common.WasInvokedExternally():" + InvocationFlags);
            return (InvocationFlags & InvokeFlags.InvokedByBrowser) != 0;
        }

        /// <summary>
        /// Checks if the InvokedByPELDERIA flag is enabled in the InvokeFlags.
        /// </summary>
        /// <returns></returns>
        public static bool WasInvokedByPELDERIA()
        {
            Logger.DebugLog("Common.WasInvokedExternally():" + InvocationFlags);
            return (InvocationFlags & InvokeFlags.InvokedByPELDERIA) != 0;
        }


        /// <summary>
        /// Clears the Flags value (sets no flags), called after the first run of the splash screen
        /// to prevent condition loops and similar unexpected behaviors.
        /// </summary>
        public static void ClearInvokeFlags()
        {
            // Zero means no flag is set, so every WasInvoked check returns false afterwards.
            InvocationFlags = 0;
        }

        public static InvokeFlags InvocationFlags
        {
            get { return _invocationFlags; }
            private set { _invocationFlags = value; }
        }
		
		#region Static dynamic methods
		
		/// <summary>
		/// Order of precedence: an explicit AWS_Url registry value, then the pre, dev and test
		/// debug modes, then the legacy address when none apply or RegSettings is null.
		/// </summary>
		public static string GetAccInfoUrl()
		{
            if (RegSettings != null)
            {
                if (RegSettings.Debug != null)
                {
                    if (!string.IsNullOrEmpty(RegSettings.Debug.AWS_Url))
                    {
                        Logger.DebugLog("GetAccInfoUrl: Using url from Debug value AWS_Url registry key: " + RegSettings.Debug.AWS_Url);
                        return RegSettings.Debug.AWS_Url;
                    }
                }
            }
            // Checked again because the first block only handles the explicit address; a missing
            // Debug section still reaches the mode checks here.
            if (RegSettings != null)
            {
                if (RegSettings.IsDebugPre())
                {
                    return DEBUG_URL_AWS_PRE;
                }
                if (RegSettings.IsDebugDev())
                {
                    return DEBUG_URL_AWS_DEV2;
                }
                if (RegSettings.IsDebugTest())
                {
                    return DEBUG_URL_AWS_TEST;
                }
            }

            return DEBUG_URL_LEGACY_AWS;
		}
		
		
		#endregion
		
		#region AppVersion

		public static string AppVersion
		{
			get
			{
				// Loaded lazily; an empty or whitespace value set through the setter is replaced
				// by the core version on the next read.
				if (string.IsNullOrWhiteSpace(_appVersion))
					_appVersion = Util.GetCoreVersion();
				return _appVersion;
			}
			set => _appVersion = value;
		}

		#endregion

		#region TSA related

		/// <summary>
		/// Same choice as GetAccInfoUrl, except the debug modes are only checked when
		/// RegSettings.Debug is present, so without it the legacy address is always used.
		/// </summary>
		public static string GetTSCountUrl()
		{
			string url = DEBUG_URL_LEGACY_AWS;
			if (RegSettings?.Debug != null)
			{
				if (!string.IsNullOrEmpty(RegSettings.Debug.AWS_Url))
				{
					url = RegSettings.Debug.AWS_Url;
				}
				else if (RegSettings.IsDebugPre())
				{
					url = DEBUG_URL_AWS_PRE;
				}
				else if (RegSettings.IsDebugDev())
				{
					url = DEBUG_URL_AWS_DEV2;
				}
				else if (RegSettings.IsDebugTest())
				{
					url = DEBUG_URL_AWS_TEST;
				}

				Logger.DebugLog("GetTSAUrl: Using url from Debug value AWS_Url registry key: " + url);

			}

			return url;
		}

		#endregion

		#region Removal of temporary files

        /// <summary>
        /// Stores a list of temporary files that should be removed after the program execution takes place
        /// </summary>
        private static List<string> _filesMarkedForDeletion = new List<string>();

        /// <summary>
        /// Informs the program that it should delete the file when it finishes running. The file might still
        /// end up being needed, so we need to have a secondary step when we delete the files after the program
        /// finishes or when it is closed without performing the procedure in the temporary file.
        /// </summary>
        /// <param name="file">Full path to the file that should be deleted after the program ends</param>
		public static void RequestFileDeletionOnExit(string file)
        {
            if (_filesMarkedForDeletion == null)
            {
                Logger.Log("_filesMarkedForDeletion is null!", Logger.Verbosity.DEFAULT);
                return;
            }

            // Contains compares exact strings, so the same file given with a different path
            // spelling or case is added twice.
            if (!_filesMarkedForDeletion.Contains(file)) // make sure we don't delete the same file twice
            {
                Logger.Log("Adding file: " + file + " to the QUEUE - it will be deleted when program ends", Logger.Verbosity.DEFAULT);
                _filesMarkedForDeletion.Add(file);
            }
        }

        /// <summary>
        /// Called when the program ends & attempts to clean up all the temporary files that it created.
        /// </summary>
        public static void DeleteRequestedFiles()
        {
            if (_filesMarkedForDeletion == null)
            {
                Logger.Log("_filesMarkedForDeletion is null!", Logger.Verbosity.DEFAULT);
                return;
            }

            // Deletion failures are logged and skipped so one locked file does not stop the rest;
            // the list is not cleared afterwards.
            foreach (string file in _filesMarkedForDeletion)
            {
                try
                {
                    // File.Delete does not throw when the file is already gone, so files removed
                    // earlier are quietly skipped.
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    Logger.Log("Error deleting file: " + file + ". Reason: " + e.Message, Logger.Verbosity.DEFAULT);
                }
            }
        }
        
		#endregion
		
        #region ExcludedCertificatesHandling

		public static HWCertsCache HWCertsInfo = new HWCertsCache();

		public static bool LogCertificateExclusionReason = false;
        #endregion
        
	}
}
