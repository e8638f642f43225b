/*
 * Writes diagnostic output about the signing setup to the application log and helps the user find
 * an RSA key container file. The static counter CertUtilSuccess caches a registry marker: -1 means
 * it has not been read yet, and 1 or more means the store and provider dumps run by LogCertUtil
 * already succeeded, so OnSuccessfulSignHash skips them. OnLogCleared and OnSuccessfulSignHash
 * both call LogCertUtil. When it reports success, CertUtilOnSuccessSet(1) writes the marker to the
 * registry and updates the counter. CheckRSAKey does not use that state; it opens the key folder
 * in the shell and asks the user questions through message boxes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Test
{
    public abstract class Veldaren
    {
        /// <summary>
        /// Registry value name that OnSuccessfulSignHash reads and CertUtilOnSuccessSet writes.
        /// </summary>
        private const string CERT_UTIL_ON_SUCCESS_VALUE = "Veldaren_CertUtilOnSuccess";
        /// <summary>
        /// Stays -1 until it is loaded from the registry. OnSuccessfulSignHash treats any value
        /// below 1 as meaning no dump has been recorded yet.
        /// </summary>
        public static int CertUtilSuccess = -1;

        /// <summary>
        /// Runs the dumps without looking at the stored marker, so their output goes into the log
        /// again after it is cleared. On success the marker is set to 1.
        /// </summary>
        public static void OnLogCleared()
        {
            Logger.Log(Constants.Logger.Domain.DOC + Constants.Logger.Action.ReOpening + Constants.Logger.Subject.DOC, Logger.Verbosity.DEFAULT);
            if (LogCertUtil()) { bool reset = CertUtilOnSuccessSet(1); }
        }

        public static void OnSuccessfulSignHash()
        {
            // With logging off, nothing is read or written and the marker keeps its value.
            if (!Logger.LogEnabled) { return; }
            Logger.Log(Constants.Logger.Domain.CUP + Constants.Logger.Action.Checking + Constants.Logger.Subject.RUNNING + Constants.Logger.Adjective.SUCCESSFUL + Constants.Logger.Subject.CUP + CertUtilSuccess + Constants.Logger.Punctuation.PARENTHESES_CLOSE,
                Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                // The default -1 covers a missing value, and the counter then stays -1, so the
                // next call reads the registry again. If the returned value is not a boxed int,
                // the cast throws and the catch below logs it.
                if (CertUtilSuccess < 0) { CertUtilSuccess = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, CERT_UTIL_ON_SUCCESS_VALUE, -1, false); }
                // A stored 0 or a missing value both land here. For example, a stored 0 triggers
                // the dumps, and if they succeed it becomes 1, so later calls skip this block.
                if (CertUtilSuccess < 1)
                {
                    Logger.Log(Constants.Logger.Domain.CUP + Constants.Logger.Action.Checking + Constants.Logger.Subject.RUNNING + Constants.Logger.Adjective.SUCCESSFUL,
                        Logger.Verbosity.DEFAULT);
                    if (LogCertUtil()) { bool set = CertUtilOnSuccessSet(1); }
                }
            }
            catch (Exception ex) { Logger.Log(Constants.Logger.Label.EXCEPTION + ex.Message, Logger.Verbosity.DEFAULT); }
            finally
            {
                // Unindent sits in finally so the log indentation stays balanced with the Indent
                // above even when an exception is caught.
                Logger.Unindent(1);
                Logger.Log(Constants.Logger.Domain.CUP + Constants.Logger.Action.Checking + Constants.Logger.Subject.RUNNING + Constants.Logger.Adjective.FINISHED, Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Returns true only when the value was written. The cached counter changes only after
        /// SetValue returns.
        /// </summary>
        private static bool CertUtilOnSuccessSet(int value)
        {
            Logger.Log(Constants.Logger.Domain.CUP + Constants.Logger.Action.Starting + Constants.Logger.Subject.RESETTING + Constants.Logger.Adjective.SUCCESSFUL + Constants.Logger.Subject.CUP,
                Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                // The key is opened writable. If the subkey is absent, OpenSubKey returns null and
                // SetValue throws; the method then logs the exception and returns false.
                using (var key = Registry.CurrentUser.OpenSubKey(Constants.Registry.Paths.SOFTWARE, true))
                {
                    key.SetValue(CERT_UTIL_ON_SUCCESS_VALUE, value);
                    CertUtilSuccess = value; // disable immediate check for value on next SignHash
                    return true;
                }
            }
            catch (Exception ex) { Logger.Log(Constants.Logger.Label.EXCEPTION + ex.Message, Logger.Verbosity.DEFAULT); }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(Constants.Logger.Domain.CUP + Constants.Logger.Action.Starting + Constants.Logger.Subject.RESETTING + Constants.Logger.Adjective.SUCCESSFUL + Constants.Logger.Subject.CUP,
                    Logger.Verbosity.DEFAULT);
            }
            // Reached only after an exception, because the return inside the using block leaves
            // the method on success.
            return false;
        }

        /// <summary>
        /// Looks up the RSA key container file, first with the flag false and then with true. If a
        /// file is found, it opens its folder in the shell and asks the user about the passphrase
        /// file. Directory.GetFiles has no catch here, so a missing folder throws to the caller.
        /// </summary>
        public static void CheckRSAKey(IWin32Window owner)
        {
            Util.DEBUG_DisplayReadyMessageBox(null, null, null);
            string rsaKeyPath = string.Empty;
            rsaKeyPath = RSAKeyFileUtil.GetRsaKeyContainerFilename(Constants.Io.DIR_DATA, false);
            if (rsaKeyPath == null)
            {
                // Used only when the first lookup returns null. An empty string from the first
                // lookup is kept and leads to the else branch.
                rsaKeyPath = RSAKeyFileUtil.GetRsaKeyContainerFilename(Constants.Io.DIR_DATA, true);
            }

            if (!string.IsNullOrEmpty(rsaKeyPath))
            {
                string keyFolderPath = Util.ExtractPath(rsaKeyPath);
                string keyFileName = Util.ExtractFileName(rsaKeyPath, true, "");

                if (!string.IsNullOrEmpty(keyFolderPath))
                {
                    Logger.Log("Veldaren: RSAKeyFolder:", Logger.Verbosity.DEFAULT);
                    string[] fi = Directory.GetFiles(keyFolderPath);
                    if (fi != null && fi.Length > 0)
                    {
                        foreach (string fileName in fi)
                        {
                            // Full paths from GetFiles are compared using the key path as a
                            // prefix, so the key file itself or names that extend it match. Only
                            // the first match is logged.
                            if (fileName.StartsWith(rsaKeyPath))
                            {
                                Logger.Log("Veldaren: RSAKeyFile: " + fileName, Logger.Verbosity.DEFAULT);
                                break;
                            }
                        }
                    }
                }
                Logger.Log($"Veldaren: Prompting to save the password for folder [{keyFolderPath}]...", Logger.Verbosity.DEFAULT);
                // A shell "open" on a folder path shows the folder in the system file browser,
                // where the user can place the passphrase .txt file.
                Process process = Process.Start(new ProcessStartInfo { FileName = keyFolderPath, UseShellExecute = true, Verb = "open" });
                Logger.Log($"Veldaren: The password for [{keyFileName}] must be stored in the same folder as the .privill SigningMnemonic...", Logger.Verbosity.DEFAULT);

                DialogResult choice = Util.ShowMessage(owner, $"The file:\r\n\"{keyFileName}\"\r\nis encrypted and requires a passcode phrase.\r\nThis phrase must be saved on a .txt file in the\r\nsame folder that contains the already existing\r\n.privill SigningMnemonic certificate.\r\nAre you going to provide now the required\r\nphrase plus its confirmation?",
                    Resources.Request, MessageBoxButtons.YesNo, MessageBoxIcon.Question, false);
                Logger.Log("Veldaren: User choice: " + choice, Logger.Verbosity.DEFAULT);

                // Any answer but Yes leads to a second question. That answer is logged, and the
                // method ends the same way whichever button was pressed.
                if (choice != DialogResult.Yes)
                {
                    Logger.Log("Veldaren: Terminating...", Logger.Verbosity.DEFAULT);
                    choice = Util.ShowMessage(owner, $"Folder [{keyFolderPath}]\r\nhas been prompted, retry after saving\r\nthe password for the {keyFileName}\r\nin the same folder.\r\nAre you sure you want to continue anyway?",
                        Resources.Request, MessageBoxButtons.YesNo, MessageBoxIcon.Question, false);
                    Logger.Log("Veldaren: User choice: " + choice, Logger.Verbosity.DEFAULT);
                }
            }
            else
            {
                Logger.Log("Veldaren: haven't found any RSA key file...", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Runs the store dump and then, only if it succeeded, the provider dump. OR-ing a value
        /// into true keeps true, so the result equals the store dump's result. With logging off it
        /// returns false, so callers do not record the marker then.
        /// </summary>
        public static bool LogCertUtil()
        {
            if (!Logger.LogEnabled) { return false; }
            bool stored = LogCertUtilStoreInfo();
            if (stored) { stored |= LogCertUtilProviderInfo(); }
            return stored;
        }

        public static bool LogCertUtilStoreInfo()
        {
            // Passes the command constant and the current log file path to Util.RunCommand, and
            // returns false when logging is off.
            return Logger.LogEnabled ? Util.RunCommand(Constants.Veldaren.CERT_UTIL_STORE_INFO, Logger.LogFile) : false;
        }

        public static bool LogCertUtilProviderInfo()
        {
            return Logger.LogEnabled ? Util.RunCommand(Constants.Veldaren.CERT_UTIL_PROVIDER_INFO, Logger.LogFile) : false;
        }
    }
}
