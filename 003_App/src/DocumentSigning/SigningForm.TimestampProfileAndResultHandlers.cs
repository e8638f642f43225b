/*
 * Holds the callback objects and one async helper that a document-signing form uses once a
 * timestamp dialog, a background worker, an upload or update, a local save, a details load or a
 * signing step finishes. Each small nested class carries a reference to the owning form plus
 * whatever data its callback needs, so a method can be passed as a delegate and later act on that
 * form. The upload and save handlers share a pattern: log, end the wait state, show a message box,
 * then refresh, close, return to the start screen or save a copy. SignBatchHandler and
 * SignContinuation chain together, so a finished signing step can finalize the item and then abort
 * or advance a batch.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.SigningProfiles;

using QuameLor.Core;
using System.Threading.Tasks;


namespace DocumentSigning
{
    public partial class SigningForm : FormWithWait
    {
        private async Task<bool> SignWithTimestampProfileAsync(bool isSilent)
        {
            // Stays null unless custom timestamp authorities are allowed, a default profile exists
            // and the user confirms the dialog; in every other case signing starts with a null
            // profile.
            SigningProfile profile = null;

            if (SigningProfilesManager.CustomTSAAllowed)
            {
                var defaultProfile = SigningProfilesManager.GetDefaultSigningProfile(false);
                if (defaultProfile != null)
                {
                    // Limits the dialog to timestamping profiles and lets the user pick one
                    // without a signing certificate.
                    var restrictions = new SigningProfileRestrictions()
                    {
                        TimestampingProfileAllowed = true,
                        CertificateRequired = false
                    };
                    var dialogResult =
                        await ShowSigningProfileDialogAsync(this, null,
                            defaultProfile,
                            restrictions,
                            SignatureType.Timestamp,
                            SigningDialogType.DialogType.StandaloneTimeStamp);


                    if (dialogResult.Result == DialogResult.OK)
                    {
                        profile = dialogResult.SelectedProfile;


                        // Logged only on the OK path, after the selected profile has been
                        // assigned.
                        Logger.Log(string.Format(MessageStrings.GetString(393645), profile, profile.Type), Logger.Verbosity.Normal);
                    }
                }
            }

            // Reached on every path, including cancel, so a cancelled dialog still starts signing,
            // only with a null profile.
            return StartSigning(profile, isSilent);
        }

        private sealed class WorkerCompletionHandler
        {
            public SigningForm OwnerForm;

            public Action continuation;
            /// <summary>
            /// Runs the form's own completion handling first, so the optional continuation sees the
            /// state that handling leaves behind; a null continuation is skipped.
            /// </summary>
            internal void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                OwnerForm.HandleWorkerCompleted(sender, e);
                continuation?.Invoke();
            }
        }

        private sealed class ErrorDisplay
        {
            public OperationResult state;

            public SigningForm OwnerForm;
            /// <summary>
            /// Shows state.Message, so state must be assigned before this is called.
            /// </summary>
            internal void ShowError()
            {
                Util.ShowMessage(
                    OwnerForm,
                    state.Message,
                    QuameLor.Core.Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shared by the upload and update callbacks; CloseOnSuccess is also checked on the failure
        /// paths, so when it is set the form closes whether the request succeeded or failed.
        /// </summary>
        private sealed class UploadResultHandler
        {
            public SigningForm OwnerForm;

            public bool CloseOnSuccess;
            internal void OnUploadSucceeded(UploadResult result)
            {
                // The wait state is ended before the modal message box, so the box is not shown
                // over a busy form.
                Logger.Log(MessageStrings.GetString(393738) + result.Id, Logger.Verbosity.Normal);
                OwnerForm.EndWait();
                Util.ShowMessage(
                    OwnerForm,
                    UiMessages.Message_FAC_DocumentUploaded_SaveLocal,
                    UiMessages.Message,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                // These flags are reached without OwnerForm, so they are static and the reset
                // applies beyond this one form instance; RefreshState and UpdateButtons then run
                // against the cleared values.
                IsFresh = isDemoMode = isDocumentPending = false;
                OwnerForm.RefreshState();
                OwnerForm.UpdateButtons();
                if (CloseOnSuccess)
                {
                    OwnerForm.CloseWithResult();
                    return;
                }
                OwnerForm.ReturnToStart();
            }
            internal void OnUploadFailed(Exception exception)
            {
                // The failure paths leave the freshness, demo and pending flags untouched, so the
                // document keeps its earlier state after the error message.
                Logger.Log(MessageStrings.GetString(16083) + exception.ToString(), Logger.Verbosity.Normal);
                OwnerForm.EndWait();
                Util.ShowMessage(
                    OwnerForm,
                    string.Format(UiMessages.Error_FAC_DocumentUpload_Detail_SaveLocal, exception.Message),
                    QuameLor.Core.Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // With CloseOnSuccess false, control returns to the start screen instead of
                // closing.
                if (CloseOnSuccess)
                {
                    OwnerForm.CloseWithResult();
                    return;
                }
                OwnerForm.ReturnToStart();
            }
            internal void OnUpdateSucceeded(DocumentUpdateResult result)
            {
                Logger.Log(MessageStrings.GetString(212698), Logger.Verbosity.Normal);
                OwnerForm.EndWait();
                Util.ShowMessage(
                    OwnerForm,
                    UiMessages.Message_FAC_DocumentUpdated_SaveLocal,
                    UiMessages.Message,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                // Same reset and refresh as the upload success, applied after an update of an
                // existing document.
                IsFresh = isDemoMode = isDocumentPending = false;
                OwnerForm.RefreshState();
                OwnerForm.UpdateButtons();
                if (CloseOnSuccess)
                {
                    OwnerForm.CloseWithResult();
                    return;
                }
                OwnerForm.ReturnToStart();
            }
            internal void OnUpdateFailed(Exception exception)
            {
                Logger.Log(MessageStrings.GetString(16083) + exception.ToString(), Logger.Verbosity.Normal);
                OwnerForm.EndWait();
                Util.ShowMessage(
                    OwnerForm,
                    string.Format(UiMessages.Error_FAC_DocumentUpload_Detail_SaveLocal, exception.Message),
                    QuameLor.Core.Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                if (CloseOnSuccess)
                {
                    OwnerForm.CloseWithResult();
                    return;
                }
                OwnerForm.ReturnToStart();
            }
        }

        /// <summary>
        /// After a successful upload or update it copies SourceFile to TargetFile; unlike
        /// UploadResultHandler it does not reset flags, refresh state or close the form.
        /// </summary>
        private sealed class SaveLocalHandler
        {
            public SigningForm OwnerForm;

            public string SourceFile;

            public string TargetFile;
            internal void OnSaveSucceeded(UploadResult result)
            {
                Logger.Log(MessageStrings.GetString(393738) + result.Id, Logger.Verbosity.Normal);
                OwnerForm.EndWait();
                Util.ShowMessage(
                    OwnerForm,
                    UiMessages.Message_FAC_DocumentUploaded_SaveLocal,
                    UiMessages.Message,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                // The local copy is made only after the user dismisses the message box.
                OwnerForm.SaveLocalCopy(SourceFile, TargetFile);
            }
            internal void OnUpdateSaved(DocumentUpdateResult result)
            {
                Logger.Log(MessageStrings.GetString(212698), Logger.Verbosity.Normal);
                OwnerForm.EndWait();
                Util.ShowMessage(
                    OwnerForm,
                    UiMessages.Message_FAC_DocumentUpdated_SaveLocal,
                    UiMessages.Message,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                OwnerForm.SaveLocalCopy(SourceFile, TargetFile);
            }
        }

        /// <summary>
        /// Both failure callbacks show the error and then save the source file to
        /// Document.FilePath, not to Parent.TargetFile, so a failed upload still leaves a local
        /// copy.
        /// </summary>
        private sealed class UploadFailureHandler
        {
            public UploadDocument Document;

            public SaveLocalHandler Parent;
            internal void OnUploadFailedAndSaved(Exception exception)
            {
                Logger.Log(MessageStrings.GetString(16083) + exception.ToString(), Logger.Verbosity.Normal);
                Parent.OwnerForm.EndWait();
                Util.ShowMessage(
                    Parent.OwnerForm,
                    string.Format(UiMessages.Error_FAC_DocumentUpload_Detail_SaveLocal, exception.Message),
                    QuameLor.Core.Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // Paths come from the parent SaveLocalHandler, so Parent must be set before this
                // runs.
                Parent.OwnerForm.SaveLocalCopy(Parent.SourceFile, Document.FilePath);
            }
            internal void OnUploadFailedAndRetried(Exception exception)
            {
                Logger.Log(MessageStrings.GetString(16083) + exception.ToString(), Logger.Verbosity.Normal);
                Parent.OwnerForm.EndWait();
                Util.ShowMessage(
                    Parent.OwnerForm,
                    string.Format(UiMessages.Error_FAC_DocumentUpload_Detail_SaveLocal, exception.Message),
                    QuameLor.Core.Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Parent.OwnerForm.SaveLocalCopy(Parent.SourceFile, Document.FilePath);
            }
        }

        private sealed class DialogShower
        {
            public DocumentDetailsForm Document;

            public SigningForm OwnerForm;
            /// <summary>
            /// EndWait runs first on both branches; a null exception means the details load
            /// succeeded and the form is shown modally, owned by OwnerForm.
            /// </summary>
            internal void OnFinished(Exception exception)
            {
                OwnerForm.EndWait();
                if (exception == null)
                {
                    Document.ShowDialog(OwnerForm);
                    return;
                }
                Util.ShowMessage(
                    OwnerForm,
                    exception.Message,
                    QuameLor.Core.Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private sealed class SignBatchHandler
        {
            public WebAPISignData SignData;

            public SigningForm OwnerForm;
            /// <summary>
            /// The continuation is built before any check, so every later branch shares the same
            /// SignResult.
            /// </summary>
            internal void OnSignCompleted(SignPDFAsyncResult signResult)
            {
                var continuation = new SignContinuation()
                {
                    Parent = this,
                    SignResult = signResult
                };
                // A recoverable result only re-enables the primary button so the user can try
                // again; it returns without recording the result or clearing the
                // signing-in-progress state.
                if (continuation.SignResult.Recoverable)
                {
                    OwnerForm.primaryButton.Enabled = true;
                    return;
                }
                // The detailed result is stored in the log info before the batch is finalized, so
                // FinishAsync can see it.
                SignData.SigLogInfo.DetailedResult = continuation.SignResult.Result;
                OwnerForm.SetSigningInProgress(false);
                if (SignData.IsPartOfBatch)
                {
                    // A file name is passed only when DataLength is 0, meaning Input holds a path;
                    // for in-memory data it is null. ContinueSigning runs as the callback once
                    // finishing is done.
                    SignData.FinishAsync(
                        OwnerForm,
                        SignData.DataLength == 0 ? Util.ExtractFileName(SignData.Input, true) : null,
                        continuation.ContinueSigning);
                    return;
                }
                // A standalone signing closes the form with Ignore as its result.
                OwnerForm.DialogResult = DialogResult.Ignore;
                OwnerForm.Close();
            }
        }

        private sealed class SignContinuation
        {
            public SignPDFAsyncResult SignResult;

            public SignBatchHandler Parent;
            /// <summary>
            /// Chooses between aborting the batch and moving on to its next item, based on the
            /// result of the step that just finished.
            /// </summary>
            internal void ContinueSigning()
            {
                if (SignResult.Result == WebAPIDetailedResult.SessionCancelled)
                {
                    // After a cancelled session the web API data is reloaded; a batch with a blank
                    // signing certificate ID cannot go on and is aborted with WebApiBatchCert.
                    var data = Parent.OwnerForm.LoadWebApiData(true);
                    if (data is WebAPIBatchData batchData)
                    {
                        if (String.IsNullOrWhiteSpace(batchData.SigningCertID))
                        {
                            Parent.OwnerForm.AbortBatch(WebAPIDetailedResult.WebApiBatchCert);
                            return;
                        }
                    }
                    // The task is released on the form's current WebApiData, not on the freshly
                    // loaded data, before the batch continues.
                    if (Parent.OwnerForm.WebApiData is WebAPIBatchData cancelledBatch)
                    {
                        cancelledBatch.ReleaseTask();
                    }
                    Parent.OwnerForm.ContinueBatch();
                    return;
                }
                // Termination applies only to batch items; otherwise execution falls through and
                // the batch continues.
                if (Parent.SignData.ShouldTerminateBatch)
                {
                    if (Parent.SignData.IsPartOfBatch)
                    {
                        Parent.OwnerForm.AbortBatch(WebAPIDetailedResult.RemainingBatchDirected);
                        return;
                    }
                }
                // Releasing the current task before ContinueBatch frees it for the next item; data
                // that is not a batch skips the release.
                if (Parent.OwnerForm.WebApiData is WebAPIBatchData currentBatch)
                {
                    currentBatch.ReleaseTask();
                }
                Parent.OwnerForm.ContinueBatch();
            }
        }

        private sealed partial class CloseState
        {
            /// <summary>
            /// Cancelled2 and OwnerForm are the only members of this part of the class.
            /// </summary>
            public bool Cancelled2;

            public SigningForm OwnerForm;
        }
    }
}
