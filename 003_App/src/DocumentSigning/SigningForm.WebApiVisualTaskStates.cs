/*
 * Drives the visual signing flow for a Web API task prepared on a background worker. OnDoWork runs
 * on the worker and either rejects a batch task that asks for no GUI but cannot comply, or
 * prepares the PDF and hands its data to the area form. OnWorkerCompleted takes that result and
 * either reports an error and continues or aborts the batch, or opens the loaded document, sets up
 * the timestamp server and picks empty-field signing, area placement, immediate signing or the
 * sign panel. Batch tasks move on through FinishAsync callbacks that release the current task and
 * process the next one. Two small scope classes close the form after external signing and cancel a
 * batch conversion.
 */
using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using QuameLor.Core.Properties;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using pdftron.PDF;

namespace DocumentSigning
{
    public partial class SigningForm : FormWithWait
    {
        private sealed partial class VisualSigningClosure
        {
            /// <summary>
            /// Runs on the BackgroundWorker thread. args.Result ends up as a
            /// WebAPIBackgroundTaskResult wrapping an exception, or as whatever
            /// PrepareForProcessing returns; OnWorkerCompleted tells them apart by type.
            /// </summary>
            internal void OnDoWork(object sender, DoWorkEventArgs args)
            {
                WebAPIVisualData wavd = args.Argument as WebAPIVisualData;
                // All three must hold: the task is in a batch, it asks for no GUI, and it cannot
                // meet that. Returning here skips preparation, so AreaDataForm.PDFData is not set
                // for a rejected task.
                if (wavd.IsPartOfBatch && wavd.NoGUIRequested && !wavd.NoGUICompliant) {
                    Exception nogui = null;
                    // The compliance errors are joined one per line into an inner exception. When
                    // there are none, the inner exception stays null and the error dialog's detail
                    // shows only the input.
                    if (wavd.NoGUIComplianceErrors != null) {
                        nogui = new Exception(String.Join(Environment.NewLine, wavd.NoGUIComplianceErrors));
                    }
                    args.Result = new WebAPIBackgroundTaskResult(wavd, new WebAPIProcessingException(null, UiMessages.Error_WebAPI_NoGUI_NotPossible, nogui));
                    return;
                }
                // The prepared result is read back in OnWorkerCompleted, where an Exception or a
                // PDFDocEx each choose a path.
                args.Result = wavd.PrepareForProcessing();
                Form.AreaDataForm.PDFData = wavd.GetPDFData();
            }

