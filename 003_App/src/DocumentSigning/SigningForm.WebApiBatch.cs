/*
 * Handles the WebAPI side of the signing form. It takes the result of an ASiC signing, writes the
 * outcome into the task's sign-log data, and then either hands a batch item back or closes the
 * form. For a batch, LoadBatchList downloads the task list on a BackgroundWorker while a wait
 * screen is shown. ProcessNextTask then takes tasks one at a time: it rejects tasks with no input
 * or a bad format and starts text or visual signing for the rest. Finished items go through
 * FinishAsync with a release callback held by a small closure object, and FinishWithResult ends
 * the batch by closing with DialogResult.Ignore.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.SignLog;
using nsoftware.SecureBlackbox;

namespace DocumentSigning
{
    public partial class SigningForm : FormWithWait
    {
        #region Class variables
        /// <summary>
        /// ProcessNextTask resets this to null before each task, so properties from the previous
        /// document do not carry over.
        /// </summary>
        SignatureProperties signatureProperties = null;
        /// <summary>
        /// ProcessNextTask creates this anew for each valid visual task, with WebAPI_Path set to
        /// that task's input.
        /// </summary>
        public QuameLor.Core.PELDERIA.FormGetAreaData AreaDataForm = null;

        /// <summary>
        /// ProcessNextTask casts this to WebAPIBatchData. FinishWithResult reads SigLogInfo from it
        /// directly, so it must be set, with sign-log info, whenever FinishWithResult runs.
        /// </summary>
        public WebAPIData WebApiData = null;

        #endregion Class variables

        #region HandleSigningCompleted
        /// <summary>
        /// A null OutputFile means the signing failed, and OutputException picks the message;
        /// otherwise the output and a sign record are stored. When InputObject is not
        /// WebAPISignData, _inputData is null and every error dialog is shown. Whether it succeeds,
        /// fails or throws, the finally block hands control to CloseWhenBatchDone.
        /// </summary>
        void HandleSigningCompleted(ASiCSigning InvokeDataEx, SignatureProperties sigParams)
        {
            WebAPISignData _inputData = (InvokeDataEx.InputObject as WebAPISignData);
            try
            {
                // The form is hidden before any message box below is shown.
                Hide();
                if (_inputData != null)
                {
                    // Ends the sign-log timing before the result is classified. The catch block
                    // calls EndSigning again if a later step throws.
                    _inputData.SigLogInfo?.EndSigning();
                }

                if (InvokeDataEx.OutputFile == null)
                {
                    if (InvokeDataEx.OutputException != null)
                    {
                        Logger.Log("Error Signing\n" + InvokeDataEx.OutputException.ToString(), Logger.Verbosity.ALL);

                        string _errorBase = null;
                        // The checks run in order: user cancel, then wrong PIN, then the
                        // SecureBlackbox HTTPS client errors that are reported as timestamp-server
                        // problems. Any other exception gets the generic ASiC failure text.
                        if (Util.IsProviderException_Cancelled(InvokeDataEx.OutputException))
                        {
                            Logger.Log("Chyba je pouze informativni. Uzivatel zrusil podpisovani", Logger.Verbosity.ALL);
                            _errorBase = QuameLor.Core.Properties.Resources.Error_Sign_Cancelled;
                        }
                        else if (Util.IsProviderException_WrongPIN(InvokeDataEx.OutputException))
                        {
                            Logger.Log("Chyba je pouze informativni. Uzivatel zadal chybny PIN", Logger.Verbosity.ALL);
                            _errorBase = QuameLor.Core.Properties.Resources.Error_Sign_WrongPIN;
                        }
                        else if (InvokeDataEx.OutputException is SBHTTPSClient.EElHTTPSConnectionShutdownError
                          || InvokeDataEx.OutputException is SBHTTPSClient.EElHTTPSClientError)
                        {
                            Logger.Log("Chyba je pouze informativni. Problem s TS", Logger.Verbosity.ALL);

                            _errorBase = UiMessages.Error_ASiC_Failed_TS;
                        }
                        else
                        {
                            _errorBase = UiMessages.Error_ASiC_Failed;
                        }
                        
                        // The error is always logged. The dialog is skipped only for WebAPI data
                        // whose ErrorsAllowed is false.
                        if (_inputData == null || _inputData.ErrorsAllowed)
                            Util.InvokeDetailedMessage(this, _errorBase, QuameLor.Core.Properties.Resources.Error,
                              InvokeDataEx.OutputException.Message, DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        Logger.Log("Other Error during Signing", Logger.Verbosity.ALL);
                        if (_inputData == null || _inputData.ErrorsAllowed)
                            Util.ShowMessage(this, UiMessages.Error_ASiC_Failed, QuameLor.Core.Properties.Resources.Error,
                              MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // Every failure that produced no output file, with or without an exception, is
                    // recorded as ERROR_WEBAPI_CANNOT_CREATE.
                    if (_inputData?.SigLogInfo != null)
                        _inputData.SigLogInfo.DetailedResult = WebAPIDetailedResult.ERROR_WEBAPI_CANNOT_CREATE;
                }
                else
                {
                    // A null sigParams counts as no timestamp.
                    bool doTimestamp = sigParams != null && sigParams.AddTimestamp;

                    if (_inputData != null)
                    {
                        _inputData.SignedOutputFile = InvokeDataEx.OutputFile;
                        if (_inputData.SigLogInfo != null)
                        {
                            _inputData.SigLogInfo.UsedTS = doTimestamp;
                            _inputData.SigLogInfo.DetailedResult = WebAPIDetailedResult.OK;
                        }
                    }

                    // Success messages depend on CurrentSettings.MessagesAllowed and not on the
                    // task's ErrorsAllowed flag.
                    if (CurrentSettings.MessagesAllowed)
                    {
                        string _message;
                        // An ASICS_T container gets the standalone-timestamp text, which has no
                        // certificate name. Other types put the signing certificate's display name
                        // into the timestamped or the plain success text.
                        if (InvokeDataEx.InputASiCType == WebAPISignData.ASiCSignatureType.ASICS_T)
                        {
                            _message = UiMessages.Message_ASiC_StandaloneTS_Successfull;
                        }
                        else
                        {
                            _message = string.Format(doTimestamp ? UiMessages.Message_ASiC_TS_Successfull :
                                UiMessages.Message_ASiC_Successfull, InvokeDataEx.SigningCertificate.GetCertDisplayName());
                        }

                        Util.ShowMessage(this, _message, UiMessages.Message, 
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // Maps the container type onto the record's SigType: ASICE becomes ASiC, ASICS
                    // becomes ASiC_S, and every other value, ASICS_T included, becomes ASiC_T.
                    SignatureProperties CalculatedSigProps = new SignatureProperties() { AddTimestamp = doTimestamp };

                    if (InvokeDataEx.InputASiCType == WebAPISignData.ASiCSignatureType.ASICE)
                    {
                        CalculatedSigProps.SigType = SignatureType.ASiC;
                    }
                    else if (InvokeDataEx.InputASiCType == WebAPISignData.ASiCSignatureType.ASICS)
                    {
                        CalculatedSigProps.SigType = SignatureType.ASiC_S;
                    }
                    else
                    {
                        CalculatedSigProps.SigType = SignatureType.ASiC_T;
                    }
				
                    // Without sign-log info the record is saved under an empty file name. The
                    // returned record is then attached back to the sign log, if there is one.
                    SignRecord _record = SignRecord.SaveSignRecord(_inputData?.SigLogInfo != null ? _inputData.SigLogInfo.InputFileName : string.Empty, 
                                                                   InvokeDataEx.SigningCertificate, 
                                                                   CalculatedSigProps);

                    _inputData?.SigLogInfo?.SetSignRecord(_record);
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown in the branches above, such as while showing messages
                // or saving the record. The container type is logged only when the input data is
                // known.
                Logger.Log("ASiC signing failed. Type: " +
                    (_inputData == null ? string.Empty : _inputData.ASiCType.ToString())
                    + ".\nError: " + ex.ToString(), Logger.Verbosity.ALL);

                if (_inputData != null && _inputData.SigLogInfo != null)
                {
                    _inputData.SigLogInfo.EndSigning();
                    _inputData.SigLogInfo.DetailedResult = WebAPIDetailedResult.ERROR_WEBAPI_CANNOT_CREATE;
                }

                if (_inputData == null || _inputData.ErrorsAllowed)
                {
                    new DetailedMessage(UiMessages.Error_ASiC_Failed, QuameLor.Core.Properties.Resources.Error, ex.ToString(),
                        DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand).ShowDialog(this, true, null);
                }
            }
            finally
            {
                // Runs after success, after failure and after the catch block, so the batch always
                // moves on or the form closes.
                CloseWhenBatchDone(_inputData);
            }
        }
        #endregion

        #region CloseWhenBatchDone

        /// <summary>
        /// Called when the WebAPI call is completed or failed.
        /// A document that is part of a batch is finished asynchronously and the batch work goes on,
        /// otherwise the form is closed.
        /// </summary>
        /// <param name="apiData"></param>
        void CloseWhenBatchDone(WebAPISignData apiData)
        {
            // Bundles the task data and this form so that the callback passed to FinishAsync can
            // reach both after this method has returned.
            SignDataReleaseClosure _form = new SignDataReleaseClosure();
            _form.SignData = apiData;
            _form.Form = this;

            if (_form.SignData != null)
            {
                // A batch item is finished asynchronously with ReleaseBatchTask as its callback.
                // The early return keeps the form open for later tasks.
                if (_form.SignData.IsPartOfBatch)
                {
                    _form.SignData.FinishAsync(this, null, new Action(_form.ReleaseBatchTask));
                    return;
                }
            }

            // Reached when apiData is null or the item is not part of a batch.
            DialogResult = DialogResult.Ignore; //IGNORE receiving app is going to delete our temp files on TempFiles folder in AppData
            Close();
        }
        #endregion CloseWhenBatchDone

        #region SwitchTasks
        /// <summary>
        /// Downloads the batch task list on a BackgroundWorker. BatchProgressClosure receives
        /// progress and completion events, and its RequestCancel is the cancel callback for the
        /// wait screen. DoWork receives BatchData as its argument.
        /// </summary>
        void LoadBatchList(WebAPIBatchData apiData)
        {
            BatchProgressClosure _progress = new BatchProgressClosure();
            _progress.Form = this;
            _progress.BatchData = apiData;

            try
            {
                BatchDownloadWorkClosure _work = new BatchDownloadWorkClosure();
                // The download work starts with a progress count of zero.
                _work.progressCount = 0;

                BackgroundWorker _BW = new BackgroundWorker();

                _BW.DoWork += new DoWorkEventHandler(_work.DownloadBatchWork);
                _BW.ProgressChanged += new ProgressChangedEventHandler(_progress.OnProgressChanged);
                _BW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_progress.OnWorkCompleted);

                // The wait screen is opened before the worker starts, so it is already showing
                // when the first progress or completion event arrives.
                WaitForTask(UiMessages.WebAPI_Downloading_BatchList, true, new Func<bool>(_progress.RequestCancel));

                if (_progress.BatchData.Cached)
                {
                    // ProgressChanged events are raised only for cached batch data, because
                    // progress reporting is switched on only in that case.
                    _BW.WorkerReportsProgress = true;
                }

                // BatchData is passed as the argument that the DoWork handler receives.
                _BW.RunWorkerAsync(_progress.BatchData);
            }
            catch (Exception ex)
            {
                // This catch covers only the setup above. Exceptions thrown inside DoWork reach
                // the RunWorkerCompleted handler through the BackgroundWorker instead of coming
                // here.
                Logger.Log("Batch of documents failed.\nMessage: " + ex.ToString(), Logger.Verbosity.ALL);
                DialogResult _dr = new DetailedMessage(QuameLor.Core.Properties.Resources.Error_CUS_External_LoadingPDF, QuameLor.Core.Properties.Resources.Error,
                      ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand).ShowDialog(this, false, null);

                // The failure is recorded as ERROR_WEBAPI_BATCH_CANNOT_GET_TASK after the user
                // closes the dialog.
                _progress.BatchData.SigLogInfo.DetailedResult = WebAPIDetailedResult.ERROR_WEBAPI_BATCH_CANNOT_GET_TASK;
            }
        }

        /// <summary>
        /// Clears the previous document from the view, fetches the next batch task, and sends it to
        /// text signing or visual signing. It rejects tasks with no input or a wrong format, and it
        /// skips unknown task types by calling itself again.
        /// </summary>
        void ProcessNextTask()
        {
            CleanUp(true);
            ShowDocumentView(true);
            signatureProperties = null;

            WebAPITask nextTask = null;
            WebAPIBatchData apiData = WebApiData as WebAPIBatchData;

            try
            {
                // Cancellation is checked before fetching, so a batch cancelled by the user or by
                // an error closes with ERROR_WEBAPI_BATCH_CANCELLED.
                if (apiData.Cancelled)
                {
                    Logger.Log("The batch job cancelled by user, or because of an error", Logger.Verbosity.ALL);

                    FinishWithResult(WebAPIDetailedResult.ERROR_WEBAPI_BATCH_CANCELLED);
                    return;
                }

                Logger.Log("Starting to fetch the next task: ", Logger.Verbosity.ALL);

                nextTask = apiData.GetNextTask();
            }
            catch (Exception ex)
            {
                Logger.Log("Batch of documents: GetNextTask() failed..\nMessage: " + ex.ToString(), Logger.Verbosity.ALL);

                // The log line is always written. The message box appears unless the batch data
                // exists and has ErrorsAllowed set to false.
                if (apiData == null || apiData.ErrorsAllowed)
                {
                    DialogResult _dr = Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_WebAPI_Batch_FailedToGetNextTask, QuameLor.Core.Properties.Resources.Error,
                          MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                FinishWithResult(WebAPIDetailedResult.ERROR_WEBAPI_BATCH_CANCELLED);
                return;
            }

            // A null task means no task is available yet. While the list is still downloading, the
            // form reports that it is ready and shows a wait screen with ConfirmWebApiClose as its
            // cancel check; otherwise the batch closes with OK.
            if (nextTask == null)
            {
                Logger.Log("Finishing batch job..", Logger.Verbosity.ALL);

                if (apiData.IsDownloading)
                {
                    Logger.Log("Document data will be fetched..", Logger.Verbosity.ALL);

                    apiData.ReportProcessingAvailable();

                    WaitForTask(UiMessages.WebAPI_Downloading_Document, true, new Func<bool>(ConfirmWebApiClose));
                }
                else
                {
                    Logger.Log("Batch job successfully locally prepared. Ignoring detailed result since not yet uploaded.", Logger.Verbosity.ALL);

                    FinishWithResult(WebAPIDetailedResult.OK);
                }
                return;
            }



            // Signing
            if (nextTask.Data is WebAPISignData)
            {
                // The closure keeps the form and the sign data together for the release callback
                // that FinishAsync runs later.
                SignDataTaskClosure _signTask = new SignDataTaskClosure();
                _signTask.Form = this;
                _signTask.SignData = nextTask.Data as WebAPISignData;

                // An empty input records ERROR_WEBAPI_NO_INPUT and finishes the item with
                // ReleaseSignedTask. An unknown format records ERROR_WEBAPI_UNKNOWN_FORMAT and
                // uses ReleaseSignedTaskOnError instead.
                if (String.IsNullOrEmpty(_signTask.SignData.Input))
                {
                    _signTask.SignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.ERROR_WEBAPI_NO_INPUT;
                    Logger.Log("FinishBatchWork: No input file", Logger.Verbosity.ALL);

                    if (_signTask.SignData == null || _signTask.SignData.ErrorsAllowed)
                    {
                        DialogResult _dr = Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_CUS_External_NoInput,
                                                            Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error),
                                                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    _signTask.SignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.ERROR_WEBAPI_NO_INPUT;

                    _signTask.SignData.FinishAsync(this, null, new Action(_signTask.ReleaseSignedTask));
                    return;
                }
                else if (_signTask.SignData.InputFormat == WebAPIData.IOFormat.UNKNOWN)
                {
                    _signTask.SignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.ERROR_WEBAPI_UNKNOWN_FORMAT;
                    Logger.Log("FinishBatchWork: Unknown format for input file input: " + _signTask.SignData.InputFormat + "- not signing..", Logger.Verbosity.ALL);

                    if (_signTask.SignData == null || _signTask.SignData.ErrorsAllowed)
                    {
                        // The message shows InputFormatRaw, the format exactly as received,
                        // because the parsed InputFormat is only UNKNOWN here.
                        DialogResult _dr = Util.ShowMessage(this, string.Format(QuameLor.Core.Properties.Resources.Error_CUS_External_Sign_UnknownFormat,
                                                                                 _signTask.SignData.InputFormatRaw),
                                                            Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error),
                                                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    _signTask.SignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.ERROR_WEBAPI_UNKNOWN_FORMAT;

                    _signTask.SignData.FinishAsync(this, null, new Action(_signTask.ReleaseSignedTaskOnError));
                    return;
                }
                else
                {
                    // Only a task with input and a known format reaches text signing. The return
                    // leaves the form open while the signing runs.
                    StartSigningProcess_Text(_signTask.SignData);
                    return;
                }
                
            }
            // Visual
            else if (nextTask.Data is WebAPIVisualData)
            {
                VisualDataReleaseClosure _visualTask = new VisualDataReleaseClosure();
                _visualTask.Form = this;
                _visualTask.VisualData = nextTask.Data as WebAPIVisualData;

                // Visual tasks follow the same pattern: an empty input records
                // ERROR_WEBAPI_NO_INPUT and is released with ReleaseVisualTask.
                if (String.IsNullOrEmpty(_visualTask.VisualData.Input))
                {
                    Logger.Log("FinishBatchWork: No input file", Logger.Verbosity.ALL);

                    if (_visualTask.VisualData == null || _visualTask.VisualData.ErrorsAllowed)
                    {
                        DialogResult _dr = Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_CUS_External_NoInput,
                                                            Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error),
                                                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    _visualTask.VisualData.SigLogInfo.DetailedResult = WebAPIDetailedResult.ERROR_WEBAPI_NO_INPUT;

                    _visualTask.VisualData.FinishAsync(this, null, new Action(_visualTask.ReleaseVisualTask));
                    return;
                }
                else if (_visualTask.VisualData.InputFormat != WebAPIVisualData.IOFormat.PDF)
                {
                    Logger.Log("FinishBatchWork: Unknown format for input file input: " + _visualTask.VisualData.InputFormat, Logger.Verbosity.ALL);

                    if (_visualTask.VisualData == null || _visualTask.VisualData.ErrorsAllowed)
                    {
                        DialogResult _dr = Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_CUS_External_Visual_InvalidFormat,
                                                            Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Warning),
                                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    _visualTask.VisualData.SigLogInfo.DetailedResult = WebAPIDetailedResult.ERROR_WEBAPI_INVALID_FORMAT;

                    _visualTask.VisualData.FinishAsync(this, null, new Action(_visualTask.ReleaseVisualTaskOnError));
                    return;
                }

                // The area form is prepared with the input path before visual signing starts in
                // COMPLETE mode.
                AreaDataForm = new QuameLor.Core.PELDERIA.FormGetAreaData() { WebAPI_Path = _visualTask.VisualData.Input };
                StartSigningProcess_Visual(_visualTask.VisualData, ExternalVisualSignatureMode.COMPLETE);

                return;
            }


            
            // Reached only when the task data is neither sign data nor visual data. The task is
            // released and the next one is processed at once, so each unknown task in a row adds
            // one nested call.
            Logger.Log("Unknown task type: " + nextTask.Type, Logger.Verbosity.ALL);
            WebAPIBatchData batchData = WebApiData as WebAPIBatchData;

            if (batchData != null) {
                batchData.ReleaseTask();
            }

            ProcessNextTask();
        }

        /// <summary>
        /// Stores the final result on the WebAPI sign log and closes the form. Callers return right
        /// after calling it.
        /// </summary>
        public void FinishWithResult(WebAPIDetailedResult res)
        {
            WebApiData.SigLogInfo.DetailedResult = res;
            base.DialogResult = DialogResult.Ignore; //ignore tells the receiving app that the batch processing has ended - it will delete App's temp directory
            Close();
        }
        #endregion SwitchTasks

        #region Start folder
        /// <summary>
        /// Returns the folder at index when it exists on disk; otherwise it returns the user's
        /// Personal folder. Example: for folders ["C:\Docs\"] and index 0, the trailing separator
        /// is removed, giving "C:\Docs", which is returned if that directory exists. A null array,
        /// an index of -1 or an index of 1 gives the Personal folder.
        /// </summary>
        string GetStartFolder(string[] folders, int index)
        {
            string startFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (folders != null && index >= 0 && folders.Length > index)
            {
                string folder = folders[index];
                if (folder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    folder = folder.Substring(0, folder.Length - 1);
                }

                if (System.IO.Directory.Exists(folder))
                {
                    startFolder = folder;
                }
            }

            return startFolder;
        }
        #endregion Start folder

        #region WndProc
        /// <summary>
        /// WM_COPYDATA messages are handled here and not passed on to base.WndProc. Every other
        /// message goes through the normal form processing.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_COPYDATA = 0x004A;

            if (m.Msg == WM_COPYDATA)
            {
                // LParam points to the sender's copy-data structure, and its lpData is read as a
                // UTF-16 string.
                NativeMessages.CopyDataPayload payload = (NativeMessages.CopyDataPayload)Marshal.PtrToStructure(m.LParam, typeof(NativeMessages.CopyDataPayload));
                string text = Marshal.PtrToStringUni(payload.lpData);
                return;
            }

            base.WndProc(ref m);
        }
        #endregion WndProc
    }
}
