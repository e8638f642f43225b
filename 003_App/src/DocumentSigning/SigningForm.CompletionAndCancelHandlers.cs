/*
 * Handles the form's asynchronous events: background workers finishing, timer ticks, user
 * cancellation and upload or update results. Completion handlers either show messages, update the
 * profile label or close the form with a result. Most cancel methods follow one pattern. They
 * request cancellation on a worker, abort the signer thread held by PathValidator and restore the
 * GUI through WaitCompleted, and every one of them returns true. When WebApiData is batch data,
 * the batch helpers release its current task, and they always go on to ContinueBatch. The signing
 * shortcuts build DocumentSigningParams from the open-file dialog's file name and pass
 * SignDocument a callback that differs per shortcut.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QuameLor.Core;
using Core = QuameLor.Core;

namespace DocumentSigning
{
    public partial class SigningForm : Core.FormWithWait
    {
        private void ReloadSignatures()
        {
            LoadSignatureList();
        }

        /// <summary>
        /// Event handler for completion of PS expiration background worker.
        /// </summary>
        private void OnRenewalCheckCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor = Cursors.Default;

            // A worker error or a null result skips the warning completely but still reaches the
            // log unindent and the closing log entry at the end.
            if (e.Error == null && e.Result != null)
            {
                try
                {
                    List<Core.PS.PSRenewalData> list = e.Result as List<Core.PS.PSRenewalData>;
                    // With no entries there is nothing to warn about, and the handler returns at
                    // once.
                    if (list.Count == 0) return;
                    Core.PS.PSRenewalData data = null;

                    string warning = "";
                    // A single entry gets one of three templates, chosen by comparing its issuing
                    // CA with two looked-up strings; any other issuer falls through to the generic
                    // template. Each template receives the subject CN, the hex serial and the
                    // expiry date string.
                    if ( list.Count == 1)
                    {
                        data = list[0];

                        if (MessageStrings.GetString(159908).Equals(data.IssuingCA))
                        {
                            warning = string.Format( UiMessages.Warning_ExpiringPS_One_Qualified_CertManagement, 
                                data.SubjectCN, data.SerialNoHex, data.ExpDateStr);
                        }
                        else if (MessageStrings.GetString(159915).Equals(data.IssuingCA))
                        {
                            warning = string.Format(UiMessages.Warning_ExpiringPS_One_Public_CertManagement,
                                data.SubjectCN, data.SerialNoHex, data.ExpDateStr);
                        }
                        else
                        {
                            warning = string.Format(UiMessages.Warning_ExpiringPS_One_CertManagement, 
                                data.SubjectCN, data.SerialNoHex, data.ExpDateStr);
                        }
                    }
                    else
                    {
                        string psWarning = "";
                        // Several entries are each turned into a line picked by ExpDays: 0 uses
                        // the 0Days template and 1 uses 1Day. 2 to 4 use MoreDays1, and anything
                        // else, including negatives, uses MoreDays2. For example, ExpDays 3 picks
                        // MoreDays1 and 7 picks MoreDays2, and both of those templates also
                        // receive the day count.
                        for (int i = 0; i < list.Count; i++)
                        {
                            data = list[i];
                            if (data.ExpDays == 0)
                            {
                                psWarning += string.Format(UiMessages.Warning_ExpiringPS_Multiple_0Days,
                                    data.SubjectCN, data.SerialNoHex, data.ExpDateStr);
                            }
                            else if (data.ExpDays == 1)
                            {
                                psWarning += string.Format(UiMessages.Warning_ExpiringPS_Multiple_1Day,
                                    data.SubjectCN, data.SerialNoHex, data.ExpDateStr);
                            }
                            else if (data.ExpDays > 1 && data.ExpDays < 5)
                            {
                                psWarning += string.Format(UiMessages.Warning_ExpiringPS_Multiple_MoreDays1,
                                    data.SubjectCN, data.SerialNoHex, data.ExpDateStr, data.ExpDays);
                            }
                            else
                            {
                                psWarning += string.Format(UiMessages.Warning_ExpiringPS_Multiple_MoreDays2,
                                    data.SubjectCN, data.SerialNoHex, data.ExpDateStr, data.ExpDays);
                            }
                            // The separator is appended after every entry, the last one included.
                            psWarning += MessageStrings.GetString(13980);
                        }
                        // The joined lines become the only argument of the outer multi-certificate
                        // template.
                        warning = string.Format(UiMessages.Warning_ExpiringPS_Multiple_CertManagement, psWarning);
                    }

                    // Only a Yes answer opens the renewal dialog, which is shown modally over this
                    // form; its result is not used.
                    if (Util.ShowMessage(this, warning, Core.Properties.Resources.Warning, 
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning, false) == DialogResult.Yes)
                    {
                        var renewalForm = new RenewalWarningForm();
                        var showDialogResult = renewalForm.ShowDialog(this);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception thrown while building or showing the warning is logged at INFO
                    // level and swallowed, so execution still reaches the log calls below.
                    Logger.Log(ex.ToString(), Logger.Verbosity.INFO);
                }
            }
            // Closes one log indentation level before writing the completion entry.
            Logger.Unindent();
            Logger.Log(MessageStrings.GetString(159922), Logger.Verbosity.INFO);
        }

        /// <summary>
        /// Event handler for PS expiration timer.
        /// </summary>
        private void OnPollTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The busy check keeps a tick from starting a second run while one is in progress,
            // since a busy BackgroundWorker rejects RunWorkerAsync.
            if (pollWorker != null)
            {
                if (!pollWorker.IsBusy)
                {
                    Logger.Log(MessageStrings.GetString(159983), Logger.Verbosity.INFO);
                    // System.Timers.Timer may raise Elapsed off the UI thread, so the control
                    // updates and worker start are marshalled through Invoke.
                    Invoke(new MethodInvoker(ShowProgressAndStartPoll));
                }
            }
        }

        private void ShowProgressAndStartPoll()
        {
            // The progress bar becomes visible before the worker starts, and false is handed to
            // the worker as its argument.
            progressBar2.Visible = true;                        
            pollWorker.RunWorkerAsync(false);                        
        }

        /// <summary>
        /// Shows the document download message.
        /// </summary>
        private void ShowDownloadingMessage()
        {
            UpdateWaitMessage(UiMessages.WebAPI_Downloading_Document);
        }

        private bool ConfirmWebApiClose()
        {
            Logger.Log(MessageStrings.GetString(160042), Logger.Verbosity.INFO);
            // Closing is treated as a user rejection: DoBusyOperation receives USER_REJECTION, and
            // the method then reports true.
            DoBusyOperation(Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.USER_REJECTION);
            return true;
        }

        private bool CancelDocumentOperation()
        {
            // The CancellationPending guard makes repeated cancel requests act only once.
            if (!documentWorker.CancellationPending)
            {
                documentWorker.CancelAsync();
                // CancelAsync only sets a flag the worker must poll, so the signing thread is also
                // aborted to stop work that does not check it.
                PathValidator.SignerThread.Abort();

                // Update GUI
                WaitCompleted();
            }
            return true;
        }

        /// <summary>
        /// Method for tracking the active signing profile in the UI.
        /// </summary>
        /// <param name="profile"></param>
        private void UpdateProfileLabel(Core.SigningProfiles.SigningProfile profile)
        {
            // The alias appears at once. The profile is then passed through a background worker
            // whose DoWork simply returns it as the result, and OnProfileLoaded hands it to
            // ShowSigningProfile once the worker completes.
            if (profile != null)
            {
                lastActionLabel.Text = profile.Alias;
                lastActionLabel.Visible = true;
                var displayImageWorker = new BackgroundWorker();
                displayImageWorker.DoWork += SigningProfile_DoWork;
                displayImageWorker.RunWorkerCompleted += OnProfileLoaded;
                displayImageWorker.RunWorkerAsync(profile);
            }
            else
            {
                // Without a profile, the label shows a maroon error when the profiles manager
                // reported a loading error; otherwise it is hidden.
                if (!string.IsNullOrEmpty(Core.SigningProfiles.SigningProfilesManager.LoadingError))
                {
                    lastActionLabel.ForeColor = System.Drawing.Color.Maroon;
                    lastActionLabel.Text = UiMessages.Error_SigningProfiles;
                    lastActionLabel.ToolTipText = null;
                    lastActionLabel.AutoToolTip = false;
                    lastActionLabel.Visible = true;
                }
                else
                    lastActionLabel.Visible = false;
            }
            // In both branches, the label is enabled only when compact mode is NONE.
            lastActionLabel.Enabled = PathValidator.GetCompactMode() == PathValidator.CompactMode.NONE;
            return;
        }


        private void OnProfileLoaded(object sender, RunWorkerCompletedEventArgs e)
        {
            ShowSigningProfile(e.Result as Core.SigningProfiles.SigningProfile);
        }



        /// <summary>
        /// Prepares BackgroundWorker for retrieving a signing profile for specific status code.
        /// </summary>
        void SigningProfile_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any argument that is not a SigningProfile leaves Result null, so OnProfileLoaded
            // then passes null to ShowSigningProfile.
            if (e.Argument is Core.SigningProfiles.SigningProfile)
            {
                e.Result = e.Argument as Core.SigningProfiles.SigningProfile;
            }
        }

        void ResetPageCounter(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // Resets the page count whenever this print event fires, so counting restarts from
            // zero.
            pageCounter = 0;
        }

        private void RefreshPageList()
        {
            RebuildPageList();
        }

        /// <summary>
        /// Signs the current document.
        /// </summary>
        /// <param name="profiles"></param>
        private void OnProfilesLoaded(List<Core.SigningProfiles.SigningProfile> profiles)
        {
            // The profiles argument is ignored; CurrentDocument is signed with the three remaining
            // parameters set to null.
            ExecuteSigningGeneralPurpose(CurrentDocument, null, null, null);
        }

        private bool IsOnTargetPage(SBPDF.TElPDFSignatureInfo signatureInfo)
        {
            // Page is compared after adding one, so a signature on Page 2 matches a progressValue
            // of 3.
            return signatureInfo.Page + 1 == progressValue;
        }


        /// <summary>
        /// Event handler for successfully completing FAC Upload.
        /// </summary>
        private void OnDocumentUploaded2(
           UploadResult cua)
        {
            // WaitCompleted runs first, so the wait state is cleared before the modal message
            // blocks.
            WaitCompleted();
            DialogResult dr = Util.ShowMessage(this, UiMessages.Message_FAC_DocumentUploaded,
                UiMessages.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
        }

        /// <summary>
        /// Event handler for a failed FAC Upload.
        /// </summary>
        private void OnDocumentUploadFailed(System.Exception ex)
        {
            WaitCompleted();
            // The full exception text appears as the detail part of the dialog.
            DialogResult dr = new DetailedMessage(UiMessages.Error_FAC_DocumentUpload,
                Core.Properties.Resources.Error, ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this);
        }

        private void OnDocumentUpdated2(DocumentUpdateResult cua)
        {
            WaitCompleted();
            DialogResult dr = Util.ShowMessage(this, UiMessages.Message_FAC_DocumentUpdated,
                Core.Properties.Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
        }
        private void OnDocumentUpdateFailed(System.Exception ex)
        {
            WaitCompleted();
            // The summary embeds only ex.Message, while the details carry the full exception text.
            DialogResult dr = new DetailedMessage(string.Format(UiMessages.Error_FAC_DocumentUpdate_Detail, ex.Message),
                Core.Properties.Resources.Error, ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this);
        }


        /// <summary>
        /// Event handler for canceling the signing worker by the user.
        /// </summary>
        private bool CancelSignatureWorker()
        {
            if (!signWorker2.CancellationPending)
            {
                signWorker2.CancelAsync();
                PathValidator.SignerThread.Abort();

                // Update GUI
                WaitCompleted();
            }
            return true;
        }

        /// <summary>
        /// Event handler for signature completion.
        /// </summary>
        private void OnSignatureCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A result that is not a SignOperationResult reaches HandleSignResult as null. The
            // signature properties are then cleared, and FinishBatchAndEnable runs as the finish
            // callback only when GetWaitHandler returns a handler.
            HandleSignResult(e.Result as SignOperationResult, null);
            signatureProperties = null;
            GetWaitHandler(false)?.FinishAsync(this, null, FinishBatchAndEnable);
        }

        private void FinishBatchAndEnable()
        {
            // Shared options are re-enabled before the batch task is released and the batch
            // continues.
            SharedAreaOptions.Enabled = true;
            var batchData = WebApiData as Core.CustomUrlScheme.WebAPI.WebAPIBatchData;
            if (batchData != null)
            {
                batchData.ReleaseTask();
            }
            ContinueBatch();
        }

        private void ReleaseBatchTask()
        {
            // Same release-and-continue sequence as FinishBatchAndEnable, without re-enabling the
            // shared options; ContinueBatch runs even when WebApiData is not batch data.
            var batchData = WebApiData as Core.CustomUrlScheme.WebAPI.WebAPIBatchData;
            if (batchData != null)
            {
                batchData.ReleaseTask();
            }
            ContinueBatch();
        }

        private void ReleaseBatchOnClose()
        {
            // Identical to ReleaseBatchTask.
            var batchData = WebApiData as Core.CustomUrlScheme.WebAPI.WebAPIBatchData;
            if (batchData != null)
            {
                batchData.ReleaseTask();
            }
            ContinueBatch();
        }

        private void MarkSigningCancelled()
        {
            // Records the user's rejection as the detailed result in the signing log info.
            WebApiData.SigLogInfo.DetailedResult = Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.USER_REJECTION;
        }

        private bool CancelUploadWork()
        {
            if (!externalWorker.CancellationPending)
            {
                externalWorker.CancelAsync();
                PathValidator.SignerThread.Abort();

                // Update GUI
                WaitCompleted();
            }
            return true;
        }

        /// <summary>
        /// Fills the profile list and selects the default profile.
        /// </summary>
        /// <param name="profiles"></param>
        private void PopulateProfileList(List<Core.SigningProfiles.SigningProfile> profiles)
        {
            // Every profile is added in order, then the Other entry is appended last. When several
            // profiles are default, the last one wins.
            profileComboBox.Items.Clear();
            int defaultIndex = -1;
            int index = 0;
            foreach (Core.SigningProfiles.SigningProfile profile in profiles)
            {
                profileComboBox.Items.Add(profile);
                if (profile.IsDefault)
                {
                    defaultIndex = index;
                }
                index++;
            }
            profileComboBox.Items.Add(UiMessages.PanelExternalSign_Other);
            // With three profiles of which the second is default, index 1 is selected. If none is
            // default, index 3, the Other entry, is selected.
            profileComboBox.SelectedIndex = defaultIndex >= 0 ? defaultIndex : profileComboBox.Items.Count - 1;
            // The chained assignment enables the combo box, the primary button and the fourth
            // signature slot together.
            profileComboBox.Enabled = primaryButton.Enabled = fourthSignatureSlot.Enabled = true;
        }


        /// <summary>
        /// Event handler for the processed document being ready.
        /// </summary>
        private void OnDocumentReady(object sender, RunWorkerCompletedEventArgs e)
        {
            // WaitCompleted runs before the result is inspected. A null event or result gives a
            // generic error, an exception gives a detailed error, and bytes close the form. A
            // result of any other type leaves the form open with no message.
            WaitCompleted();
            if (e == null || e.Result == null)
            {
                Util.ShowMessage(this, UiMessages.Error_Redact, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, false);
                return;
            }
            else if (e.Result is Exception)
            {
                DialogResult dr = new DetailedMessage(UiMessages.Error_Redact, Core.Properties.Resources.Error,
                    (e.Result as Exception).ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this);
                return;
            }
            else if (e.Result is byte[])
            {
                if (AnonymizeData != null)
                {
                    Logger.Log(MessageStrings.GetString(160133), Logger.Verbosity.INFO);
                    // The bytes are stored as the anonymize output and the result is marked OK
                    // only when AnonymizeData exists.
                    AnonymizeData.Output = e.Result as byte[];
                    AnonymizeData.Result = Core.CustomUrlScheme.CUSResult.OK;
                }
                // The dialog result is set to Ignore and the form closes even when AnonymizeData
                // is null.
                DialogResult = DialogResult.Ignore;
                Close();
            }
        }


        private void SignDocumentAndReport(List<Core.SigningProfiles.SigningProfile> profiles)
        {
            // The profiles argument is ignored; this shortcut, SignDocumentAndNotify and
            // SignDocumentPlain differ only in the callback passed to SignDocument.
            Core.DocumentSigningParams parameters = new Core.DocumentSigningParams(openFileDialog.FileName, null);
            SignDocument(parameters, ReportSignResult);
        }

        private bool CancelBatchWork()
        {
            if (!batchWorker.CancellationPending)
            {
                // Same guarded cancel pattern, applied to the batch worker.
                batchWorker.CancelAsync();
                PathValidator.SignerThread.Abort();
                // Update GUI
                WaitCompleted();
            }
            return true;
        }

        private void SignDocumentAndNotify(List<Core.SigningProfiles.SigningProfile> profiles)
        {
            Core.DocumentSigningParams parameters = new Core.DocumentSigningParams(openFileDialog.FileName, null);
            // NotifySignResult is the callback here, where SignDocumentAndReport uses
            // ReportSignResult.
            SignDocument(parameters, NotifySignResult);
        }

        private bool CancelFileWork()
        {
            if (!fileWorker.CancellationPending)
            {
                // Same guarded cancel pattern, applied to the file worker.
                fileWorker.CancelAsync();
                PathValidator.SignerThread.Abort();
                // Update GUI
                WaitCompleted();
            }
            return true;
        }

        private bool CancelDocumentWork()
        {
            if (!documentWorker.CancellationPending)
            {
                // Same guarded cancel pattern, applied to the document worker.
                documentWorker.CancelAsync();
                PathValidator.SignerThread.Abort();
                // Update GUI
                WaitCompleted();
            }
            return true;
        }

        private bool CancelExtendedWork()
        {
            if (!extendedWorker.CancellationPending)
            {
                extendedWorker.CancelAsync();
                // The extended worker uses its own thread, aborted only if it exists, and after
                // the GUI update the signing state is also reset with both flags true.
                PathValidator.ExtendedThread?.Abort();
                // Update GUI
                WaitCompleted();
                ResetSigningState(true, true);
            }
            return true;
        }

        private void SignDocumentPlain(List<Core.SigningProfiles.SigningProfile> profiles)
        {
            // A null callback means no result handler follows signing.
            SignDocument(new Core.DocumentSigningParams(openFileDialog.FileName, null), null);
        }

        private void LogMultipleSignatures(Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult result)
        {
            // Logs only when the current operation holds more than one signature; the result
            // parameter is not consulted.
            if (currentOperation.GetSignatureCount() > 1)
            {
                Logger.Log(MessageStrings.GetString(160180), Logger.Verbosity.INFO);
            }
        }
    }
}
