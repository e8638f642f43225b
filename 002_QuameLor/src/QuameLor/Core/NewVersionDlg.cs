/*
 * Shows an available update, downloads its installer and checks the installer's signature before
 * handing it on. The form is built with a version record that may be null. Loading fills the
 * labels and change list, or closes at once when there is no record. The action button or the menu
 * item starts an asynchronous download whose progress and completion events drive the UI. The
 * completion handler inspects the signature, warns where needed, and then either launches the
 * installer or just closes. The mNoDialogs flag, set before a download starts, picks which of
 * these two paths each step takes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using CertificateFilters;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Subclasses;
using QuameLor.Core.Widgets;

namespace QuameLor.Core
{
    public partial class NewVersionDlg : Form
    {
        /// <summary>
        /// Update details passed in by the caller; may be null, which the Load handler treats as a
        /// reason to abort.
        /// </summary>
        private NewVersionInfo mNVI;
        /// <summary>
        /// Local path the installer is written to; set by startDownload and read again by the
        /// completion handler for the signature checks, launching and deletion.
        /// </summary>
        private string mDownloadTarget;
        /// <summary>
        /// Kept so the close button can see that a download is running and cancel it instead of
        /// closing the form.
        /// </summary>
        private WebClientEx mWebClient;

        public NewVersionDlg(NewVersionInfo nvi, bool showCheckOnStartupCheckbox)
        {
            InitializeComponent();

            mNVI = nvi;
            wCheckOnStartup.Visible = showCheckOnStartupCheckbox;
        }

        /// <summary>
        /// Starts true: download to the temp folder, prompt before installing, then run the
        /// installer. The menu item sets it to false for the rest of the dialog's life, which
        /// switches to a save dialog and an informational finish that does not launch anything.
        /// </summary>
        private bool mNoDialogs = true;
        /// <summary>
        /// Multiplier from bytes to mebibytes; for example, 5,242,880 bytes times this is 5.0,
        /// which is shown as "5 MB".
        /// </summary>
        private const double BYTES_PER_MEGABYTE = 1f / (1024 * 1024);

        private void NewVersionDlg_Load(object sender, EventArgs e)
        {
            // The size label appears only when a record exists and reports a positive size.
            wLblDownloadSize.Visible = mNVI != null && mNVI.InstallerSize > 0;

            if (mNVI != null)
            {
                wLblNewVersion.Text = string.Format(Properties.Resources.NewVersion_New, mNVI.Version);
                wLblCurrentVersion.Text = string.Format(Properties.Resources.NewVersion_Current, Common.AppVersion);

                if (mNVI.InstallerSize > 0)
                    wLblDownloadSize.Text = string.Format(Properties.Resources.NewVersion_InstallerSize,
                        Util.GetBestSizeString(mNVI.InstallerSize));

                if (mNVI.Changes != null)
                {
                    // A single entry is shown whatever its language key. With more entries the UI
                    // language is tried first, then "en", then a fixed fallback text; for example,
                    // UI "de" with keys {"en","fr"} shows the "en" text.
                    if (mNVI.Changes.Count == 1)
                        wTbChanges.Text = mNVI.Changes.ElementAt(0).Value;
                    else
                    {
                        if (mNVI.Changes.ContainsKey(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName))
                            wTbChanges.Text = mNVI.Changes[Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName];
                        else if (mNVI.Changes.ContainsKey("en"))
                            wTbChanges.Text = mNVI.Changes["en"];
                        else
                            wTbChanges.Text = Properties.Resources.NewVersion_NoChangeList;
                    }
                }
            }
            else
            {
                // With no record nothing can be downloaded, so the dialog disables the action,
                // reports Abort and closes during load.
                wBtnAction.Enabled = false;
                DialogResult = DialogResult.Abort;
                closeDlg();
            }
        }

        private void wBtnClose_Click(object sender, EventArgs e)
        {
            // While a download is running the button acts as Cancel; the completion handler then
            // sees the cancellation and the dialog stays open.
            if (mWebClient != null && mWebClient.IsBusy)
            {
                Logger.Log("Download canceled.", Logger.Verbosity.DEFAULT);

                mWebClient.CancelAsync();
                // Restores the label that startDownload changed to Cancel.
                wBtnClose.Text = Properties.Resources.BtnClose;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
                closeDlg();
            }
        }

        private void startDownload()
        {
            // Without a URL no download is attempted; the user may open the download page instead.
            if (string.IsNullOrEmpty(mNVI.DownloadUrl))
            {
                var res = Util.ShowMessage(this, Properties.Resources.Error_UpdateLinkNotSet
                    + Environment.NewLine + Environment.NewLine + Properties.Resources.Request_OpenDownloadPage,
                    Properties.Resources.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (res == DialogResult.Yes)
                    Util.OpenLink(this, Properties.Resources.NewVersion_DownloadURI_Signer, null);

                return;
            }

            string ext = Util.ExtractExtension(mNVI.DownloadUrl, false);
            // Fallback used when no extension can be taken from the URL.
            if (string.IsNullOrEmpty(ext))
                ext = ".msi";

            if (mNoDialogs == false)
            {
                var dlg = cSaveFileDialog;
                dlg.FileName = Common.APP_NAME_SHORT + " " + mNVI.Version + "." + ext;

                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                mDownloadTarget = dlg.FileName;
            }
            else //no dialog mode
            {
                // Uses a fixed file name in the temp folder, so every download in this mode writes
                // to the same path.
                mDownloadTarget = Path.GetTempPath() + Path.DirectorySeparatorChar
                    + Common.APP_NAME_SHORT + "." + ext;
            }


            // Switches the form into its downloading state. The marquee stays until the first
            // progress event reports real numbers.
            wLblDownloadSize.Visible = false;
            wProgressBar.Visible = true;
            wProgressBar.Style = ProgressBarStyle.Marquee;
            wBtnAction.Enabled = false;
            if (mNVI.InstallerSize > 0)
            {
                // The total is shown up front when the record knows the size; the received part
                // starts at 0.
                wLblProgress.Text = string.Format("{0} / {1} MB", 
                    0, Math.Round(mNVI.InstallerSize * BYTES_PER_MEGABYTE, 2));
            }
            else
            {
                wLblProgress.Text = Properties.Resources.Message_Downloading;
            }
            wLblProgress.Visible = true;
            wBtnClose.Text = Properties.Resources.BtnCancel;

            Logger.Log("Downloading file '" + Util.StringValueOrNullStr(mNVI.DownloadUrl)
                + "' to '" + Util.StringValueOrNullStr(mDownloadTarget), Logger.Verbosity.DEFAULT);

            // The client is stored in mWebClient before the handlers are attached and the transfer
            // starts, so the cancel path and the events both refer to this instance.
            using (var download = mWebClient = new WebClientEx(mNVI.DownloadUrl))
            {
                download.DownloadProgressChanged += Download_DownloadProgressChanged;
                download.DownloadFileCompleted += Download_DownloadFileCompleted;
                download.DownloadFileAsync(new Uri(mNVI.DownloadUrl), mDownloadTarget);
            }
        }

        private void wBtnAction_Click(object sender, EventArgs e)
        {
            startDownload();
        }

        private void Download_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // The first progress event replaces the marquee with a real percentage bar.
            if (wProgressBar.Style == ProgressBarStyle.Marquee)
                wProgressBar.Style = ProgressBarStyle.Continuous;

            wLblProgress.Text = string.Format("{0} / {1} MB",
                Math.Round(e.BytesReceived * BYTES_PER_MEGABYTE, 2), Math.Round(e.TotalBytesToReceive * BYTES_PER_MEGABYTE, 2));
            wProgressBar.Value = e.ProgressPercentage;
        }

        private void Download_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Leaves the downloading state on every outcome, so the action can be retried after a
            // cancel or an error.
            wProgressBar.Visible = false;
            wLblProgress.Visible = false;
            wBtnAction.Enabled = true;

            if (e.Error == null)
            {
                // Holds the warning text for the installer; it stays null only when every
                // signature check passes.
                string w602webMsiFormat = null;

                try
                {
                    Logger.Log("Checking file signature...", Logger.Verbosity.DEFAULT);
                    System.Security.Cryptography.X509Certificates.X509Certificate clientCert;
                    // A file with no embedded signature throws CryptographicException here, and
                    // that is mapped to the "not signed" case.
                    try { clientCert = System.Security.Cryptography.X509Certificates.X509Certificate.CreateFromSignedFile(mDownloadTarget); }
                    catch (System.Security.Cryptography.CryptographicException) { clientCert = null; }
                    if (clientCert == null)
                    {
                        Logger.Log("No certificate present.", Logger.Verbosity.DEFAULT);
                        w602webMsiFormat = Properties.Resources.Warning_MSI_NotSigned;
                    }
                    else
                    {
                        using (var cl = new SBX509.TElX509Certificate())
                        {
                            cl.LoadFromBuffer(clientCert.GetRawCertData());

                            Logger.Log("Showing message about the certificate used to sign installer" +
                                $"{Environment.NewLine}Name: {Util.StringValueOrNullStr(cl.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg))}" +
                                $"{Environment.NewLine}Serial No: {Util.StringValueOrNullStr(cl.GetSerialNumberAsHexString(false))}" +
                                $"{Environment.NewLine}Thumbprint: {Util.StringValueOrNullStr(cl.GetSHA1AsHexString())}" +
                                $"{Environment.NewLine}Validity: {string.Format("certificate '{0}'", cl.ValidTo)}",
                                Logger.Verbosity.DEFAULT);

                            var winTrustErr = WinTrust.VerifyEmbeddedSignature(mDownloadTarget);
                            Logger.Log("WinTrust.VerifyEmbeddedSignature: " + winTrustErr, Logger.Verbosity.DEFAULT);

                            // Only these four results produce a warning. Any other result, success
                            // included, goes on to the embedded-certificate comparison.
                            switch (winTrustErr)
                            {
                                case WinVerifyTrustResult.SubjectCertificateRevoked:
                                    w602webMsiFormat = string.Format(Properties.Resources.Warning_MSI_SubjectCertificateRevoked, cl.SubjectName.CommonName);
                                    break;

                                case WinVerifyTrustResult.SubjectExplicitlyDistrusted:
                                    w602webMsiFormat = string.Format(Properties.Resources.Warning_MSI_SubjectCertificateDistrusted, cl.SubjectName.CommonName);
                                    break;

                                case WinVerifyTrustResult.SignatureOrFileCorrupt:
                                    w602webMsiFormat = Properties.Resources.Warning_MSI_SignatureOrFileCorrupt;
                                    break;

                                case WinVerifyTrustResult.FileNotSigned:
                                    w602webMsiFormat = Properties.Resources.Warning_MSI_NotSigned;
                                    break;
                            }

                            if (w602webMsiFormat == null)
                            {
                                // A signature that passes the WinTrust check still gets a warning
                                // unless the certificate exactly matches one bundled with the
                                // application.
                                if (Hard602Cert605(cl) == false)
                                {
                                    Logger.Log("Certificate doesn't match any known to restore updater", Logger.Verbosity.DEFAULT);
                                    w602webMsiFormat = Properties.Resources.Warning_MSI_NotAKnown602CodeSigningCertificate;
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any failure during the checks is reported to the user as a corrupt signature
                    // or file.
                    Logger.Log($"Tmp file check error: {ex}", Logger.Verbosity.DEFAULT);
                    w602webMsiFormat = Properties.Resources.Warning_MSI_SignatureOrFileCorrupt;
                }

                if (string.IsNullOrEmpty(w602webMsiFormat) == false)
                {
                    // With the save dialog the warning is only informational. In temp-folder mode
                    // the user must confirm, and answering No deletes the file and stops without
                    // closing.
                    if (mNoDialogs == false)
                    {
                        Util.ShowMessage(this, w602webMsiFormat, Properties.Resources.Warning,
                                                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else // No dialogs mode
                    {
                        w602webMsiFormat =
                            $"{w602webMsiFormat}{Environment.NewLine}{Environment.NewLine}" +
                            $"{Properties.Resources.Prompt_MSI_ProceedWithInstall}";
                        var res = Util.ShowMessage(this, w602webMsiFormat, Properties.Resources.Warning,
                                                  MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                        if (res == DialogResult.No)
                        {
                            Logger.Log("Client decided not to install a downloaded installer.", Logger.Verbosity.DEFAULT);
                            try { File.Delete(mDownloadTarget); }
                            catch (Exception ex) { Logger.Log($"Tmp file removal error: {ex.Message}", Logger.Verbosity.DEFAULT); }

                            return;
                        }
                    }
                }

                // Save-dialog mode ends with a notice and closes with OK; the installer is not
                // launched.
                if (mNoDialogs == false)
                {
                    Util.ShowMessage(this, Properties.Resources.Message_NewVersion_Downloaded,
                        Properties.Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                    Logger.Log("Restart decided for client later, because he has unsaved data", Logger.Verbosity.DEFAULT);
                    DialogResult = DialogResult.OK;
                    closeDlg();
                }
                else // no dialogs
                {
                    Logger.Log("No-dialog mode: Asking about close and starting installation", Logger.Verbosity.DEFAULT);
                    // The question is asked before the installer is started, but the installer is
                    // launched whatever the answer; only Yes also exits this application.
                    var res = Util.ShowMessage(this, Properties.Resources.Update_CloseApp,
                        Properties.Resources.Request, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    Process.Start(mDownloadTarget);

                    if (res == DialogResult.Yes)
                    {
                        Logger.Log("Starting update by user chosing \"Yes\"", Logger.Verbosity.DEFAULT);
                        Application.Exit();
                    }
                    else
                    {
                        DialogResult = DialogResult.OK;
                        closeDlg();
                    }
                }
            }
            else // Download error
            {
                // Brings back the size label that startDownload hid.
                wLblDownloadSize.Visible = true;

                // A user cancel ends quietly and leaves the dialog open for another try.
                if (e.Cancelled)
                {
                    Logger.Log("Canceled by the user.", Logger.Verbosity.DEFAULT);
                    return;
                }

                Logger.Log("Error: " + e.Error.ToString(), Logger.Verbosity.DEFAULT);
                DialogResult mR = DialogResult.No;
                // A plain message is enough when there is no inner exception. Otherwise the
                // detailed dialog also shows the inner exception text. Both ask whether to open
                // the download page.
                if (e.Error.InnerException == null)
                {
                    mR = Util.ShowMessage(this, e.Error.Message
                        + Environment.NewLine + Environment.NewLine + Properties.Resources.Request_OpenDownloadPage,
                        Properties.Resources.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                }
                else
                {
                    Logger.Log(string.Format("Error details: {0}", e.Error.InnerException), Logger.Verbosity.DEFAULT);

                    var dialog = new DetailedMessageDlg(e.Error.Message
                        + Environment.NewLine + Environment.NewLine + Properties.Resources.Request_OpenDownloadPage,
                        Properties.Resources.Error, e.Error.InnerException.ToString(), DetailedMessageDlg.DMButtons.YesNo, MessageBoxIcon.Error);
                    mR = dialog.ShowDialog(this, false, null);
                }

                if (mR == DialogResult.Yes)
                    Util.OpenLink(this, Properties.Resources.NewVersion_DownloadURI_Signer, null);
            }
        }

        /// <summary>
        /// Returns true if the installer's signing certificate matches one of the certificates embedded in the application.
        /// </summary>
        private bool Hard602Cert605(SBX509.TElX509Certificate cl)
        {
            // The list holds two resource base names, and each is wrapped as "Install" + name +
            // "BIN" to form the embedded resource name. A missing resource is skipped, and the
            // comparison is on the full certificate bytes, not just the subject.
            const string C_PULBIC_KEY_STOJFILE_NAME = "Software 602 a.s..cer";

            foreach (string pulbicKey in new string[] { C_PULBIC_KEY_STOJFILE_NAME, StringTable.Get(24348) })
            {
                using (var certStream = Util.GetEmbeddedResourceStream("Install" + pulbicKey + "BIN"))
                {
                    if (certStream == null)
                        continue;

                    using (var REST = new SBX509.TElX509Certificate())
                    {
                        REST.LoadFromStream(certStream, 0);
                        if (Enumerable.SequenceEqual<byte>(REST.CertificateBinary, cl.CertificateBinary))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Must set the flag before calling startDownload, because that call and the later
        /// completion handler both read it.
        /// </summary>
        private void wCMenuInBatch_Click(object sender, EventArgs e)
        {
            mNoDialogs = false;

            Logger.Log("Client decided to not check certificate attached to installer. Installer will not ask for updates anyway.", Logger.Verbosity.DEFAULT);

            startDownload();
        }

        void closeDlg()
        {
            // The "check on startup" choice is saved only when the checkbox was shown and enabled
            // and the user unchecked it. A checked box never turns the setting back on. Saving
            // happens before Close so it runs on every closing path that goes through here.
            if (wCheckOnStartup.Visible)
            {
                if (wCheckOnStartup.Enabled && wCheckOnStartup.Checked == false)
                {
                    RegistrySettings.UpdateCheck = false;
                    RegistrySettings.Save(this);
                }
            }

            Close();
        }
    }
}
