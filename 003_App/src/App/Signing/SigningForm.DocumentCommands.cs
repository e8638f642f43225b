using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using pdftron.PDF;
using SBCustomCertStorage;
using SBX509;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.DocumentModifications;
using QuameLor.Core.HSM;
using QuameLor.Core.Logging;
using QuameLor.Core.Login.Agent.Structs;
using QuameLor.Core.SigningProfiles;
using QuameLor.Core.Tuples;
using static QuameLor.Core.Signer;
using Resources = QuameLor.Core.Properties.Resources;
using SignatureType = QuameLor.Core.SignatureType;

namespace App.Signing
{
    /// <summary>
    /// Members of the main window that its pieces call but that no piece defines: those that
    /// DocumentSigning (the other version of this program) holds are joined here under this
    /// program's names; the rest are written from their callers.
    /// </summary>
    public partial class SigningForm : FormWithWait
    {
        #region State

        /// <summary>
        /// Page of the area last selected in the viewer; -1 until an area is selected.
        /// </summary>
        private int areaSearchPage = -1;

        /// <summary>
        /// File name proposed when the document is saved or uploaded.
        /// </summary>
        private string defaultFileName;

        /// <summary>
        /// True while the open document was produced here (converted, compressed, signed, ...) and
        /// has not been saved yet.
        /// </summary>
        public static bool IsFresh { get; set; }

        /// <summary>
        /// Set by GetSaveOptions when the open document carries areas whose catalog entries must
        /// be erased on the next save.
        /// </summary>
        private static bool MetadataEraseNeeded;

        /// <summary>
        /// In the knowledge-base mode every action depends on the connection to the server, and
        /// the local licence checks are replaced by connection checks.
        /// </summary>
        private bool ConnectionRequired => Common.SpecMode == SpecialMode.KB;

        /// <summary>
        /// A detached signature asks for its content file unless the program was started silently.
        /// </summary>
        private bool ShowDetailDialog => !AppSettings.IsSilentStart;

        #endregion

        #region Wait screen

        private void ShowWait(string message, bool showCancel, Func<bool> onCancel) => BeginWaiting(message, showCancel, onCancel);

        private void ShowWaitMessage(string message, bool showCancel, Func<bool> onCancel) => BeginWaiting(message, showCancel, onCancel);

        private void ShowWaitIndicator(string message, bool showCancel, Func<bool> onCancel) => BeginWaiting(message, showCancel, onCancel);

        private void HideWait() => EndWaiting();

        private void HideWaitDialog() => EndWaiting();

        private void HideWaitIndicator() => EndWaiting();

        private void EndWait() => EndWaiting();

        private void CloseWaitScreen() => EndWaiting();

        private void HideSplitProgress() => EndWaiting();

        /// <summary>
        /// Shows the wait screen, or only changes its text when it is already shown.
        /// </summary>
        private void ToggleWaitScreen(string message)
        {
            if (IsWaiting())
                UpdateWaitMessage(message);
            else
                BeginWaiting(message, false, null);
        }

        /// <summary>
        /// Shows the wait screen and runs worker with argument; its completion handler ends the
        /// wait through FinishFormWait.
        /// </summary>
        private void BeginFormWait(bool showCancel, BackgroundWorker worker, object argument)
        {
            worker.WorkerSupportsCancellation = showCancel;
            BeginWaiting(null, showCancel, showCancel ? new Func<bool>(() => { worker.CancelAsync(); return true; }) : null);
            worker.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Ends the wait started by BeginFormWait; with reload the open document is shown again.
        /// Returns false when there was no wait to end.
        /// </summary>
        private bool FinishFormWait(bool hideWait, bool reload)
        {
            bool wasWaiting = IsWaiting();
            if (hideWait)
                EndWaiting();
            if (reload)
                ReloadDocument(true);
            return wasWaiting;
        }

        #endregion

        #region Web API request

        /// <summary>
        /// The request the window works for. A batch stands for its task being processed unless
        /// returnTopOnly asks for the batch itself.
        /// </summary>
        private WebAPIData GetWebAPIData(bool returnTopOnly)
        {
            if (!returnTopOnly && WebApiData is WebAPIBatchData batch)
                return batch.GetCurrentTaskData() ?? WebApiData;
            return WebApiData;
        }

        private WebAPIData GetWebApiData(bool batchInitialization) => GetWebAPIData(batchInitialization);

        private WebAPIData GetActiveWebApiData(bool returnTopOnly) => GetWebAPIData(returnTopOnly);

        private WebAPISigningData GetActiveWebAPIData(bool returnTopOnly) => GetWebAPIData(returnTopOnly) as WebAPISigningData;

        private WebAPIData GetWebAPIDataIfNotExpired(bool returnTopOnly) => GetWebAPIData(returnTopOnly);

        private WebAPISigningData GetWebApiSigningData(bool returnTopOnly) => GetWebAPIData(returnTopOnly) as WebAPISigningData;

        private WebAPISigningData GetSigningData(bool returnTopOnly) => GetWebAPIData(returnTopOnly) as WebAPISigningData;

        /// <summary>
        /// The batch task being processed, or null outside a batch.
        /// </summary>
        private WebAPIData GetActiveTask(bool returnTopOnly) => (WebApiData as WebAPIBatchData) != null ? GetWebAPIData(returnTopOnly) : null;

        /// <summary>
        /// Which messages the request lets the window show; without a request all are allowed.
        /// </summary>
        private InteractionSettings GetAttachmentData(bool returnTopOnly)
        {
            WebAPIData data = GetWebAPIData(returnTopOnly);
            return new InteractionSettings(data == null || data.MessagesAllowed, data == null || data.WarningsAllowed, data == null || data.ErrorsAllowed);
        }

        private sealed class InteractionSettings
        {
            public bool MessagesAllowed { get; }
            public bool WarningsAllowed { get; }
            public bool ErrorsAllowed { get; }

            public InteractionSettings(bool messagesAllowed, bool warningsAllowed, bool errorsAllowed)
            {
                MessagesAllowed = messagesAllowed;
                WarningsAllowed = warningsAllowed;
                ErrorsAllowed = errorsAllowed;
            }
        }

        private string GetRequestedSignatureReason() => GetWebApiSigningData(false)?.Reason;

        private string GetRequestedSignatureLocality() => GetWebApiSigningData(false)?.Locality;

        private string GetPresetReason() => GetRequestedSignatureReason();

        private string GetPresetLocation() => GetRequestedSignatureLocality();

        private string GetReason() => GetRequestedSignatureReason();

        private string GetLocality() => GetRequestedSignatureLocality();

        /// <summary>
        /// The certificate the request names (by id or subject), or null.
        /// </summary>
        private string GetRequestedCertificateId() => GetWebApiSigningData(false)?.SigningCertID;

        private string GetRequestedCertificateSubject() => GetRequestedCertificateId();

        /// <summary>
        /// The chain of the certificate the request names, or null when none is found.
        /// </summary>
        private TElMemoryCertStorage GetRequestedCertificates() => GetWebApiSigningData(false)?.SigningCertChain;

        private TElMemoryCertStorage FindRequestedCertificate() => GetRequestedCertificates();

        /// <summary>
        /// The request's time-stamp wishes for the certificate dialog's time-stamp box (locked
        /// when required); null without a request.
        /// </summary>
        private WebAPITimestampParams GetTimeStampCheckBoxState()
        {
            WebAPISigningData data = GetWebApiSigningData(false);
            if (data == null)
                return null;
            return data.TSParams ?? new WebAPITimestampParams(null, null, null, data.TimeStampRequired, data.TimeStampAllowed);
        }

        private WebAPITimestampParams GetTimeStampRequested() => GetTimeStampCheckBoxState();

        private WebAPITimestampParams IsTimestampRequested() => GetTimeStampCheckBoxState();

        private WebAPITimestampParams IsTimeStampOffered() => GetTimeStampCheckBoxState();

        /// <summary>
        /// A missing requested certificate may be replaced by the user only when the request
        /// allows it.
        /// </summary>
        private bool IsCertificateSubstitutionAllowed() => GetWebApiSigningData(false)?.SubstituteCertificateAllowed ?? false;

        /// <summary>
        /// True while the batch waits for the user's certificate in place of a missing one.
        /// </summary>
        private bool IsWaitingForSubstituteCertificate(WebAPIData data) => (GetWebAPIData(true) as WebAPIBatchData)?.IsWaitingForSubstituteCertificate() ?? false;

        private bool IsCertificateSubstitution(WebAPIData data) => IsWaitingForSubstituteCertificate(data);

        private bool IsCertificateSubstitutionRequested(WebAPIData data) => IsWaitingForSubstituteCertificate(data);

        /// <summary>
        /// The visual parameters (page, placement, size) the request gives for the signature, or
        /// null when it leaves the placement to the user.
        /// </summary>
        private WebAPIVisualParams GetVisualParams(WebAPIVisualData data) => data?.Params;

        private WebAPIVisualTextData GetVisualTextData() => (GetWebAPIData(false) as WebAPIVisualData)?.TextData;

        /// <summary>
        /// The local file of the signature image the request supplies, with its kind and name.
        /// </summary>
        private string GetVisualImagePath(WebAPIVisualData data, out WebAPIVisualData.eImageType imageType, out string imageName)
        {
            imageType = data?.ImageType ?? default(WebAPIVisualData.eImageType);
            string path = data?.GetProcessedImageLocalFile();
            imageName = string.IsNullOrEmpty(path) ? null : Util.ExtractFileName(path, true, "");
            return path;
        }

        private string ResolveSignatureImage(WebAPIVisualData data, out WebAPIVisualData.eImageType imageType, out string imageError)
        {
            string path = GetVisualImagePath(data, out imageType, out string imageName);
            imageError = (!string.IsNullOrEmpty(path) && !File.Exists(path)) ? string.Format(ErrorMessages2.Error_SignatureImage_NotFound, path) : null;
            return imageError == null ? path : null;
        }

        /// <summary>
        /// Position of the signature rectangle, in the units the request uses, for the first
        /// signature of a batch.
        /// </summary>
        private Vector2 GetWebApiPosition(Rectangle rect, int page) => new Vector2(rect.Left, rect.Top);

        /// <summary>
        /// The secure-HTML id of the request's address, or null when the input is no such link.
        /// </summary>
        private string GetSecureHTMLUUIDFromURL()
        {
            string input = GetWebAPIData(true)?.Input;
            if (string.IsNullOrEmpty(input) || !Uri.TryCreate(input, UriKind.Absolute, out Uri uri))
                return null;
            string id = System.Web.HttpUtility.ParseQueryString(uri.Query)["uuid"];
            return string.IsNullOrWhiteSpace(id) ? null : id;
        }

        /// <summary>
        /// Reports the outcome to the web page that started the window, when it still waits for
        /// one.
        /// </summary>
        private void NotifyCUSWebPageAboutOutcome(string reason)
        {
            Logger.Log("NotifyCUSWebPageAboutOutcome: " + reason, Logger.Verbosity.INFO);
            WebAPIData data = GetWebAPIData(true);
            if (data == null)
                return;
            if (data.SigLogInfo != null && data.SigLogInfo.DetailedResult == WebAPIDetailedResult.OK && string.IsNullOrEmpty(data.SignedOutputFile))
                data.SigLogInfo.DetailedResult = WebAPIDetailedResult.SigningCanceled;
            data.WriteStatus();
        }

        /// <summary>
        /// Debug trace of an unexpected state: written to the debug log only.
        /// </summary>
        private void DMessageBox(string message)
        {
            Logger.DebugLog(message);
        }

        /// <summary>
        /// Logs a batch user in with the credentials the batch carries; true when the batch signs
        /// with its confirmed profile without asking again.
        /// </summary>
        private bool DoBatchUserLogin(WebAPISigningData data)
        {
            if (!(GetWebAPIData(true) is WebAPIBatchData batch) || !batch.SigningConfirmed)
                return false;
            Logger.Log("Batch signing already confirmed by the user", Logger.Verbosity.INFO);
            return true;
        }

        private void OnBatchProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            UpdateWaitMessage(ErrorMessages2.WebAPI_Downloading_BatchList + " " + e.ProgressPercentage + " %");
        }

        /// <summary>
        /// The batch list is downloaded; processing goes on with its first task.
        /// </summary>
        private void OnBatchWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            HideWait();
            if (e.Error != null || e.Result is Exception)
            {
                Exception ex = e.Error ?? (Exception)e.Result;
                Logger.Log("Batch download failed: " + ex, Logger.Verbosity.INFO);
                if (WebApiData == null || WebApiData.ErrorsAllowed)
                    new DetailedMessageDlg(Resources.Error_CUS_External_LoadingPDF, Resources.Error, ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this, false);
                CloseWithResult(WebAPIDetailedResult.BatchFailedToProcess);
                return;
            }
            if (e.Cancelled)
            {
                CloseWithResult(WebAPIDetailedResult.SigningCanceled);
                return;
            }
            ProcessNextTask();
        }

        private bool CancelBatchDownload()
        {
            (WebApiData as WebAPIBatchData)?.CancelProcessing();
            return true;
        }

        /// <summary>
        /// Runs a Web API task that came with a custom link (Callbacks.OnWebAPITask) in a signing
        /// window of its own over owner. Once the window closes, a batch reports its overall
        /// result, a single task hands over its signed document and result.
        /// </summary>
        internal static async Task RunWebApiTask(WebAPITask task, IWin32Window owner)
        {
            using (var form = new SigningForm(new[] { WebAPITask.PREFIX }, task))
                form.ShowDialog(owner);
            if (task.Data is WebAPIBatchData batch)
            {
                // A batch ended on a task's request keeps the result it ended with.
                if (!batch.TerminationRequested)
                    batch.GetOverallResult();
                batch.WriteStatus();
            }
            else if (task.Data != null)
            {
                await task.Data.Finish(owner);
            }
        }

