/*
 * Coordinates a batch signing request. The constructor reads batch-wide options from the task XML:
 * caching and thread limit, stamp image, visual text and params, empty-field signing, confirmation
 * mode and PIN cache mode. DownloadInput then loads a second XML that lists the individual signing
 * tasks. Those task elements become WebAPITask objects lazily and wait in a queue capped at
 * maxConcurrentTasks. A consumer calls GetNextTask to peek at the head, works on it, then calls
 * ReleaseTask, which dequeues the task, records its result and loads the next element.
 * GetOverallResult folds the recorded per-task results into one batch result.
 */
using QuameLor.Core.ClassExtensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData;
using static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData;
using static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualData;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPIBatchData: WebAPISigningData
    {
        public const Boolean CERTIFICATE_SUBSTITUTION_SUPPORTED = false;

        private Boolean cached = false;
        private Boolean cancelled = false;
        /// <summary>
        /// Backing delegate for OnTaskDownloaded. The event accessors replace it atomically, and
        /// TryDownloadNextInputXMLAndQueueTask invokes it.
        /// </summary>
        private TaskDownloadedHandler onTaskDownloaded = null;
        private Boolean signingConfirmed = false;
        /// <summary>
        /// Stays None unless the constructor finds exactly one confirmation-mode element or the
        /// CFSO/ZENSAVIK case applies.
        /// </summary>
        private eBatchConfirmationMode confirmationMode = eBatchConfirmationMode.None;
        private Boolean signEmptyField = false;

        public WebAPIVisualTextData VisualTextData = null;
        public WebAPIVisualParams VisualParams = null;
        public WebAPICFSOFirstSignatureAttributes CFSOFirstSignatureAttributes = null;

        public String ImageSource = null;
        public eImageType ImageType = eImageType.None;
        /// <summary>
        /// Path of the temp copy made by PrepareImage. It is null when no image was requested or
        /// preparing it failed.
        /// </summary>
        private String processedImageLocalFile = null;

        /// <summary>
        /// Counts the tasks handed out by GetNextTask. It starts at -1, so the first call makes it
        /// 0, and ReleaseTask does nothing while it is still negative.
        /// </summary>
        private Int32 currentTask = -1;
        private ePinCacheMode pinCacheMode = ePinCacheMode.InstanceBased;
        private Boolean pinCacheModeExplicit = false;

        /// <summary>
        /// One task at a time by default; only the cached branch of the constructor raises it.
        /// </summary>
        private readonly Int32 maxConcurrentTasks = 1;
        /// <summary>
        /// Holds loaded tasks in input order. The head is the task being worked on, and it stays
        /// queued until ReleaseTask dequeues it.
        /// </summary>
        private ConcurrentQueue<WebAPITask> queuedTasks = null;
        /// <summary>
        /// Accepted signing task elements from the batch input XML, in document order; null until
        /// DownloadInput runs.
        /// </summary>
        private List<XmlElement> undownloadedInputXMLs = null;

        /// <summary>
        /// Index of the last element taken by TryDownloadNextInputXMLAndQueueTask. It starts at -1,
        /// so index + 1 is always the next element to load.
        /// </summary>
        private Int32 currentlyDownloadingInputXMLIndex = -1;

        /// <summary>
        /// Appended by ReleaseTask in release order and read by GetOverallResult.
        /// </summary>
        private List<KeyValuePair<string, WebAPIDetailedResult>> resultsPerTask = null;  // TaskID, ResultOfTask

        public WebAPIBatchData(XmlElement task, Boolean isPartOfBatch, WebAPIBatchData parent) : base(task, isPartOfBatch, parent)
        {
            this.SignEmptyField = false;

            this.ParseInput();

            this.Cached = task.GetFirstChildWithName(Constants.WebAPI.InputXMLElements.Common.CACHED) != null;
            if (this.Cached)
            {
                this.Log(format: Constants.WebAPI.Log.CACHED_SIGNING_REQUESTED);
                // The machine-wide registry value is read first, and the per-user value only when
                // the machine value is missing (-1).
                var maxThreads = (Int32)Helpers.Util.Registry_GetValue_Safe(
                    keyPath: Constants.Registry.Keys.Machine.SIGNER,
                    valueName: Constants.Registry.Names._BatchMaxThreads,
                    defaultValue: -1);

                if (maxThreads == -1)
                    maxThreads = (Int32)Helpers.Util.Registry_GetValue_Safe(
                        keyPath: Constants.Registry.Keys.User.SIGNER,
                        valueName: Constants.Registry.Names._BatchMaxThreads,
                        defaultValue: -1);

                // Zero, negative or unset values fall back to 5. For example, a machine value of 0
                // skips the user lookup and still gives 5 concurrent tasks.
                this.maxConcurrentTasks = maxThreads > 0 ? maxThreads : 5;
            }
            Logger.Log($"Batch max threads: {this.maxConcurrentTasks}", verbosity: Logger.Verbosity.DEFAULT);

            this.queuedTasks = new ConcurrentQueue<WebAPITask>();
            this.resultsPerTask = new List<KeyValuePair<string, WebAPIDetailedResult>>();

            var imageXml = task.GetFirstChildWithName(Constants.WebAPI.InputXMLElements.Visual.IMAGE);
            if(imageXml != null)
            {
                try
                {
                    // ImageSource is still null when it is passed here. The element text is
                    // decoded from Base64 only when the type is not None. Exceptions are
                    // swallowed, so ImageSource stays null if decoding fails.
                    this.ImageType = ParseImageType(imageXml.GetAttribute(Constants.WebAPI.InputXMLAttributes.Visual.TYPE), this.ImageSource);
                    if (this.ImageType != eImageType.None)
                        this.ImageSource = this.Base64ToString(imageXml.InnerText);
                } 
                catch(Exception) {}
            }
            this.Log($"ImageType: {this.ImageType}, ImageSource: {Util.StringValueOrNullStr(this.ImageSource)}");
            // Runs after ImageType and ImageSource are settled, because it copies or downloads
            // from them.
            this.PrepareImage();

            var signEmptyFieldElems = task.GetElementsByTagName(Constants.WebAPI.InputXMLElements.Signing.SIGN_EMPTY_FIELD);
            // Presence alone enables it: any descendant element with this tag name turns
            // SignEmptyField on, whatever its content.
            this.SignEmptyField = signEmptyFieldElems != null && signEmptyFieldElems.Count > 0;

            if (SignEmptyField)
                this.Log(Constants.WebAPI.Log.SIGN_EMPTY_FIELD);

            var textData = task.GetFirstChildWithName(Constants.WebAPI.InputXMLElements.Visual.TEXT);
            if (textData != null)
                this.VisualTextData = new WebAPIVisualTextData(textData);

            var paramsXml = task.GetFirstChildWithName(Constants.WebAPI.InputXMLElements.Visual.PARAMS);
            if (paramsXml != null)
                this.SetVisualParams(new WebAPIVisualParams(paramsXml));
            
            var cfsoFirstSigAttrs = task.GetFirstChildWithName(Constants.WebAPI.InputXMLElements.Signing.SignatureAttributes.PREPARE_CFSO_FIRST_SIGNATURE);
            // With the CFSO first-signature element in ZENSAVIK mode, the batch needs no
            // confirmation and is marked confirmed up front. Otherwise the confirmation-mode
            // element decides.
            if (cfsoFirstSigAttrs != null && Constants.Common.SpecMode == SpecialMode.ZENSAVIK)
            {
                this.ConfirmationMode = eBatchConfirmationMode.None;
                this.SetSigningConfirmed(true);
            }
            else
            {
                var confirmationModel = task.GetElementsByTagName(Constants.WebAPI.InputXMLElements.Common.BATCH_CONFIRMATION_MODE);
                if (confirmationModel != null)
                {
                    // Only exactly one element is honoured; none or several leave the mode at
                    // None. A single element defaults to using the first confirmation, and a mode
                    // attribute equal to FirstOnly, in any letter case, switches to asking the
                    // user.
                    if (confirmationModel.Count == 1)
                    {
                        this.ConfirmationMode = eBatchConfirmationMode.FirstOnly_UseFirst;

                        String mode = ((XmlElement)confirmationModel[0]).GetAttribute(Constants.WebAPI.InputXMLAttributes.Common.MODE);
                        if (Constants.WebAPI.BatchConfirmationModeValues.FirstOnly.EqualsIgnoreCase(mode))
                            this.ConfirmationMode = eBatchConfirmationMode.FirstOnly_AskUser;
                    }
                }
            }
            Log($"ConfirmationMode: {this.ConfirmationMode}");
            
            {
                var pinCacheModeXml = task.GetElementsByTagName(Constants.WebAPI.InputXMLElements.Common.PIN_CACHE_MODE);
                if (pinCacheModeXml != null)
                {
                    if (pinCacheModeXml.Count > 0)
                    {
                        // Only the first element counts, and its mode attribute is parsed
                        // case-insensitively. The explicit flag is set only on a successful parse,
                        // so an unknown value keeps InstanceBased and reports it as not explicit.
                        if (Enum.TryParse<ePinCacheMode>(((XmlElement)pinCacheModeXml[0]).GetAttribute(Constants.WebAPI.InputXMLAttributes.Common.MODE), true, out var mode))
                        {
                            this.PinCacheMode = mode;
                            this.PinCacheModeExplicit = true;
                        }
                    }
                }
            }

            // Checked last, once every option above is known.
            if (this.NoGUIRequested)
                this.CheckNoGUICompliance();
        }

        /// <summary>
        /// Invoked by DownloadInput once the batch input stream is open and before it is parsed.
        /// </summary>
        public delegate void BatchInputXMLObtained();
        public BatchInputXMLObtained OnBatchInputXMLObtained = null;

        public delegate void TaskDownloadedHandler(object sender, WebAPITask task);

        public Boolean Cached { get { return this.cached; } private set { this.cached = value; } }

        public Int32 TotalTaskCount => this.undownloadedInputXMLs != null ? this.undownloadedInputXMLs.Count : 0;

        /// <summary>
        /// True while more tasks remain to be handed out. With 3 tasks, currentTask values -1, 0
        /// and 1 give true and 2 gives false. Before DownloadInput both sides are -1, so it is
        /// false.
        /// </summary>
        public Boolean IsDownloading => this.currentTask < this.TotalTaskCount - 1;
        public Boolean Cancelled { get { return this.cancelled; } private set { this.cancelled = value; } }

        public event TaskDownloadedHandler OnTaskDownloaded
        {
            // Adds the handler without a lock. The combined delegate is swapped in with
            // CompareExchange, and the loop retries if another thread changed the field between
            // the read and the swap.
            add { TaskDownloadedHandler OnTaskDownloadedPrev, OnTaskDownloadedNew; do { OnTaskDownloadedPrev = this.onTaskDownloaded; OnTaskDownloadedNew = (TaskDownloadedHandler)Delegate.Combine(OnTaskDownloadedPrev, value); } while (OnTaskDownloadedPrev != System.Threading.Interlocked.CompareExchange(ref this.onTaskDownloaded, OnTaskDownloadedNew, OnTaskDownloadedPrev)); }
            // Same compare-and-swap retry as add, but removing the handler.
            remove { TaskDownloadedHandler OnTaskDownloadedPrev, OnTaskDownloadedNew; do { OnTaskDownloadedPrev = this.onTaskDownloaded; OnTaskDownloadedNew = (TaskDownloadedHandler)Delegate.Remove(OnTaskDownloadedPrev, value); } while (OnTaskDownloadedPrev != System.Threading.Interlocked.CompareExchange(ref this.onTaskDownloaded, OnTaskDownloadedNew, OnTaskDownloadedPrev)); }
        }

        /// <summary>
        /// Invoked around each task's download or preparation in
        /// TryDownloadNextInputXMLAndQueueTask, with that task's data.
        /// </summary>
        public delegate void TaskLoadingStart(WebAPIBatchData sender, WebAPIData data);
        public delegate void TaskLoadingEnd(WebAPIBatchData sender, WebAPIData data);
        public TaskLoadingStart OnTaskLoadingStart = null;
        public TaskLoadingEnd OnTaskLoadingEnd = null;
        public Boolean SigningConfirmed { get { return this.signingConfirmed; } private set { this.signingConfirmed = value; } }
        public eBatchConfirmationMode ConfirmationMode { get { return this.confirmationMode; } private set { this.confirmationMode = value; } }
        public Boolean SignEmptyField { get { return this.signEmptyField; } private set { this.signEmptyField = value; } }
        public ePinCacheMode PinCacheMode { get { return this.pinCacheMode; } private set { this.pinCacheMode = value; } }
        public Boolean PinCacheModeExplicit { get { return this.pinCacheModeExplicit; } private set { this.pinCacheModeExplicit = value; } }

        /// <summary>
        /// Turns ImageSource into a local temp file named by a new GUID with the source's
        /// extension. A local path is copied and a URL is downloaded and written. Failures are
        /// logged and leave processedImageLocalFile null.
        /// </summary>
        private void PrepareImage()
        {
            var tempFile = Util.GetTempFile(Util.CreateGUIDString(), Util.ExtractExtension(this.ImageSource));
            if (this.ImageType == eImageType.Local)
            {
                try
                {
                    this.Log(format: Constants.WebAPI.Log.PREPARING_IMAGE);
                    System.IO.File.Copy(this.ImageSource, tempFile, true);
                    this.processedImageLocalFile = tempFile;
                }
                catch (Exception e) { this.Log(format: Constants.WebAPI.Log.PREPARING_IMAGE_FAILURE + e.ToString()); this.processedImageLocalFile = null; }
            }
            else if (this.ImageType == eImageType.URL)
            {
                try
                {
                    var bytes = this.DownloadFromUrl(this.ImageSource);
                    if (bytes != null)
                    {
                        System.IO.File.WriteAllBytes(tempFile, bytes);
                        this.processedImageLocalFile = tempFile;
                    }
                }
                catch (Exception e) { this.Log(format: Constants.WebAPI.Log.PREPARING_IMAGE_FAILURE + e.ToString()); this.processedImageLocalFile = null; }
            }
            else if (this.ImageType == eImageType.None)
            {
                this.Log(format: Constants.WebAPI.Log.NO_IMAGE_REQUESTED);
                this.processedImageLocalFile = null;
            }

        }

        /// <summary>
        /// The batch itself fetches nothing here. Its input is loaded by DownloadInput, and each
        /// task's input by TryDownloadNextInputXMLAndQueueTask.
        /// </summary>
        public override void Download()
        {
        }

        /// <summary>
        /// Opens the batch input from a file or URL and keeps the signing task elements whose type
        /// is Individual or Centralized. It then loads tasks until the queue reaches
        /// maxConcurrentTasks or the elements run out.
        /// </summary>
        public void DownloadInput()
        {
            Logger.Indent();
            Log(Util.CallingFunctionName() + "() | Started downloading batch input XML");
            // Load input XML
            this.undownloadedInputXMLs = new List<XmlElement>();
            Stream inputXML;
            if (this.InputType == IOType.Local)
                inputXML = new FileStream(this.Input, FileMode.Open, FileAccess.Read);
            else
                inputXML = this.OpenUrlStream(this.Input);


            // A cancel that arrived while the stream was being opened stops the method here,
            // before parsing.
            if (this.Cancelled)
            {
                Logger.Log("Download cancelled", verbosity: Logger.Verbosity.DEFAULT);
                return;
            }

            if (this.OnBatchInputXMLObtained != null)
                this.OnBatchInputXMLObtained();

            Logger.Log($"Obtained batch input XML from [{(this.InputType == IOType.Local ? "local filesystem" : "url")}]: [{this.Input}]", verbosity: Logger.Verbosity.DEFAULT);

            var xmlReaderSettings = Util.CreateXMLInjectionPreventingSettings();
            // Disposing the reader also closes the file or URL stream opened above.
            xmlReaderSettings.CloseInput = true;

            using (var reader = XmlReader.Create(inputXML, xmlReaderSettings))
            {
                var doc = new XmlDocument();
                doc.Load(reader);

                var tasks = doc.GetElementsByTagName(Constants.WebAPI.InputXMLElements.Task._SIGNING_TASK);
                if (tasks != null)
                {
                    String typeStr;
                    foreach (XmlElement t in tasks)
                    {
                        typeStr = t.GetAttribute(Constants.WebAPI.InputXMLAttributes.Task.TYPE);
                        // Type matching is exact and case-sensitive. Task elements of any other
                        // type are ignored and do not count in TotalTaskCount.
                        if (Constants.WebAPI.InputXMLTaskTypes.Individual.Equals(typeStr) || Constants.WebAPI.InputXMLTaskTypes.Centralized.Equals(typeStr))
                            this.undownloadedInputXMLs.Add(t);
                    }

                    this.Log($"TOTAL BATCH TASKS: {TotalTaskCount}");

                    if (this.undownloadedInputXMLs.Count > 0)
                    {
                        // Initial fill: with 10 tasks and a limit of 5, this loads tasks 1 to 5,
                        // and ReleaseTask loads the rest one at a time. The index check ends the
                        // loop once every element was tried, even if some produced no task.
                        while (this.queuedTasks.Count < this.maxConcurrentTasks && (this.currentlyDownloadingInputXMLIndex + 1 < this.undownloadedInputXMLs.Count && !this.Cancelled))
                            this.TryDownloadNextInputXMLAndQueueTask();
                    }
                   
                }
            }

            Log("DONE DOWNLOADING BATCH INPUT XML");
            Logger.Unindent();
        }

        /// <summary>
        /// Returns the head of the queue without removing it and advances currentTask. The same
        /// task comes back again until ReleaseTask dequeues it.
        /// </summary>
        public WebAPITask GetNextTask()
        {
            if (!this.queuedTasks.IsEmpty)
            {
                this.currentTask++;

                WebAPITask task = null;

                // TryPeek can still fail if the queue was emptied after the IsEmpty check. Two
                // attempts are made, with a 100 ms pause after each failure, and null is returned
                // if both fail.
                var triesLeft = 2;
                while (triesLeft-- > 0 && !this.queuedTasks.TryPeek(out task))
                    Thread.Sleep(100);

                return task;
            }
            else
            {
                // With the queue empty and nothing left to hand out, currentTask is set to the
                // total count to mark the end of the batch.
                if (!this.IsDownloading)
                    this.currentTask = this.undownloadedInputXMLs.Count;
            }
            return null;
        }

        /// <summary>
        /// Peeks at the head task, the one last returned by GetNextTask and not yet released; null
        /// when the queue is empty.
        /// </summary>
        public WebAPIData GetCurrentTaskData()
        {
            if (!this.queuedTasks.IsEmpty)
            {
                if (this.queuedTasks.TryPeek(out var task))
                    return task.Data;
            }
            return null;
        }

        public int GetCurrentTaskIndex() => this.currentTask;

        /// <summary>
        /// Folds the per-task results into SigLogInfo.DetailedResult and returns it. A batch
        /// already marked BatchFailedToProcess keeps that. Otherwise it is BatchResultDone when
        /// every recorded task is Done, including when none were recorded, and
        /// BatchResultDoneWithErrors at the first task that is not. Without SigLogInfo it reports
        /// BatchFailedToProcess.
        /// </summary>
        public WebAPIDetailedResult GetOverallResult()
        {
            if (this.SigLogInfo != null)
            {
                if (this.SigLogInfo.DetailedResult != WebAPIDetailedResult.BatchFailedToProcess && this.resultsPerTask != null)
                {
                    this.SigLogInfo.DetailedResult = WebAPIDetailedResult.BatchResultDone;
                    foreach (var y in this.resultsPerTask)
                    {
                        if (y.Value != WebAPIDetailedResult.Done)
                        {
                            this.SigLogInfo.DetailedResult = WebAPIDetailedResult.BatchResultDoneWithErrors;
                            Log($"Task with ID: [{y.Key}], has result: [{y.Value}] which results in batch as a whole having result: [{this.SigLogInfo.DetailedResult}]");
                            break;
                        }
                    }
                }
                return this.SigLogInfo.DetailedResult;
            }
            return WebAPIDetailedResult.BatchFailedToProcess;
        }

        /// <summary>
        /// No background preparation is done for the batch as a whole, so no result is returned.
        /// </summary>
        public override WebAPIBackgroundTaskResult PrepareForProcessing()
        {
            return null;
        }

        /// <summary>
        /// Starts true so the first queued task raises OnTaskDownloaded. Each raise clears it until
        /// ReportProcessingAvailable sets it again.
        /// </summary>
        private Boolean continueOnTaskDownloaded = true;
        public void ReportProcessingAvailable()
        {
            this.continueOnTaskDownloaded = true;
        }

        public String GetProcessedImageLocalFile()
        {
            return this.processedImageLocalFile;
        }

        public void SetVisualParams(WebAPIVisualParams visualParams)
        {
            this.VisualParams = visualParams;
        }

        /// <summary>
        /// These obsolete setters write the inherited values directly.
        /// </summary>
        [Obsolete]
        public void SetSigningCertificateID(String certID)
        {
            this.SigningCertID = certID;
        }

        public void SetSigningConfirmed(Boolean confirmed)
        {
            this.SigningConfirmed = confirmed;
        }

        [Obsolete]
        public void SetReason(String reason)
        {
            this.Reason = reason;
        }

        [Obsolete]
        public void SetLocality(String locality)
        {
            this.Locality = locality;
        }

        /// <summary>
        /// Per-task data is released in ReleaseTask; the batch itself frees nothing here.
        /// </summary>
        public override void ReleaseData()
        {
        }

        /// <summary>
        /// Finishes the head task, but only after GetNextTask has run at least once. It dequeues
        /// the task, records its ID and result for GetOverallResult, releases its data and loads
        /// the next element to refill the queue.
        /// </summary>
        public void ReleaseTask()
        {
            if (this.queuedTasks != null)
            {
                if (this.currentTask >= 0)
                {
                    if (this.queuedTasks.TryDequeue(out var taskData))
                    {
                        this.resultsPerTask.Add(new KeyValuePair<string, WebAPIDetailedResult>(taskData.Data.ID, taskData.Data.SigLogInfo.DetailedResult));
                        taskData?.Data?.ReleaseData();
                        this.PrintTaskState();
                        this.TryDownloadNextInputXMLAndQueueTask();
                    }
                }
            }
        }

        /// <summary>
        /// Loads one more task if the queue has room and elements remain. The index is advanced
        /// before the task is built, so an element whose task has no data is skipped by recursing
        /// to the next one. Between the loading start and end callbacks, a URL task is downloaded
        /// and a local one prepared, and only then is it queued.
        /// </summary>
        private void TryDownloadNextInputXMLAndQueueTask()
        {
            if (this.queuedTasks.Count < this.maxConcurrentTasks)
            {
                if (this.currentlyDownloadingInputXMLIndex + 1 < this.undownloadedInputXMLs.Count)
                {
                    var downloadNextInputXML = this.undownloadedInputXMLs[++this.currentlyDownloadingInputXMLIndex];
                    // The logged number is 1-based: index 0 prints [1].
                    Logger.Log($">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> [{this.currentlyDownloadingInputXMLIndex + 1}] <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<", verbosity: Logger.Verbosity.DEFAULT);

                    var taskData = new WebAPITask(downloadNextInputXML, false, true, this);

                    if (taskData.Data == null)
                    {
                        this.TryDownloadNextInputXMLAndQueueTask();
                        return;
                    }


                    this.OnTaskLoadingStart?.Invoke(this, taskData.Data);

                    if (taskData.Data.InputType == IOType.URL)
                        taskData.Data.Download();
                    else
                        taskData.Data.PrepareForProcessing();

                    this.OnTaskLoadingEnd?.Invoke(this, taskData.Data);

                    Logger.Log($">>>>>>>>>>>>>>>>>>>> Created and queuing batch SigningTask with ID: {taskData.Data.ID}", verbosity: Logger.Verbosity.DEFAULT);

                    this.queuedTasks.Enqueue(taskData);
                    this.PrintTaskState();

                    // Only one task raises the event per ReportProcessingAvailable call. The flag
                    // is cleared before invoking, so the handler can re-arm it.
                    if (this.continueOnTaskDownloaded && this.onTaskDownloaded != null)
                    {
                        this.continueOnTaskDownloaded = false;
                        onTaskDownloaded.Invoke(this, taskData);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the IDs of the queued tasks in queue order, with placeholder text for missing
        /// entries.
        /// </summary>
        private void PrintTaskState()
        {
            if (this.queuedTasks != null)
            {
                var ids = new List<string>();
                foreach (var v in this.queuedTasks)
                {
                    if (v == null)
                        ids.Add("_taskData==null");
                    else
                    {
                        if (v.Data == null)
                            ids.Add("_taskData.Data==null");
                        else
                            ids.Add(v.Data.ID);
                    }
                }

                var logStr = new StringBuilder();
                logStr.Append("CURRENT TASK DATA:\n" + "[" + string.Join(", ", ids) + "" + "]\n");

                // The counter shows the zero-based index of the last loaded element, so with 3
                // elements it reads [0/3] after the first task.
                if (this.queuedTasks.Count > 0)
                    logStr.Append($"Downloaded IDs of tasks [{this.currentlyDownloadingInputXMLIndex}"+ $"/" + $"{this.undownloadedInputXMLs.Count}]");

                Logger.Log(logStr.ToString(), verbosity: Logger.Verbosity.DEFAULT);
                logStr.Clear();
            }
        }

        /// <summary>
        /// Only sets the flag. DownloadInput reads it before parsing and in its initial fill loop.
        /// </summary>
        public void CancelProcessing()
        {
            this.LogWarning(Constants.WebAPI.Errors.CANCELLING_TRANSACTION);
            this.Cancelled = true;
        }
    }
}
