/*
 * Shows a dialog offering a newer release and downloads its installer. On load it fills the labels
 * and the change list from the NewVersionInfo passed to the constructor. The download button, or
 * the save item in its menu, starts an asynchronous download whose progress and completion events
 * update the form. When the download completes, the file's embedded signature is checked.
 * Depending on bCheckSignature, the user is then either told where the file was saved or asked to
 * run it, and the application may exit. The handlers close the dialog through closeForm, which can
 * first switch off update checks at startup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using SBX509;
using QuameLor.Core.Widgets;

namespace QuameLor.Core {
    /// <summary>
    /// The caller supplies the version data and decides whether the startup check box is shown; a
    /// null version object makes the dialog abort as soon as it loads.
    /// </summary>
    public class NewVersionDlg : Form {
        /// <summary>
        /// May be null; NewVersionDlg_Load tests it before any other member uses it.
        /// </summary>
        private NewVersionInfo _newVersionInfo = null;
        /// <summary>
        /// Set by openDownloadWebPage to a user-chosen path or a temp path, then read by the
        /// completion handler to verify, delete or start the file.
        /// </summary>
        private string _pathToDwnl = null;
        /// <summary>
        /// Stays null until the first download starts; btnCancel_Click uses it to choose between
        /// cancelling a running download and closing the dialog.
        /// </summary>
        private WebClientEx _webClient = null;
        private IContainer components = null;
        private RichTextBox rtbChanges;
        private Label lblNew;
        private Label lblCurrent;
        private Label lblChanges;
        private MenuButton btnDownload;
        private Button btnCancel;
        private ProgressBar progressBar1;
        private Label lblProgress;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem saveInstallerToolStripMenuItem;
        private SaveFileDialog saveFileDialog1;
        private Label lblInstallerSize;
        /// <summary>
        /// Starts checked. closeForm changes the stored setting only when the user has cleared it
        /// while it is visible and enabled.
        /// </summary>
        private CheckBox ChbUpdateCheck;
        // Can attempt to check digital signature of a downloadable executable.
        bool bCheckSignature = true;
        // Constants to convert byte sizes into the form acceptable by humans.
        double _byteSizeToKB = 1.0 / (1024 * 1024);

        /// <summary>
        /// InitializeComponent must run first, because the check box assigned here is created
        /// there.
        /// </summary>
        public NewVersionDlg(NewVersionInfo nvi, bool showCheckOnStartupCheckbox) {
            InitializeComponent();
            _newVersionInfo = nvi;
            ChbUpdateCheck.Visible = showCheckOnStartupCheckbox;
        }

        #region Event handlers
        /// <summary>
        /// Leaves the installer size label hidden when the size is unknown, meaning zero or less.
        /// When no version data was supplied, the download is disabled and the dialog closes with
        /// Abort.
        /// </summary>
        private void NewVersionDlg_Load(object sender, EventArgs e) {
            lblInstallerSize.Visible = _newVersionInfo != null && _newVersionInfo.InstallerSize > 0;
            if (_newVersionInfo != null) {
                lblNew.Text = string.Format(Properties.Resources.NewVersion_New, _newVersionInfo.Version);
                lblCurrent.Text = string.Format(Properties.Resources.NewVersion_Current, Common.AppVersion);
                if (_newVersionInfo.InstallerSize > 0) {
                    lblInstallerSize.Text = string.Format(Properties.Resources.NewVersion_InstallerSize, Util.GetBestSizeString(_newVersionInfo.InstallerSize));
                }
                // When Changes is null the change box keeps its designer text.
                if (_newVersionInfo.Changes != null) {
                    // Changes are multi-lingual.
                    if (_newVersionInfo.Changes.Count == 1) {
                        // A single entry is shown whatever language key it has.
                        rtbChanges.Text = _newVersionInfo.Changes.ElementAt(0).Value;
                    } else {
                        // The current UI language is tried first, then Constants.LANG_DEFAULT,
                        // then a stock message. For example, a de-DE culture gives "de", so a "de"
                        // entry is preferred.
                        if (_newVersionInfo.Changes.ContainsKey(System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)) {
                            rtbChanges.Text = _newVersionInfo.Changes[System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName];
                        } else if (_newVersionInfo.Changes.ContainsKey(Constants.LANG_DEFAULT)) {
                            rtbChanges.Text = _newVersionInfo.Changes[Constants.LANG_DEFAULT];
                        } else {
                            rtbChanges.Text = Properties.Resources.NewVersion_NoChangeList;
                        }
                    }
                }
            } else {
                btnDownload.Enabled = false;
                DialogResult = DialogResult.Abort;
                closeForm();
            }
        }

        /// <summary>
        /// While the client is busy, the first click only requests cancellation and relabels the
        /// button. The completion handler then runs and leaves the dialog open. A later click, once
        /// the client is idle, closes with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            if (_webClient != null) {
                if (_webClient.IsBusy) {
                    Logger.Log("Managed download is running. Cancelling...", Logger.Verbosity.DEFAULT);
                    _webClient.CancelAsync();
                    btnCancel.Text = Properties.Resources.BtnClose;
                } else {
                    DialogResult = DialogResult.Cancel;
                    closeForm();
                }
            } else {
                DialogResult = DialogResult.Cancel;
                closeForm();
            }
        }

        /// <summary>
        /// With no download URL, the user is only offered the download page. Otherwise it picks a
        /// target path, puts the form into downloading state and starts an asynchronous download
        /// whose outcome arrives in _webClient_DownloadFileCompleted.
        /// </summary>
        private void openDownloadWebPage() {
            if (string.IsNullOrEmpty(_newVersionInfo.DownloadUrl)) {
                if (Util.ShowMessage(this,
                        Properties.Resources.Error_UpdateLinkNotSet + Environment.NewLine + Environment.NewLine + Properties.Resources.Request_OpenDownloadPage,
                        Properties.Resources.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes) {
                    Util.OpenLink(this, Properties.Resources.NewVersion_DownloadURI_Signer);
                }
            } else {
                // Fool-proof if web-server does not provide file name extension
                string fileNameEx = Util.ExtractExtension(_newVersionInfo.DownloadUrl, false);
                // With no extension found in the URL, ".exe" is used, so the temp target becomes
                // "~" + APP_NAME_SHORT + "_setup.exe".
                if (string.IsNullOrEmpty(fileNameEx)) {
                    fileNameEx = ".exe";
                }

                // Save mode lets the user pick the location, defaulting to name_version_setup.ext.
                // Cancelling the save dialog returns before any download or change to the form.
                if (bCheckSignature == false) {
                    // Ask user where to save downloaded installer
                    saveFileDialog1.FileName = Common.APP_NAME_SHORT + "_" + _newVersionInfo.Version + "_setup" + fileNameEx;
                    if (saveFileDialog1.ShowDialog(this) != DialogResult.OK) {
                        return;
                    }
                    _pathToDwnl = saveFileDialog1.FileName;
                } else {
                    // Path.GetTempPath ends with a directory separator, so concatenation places
                    // the file directly in the temp folder. The name contains no version, so each
                    // checked download targets the same file.
                    _pathToDwnl = Path.GetTempPath() + "~" + Common.APP_NAME_SHORT + "_setup" + fileNameEx;
                }

                lblInstallerSize.Visible = false;
                
                // Start download
                progressBar1.Visible = true;
                // Marquee shows activity until the first progress event switches the bar to
                // Continuous.
                progressBar1.Style = ProgressBarStyle.Marquee;
                // Blocks a second download while one runs; the completion handler enables the
                // button again.
                btnDownload.Enabled = false;
                if (_newVersionInfo.InstallerSize > 0) {
                    // With the known size in bytes scaled by _byteSizeToKB (divide by 1,048,576),
                    // 3,145,728 bytes shows "0 MB / 3 MB".
                    lblProgress.Text = string.Format("{0} MB / {1} MB",
                        0, Math.Round(_newVersionInfo.InstallerSize * _byteSizeToKB, 2));
                } else {
                    lblProgress.Text = Properties.Resources.Message_Downloading;
                }
                lblProgress.Visible = true;
                // Restores the Cancel caption in case an earlier cancelled download left it
                // reading Close.
                btnCancel.Text = Properties.Resources.BtnCancel;
                Logger.Log("Downloading '" + _newVersionInfo.DownloadUrl + "' to '" + _pathToDwnl, Logger.Verbosity.DEFAULT);

                // Alert: using _, i.e. -manual- disposing here!
                WebClientEx wwc = _webClient = new WebClientEx(_newVersionInfo.DownloadUrl);
                try {
                    // Because the download starts on the UI thread, the client raises these events
                    // through that thread's synchronization context, so the handlers can touch
                    // controls directly.
                    _webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(_webClient_DownloadProgressChanged);
                    _webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(_webClient_DownloadFileCompleted);
                    // Returns at once; success, failure or cancellation is reported only through
                    // DownloadFileCompleted.
                    _webClient.DownloadFileAsync(new Uri(_newVersionInfo.DownloadUrl), _pathToDwnl);
                } finally {
                    if (wwc != null) { wwc.Dispose(); }
                }
            }
        }

        private void btnDownload_Click(object sender, EventArgs e) {
            openDownloadWebPage();
        }

        /// <summary>
        /// Example: 1,572,864 of 3,145,728 bytes received shows "1.5 MB / 3 MB" with the bar at 50.
        /// </summary>
        void _webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
            if (progressBar1.Style == ProgressBarStyle.Marquee) {
                progressBar1.Style = ProgressBarStyle.Continuous;
            }
            lblProgress.Text = string.Format("{0} MB / {1} MB",
                Math.Round(e.BytesReceived * _byteSizeToKB, 2), Math.Round(e.TotalBytesToReceive * _byteSizeToKB, 2));
            progressBar1.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Restores the idle form first. On success it verifies the signature and then finishes the
        /// install or save flow; on error or cancellation it keeps the dialog open for another try.
        /// </summary>
        void _webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e) {
            progressBar1.Visible = false;
            lblProgress.Visible = false;
            btnDownload.Enabled = true;
            if (e.Error == null) {
                // Validate signature first before considering more suspects.
                string warning = null;
                try {
                    // Any exception from loading or verifying the certificate is caught below and
                    // treated as an unsigned file.
                    System.Security.Cryptography.X509Certificates.X509Certificate cert =
                            System.Security.Cryptography.X509Certificates.X509Certificate.CreateFromSignedFile(_pathToDwnl);

                    if (cert == null) {
                        Logger.Log("The file is not signed.", Logger.Verbosity.DEFAULT);
                        warning = Properties.Resources.Error_MSI_NotSigned;
                    } else {
                        // The raw certificate is loaded into TElX509Certificate only to read the
                        // subject common name for the revoked and distrusted messages; the verdict
                        // itself comes from WinTrust.VerifyEmbeddedSignature.
                        using (TElX509Certificate cert2 = new TElX509Certificate()) {
                            cert2.LoadFromBuffer(cert.GetRawCertData());
                            WinVerifyTrustResult result = WinTrust.VerifyEmbeddedSignature(_pathToDwnl);
                            Logger.Log("File signature verification result: " + result, Logger.Verbosity.DEFAULT);
                            if (result == WinVerifyTrustResult.Success) {
                                // proceed
                            } else if (result == WinVerifyTrustResult.FileNotSigned) {
                                warning = Properties.Resources.Error_MSI_NotSigned;
                            } else if (result == WinVerifyTrustResult.SignatureOrFileCorrupt) {
                                warning = Properties.Resources.Error_MSI_SignatureOrFileCorrupt;
                            } else if (result == WinVerifyTrustResult.SubjectCertificateRevoked) {
                                warning = string.Format(Properties.Resources.Error_MSI_SubjectCertificateRevoked, cert2.SubjectName.CommonName);
                            } else if (result == WinVerifyTrustResult.SubjectExplicitlyDistrusted) {
                                warning = string.Format(Properties.Resources.Error_MSI_SubjectCertificateDistrusted, cert2.SubjectName.CommonName);
                            } else {
                                // Any other verification result gets the corrupt-signature
                                // message.
                                warning = Properties.Resources.Error_MSI_SignatureOrFileCorrupt;
                            }
                        }
                    }
                } catch (Exception x) {
                    Logger.Log("File signature verification failed. " + x, Logger.Verbosity.DEFAULT);
                    warning = Properties.Resources.Error_MSI_NotSigned;
                }

                // In save mode a warning is only shown. In checked mode the user must answer Yes
                // to continue; otherwise the file is deleted and the dialog stays open with the
                // download button enabled.
                if (!string.IsNullOrEmpty(warning)) {
                    if (bCheckSignature == false) {
                        Util.ShowMessage(this, warning, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    } else {
                        warning = warning + Environment.NewLine + Environment.NewLine + Properties.Resources.Prompt_MSI_ProceedWithInstall;
                        if (Util.ShowMessage(this, warning, Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) {
                            // Installation not confirmed by user - destroying the file and returning to the dialog
                            Logger.Log("File signature verification warning. Discarding the file upon user request.", Logger.Verbosity.DEFAULT);
                            try {
                                File.Delete(_pathToDwnl);
                            } catch (Exception ex1) {
                                // A failed delete is only logged, and the handler still returns to
                                // the dialog.
                                Logger.Log("Failed to discard installation file. " + ex1.Message, Logger.Verbosity.DEFAULT);
                            }
                            return;
                        }
                    }
                }

                // Save mode never runs the file; it confirms the download and closes with OK.
                if (bCheckSignature == false) {
                    DialogResult dr = Util.ShowMessage(this, Properties.Resources.Message_NewVersion_Downloaded,
                        Properties.Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Logger.Log("Automated update system was not in use. Download completed and confirmed by user.", Logger.Verbosity.DEFAULT);
                    DialogResult = DialogResult.OK;
                    closeForm();
                } else {
                    Logger.Log("Automated update system in use. Download completed and confirmed.", Logger.Verbosity.DEFAULT);
                    // The answer is collected before the installer starts, but the installer is
                    // started whatever the answer. Yes then exits the whole application, and No
                    // just closes the dialog with OK.
                    DialogResult diagr = Util.ShowMessage(this, Properties.Resources.Update_CloseApp,
                        Properties.Resources.Request, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    Process.Start(_pathToDwnl);
                    if (diagr == DialogResult.Yes) {
                        Logger.Log("Initiated the updated autoclose.", Logger.Verbosity.DEFAULT);
                        System.Windows.Forms.Application.Exit();
                    } else {
                        DialogResult = DialogResult.OK;
                        closeForm();
                    }
                }
            } else {
                // Shows the size label again, which openDownloadWebPage hid. A cancellation is
                // only logged, with no message.
                lblInstallerSize.Visible = true;
                if (e.Cancelled) {
                    Logger.Log("Managed download is cancelled.", Logger.Verbosity.DEFAULT);
                } else {
                    Logger.Log("Managed download has failed. " + e.Error.ToString(), Logger.Verbosity.DEFAULT);
                    DialogResult diagr = DialogResult.No;
                    // When an inner exception exists, its text is offered as details in a
                    // DetailedMessage. Either way, Yes opens the download page.
                    if (e.Error.InnerException == null) {
                        diagr = Util.ShowMessage(this, e.Error.Message + Environment.NewLine + Environment.NewLine + Properties.Resources.Request_OpenDownloadPage,
                            Properties.Resources.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                    } else {
                        Logger.Log("Managed download exception details: " + e.Error.InnerException.ToString(), Logger.Verbosity.DEFAULT);
                        DetailedMessage md = new DetailedMessage(e.Error.Message + Environment.NewLine + Environment.NewLine + Properties.Resources.Request_OpenDownloadPage,
                            Properties.Resources.Error, e.Error.InnerException.ToString(), DetailedMessage.DMButtons.YesNo, MessageBoxIcon.Error);
                        diagr = md.ShowDialog(this, false, null);
                    }
                    if (diagr == DialogResult.Yes) {    // open web page
                        Util.OpenLink(this, Properties.Resources.NewVersion_DownloadURI_Signer);
                    }
                }
            }
        }

        /// <summary>
        /// Switches to save mode before taking the same download path. Nothing here sets the flag
        /// back, so later downloads from this dialog also use save mode.
        /// </summary>
        private void saveInstallerToolStripMenuItem_Click(object sender, EventArgs e) {
            bCheckSignature = false;
            Logger.Log("Opening the url of the new version", Logger.Verbosity.DEFAULT);
            openDownloadWebPage();
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Persists UpdateCheck = false only when the check box is visible, enabled and cleared. An
        /// untouched or hidden box leaves the stored setting alone before the form closes.
        /// </summary>
        private void closeForm() {
            if (ChbUpdateCheck.Visible) {
                if (ChbUpdateCheck.Enabled) {
                    if (!ChbUpdateCheck.Checked) {
                        Common.RegSettings.UpdateCheck = false;
                        Common.RegSettings.Save(this);
                    }
                }
            }

            Close();
        }
        #endregion

        /// <summary>
        /// components owns the context menu created with it; controls added to Controls are
        /// disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ApplyResources supplies the localized text and layout for each control. btnDownload.Menu
        /// attaches the context menu holding the save-installer item, and the startup check box
        /// begins checked, so by default update checks stay on.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NewVersionDlg));
            rtbChanges = new RichTextBox();
            lblNew = new Label();
            lblCurrent = new Label();
            lblChanges = new Label();
            btnCancel = new Button();
            progressBar1 = new ProgressBar();
            lblProgress = new Label();
            contextMenuStrip1 = new ContextMenuStrip(components);
            saveInstallerToolStripMenuItem = new ToolStripMenuItem();
            saveFileDialog1 = new SaveFileDialog();
            lblInstallerSize = new Label();
            btnDownload = new MenuButton();
            ChbUpdateCheck = new CheckBox();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // rtbChanges
            // 
            resources.ApplyResources(rtbChanges, "rtbChanges");
            rtbChanges.Name = "rtbChanges";
            rtbChanges.ReadOnly = true;
            // 
            // lblNew
            // 
            resources.ApplyResources(lblNew, "lblNew");
            lblNew.Name = "lblNew";
            // 
            // lblCurrent
            // 
            resources.ApplyResources(lblCurrent, "lblCurrent");
            lblCurrent.Name = "lblCurrent";
            // 
            // lblChanges
            // 
            resources.ApplyResources(lblChanges, "lblChanges");
            lblChanges.Name = "lblChanges";
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // progressBar1
            // 
            resources.ApplyResources(progressBar1, "progressBar1");
            progressBar1.Name = "progressBar1";
            progressBar1.Style = ProgressBarStyle.Continuous;
            // 
            // lblProgress
            // 
            resources.ApplyResources(lblProgress, "lblProgress");
            lblProgress.BackColor = Color.Transparent;
            lblProgress.ForeColor = SystemColors.ControlDarkDark;
            lblProgress.Name = "lblProgress";
            // 
            // contextMenuStrip1
            // 
            resources.ApplyResources(contextMenuStrip1, "contextMenuStrip1");
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { saveInstallerToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            // 
            // saveInstallerToolStripMenuItem
            // 
            resources.ApplyResources(saveInstallerToolStripMenuItem, "saveInstallerToolStripMenuItem");
            saveInstallerToolStripMenuItem.Name = "saveInstallerToolStripMenuItem";
            saveInstallerToolStripMenuItem.Click += new EventHandler(saveInstallerToolStripMenuItem_Click);
            // 
            // saveFileDialog1
            // 
            saveFileDialog1.DefaultExt = ".exe";
            resources.ApplyResources(saveFileDialog1, "saveFileDialog1");
            saveFileDialog1.SupportMultiDottedExtensions = true;
            // 
            // lblInstallerSize
            // 
            resources.ApplyResources(lblInstallerSize, "lblInstallerSize");
            lblInstallerSize.ForeColor = SystemColors.ControlDarkDark;
            lblInstallerSize.Name = "lblInstallerSize";
            // 
            // btnDownload
            // 
            resources.ApplyResources(btnDownload, "btnDownload");
            btnDownload.Menu = contextMenuStrip1;
            btnDownload.Name = "btnDownload";
            btnDownload.UseVisualStyleBackColor = true;
            btnDownload.Click += new EventHandler(btnDownload_Click);
            // 
            // ChbUpdateCheck
            // 
            resources.ApplyResources(ChbUpdateCheck, "ChbUpdateCheck");
            ChbUpdateCheck.Checked = true;
            ChbUpdateCheck.CheckState = CheckState.Checked;
            ChbUpdateCheck.Name = "ChbUpdateCheck";
            ChbUpdateCheck.UseVisualStyleBackColor = true;
            // 
            // NewVersionDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ChbUpdateCheck);
            Controls.Add(lblProgress);
            Controls.Add(lblInstallerSize);
            Controls.Add(progressBar1);
            Controls.Add(btnCancel);
            Controls.Add(btnDownload);
            Controls.Add(lblChanges);
            Controls.Add(lblCurrent);
            Controls.Add(lblNew);
            Controls.Add(rtbChanges);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "NewVersionDlg";
            ShowIcon = false;
            Load += new EventHandler(NewVersionDlg_Load);
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