        /// <summary>
        /// Starts the window's Web API task: a batch downloads its task list first; a sign or
        /// visual signature task fetches its document.
        /// </summary>
        private void StartWebApiTask()
        {
            mCloseOptions = AppCloseType.WEBAPI;
            if (WebApiData is WebAPIBatchData batch)
            {
                StartBatchWorker(batch);
            }
            else if (WebApiData is WebAPIVisualData visual)
            {
                AreaDataForm = new QuameLor.Core.PELDERIA.FormGetAreaData() { WebAPI_Path = visual.Input };
                StartVisualSigning(visual, ExternalVisualSignatureMode.COMPLETE);
            }
            else if (WebApiData is WebAPISignData sign)
            {
                StartAsicSigning(sign);
            }
        }

        #endregion

        #region Start-up, ribbon and status bar

        /// <summary>
        /// Collects the ribbon's buttons (RibbonButtonEvents switches them together while an area
        /// is placed) and opens the first tab.
        /// </summary>
        private void InitializeRibbon()
        {
            ribbonButtonList.Clear();
            foreach (RibbonTab tab in mainRibbon.Tabs)
                foreach (RibbonPanel panel in tab.Panels)
                    foreach (RibbonItem item in panel.Items)
                        if (item is RibbonButton button)
                            ribbonButtonList.Add(button);
            if (mainRibbon.Tabs.Count > 0)
                mainRibbon.ActiveTab = mainRibbon.Tabs[0];
        }

        /// <summary>
        /// Enables the commands that need an open document only while one is open.
        /// </summary>
        private void UpdateRibbonState()
        {
            bool hasDocument = CurrentDocument != null;
            foreach (RibbonPanel panel in new[] { viewPanel, printPanel, statusPanel, redactPanel, insertPanel, annotationToolsPanel })
                panel.Enabled = hasDocument;
            orbSaveItem.Enabled = orbExportItem.Enabled = orbPrintItem.Enabled = orbCloseItem.Enabled = closeButton.Enabled = hasDocument;
            auditButton.Enabled = hasDocument;
        }

        private void RefreshMenuItemsEnableStatus() => UpdateRibbonState();

        private void UpdateControls() => UpdateRibbonState();

        /// <summary>
        /// The optional tool strip of the viewer stays hidden; the ribbon holds its commands.
        /// </summary>
        private void InitializeToolbar()
        {
            ActiveAreaTool.ShowToolbar(false);
            ShowZoom();
        }

        /// <summary>
        /// Shows who is logged in and the account state on the status bar.
        /// </summary>
        private void UpdateStatusBar()
        {
            var user = Common.UserData;
            if (user != null && !string.IsNullOrEmpty(user.UserName))
            {
                toolStripStatusLabel1.Text = user.UserName;
                toolStripStatusLabel1.Visible = true;
            }
            else
                toolStripStatusLabel1.Visible = false;
            UpdatePageStatus();
        }

        /// <summary>
        /// Page n/N on the status bar; hidden without a document.
        /// </summary>
        private void UpdatePageStatus()
        {
            if (CurrentDocument == null)
            {
                fileStatusLabel.Text = string.Empty;
                return;
            }
            fileStatusLabel.Text = string.Format("{0} / {1}", currentPageIndex, pageCountCache);
        }

        private void SetStatusInfo()
        {
            statusLabel.Text = Util.StringValueOrNullStr(activeSignature?.CertStorage?.Count > 0 ? activeSignature.CertStorage.get_Certificates(0).GetCertDisplayName(1) : null);
            statusLabel.Visible = activeSignature?.CertStorage?.Count > 0;
        }

