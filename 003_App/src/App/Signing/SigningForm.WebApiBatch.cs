/*
 * Drives WebAPI batch signing inside the signing form. A BackgroundWorker downloads the batch
 * list, and ProcessNextTask then pulls one task at a time and checks its input. Valid tasks go to
 * ASiC or visual signing; rejected ones are finished with ReleaseBatchTask as the continuation.
 * HandleAsicSignResult turns an ASiC signing outcome into user messages, a sign log result and a
 * saved sign record. Its finally block calls FinishSignTask, which either hands a batch task to
 * FinishAsync with HandleBatchResult or closes the form. The methods share the form fields
 * activeSignature and WebApiData, and a result written to SigLogInfo is what the form reports when
 * it closes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using QuameLor.Core;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.SignLog;
using SignatureType = QuameLor.Core.SignLog.SignatureType;

namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// WebAPIData is the ASiC signing's InputObject cast with as, so it is null when that
        /// object is not a WebAPISignData. Every later use is null-guarded, and a null value also
        /// means error dialogs are shown unconditionally. A null OutputFile is the only failure
        /// signal checked here.
        /// </summary>
        private void HandleAsicSignResult(ASiCSigning asicSigning, SignatureProperties signatureProperties)
        {
            WebAPISignData WebAPIData = asicSigning.InputObject as WebAPISignData;

            try
            {
                HideWait();

                // EndSigning is called as soon as the result arrives, before it is classified as
                // success or failure.
                if (WebAPIData?.SigLogInfo != null)
                    WebAPIData.SigLogInfo.EndSigning();

                // Failure path: when an exception is present, its type picks the message.
                // Cancellation and wrong PIN are tested first, HTTPS client errors next, and
                // anything else gets the generic ASiC failure text.
                if (asicSigning.OutputFile == null)
                {
                    if(asicSigning.OutputException != null)
                    {
                        Logger.Log("Exception during ASiC-E signing: " + asicSigning.OutputException.ToString(), Logger.Verbosity.Info);

                        string errorMessage;

                        if (Util.IsProviderException_Cancelled(asicSigning.OutputException))
                        {
                            Logger.Log("User cancelled signing", Logger.Verbosity.Info);
                            errorMessage = Resources.Error_Sign_Cancelled;
                        }
                        else if (Util.IsProviderException_WrongPIN(asicSigning.OutputException))
                        {
                            Logger.Log("User entered wrong PIN", Logger.Verbosity.Info);
                            errorMessage = Resources.Error_Sign_WrongPIN;
                        }
                        else if (asicSigning.OutputException is SBHTTPSClient.EElHTTPSConnectionShutdownError ||
                                 asicSigning.OutputException is SBHTTPSClient.EElHTTPSClientError)
                        {
                            Logger.Log("EElHTTPSConnectionShutdownError or EElHTTPSClientError exception", Logger.Verbosity.Info);
                            errorMessage = ErrorMessages2.Error_ASiC_Failed_TS;
                        }
                        else
                        {
                            errorMessage = ErrorMessages2.Error_ASiC_Failed;
                        }

                        // Dialogs are suppressed only when the task has ErrorsAllowed set to
                        // false. The logged result below is written either way.
                        if (WebAPIData == null || WebAPIData.ErrorsAllowed)
                        {
                            DialogResult dr = Util.InvokeDetailedMessage(this, errorMessage, Resources.Error, asicSigning.OutputException.Message, DetailedMessageDlg.DMButtons.OK,
                                                                         MessageBoxIcon.Error, false);
                        }
                    }
                    else
                    {
                        Logger.Log("Unknown exception during ASiC-E signing", Logger.Verbosity.Info);

                        if (WebAPIData == null || WebAPIData.ErrorsAllowed)
                        {
                            DialogResult dr = Util.ShowMessage(this, ErrorMessages2.Error_ASiC_Failed, Resources.Error,
                                                               MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                        }
                    }

                    // The return below still runs the finally block, so a failed signing also
                    // reaches FinishSignTask and the batch moves on.
                    if (WebAPIData?.SigLogInfo != null)
                        WebAPIData.SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;

                    return;
                }

                // With no signature properties, bUseTS is false, so the success text and the sign
                // record both describe a signature without a timestamp.
                bool bUseTS = signatureProperties != null && signatureProperties.AddTimestamp;

                if (WebAPIData != null)
                {
                    // The signed file is stored on the task data before any message is shown, so
                    // it is already set when the task is finished.
                    WebAPIData.SignedOutputFile = asicSigning.OutputFile;

                    if (WebAPIData.SigLogInfo != null)
                    {
                        WebAPIData.SigLogInfo.UsedTS = bUseTS;
                        WebAPIData.SigLogInfo.DetailedResult = WebAPIDetailedResult.OK;
                    }
                }

                // Success messages are governed by the attachment data's MessagesAllowed, which is
                // a separate switch from the ErrorsAllowed flag used for error dialogs.
                if (GetAttachmentData(true).MessagesAllowed)
                {
                    string msg;

                    // A standalone timestamp message names no certificate. The other two texts are
                    // formatted with the signing certificate's display name from
                    // GetCertDisplayName(1).
                    if (asicSigning.InputASiCType == WebAPISignData.ASiCSignatureType.TimeStamp)    //  Standalone TS
                    {
                        msg = ErrorMessages2.Message_ASiC_StandaloneTS_Successfull;
                    }
                    else
                    {
                        msg = string.Format(bUseTS ? ErrorMessages2.Message_ASiC_TS_Successfull : ErrorMessages2.Message_ASiC_Successfull,
                                            asicSigning.SigningCertificate.GetCertDisplayName(1));
                    }
                
                    Util.ShowMessage(this, msg, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                }

                // activeSignature is rebuilt to describe what was actually produced. XAdES maps to
                // ASiC_XAdES and CAdES maps to ASiC_CAdES. Any other type, including TimeStamp,
                // falls to ASiC_timestamp.
                activeSignature = new SignatureProperties { AddTimestamp = bUseTS };

                if (asicSigning.InputASiCType == WebAPISignData.ASiCSignatureType.XAdES)    //  ASiC-E
                {
                    activeSignature.SigType = SignatureType.ASiC_XAdES;
                }
                else if (asicSigning.InputASiCType == WebAPISignData.ASiCSignatureType.CAdES)  //  ASiC-S
                {
                    activeSignature.SigType = SignatureType.ASiC_CAdES;               
                }
                else    //  Standalone TS
                {
                    activeSignature.SigType = SignatureType.ASiC_timestamp;
                }

                // The sign record uses the log's input file name, or an empty string when there is
                // no log. The returned record is then attached to that log.
                SignRecord SignInfo = SignRecord.SaveSignRecord(WebAPIData?.SigLogInfo != null ? WebAPIData.SigLogInfo.InputFileName : string.Empty,
                                                        asicSigning.SigningCertificate,
                                                        activeSignature,
                                                        asicSigning.OutputFile);

                if (WebAPIData?.SigLogInfo != null)
                    WebAPIData.SigLogInfo.SetSignRecord(SignInfo);
            }
            catch (Exception x)
            {
                // This catches failures in the result handling itself, such as building messages
                // or saving the record. The ASiC type is logged when task data exists.
                Logger.Log("Exception during custom URL scheme ASiC-E processing (Type = " + (WebAPIData == null ? string.Empty : WebAPIData.ASiCType.ToString()) + "): " + x.ToString(), Logger.Verbosity.Info);

                if(WebAPIData?.SigLogInfo != null)
                {
                    WebAPIData.SigLogInfo.EndSigning();

                    WebAPIData.SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;
                }

                if (WebAPIData == null || WebAPIData.ErrorsAllowed)
                {
                    // The detail pane shows the full exception text, stack included, not just its
                    // Message.
                    DetailedMessageDlg dialogError = new DetailedMessageDlg(ErrorMessages2.Error_ASiC_Failed,
                                                                    Resources.Error,
                                                                    x.ToString(),
                                                                    DetailedMessageDlg.DMButtons.OK,
                                                                    MessageBoxIcon.Error);

                    DialogResult dr = dialogError.ShowDialog(this, true);
                }
            }
            finally
            {
                FinishSignTask(WebAPIData);
            }
        }

        /// <summary>
        /// With null data or a non-batch task, the form closes with DialogResult.Ignore, the same
        /// close result that CloseWithResult uses.
        /// </summary>
        private void FinishSignTask(WebAPISignData WebAPIData)
        {
            if (WebAPIData != null)
            {
                // Batch tasks finish asynchronously; the continuation releases the task (unless the
                // batch is to end) and goes on. Returning here keeps the form open for the rest of
                // the batch.
                if (WebAPIData.IsPartOfBatch)
                {
                    WebAPIData.FinishAsync(this, null, HandleBatchResult);
                    return;
                }
            }

            DialogResult = DialogResult.Ignore;
            Close();
        }

        /// <summary>
        /// DoWork runs workerState.DownloadBatch on a pool thread, with the batch data as its
        /// argument. ProgressChanged and RunWorkerCompleted are raised on the UI thread that called
        /// RunWorkerAsync.
        /// </summary>
        private void StartBatchWorker(WebAPIBatchData WebAPIData)
        {
            try
            {
                BackgroundWorker bw = new BackgroundWorker();

                BatchWorkerState workerState = new BatchWorkerState();

                bw.DoWork += workerState.DownloadBatch;
                bw.ProgressChanged += OnBatchProgressChanged;
                bw.RunWorkerCompleted += OnBatchWorkerCompleted;

                // The cancellable wait is shown before the worker starts, so CancelBatchDownload
                // is available for the whole download.
                ShowWait(ErrorMessages2.WebAPI_Downloading_BatchList, true, CancelBatchDownload);

                // Progress reporting is switched on only for cached batches. If DownloadBatch
                // called ReportProgress on a worker without this flag, BackgroundWorker would
                // throw InvalidOperationException.
                if (WebAPIData.Cached)
                    bw.WorkerReportsProgress = true;

                bw.RunWorkerAsync(WebAPIData);
            }
            catch (Exception x)
            {
                // A failure while setting up the worker is shown and recorded as Unknown, and this
                // method neither closes the form nor starts a task.
                Logger.Log("Exception during custom URL scheme visual signing intialization: " + x.ToString(), Logger.Verbosity.Info);

                DialogResult dr = new DetailedMessageDlg(Resources.Error_CUS_External_LoadingPDF, 
                                                         Resources.Error,
                                                         x.ToString(),
                                                         DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this, false);

                WebAPIData.SigLogInfo.DetailedResult = WebAPIDetailedResult.Unknown;
            }
        }

        /// <summary>
        /// Called once per task. Each call either closes the form with a result, waits for more
        /// downloaded tasks, or starts one signing.
        /// </summary>
        private void ProcessNextTask()
        {
            // The viewer, signature panel and activeSignature are cleared so nothing from the
            // previous task leaks into the next one.
            ResetViewer(true);
            ResetSignaturePanel(true);

            activeSignature = null;

            WebAPITask task;
            WebAPIBatchData WebAPIData = WebApiData as WebAPIBatchData;

            try
            {
                // Cancellation is checked before fetching, so a cancelled batch does not pull
                // another task.
                if (WebAPIData.Cancelled)
                {
                    Logger.Log("WebAPI was cancelled by user", Logger.Verbosity.Info);

                    CloseWithResult(WebAPIDetailedResult.SigningCanceled);
                    return;
                }

                Logger.Log("Downloading next WebAPI task", Logger.Verbosity.Info);
                task = WebAPIData.GetNextTask();
            }
            catch (Exception x)
            {
                // Any failure while getting the next task ends the whole batch as SigningCanceled,
                // after an optional error message.
                Logger.Log("Exception during retrieval of next WebAPI task: " + x.ToString(), Logger.Verbosity.Info);

                if (WebAPIData == null || WebAPIData.ErrorsAllowed)
                {
                    DialogResult dr = Util.ShowMessage(this, Resources.Error_WebAPI_Batch_FailedToGetNextTask,
                                                       Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                }

                CloseWithResult(WebAPIDetailedResult.SigningCanceled);
                return;
            }

            // A null task has two meanings. While the batch is still downloading, the method shows
            // a wait whose cancel handler is CancelWithResult and returns without closing. Once
            // downloading is done, the batch is complete and closes with OK.
            if (task == null)
            {
                Logger.Log("No next task is available for processing", Logger.Verbosity.Info);

                if (WebAPIData.IsDownloading)
                {
                    Logger.Log("More tasks will be available after downloading of batch is finished", Logger.Verbosity.Info);

                    WebAPIData.ReportProcessingAvailable();
                    ShowWait(ErrorMessages2.WebAPI_Downloading_Document, true, CancelWithResult);

                    return;
                }
                else
                {
                    Logger.Log("No more tasks will be available", Logger.Verbosity.Info);

                    CloseWithResult(WebAPIDetailedResult.OK);
                    return;
                }
            }

            // A sign task needs a non-empty Input and a format other than Unknown. A rejected task
            // gets its result recorded and is finished through FinishAsync without signing.
            if (task.Data is WebAPISignData WebAPISignData)
            {
                if (string.IsNullOrEmpty(WebAPISignData.Input))
                {
                    WebAPISignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.NoInputSpecified;

                    Logger.Log("Invalid command line parameters for ASiC-E signing.", Logger.Verbosity.Info);

                    if (WebAPISignData == null || WebAPISignData.ErrorsAllowed)
                    {
                        DialogResult dr = Util.ShowMessage(this, Resources.Error_CUS_External_NoInput,
                                                           Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    }

                    WebAPISignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.NoInputSpecified;

                    // Each rejected task is finished through FinishAsync with ReleaseBatchTask as
                    // the continuation, so the batch keeps going.
                    WebAPISignData.FinishAsync(this, null, ReleaseBatchTask);

                    return;
                }

                // Only the Unknown format is rejected here, even though the log text mentions
                // File.
                if (WebAPISignData.InputFormat == QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData.IOFormat.Unknown)
                {
                    WebAPISignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.UnknownInputFormat;

                    Logger.Log("Invalid input format of argument: " + WebAPISignData.InputFormat + ". Only IOFormat.File is supported.", Logger.Verbosity.Info);

                    if (WebAPISignData == null || WebAPISignData.ErrorsAllowed)
                    {
                        DialogResult dr = Util.ShowMessage(this, string.Format(Resources.Error_CUS_External_Sign_UnknownFormat,
                                                                WebAPISignData.InputFormatRaw),
                                                           Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    }

                    WebAPISignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.UnknownInputFormat;

                    WebAPISignData.FinishAsync(this, null, ReleaseBatchTask);

                    return;
                }

                // A valid sign task starts ASiC signing and returns here.
                StartAsicSigning(WebAPISignData);

                return;
            }
            else if (task.Data is WebAPIVisualData WebAPIVisualData)
            {
                if (string.IsNullOrEmpty(WebAPIVisualData.Input))
                {
                    Logger.Log("Invalid command line parameters for custom URL scheme visual signing.", Logger.Verbosity.Info);

                    if (WebAPIVisualData == null || WebAPIVisualData.ErrorsAllowed)
                    {
                        DialogResult dr = Util.ShowMessage(this, Resources.Error_CUS_External_NoInput,
                                                           Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    }

                    WebAPIVisualData.SigLogInfo.DetailedResult = WebAPIDetailedResult.NoInputSpecified;

                    WebAPIVisualData.FinishAsync(this, null, ReleaseBatchTask);

                    return;
                }

                if (WebAPIVisualData.InputFormat != QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData.IOFormat.PDF)
                {
                    Logger.Log("Invalid input format of argument: " + WebAPIVisualData.InputFormat, Logger.Verbosity.Info);

                    if (WebAPIVisualData == null || WebAPIVisualData.ErrorsAllowed)
                    {
                        DialogResult dr = Util.ShowMessage(this, Resources.Error_CUS_External_Visual_InvalidFormat,
                                                      Util.CreateMsgBoxTitle(Resources.Warning), MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                    }

                    WebAPIVisualData.SigLogInfo.DetailedResult = WebAPIDetailedResult.UnknownInputFormat;

                    WebAPIVisualData.FinishAsync(this, null, ReleaseBatchTask);

                    return;
                }

                // FormGetAreaData is given the input path before visual signing starts in COMPLETE
                // mode.
                AreaDataForm = new FormGetAreaData() { WebAPI_Path = WebAPIVisualData.Input };

                StartVisualSigning(WebAPIVisualData, ExternalVisualSignatureMode.COMPLETE);

                return;
            }

            // A task of unknown type is released directly, without FinishAsync, and the next task
            // is processed by a recursive call. Each further unknown task adds one stack level.
            Logger.Log("Unknown type of data in next task: " + task.Type, Logger.Verbosity.Info);

            (WebApiData as WebAPIBatchData)?.ReleaseTask();

            ProcessNextTask();

            return;
        }

        /// <summary>
        /// The result goes to the form's current WebApiData log, which in batch mode is the batch's
        /// own log rather than a task's. The form then closes with DialogResult.Ignore.
        /// </summary>
        public void CloseWithResult(WebAPIDetailedResult parameter)
        {
            WebApiData.Log($"Setting external result of CUS external to: {parameter}");
            WebApiData.SigLogInfo.DetailedResult = parameter;
            DialogResult = DialogResult.Ignore;

            Close();
        }

        /// <summary>
        /// Returns batch[index] with one trailing backslash removed if that folder exists. A null
        /// batch, an index out of range or a missing folder gives the Personal (Documents) folder.
        /// For example, with { "C:\\a\\", "D:\\b\\" } and index 1, the result is "D:\\b" when that
        /// folder exists.
        /// </summary>
        private string GetStartFolder(string[] batch, int index)
        {
            string at = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (batch != null && index >= 0 && batch.Length > index)
            {
                string currentDir = batch[index];

                if (currentDir.EndsWith("\\"))
                    currentDir = currentDir.Substring(0, currentDir.Length - 1);

                if (Directory.Exists(currentDir))
                    at = currentDir;
            }

            return at;
        }

    }
}
