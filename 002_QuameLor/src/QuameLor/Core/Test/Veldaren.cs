/*
 * Collects certificate diagnostics into the application log and helps the user find an RSA key
 * container file. LogCertUtil runs two certutil commands through Util.RunCommand, passing
 * Logging.Logger.LogFile, and does nothing while logging is off. OnLogCleared and
 * OnSuccessfulSignHash call LogCertUtil and then store 1 in the current user's registry, mirrored
 * in the static CertUtilSuccess. Once 1 is stored, later successful signatures skip the listing.
 * CheckRSAKey works on its own: it looks up a key file under MachineKeys, opens its folder through
 * the shell and asks the user about it in message boxes.
 */
using System;

using DWORD = System.Int32;
using LPTSTR = System.String;
using LPTCTSTR = System.String;
using BOOL = System.Boolean;

namespace QuameLor.Core.Test
{
    public abstract class Veldaren
    {
        /// <summary>
        /// Cached flag: -1 means not yet read from the registry, and any value below 1 means the
        /// post-sign listing is still due. It becomes 1 only after a successful registry write.
        /// </summary>
        public static int CertUtilSuccess = -1;

        private const string CONST_REGVALUE_CERTUTIL_ON_SUCCESS = "Veldaren_CertUtilOnSuccess";

        public static void OnLogCleared()
        {
            Logging.Logger.Log("OnLogCleared", Logging.Logger.Verbosity.DEFAULT);
            // Refreshes the listing right after the log is cleared and stores 1 if it succeeded,
            // whatever the flag held before.
            if (LogCertUtil())
            {
                Registry_Set_Veldaren_CertUtilOnSuccess(1);
            }
        }