        /// <summary>
        /// Shows the connection state on the status bar after asking the server whether it
        /// answers.
        /// </summary>
        private void RefreshOnlineStatus()
        {
            networkStatusLabel.Visible = true;
            networkStatusLabel.Text = ErrorMessages2.Status_Connection_Checking;
            Common.Connection.LastManualUpdateRequest = DateTime.Now;
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                var request = (HttpWebRequest)WebRequest.Create(Common.GetAccInfoUrl());
                request.Method = "HEAD";
                request.Timeout = 10000;
                try
                {
                    using (request.GetResponse())
                        e.Result = true;
                }
                catch (WebException ex)
                {
                    // Any answer from the server, even an error status, means it is reachable.
                    e.Result = ex.Response != null;
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                bool online = e.Error == null && e.Result is bool reachable && reachable;
                if (online)
                    Common.Connection.SetOnline();
                else
                    Common.Connection.SetOffline();
                networkStatusLabel.Text = online ? ErrorMessages2.Status_Connection_Online : ErrorMessages2.Status_Connection_Offline;
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Opens what the command line asked for: a command (see CommandLineArgs) or the files
        /// named.
        /// </summary>
        private void OpenRecentFiles(string[] paths)
        {
            if (paths == null || paths.Length == 0)
                return;
            string command = paths[0];
            if (command.Equals(CommandLineArgs.Commands.SignPdfCommand, StringComparison.OrdinalIgnoreCase))
            {
                RunFromArguments(paths);
            }
            else if (command.Equals(CommandLineArgs.Commands.SignCommand, StringComparison.OrdinalIgnoreCase))
            {
                PrepareSigning(paths);
            }
            else if (command.Equals(CommandLineArgs.Commands.SignOfficeCommand, StringComparison.OrdinalIgnoreCase) && paths.Length > 1)
            {
                // The Office document is shown in its preview, whose Yes button signs it
                // (SignDocument); the signed copy goes to the path after the file, when one is given.
                var parameters = new DocumentSigningParams(inputFilePath, inputFilePath) { DefaultFileName = Util.ExtractFileName(inputFilePath, true, ""), DefaultSavePath = paths.Length > 2 ? paths[2] : null };
                if (signatureLog == null)
                    signatureLog = new WSSignatureLogInfo();
                signatureLog.SetInputFile(inputFilePath, null);
                documentState = new OfficePreviewForm(this, parameters);
                documentState.Show(this);
            }
            else if (command.Equals(CommandLineArgs.Commands.VerifyCommand, StringComparison.OrdinalIgnoreCase) && paths.Length > 1)
            {
                OpenDocument(new VerificationParams() { FilePath = paths[1] }, false, false);
            }
            else if (command.Equals(WebAPITask.PREFIX) && WebApiData != null)
            {
                StartWebApiTask();
            }
            else if (command.Equals(CommandLineArgs.Commands.AnonymizeCommand, StringComparison.OrdinalIgnoreCase) && AnonymizeData != null)
            {
                StartFormAreaTask(AnonymizeData.PDFData, DocumentCreator.AreaMode.FormAnonymize);
            }
            else if (command.Equals(CommandLineArgs.Commands.VisualCommand, StringComparison.OrdinalIgnoreCase) && AreaDataForm != null)
            {
                StartFormAreaTask(AreaDataForm.PDFData, DocumentCreator.AreaMode.FormGetArea);
            }
            else if (command.Equals(CommandLineArgs.Commands.RunScriptCommand, StringComparison.OrdinalIgnoreCase) && paths.Length > 1)
            {
                try
                {
                    printerState = CommandQueue.LoadFromFile(paths[1]);
                }
                catch (Exception ex)
                {
                    Logger.Log("Cannot load the operations file: " + ex, Logger.Verbosity.INFO);
                    Util.InvokeDetailedMessage(this, string.Format(Resources.Error_OpenFile_Name_Exception, paths[1]), Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                HandleSelectedItem();
            }
            else
            {
                foreach (string path in paths.Where(File.Exists))
                {
                    // A data message (ZFO) is verified and shown in its viewer by the local-ZFO worker.
                    if (path.EndsWith(".zfo", StringComparison.OrdinalIgnoreCase))
                    {
                        var zfoWorker = new BackgroundWorker();
                        zfoWorker.DoWork += LoadLocalZfo;
                        zfoWorker.RunWorkerCompleted += OnLocalZfoLoaded;
                        ShowWait(ErrorMessages2.Message_Wait_LocalZFO_Analysing, false, null);
                        zfoWorker.RunWorkerAsync(path);
                        break;
                    }
                    if (!OpenDocument(path, path, null, true))
                        break;
                }
            }
        }

        /// <summary>
        /// The start screen: open button and the recently opened files.
        /// </summary>
        private void ShowStartScreen()
        {
            if (CurrentDocument != null)
                return;
            splashPanel.Visible = true;
            splashPanel.BringToFront();
        }

        /// <summary>
        /// Shows the start screen again (ribbon button), above the viewer.
        /// </summary>
        private void startScreenButton_Click(object sender, EventArgs e)
        {
            if (CurrentDocument != null && sender != null)
            {
                splashPanel.Visible = !splashPanel.Visible;
                if (splashPanel.Visible)
                    splashPanel.BringToFront();
                return;
            }
            ShowStartScreen();
        }

        /// <summary>
        /// The welcome panel in the middle of the empty window.
        /// </summary>
        private void ShowWelcomePanel()
        {
            documentPanel.Visible = CurrentDocument == null;
            if (documentPanel.Visible)
                documentPanel.BringToFront();
        }

        /// <summary>
        /// Offers the login of the account service when its message asks for it.
        /// </summary>
        private void ShowLoginPrompt(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;
            Util.ShowMessage(this, message, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Looks for a newer version in the background when the user allows it, and offers it.
        /// </summary>
        private void StartUpdateCheck()
        {
            if (!RegistrySettings.UpdateCheck)
                return;
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) => e.Result = Util.GetNewVersionInfo(false, 5000);
            worker.RunWorkerCompleted += (s, e) =>
            {
                if (e.Error == null && e.Result is NewVersionInfo info && !isClosing)
                    new NewVersionDlg(info, RegistrySettings.UpdateCheckCheckboxEnabled).ShowDialog(this);
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Marks the pressed button checked and every other button of the list unchecked.
        /// </summary>
        private void RibbonButtonEvents(RibbonButton pressed, List<RibbonButton> buttons)
        {
            foreach (RibbonButton button in buttons)
                button.Checked = button == pressed;
        }

        private void RestoreCreateButton()
        {
            foreach (RibbonButton button in ribbonButtonList)
                button.Checked = false;
            areaButton.Checked = false;
        }

        private void UpdateTitle()
        {
            string name = CurrentDocument == null ? null : (CurrentDocument.DisplayName ?? Util.ExtractFileName(CurrentDocument.GetPathToDisplay(), true, ""));
            Text = string.IsNullOrEmpty(name) ? Common.APP_NAME_SHORT : Common.APP_NAME_SHORT + " - " + name;
        }

        private void showActionStatusBar(bool visible)
        {
            secondaryStatusStrip.Visible = visible;
        }

        /// <summary>
        /// The viewer goes back to scrolling (pan) once an area mode ends.
        /// </summary>
        private void SetDocViewerToolStripPan()
        {
            if (ActiveAreaTool != null && CurrentAreaMode == DocumentCreator.AreaMode.NotSpecified)
                ActiveAreaTool.SetAreaMode(DocumentCreator.AreaMode.NotSpecified);
        }

        private void SelectPan()
        {
            CurrentAreaMode = DocumentCreator.AreaMode.NotSpecified;
            SetDocViewerToolStripPan();
        }

        /// <summary>
        /// The status line under the accept panel tells what an area mode expects; it is cleared
        /// whenever a panel changes.
        /// </summary>
        private void ShowClipBoardInfoPanel()
        {
            secondaryStatusLabel.Text = string.Empty;
        }

        private void ResetPanelAcceptButtons(bool enabled)
        {
            footerSettings.Enabled = stampSettings.Enabled = enabled;
        }

        /// <summary>
        /// After a batch document is signed the panel offers the next one.
        /// </summary>
        private void ExternalSigning_ConfigureUIForBatchMode_PostSign(bool enabled)
        {
            thumbnailLabel.Visible = thumbnailSizeComboBox.Visible = false;
            thumbnailSizeLabel.Text = ErrorMessages2.Message_Document_Signed;
            footerSettings.Visible = stampSettings.Visible = enabled;
            refreshThumbnailsButton.Visible = (GetWebAPIData(true) as WebAPIBatchData)?.TotalTaskCount > 1;
        }

        private void SigningProfileChanged_ExternalSigningPanel()
        {
            if (IsDisposed)
                return;
            BeginInvoke(new MethodInvoker(() => SigningProfilesManager.GetSigningProfilesAsync(this, false, false, false, null, ApplyProfiles)));
        }

        /// <summary>
        /// Fills the profile list of the signing panel and shows the default profile on the status
        /// bar.
        /// </summary>
        private void UpdateSigningProfiles(List<SigningProfile> profiles)
        {
            thumbnailSizeComboBox.Items.Clear();
            if (profiles != null)
                foreach (SigningProfile profile in profiles)
                    thumbnailSizeComboBox.Items.Add(profile.Alias);
            SigningProfile defaultProfile = SigningProfilesManager.GetDefaultSigningProfile(false);
            if (defaultProfile != null)
                thumbnailSizeComboBox.SelectedItem = defaultProfile.Alias;
            thumbnailSizeComboBox.Enabled = footerSettings.Enabled = stampSettings.Enabled = true;
            UpdateSigningProfileStatus(defaultProfile);
        }

        private void ApplySigningProfile(SigningProfile profile)
        {
            if (profile == null)
                return;
            statusLabel.Text = profile.Alias;
            statusLabel.ToolTipText = profile.Certificate?.GetCertDisplayName(1);
            statusLabel.Visible = true;
        }

        /// <summary>
        /// Reloads the pending-task display of the activity tab when the task queue changes.
        /// </summary>
        private void UpdateActivityTab(object sender, EventArgs e)
        {
            if (IsDisposed)
                return;
            BeginInvoke(new MethodInvoker(UpdateStatusBar));
        }

        #endregion

        #region Opening, closing and saving the document

        /// <summary>
        /// Shows document in the viewer as the window's document: asks for its password when it
        /// has one (ResolveDocumentSecurity), replaces the document shown before and opens the tab
        /// ribbon asks for. Returns false when the user cancels the password prompt or the
        /// document cannot be shown.
        /// </summary>
        private bool LoadDocument(PDFDocEx document, string sourcePath, bool reloadAllowed, ActiveRibbon ribbon, bool conformanceRequired)
        {
            Logger.Log("LoadDocument(" + Util.StringValueOrNullStr(sourcePath) + ", reload=" + reloadAllowed + ", ribbon=" + ribbon + ")", Logger.Verbosity.INFO);
            Logger.Indent();
            try
            {
                if (document == null)
                    return false;
                if (!ResolveDocumentSecurity(document, sourcePath, out DocumentSecurity security))
                {
                    Logger.Log("Password prompt cancelled", Logger.Verbosity.INFO);
                    return false;
                }
                Common.DocSecurity = security;

                PDFDocEx previous = CurrentDocument;
                CurrentDocument = document;
                if (previous != null && previous != document)
                {
                    try
                    {
                        previous.Close();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("Closing the previous document failed: " + ex.Message, Logger.Verbosity.INFO);
                    }
                }

                pageCountCache = document.GetPageCount();
                currentPageIndex = pageCountCache > 0 ? 1 : 0;
                ActiveAreaTool.Config_Cache(document, false);
                // A document newly opened from a file still has to have its PDF/A conformance
                // accepted before it is changed; a document produced here keeps the state.
                if (conformanceRequired)
                    ConformanceAccepted = false;

                splashPanel.Visible = false;
                documentPanel.Visible = false;
                mainRibbon.Visible = ribbon != ActiveRibbon.RIBBON_HIDE_ALL;
                SelectRibbonTab(ribbon);
                UpdateTitle();
                UpdateRibbonState();
                UpdatePageStatus();
                ShowZoom();
                return true;
            }
            finally
            {
                Logger.Unindent();
            }
        }

        private bool LoadPdfDocument(PDFDocEx document, string sourcePath, bool reloadAllowed, ActiveRibbon ribbon, bool conformanceRequired) => LoadDocument(document, sourcePath, reloadAllowed, ribbon, conformanceRequired);

        private bool OpenPdfDocument(PDFDocEx document, string sourcePath, bool reloadAllowed, ActiveRibbon ribbon, bool conformanceRequired) => LoadDocument(document, sourcePath, reloadAllowed, ribbon, conformanceRequired);

        private bool OpenDocument(PDFDocEx document, string sourcePath, bool reloadAllowed, ActiveRibbon ribbon, bool conformanceRequired) => LoadDocument(document, sourcePath, reloadAllowed, ribbon, conformanceRequired);

        private bool OpenSignedDocument(PDFDocEx document, string sourcePath, bool reloadAllowed, ActiveRibbon ribbon, bool conformanceRequired)
        {
            bool loaded = LoadDocument(document, sourcePath, reloadAllowed, ribbon, conformanceRequired);
            if (loaded)
                IsFresh = true;
            return loaded;
        }

        private bool SelectCertificate(PDFDocEx document, string sourcePath, bool reloadAllowed, ActiveRibbon ribbon, bool conformanceRequired) => LoadDocument(document, sourcePath, reloadAllowed, ribbon, conformanceRequired);

        private void UpdateInfo(PDFDocEx document, string sourcePath, bool reloadAllowed, ActiveRibbon ribbon, bool conformanceRequired) => LoadDocument(document, sourcePath, reloadAllowed, ribbon, conformanceRequired);

        /// <summary>
        /// Opens the ribbon tab that fits what was just done with the document.
        /// </summary>
        private void SelectRibbonTab(ActiveRibbon ribbon)
        {
            RibbonTab tab = null;
            switch (ribbon)
            {
                case ActiveRibbon.RIBBON_TAB_VIEW:
                case ActiveRibbon.RIBBON_TAB_VERIFY:
                case ActiveRibbon.RIBBON_TAB_SECURITY:
                case ActiveRibbon.RIBBON_TAB_FULLMODE_SECURITY:
                    tab = homeTab;
                    break;
                case ActiveRibbon.RIBBON_TAB_PROCESS:
                    tab = pagesTab;
                    break;
                case ActiveRibbon.RIBBON_TAB_CONVERSION:
                    tab = toolsTab;
                    break;
                case ActiveRibbon.RIBBON_TAB_AUTHOR:
                    tab = insertTab;
                    break;
            }
            if (tab != null && mainRibbon.Tabs.Contains(tab))
                mainRibbon.ActiveTab = tab;
        }

        /// <summary>
        /// The file the user picks in the open dialog, or null.
        /// </summary>
        private string SelectFileToOpen()
        {
            openFileDialog.Title = ErrorMessages2.FileDialog_Title_Open_Sign;
            openFileDialog.Filter = ErrorMessages2.FileDialog_PDFs + "|*.pdf|" + ErrorMessages2.FileDialog_All + "|*.*";
            openFileDialog.Multiselect = false;
            openFileDialog.FileName = string.Empty;
            return openFileDialog.ShowDialog(this) == DialogResult.OK ? openFileDialog.FileName : null;
        }

        /// <summary>
        /// Worker side of LoadDocumentAsync: reads the file into a document.
        /// </summary>
        private void OnLoadDocumentDoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = ReadDocument((RibbonRequest)e.Argument);
        }

        private object ReadDocument(RibbonRequest request)
        {
            try
            {
                return new RibbonContext(new PDFDocEx(request.FilePath, request.FilePath, true), request);
            }
            catch (Exception ex)
            {
                Logger.Log("Loading " + request.FilePath + " failed: " + ex, Logger.Verbosity.INFO);
                return new Pair<Exception, RibbonRequest>(ex, request);
            }
        }

        /// <summary>
        /// Shows the read document, or the reason it could not be read.
        /// </summary>
        private void OnLoadDocumentCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            HideWait();
            if (e.Result is RibbonContext context)
            {
                if (context.Document.IsXFA())
                {
                    Util.ShowMessage(this, ErrorMessages2.Warning_XFA, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    context.Document.Close();
                    return;
                }
                IsFresh = false;
                isCompressed = false;
                if (!LoadDocument(context.Document, context.Ribbon.FilePath, false, context.Ribbon.RibbonToShow, true))
                    context.Document.Close();
                return;
            }
            Exception error = e.Error ?? (e.Result as Pair<Exception, RibbonRequest>)?.Param1;
            string path = (e.Result as Pair<Exception, RibbonRequest>)?.Param2?.FilePath;
            Util.InvokeDetailedMessage(this, string.Format(Resources.Error_OpenFile_Name_Exception, path), Util.CreateMsgBoxTitle(Resources.Error), error?.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand);
        }

        [Obsolete]
        private void OnOpenDoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = ReadDocument(new RibbonRequest(openFileDialog.FileName, ActiveRibbon.RIBBON_TAB_VIEW));
        }

        [Obsolete]
        private void OnOpenCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OnLoadDocumentCompleted(sender, e);
        }

        /// <summary>
        /// Shows the open document again from its current state.
        /// </summary>
        private void RefreshDocument(bool keepPage, bool redraw, EventArgs e)
        {
            if (CurrentDocument == null)
                return;
            int page = currentPageIndex;
            pageCountCache = CurrentDocument.GetPageCount();
            ActiveAreaTool.Config_Cache(CurrentDocument, false);
            if (keepPage && page > 0 && page <= pageCountCache)
                ActiveAreaTool.SetCurrentPage(page);
            if (redraw)
                ActiveAreaTool.Invalidate();
            UpdateTitle();
            UpdatePageStatus();
        }

        private void RefreshView() => RefreshDocument(true, true, null);

        private void RedrawDocument() => RefreshDocument(true, true, null);

        private void RefreshDocumentState() => RefreshDocument(true, false, null);

        private void RefreshThumbnails() => RefreshDocument(false, true, null);

        /// <summary>
        /// Shows the document again from the file it was opened from, dropping changes made only
        /// in memory.
        /// </summary>
        private void ReloadDocument(bool keepPage)
        {
            if (CurrentDocument == null)
                return;
            if (CurrentDocument.CanUsePathFile())
            {
                try
                {
                    var reloaded = new PDFDocEx(CurrentDocument.Path, CurrentDocument.Source, false) { DisplayName = CurrentDocument.DisplayName };
                    int page = currentPageIndex;
                    if (LoadDocument(reloaded, reloaded.Source, true, ActiveRibbon.RIBBON_TAB_NOCHANGE, false) && keepPage && page <= pageCountCache)
                        ActiveAreaTool.SetCurrentPage(page);
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log("Reloading the document failed: " + ex.Message, Logger.Verbosity.INFO);
                }
            }
            RefreshDocument(keepPage, true, null);
        }

        /// <summary>
        /// Redraws one page after its rotation changed. False when the page is not there.
        /// </summary>
        private bool ReloadPage(int pageIndex)
        {
            if (CurrentDocument == null || pageIndex < 1 || pageIndex > CurrentDocument.GetPageCount())
                return false;
            ActiveAreaTool.Config_Cache(CurrentDocument, false);
            ActiveAreaTool.SetCurrentPage(pageIndex);
            return true;
        }

        /// <summary>
        /// Keeps the page list of the viewer from updating while the document is being written;
        /// returns whether it was updating before.
        /// </summary>
        private bool UpdateAllTabsPageList(int timeoutMs, int pollMs)
        {
            bool wasEnabled = ActiveAreaTool.Enabled;
            ActiveAreaTool.Enabled = false;
            return wasEnabled;
        }

        private void EnableEventUpdatePageList()
        {
            ActiveAreaTool.Enabled = true;
        }

        /// <summary>
        /// True when the open document has changes not saved yet.
        /// </summary>
        private bool IsDocumentModified(CancelEventArgs e)
        {
            return CurrentDocument != null && CurrentDocument.ContainsUnsavedModification(typeof(DocumentModification));
        }

        private static bool IsModified(CancelEventArgs e) => Instance != null && Instance.IsDocumentModified(e);

        private bool IsDocumentSigned() => CurrentDocument != null && CurrentDocument.HasSignatures();

        private bool HasSignatures() => IsDocumentSigned();

        /// <summary>
        /// Asks before a fresh or modified document is left; true when the user agrees.
        /// </summary>
        private bool ConfirmWarning(WarningType type)
        {
            if (CurrentDocument == null || (!IsFresh && !IsDocumentModified(null)))
                return true;
            string message;
            switch (type)
            {
                case WarningType.BEFORE_CLOSE:
                    message = IsFresh ? ErrorMessages2.Warning_DocumentFresh_Close : ErrorMessages2.Warning_DocumentModified_Close;
                    break;
                case WarningType.BEFORE_EXIT:
                    message = IsFresh ? ErrorMessages2.Warning_DocumentFresh_Exit : ErrorMessages2.Warning_DocumentModified_Exit;
                    break;
                default:
                    message = IsFresh ? ErrorMessages2.Warning_DocumentFresh_Open : ErrorMessages2.Warning_DocumentModified_Open;
                    break;
            }
            return Util.ShowMessage(this, message, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes;
        }

        private bool ConfirmDiscardChanges(WarningType type) => ConfirmWarning(type);

        /// <summary>
        /// Closes the document (button, script command). A script goes on with its next command.
        /// </summary>
        private void CloseDocument(object sender, EventArgs e)
        {
            bool fromScript = sender is XmlValueNode;
            if (!fromScript && !ConfirmWarning(WarningType.BEFORE_CLOSE))
                return;
            CloseCurrentDocument();
            if (fromScript)
                HandleSelectedItem();
        }

        private void CloseDocument_Click(object sender, EventArgs e) => CloseDocument(sender, e);

        private void CloseSignatureView() => CloseCurrentDocument();

        private void CloseCurrentDocument()
        {
            if (CurrentDocument != null)
            {
                ActiveAreaTool.CloseDoc();
                try
                {
                    CurrentDocument.Close();
                }
                catch (Exception ex)
                {
                    Logger.Log("Closing the document failed: " + ex.Message, Logger.Verbosity.INFO);
                }
                CurrentDocument = null;
            }
            Common.DocSecurity = null;
            IsFresh = false;
            isCompressed = false;
            pageCountCache = currentPageIndex = 0;
            UpdateTitle();
            UpdateRibbonState();
            UpdatePageStatus();
            ShowStartScreen();
        }

        /// <summary>
        /// Ends the program: the window closes, which ends the message loop.
        /// </summary>
        private void CloseApplication()
        {
            Logger.Log("CloseApplication, close mode " + mCloseOptions, Logger.Verbosity.INFO);
            isClosing = true;
            // Queued behind the running handler: a maximized window closed inside its own Load
            // (script Exit, close modes) is otherwise disposed while Mono is still showing it.
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(Close));
            else
                Close();
        }

        /// <summary>
        /// Leaves the program without asking about the document (exit command, failed start
        /// check).
        /// </summary>
        private void ClearApp()
        {
            CloseCurrentDocument();
            CloseApplication();
        }

        private void ExitAfterSign()
        {
            mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
            CloseApplication();
        }

        /// <summary>
        /// Saves the document over its source or, when the user says so, under a new name. A
        /// script's Save names the target file.
        /// </summary>
        private void SaveDocument(object sender, EventArgs e)
        {
            string path = (sender as XmlValueNode)?.Param;
            string saved = string.IsNullOrWhiteSpace(path) ? ResolveSavePath() : PromptForSavePath(path);
            AfterSave(sender, saved);
        }

        private void SaveDocumentAs(object sender, EventArgs e)
        {
            string saved = PromptForSavePath((sender as XmlValueNode)?.Param);
            AfterSave(sender, saved);
        }

        private void AfterSave(object sender, string savedPath)
        {
            if (savedPath != null)
            {
                Logger.Log("Document saved to " + savedPath, Logger.Verbosity.INFO);
                IsFresh = false;
                UpdateTitle();
            }
            if (sender is XmlValueNode && savedPath != null)
                HandleSelectedItem();
        }

        /// <summary>
        /// Writes a document to targetPath: a copy of sourceFile when given, otherwise the open
        /// document. quiet leaves failures to the caller without a message.
        /// </summary>
        private bool SaveDocumentTo(string sourceFile, string targetPath, bool quiet = false)
        {
            try
            {
                if (!string.IsNullOrEmpty(sourceFile))
                {
                    Util.CopyFile(sourceFile, targetPath, true);
                    return true;
                }
                // A document unchanged since it was opened (e.g. just signed) is written as its own
                // file, as the program copies it elsewhere: a rewrite would break its signatures.
                if (CurrentDocument != null && CurrentDocument.CanUsePathFile())
                {
                    if (!string.Equals(Path.GetFullPath(CurrentDocument.Path), Path.GetFullPath(targetPath), StringComparison.Ordinal))
                        Util.CopyFile(CurrentDocument.Path, targetPath, true);
                    return true;
                }
                return SaveToFile(targetPath, !quiet);
            }
            catch (Exception ex)
            {
                Logger.Log("Saving to " + targetPath + " failed: " + ex, Logger.Verbosity.INFO);
                if (!quiet)
                    Util.InvokeDetailedMessage(this, string.Format(Resources.Error_SaveToDestination_Extended, targetPath), Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// The signature field of page, or null when the page has none.
        /// </summary>
        private pdftron.PDF.Annot GetSignatureField(int page)
        {
            Page pdfPage = CurrentDocument?.GetPage(page);
            if (pdfPage == null)
                return null;
            for (int i = 0; i < pdfPage.GetNumAnnots(); i++)
            {
                pdftron.PDF.Annot annot = pdfPage.GetAnnot(i);
                if (annot != null && annot.GetSDFObj()?.FindObj("Subtype")?.GetName() == "Widget")
                    return annot;
            }
            return null;
        }

        /// <summary>
        /// True when the document carries signatures or was changed after it was opened.
        /// </summary>
        private bool HasSignaturesOrModifications(PDFDocEx document)
        {
            return document.HasSignatures() || document.GetModificationsStack().Count > 0;
        }

        /// <summary>
        /// The open document's bytes as they would be saved now.
        /// </summary>
        private byte[] GetDocumentData(PDFDocEx document, object state)
        {
            if (document == CurrentDocument)
                return SaveToBytes();
            return document.Save(GetSaveOptions(document, true));
        }

        /// <summary>
        /// The file signed by the native signing library is written here.
        /// </summary>
        private string GetTempFile(bool log) => Util.GetTempFile_Signed(log, "pdf");

        /// <summary>
        /// A temporary copy of the open document for placing a signature area.
        /// </summary>
        private string GetTimeStampFile()
        {
            if (CurrentDocument == null)
                return null;
            string path = Util.GetTempFile_Backup(true);
            try
            {
                if (CurrentDocument.CanUsePathFile())
                    Util.CopyFile(CurrentDocument.Path, path, true);
                else
                    CurrentDocument.Save(path, GetSaveOptions(null, true));
                return path;
            }
            catch (Exception ex)
            {
                Logger.Log("Cannot write the working copy: " + ex.Message, Logger.Verbosity.INFO);
                return null;
            }
        }

        /// <summary>
        /// Saving the document removes its signatures when the PDF/A conversion will not keep
        /// them; true when the user must be warned.
        /// </summary>
        private bool NoteWarnAboutDeletingSignaturesDuringConversion() => IsDocumentSigned();

        /// <summary>
        /// Writes the document for conversion: the open one, or one the user picks. Returns its
        /// path, or null when cancelled.
        /// </summary>
        private string GetDocPathForExportAndUpdateFileTabWithPDFA(object sender, string preferredPath, bool askForFile, out string sourcePath, out string openPassword, out bool preserveSignatures, out long fileSize)
        {
            sourcePath = null;
            openPassword = null;
            preserveSignatures = true;
            fileSize = 0;
            string path = preferredPath;
            if (string.IsNullOrEmpty(path))
            {
                if (!askForFile)
                    return null;
                openFileDialog2.Title = ErrorMessages2.FileDialog_Title_Select_Sign;
                openFileDialog2.Filter = ErrorMessages2.FileDialog_All + "|*.*";
                openFileDialog2.FileName = string.Empty;
                openFileDialog2.Multiselect = false;
                if (openFileDialog2.ShowDialog(this) != DialogResult.OK)
                    return null;
                path = openFileDialog2.FileName;
            }
            sourcePath = path;
            fileSize = new FileInfo(path).Length;
            string copy = Util.GetTempFile_Save(true);
            Util.CopyFile(path, copy, true);
            return copy;
        }

        /// <summary>
        /// The user decides how the attachments of a PDF or ZFO are converted; false when the
        /// conversion is cancelled.
        /// </summary>
        private bool RestrictionMissingAttachments(string docPath, AttachmentConversionDialog.eInputType inputType, ref QuameLor.LTDService.ConvertOptions options)
        {
            using (var dialog = new AttachmentConversionDialog(docPath, inputType))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return false;
                var settings = new QuameLor.LTDService.Attachments_Settings { ConversionHandling = dialog.AttHandling };
                if (inputType == AttachmentConversionDialog.eInputType.PDF)
                    (options.PDF ?? (options.PDF = new QuameLor.LTDService.PDF_options())).AttSettings = settings;
                else
                    (options.ZFO ?? (options.ZFO = new QuameLor.LTDService.ZFO_options())).AttSettings = settings;
                return true;
            }
        }

        /// <summary>
        /// Converts the exported document and opens the result, or signs it when the request
        /// carries signing parameters.
        /// </summary>
        private void ExportAndSign(ConvertRequest request)
        {
            if (request.SigningParams != null)
            {
                Signit(request);
                return;
            }
            if (request.Options != null && request.Options.AttachementList == null)
                request.Options.AttachementList = new string[0];
            saveFileWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            saveFileWorker.DoWork += InsertAttachmentsWorker;
            saveFileWorker.RunWorkerCompleted += OnWorkerCompleted;
            var cancel = new CancelState { Owner = this, CommandLine = request };
            ShowWait(ErrorMessages2.Message_Wait_Converting, true, cancel.OnCancelRequested);
            saveFileWorker.RunWorkerAsync(request);
        }

        /// <summary>
        /// Signs the request's file: converted first when the request has conversion options.
        /// </summary>
        private void Signit(ConvertRequest request)
        {
            var completion = new SignCompletionState { Owner = this, Session = new SignatureContext { Request = request } };
            if (request.Options == null)
            {
                PDFDocEx document = new PDFDocEx(request.InputFile, request.SourceFile, true);
                completion.Session.Document = document;
#pragma warning disable CS0612
                RetrievePDF(document, null, request.SigningParams, completion.OnSignPdfCompleted);
#pragma warning restore CS0612
                return;
            }
            if (request.Options.AttachementList == null)
                request.Options.AttachementList = new string[0];
            var cancel = new CancelState { Owner = this, CommandLine = request };
            saveFileWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            saveFileWorker.DoWork += InsertAttachmentsWorker;
            saveFileWorker.RunWorkerCompleted += (sender, e) =>
            {
                completion.RefreshDisplay();
                if (e.Cancelled || !(e.Result is PDFDocEx converted))
                {
                    if (request.CalledFromCommandLine)
                    {
                        mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
                        CloseApplication();
                    }
                    return;
                }
                completion.Session.Document = converted;
#pragma warning disable CS0612
                RetrievePDF(converted, null, request.SigningParams, completion.OnSignPdfCompleted);
#pragma warning restore CS0612
            };
            ShowWait(ErrorMessages2.Message_Wait_Converting, true, cancel.OnCancelRequested);
            saveFileWorker.RunWorkerAsync(request);
        }

        /// <summary>
        /// Signs document as a PDF signature (certificate or profile chosen by the user).
        /// </summary>
        [Obsolete]
        private void RetrievePDF(PDFDocEx document, TElMemoryCertStorage certificates, DocumentSigningParams signingParams, Action<SignPDFAsyncResult> callback)
        {
            _ = backgroundWorkerSignPDF_DoWork(signingParams, document, callback, certificates);
        }

        private void SignDocument(PDFDocEx document, TElMemoryCertStorage certificates, DocumentSigningParams signingParams, Action<SignPDFAsyncResult> callback)
        {
            if (document == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            _ = backgroundWorkerSignPDF_DoWork(signingParams, document, callback, certificates);
        }

        /// <summary>
        /// Sign command of a script: signs the open document and goes on with the next command
        /// once signing ends well.
        /// </summary>
        private void SignDocument(object sender, EventArgs e)
        {
            SignDocument(CurrentDocument, null, null, result =>
            {
                if (sender is XmlValueNode && result.Result == WebAPIDetailedResult.OK)
                    HandleSelectedItem();
            });
        }

        /// <summary>
        /// Sign button: with a signature area just drawn the visible signature is made, otherwise
        /// the document is signed after the certificate is chosen.
        /// </summary>
        private void OnSignClick(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            if (!ConnectionRequired && !AppSettings.CheckAccess(true, this))
                return;
            if (isAreaPending && activeSignature != null && activeSignature.CertStorage != null && activeSignature.CertStorage.Count > 0)
            {
                SignWithVisualSignature(null, null);
                return;
            }
            SignDocument(CurrentDocument, null, null, null);
        }

        /// <summary>
        /// Compresses the open document on the LTD service (button, script command).
        /// </summary>
        private void CompressDocument(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            if (compressWorker == null)
            {
                compressWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
                compressWorker.DoWork += CompressDocumentWork;
                compressWorker.RunWorkerCompleted += CompressionCompleted;
            }
            if (compressWorker.IsBusy)
                return;
            ShowWait(null, true, TryCancelTask);
            compressWorker.RunWorkerAsync(CurrentDocument);
        }

        /// <summary>
        /// Makes the open document's text searchable with the LTD service's OCR (button, script
        /// command).
        /// </summary>
        private void RunOcr(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            PDFDocEx source = CurrentDocument;
            string input = Util.GetTempFile_Save(true);
            try
            {
                if (source.CanUsePathFile())
                    Util.CopyFile(source.Path, input, true);
                else
                    source.Save(input, GetSaveOptions(null, true));
            }
            catch (Exception ex)
            {
                Util.ShowMessage(this, string.Format(ErrorMessages2.Error_Save_Temporary, ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ocrWorker = new BackgroundWorker();
            ocrWorker.DoWork += (s, args) =>
            {
                var options = new QuameLor.LTDService.ConvertOptions { EnableOCR = true, PdfFormat = AppSettings.DefaultPDFAVersion, AttachementList = new string[0] };
                int result = AppSettings.WebPdfConverter.ConvertFile(input, source.DisplayName ?? Util.ExtractFileName(source.Source, true, ""), options, out string converted, out string messages, out string errors);
                if (result != 0 || converted == null)
                    throw new Exception(string.IsNullOrEmpty(errors) ? messages : errors);
                args.Result = converted;
            };
            ocrWorker.RunWorkerCompleted += (s, args) =>
            {
                HideWait();
                if (args.Error != null)
                {
                    Util.InvokeDetailedMessage(this, ErrorMessages2.Error_OCR, Resources.Error, args.Error.Message, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                var document = new PDFDocEx((string)args.Result, source.Source, false) { DisplayName = source.DisplayName };
                document.CopyAttributes(source);
                document.AddModification(new OCRModification());
                IsFresh = true;
                if (OpenDocument(document, source.Source, false, ActiveRibbon.RIBBON_TAB_NOCHANGE, false) && sender is XmlValueNode)
                    HandleSelectedItem();
            };
            ShowWait(ErrorMessages2.Message_Wait_Converting, false, null);
            ocrWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Adds a document time-stamp with the TSA of the chosen time-stamp profile (button, script
        /// command); a script goes on once it is added.
        /// </summary>
        private async void TimeStampDocument(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            if (await UpdateCustomTSAAsync(false) && sender is TimeStampCommand)
                HandleSelectedItem();
        }

        /// <summary>
        /// Checks (validateOnly) or uses the TSA of profile, or the default TSA without a profile,
        /// to time-stamp the open document. False when there is no TSA or time-stamping failed.
        /// </summary>
        private bool UpdateCustomTSA(SigningProfile profile, bool validateOnly)
        {
            var properties = new SignatureProperties { AddTimestamp = true };
            if (!string.IsNullOrWhiteSpace(profile?.TSA?.Url))
            {
                properties.TSAURL = profile.TSA.Url;
                properties.TSAUsername = profile.TSA.User;
                properties.TSAPassword = profile.TSA.Password;
            }
            else if (Common.DefaultTSA != null)
            {
                properties.TSAURL = Common.DefaultTSA.Url;
                properties.TSAUsername = Common.DefaultTSA.User;
                properties.TSAPassword = Common.DefaultTSA.Password;
            }
            if (string.IsNullOrWhiteSpace(properties.TSAURL))
            {
                Util.ShowMessage(this, profile == null ? ErrorMessages2.Error_TimeStamp_General : string.Format(ErrorMessages2.Error_TimeStamp_UsingProfile_URLNotSet, profile.Alias), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (validateOnly || CurrentDocument == null)
                return true;

            PDFDocEx source = CurrentDocument;
            string input = Util.GetTempFile_ToSign(false, true, null, "pdf");
            string output = Util.GetTempFile_Signed(true, "pdf");
            Cursor = Cursors.WaitCursor;
            try
            {
                if (source.CanUsePathFile())
                    Util.CopyFile(source.Path, input, true);
                else
                    source.Save(input, GetSaveOptions(null, true));
                string openPass = Common.DocSecurity?.OpenPass ?? string.Empty;
                if (!Common.Signer.SignPDF_DLL_DocTimeStamp(input, openPass, properties, false, output))
                {
                    string text = Signer.GetErrorText();
                    Util.InvokeDetailedMessage(this, ErrorMessages2.Error_TimeStamp_General, Resources.Error, text, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                var document = new PDFDocEx(output, source.Source, false) { DisplayName = source.DisplayName };
                document.CopyAttributes(source);
                document.AddModification(new TimestampModification());
                IsFresh = true;
                bool opened = OpenDocument(document, source.Source, false, ActiveRibbon.RIBBON_TAB_NOCHANGE, false);
                if (opened)
                    Util.ShowMessage(this, ErrorMessages2.Message_TimeStamp_OK, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return opened;
            }
            catch (Exception ex)
            {
                Logger.Log("Time-stamping failed: " + ex, Logger.Verbosity.INFO);
                Util.InvokeDetailedMessage(this, ErrorMessages2.Error_TimeStamp_General, Resources.Error, ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Time-stamps with the TSA of a time-stamp profile picked while signing.
        /// </summary>
        private void ApplyTimestampProfile(SigningProfile profile, bool showResult)
        {
            UpdateCustomTSA(profile, false);
        }

        /// <summary>
        /// Runs the next command of the operations script, once no dialog is waiting.
        /// </summary>
        private Task RunPendingTaskAsync()
        {
            return Task.Run(() =>
            {
                while (IsHandleCreated && (bool)Invoke(new Func<bool>(IsWaiting)))
                    System.Threading.Thread.Sleep(100);
            }).ContinueWith(t => BeginInvoke(new MethodInvoker(HandleSelectedItem)));
        }

        /// <summary>
        /// A network failure of a web-service worker: the user is told, and the worker's result
        /// is the cached file to open when there is one.
        /// </summary>
        private object HandleWebException(WebException exception, object cachedResult, string title, string message, bool showDetails)
        {
            Logger.Log("Web service call failed: " + exception, Logger.Verbosity.INFO);
            if (exception.Status == WebExceptionStatus.ConnectFailure || exception.Status == WebExceptionStatus.NameResolutionFailure || exception.Status == WebExceptionStatus.Timeout)
                Invoke(new MethodInvoker(() => AppSettings.ReportNetworkError(this, title)));
            else if (showDetails)
                Util.InvokeDetailedMessage(this, message, title, exception.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
            else
                Util.InvokeMessageBox(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return cachedResult is bool ? null : cachedResult;
        }

        private sealed class DocumentDataException : Exception
        {
            public DocumentDataException(Exception inner) : base(inner.Message, inner)
            {
            }
        }

        #endregion

        #region Areas in the viewer

        /// <summary>
        /// The selected area in page coordinates; null when requireArea is set and no area is
        /// selected. clipToPage keeps it within the page's media box.
        /// </summary>
        private Rect GetSelectedRect(Page page, bool normalize, bool clipToPage, bool requireArea)
        {
            Rect area = ActiveAreaTool.GetValue();
            if (page == null || area == null || (requireArea && !isAreaPending))
                return null;
            var rect = new Rect(area.x1, area.y1, area.x2, area.y2);
            if (normalize || clipToPage)
                rect.Normalize();
            if (clipToPage)
            {
                Rect box = page.GetBox(Page.Box.e_media);
                box.Normalize();
                rect.Set(Math.Max(rect.x1, box.x1), Math.Max(rect.y1, box.y1), Math.Min(rect.x2, box.x2), Math.Min(rect.y2, box.y2));
                if (rect.x2 <= rect.x1 || rect.y2 <= rect.y1)
                    return null;
            }
            return rect;
        }

        private Rect GetSelectedAreaRect(Page page, bool normalize, bool clipToPage, bool requireArea) => GetSelectedRect(page, normalize, clipToPage, requireArea);

        private Rect ConvertPreviewerControlRectToPDFRect_Redact(Page page, bool normalize, bool clipToPage, bool requireArea) => GetSelectedRect(page, normalize, clipToPage, requireArea);

        /// <summary>
        /// Forgets the selected area; removeFromViewer also takes it off the viewer.
        /// </summary>
        private void ClearAreaSelection(bool removeFromViewer, EventArgs e)
        {
            isAreaPending = false;
            if (removeFromViewer)
                ActiveAreaTool.RemoveArea();
        }

        /// <summary>
        /// The viewer stops drawing areas.
        /// </summary>
        private void CleanupAreaTool()
        {
            ActiveAreaTool.SetAreaMode(DocumentCreator.AreaMode.NotSpecified);
            ActiveAreaTool.UpdateCursor(DocumentCreator.AreaMode.NotSpecified);
        }

        private void EnableAreaTools(bool enabled)
        {
            areaButton.Enabled = redactButton.Enabled = insertTextButton.Enabled = insertImageButton.Enabled = enabled && CurrentDocument != null;
        }

        /// <summary>
        /// Leaves the placing of a signature area without signing.
        /// </summary>
        private void CancelSignatureArea()
        {
            RestoreCreateButton();
            ClearAreaSelection(true, null);
            CurrentAreaMode = DocumentCreator.AreaMode.NotSpecified;
            CleanupAreaTool();
            HideAcceptPanel(true);
        }

        /// <summary>
        /// Lets the user draw the signature area on the open document. False when the document
        /// cannot take one.
        /// </summary>
        private bool CreateSignatureArea(object state)
        {
            if (CurrentDocument == null)
                return false;
            if (Common.DocSecurity != null && !Common.DocSecurity.CanModify())
            {
                new ReadOnlyNoticeDialog(false).ShowDialog(this);
                return false;
            }
            ClearAreaSelection(true, null);
            ActiveAreaTool.SetAreaMode(DocumentCreator.AreaMode.Signature);
            return true;
        }

        /// <summary>
        /// Signs at the rectangles of the visual signature parameter file, without placing an
        /// area.
        /// </summary>
        private void ResetVisualRectangles(VisualSignatureParams visualParams, object state)
        {
            SignWithVisualSignature(null, visualParams);
        }

        private void ShowVisualSignatureTools(bool show)
        {
            if (show)
                ApplyAreaModeLayout(DocumentCreator.AreaMode.Signature);
            else
                HideAcceptPanel(false);
        }

        /// <summary>
        /// Starts placing the signature area for a web request: the user draws it (FormGetArea)
        /// unless the document has empty signature fields to sign.
        /// </summary>
        private void BeginVisualSigning(ExternalVisualSignatureMode mode, bool noEmptyFields)
        {
            visualSignatureMode = mode;
            if (!noEmptyFields)
                return;
            CurrentAreaMode = DocumentCreator.AreaMode.FormGetArea;
            ActiveAreaTool.SetAreaMode(DocumentCreator.AreaMode.FormGetArea);
            ActiveAreaTool.UpdateCursor(DocumentCreator.AreaMode.FormGetArea);
        }

        private ExternalVisualSignatureMode visualSignatureMode = ExternalVisualSignatureMode.COMPLETE;

        /// <summary>
        /// Places an image (chosen by the user) in the selected area.
        /// </summary>
        private void InsertImage(int pageNumber)
        {
            Rect rect = GetSelectedRect(CurrentDocument?.GetPage(pageNumber), true, true, true);
            if (rect == null)
            {
                Util.ShowMessage(this, ErrorMessages2.Error_CreatedArea, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                ResetAreaMode();
                return;
            }
            openFileDialog2.Title = ErrorMessages2.FileDialog_Title_Open_Sign;
            openFileDialog2.Filter = "*.png;*.jpg;*.jpeg;*.bmp;*.gif|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
            openFileDialog2.FileName = string.Empty;
            openFileDialog2.Multiselect = false;
            if (openFileDialog2.ShowDialog(this) != DialogResult.OK)
            {
                ClearAreaSelection(true, null);
                ResetAreaMode();
                return;
            }
            var worker = new BackgroundWorker();
            worker.DoWork += SealRemoteDocument;
            worker.RunWorkerCompleted += OnRemoteSealFinished;
            ShowWait(null, false, null);
            worker.RunWorkerAsync(new SignatureAppearance(pageNumber, rect, openFileDialog2.FileName));
        }

        /// <summary>
        /// Draws the appearance's image into its area on its page.
        /// </summary>
        private void AddSignatureImage(SignatureAppearance appearance)
        {
            Page page = CurrentDocument.GetPage(appearance.Page);
            using (var builder = new ElementBuilder())
            using (var writer = new ElementWriter())
            {
                var image = pdftron.PDF.Image.Create(CurrentDocument.GetSDFDoc(), appearance.ImageFile);
                writer.Begin(page);
                writer.WriteElement(builder.CreateImage(image, appearance.Area.x1, appearance.Area.y1, appearance.Area.Width(), appearance.Area.Height()));
                writer.End();
            }
            CurrentDocument.AddModification(new ImageAnnotationModification());
        }

        /// <summary>
        /// Writes text in the area of page, in the font chosen in the text dialog.
        /// </summary>
        private bool AddTextAnnotation(int pageNumber, Rect rect, string text, System.Drawing.Font font)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            try
            {
                Page page = CurrentDocument.GetPage(pageNumber);
                System.Drawing.Font textFont = font ?? SystemFonts.DefaultFont;
                double size = textFont.SizeInPoints;
                using (var builder = new ElementBuilder())
                using (var writer = new ElementWriter())
                {
                    writer.Begin(page);
                    Element begin = builder.CreateTextBegin(pdftron.PDF.Font.CreateCIDTrueTypeFont(CurrentDocument, textFont), size);
                    // Each new line moves down by the line height.
                    begin.GetGState().SetLeading(textFont.GetHeight(72f));
                    writer.WriteElement(begin);
                    bool first = true;
                    foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
                    {
                        Element run = builder.CreateUnicodeTextRun(line);
                        if (first)
                        {
                            run.SetTextMatrix(1, 0, 0, 1, rect.x1, rect.y2 - size);
                            first = false;
                        }
                        writer.WriteElement(run);
                        writer.WriteElement(builder.CreateTextNewLine());
                    }
                    writer.WriteElement(builder.CreateTextEnd());
                    writer.End();
                }
                CurrentDocument.AddModification(new AddTextModification());
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("Adding text failed: " + ex, Logger.Verbosity.INFO);
                Util.InvokeDetailedMessage(this, ErrorMessages2.Error_AddText, Resources.Error, ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Makes the changes written into the document visible; true when a document was there.
        /// </summary>
        private bool CommitChanges(bool refresh, bool markFresh, object state)
        {
            if (CurrentDocument == null)
                return false;
            if (markFresh)
                IsFresh = true;
            if (refresh)
                RefreshDocument(true, true, null);
            return true;
        }

        /// <summary>
        /// Saves the selected area of page as an image the user names.
        /// </summary>
        private void EvaluateExport_IsAlreadyPrepared(int pageNumber, bool clearSelection)
        {
            Page page = CurrentDocument?.GetPage(pageNumber);
            Rect rect = GetSelectedRect(page, true, true, true);
            if (rect == null)
            {
                Util.ShowMessage(this, ErrorMessages2.Error_CreatedArea, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            saveDialog.Title = ErrorMessages2.FileDialog_Title_SaveAs;
            saveDialog.Filter = "PNG|*.png";
            saveDialog.DefaultExt = "png";
            saveDialog.FileName = Util.ExtractFileName(CurrentDocument.GetPathToDisplay(), false, "") + "_" + pageNumber + ".png";
            if (saveDialog.ShowDialog(this) == DialogResult.OK)
            {
                using (var draw = new PDFDraw(150))
                using (Bitmap pageImage = draw.GetBitmap(page))
                {
                    Rect box = page.GetBox(Page.Box.e_media);
                    double scaleX = pageImage.Width / box.Width(), scaleY = pageImage.Height / box.Height();
                    var area = Rectangle.Round(new RectangleF((float)((rect.x1 - box.x1) * scaleX), (float)((box.y2 - rect.y2) * scaleY), (float)(rect.Width() * scaleX), (float)(rect.Height() * scaleY)));
                    area.Intersect(new Rectangle(0, 0, pageImage.Width, pageImage.Height));
                    using (Bitmap part = pageImage.Clone(area, pageImage.PixelFormat))
                        part.Save(saveDialog.FileName, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            if (clearSelection)
                ClearAreaSelection(true, null);
            HideAcceptPanel(true);
            ResetAreaMode();
        }

        /// <summary>
        /// Copies the text in the selected area to the clipboard.
        /// </summary>
        private void EvaluateTextExtraction_IsAlreadyPrepared()
        {
            Page page = CurrentDocument?.GetPage(areaSearchPage);
            Rect rect = GetSelectedRect(page, true, true, true);
            if (rect == null)
            {
                Util.ShowMessage(this, ErrorMessages2.Error_CreatedArea, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            using (var extractor = new TextExtractor())
            {
                extractor.Begin(page, rect);
                string text = extractor.GetAsText();
                if (!string.IsNullOrEmpty(text))
                    Clipboard.SetText(text);
            }
            ClearAreaSelection(true, null);
            HideAcceptPanel(true);
            ResetAreaMode();
        }

        /// <summary>
        /// Blacks out the selected area in a copy of the document on a worker; the copy's bytes go
        /// to OnRedactionCompleted.
        /// </summary>
        private void EvaluateRedaction_IsAlreadyPrepared()
        {
            Page page = CurrentDocument?.GetPage(areaSearchPage);
            Rect rect = GetSelectedRect(page, true, true, true);
            if (rect == null)
            {
                Util.ShowMessage(this, ErrorMessages2.Error_CreatedArea, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            byte[] data = SaveToBytes();
            if (data == null)
                return;
            int pageNumber = areaSearchPage;
            var area = new Rect(rect.x1, rect.y1, rect.x2, rect.y2);
            pageLoadWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            pageLoadWorker.DoWork += (s, e) =>
            {
                try
                {
                    using (var copy = new PDFDocEx(data, data.Length, null, true))
                    {
                        var redactions = new List<Redactor.Redaction> { new Redactor.Redaction(pageNumber, area, false, string.Empty) };
                        Redactor.Redact(copy, redactions, new Redactor.Appearance(), false, false);
                        copy.AddModification(new RedactionModification());
                        e.Result = copy.Save(pdftron.SDF.SDFDoc.SaveOptions.e_remove_unused);
                    }
                }
                catch (Exception ex)
                {
                    e.Result = ex;
                }
            };
            pageLoadWorker.RunWorkerCompleted += OnRedactionCompleted;
            ShowWait(null, true, CancelRedaction);
            pageLoadWorker.RunWorkerAsync();
        }

        private void EvaluateFormAnonymize_IsAlreadyPrepared() => EvaluateRedaction_IsAlreadyPrepared();

        /// <summary>
        /// Hands the selected area back to the web page that asked for it, and closes.
        /// </summary>
        private void EvaluateFormData_IsAlreadyPrepared()
        {
            Rect rect = GetSelectedRect(CurrentDocument?.GetPage(areaSearchPage), true, true, true);
            if (rect == null || AreaDataForm == null)
            {
                Util.ShowMessage(this, ErrorMessages2.Error_CreatedArea, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            AreaDataForm.Page = areaSearchPage;
            AreaDataForm.X1 = rect.x1;
            AreaDataForm.Y1 = rect.y1;
            AreaDataForm.X2 = rect.x2;
            AreaDataForm.Y2 = rect.y2;
            AreaDataForm.Result = CUSResult.OK;
            DialogResult = DialogResult.Ignore;
            Close();
        }

        #endregion

        #region Signing

        /// <summary>
        /// Result of one signing run, handed from the signing step to the result handling.
        /// </summary>
        private sealed class SignOperation
        {
            public SignerErrorCode ResultCode = SignerErrorCode.GeneralError;
            public string OverrideText;
            public MessageBoxIcon ResultType = MessageBoxIcon.Information;
            public DocumentSigningParams signingParams;
            public SignatureProperties signatureProps;
            public string DocumentResult;
            public int StatusCode;
            public string ErrorDetails;
            public string SignedFilePath;

            public DocumentSigningParams Parameters { get => signingParams; set => signingParams = value; }
            public DocumentSigningParams SigningParams { get => signingParams; set => signingParams = value; }
            public SignatureProperties SignatureProperties { get => signatureProps; set => signatureProps = value; }
            public SignatureProperties Properties { get => signatureProps; set => signatureProps = value; }
            public string ResultDetails { get => ErrorDetails; set => ErrorDetails = value; }
        }

        /// <summary>
        /// Shows the outcome of a PDF signing and opens the signed document. Returns the result
        /// reported to a web request.
        /// </summary>
        private WebAPIDetailedResult ShowSignOperationResult(SignOperation operation)
        {
            Cursor = Cursors.Default;
            ActiveAreaTool.Enabled = true;
            signatureLog?.EndSigning();
            if (operation == null)
            {
                Util.ShowMessage(this, ErrorMessages2.Error_Sign_General, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return WebAPIDetailedResult.FailedToSignDocument;
            }
            if (operation.ResultCode == SignerErrorCode.Cancelled)
                return WebAPIDetailedResult.SigningCanceled;
            if (operation.ResultCode != SignerErrorCode.OK)
            {
                string details = operation.OverrideText ?? operation.ErrorDetails;
                if (string.IsNullOrEmpty(details))
                    Util.ShowMessage(this, ErrorMessages2.Error_Sign_General, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    Util.InvokeDetailedMessage(this, ErrorMessages2.Error_Sign_General, Resources.Error, details, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                return WebAPIDetailedResult.FailedToSignDocument;
            }

            string signedFile = operation.SignedFilePath ?? (RegistrySettings.GetForceSignPDF() ? GetTempFile(false) : null);
            if (!string.IsNullOrEmpty(signedFile) && File.Exists(signedFile))
            {
                var signed = new PDFDocEx(signedFile, CurrentDocument?.Source ?? signedFile, false) { DisplayName = CurrentDocument?.DisplayName };
                if (CurrentDocument != null)
                    signed.CopyAttributes(CurrentDocument);
                signed.AddModification(new SignModification());
                OpenSignedDocument(signed, signed.Source, true, ActiveRibbon.RIBBON_TAB_NOCHANGE, false);
            }
            else if (CurrentDocument != null)
            {
                CurrentDocument.AddModification(new SignModification());
                IsFresh = true;
                RefreshDocument(true, true, null);
            }
            bool withTimestamp = operation.signatureProps != null && operation.signatureProps.AddTimestamp;
            if (GetAttachmentData(false).MessagesAllowed)
                Util.ShowMessage(this, withTimestamp ? ErrorMessages2.Message_Document_SignedWithTS : ErrorMessages2.Message_Document_Signed, ErrorMessages2.Message, MessageBoxButtons.OK, operation.ResultType);
            return WebAPIDetailedResult.OK;
        }

        private void HandleSignResult(SignOperation operation, Action<SignPDFAsyncResult> callback)
        {
            WebAPIDetailedResult result = ShowSignOperationResult(operation);
            callback?.Invoke(new SignPDFAsyncResult(result, false));
        }

        private void HandleSignResult(SignOperation operation, Action<WebAPIDetailedResult> callback)
        {
            callback?.Invoke(ShowSignOperationResult(operation));
        }

        private void ProcessSignOperation(SignOperation operation, Action<WebAPIDetailedResult> callback) => HandleSignResult(operation, callback);

        /// <summary>
        /// Outcome of signing an Office document: the signed file is saved where the user says
        /// and the caller learns the result.
        /// </summary>
        private void FinishSigning(SignOperation operation, Action<WebAPIDetailedResult> resultHandler)
        {
            Cursor = Cursors.Default;
            signatureLog?.EndSigning();
            if (operation.ResultCode != SignerErrorCode.OK || string.IsNullOrEmpty(operation.DocumentResult))
            {
                if (operation.ResultCode == SignerErrorCode.Cancelled)
                {
                    resultHandler?.Invoke(WebAPIDetailedResult.SigningCanceled);
                    return;
                }
                Util.InvokeDetailedMessage(this, ErrorMessages2.Error_Sign_General, Resources.Error, operation.ErrorDetails ?? Signer.GetErrorText(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                resultHandler?.Invoke(WebAPIDetailedResult.FailedToSignDocument);
                return;
            }
            DocumentSigningParams parameters = operation.signingParams;
            string target = parameters?.DefaultSavePath;
            if (string.IsNullOrEmpty(target))
            {
                saveFileDialog.FileName = parameters?.DefaultFileName ?? Util.ExtractFileName(operation.DocumentResult, true, "");
                saveFileDialog.Filter = ErrorMessages2.FileDialog_All + "|*.*";
                if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                {
                    resultHandler?.Invoke(WebAPIDetailedResult.SaveDialogCanceled);
                    return;
                }
                target = saveFileDialog.FileName;
            }
            Util.CopyFile(operation.DocumentResult, target, true);
            Util.ShowMessage(this, (operation.signatureProps?.AddTimestamp ?? false) ? ErrorMessages2.Message_Document_SignedWithTS : ErrorMessages2.Message_Document_Signed, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
            resultHandler?.Invoke(WebAPIDetailedResult.OK);
        }

        /// <summary>
        /// Signs the Office file on the HSM in the background (it may take long); completed gets
        /// the HTTP status of the service as its result.
        /// </summary>
        private void SignFileInBackground(string file, DocumentSigningParams parameters, SignatureProperties properties, string otp, RunWorkerCompletedEventHandler completed)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                Common.Signer.SignOfficeDocument(file, properties.CertStorage.get_Certificates(0), properties, out int status);
                e.Result = status;
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                Cursor = Cursors.Default;
                if (e.Error != null)
                {
                    Logger.Log("HSM signing failed: " + e.Error, Logger.Verbosity.INFO);
                    Util.InvokeDetailedMessage(this, ErrorMessages2.Error_Sign_General, Resources.Error, e.Error.Message, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                    completed(s, new RunWorkerCompletedEventArgs(-1, null, false));
                    return;
                }
                completed(s, e);
            };
            worker.RunWorkerAsync();
        }

        private void successHandler()
        {
            signatureLog?.EndSigning();
            Util.ShowMessage(this, ErrorMessages2.Message_Document_Signed, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void failHandler()
        {
            signatureLog?.EndSigning();
            Util.ShowMessage(this, ErrorMessages2.Error_Sign_General, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Signs the given file (Office or PDF) with the profile or certificate the user chooses.
        /// </summary>
        private void StartSigning(DocumentSigningParams parameters, Action<WebAPIDetailedResult> resultHandler)
        {
            if (AppSettings.IsPdfFile(parameters.InputFile))
            {
                var document = new PDFDocEx(parameters.InputFile, parameters.Source ?? parameters.InputFile, true);
                SignDocument(document, null, parameters, result => resultHandler?.Invoke(result.Result));
            }
            else
                SignDocument(parameters, resultHandler);
        }

        private void LogWebApiDone(WebAPIDetailedResult result) => FolderFilterCache.Instance.LogWebApiDone(result);

        private void LogWebApiCancelled(WebAPIDetailedResult result) => FolderFilterCache.Instance.LogWebApiCancelled(result);

        private void PrepareCmsFromFile(object sender, DoWorkEventArgs e) => FolderFilterCache.Instance.PrepareCmsFromFile(sender, e);

        /// <summary>
        /// The CMS of the file to sign is ready (SignCades): the certificate comes from the
        /// signing profile or the certificate dialog, then the CAdES signature is made in the
        /// background and FinishCadesSigning ends the run.
        /// </summary>
        private async void OnSignWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            HideWait();
            var prepared = e.Result as PrepareCMSOutput;
            if (e.Error != null || prepared?.CMS == null)
            {
                Util.InvokeDetailedMessage(this, ErrorMessages2.Error_PrepareCMS, Resources.Error, e.Error?.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                FinishCadesSigning(null, null);
                return;
            }
            var properties = new SignatureProperties();
            var signing = new CAdESSigning(prepared, null);
            ProfileSelectionResult choice = await SelectSigningProfileAsync(new SigningProfileRestrictions { SBTCertsAllowed = false, TimestampingProfileAllowed = false }, SignatureType.Signature, this);
            if (choice.Result == DialogResult.OK)
            {
                SigningProfile profile = choice.SelectedProfile;
                signing.SetCertificate(profile.Certificate);
                properties.AddTimestamp = profile.AddTimeStamp;
                if (profile.AddTimeStamp && !string.IsNullOrEmpty(profile.TSA?.Url) && SigningProfilesManager.CustomTSAAllowed)
                {
                    properties.TSAURL = profile.TSA.Url;
                    properties.TSAUsername = profile.TSA.User;
                    properties.TSAPassword = profile.TSA.Password;
                }
            }
            else
            {
                var dialog = new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.ChooseCertWithTimeStamp);
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    FinishCadesSigning(null, null);
                    return;
                }
                signing.SetCertificate(dialog.selectedCert);
                properties.AddTimestamp = dialog.UseTimeStamp;
            }
            ShowWait(null, false, null);
            signatureLog.StartSigning();
            Signer.SignCAdESAsync(signing, properties, FinishCadesSigning);
        }

        /// <summary>
        /// Outcome of a CAdES signing: local runs are finished by FinishCadesSigning; a web
        /// request records it and finishes its task.
        /// </summary>
        private void OnCAdESSigned(CAdESSigning signing, SignatureProperties properties)
        {
            if (!(signing?.InputObject is WebAPISignData signData))
            {
                FinishCadesSigning(signing, properties);
                return;
            }
            HideWaitIndicator();
            signData.SigLogInfo?.EndSigning();
            if (signing.OutputException == null && !string.IsNullOrEmpty(signing.OutputFile))
            {
                signData.SignedOutputFile = signing.OutputFile;
                if (signData.SigLogInfo != null)
                {
                    signData.SigLogInfo.UsedTS = properties != null && properties.AddTimestamp;
                    signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.OK;
                }
            }
            else if (signData.SigLogInfo != null && signData.SigLogInfo.DetailedResult == WebAPIDetailedResult.OK)
            {
                signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;
                if (signData.ErrorsAllowed && signing.OutputException != null)
                    Util.InvokeDetailedMessage(this, ErrorMessages2.Error_PrepareCMS, Resources.Error, signing.OutputException.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
            }
            FinishSignTask(signData);
        }

        /// <summary>
        /// The result of the native signing library, for visible signatures and empty fields.
        /// </summary>
        private void OnSignFinished(SignResultData result)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<SignResultData>(OnSignFinished), result);
                return;
            }
            HideWait();
            Cursor = Cursors.Default;
            ActiveAreaTool.Enabled = true;
            signatureLog?.EndSigning();
            ShowSignResult(result);
        }

        /// <summary>
        /// 0 means signed: the signed file is opened. A recoverable error lets the user try again;
        /// other codes are shown as errors.
        /// </summary>
        private void ShowSignResult(SignResultData result)
        {
            ClearAreaSelection(true, null);
            CurrentAreaMode = DocumentCreator.AreaMode.NotSpecified;
            HideAcceptPanel(true);
            var operation = new SignOperation
            {
                ResultCode = result != null && result.ResultCode == 0 ? SignerErrorCode.OK : (result != null && result.ResultCode == 15 ? SignerErrorCode.Cancelled : SignerErrorCode.GeneralError),
                OverrideText = result?.SigningException?.ToString() ?? (result != null && result.ResultCode != 0 ? Signer.GetErrorText() : null),
                SignedFilePath = result?.OutputFile,
                signingParams = result?.InParams,
                signatureProps = activeSignature,
            };
            if (result != null && result.RecoverableError)
            {
                footerSettings.Enabled = true;
                return;
            }
            WebAPIDetailedResult outcome = ShowSignOperationResult(operation);
            activeSignature = null;
            SignCompleted?.Invoke(outcome == WebAPIDetailedResult.OK, CurrentDocument?.Path, result?.SigningCertificate, null);
            WebAPIData data = GetWebAPIData(false);
            if (data != null)
            {
                if (data.SigLogInfo != null)
                    data.SigLogInfo.DetailedResult = outcome;
                if (outcome == WebAPIDetailedResult.OK && CurrentDocument != null)
                    data.SignedOutputFile = CurrentDocument.Path;
                if (data is WebAPISignData signData)
                    FinishSignTask(signData);
                else if (data.IsPartOfBatch)
                    data.FinishAsync(this, null, ReleaseBatchTask);
                else
                {
                    DialogResult = DialogResult.Ignore;
                    Close();
                }
            }
        }

        private void SetSignResultData(SignResultData result) => ShowSignResult(result);

        /// <summary>
        /// Drops what the previous signing run left, before a new run reports its result.
        /// </summary>
        private void ClearSignerResult()
        {
            activeSignature = null;
            signatureLog?.Reset();
        }

        /// <summary>
        /// The native signing runs in a separate process when the request requires it or the
        /// isolation setting is on (forceIsolation asks for it too), never when the request
        /// forbids it.
        /// </summary>
        private bool GetSignOptions(bool forceIsolation)
        {
            SignPDFIsolationMode? mode = GetWebApiSigningData(false)?.SignPDFIsolation;
            if (mode == SignPDFIsolationMode.Required)
                return true;
            if (mode == SignPDFIsolationMode.Forbidden)
                return false;
            return forceIsolation || RegistrySettings.SignPDFIsolationSettings.Enabled;
        }

        /// <summary>
        /// A certificate on a token or card may ask for its PIN while signing, so the user is told
        /// to watch for dialogs.
        /// </summary>
        private string GetSigningWaitText(TElX509Certificate certificate)
        {
            return string.IsNullOrEmpty(certificate?.GetCryptoProviderName()) ? null : ErrorMessages2.Message_Wait_Sign_PayAttentionToDialogs;
        }

        /// <summary>
        /// Signs file on the HSM service: asks for the one-time password and runs the signing in
        /// the background; completed gets the SignOperation.
        /// </summary>
        private void SignWithNativeHsm(string file, DocumentSigningParams parameters, SignatureProperties properties, List<ParamEx> parametersEx, RunWorkerCompletedEventHandler completed)
        {
            if (Common.HSMService == null)
                Common.HSMService = new HSMWebServiceEx(Common.UserData);
            var pinDialog = new SealDlg(default(SealDlg.Options), Resources.Seal_Title_HSM);
            if (pinDialog.ShowDialog(this) != DialogResult.OK)
            {
                Cursor = Cursors.Default;
                ActiveAreaTool.Enabled = true;
                completed?.Invoke(this, new RunWorkerCompletedEventArgs(new SignOperation { ResultCode = SignerErrorCode.Cancelled, signingParams = parameters, signatureProps = properties }, null, false));
                return;
            }
            var closure = new SigningWorkerClosure { Form = this, Completed = completed };
            emailWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            emailWorker.DoWork += closure.DoSigningWork;
            emailWorker.RunWorkerCompleted += closure.OnSigningWorkCompleted;
            ShowWait(ErrorMessages2.Message_Wait_Sign_PayAttentionToDialogs, true, closure.CancelHsmSigning);
            emailWorker.RunWorkerAsync(new object[] { file, parameters, properties, pinDialog.PIN, parametersEx });
        }

        private void signPDF_DLL(string file, DocumentSigningParams parameters, SignatureProperties properties, List<ParamEx> parametersEx, RunWorkerCompletedEventHandler completed) => SignWithNativeHsm(file, parameters, properties, parametersEx, completed);

        /// <summary>
        /// A signing profile with a Bluetooth (SBT) certificate cannot sign while Bluetooth
        /// signing is off; the user is told and signing stops.
        /// </summary>
        private bool ShouldCancelBySBTInteraction()
        {
            SigningProfile profile = SigningProfilesManager.GetDefaultSigningProfile(false);
            if (profile == null || !profile.UsesCertFromSBT() || RegistrySettings.BluetoothTokenEnabled)
                return false;
            Util.ShowMessage(this, ErrorMessages2.Warning_BluetoothSigningNotAvailable, ErrorMessages2.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }

        /// <summary>
        /// ASiC container of the open document or chosen files (ribbon).
        /// </summary>
        private void SignAsicAsync(WebAPISignData.ASiCSignatureType type) => SignFile_ASiC(type);

        /// <summary>
        /// A sign task of a web request: its document is fetched and prepared on a worker;
        /// ResultHandlerScope signs it.
        /// </summary>
        private void StartAsicSigning(WebAPISignData signData)
        {
            var scope = new ResultHandlerScope { form = this, signData = signData };
            var worker = new BackgroundWorker();
            worker.DoWork += FolderFilterCache.CachedWebApiSign ?? (FolderFilterCache.CachedWebApiSign = FolderFilterCache.Instance.WebApiSign);
            worker.RunWorkerCompleted += scope.OnSigningCompleted;
            ShowWait(ErrorMessages2.WebAPI_Downloading_Document, false, null);
            worker.RunWorkerAsync(signData);
        }

        /// <summary>
        /// A visual-signature task of a web request: the document is fetched on a worker and
        /// WebApiSignState lets the user place the signature.
        /// </summary>
        private void StartVisualSigning(WebAPIVisualData visualData, ExternalVisualSignatureMode mode)
        {
            var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            var state = new WebApiSignState { Owner = this, mode = mode, Worker = worker, VisualData = visualData };
            worker.DoWork += state.PrepareWorkerData;
            worker.RunWorkerCompleted += state.HandleWorkerCompleted;
            ShowWait(ErrorMessages2.WebAPI_Downloading_Document, true, state.RequestCancel);
            worker.RunWorkerAsync(visualData);
        }

        /// <summary>
        /// Signs the web request's document that needs no confirmation.
        /// </summary>
        private void SignWithoutConfirmation(object state)
        {
            var closure = new WebApiSignClosure { SignData = GetWebAPIData(false) as WebAPISignData, OwnerForm = this };
            var parameters = new DocumentSigningParams(CurrentDocument.Path, closure.SignData?.Input);
            SignDocument(CurrentDocument, GetRequestedCertificates(), parameters, closure.HandleSignResult);
        }

        /// <summary>
        /// Signs the web request's document visibly where the request places the signature (or in
        /// its empty signature field), without asking.
        /// </summary>
        private void SignWithoutDialog(object state)
        {
            var visualData = GetWebAPIData(false) as WebAPIVisualData;
            VisualSignatureParams visualParams;
            if (visualData != null && visualData.SignEmptyField && !Util.IsNullOrEmpty(visualData.EmptyFields))
                visualParams = new VisualSignatureParams(visualData.EmptyFields[0]);
            else
            {
                WebAPIVisualParams requestParams = GetVisualParams(visualData) ?? new WebAPIVisualParams();
                visualParams = new VisualSignatureParams(requestParams, CurrentDocument.GetPage(Math.Max(1, requestParams.Page)));
            }
            SignWithVisualSignature(new DocumentSigningParams(CurrentDocument.Path, visualData?.Input), visualParams);
        }

        /// <summary>
        /// CAdES signature of a web request's document.
        /// </summary>
        private void ProcessCosign(WebAPISignData signData)
        {
            var workflow = new SigningWorkflow { owner = this, signData = signData };
            var worker = new BackgroundWorker();
            worker.DoWork += FolderFilterCache.CachedPrepareCms ?? (FolderFilterCache.CachedPrepareCms = FolderFilterCache.Instance.PrepareCms);
            worker.RunWorkerCompleted += workflow.OnPrepareCMSCompleted;
            ShowWaitIndicator(null, false, null);
            worker.RunWorkerAsync(new PrepareCMSInput(signData));
        }

        /// <summary>
        /// XAdES signature of a web request's document (SignXades).
        /// </summary>
        private void ProcessAuthentication(WebAPISignData signData) => SignXades(signData);

        /// <summary>
        /// ASiC container of a web request's document. Every early exit records a DetailedResult
        /// and goes through HandleAsicSignResult. Joined from DocumentSigning
        /// (SigningForm.SignASiCDocument).
        /// </summary>
        private async void ProcessApprobation(WebAPISignData signData)
        {
            SignatureProperties signatureProperties = new SignatureProperties { AddTimestamp = false };
            List<ASiCSigning.ASiCInputFile> inputFiles = new List<ASiCSigning.ASiCInputFile>();
            inputFiles.Add(new ASiCSigning.ASiCInputFile(signData.PreparedLocalDocument.Path));
            WebAPISignData.ASiCSignatureType asicType = signData.ASiCType;
            ASiCSigning signing = new ASiCSigning(inputFiles, null, null, asicType);

            signing.SetObject(signData);
            if (signData.ASiCType == WebAPISignData.ASiCSignatureType.TimeStamp)
            {
                signatureProperties.AddTimestamp = true;
            }
            else
            {
                TElX509Certificate fileCert = null;

                if (!string.IsNullOrEmpty(GetRequestedCertificateId()))
                {
                    TElMemoryCertStorage certStorage = GetRequestedCertificates();
                    if (certStorage != null && certStorage.Count > 0)
                    {
                        fileCert = certStorage.get_Certificates(0);
                    }

                    if (fileCert == null)
                    {
                        if (signData == null || signData.ErrorsAllowed)
                        {
                            Util.ShowMessage(this, ErrorMessages2.Error_WebAPI_CertificateNotFound, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                        }
                        signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.CertificateNotFound;
                        HandleAsicSignResult(signing, signatureProperties);
                        return;
                    }
                }

                if (fileCert != null)
                {
                    signing.SetCertificate(fileCert);
                    signatureProperties.AddTimestamp = signData.TimeStampRequired || signData.TimeStampAllowed;
                }
                else
                {
                    ProfileSelectionResult selection = await SelectSigningProfileAsync(new SigningProfileRestrictions
                    {
                        SBTCertsAllowed = false,
                        WAPICertFilter = signData.CertificateFilter
                    }, SignatureType.Signature, this);
                    if (selection.Result == DialogResult.OK)
                    {
                        SigningProfile selProfile = selection.SelectedProfile;

                        signing.SetCertificate(selProfile.Certificate);

                        signatureProperties.AddTimestamp =
                            signData.TimeStampRequired ||
                            (signData.TimeStampAllowed && selProfile.AddTimeStamp);
                    }
                    else
                    {
                        CertDlg hSMCertDlg = new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.ChooseCertWithTimeStamp,
                            signData?.CertificateFilter);

                        if (signData != null)
                        {
                            hSMCertDlg.Options.SetTimeStampCheckBox(GetTimeStampCheckBoxState());
                        }
                        hSMCertDlg.Options.AllowNativeHSMCertificatesListing = true;
                        if (hSMCertDlg.ShowDialog(this) != DialogResult.OK)
                        {
                            signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.CertDialogCanceled;
                            HandleAsicSignResult(signing, signatureProperties);
                            return;
                        }

                        if (hSMCertDlg.selectedCert.IsFromNativeHSM())
                        {
                            SealDlg sealDlg = new SealDlg(default(SealDlg.Options), Resources.Seal_Title_HSM);
                            if (sealDlg.ShowDialog(this) != DialogResult.OK)
                            {
                                signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.SigningCanceled;
                                HandleAsicSignResult(signing, signatureProperties);
                                return;
                            }

                            signing.SetHSMPIN(sealDlg.PIN);
                        }

                        signing.SetCertificate(hSMCertDlg.selectedCert);
                        signatureProperties.AddTimestamp = hSMCertDlg.UseTimeStamp;
                    }
                }
            }

            ShowWaitIndicator(null, false, null);
            signData.SigLogInfo.StartSigning();
            Signer.SignASiC_Async(signing, signatureProperties, HandleAsicSignResult);
        }

        /// <summary>
        /// CAdES signing of the open document or a chosen file (ribbon). Joined from
        /// DocumentSigning (SigningForm.OnCadesMenuClick).
        /// </summary>
        private void OnCadesMenuClick(object sender, EventArgs e)
        {
            SignCades(WebAPISignData.e_CAdESType.Enveloping);
        }

        /// <summary>
        /// Downloads the tasks of a web batch; the batch is handed to ProcessNextTask when done.
        /// </summary>
        private sealed class BatchWorkerState
        {
            internal void DownloadBatch(object sender, DoWorkEventArgs e)
            {
                var batch = (WebAPIBatchData)e.Argument;
                var worker = (BackgroundWorker)sender;
                int downloaded = 0;
                if (worker.WorkerReportsProgress)
                    batch.OnTaskDownloaded += (s, task) => worker.ReportProgress(Math.Min(100, ++downloaded * 100 / Math.Max(1, batch.TotalTaskCount)));
                // A batch's own Download does nothing: its task list is read by DownloadInput.
                batch.DownloadInput();
                e.Result = batch;
            }
        }

        #endregion

        #region Signing profiles

        /// <summary>
        /// Lets the user confirm or change the signing profile: only confirmed when it is the sole
        /// profile, checked without asking when profiles sign immediately. Joined from
        /// DocumentSigning (SigningForm.ShowSigningProfileDialogAsync).
        /// </summary>
        private static async Task<ProfileSelectionResult> SelectSigningProfile_Old(IWin32Window owner, string title, SigningProfile profile, SigningProfileRestrictions restrictions, SignatureType signatureType, SigningProfileDialog.DialogType dialogType)
        {
            Logger.Log(string.Format("Initial signing profile: {0}, dialogType: {1}", Util.StringValueOrNullStr(profile?.Alias), dialogType), Logger.Verbosity.INFO);
            Logger.Indent(1);

            SigningProfile selectedProfile = profile;
            DialogResult dialogResult = DialogResult.Cancel;
            try
            {
                SigningProfileRestrictions effectiveRestrictions = restrictions ?? new SigningProfileRestrictions();
                if (RegistrySettings.ImmediateProfileSigning)
                {
                    Logger.Log("Using immediateProfileSigning option", Logger.Verbosity.INFO);
                    dialogResult = await effectiveRestrictions.CheckSigningProfile(profile, signatureType, owner, false, null);
                    return new ProfileSelectionResult(dialogResult, selectedProfile);
                }

                if (SigningProfilesManager.GetProfilesCount() == 1)
                {
                    dialogResult = Util.ShowMessage(owner, string.Format(ErrorMessages2.Message_Sign_UsingProfile, profile.Alias), Util.CreateMsgBoxTitle(title ?? ErrorMessages2.Message), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, false);
                    if (dialogResult == DialogResult.OK)
                    {
                        dialogResult = await effectiveRestrictions.CheckSigningProfile(profile, signatureType, owner, false, null);
                    }
                    return new ProfileSelectionResult(dialogResult, selectedProfile);
                }

                int initialIndex = SigningProfilesManager.GetProfileIndex(profile);
                dialogResult = DialogResult.Cancel;
                SigningProfileDialog dialog = new SigningProfileDialog(owner, title, profile, effectiveRestrictions, signatureType, dialogType);
                do
                {
                    dialogResult = dialog.ShowDialog(owner);
                    if (dialogResult == DialogResult.OK)
                    {
                        Logger.Log("Selected signing profile: " + dialog.SelectedText + ", from inner dialogBox", Logger.Verbosity.INFO);
                        if (dialog.SelectedIndex != initialIndex)
                        {
                            selectedProfile = SigningProfilesManager.FindProfileWithAliasForCurrentUser(dialog.SelectedText);
                            if (selectedProfile == null)
                            {
                                Util.ShowMessage(owner, string.Format(ErrorMessages2.Error_SelectedSigningProfileNotFound_Detail, dialog.SelectedText), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                            }
                        }
                    }
                }
                while (dialogResult == DialogResult.OK && selectedProfile == null);

                return new ProfileSelectionResult(dialogResult, selectedProfile);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(string.Format("Result: {0}, signing profile: {1}", dialogResult, Util.StringValueOrNullStr(selectedProfile?.Alias)), Logger.Verbosity.INFO);
            }
        }

        private Task<ProfileSelectionResult> ConfirmSigningProfileAsync(IWin32Window owner, string title, SigningProfile profile, SigningProfileRestrictions restrictions, SignatureType signatureType, SigningProfileDialog.DialogType dialogType) => SelectSigningProfile_Old(owner, title, profile, restrictions, signatureType, dialogType);

        private Task<ProfileSelectionResult> GetCertDlgResult(IWin32Window owner, string title, SigningProfile profile, SigningProfileRestrictions restrictions, SignatureType signatureType, SigningProfileDialog.DialogType dialogType) => SelectSigningProfile_Old(owner, title, profile, restrictions, signatureType, dialogType);

        private Task<ProfileSelectionResult> ShowSigningProfileAsync(IWin32Window owner, string title, SigningProfile profile, SigningProfileRestrictions restrictions, SignatureType signatureType, SigningProfileDialog.DialogType dialogType) => SelectSigningProfile_Old(owner, title, profile, restrictions, signatureType, dialogType);

        private Task<ProfileSelectionResult> ShowSigningProfileSelectionDlgIfNeeded(IWin32Window owner, string title, SigningProfile profile, SigningProfileRestrictions restrictions, SignatureType signatureType, SigningProfileDialog.DialogType dialogType) => SelectSigningProfile_Old(owner, title, profile, restrictions, signatureType, dialogType);

        /// <summary>
        /// The default signing profile, confirmed or changed by the user; Cancel without a default
        /// profile. Joined from DocumentSigning (SigningForm.ShowDefaultSigningProfileDialogAsync).
        /// </summary>
        internal static Task<ProfileSelectionResult> SelectSigningProfileAsync(SigningProfileRestrictions restrictions, SignatureType signatureType, IWin32Window owner) => SelectSigningProfile(owner, null, null, restrictions, signatureType, SigningProfileDialog.DialogType.Signature);

        private Task<ProfileSelectionResult> PromptOrUseDefaultProfileAsync(SigningProfileRestrictions restrictions, SignatureType signatureType, IWin32Window owner) => SelectSigningProfileAsync(restrictions, signatureType, owner);

        #endregion

        #region Verification

        /// <summary>
        /// Verifies the signatures of inputDocument (read in the background) and shows them.
        /// </summary>
        private void ContinueVerification(VerificationParams verificationParams)
        {
            inputDocument = verificationParams ?? inputDocument;
            StartVerification(null);
        }

        /// <summary>
        /// Reads the signatures of inputDocument on a worker; onFinished runs after they are
        /// shown.
        /// </summary>
        private void StartVerification(Action onFinished)
        {
            if (inputDocument == null)
            {
                onFinished?.Invoke();
                return;
            }
            loadWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            loadWorker.DoWork += ReadSignaturesWork;
            loadWorker.RunWorkerCompleted += new WorkerCompletedClosure { Owner = this, Continuation = onFinished }.OnWorkerCompleted;
            ShowWait(ErrorMessages2.Message_Wait_VerifyingSignatures, true, CancelVerification);
            loadWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Hands inputDocument to the verification its callback chose.
        /// </summary>
        private void InitiateVerifyButtonClick(object state)
        {
            if (inputDocument == null)
                return;
            if (inputDocument.Callback != null)
                inputDocument.Callback(inputDocument);
            else
                ContinueVerification(inputDocument);
        }

        /// <summary>
        /// Loads the bytes the verification reads, so the file is not held open.
        /// </summary>
        private void PrepareVerification(VerificationParams verificationParams)
        {
            verificationParams?.LoadStreamBytes(true);
        }

        /// <summary>
        /// Leaves the verification of a request: its document stream is released.
        /// </summary>
        private void DisableLtdMode()
        {
            inputDocument?.Input_DocumentStream?.Dispose();
            inputDocument = null;
            UpdateRibbonState();
        }

        /// <summary>
        /// The next file dialog of the verification starts in the folder just used.
        /// </summary>
        private void ConvertToRelative()
        {
            string folder = Path.GetDirectoryName(openFileDialog2.FileName);
            if (!string.IsNullOrEmpty(folder))
                openFileDialog2.InitialDirectory = folder;
        }

        private DialogResult ShowDetailedMessage(string text, string title, string details, DetailedMessageDlg.DMButtons buttons = DetailedMessageDlg.DMButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Error)
        {
            return new DetailedMessageDlg(text, title, details, buttons, icon).ShowDialog(this);
        }

        /// <summary>
        /// Shows the verification dialog with its overall result.
        /// </summary>
        private void ShowValidationResult(SignatureDialog dialog, object state)
        {
            if (dialog == null)
                return;
            if (dialog.Visible)
                dialog.Activate();
            else
                dialog.ShowDialog(this);
        }

        /// <summary>
        /// The document was found valid: the dialog closes and the document is shown again.
        /// </summary>
        private void ProcessUnextractableResult(SignatureDialog dialog, object state)
        {
            dialog?.Close();
            RefreshDocument(true, true, null);
        }

        /// <summary>
        /// Reads the signatures of inputDocument again; true when they could be read.
        /// </summary>
        private async Task<bool> LoadSignaturesAsync(bool reload)
        {
            VerificationParams document = inputDocument;
            if (document == null)
                return false;
            try
            {
                await Task.Run(() => document.LoadStreamBytes(reload));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("Reading the signatures failed: " + ex.Message, Logger.Verbosity.INFO);
                return false;
            }
        }

        private void OnSignatureConfirmed(SignatureDialog dialog) => PendingProcessCompleted(dialog);

        /// <summary>
        /// Explains that verifying offline checks less than verifying on the server.
        /// </summary>
        private void OnSignatureDisclaimer(SignatureDialog dialog)
        {
            Util.ShowMessage(dialog, ErrorMessages2.SignaturesDlg_Disclaimer_Offline, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Names the selected signature's signer on the status bar.
        /// </summary>
        private void OnSignatureSelected(DocumentSignature signature)
        {
            secondaryStatusLabel.Text = signature == null ? string.Empty : signature.SignerCN + (string.IsNullOrEmpty(signature.Reason) ? string.Empty : " - " + signature.Reason);
        }

        #endregion

        #region Login

        /// <summary>
        /// Checks the user's credentials against the account service in the background.
        /// </summary>
        private void VerifyUserLogin(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName))
                return;
            var worker = new BackgroundWorker();
            worker.DoWork += VerifyLoginAsync;
            worker.RunWorkerCompleted += OnLoginVerified;
            worker.RunWorkerAsync(new LoginCredentials(userName, password));
        }

        private void RefreshLogin() => VerifyUserLogin(Common.UserData?.UserName, Common.UserData?.Password);

        /// <summary>
        /// Forgets the logged-in user.
        /// </summary>
        private void LogOut()
        {
            Common.UserData?.Forget(false);
            UpdateStatusBar();
        }

        /// <summary>
        /// The user's account state changed (may run on a worker thread).
        /// </summary>
        private void UpdateLoginState()
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(UpdateStatusBar));
            else
                UpdateStatusBar();
        }

        /// <summary>
        /// Shows the login agent's answer; true when the login succeeded.
        /// </summary>
        private bool HandleLoginVerification(QuameLor.Core.Login.Agent.LoginVerificationResponse response)
        {
            if (response == null)
                return false;
            ShowLoginResponse(response);
            return response.Status.Result == LoginResult.SUCCESS;
        }

        /// <summary>
        /// After a login on a new device the user may mark the device as known; true when they do.
        /// </summary>
        private bool Question_LoginSuccess(out DialogResult pressedButton)
        {
            DialogResult answer = new DetailedMessageDlg(Util.RetrieveString("Question_LoginSuccess"), Util.RetrieveString("Success"), null, DetailedMessageDlg.DMButtons.YesNo, MessageBoxIcon.Question).ShowDialog(this);
            pressedButton = DialogResult.OK;
            return answer == DialogResult.Yes;
        }

        /// <summary>
        /// After an automatic logon the window shows the user and the features of the account.
        /// </summary>
        private void ConfigureUIAfterLoginAndLicChecking(object sender, EventArgs e)
        {
            formsTab.Visible = AppSettings.IsEidasManagerEnabled();
            UpdateStatusBar();
            UpdateRibbonState();
        }

        /// <summary>
        /// Names the certificate of the user's certificate store on the status bar.
        /// </summary>
        private void ShowCertificateInfo(string pfxPath)
        {
            if (string.IsNullOrEmpty(pfxPath) || !File.Exists(pfxPath))
                return;
            try
            {
                var certificates = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
                certificates.Import(pfxPath);
                if (certificates.Count > 0)
                    secondaryStatusLabel.Text = certificates[0].GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false);
            }
            catch (Exception ex)
            {
                Logger.Log("Cannot read the certificate store: " + ex.Message, Logger.Verbosity.INFO);
            }
        }

        private enum LoginAction
        {
            NONE,
            LOGIN_SUCCESS_KNOWN,
            LOGIN_SUCCESS_NEW_DEVICE,
            LOGIN_SUCCESS_NEW,
            MARK_KNOWN,
        }

        #endregion

        #region Other

        /// <summary>
        /// Opens the data boxes window (received, sent and archived ISDS messages), or brings the
        /// one already open to the front.
        /// </summary>
        private void OnDataBoxClick(object sender, EventArgs e)
        {
            if (viewState == null || viewState.IsDisposed)
                viewState = new MessageListForm();
            viewState.Show(this);
            viewState.Activate();
        }

        /// <summary>
        /// Splits the document after the current page into the two files the user names; the
        /// split runs on a worker (SplitWorkerClosure).
        /// </summary>
        private void OnSplitClick(object sender, EventArgs e)
        {
            if (CurrentDocument == null || currentPageIndex < 1 || currentPageIndex >= pageCountCache)
                return;
            SplitOperations.SplitRequest request = SplitOperations.AskForSplit(this, CurrentDocument.Source, currentPageIndex, pageCountCache, IsDocumentSigned());
            if (request == null)
                return;
            var closure = new SplitWorkerClosure { OwnerForm = this, ShouldRemoveSignatures = request.RemoveFirstPartSignatures };
            var worker = new BackgroundWorker();
            worker.DoWork += closure.SplitDocument;
            worker.RunWorkerCompleted += closure.SplitCompleted;
            ShowWait(null, false, null);
            worker.RunWorkerAsync(request);
        }

        /// <summary>
        /// The message shown after a seal: the signing library's error, or that the document was
        /// signed.
        /// </summary>
        private string GetResultMessage()
        {
            return Signer.GetError() != 0 ? Signer.GetErrorText() : ErrorMessages2.Message_Document_Signed;
        }

        /// <summary>
        /// Uploads the signed file to SharePoint (runs on a worker).
        /// </summary>
        private void UploadDocument(SharePointUpload.UploadOptions options)
        {
            new SharePointUpload(options).Upload();
        }

        /// <summary>
        /// Matches a target path against the protected folders.
        /// </summary>
        private sealed class PrefixMatcher
        {
            public string Prefix;

            internal bool MatchesPrefix(string folder)
            {
                return !string.IsNullOrEmpty(folder) && Prefix != null && Prefix.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// A local ZFO whose signature was checked: its file, signed content and verification.
        /// </summary>
        private sealed class LocalZfoResult
        {
            public string FilePath { get; }
            public Stream ZfoStream { get; }
            public ZFOSignatureVerificationResult VerificationResult { get; }
            public SignatureVerificationContext ZfoSignatureData { get; }

            public LocalZfoResult(string filePath, Stream zfoStream, ZFOSignatureVerificationResult verificationResult, SignatureVerificationContext zfoSignatureData)
            {
                FilePath = filePath;
                ZfoStream = zfoStream;
                VerificationResult = verificationResult;
                ZfoSignatureData = zfoSignatureData;
            }
        }

        /// <summary>
        /// Carries a PDF signing's parameters and result callback to its completion handlers.
        /// </summary>
        private sealed class SignCallbackContext
        {
            public DocumentSigningParams SigningParams;
            public SigningForm Form;
            public Action<SignPDFAsyncResult> Callback;

            internal void OnSignCompleted(bool result, string signedFile, TElX509Certificate signingCertificate, object otherData)
            {
                Form.SignCompleted -= OnSignCompleted;
                Callback?.Invoke(new SignPDFAsyncResult(result ? WebAPIDetailedResult.OK : WebAPIDetailedResult.FailedToSignDocument, false));
            }

            internal void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                Form.HandleSignResult(e.Result as SignOperation, Callback);
            }
        }

        private sealed partial class SigningWorkflow
        {
            public SigningForm owner;

            public WebAPISignData signData;
        }

        #endregion

        #region Batch processing

        /// <summary>
        /// Empties the viewer before the next document of a batch; clearArea also forgets the
        /// selected area.
        /// </summary>
        private void ResetViewer(bool clearArea)
        {
            if (clearArea)
                ClearAreaSelection(true, null);
            CurrentAreaMode = DocumentCreator.AreaMode.NotSpecified;
            if (CurrentDocument != null)
            {
                ActiveAreaTool.CloseDoc();
                CurrentDocument.Close();
                CurrentDocument = null;
            }
            Common.DocSecurity = null;
            pageCountCache = currentPageIndex = 0;
            UpdateTitle();
            UpdatePageStatus();
        }

        /// <summary>
        /// Hides the signing panel of the previous document and enables its buttons again.
        /// </summary>
        private void ResetSignaturePanel(bool hide)
        {
            if (hide)
                sidebarPanel.Visible = false;
            refreshThumbnailsButton.Visible = false;
            ResetPanelAcceptButtons(true);
        }

        /// <summary>
        /// Clears the notices of the previous run from the status bar; clearHistory also forgets
        /// them.
        /// </summary>
        private void ResetChecklistIndicators(bool clearHistory)
        {
            alertIndicatorLabel.Visible = false;
            secondaryStatusLabel.Text = string.Empty;
            if (clearHistory)
                statusMessageHistory.Clear();
        }

        #endregion
    }
}
