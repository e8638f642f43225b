/*
 * Holds the state that the signing form's background-work and completion callbacks read, in three
 * nested classes. WebApiSignState serves a web API visual-signing request. PrepareWorkerData is
 * shaped as a BackgroundWorker DoWork handler: it loads the document or stores an error.
 * HandleWorkerCompleted reads that result and either reports the error or opens the document and
 * picks a signing path: empty field, area placement, silent signing or the signing panel.
 * SignCompletionState exits the application after signing when the request asks for it.
 * CancelState stops an in-progress save or conversion.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;


namespace App.Signing
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Per-request context. The three Action fields cache finish callbacks, so repeated
        /// finishes reuse one delegate instance instead of allocating a new one.
        /// </summary>
        private sealed class WebApiSignState
        {
            public SigningForm Owner;
            public ExternalVisualSignatureMode mode;
            public BackgroundWorker Worker;
            public WebAPIVisualData VisualData;
            public Action OnBatchFinished;
            public Action OnSignBatchFinished;
            public Action OnCancelFinished;

            internal void PrepareWorkerData(object sender, DoWorkEventArgs e)
            {
                // The worker argument is expected to be the visual request data passed to
                // RunWorkerAsync.
                WebAPIVisualData lData = e.Argument as WebAPIVisualData;

                // A batch item that asked for no GUI but cannot run without one is not loaded. Its
                // result carries an exception instead, which HandleWorkerCompleted turns into the
                // continue-with-batch prompt.
                if (lData.IsPartOfBatch && lData.NoGUIRequested && !lData.NoGUICompliant)
                {
                    Exception lInner = null;
                    if (lData.NoGUIComplianceErrors != null)
                    {
                        // The compliance errors are joined with a string-table separator into one
                        // inner exception, whose text appears in the dialog's details pane.
                        lInner = new Exception(string.Join(StringTable.GetString2(13439), lData.NoGUIComplianceErrors));
                    }

                    e.Result = new WebAPIBackgroundTaskResult(lData, new WebAPIProcessingException(null, ErrorMessages2.Error_WebAPI_NoGUI_NotPossible, lInner));
                    return;
                }

                // HandleWorkerCompleted unwraps this result with GetResult and expects either an
                // Exception or a PDFDocEx.
                e.Result = lData.PrepareForProcessing();
                // The loaded PDF data is also handed to the area form, which the later
                // area-selection steps use.
                Owner.AreaDataForm.PDFData = lData.GetPDFData();
            }

            internal void HandleWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // The wait state ends first, so the dialogs shown below are not blocked by it.
                Owner.EndWait();

                WebAPIBackgroundTaskResult lTaskResult = e.Result as WebAPIBackgroundTaskResult;
                // With no task result, lResult is null. It is neither an Exception nor a PDFDocEx,
                // so the method returns at the PDFDocEx check without closing the form.
                object lResult = lTaskResult?.GetResult();
                WebAPIData lData = null;

                Exception lException = lResult as Exception;
                if (lException != null)
                {
                    lData = lTaskResult?.GetInputWebAPIData();

                    if (lData != null && lData.SigLogInfo != null)
                    {
                        // A WebAPIProcessingException, including the no-GUI case above, is logged
                        // as a document-load failure. Any other exception is logged as Unknown.
                        lData.SigLogInfo.DetailedResult = lException is WebAPIProcessingException
                            ? WebAPIDetailedResult.FailedToLoadDocument
                            : WebAPIDetailedResult.Unknown;
                    }

                    if (lData != null && lData.IsPartOfBatch)
                    {
                        DetailedMessageDlg lBatchDialog = new DetailedMessageDlg(
                            lException.Message + StringTable.GetString2(3227) + Resources.Prompt_WebAPI_ContinueWithBatch,
                            Util.CreateMsgBoxTitle(ErrorMessages2.Error),
                            Util.StringOrNullStr(lData.Input) + StringTable.GetString2(3227) + lException.InnerException?.ToString(),
                            DetailedMessageDlg.DMButtons.YesNo,
                            MessageBoxIcon.Hand);

                        // For a batch item, No ends the whole run with ERROR. Yes finishes this
                        // item asynchronously, and ReleaseBatchTask then moves on to the next
                        // task.
                        if (lBatchDialog.ShowDialog(Owner, false, null) == DialogResult.No)
                        {
                            Owner.AreaDataForm.Result = CUSResult.ERROR;
                            Owner.DialogResult = DialogResult.Ignore;
                            Owner.Close();
                            return;
                        }

                        lData.FinishAsync(Owner, null, OnBatchFinished ?? (OnBatchFinished = ReleaseBatchTask));
                        return;
                    }

                    // A failed single request gets an OK-only dialog whose details show the input
                    // and the inner exception. Its data is then released and the form closes with
                    // ERROR.
                    new DetailedMessageDlg(
                        lException.Message,
                        Util.CreateMsgBoxTitle(ErrorMessages2.Error),
                        (lData == null ? "" : Util.StringOrNullStr(lData.Input)) + StringTable.GetString2(3227) + lException.InnerException?.ToString(),
                        DetailedMessageDlg.DMButtons.OK,
                        MessageBoxIcon.Hand).ShowDialog(Owner, false, null);

                    lData?.ReleaseData();

                    Owner.AreaDataForm.Result = CUSResult.ERROR;
                    Owner.DialogResult = DialogResult.Ignore;
                    Owner.Close();
                    return;
                }

                // Any result other than an exception or a PDFDocEx ends here, leaving the form
                // open.
                if (!(lResult is PDFDocEx))
                    return;

                WebAPIVisualData lVisualData = lTaskResult.GetInputWebAPIData() as WebAPIVisualData;
                WebAPIVisualData.eImageType lImageType;
                string lImageError;
                string lImagePath = Owner.ResolveSignatureImage(lVisualData, out lImageType, out lImageError);

                // An image error matters only when no path came back. Yes continues without an
                // image, and No closes the form with CANCEL.
                if (!string.IsNullOrWhiteSpace(lImageError) && string.IsNullOrWhiteSpace(lImagePath))
                {
                    lImagePath = null;
                    if (Util.ShowMessage(Instance, string.Format(Resources.Warning_CUS_External_Visual_OpenImage_Detail, lVisualData.ImageSource), Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, false) == DialogResult.No)
                    {
                        Logger.Log(StringTable.GetString2(394456), Logger.Verbosity.Normal);
                        Owner.AreaDataForm.Result = CUSResult.CANCEL;
                        Owner.DialogResult = DialogResult.Ignore;
                        Owner.Close();
                        return;
                    }
                }

                if (!string.IsNullOrWhiteSpace(lImagePath))
                {
                    // The resolved image path is stored in user data for use by the signature.
                    Common.UserData.SigImagePath = lImagePath;
                }

                // A request that overrides the timestamp authority installs a fresh copy of its
                // TSA parameters. Otherwise the defaults are restored, so a previous request's
                // override does not carry into this one.
                if (lVisualData != null && lVisualData.IsOverridingTimeStamp)
                {
                    TSAParams lTsa = lVisualData.TSParams;
                    Common.DefaultTSA = new TSAParams(lTsa.Url, lTsa.User, lTsa.Password);
                }
                else
                {
                    Program.Defaults.RestoreDefaultTsa();
                }

                PDFDocEx lDocument = lResult as PDFDocEx;
                // Braces in the ID are doubled so string.Format treats them as literal text. An ID
                // of "{a}" becomes "{{a}}" and is logged as "{a}", while the path, length and hash
                // fill the placeholders from the string-table parts.
                Logger.Log(string.Format(StringTable.GetString2(394588) + (lVisualData.ID ?? "").Replace("{", "{{").Replace("}", "}}") + StringTable.GetString2(394623), lDocument.FileProps.Path, lDocument.FileProps.LoadLength, lDocument.FileProps.HashHex), Logger.Verbosity.Normal);

                // XFA documents are rejected. The warning appears only when there is no visual
                // data or errors may be shown, and the document is closed before the form closes
                // with ERROR.
                if (lDocument.IsXFA())
                {
                    Logger.Log(StringTable.GetString2(392710), Logger.Verbosity.Normal);
                    if (lVisualData == null || lVisualData.ErrorsAllowed)
                    {
                        Util.ShowMessage(Owner, ErrorMessages2.Warning_XFA, Util.CreateMsgBoxTitle(Resources.Warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);
                    }
                    Owner.AreaDataForm.Result = CUSResult.ERROR;
                    lDocument.Close();
                    Owner.Close();
                    return;
                }

                // If the document cannot be opened in the viewer with all ribbons hidden, the
                // request ends with ERROR.
                if (!Owner.OpenPdfDocument(lDocument, Owner.AreaDataForm.WebAPI_Path, false, ActiveRibbon.RIBBON_HIDE_ALL, true))
                {
                    Logger.Log(StringTable.GetString2(394785), Logger.Verbosity.Normal);
                    if (lVisualData == null || lVisualData.ErrorsAllowed)
                    {
                        Util.ShowMessage(Owner, Resources.Error_GetArea_OpenDocument, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                    }
                    Owner.AreaDataForm.Result = CUSResult.ERROR;
                    Owner.Close();
                    return;
                }

                ActiveAreaTool.SetPagePresentationMode(pdftron.PDF.PDFViewCtrl.PagePresentationMode.e_single_continuous);
                // A null result from GetVisualParams means the request gave no signature area, so
                // the user must place one.
                WebAPIVisualParams lVisualParams = Owner.GetVisualParams(lVisualData);

                // Empty-field signing comes first. The panel jumps to the first field's page plus
                // one, so Page 2 opens page 3, while Page 0 leaves the current page unchanged.
                if (lVisualData.SignEmptyField && !Util.IsNullOrEmpty(lVisualData.EmptyFields))
                {
                    Owner.ShowExternalSignPanel(ExternalSigPanelMode.SIGN_EMPTY_FIELD_WEBAPI, null);
                    if (lVisualData.EmptyFields[0].Page > 0)
                    {
                        ActiveAreaTool.SetCurrentPage(lVisualData.EmptyFields[0].Page + 1);
                    }
                    Owner.BeginVisualSigning(mode, Util.IsNullOrEmpty(lVisualData.EmptyFields));
                    return;
                }

                // When messages are allowed and no area was given, the user is asked to draw an
                // area. OK leads to area placement, and Cancel is recorded as SigningCanceled.
                if ((lData = Owner.GetWebApiData(true)) != null && lData.MessagesAllowed && lVisualParams == null)
                {
                    Logger.Log(StringTable.GetString2(86174), Logger.Verbosity.Normal);
                    if (Util.ShowMessage(Owner, ErrorMessages2.Message_Sign_CreateArea, Resources.Request, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, false) == DialogResult.Cancel)
                    {
                        Logger.Log(StringTable.GetString2(394718), Logger.Verbosity.Normal);
                        lData = Owner.GetWebApiData(false);
                        lData.SigLogInfo.DetailedResult = WebAPIDetailedResult.SigningCanceled;

                        if (lData.IsPartOfBatch)
                        {
                            WebAPIBatchData lBatch = Owner.GetWebApiData(true) as WebAPIBatchData;
                            // In first-only confirmation modes, cancelling before signing is
                            // confirmed closes the form and ends the batch. Otherwise only this
                            // item is finished and the batch continues.
                            if (lBatch != null
                                && (lBatch.ConfirmationMode == eBatchConfirmationMode.FirstOnly_AskUser || lBatch.ConfirmationMode == eBatchConfirmationMode.FirstOnly_UseFirst)
                                && !lBatch.SigningConfirmed)
                            {
                                Logger.Log(StringTable.GetString2(136347), Logger.Verbosity.Normal);
                                Owner.DialogResult = DialogResult.Ignore;
                                Owner.Close();
                                return;
                            }

                            lData.FinishAsync(Owner, null, OnSignBatchFinished ?? (OnSignBatchFinished = ReleaseSignBatchTask));
                            return;
                        }

                        // A cancelled single request closes the form with CANCEL.
                        Owner.AreaDataForm.Result = CUSResult.CANCEL;
                        Owner.DialogResult = DialogResult.Ignore;
                        Owner.Close();
                        return;
                    }

                    Owner.ShowExternalSignPanel(ExternalSigPanelMode.VISSIGN_PRE_AREA, null);
                    Owner.BeginVisualSigning(mode, Util.IsNullOrEmpty(lVisualData.EmptyFields));
                    return;
                }

                // With messages disallowed and no area given, placement starts without the prompt.
                if (lVisualParams == null)
                {
                    Owner.ShowExternalSignPanel(ExternalSigPanelMode.VISSIGN_PRE_AREA, null);
                    Owner.BeginVisualSigning(mode, Util.IsNullOrEmpty(lVisualData.EmptyFields));
                    return;
                }

                lData = Owner.GetWebApiData(true);
                // From here an area is known. A no-GUI-compliant request signs with no dialog.
                if (lData != null && lData.NoGUICompliant)
                {
                    Logger.Log(StringTable.GetString2(392777), Logger.Verbosity.Normal);
                    Owner.SignWithoutDialog(null);
                    return;
                }

                WebAPIBatchData lBatchData = lData as WebAPIBatchData;
                if (lBatchData != null)
                {
                    // A batch with no confirmation signs every item silently. First-only modes
                    // sign silently once the first signing has been confirmed.
                    if (lBatchData.ConfirmationMode == eBatchConfirmationMode.None)
                    {
                        Logger.Log(StringTable.GetString2(392850), Logger.Verbosity.Normal);
                        Owner.SignWithoutDialog(null);
                        return;
                    }

                    if ((lBatchData.ConfirmationMode == eBatchConfirmationMode.FirstOnly_AskUser || lBatchData.ConfirmationMode == eBatchConfirmationMode.FirstOnly_UseFirst)
                        && lBatchData.SigningConfirmed)
                    {
                        Logger.Log(StringTable.GetString2(392967), Logger.Verbosity.Normal);
                        Owner.SignWithoutDialog(null);
                        return;
                    }
                }

                // Every other case shows the signing panel for the user to confirm.
                Owner.ShowExternalSignPanel(ExternalSigPanelMode.SIGN, null);
            }

            /// <summary>
            /// The current batch task is released before ProcessNextTask starts the next one. A
            /// non-batch request only triggers ProcessNextTask.
            /// </summary>
            internal void ReleaseBatchTask()
            {
                (Owner.WebApiData as WebAPIBatchData)?.ReleaseTask();
                Owner.ProcessNextTask();
            }

            /// <summary>
            /// Used as the finish callback when the user cancels area creation for a batch item.
            /// Its body matches ReleaseBatchTask.
            /// </summary>
            internal void ReleaseSignBatchTask()
            {
                (Owner.WebApiData as WebAPIBatchData)?.ReleaseTask();
                Owner.ProcessNextTask();
            }

            /// <summary>
            /// Signals the worker to cancel and then, if request data exists, logs the result as
            /// Unknown and finishes it asynchronously. It returns true in every case.
            /// </summary>
            internal bool RequestCancel()
            {
                Worker.CancelAsync();
                if (VisualData != null)
                {
                    VisualData.SigLogInfo.DetailedResult = WebAPIDetailedResult.Unknown;
                    VisualData.FinishAsync(Instance, null, OnCancelFinished ?? (OnCancelFinished = CompleteCancelWork));
                }
                return true;
            }

            internal void CompleteCancelWork()
            {
                // The signature log is written before the batch task is released and the next task
                // starts.
                SigLogWriter.Write(VisualData.SigLogInfo);
                (Owner.WebApiData as WebAPIBatchData)?.ReleaseTask();
                Owner.ProcessNextTask();
            }
        }

        /// <summary>
        /// Used once an asynchronous PDF signing finishes. RefreshDisplay only ends the form's wait
        /// state.
        /// </summary>
        private sealed class SignCompletionState
        {
            public SigningForm Owner;
            public SignatureContext Session;

            internal void RefreshDisplay()
            {
                Owner.EndWait();
            }

            internal void OnSignPdfCompleted(SignPDFAsyncResult aResult)
            {
                // Only requests flagged ExitWhenFinished act here. The form-wide flags and the
                // current document are cleared before CloseApplication, and the close type marks
                // an external-sign exit.
                if (Session.SigningParams != null && Session.SigningParams.ExitWhenFinished)
                {
                    Owner.DialogResult = DialogResult.Ignore;
                    Owner.mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
                    ConformanceAccepted = isLogEnabled = false;
                    IsFresh = isFirstRun = false;
                    CurrentDocument = null;
                    Owner.CloseApplication();
                }
            }
        }

        /// <summary>
        /// Used when the user cancels a save or web conversion.
        /// </summary>
        private sealed class CancelState
        {
            public SigningForm Owner;
            public ConvertRequest CommandLine;

            internal bool OnCancelRequested()
            {
                // CancelAsync sets CancellationPending, so only the first request stops the worker
                // and the converter and ends the wait. Later requests do nothing, and true is
                // always returned.
                if (!Owner.saveFileWorker.CancellationPending)
                {
                    Owner.saveFileWorker.CancelAsync();
                    AppSettings.WebPdfConverter.Abort();
                    Owner.EndWait();

                    // A command-line invocation has no window to return to, so the status window
                    // and the application are closed too.
                    if (CommandLine.CalledFromCommandLine)
                    {
                        Program.CloseStatusWindow();
                        Owner.CloseApplication();
                    }
                }
                return true;
            }
        }
    }
}