        public static void OnSuccessfulSignHash()
        {
            if (!Logging.Logger.LogEnabled)
            {
                return;
            }

            Logging.Logger.Log($"OnSuccessfulSignHash: CertUtilSuccess={CertUtilSuccess}#", Logging.Logger.Verbosity.DEFAULT);

            Logging.Logger.Indent();
            try
            {
                // The registry is read only while the cache is -1. Because -1 is also the fallback
                // passed in, a missing value keeps the cache at -1, so the read repeats on the
                // next call.
                if (CertUtilSuccess < 0)
                {
                    CertUtilSuccess = Convert.ToInt32(Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, CONST_REGVALUE_CERTUTIL_ON_SUCCESS, -1));
                }

                // Example: a cache of 0 or -1 runs certutil, and success stores 1, so the next
                // OnSuccessfulSignHash goes straight to its closing log line.
                if (CertUtilSuccess < 1)
                {
                    Logging.Logger.Log("Log after signature success", Logging.Logger.Verbosity.DEFAULT);
                    if (LogCertUtil())
                    {
                        Registry_Set_Veldaren_CertUtilOnSuccess(1);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Log($"Exception: {ex.Message}", Logging.Logger.Verbosity.DEFAULT);
            }
            finally
            {
                // Unindenting in finally keeps the logger's indentation balanced even when the
                // registry or certutil steps throw.
                Logging.Logger.Unindent();
            }

            Logging.Logger.Log("OnSuccessfulSignHash#", Logging.Logger.Verbosity.DEFAULT);
        }

        private static BOOL Registry_Set_Veldaren_CertUtilOnSuccess(DWORD value)
        {
            Logging.Logger.Log("Registry_Set_Veldaren_CertUtilOnSuccess(...)", Logging.Logger.Verbosity.DEFAULT);
            Logging.Logger.Indent();
            try
            {
                // Opens HKCU\SOFTWARE\Signer for writing. If the subkey is missing or the write is
                // denied, the exception lands in the catch, which returns false and leaves
                // CertUtilSuccess unchanged.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Signer", true))
                {
                    key.SetValue(CONST_REGVALUE_CERTUTIL_ON_SUCCESS, value);
                    // The cache changes only after SetValue returns, so it never holds a value the
                    // registry did not accept.
                    CertUtilSuccess = value;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Log($"Exception: {ex.Message}", Logging.Logger.Verbosity.DEFAULT);
                return false;
            }
            finally
            {
                Logging.Logger.Unindent();
                Logging.Logger.Log("Registry_Set_Veldaren_CertUtilOnSuccess(...)#", Logging.Logger.Verbosity.DEFAULT);
            }
        }

        public static void CheckRSAKey(System.Windows.Forms.IWin32Window owner)
        {
            Util.Debug.DisplayReadyMessageBox(owner);
            // Kontrola RSA klíče.
            string filename = string.Empty;

            // Looks up the file with false first and tries true only when that returns null. An
            // empty string skips the retry and reaches the else branch.
            filename = RSAKeyFileUtil.GetRsaKeyContainerFilename("MachineKeys", false);
            if (filename == null)
            {
                filename = RSAKeyFileUtil.GetRsaKeyContainerFilename("MachineKeys", true);
            }

            if (!string.IsNullOrEmpty(filename))
            {
                string path = Util.ExtractPath(filename);
                string filenameOnly = Util.ExtractFileName(filename, true);
                if (!string.IsNullOrEmpty(path))
                {
                    Logging.Logger.Log("Check file existence", Logging.Logger.Verbosity.DEFAULT);
                    // GetFiles returns full paths, so StartsWith compares them against the full
                    // filename. The loop only logs the first match.
                    string[] files = System.IO.Directory.GetFiles(path);
                    if (files != null)
                    {
                        if (files.Length > 0)
                        {
                            foreach (string file in files)
                            {
                                if (file.StartsWith(filename))
                                {
                                    Logging.Logger.Log($"Found file {file}", Logging.Logger.Verbosity.DEFAULT);
                                    break;
                                }
                            }
                        }
                    }
                }

                Logging.Logger.Log($"Open directory {path} in Explorer.", Logging.Logger.Verbosity.DEFAULT);
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = path, UseShellExecute = true, Verb = "open" });
                Logging.Logger.Log($"Open file {filenameOnly}.", Logging.Logger.Verbosity.DEFAULT);

                System.Windows.Forms.DialogResult result = Util.ShowMessage(owner, $"File \"{filenameOnly}\" was found, open it?", Properties.Resources.Request, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                Logging.Logger.Log($"dlgResult={result}", Logging.Logger.Verbosity.DEFAULT);
                // The second question is asked only when the first is not answered Yes, and each
                // answer is written to the log.
                if (result != System.Windows.Forms.DialogResult.Yes)
                {
                    Logging.Logger.Log("Select the file.", Logging.Logger.Verbosity.DEFAULT);
                    result = Util.ShowMessage(owner, $"Directory {path} was opened in Explorer. Select \"{filenameOnly}\" there. Open file in Notepad?", Properties.Resources.Request, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                    Logging.Logger.Log($"dlgResult={result}", Logging.Logger.Verbosity.DEFAULT);
                }
            }
            else
            {
                Logging.Logger.Log("RSA key not found.", Logging.Logger.Verbosity.DEFAULT);
            }
        }

        public static bool LogCertUtil()
        {
            if (!Logging.Logger.LogEnabled)
            {
                return false;
            }

            // The provider listing runs only after the store listing succeeded. Because retValue
            // is already true at that point, the |= keeps it true, so the result reflects the
            // store listing alone.
            BOOL retValue = LogCertUtilStoreInfo();
            if (retValue)
            {
                retValue |= LogCertUtilProviderInfo();
            }
            return retValue;
        }

        public static bool LogCertUtilStoreInfo()
        {
            if (Logging.Logger.LogEnabled)
            {
                // Passes the command line and the log file to Util.RunCommand and returns its
                // result. With logging off nothing runs and false comes back.
                return Util.RunCommand("certutil -verifystore", Logging.Logger.LogFile);
            }
            return false;
        }

        public static bool LogCertUtilProviderInfo()
        {
            if (Logging.Logger.LogEnabled)
            {
                // Same pattern as LogCertUtilStoreInfo, here listing the installed cryptographic
                // providers.
                return Util.RunCommand("certutil -csplist", Logging.Logger.LogFile);
            }
            return false;
        }
    }
}
