/*
 * Represents a batch signing request: it reads the batch element's input location and the settings
 * shared by its tasks (image, text, placement, confirmation and PIN cache modes), then loads the
 * input XML and turns its sign and odw task elements into WebAPITask objects one at a time. Tasks
 * are kept in a bounded queue; the consumer peeks the head with GetNextTask, processes it, and
 * calls ReleaseTask, which records the task's result, frees its data and enqueues the next
 * element. ReportProcessingAvailable arms a one-shot OnTaskDownloaded notification for the next
 * enqueued task, and GetOverallResult folds the recorded per-task results into one batch result.
 * DownloadInput must run before the queue methods, since they read the list it builds.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;


using SBPKCS11Base;
using SBWinCertStorage;
using SBX509;
using SBPKCS7;
using SBX509Extensions;
using SBX509Logotypes;
using SBCustomCertStorage;
using SecureBlackbox.Licensing;

using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;

using System.Xml.Serialization;
using System.Text;
using static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData;
using System.Net.Http;
using System.Threading.Tasks;
using SecureBlackbox.Security;
using SecureBlackbox.X509;

using TType = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData;


namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPIBatchData : WebAPISigningData
    {
        #region Delegates
        public delegate void TaskDownloadedHandler(object sender, WebAPITask task);
        /// <summary>
        /// Raised only from EnqueueNextTask, and only when ReportProcessingAvailable has armed it;
        /// each arming yields at most one notification.
        /// </summary>
        public event TaskDownloadedHandler OnTaskDownloaded;
        public delegate void BatchInputXMLObtained();
        public delegate void TaskLoadingStart(WebAPIBatchData sender, WebAPIData data);
        public delegate void TaskLoadingEnd(WebAPIBatchData sender, WebAPIData data);
        /// <summary>
        /// Invoked by DownloadInput after the input stream is opened and the batch is not
        /// cancelled, before the XML is parsed.
        /// </summary>
        public BatchInputXMLObtained OnBatchInputXMLObtained;
        /// <summary>
        /// Invoked for each task being enqueued, before its Download or PrepareForProcessing; tasks
        /// whose Data is null are skipped without either callback.
        /// </summary>
        public TaskLoadingStart OnTaskLoadingStart;
        public TaskLoadingEnd OnTaskLoadingEnd;
        #endregion

        #region Constants
        public const bool CERTIFICATE_SUBSTITUTION_SUPPORTED = true; 

        /// <summary>
        /// Task elements of the batch input and the task types kept (sign and ODW); the batch
        /// element's own switches (cached signing, confirmation and PIN cache mode) and the
        /// visual elements shared with visual tasks.
        /// </summary>
        private const string TERM_TASK = "task";
        private const string ATTR_TYPE = "type";
        private const string TYPE_SIGN = WebAPITask.TYPE_SIGN;
        private const string TYPE_ODW = "odw";
        private const string XML_NODE_CACHED = "cached";
        private const string XML_NODE_CONFIRMATION_MODE = "batchConfirmationMode";
        private const string XML_NODE_PIN_CACHE_MODE = "pinCacheMode";
        private const string XML_ATTR_MODE = "mode";
        private const string CONFIRMATION_MODE_FIRST_ONLY = "FirstOnly";
        private const string XML_NODE_IMAGE = "imageholder";
        private const string XML_NODE_SIGN_EMPTY_FIELD = "tr_empty_signature";
        private const string XML_NODE_TEXT = "visualization";
        private const string XML_NODE_PARAMS = "stamp";
        private const string REGISTRY_BATCH_MAX_THREADS = "BatchMaxThreads";
        #endregion

        /// <summary>
        /// Reads the batch element: input, cached signing (then up to BatchMaxThreads tasks,
        /// machine setting before user setting, 5 when unset, are prepared ahead; otherwise one),
        /// the visible signature image, text and placement shared by all tasks, the confirmation
        /// mode and the PIN cache mode.
        /// </summary>
        public WebAPIBatchData(XmlElement task, bool isPartOfBatch, WebAPIBatchData parent) : base(task, isPartOfBatch, parent)
        {
            SignEmptyField = false;
            ParseInput();

            // Without cached signing only one task is prepared at a time, and the next is enqueued
            // only when ReleaseTask frees the slot.
            mCacheQueueSize = 1;
            Cached = task.GetFirstChildWithName(XML_NODE_CACHED) != null;
            if (Cached)
            {
                Log("Cached signing requested.");
                // A value of -1 marks the setting as unset. For example, a machine value of 0 is
                // not -1, so the user key is not read, and 0 is not positive, so the queue size
                // falls back to 5.
                int maxThreads = Convert.ToInt32(Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, REGISTRY_BATCH_MAX_THREADS, -1));
                if (maxThreads == -1)
                    maxThreads = Convert.ToInt32(Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, REGISTRY_BATCH_MAX_THREADS, -1));
                mCacheQueueSize = maxThreads > 0 ? maxThreads : 5;
            }
            Logger.Log($"Batch max threads: {mCacheQueueSize}", Logger.Verbosity.DEFAULT);
            mCacheQueue = new ConcurrentQueue<WebAPITask>();

            var imageXml = task.GetFirstChildWithName(XML_NODE_IMAGE);
            if (imageXml != null)
            {
                try
                {
                    // The first parse runs with ImageSource not yet set from this element and only
                    // decides whether any image type is given; the source is then base64-decoded
                    // and the type parsed again with the decoded source. Any exception here is
                    // caught, leaving ImageType and ImageSource as far as they got.
                    ImageType = WebAPIVisualData.ParseImageType(imageXml.GetAttribute(ATTR_TYPE), ImageSource);
                    if (ImageType != WebAPIVisualData.eImageType.None)
                    {
                        ImageSource = Base64ToString(imageXml.InnerText);
                        ImageType = WebAPIVisualData.ParseImageType(imageXml.GetAttribute(ATTR_TYPE), ImageSource);
                    }
                }
                catch (Exception) { }
            }
            Log($"ImageType: {ImageType}, ImageSource: {Util.StringValueOrNullStr(ImageSource)}");
            // Turns the image source into a local temporary copy that GetProcessedImageLocalFile
            // hands out.
            ProcessImage();

            // GetElementsByTagName searches all descendants, so the empty-field element enables
            // this wherever it appears under the batch element, unlike the direct-child lookups
            // used for the other settings.
            var signEmptyFieldElems = task.GetElementsByTagName(XML_NODE_SIGN_EMPTY_FIELD);
            SignEmptyField = signEmptyFieldElems != null && signEmptyFieldElems.Count > 0;

            var textData = task.GetFirstChildWithName(XML_NODE_TEXT);
            if (textData != null)
                VisualTextData = new WebAPIVisualTextData(textData);

            var paramsXml = task.GetFirstChildWithName(XML_NODE_PARAMS);
            if (paramsXml != null)
                SetVisualParams(new WebAPIVisualParams(paramsXml));

            var confirmationModeXml = task.GetElementsByTagName(XML_NODE_CONFIRMATION_MODE);
            // Exactly one confirmation element is needed; with zero or several, ConfirmationMode
            // keeps its default. With one, a mode of FirstOnly (any case) asks the user, and any
            // other or missing mode uses the first confirmation.
            if (confirmationModeXml != null && confirmationModeXml.Count == 1)
            {
                ConfirmationMode = eBatchConfirmationMode.FirstOnly_UseFirst;
                string mode = ((XmlElement)confirmationModeXml[0]).GetAttribute(XML_ATTR_MODE);
                if (CONFIRMATION_MODE_FIRST_ONLY.EqualsIgnoreCase(mode))
                    ConfirmationMode = eBatchConfirmationMode.FirstOnly_AskUser;
            }
            Log($"ConfirmationMode: {ConfirmationMode}");

            var pinCacheModeXml = task.GetElementsByTagName(XML_NODE_PIN_CACHE_MODE);
            if (pinCacheModeXml != null && pinCacheModeXml.Count > 0)
            {
                // The first matching element wins and the name match ignores case; Enum.TryParse
                // also accepts numeric strings. PinCacheModeExplicit lets callers tell a given
                // mode from the default.
                if (Enum.TryParse(((XmlElement)pinCacheModeXml[0]).GetAttribute(XML_ATTR_MODE), true, out ePinCacheMode mode))
                {
                    PinCacheMode = mode;
                    PinCacheModeExplicit = true;
                }
            }

            // Called only after every batch setting above has been read.
            if (NoGUIRequested)
                CheckNoGUICompliance();
        }

        #region Common
        /// <summary>
        /// One-shot flag: set by ReportProcessingAvailable and cleared by EnqueueNextTask just
        /// before it raises OnTaskDownloaded.
        /// </summary>
        private bool mProcessingAvailable = false;
        /// <summary>
        /// -1 before the first GetNextTask; each GetNextTask on a non-empty queue adds one, and
        /// once nothing is left to load it is set to the task count.
        /// </summary>
        private int mCurrentTaskIndex = -1;
        public bool SigningConfirmed { get; private set; }
        public eBatchConfirmationMode ConfirmationMode { get; private set; }
        public bool Cached { get; private set; }
        public bool SignEmptyField { get; private set; }
        public bool Cancelled { get; private set; }
        #endregion

        #region Visual Params
        public WebAPIVisualTextData VisualTextData;
        public WebAPIVisualParams VisualParams;
        public WebAPICFSOFirstSignatureAttributes CFSOFirstSignatureAttributes;
        public string ImageSource;
        public WebAPIVisualData.eImageType ImageType;
        private string mProcessedImageFile = "";
        #endregion

        #region Queue

        private ConcurrentQueue<WebAPITask> mCacheQueue;
        private readonly int mCacheQueueSize;

        /// <summary>
        /// Count tasks in input file.
        /// </summary>
        public int TotalTaskCount {
            get
            {
                if (mValidXmlTasks != null)
                {
                    return mValidXmlTasks.Count;
                }
                else return 0;
            }
        }
        /// <summary>
        /// True while the current index is below the last task's index. With 3 tasks, index 1 gives
        /// 1 &lt; 2, true; index 2 gives false. Before DownloadInput the count is 0, so -1 &lt; -1
        /// is false.
        /// </summary>
        public bool IsDownloading { get { return mCurrentTaskIndex < TotalTaskCount - 1; } }

        /// <summary>
        /// Built by DownloadInput; while it is null, TotalTaskCount reports 0.
        /// </summary>
        private List<XmlElement> mValidXmlTasks;
        /// <summary>
        /// Zero-based index of the last XML element turned into a task, including elements skipped
        /// because their task had no data; -1 before any.
        /// </summary>
        private int mLastXmlTaskInQueue = -1;
        /// <summary>
        /// Filled by ReleaseTask in release order, keyed by task ID, and read by GetOverallResult.
        /// </summary>
        private List<KeyValuePair<string, WebAPIDetailedResult>> mTaskResults = new List<KeyValuePair<string, WebAPIDetailedResult>>(); 
        #endregion

        #region Substitute Certificate
        private bool mWaitingForSubstituteCertificate = false;
        #endregion

        #region Lifetime
        public ePinCacheMode PinCacheMode { get; private set; }
        public bool PinCacheModeExplicit { get; private set; } 
        #endregion

        #region Termination
        /// <summary>
        /// Task requests communication with the central server to be terminated.
        /// </summary>
        public bool TerminationRequested { get; private set; }
        /// <summary>
        /// If a termination of communication with the central server was request by the task, this result will be used instead of the actual result.
        /// </summary>
        public WebAPIDetailedResult TerminationResult { get; private set; }
        #endregion

        #region Helper Functions
        private void ProcessImage()
        {
            // The temporary name is a new GUID with the extension taken from ImageSource, so the
            // copy keeps the image's file type.
            string tempFile = Util.GetTempFile(Util.CreateGUIDString(false), Util.ExtractExtension(ImageSource, false), true);
            if (ImageType == WebAPIVisualData.eImageType.Local)
            {
                try
                {
                    Log("Obtaining the visible signature image from local file...");
                    File.Copy(ImageSource, tempFile, true);
                    mProcessedImageFile = tempFile;
                }
                catch (Exception ex)
                {
                    Log("Copying the image failed with error: " + ex.ToString());
                    mProcessedImageFile = "";
                }
            }
            else if (ImageType == WebAPIVisualData.eImageType.URL)
            {
                try {
                    // A null download result leaves mProcessedImageFile unchanged; on any failure
                    // it is reset to an empty string, which callers receive as "no image".
                    byte[] inputImageData = DownloadFromUrl(ImageSource, null);
                    if (inputImageData != null)
                    {
                        File.WriteAllBytes(tempFile, inputImageData);
                        mProcessedImageFile = tempFile;
                    }
                } catch (Exception ex)
                {
                    Log("Obtaining the image by HTTP URL failed with error: " + ex.ToString());
                    mProcessedImageFile = "";
                }
            }
            else if (ImageType == WebAPIVisualData.eImageType.None) {
                Log("No visible signature image specified. ");
                mProcessedImageFile = "";
            }  
        }
        #endregion

        #region Processing
        /// <summary>
        /// Batch input is loaded through DownloadInput instead; the batch element has nothing to
        /// download here.
        /// </summary>
        public override void Download() { }

        public void DownloadInput()
        {
            Logger.Indent();
            Log("Downloading input...");

            // Reset on every call, so a repeated call restarts task selection from an empty list.
            mValidXmlTasks = new List<XmlElement>();
            Stream inputStream;
            if (InputType == IOType.Local)
            {
                inputStream = new FileStream(Input, FileMode.Open, FileAccess.Read);
            } else
            {
                inputStream = OpenInputUrlStream(Input);
            }

            // Cancellation is checked only after the stream is opened; the stream is disposed and
            // the task list stays empty.
            if (Cancelled)
            {
                inputStream?.Dispose();
                Logger.Log("Cancelled, won't download input.", Logger.Verbosity.DEFAULT);
                return;
            }

            if (OnBatchInputXMLObtained != null) OnBatchInputXMLObtained();

            Logger.Log("Input downloaded from " + (InputType == IOType.Local ? "local drive" : "URL") + " to local cache.", Logger.Verbosity.DEFAULT);

            var settings = Util.CreateXMLInjectionPreventingSettings();
            // CloseInput makes disposing the reader also close the input stream opened above.
            settings.CloseInput = true;
            using (XmlReader reader = XmlReader.Create(inputStream, settings))
            {
                XmlDocument xmlInput = new XmlDocument();
                xmlInput.Load(reader);

                // Task elements are found at any depth in document order. Types are compared
                // case-sensitively, and elements with any other type are dropped, so they never
                // count toward TotalTaskCount.
                XmlNodeList xmlTasks = xmlInput.GetElementsByTagName(TERM_TASK);
                if (xmlTasks != null)
                {
                    foreach (XmlElement item in xmlTasks)
                    {
                        string taskType = item.GetAttribute(ATTR_TYPE);
                        if (TYPE_ODW.Equals(taskType) || TYPE_SIGN.Equals(taskType))
                        {
                            mValidXmlTasks.Add(item);
                        }                        
                    }

                    Log("Input contains " + TotalTaskCount + " tasks to be processed.");

                    if (mValidXmlTasks.Count > 0)
                    {
                        // Initial fill up to the queue size; each EnqueueNextTask call runs the
                        // task's Download or PrepareForProcessing before returning. Cancellation
                        // stops further filling.
                        while (mCacheQueue.Count < mCacheQueueSize && mLastXmlTaskInQueue + 1 < mValidXmlTasks.Count && !Cancelled)
                        {
                            EnqueueNextTask();
                        }
                    }
                }
            }

            Log("Input processing finished.");
            Logger.Unindent();
        }

        /// <summary>
        /// Peeks rather than dequeues: the task stays at the head until ReleaseTask, so two calls
        /// without a release return the same task while the index advances twice.
        /// </summary>
        public WebAPITask GetNextTask()
        {
            if (!mCacheQueue.IsEmpty)
            {
                mCurrentTaskIndex++;

                WebAPITask task = null;
                int tryout = 2;
                // Two peek attempts, each followed by a 100 ms sleep on failure, so the method
                // waits up to about 200 ms before returning null.
                while (tryout-- > 0)
                {
                    if (mCacheQueue.TryPeek(out task))
                    {
                        break;
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }                

                return task;
            }
            else
            {
                // An empty queue with nothing left to load moves the index to the task count;
                // otherwise null only means the next task is not queued yet.
                if (!IsDownloading)
                {
                    mCurrentTaskIndex = mValidXmlTasks.Count;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the head task's data, the one GetNextTask last handed out, or null when the
        /// queue is empty.
        /// </summary>
        public WebAPIData GetCurrentTaskData()
        {
            if (!mCacheQueue.IsEmpty)
            {
                if (mCacheQueue.TryPeek(out var task))
                {
                    return task.Data;
                }                
            }
            return null;
        }
        public int GetCurrentTaskIndex()
        {
            return mCurrentTaskIndex;
        }

        public WebAPIDetailedResult GetOverallResult()
        {
            if (SigLogInfo != null)
            {
                // A batch already marked BatchFailedToProcess keeps that result. Otherwise the
                // result is BatchResultDone unless some recorded task result is not None. For
                // example, results [None, X, None] give BatchResultDoneWithErrors, found at the
                // second entry, where the loop stops. No recorded results give BatchResultDone.
                if (SigLogInfo.DetailedResult != WebAPIDetailedResult.BatchFailedToProcess && mTaskResults != null)
                {
                    SigLogInfo.DetailedResult = WebAPIDetailedResult.BatchResultDone;

                    foreach (var pair in mTaskResults)
                    {
                        if (pair.Value != WebAPIDetailedResult.None)
                        {
                            SigLogInfo.DetailedResult = WebAPIDetailedResult.BatchResultDoneWithErrors;
                            Log("Batch '" + pair.Key + "' finished with error: " + pair.Value + ";\nSetting overall result of the batch: " + SigLogInfo.DetailedResult);
                            break;
                        }
                    }
                }                 

                return SigLogInfo.DetailedResult;
            }
            else
            {
                // Without SigLogInfo the batch is reported as failed to process.
                return WebAPIDetailedResult.BatchFailedToProcess;
            }
        }

        #endregion

        #region Client-Work
        /// <summary>
        /// The batch element has no background work of its own; its tasks are prepared as they are
        /// enqueued.
        /// </summary>
        public override WebAPIBackgroundTaskResult PrepareForProcessing()
        {
            return null;
        }
        #endregion

        #region Client-API
        /// <summary>
        /// Arms OnTaskDownloaded for the next task that EnqueueNextTask adds.
        /// </summary>
        public void ReportProcessingAvailable()
        {
            mProcessingAvailable = true;
        }

        /// <summary>
        /// Returns an empty string when no image was given or obtaining it failed.
        /// </summary>
        public string GetProcessedImageLocalFile()
        {
            return mProcessedImageFile;
        }

        public void SetVisualParams(WebAPIVisualParams visualParams) {
            VisualParams = visualParams;
        }

        [Obsolete]
        public void SetSigningCertificateID(string certID)
        {
            SigningCertID = certID;
        }

        public void SetSigningConfirmed(bool confirmed)
        {
            SigningConfirmed = confirmed;
        }
        #endregion

        #region Memory Management
        /// <summary>
        /// The batch itself holds nothing to release here; each task's data is released in
        /// ReleaseTask.
        /// </summary>
        public override void ReleaseData() {
        }

        public void ReleaseTask()
        {
            if (mCacheQueue != null)
            {
                // Nothing is dequeued before the first GetNextTask, so the head task is released
                // only after it has been handed out.
                if (mCurrentTaskIndex >= 0)
                {
                    if (mCacheQueue.TryDequeue(out var task))
                    {
                        // The result is recorded before the task's data is released, and the freed
                        // slot is refilled at once. For example, a full queue of 5 drops to 4,
                        // then the next XML task is enqueued.
                        mTaskResults.Add(new KeyValuePair<string, WebAPIDetailedResult>(task.Data.ID, task.Data.SigLogInfo.DetailedResult));
                        if (task != null) task.Data?.ReleaseData();
                        LogQueue();
                        EnqueueNextTask();
                    }
                }  
            }
        }

        private void EnqueueNextTask()
        {
            // Adds at most one task per call and only when there is room; the XML index advances
            // even if the task turns out empty.
            if (mCacheQueue.Count < mCacheQueueSize)
            {
                if (mLastXmlTaskInQueue + 1 < mValidXmlTasks.Count)
                {
                    var xmlTask = mValidXmlTasks[++mLastXmlTaskInQueue];
                    Logger.Log("Enqueueing task '" + (mLastXmlTaskInQueue + 1) + "'...", Logger.Verbosity.DEFAULT);

                    WebAPITask task = new WebAPITask(xmlTask, false, true, this);

                    // A task without data is skipped by recursing to the next element, so it
                    // neither enters the queue nor raises the loading callbacks.
                    if (task.Data == null)
                    {
                        EnqueueNextTask();
                        return;
                    }

                    if (OnTaskLoadingStart != null) OnTaskLoadingStart(this, task.Data);

                    // Tasks with URL input are downloaded; tasks with local input are prepared
                    // directly.
                    if (task.Data.InputType == IOType.URL)
                    {
                        task.Data.Download();
                    }
                    else
                    {
                        task.Data.PrepareForProcessing();
                    }

                    if (OnTaskLoadingEnd != null) OnTaskLoadingEnd(this, task.Data);

                    Logger.Log("Enqueueing task '" + task.Data.ID + "' ... (DONE)", Logger.Verbosity.DEFAULT);
                    mCacheQueue.Enqueue(task);
                    LogQueue();
                    // The flag is cleared before the handler runs, so each
                    // ReportProcessingAvailable yields one notification for the first task
                    // enqueued after it.
                    if (mProcessingAvailable && OnTaskDownloaded != null)
                    {
                        mProcessingAvailable = false;
                        OnTaskDownloaded(this, task);
                    }  
                }
            }
        }

        private void LogQueue()
        {
            if (mCacheQueue == null) return;

            List<string> taskIDs = new List<string>();
            // Lists queued task IDs in queue order, with markers for null tasks or null data.
            var enumerator = mCacheQueue.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current == null)
                {
                    taskIDs.Add("NULL");
                }
                else if (enumerator.Current.Data == null)
                {
                    taskIDs.Add("DATA-NULL");
                }
                else
                {
                    taskIDs.Add(enumerator.Current.Data.ID);
                }
            }
            
            StringBuilder sb = new StringBuilder();
            sb.Append("Queue: {" + string.Join(", ", taskIDs) + "}");
            if (mCacheQueue.Count > 0)
                sb.Append(" (XML: " + mLastXmlTaskInQueue + "/" + mValidXmlTasks.Count + ")");
            Logger.Log(sb.ToString(), Logger.Verbosity.DEFAULT);
            sb.Clear();
        }

        /// <summary>
        /// Cancels task processing.
        /// </summary>
        public void CancelProcessing()
        {
            LogWarning("Batch Data: Cancelling task processing...");
            // Only sets the flag. DownloadInput checks it after opening the input and during the
            // initial fill; EnqueueNextTask, reached through ReleaseTask, does not check it.
            Cancelled = true;
        }

        #endregion

        #region Substitute Certificate

        /// <summary>
        /// Tells the client application whether the task is waiting for a substitute certificate.
        /// </summary>
        /// <returns>false (default) if signing processing can continue with the certificate chain obtained by scanning the certificate store, true if the task is waiting for a substitute certificate.</returns>
        public bool IsWaitingForSubstituteCertificate()
        {
            return mWaitingForSubstituteCertificate;
        }

        /// <summary>
        /// Signaling whether this task waits for a certificate chain substitution.
        /// </summary>
        /// <param name="waiting">True if the task is waiting; false if not.</param>
        public void SetWaitingForSubstituteCertificate(bool waiting) { 
            // SetSubstituteCertificateChain clears this after installing a non-null chain.
            mWaitingForSubstituteCertificate = waiting;
        }

        #endregion

        #region Termination

        public void RequestTermination(WebAPIDetailedResult withResult) {
            // Records the result that replaces the actual one. Nothing in this class clears the
            // request.
            TerminationResult = withResult;
            TerminationRequested = true;
        }

        public void SetSubstituteCertificateChain(TElMemoryCertStorage chain)
        {
            // A null chain only logs a warning and leaves the waiting flag as it is; a non-null
            // chain replaces the signing chain first and only then clears the flag.
            if (chain == null)
            {
                LogWarning("New certificate chain is null - signing will probably fail.");
                return;
            }

            if (chain != null)
            {
                Log("Setting new certificate chain...");
                UpdateSigningCertificateChain(chain);
                SetWaitingForSubstituteCertificate(false);
            }
        }

        #endregion
    }
}