            /// <summary>
            /// Runs after the worker finishes. It stops the opening indicator first, then branches
            /// on the result type. A result that is neither an Exception nor a PDFDocEx, including
            /// null when args.Result is not a WebAPIBackgroundTaskResult, matches no branch and
            /// nothing further happens.
            /// </summary>
            internal void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs args)
            {
                Form.StopPDFOpening();

                WebAPIBackgroundTaskResult wabgr = args.Result as WebAPIBackgroundTaskResult;
                // The null-conditional gives null when there is no task result, and null matches
                // neither branch below.
                object wabgrres = wabgr?.GetResult();
                WebAPIData waInput = null;
                if (wabgrres is Exception exc) {
                    waInput = wabgr?.GetInputWebAPIData();

                    // The log outcome depends on the exception type. A WebAPIProcessingException,
                    // such as the no-GUI rejection built in OnDoWork, is logged as CONF_TASK_9,
                    // and any other exception as Error.
                    if (waInput != null && waInput.SigLogInfo != null) {
                        if (exc is WebAPIProcessingException) {
                            waInput.SigLogInfo.DetailedResult = WebAPIDetailedResult.CONF_TASK_9;
                        } else {
                            waInput.SigLogInfo.DetailedResult = WebAPIDetailedResult.Error;
                        }
                    }

                    if (waInput != null) {
                        if (waInput.IsPartOfBatch) {
                            // In a batch the user is asked whether to go on with the remaining
                            // tasks. The detail pane holds the task input followed by the inner
                            // exception text.
                            var bdr = new DetailedMessage(exc.Message + Resources.VertippTest_BlankLine + Resources.Prompt_WebAPI_ContinueWithBatch, Util.CreateMsgBoxTitle(UiMessages.Error), Util.StringOrNullStr(waInput.Input) + Resources.VertippTest_BlankLine + exc.InnerException?.ToString(), DetailedMessage.DMButtons.YesNo, MessageBoxIcon.Error).ShowDialog(Form);

                            // No aborts the whole form. Any other answer finishes this task
                            // asynchronously with ContinueAction, which is cached in its field on
                            // first use and points to ReleaseBatchTask, so the batch moves on to
                            // its next task.
                            if (bdr == DialogResult.No) {
                                Form.AreaDataForm.Result = CUSResult.Abort;
                                Form.DialogResult = DialogResult.Ignore;
                                Form.Close();
                                return;
                            } else {
                                // if not abort then we must have continue or Batch-Continue in the MessageBoxes
                                waInput.FinishAsync(Form, null, ContinueAction ?? (ContinueAction = ReleaseBatchTask));
                                return;
                            }

                        }
                    }

                    // Reached for tasks outside a batch, or when no input data is available; then
                    // the detail text starts with an empty string. Only OK is offered, because
                    // this path always aborts.
                    DialogResult dr = (new DetailedMessage(exc.Message, Util.CreateMsgBoxTitle(UiMessages.Error), (waInput == null ? "" : Util.StringOrNullStr(waInput.Input)) + Resources.VertippTest_BlankLine + exc.InnerException?.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error)).ShowDialog(Form);

                    // single file signing (not part of batch) or not partof webapi - abort
                    if (waInput != null) { 
                        // The input data is released before closing so that its resources are not
                        // held by the closed form.
                        waInput.ReleaseData(); 
                    }
                    Form.AreaDataForm.Result = CUSResult.Abort;
                    Form.DialogResult = DialogResult.Ignore;
                    Form.Close();
                    return;

                } else if (wabgrres is PDFDocEx) {
                    WebAPIVisualData waData = wabgr.GetInputWebAPIData() as WebAPIVisualData;
                    // LoadSigImage returns the image URI and reports the source path type through
                    // an out value. A non-empty source type with a blank URI means an image was
                    // requested but could not be loaded, so the user decides whether to sign
                    // without it.
                    string imgURI = Form.LoadSigImage(waData, out WebAPIVisualData.eImageType imgtyp, out string imgSrcPathType);
                    if (!string.IsNullOrWhiteSpace(imgSrcPathType)) {
                        if (string.IsNullOrWhiteSpace(imgURI)) {
                            imgURI = null;
                            if (Util.ShowMessage(Instance, 
                                string.Format(Resources.Warning_CUS_External_Visual_OpenImage_Detail, waData.ImageSource),
                                Resources.Warning,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning, false) == DialogResult.No) {
                                Logger.Log("User decided not to continue without usable visual image.", Logger.Verbosity.DETAILS);
                                // Declining is recorded as Cancelled, not Abort, since the user
                                // chose to stop.
                                Form.AreaDataForm.Result = CUSResult.Cancelled;
                                Form.DialogResult = DialogResult.Ignore;
                                Form.Close();
                                return;
                            }
                        }
                    }

                    // The stored image path is replaced only when an image was actually loaded;
                    // otherwise the previous SigImagePath stays in effect.
                    if (!string.IsNullOrWhiteSpace(imgURI)) {
                        Common.UserData.SigImagePath = imgURI;
                    }
                    // A task that overrides the timestamp replaces the default TSA with its own
                    // URL and credentials. Otherwise the stored settings turn the TSA and proxy
                    // back on.
                    if (waData != null && waData.IsOverridingTimeStamp) {
                        Common.DefaultTSA = new TSAParams(waData.TSParams.Url, waData.TSParams.User, waData.TSParams.Password);
                    } else {
                        bool b = AppSettings.CompressionSettings.ActivateTSAandProxy();
                    }

                    PDFDocEx d = wabgrres as PDFDocEx;
                    Logger.Log(string.Format("For WebAPIData instance " + waData.ID + " loaded PDF object for {0} with size {1} and calculated hash {2}", d.FileProps.Path, d.FileProps.LoadLength, d.FileProps.HashHex), Logger.Verbosity.DETAILS);
                    // XFA documents are not opened for signing. The warning appears only when
                    // errors may be shown, or when there is no visual data, and the document and
                    // form are then closed with an Abort result.
                    if (d.IsXFA()) {
                        Logger.Log("The document has NonAcroFormXFA", Logger.Verbosity.DETAILS);
                        if (waData == null || waData.ErrorsAllowed) {
                            DialogResult dialogResult = Util.ShowMessage(Form, UiMessages.Warning_XFA, Util.CreateMsgBoxTitle(Resources.Warning), MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                        }
                        Form.AreaDataForm.Result = CUSResult.Abort;
                        d.Close();
                        Form.Close();
                        return;
                    }

                    // Opens the document with all ribbons hidden. A false result drops to the
                    // error path at the end of this branch.
                    if (Form.OpenPDF(d, Form.AreaDataForm.WebAPI_Path, false, ActiveRibbon.RIBBON_HIDE_ALL, true)) {
                        SharedAreaOptions.SetPagePresentationMode(PDFViewCtrl.PagePresentationMode.e_single_continuous);

                        // A null placement means the task defines no signature area, so later
                        // steps either ask the user to draw one or show the pre-area panel.
                        WebAPIVisualParams wavp = Form.InitSignaturePlacement(waData);
                        if (waData.SignEmptyField) {
                            // Empty-field signing applies only when there are fields to fill. With
                            // an empty list, flow goes on to the normal area handling.
                            if (!Util.IsNullOrEmpty(waData.EmptyFields)) {
                                // Set the ribbon to the empty field mode 
                                Form.ShowExternalSignPanel(ExternalSigPanelMode.SIGN_EMPTY_FIELD_WEBAPI, null);
                                // The first field's page value is shown plus one, so a field on
                                // page 2 opens page 3. A value of 0 leaves the current page
                                // unchanged.
                                if (waData.EmptyFields.ElementAt(0).Page > 0) {
                                    bool b = SharedAreaOptions.SetCurrentPage(waData.EmptyFields.ElementAt(0).Page + 1);
                                }
                                // In this branch EmptyFields is non-empty, so false is passed as
                                // the second argument.
                                Form.AfterExternalSigningSetup(mode, Util.IsNullOrEmpty(waData.EmptyFields));
                                return;
                            }
                        }

                        if ((waInput = Form.GetWebAPIDataFromCommandLine(true)) != null) {
                            // When messages may be shown and no area was given, the user is asked
                            // to create one. OK opens the pre-area panel, and Cancel records
                            // CONF_TASK_6.
                            if (waInput.MessagesAllowed && wavp == null) {
                                Logger.Log("messages are allowed and wavp is null", Logger.Verbosity.DETAILS);
                                if (Util.ShowMessage(Form, UiMessages.Message_Sign_CreateArea, Resources.Request, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, false) == DialogResult.Cancel) {
                                    Logger.Log("User cancelled GetArea", Logger.Verbosity.DETAILS);
                                    waInput = Form.GetWebAPIDataFromCommandLine(false);
                                    waInput.SigLogInfo.DetailedResult = WebAPIDetailedResult.CONF_TASK_6;
                                    if (waInput.IsPartOfBatch) {
                                        WebAPIBatchData wabda = Form.GetWebAPIDataFromCommandLine(true) as WebAPIBatchData;
                                        if (wabda != null) {
                                            // For batches that need confirmation, an unconfirmed
                                            // batch closes the form with Ignore right away and
                                            // skips FinishAsync. Any other batch finishes this
                                            // task with FailAction, which releases the task and
                                            // moves on.
                                            if (wabda.ConfirmationMode == eBatchConfirmationMode.Confirm_With_OK || wabda.ConfirmationMode == eBatchConfirmationMode.Confirm_With_Sign) {
                                                if (!wabda.SigningConfirmed) {
                                                    Logger.Log("Aborting confirmed batch task", Logger.Verbosity.DETAILS);
                                                    Form.DialogResult = DialogResult.Ignore;
                                                    Form.Close();
                                                    return;
                                                }
                                            }
                                        }
                                        waInput.FinishAsync(Form, null, FailAction ?? (FailAction = ReleaseBatchTaskAfterSign));
                                        return;
                                    }
                                    // A cancelled single task closes the form with a Cancelled
                                    // result.
                                    Form.AreaDataForm.Result = CUSResult.Cancelled;
                                    Form.DialogResult = DialogResult.Ignore;
                                    Form.Close();
                                    return;
                                } else {
                                    Form.ShowExternalSignPanel(ExternalSigPanelMode.VISSIGN_PRE_AREA, null);
                                    Form.AfterExternalSigningSetup(mode, Util.IsNullOrEmpty(waData.EmptyFields));
                                    return;
                                }
                            }
                        }

                        // A task with no area and no prompt goes straight to the pre-area panel so
                        // the user can place the signature.
                        if (wavp == null) {
                            Form.ShowExternalSignPanel(ExternalSigPanelMode.VISSIGN_PRE_AREA, null);
                            Form.AfterExternalSigningSetup(mode, Util.IsNullOrEmpty(waData.EmptyFields));
                            return;
                        }

                        waInput = Form.GetWebAPIDataFromCommandLine(true);
                        if (waInput != null) {
                            // A task that meets the no-GUI rules signs at once, with no panel
                            // shown.
                            if (waInput.NoGUICompliant) {
                                Logger.Log("Immediately signing - NoGUI", Logger.Verbosity.DETAILS);
                                Form.SignPDFStart(null);
                                return;
                            }
                        }
                        // Null input fails this type test, so it falls through to the sign panel.
                        // Batches in NoGUI mode, or ones that are already confirmed, sign
                        // immediately; all others show the panel so the user can confirm.
                        if (waInput is WebAPIBatchData) {
                            WebAPIBatchData wabd = waInput as WebAPIBatchData;
                            if (wabd.ConfirmationMode == eBatchConfirmationMode.NoGUI) {
                                Logger.Log("Immediately signing - NoGUI - BATCH", Logger.Verbosity.DETAILS);
                                Form.SignPDFStart(null);
                                return;
                            }
                            if (wabd.ConfirmationMode == eBatchConfirmationMode.Confirm_With_OK || wabd.ConfirmationMode == eBatchConfirmationMode.Confirm_With_Sign) {
                                if (wabd.SigningConfirmed) {
                                    Logger.Log("Immediately signing - CONFIRM - BATCH already confirmed", Logger.Verbosity.DETAILS);
                                    Form.SignPDFStart(null);
                                    return;
                                }
                            }
                        }

                        Form.ShowExternalSignPanel(ExternalSigPanelMode.SIGN, null);
                        return;
                    }

                    // Reached only when OpenPDF fails. The error is shown under the same
                    // ErrorsAllowed rule as the XFA warning, and the form closes with Abort.
                    Logger.Log("Couldn't open doc. Couldn't get user's content data.", Logger.Verbosity.DETAILS);
                    if (waData == null || waData.ErrorsAllowed) {
                        DialogResult dr = Util.ShowMessage(Form, Resources.Error_GetArea_OpenDocument, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    }
                    Form.AreaDataForm.Result = CUSResult.Abort;
                    Form.Close();
                    return;
                }
            }

            /// <summary>
            /// The callback used when the user continues a batch after an error. It releases the
            /// current task when the form's data is a batch and then moves to the next task in
            /// either case.
            /// </summary>
            internal void ReleaseBatchTask()
            {
                WebAPIBatchData wabd = Form.WebApiData as WebAPIBatchData;
                wabd?.ReleaseTask();
                Form.ProcessNextTask();
            }

            /// <summary>
            /// Same steps as ReleaseBatchTask, but kept as a separate method so it can be cached as
            /// FailAction after an area prompt is cancelled.
            /// </summary>
            internal void ReleaseBatchTaskAfterSign()
            {
                WebAPIBatchData wabd = Form.WebApiData as WebAPIBatchData;
                wabd?.ReleaseTask();
                Form.ProcessNextTask();
            }

            /// <summary>
            /// Requests worker cancellation and, when there is visual data, marks the task as Error
            /// and finishes it asynchronously with FinishCancel. Always returns true.
            /// </summary>
            internal bool CancelSigning()
            {
                worker.CancelAsync();
                if (visualData != null) {
                    visualData.SigLogInfo.DetailedResult = WebAPIDetailedResult.Error;
                    visualData.FinishAsync(Instance, null, CancelAction ?? (CancelAction = FinishCancel));
                }

                return true;
            }

            internal void FinishCancel()
            {
                // Saves the signing log, which now holds the Error result set in CancelSigning,
                // before the batch task is released and the next one is processed.
                SigLogger.SaveSigningLogInfoIfNecessary(visualData.SigLogInfo);
                WebAPIBatchData wabd = Form.WebApiData as WebAPIBatchData;
                wabd?.ReleaseTask();
                Form.ProcessNextTask();
            }
        }

        /// <summary>
        /// Holds the owner form and signing context that the external signing completion callback
        /// needs.
        /// </summary>
        private sealed class SignCompletionScope
        {
            public SigningForm OwnerForm;
            public SigningContext SigningContext;

            /// <summary>
            /// Only stops the form's PDF-opening indicator.
            /// </summary>
            internal void ResetSigningUi()
            {
                OwnerForm.StopPDFOpening();
            }

            /// <summary>
            /// Acts only when additional async parameters exist and ask to exit when done. It then
            /// sets the close type before CloseAndCleanup so that cleanup runs with it, and resets
            /// the demo, trial, security and fresh flags and the current document.
            /// </summary>
            internal void OnExternalSignCompleted(SignPDFAsyncResult signResult)
            {
                if (SigningContext.AdditionalAsyncParams != null) {
                    if (SigningContext.AdditionalAsyncParams.ExitWhenFinished) {
                        OwnerForm.DialogResult = DialogResult.Ignore;
                        OwnerForm.mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
                        SecurityApplied = isDemoMode = false;
                        IsFresh = isTrialMode = false;
                        CurrentDocument = null;
                        OwnerForm.CloseAndCleanup();
                    }
                }
            }
        }

        /// <summary>
        /// Carries the owner form and conversion request for a cancel request during batch signing.
        /// </summary>
        private sealed class CancelRequestScope
        {
            public SigningForm OwnerForm;
            public ConversionRequest Options;

            /// <summary>
            /// Only the first request acts, because CancellationPending becomes true after
            /// CancelAsync, so repeat calls do nothing. Each request returns true. Runs started
            /// from the command line also re-enable windows and close the form.
            /// </summary>
            internal bool OnCancelRequested()
            {
                if (!OwnerForm.batchSignWorker.CancellationPending) {
                    OwnerForm.batchSignWorker.CancelAsync();
                    PathValidator.PdfA3Converter.Abort();
                    OwnerForm.StopPDFOpening();
                    if (Options.CalledFromCommandLine) {
                        AppSettings.EnableWindows();
                        OwnerForm.CloseAndCleanup();
                    }
                }
                return true;
            }
        }

        private sealed partial class SignContext
        {
            /// <summary>
            /// Groups the signing parameters, owning form and completion callback; the callback
            /// receives the SignPDFAsyncResult.
            /// </summary>
            public DocumentSigningParams SigningParams;
            public SigningForm Owner;
            public Action<SignPDFAsyncResult> Callback;
        }
    }
}
