/*
 * Holds one signing task read from an XML element and carries it from parsing to delivery of the
 * signed result. The constructor reads the settings that apply to the whole task: the timeout,
 * message suppression, the certificate filter, the detached window and the skip login flag. It
 * also reads the status receiver. ParseInput and ParseOutput, which the constructor does not call,
 * decode Base64 text and classify each target as a local path or a URL. Once SigLogInfo holds a
 * result, Finish or FinishAsync copies, uploads or offers to save SignedOutputFile, then calls
 * WriteStatus followed by ReleaseData on every path.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.CustomUrlScheme.WebAPIv2;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using System.IO;
using Dalvavia.Generators;
using System.Net;
using System.Collections.Generic;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QuameLor.Core.Subclasses;
using CertificateFilters;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    using Encoding = System.Text.Encoding;
    /// <summary>
    /// Abstract base: derived types supply downloading, preparation, release of data and the no-GUI
    /// check, while this class keeps the parsed task, the HTTP plumbing and the final delivery
    /// logic shared by all of them.
    /// </summary>
    public abstract class WebAPIData
    {
        #region enums
        /// <summary>
        /// Where an input, output or status receiver lives; Unknown means neither the type
        /// attribute nor the string's scheme matched.
        /// </summary>
        public enum IOType
        {
            Unknown = 0,
            Local = 1,
            URL = 2,
        }
        /// <summary>
        /// Format of the signed document, chosen by ParseInputFormat from the input's format
        /// attribute; GetUploadErrorStringForCurrentType treats PDF, OFFICE and XML as documents
        /// and every other value as data.
        /// </summary>
        public enum IOFormat
        {
            Unknown = 0,
            PDF = 1,
            OFFICE = 2,
            XML = 3,
            ASiC = 4,
            Other = 5,
        }
        #endregion
        /// <summary>
        /// An upload answered with this HTTP status makes ShouldTerminateBatch true, and Finish
        /// then shows a batch message instead of falling back to a local save.
        /// </summary>
        public const int BATCH_TERMINATING_UPLOAD_STATUS_CODE = 499;

        /// <summary>
        /// The task element all Parse methods read from; when it is null they return at once and
        /// leave their properties unset.
        /// </summary>
        private XmlElement mTask;
        /// <summary>
        /// Headers parsed from the input element's header attribute, applied by DownloadInput and
        /// OpenInputUrlStream; null when none were given or the input is not a URL.
        /// </summary>
        private Dictionary<string, string> mInputDownloadHeaders;
        /// <summary>
        /// Headers parsed from the output element; they are only filled in by ParseOutput for URL
        /// outputs.
        /// </summary>
        private Dictionary<string, string> mOutputUploadHeaders;

        protected WebAPIBackgroundTaskResult mPrepareResult;
        public string SignedOutputFile;
        public bool MessagesAllowed { get; private set; } = true;
        public bool WarningsAllowed { get; private set; } = true;
        public bool ErrorsAllowed { get; private set; } = true;
        public WSSignatureLogInfo SigLogInfo;
        /// <summary>
        /// Request timeout in milliseconds, -1 until the parent or the registry supplies one; every
        /// user applies it only when it is positive, so 0 or -1 leaves the library default in
        /// place.
        /// </summary>
        private int mTimeoutMS = -1;
        /// <summary>
        /// A null parent means a standalone task: the timeout then comes from the registry, and
        /// MessagesOff and the certificate filter are read from this task alone.
        /// </summary>
        public WebAPIData(XmlElement task, bool isPartOfBatch, WebAPIBatchData parent)
        {
            Util.CheckInitialized();
            // The ID is generated before the first Log call because every Log line is prefixed
            // with it; it is also sent as the request ID header on each HTTP call.
            ID = QuameLor.Core.Generators.ID.GenerateHex(4, false, true);
            Logger.Log($"{GetType().Name}, id {ID}", Logger.Verbosity.DEFAULT);
            Log(task.OuterXml);
            SigLogInfo = new WSSignatureLogInfo();
            mTask = task;
            IsPartOfBatch = isPartOfBatch;
            SignedOutputFile = String.Empty;
            if (mTask != null)
            {
                if (parent != null)
                {
                    // A batch child shares the batch's timeout rather than reading the registry
                    // again.
                    mTimeoutMS = parent.GetTimeout();
                }
                else
                {
                    LoadTimeoutFromRegistry();
                }
                // Messages are looked up in the task only while the parent still allows them; a
                // parent that has turned them off forces them off for every child through the else
                // branch.
                if (parent == null || parent.MessagesAllowed)
                {
                    // GetElementsByTagName searches all descendants, so a MessagesOff element
                    // anywhere inside the task counts, unlike Input and Output which must be
                    // direct children.
                    XmlNodeList nodes = mTask.GetElementsByTagName(WebAPIv2.WebAPIv2.MESSAGES_OFF_XML_NODE_NAME);
                    MessagesAllowed = Util.IsNullOrEmpty(nodes);
                    if (!MessagesAllowed)
                    {
                        
                        Log("XML node 'MessagesOff' is present, ignoring messages.");

                    }
                }
                else
                {
                    {
                        
                        Log("Batch parent misses setting 'MessagesAllowed'");
                        MessagesAllowed = parent.MessagesAllowed;

                    }
                }
                // A filter on the batch parent wins over one in the task; otherwise only the first
                // matching element is used and any further ones are ignored.
                if (parent != null && parent.CertificateFilter != null)
                {
                    
                    Log("Taking certificate filter from batch parent");

                    CertificateFilter = parent.CertificateFilter;
                }
                else
                {
                    XmlNodeList nodes = task.GetElementsByTagName(WebAPIv2.WebAPIv2.CERTIFICATE_FILTER_XML_NODE_NAME);
                    if (!Util.IsNullOrEmpty(nodes))
                    {
                        CertificateFilter = new WebAPICertificateFilter(nodes[0] as XmlElement);
                    }
                }
                XmlNodeList detachedWinNodes = mTask.GetElementsByTagName(WebAPIv2.WebAPIv2.DETACHED_WINDOW_NODE_NAME);
                // Presence alone switches the detached window on; the element's content is never
                // read.
                DetachedWindow = !Util.IsNullOrEmpty(detachedWinNodes);
                if (DetachedWindow)
                {
                    

                    if (isPartOfBatch)
                    {
                        Log("Detached batch");

                    }
                    else
                    {
                        Log("Detached window requested");

                    }
                }
                // The detached-window node list variable is reused here for the skip login lookup;
                // SkipLoginRequested is likewise set by presence only.
                detachedWinNodes = mTask.GetElementsByTagName(WebAPIv2.WebAPIv2.SKIP_LOGIN_NODE_NAME);
                SkipLoginRequested = detachedWinNodes != null && detachedWinNodes.Count > 0;
                if (SkipLoginRequested)
                {
                    Log("Skip login requested");
                }
            }
            // Runs even when the task is null, in which case it returns immediately; Input and
            // Output stay null until ParseInput and ParseOutput are called.
            ParseStatusReceiver();
        }

        public bool IsPartOfBatch { get; private set; }

        public string Input { get; private set; }
        public string Output { get; private set; }
        public string StatusReceiver { get; private set; }

        public IOType InputType { get; private set; }
        public IOType OutputType { get; private set; }
        public IOType StatusReceiverType { get; private set; }

        public IOFormat InputFormat { get; private set; }
        public string InputFormatRaw { get; private set; }
        public string InputContentType { get; private set; }
        public abstract void Download();
        public abstract WebAPIBackgroundTaskResult PrepareForProcessing();
        public abstract void ReleaseData();
        public WebAPICertificateFilter CertificateFilter { get; private set; }
        public string ID { get; private set; }
        public bool DetachedWindow { get; private set; }
        public int UploadStatusCode { get; protected set; }
        /// <summary>
        /// For example, UploadStatusCode 499 gives true, while 500 or the -1 stored when no HTTP
        /// response came back give false.
        /// </summary>
        public bool ShouldTerminateBatch => UploadStatusCode.Equals(BATCH_TERMINATING_UPLOAD_STATUS_CODE);
        private bool mNoGUICompliant = false;
        public bool NoGUIRequested { get; protected set; } = false;
        /// <summary>
        /// Switching this from false to true forces a detached window and turns off messages,
        /// warnings and errors; setting it back to false does not restore them.
        /// </summary>
        public bool NoGUICompliant
        {
            get { return mNoGUICompliant; }
            protected set
            {
                // The side effects run only on the false-to-true transition, so setting true twice
                // does not log twice.
                if (value && !mNoGUICompliant)
                {
                    

                    Log("Setting DetachedWindow = True, MessagesAllowed = False, WarningsAllowed = False, ErrorsAllowed = False");

                    DetachedWindow = true;
                    MessagesAllowed = false;
                    WarningsAllowed = false;
                    ErrorsAllowed = false;
                }
                mNoGUICompliant = value;
            }
        }
        /// <summary>
        /// Stays null until AddNoGUIComplianceError records the first reason.
        /// </summary>
        public List<string> NoGUIComplianceErrors { get; private set; }
        public bool SkipLoginRequested { get; private set; }
        protected abstract bool CheckNoGUICompliance();
        /// <summary>
        /// Compares against the result recorded in SigLogInfo; Finish and FinishAsync use this to
        /// act on outputs only after an OK result.
        /// </summary>
        public bool HasResult(WebAPIDetailedResult value)
        {
            return SigLogInfo.DetailedResult.Equals(value);
        }

        /// <summary>
        /// Fills Input, InputType and, for non-batch tasks, InputFormat from the Input child
        /// element; any failure inside is rethrown as ArgumentException, and a missing or empty
        /// input throws ArgumentNullException.
        /// </summary>
        protected void ParseInput(bool headersSupported = true)
        {
            if (mTask == null) return;
            XmlElement input = mTask.GetFirstChildWithName(WebAPIv2.WebAPIv2.INPUT_XML_NODE_NAME);
            if (input != null)
            {
                    try
                    {
                        // Input text is Base64-encoded UTF-8; invalid Base64 throws
                        // FormatException here, which the catch below turns into the
                        // ArgumentException.
                        Input = Base64ToString(input.InnerText);
                        
                        
                        Log($"\tInput: {Input}");
                        
                        InputType = ParseIOType(input.GetAttribute(WebAPIv2.WebAPIv2.TYPE), Input);
                        // An input whose type cannot be determined is rejected; the empty
                        // FormatException only serves to reach the catch block.
                        if (InputType == IOType.Unknown)
                        {
                            throw new FormatException(String.Empty);
                        }

                        
                        Log($"\tInput type: {InputType}");

                        if(InputType == IOType.Local)
                        {
                        // Environment variables are expanded first, so "%TEMP%\a.pdf" becomes a
                        // real path before the Uri check.
                        Input = System.Environment.ExpandEnvironmentVariables(Input);
                        try
                            {
                                Uri uri = new Uri(Input);
                                if (!string.IsNullOrEmpty(uri?.LocalPath)) { Input = uri.LocalPath; }
                            }
                            catch (Exception) { }
                        }
                    else if(InputType == IOType.URL) {
                            if(!string.IsNullOrEmpty(Input)) {
                            if(!HasWebScheme(Input)) {
                                LogWarning("Warning: No Web scheme. Using default scheme");
                                Input = $"http://{Input}";
                            }
                        }
                        // Headers are read only for URL inputs; local inputs never set
                        // mInputDownloadHeaders.
                        if (headersSupported)
                        {
                            mInputDownloadHeaders = ParseHeaders(input.GetAttribute(WebAPIv2.WebAPIv2.REQUEST_HEADER_XML_NODE));
                        }
                    }

                        
                        
                        
                        Log($"\tInput normalized: {Input}");
                        
                        // If we have no input override already (by, e.g., batch), we need to parse the input format, ie the format of the resulting signed document
                        if (this as WebAPIBatchData == null)
                        {
                            InputFormat = ParseInputFormat(input.GetAttribute(WebAPIv2.WebAPIv2.FORMAT));

                            Log(string.Format("\tInput format raw: \"{0}\", final: {1}", InputFormatRaw, InputFormat));
                        }
                    }
                    catch (Exception ex)
                    {
                        
                        LogError($"\tInput exception: {ex.Message}");
                        
                        throw new ArgumentException("Failed to parse INPUT element of the task");
                    }            
            }
            // Also reached when the Input element is absent, because Input is then still null.
            if (string.IsNullOrEmpty(Input))
            {
                throw new ArgumentNullException("Input");
            }
        }
        protected static bool HasWebScheme(string str)
        {
            if (string.IsNullOrEmpty(str)) { return false; }
            return str.HasHttpScheme() || str.HasHttpsScheme();
        }
        protected static bool HasFileScheme(string str)
        {
            if (string.IsNullOrEmpty(str)) { return false; }
            return str.StartsWith("file://", StringComparison.OrdinalIgnoreCase);
        }
        public IOType ParseIOType(string type, string io)
        {
            IOType ret = IOType.Unknown;
            if (!string.IsNullOrEmpty(type))
            {
                if (type.Equals(WebAPIv2.WebAPIv2.TYPE_LOCAL, StringComparison.OrdinalIgnoreCase))
                {
                    ret = IOType.Local;
                }
                if (type.Equals(WebAPIv2.WebAPIv2.TYPE_URL, StringComparison.OrdinalIgnoreCase))
                {
                    ret = IOType.URL;
                }
            }
            if (!string.IsNullOrEmpty(io))
            {
                // Besides HasWebScheme, any string beginning with "http:" is also taken as a URL.
                if (HasWebScheme(io) || io.StartsWith("http:", StringComparison.OrdinalIgnoreCase))
                {
                    if(ret != IOType.URL) {
                        ret = IOType.URL;
                    }
                }
                else if (HasFileScheme(io))
                {
                    if(ret != IOType.Local) {
                        ret = IOType.Local;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Also records the raw attribute in InputFormatRaw for logging. A missing or blank format
        /// means PDF, "signatures" means Other, and any unrecognized text such as "docx" gives
        /// Unknown.
        /// </summary>
        public IOFormat ParseInputFormat(string format)
        {
            var ret = IOFormat.Unknown;
            InputFormatRaw = format;
            if (string.IsNullOrWhiteSpace(format) || format.Equals("pdf", StringComparison.OrdinalIgnoreCase)) { ret = IOFormat.PDF; }
            else if (format.Equals("signatures", StringComparison.OrdinalIgnoreCase)) { ret = IOFormat.Other; }
            else if (format.Equals("office", StringComparison.OrdinalIgnoreCase)) { ret = IOFormat.OFFICE; }
            else if (format.Equals("xml", StringComparison.OrdinalIgnoreCase)) { ret = IOFormat.XML; }
            else if (format.Equals("asic", StringComparison.OrdinalIgnoreCase)) { ret = IOFormat.ASiC; }
            return ret;
        }
        /// <summary>
        /// Unlike ParseInput, parse errors here are only logged, so Output may be left partly set
        /// or null. Only when bIsCritical is true does an empty Output throw; otherwise OutputType
        /// may stay Unknown, which Finish treats as a request to save locally.
        /// </summary>
        protected void ParseOutput(bool bIsCritical, bool headersSupported = true)
        {
            if (mTask == null) return;
            XmlElement output = mTask.GetFirstChildWithName(WebAPIv2.WebAPIv2.OUTPUT_XML_NODE_NAME);
            if (output != null)
            {
                    try
                    {
                        Output = Base64ToString(output.InnerText);
                        
                        
                        Log($"\tOutput: {Output}");
                        
                        OutputType = ParseIOType(
                            output.GetAttribute(WebAPIv2.WebAPIv2.TYPE), Output);
                        
                        
                        Log($"\tOutput type: {OutputType}");
                        
                        if(OutputType == IOType.Local)
                        {
                            // Local outputs only expand environment variables; no file URI
                            // conversion is done, unlike the input.
                            Output = System.Environment.ExpandEnvironmentVariables(Output);
                        }                
                    else if(OutputType == IOType.URL) {
                        if(!HasWebScheme(Output))
                        {
                            LogWarning("Warning: No Web scheme. Using default scheme");
                            Output = $"http://{Output}";
                        }
                        if (headersSupported)
                        {
                                // As with the input, only URL outputs take custom headers; they
                                // are filled here but not used by Upload itself, which only sees
                                // headers passed to it.
                                mOutputUploadHeaders = ParseHeaders(output.GetAttribute(WebAPIv2.WebAPIv2.REQUEST_HEADER_XML_NODE));
                        }
                    }                
                }
                    catch (Exception ex)
                    {
                        
                        LogError($"\tOutput exception: {ex.Message}");
                        
                    }
            }
            if (string.IsNullOrEmpty(Output) && bIsCritical)
            {
                throw new ArgumentNullException(WebAPIv2.WebAPIv2.OUTPUT_XML_NODE_NAME);
            }
        }
        private Dictionary<string, string> ParseHeaders(string headersStr)
        {
            Dictionary<string, string> ret = null;
            if (!string.IsNullOrWhiteSpace(headersStr))
            {
            string[] lines = headersStr.Split(new char[] { ';', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (lines != null && lines.Length > 0)
                {
                    ret = new Dictionary<string, string>();
                char[] colonSep = new char[] { ':' };
                    foreach (string line in lines)
                    {
                        string[] hdr = line.Split(colonSep, StringSplitOptions.RemoveEmptyEntries);
                        if (hdr?.Length == 2)
                        {
                            string name = hdr[0].Trim();
                            string value = hdr[1]?.Trim();
                            // After Trim a string is never null, so in practice every two-part
                            // line reaches the branch above.
                            if (value != null)
                            {
                                // The indexer lets a later line with the same name replace an
                                // earlier one instead of throwing.
                                ret[name] = value;
                                
                                
                                Log($"\tCustom header {name}, value: {value}");
                                
                            }
                            else
                            {
                                
                                Log($"Unspecified header value for header \"{name}\", ignoring");
                                
                            }
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Uses the headers parsed for the input, and records the response's Content-Type in
        /// InputContentType as a side effect.
        /// </summary>
        protected byte[] DownloadInput()
        {
            return DownloadFromUrl(Input, mInputDownloadHeaders);
        }
        /// <summary>
        /// Blocking download of the whole body into memory. The request ID and traceparent headers
        /// are added before the custom ones, and AddHttpHeadersToCollection refuses to override
        /// User-Agent and the request ID. A non-success status makes GetResponse throw
        /// WebException, which reaches the caller.
        /// </summary>
        protected byte[] DownloadFromUrl(string url, Dictionary<string, string> httpHeaders = null)
        {
            byte[] ret = null;
           
            // The cast yields a request only for http and https addresses.
            var httpRequest = WebRequest.Create(url) as HttpWebRequest;
            // Only a positive timeout replaces the library default.
            if (mTimeoutMS > 0)
            {
                
                Log($"Using timeout {mTimeoutMS} [ms]");
                
                httpRequest.Timeout = mTimeoutMS;
            }
            Util.ApplyProxy(httpRequest);
            httpRequest.UserAgent = Common.AppUserAgent;
            httpRequest.Headers.Add(WebAPIv2.WebAPIv2.XHEADER_REQUEST_ID, ID);
            httpRequest.Headers.Add("traceparent", Dalvavia.Generators.Traceparent.GenerateNew(false).ToString());
            AddHttpHeadersToCollection(httpRequest.Headers, httpHeaders);
            
            Log($"Downloading from URL \"{url}\"...");
            
            using (HttpWebResponse response = httpRequest.GetResponse() as HttpWebResponse)
            {
                if (response.Headers != null)
                {
                    InputContentType = response.Headers.Get("Content-Type");
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(stream);
                    ret = stream.ToArray();
                    
                    Log($"Downloaded {(ret != null ? ret.Length : 0)} bytes");
                    
                    // Logs at most the first 20 bytes in hex: a 5-byte body logs all 5, and a 1 MB
                    // body logs 20.
                    int bytesToLog = Math.Min(20, ret.Length);
                    Log(string.Format("Downloaded data ({0} bytes): {1}", bytesToLog, BitConverter.ToString(ret, 0, bytesToLog)));
                }
            }
            return ret;
        }
        /// <summary>
        /// Opens the URL with the input headers and passes the timeout in seconds by integer
        /// division: 30000 ms gives 30, and the unset -1 gives 0.
        /// </summary>
        public Stream OpenInputUrlStream(string url)
        {
            using (WebClientEx client = new WebClientEx(url))
            {
                AddHttpHeadersToCollection(client.Headers, mInputDownloadHeaders);
                return client.OpenRead(mTimeoutMS / 1000);
            }
        }

        /// <summary>
        /// Copies custom headers into an outgoing collection, skipping User-Agent and the request
        /// ID header in any letter case so a task cannot replace the values this class sets. The
        /// indexer overwrites any other header already present, such as traceparent. A header the
        /// collection refuses, for example a restricted one, throws and is logged and skipped, so
        /// the remaining headers still apply.
        /// </summary>
        private void AddHttpHeadersToCollection(WebHeaderCollection coll, Dictionary<string, string> httpHeaders)
        {
            if (coll == null) { return; }
            if (httpHeaders == null || httpHeaders.Count == 0) { return; }
            
            Log($"Adding {httpHeaders.Count} HTTP headers from, Got:");
            
            foreach (string name in httpHeaders.Keys)
            {
                if (name.EqualsIgnoreCase("User-Agent") || name.EqualsIgnoreCase(WebAPIv2.WebAPIv2.XHEADER_REQUEST_ID))
                {
                    LogWarning($"\t{name} header is already in use, ignoring");
                }
                else
                {
                    string value = httpHeaders[name];
                    try
                    {
                        coll[name] = value;
                    }
                    catch (Exception ex)
                    {
                        
                        LogWarning($"\tName \"{name}\", value: {Util.StringValueOrNullStr(value)}, exception: {ex.Message}");
                        
                    }
                }
            }
        }

        /// <summary>
        /// Posts data to Output and stores the HTTP status in UploadStatusCode. A non-success
        /// status makes GetResponseAsync throw WebException, which is how Finish learns about codes
        /// such as 499.
        /// </summary>
        public async Task Upload(byte[] data, Dictionary<string, string> httpHeaders = null)
        {
            // The document goes in the request's body, which a GET (the default) cannot carry; it
            // is posted, as the status is (WriteStatus).
            HttpWebRequest request = Util.CreateHttpWebRequest(Output, WebRequestMethods.Http.Post);
            if(mTimeoutMS > 0)
            {
                
                Logger.Log($"Using timeout {mTimeoutMS} [ms]", Logger.Verbosity.DEFAULT);
                
                request.Timeout = mTimeoutMS;
            }
            // The username header is added only for outputs with this scheme prefix and only for
            // the two login types checked below.
            if (Output.StartsWith("sofa://") && Common.UserData != null)
            {
                if (Common.UserData.Type == CurrentUserData.LoginType.Login602ID ||
                    Common.UserData.Type == CurrentUserData.LoginType.LoginSofa)
                {
                    request.Headers.Add("X-602SIGN-USERNAME", Common.UserData.UserName);
                }
            }
            request.Headers.Add(WebAPIv2.WebAPIv2.XHEADER_REQUEST_ID, ID);
            AddHttpHeadersToCollection(request.Headers, httpHeaders);
            Log($"Uploading {data.Length} bytes to \"{Output}\"...");
            using (Stream stream = await request.GetRequestStreamAsync())
            {
                stream.Write(data, 0, data.Length);
            }
            Log($"Writing data OK!");
            // While the response is awaited, the timer callback logs elapsed time, computed as
            // tick count times interval in milliseconds divided by 1000.
            using (CounterTimer cnt = new CounterTimer(5000))
            {
                cnt.Start((s, count) =>
                {
                    Log($"{count * s.Interval / 1000} s uploading output file");
                });
                using (HttpWebResponse response = (await request.GetResponseAsync() as HttpWebResponse))
                {
                    // Set only on a successful response; failures are recorded by the callers from
                    // the WebException.
                    UploadStatusCode = (int)response.StatusCode;
                    Log($"Response status code: {response.StatusCode}");
                    using (StreamReader responseContent = new StreamReader(response.GetResponseStream()))
                    {
                        string responseContentString = responseContent.ReadToEnd();
                    }
                }
            }
        }
        /// <summary>
        /// Reads the whole file into memory before posting; a missing file throws before any
        /// request is made.
        /// </summary>
        public async Task Upload(string filePath, Dictionary<string, string> headers = null)
        {
            await Upload(File.ReadAllBytes(filePath), headers);
        }
        /// <summary>
        /// Reports SigLogInfo's detailed result as text: posted as UTF-8 to a URL receiver, or
        /// written to a local file, overwriting it. Nothing is done when StatusReceiverType is
        /// Unknown. Every exception is caught and logged, so a failed status report never stops
        /// Finish.
        /// </summary>
        public void WriteStatus()
        {
            try
            {
                string detailedResult = (SigLogInfo != null ? SigLogInfo.DetailedResult : WebAPIDetailedResult.Unknown).ToString();

                if (StatusReceiverType == IOType.URL)
                {
                    using (WebClientEx client = new WebClientEx(StatusReceiver))
                    {
                        // Output can be null here when no output was parsed, hence the check
                        // before StartsWith.
                        if (Output != null)
                        {
                            if (Output.StartsWith("sofa://") && Common.UserData != null)
                            {
                                if (Common.UserData.Type == CurrentUserData.LoginType.Login602ID ||
                                    Common.UserData.Type == CurrentUserData.LoginType.LoginSofa)
                                {
                                    client.Headers.Add("X-602SIGN-USERNAME", Common.UserData.UserName);
                                }
                            }
                        }

                        // The input address is sent with the status so the receiver can tell which
                        // document the result belongs to.
                        if (!String.IsNullOrEmpty(Input))
                        {
                            client.Headers.Add("X-602SIGN-ORIGIN-URI", Input);
                        }

                        client.Headers.Add(WebAPIv2.WebAPIv2.XHEADER_REQUEST_ID, ID);
                        
                        
                        
                        Log($"Posting '{detailedResult}' to \"{StatusReceiver}\"...");
                        
                        // WebClient.UploadData without a method argument sends a POST; the
                        // response body is read but only the successful return is logged.
                        string response = Encoding.UTF8.GetString(client.UploadData(StatusReceiver, Encoding.UTF8.GetBytes(SigLogInfo.DetailedResult.ToString())));
                        
                        
                        
                        Log("POST OK");
                        
                    }
                }
                else if (StatusReceiverType == IOType.Local)
                {
                    
                    
                    Log($"Writing '{detailedResult}' to \"{StatusReceiver}\"...");
                    
                    // The status text is the enum name of the detailed result, such as "OK".
                    File.WriteAllText(StatusReceiver, SigLogInfo.DetailedResult.ToString());
                    
                    
                    Log("Write OK");
                    
                }
            }
            catch (Exception ex)
            {
                
                LogError($"Unexpected exception: {ex.ToString()}");
            }
            }

            /// <summary>
            /// Decodes Base64 into UTF-8 text; bad Base64 throws FormatException, which each Parse
            /// method handles in its own way.
            /// </summary>
            protected string Base64ToString(string base64)
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            }
            /// <summary>
            /// Chooses the upload error text: PDF, OFFICE and XML get the document message, and all
            /// other formats, Unknown included, get the data message.
            /// </summary>
            private string GetUploadErrorStringForCurrentType()
            {
                switch (InputFormat)
                {
                    case IOFormat.PDF:
                    case IOFormat.OFFICE:
                    case IOFormat.XML:
                        return QuameLor.Core.Properties.Resources.Error_Document_Upload;
                    default: return QuameLor.Core.Properties.Resources.Error_Data_Upload;
                }
            }

            /// <summary>
            /// Delivers SignedOutputFile after an OK result and returns false when the requested
            /// destination failed. Unknown output opens a save dialog, Local copies over the
            /// target, and URL uploads. A failed copy or upload falls back to the save dialog,
            /// except for the batch-terminating code. Without an OK result only the status is
            /// written. Each path ends with WriteStatus and then ReleaseData.
            /// </summary>
            public async Task<bool> Finish(IWin32Window owner, string defaultName = null)
            {
                bool ret = true;
                if (HasResult(WebAPIDetailedResult.OK))
                {
                    if (OutputType == IOType.Unknown)
                    {
                        
                        Log("WARNING: No output requested, saving locally...");
                        
                        string savedAs;
                        // The dialog result does not change DetailedResult here; on cancel the
                        // temporary signed file is recorded as the output instead.
                        if (SaveLocal(owner, SignedOutputFile, defaultName, out savedAs) == WebAPIDetailedResult.OK)
                        {
                            SigLogInfo.SetOutputFile(savedAs, string.Empty);
                        }
                        else
                        {
                            SigLogInfo.SetOutputFile(SignedOutputFile, String.Empty);
                        }
                        WriteStatus();
                        ReleaseData();
                        return ret;
                    }
                    if (OutputType == IOType.Local)
                    {
                        try
                        {
                            
                            Log($"Saving \"{SignedOutputFile}\" to \"{Output}\"...");
                            
                            // Overwrites an existing file at Output.
                            File.Copy(SignedOutputFile, Output, true);
                            SigLogInfo.SetOutputFile(Output, string.Empty);
                            
                            
                            Log("OK");
                            
                        }
                        catch (Exception ex)
                        {
                            
                            LogError($"Exception: {ex.ToString()}");
                            // Dialogs appear only when errors are allowed, so a no-GUI task goes
                            // straight to the fallback.
                            if (ErrorsAllowed)
                            {
                                DetailedMessageDlg detailedMsg = new DetailedMessageDlg(
                                    String.Format(QuameLor.Core.Properties.Resources.Error_SaveToDestination_Path, Output),
                                    Util.CreateErrorTitle(), ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                                detailedMsg.ShowDialog(owner, false);
                            }
                            
                            Log("Saving to local destination instead...");
                            
                            string savedAs;
                            // The fallback save dialog is shown even when errors are not allowed.
                            if (SaveLocal(owner, SignedOutputFile, defaultName, out savedAs) == WebAPIDetailedResult.OK)
                            {
                                SigLogInfo.SetOutputFile(savedAs, string.Empty);
                            }
                            else
                            {
                                SigLogInfo.SetOutputFile(SignedOutputFile, String.Empty);
                            }
                            ret = false;
                        }
                        WriteStatus();
                        ReleaseData();
                        return ret;
                    }
                    if (OutputType == IOType.URL)
                    {
                        
                        Log($"Uploading file to \"{Output}\"...");
                        
                        try
                        {
                            // Headers parsed from the output element are not passed here, so only
                            // the request ID and username headers go out.
                            await Upload(SignedOutputFile);
                            SigLogInfo.SetOutputFile(SignedOutputFile, Util.ExtractFileName(Output));
                        }
                        catch (Exception ex)
                        {
                            string exString = "";
                            System.Net.WebException webEx;
                            // A WebException that carries an HTTP response yields its status code
                            // and body for the error dialog; any other failure, such as a timeout
                            // or DNS error, stores -1.
                            if ((webEx = ex as System.Net.WebException) != null)
                            {
                                HttpWebResponse resp = webEx.Response as HttpWebResponse;
                                if (resp != null)
                                {
                                    UploadStatusCode = (int)resp.StatusCode;
                                    // For example, a 500 reply with description "Internal Server
                                    // Error" and body "x" gives "500Internal Server Error"
                                    // followed by a newline and "x".
                                    exString = (int)resp.StatusCode + resp.StatusDescription + "\n";
                                    exString += new StreamReader(resp.GetResponseStream()).ReadToEnd();
                                }
                                else
                                {
                                    UploadStatusCode = -1;
                                }
                            }
                            else
                            {
                                UploadStatusCode = -1;
                            }
                            if (string.IsNullOrEmpty(exString))
                            {
                                exString = ex.ToString();
                            }
                            // Set before WriteStatus below, so the receiver is told about the
                            // failed upload.
                            SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToUploadSignedDocument;
                            
                            LogError($"Failed to upload: {ex.ToString()}");
                            
                            // With code 499 no local copy is offered; the user sees only a
                            // message, which says the batch is no longer active when this task
                            // belongs to one.
                            if (ShouldTerminateBatch)
                            {
                                
                                LogWarning($"Received terminating status code {UploadStatusCode}, terminating batch...");
                                
                                if (ErrorsAllowed)
                                {
                                    Util.ShowMessage(
                                        owner,
                                        IsPartOfBatch ? QuameLor.Core.Properties.Resources.Error_DocumentUpload_BatchNotActive : GetUploadErrorStringForCurrentType(),
                                        Util.CreateErrorTitle(),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                }
                            }
                            else
                            {
                                if (ErrorsAllowed)
                                {
                                    DetailedMessageDlg detailedMsg = new DetailedMessageDlg(
                                        GetUploadErrorStringForCurrentType(),
                                        Util.CreateErrorTitle(), exString, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                                    detailedMsg.ShowDialog(owner, false);
                                }
                                
                                Log("Saving to local destination instead...");
                                
                                string savedAs;
                                if (SaveLocal(owner, SignedOutputFile, defaultName, out savedAs) == WebAPIDetailedResult.OK)
                                {
                                    SigLogInfo.SetOutputFile(savedAs, String.Empty);
                                }
                                else
                                {
                                    SigLogInfo.SetOutputFile(SignedOutputFile, String.Empty);
                                }
                            }
                            ret = false;
                            WriteStatus();
                            ReleaseData();
                            return ret;
                        }
                        WriteStatus();
                        ReleaseData();
                        return ret;
                    }
                    // Reached only for an OutputType value outside its three named members; the
                    // result then becomes NoOutputSpecified before the status is written.
                    SigLogInfo.DetailedResult = WebAPIDetailedResult.NoOutputSpecified;
                    LogWarning("WARNING: No output requested, saving locally...");
                }
                WriteStatus();
                ReleaseData();
                return ret;
            }

            /// <summary>
            /// Non-blocking counterpart of Finish for a UI form. Unlike Finish, it stores the save
            /// dialog's outcome in DetailedResult and reports completion through resultCallback
            /// rather than a return value. The URL branch returns before the upload ends, so
            /// callers must wait for the callback, which always runs before ReleaseData.
            /// </summary>
            public void FinishAsync(Form owner, string defaultName, Action resultCallback)
            {
                if (HasResult(WebAPIDetailedResult.OK))
                {
                    if (OutputType == IOType.Unknown)
                    {
                        
                        Log("WARNING: No output requested, saving locally...");
                        
                        string savedAs = null;
                        // A cancelled dialog becomes SaveDialogCanceled in DetailedResult before
                        // WriteStatus reports it.
                        SigLogInfo.DetailedResult = SaveLocal(owner, SignedOutputFile, defaultName, out savedAs);
                        if (SigLogInfo.DetailedResult == WebAPIDetailedResult.OK)
                        {
                            SigLogInfo.SetOutputFile(savedAs, string.Empty);
                        }
                        else
                        {
                            SigLogInfo.SetOutputFile(SignedOutputFile, String.Empty);
                        }
                        WriteStatus();
                        resultCallback?.Invoke();
                        ReleaseData();
                        return;
                    }
                    if (OutputType == IOType.Local)
                    {
                        try
                        {
                            
                            Log($"Saving \"{SignedOutputFile}\" to \"{Output}\"...");
                            
                            File.Copy(SignedOutputFile, Output, true);
                            SigLogInfo.SetOutputFile(Output, string.Empty);
                            
                        }
                        catch (Exception ex)
                        {
                            
                            LogError($"Exception: {ex.ToString()}");
                            if (ErrorsAllowed)
                            {
                                DetailedMessageDlg detailedMsg = new DetailedMessageDlg(
                                    String.Format(QuameLor.Core.Properties.Resources.Error_SaveToDestination_Path, Output),
                                    Util.CreateErrorTitle(), ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                                detailedMsg.ShowDialog(owner, false);
                            }
                            
                            Log("Saving to local destination instead...");
                            
                            string savedAs = null;
                            SigLogInfo.DetailedResult = SaveLocal(owner, SignedOutputFile, defaultName, out savedAs);
                            if (SigLogInfo.DetailedResult == WebAPIDetailedResult.OK)
                            {
                                SigLogInfo.SetOutputFile(savedAs, string.Empty);
                            }
                            else
                            {
                                SigLogInfo.SetOutputFile(SignedOutputFile, String.Empty);
                            }
                        }
                        WriteStatus();
                        resultCallback?.Invoke();
                        ReleaseData();
                        return;
                    }
                    if (OutputType == IOType.URL)
                    {
                        // The upload runs on a worker thread; RunWorkerCompleted is raised on the
                        // thread that called RunWorkerAsync when that thread has a Windows Forms
                        // synchronization context, which lets the handler touch the form.
                        BackgroundWorker upload = new BackgroundWorker();
                        upload.DoWork += (sndr, args) =>
                        {
                            try
                            {
                                
                                Log($"Uploading file to \"{Output}\"...");
                                
                                var task = Upload(SignedOutputFile);
                                // Blocks the worker thread until the asynchronous upload finishes,
                                // so any exception surfaces here and is caught below.
                                task.GetAwaiter().GetResult();
                                // On success the status is written inside the worker before the
                                // output file is recorded; on failure it is written from the
                                // completed handler instead.
                                WriteStatus();
                                SigLogInfo.SetOutputFile(SignedOutputFile, Util.ExtractFileName(Output));
                            }
                            catch (Exception ex)
                            {
                                // The exception is stored as the result rather than rethrown, so
                                // the completed handler can read args.Result without it being
                                // thrown again.
                                args.Result = ex;
                            }
                        };
                        upload.RunWorkerCompleted += (sndr, args) =>
                        {
                            // Undoes the busy indication set before RunWorkerAsync, whether the
                            // upload succeeded or not.
                            if (owner is FormWithWait w) w.EndWaiting();
                            else if (owner != null) owner.Cursor = Cursors.Default;
                            Exception ex;
                            if ((ex = args.Result as Exception) != null)
                            {
                                
                                LogError($"Failed to upload: {ex.ToString()}");
                                
                                // The failure is reported to the status receiver before any dialog
                                // is shown, so a slow user does not delay the report.
                                SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToUploadSignedDocument;
                                WriteStatus();
                                string exString = "";
                                System.Net.WebException webEx;
                                if ((webEx = ex as System.Net.WebException) != null)
                                {
                                    HttpWebResponse resp = webEx.Response as HttpWebResponse;
                                    if (resp != null)
                                    {
                                        UploadStatusCode = (int)resp.StatusCode;
                                        exString = (int)resp.StatusCode + resp.StatusDescription + "\n";
                                        exString += new StreamReader(resp.GetResponseStream()).ReadToEnd();
                                    }
                                    else
                                    {
                                        UploadStatusCode = -1;
                                    }
                                }
                                else
                                {
                                    UploadStatusCode = -1;
                                }
                                if (string.IsNullOrEmpty(exString))
                                {
                                    exString = ex.ToString();
                                }
                                if (ShouldTerminateBatch)
                                {
                                    
                                    LogWarning($"Received terminating status code {UploadStatusCode}, terminating batch...");
                                    
                                    if (ErrorsAllowed)
                                    {
                                        Util.ShowMessage(
                                            owner,
                                            IsPartOfBatch ? QuameLor.Core.Properties.Resources.Error_DocumentUpload_BatchNotActive : GetUploadErrorStringForCurrentType(),
                                            Util.CreateErrorTitle(),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                                    }
                                }
                                else
                                {
                                    if (ErrorsAllowed)
                                    {
                                        DetailedMessageDlg detailedMsg = new DetailedMessageDlg(
                                            GetUploadErrorStringForCurrentType(),
                                            Util.CreateErrorTitle(), exString, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                                        detailedMsg.ShowDialog(owner, false);
                                    }
                                    
                                    Log("Saving to local destination instead...");
                                    
                                    string savedAs = null;
                                    WebAPIDetailedResult res = SaveLocal(owner, SignedOutputFile, defaultName, out savedAs);
                                    // savedAs is recorded whatever SaveLocal returned, so a
                                    // cancelled dialog leaves it null.
                                    SigLogInfo.SetOutputFile(savedAs, String.Empty);
                                }
                            }
                            resultCallback?.Invoke();
                            ReleaseData();
                        };
                        // The busy indication is set on the UI thread before the worker starts, so
                        // it is shown for the whole upload.
                        if (owner is FormWithWait waitForm) waitForm.BeginWaiting(QuameLor.Core.Properties.Resources.WebAPI_Uploading_Document);
                        else if (owner != null) owner.Cursor = Cursors.WaitCursor;
                        upload.RunWorkerAsync();
                        return;
                    }
                    SigLogInfo.DetailedResult = WebAPIDetailedResult.NoOutputSpecified;
                    LogWarning("WARNING: No output requested, saving locally...");
                }
                WriteStatus();
                resultCallback?.Invoke();
                ReleaseData();
            }
            /// <summary>
            /// Shows a Save As dialog and copies what to the chosen file, overwriting it. After a
            /// failed copy it shows an error and opens the dialog again, until a copy succeeds,
            /// which returns OK with savedAs set, or the user cancels, which returns
            /// SaveDialogCanceled with savedAs null.
            /// </summary>
            public WebAPIDetailedResult SaveLocal(IWin32Window owner, string what, string defaultName, out string savedAs)
            {
                Log($"Local save dialog:"
                    + $"\n\tSource to save: {Util.StringValueOrNullStr(what)}"
                    + $"\n\tDefault name: {Util.StringValueOrNullStr(defaultName)}");
                // Paired with the Unindent in the finally block, so every exit path restores the
                // log indentation.
                Logger.Indent();
                savedAs = null;
                try
                {
                    Util.CheckInitialized();
                    SaveFileDialog dlg = new SaveFileDialog()
                    {
                        AddExtension = true,
                        Filter = QuameLor.Core.Properties.Resources.FileDialog_All,
                        Title = Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.FileDialog_Title_SaveAs)
                    };
                    if (!String.IsNullOrEmpty(defaultName))
                    {
                        // The extension comes from defaultName, so "report.pdf" makes the dialog
                        // suggest "report.pdf" with pdf as the default extension.
                        dlg.DefaultExt = Util.ExtractExtension(defaultName, true);
                        dlg.FileName = defaultName;
                    }
                    while (dlg.ShowDialog(owner) == DialogResult.OK)
                    {
                        try
                        {
                            File.Copy(what, dlg.FileName, true);
                            
                            Log($"File saved to \"{dlg.FileName}\"");
                            
                            savedAs = dlg.FileName;
                            return WebAPIDetailedResult.OK;
                        }
                        catch (Exception ex)
                        {
                            
                            // The failure dialog here is shown even when ErrorsAllowed is false.
                            LogError($"Failed to save to \"{dlg.FileName}\"");
                            Log(ex.ToString());
                            DetailedMessageDlg detailedMsg = new DetailedMessageDlg(
                                String.Format(QuameLor.Core.Properties.Resources.Error_SaveToDestination_Extended, dlg.FileName),
                                Util.CreateErrorTitle(), ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                            detailedMsg.ShowDialog(owner, false);
                        }
                    }
                    
                    LogWarning("Saving result canceled");
                    
                    savedAs = null;
                    return WebAPIDetailedResult.SaveDialogCanceled;
                }
                finally
                {
                    Logger.Unindent();
                    
                    // Runs on every exit; after a cancel it logs savedAs as the null placeholder
                    // text.
                    Log($"OK: Saving to \"{Util.StringValueOrNullStr(savedAs)}\"");
                    
                }
            }
            /// <summary>
            /// Fills StatusReceiver and its type from a direct StatusReceiver child. A blank value
            /// leaves the type Unknown, so WriteStatus then sends nothing. Any error, such as bad
            /// Base64, is swallowed, which may leave StatusReceiver set while its type stays
            /// Unknown.
            /// </summary>
            protected void ParseStatusReceiver()
            {
                if (mTask == null) return;
                XmlElement status = mTask.GetFirstChildWithName(WebAPIv2.WebAPIv2.STATUS_RECEIVER_XML_NODE_NAME);
                if (status == null) return;
                try
                {
                    StatusReceiver = Base64ToString(status.InnerText);
                    
                    
                    Log($"\tStatusReceiver: {StatusReceiver}");
                    
                    if (!string.IsNullOrWhiteSpace(StatusReceiver))
                    {
                        StatusReceiverType = ParseIOType(
                            status.GetAttribute(WebAPIv2.WebAPIv2.TYPE), StatusReceiver);
                        
                        
                        Log($"\tStatusReceiver type: {StatusReceiverType}");
                        
                        if (StatusReceiverType == IOType.URL)
                        {
                            if(!HasWebScheme(StatusReceiver))
                            {
                                
                                Log("Warning: No Web scheme. Using default scheme");
                                
                                StatusReceiver = $"http://{StatusReceiver}";
                            }                
                        }
                    }
                }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Used only for tasks without a batch parent; the registry value becomes the timeout, and
        /// the out flag only picks which hive is named in the log.
        /// </summary>
        private void LoadTimeoutFromRegistry()
            {
                mTimeoutMS = Util.Registry_GetIntValue_Safe(
                    eCallingApp.Signer,
                    Common.REGISTRY_SIGNERU_LTD_TIMEOUT,
                    (hklmValue) => hklmValue > 0,
                    out bool isHKCU);

                // Logged only for a positive value, which is also the only kind DownloadFromUrl
                // and Upload apply.
                if (mTimeoutMS > 0)
                {
                    
                    Log($"Using timeout from {(isHKCU ? "HKCU" : "HKLM")}: {mTimeoutMS} [ms]");
                    
                }
            }
            /// <summary>
            /// Lets a batch hand its timeout to child tasks in their constructors.
            /// </summary>
            public int GetTimeout()
            {
                return mTimeoutMS;
            }
            /// <summary>
            /// Every log line carries the task ID, so interleaved tasks can be told apart; warnings
            /// and errors go to the same verbosity and differ only in the prefix text.
            /// </summary>
            public void Log(string msg)
            {
                Logger.Log($"WebAPIData({ID}): {msg}", Logger.Verbosity.DEFAULT);
            }
            protected void LogWarning(string msg)
            {
                Logger.Log($"WebAPIData({ID}) Warning: {msg}", Logger.Verbosity.DEFAULT);
            }
            protected void LogError(string msg)
            {
                Logger.Log($"WebAPIData({ID}) Error: {msg}", Logger.Verbosity.DEFAULT);
            }
            /// <summary>
            /// Creates the list on first use, then records and logs the reason; derived
            /// CheckNoGUICompliance implementations collect their reasons through this.
            /// </summary>
            protected void AddNoGUIComplianceError(string error)
            {
                if (NoGUIComplianceErrors == null) { NoGUIComplianceErrors = new List<string>(); }
                NoGUIComplianceErrors.Add(error);
                LogNoGUIComplianceError(error);
            }
            protected void LogNoGUIComplianceError(string reason)
            {
                
                LogError($"{GetType().Name} is not compliant with \"Forbid GUI\" Settings. Reason: {reason}");
                
            }
            /// <summary>
            /// Empties the list but keeps the instance, so after the first error
            /// NoGUIComplianceErrors is never null again.
            /// </summary>
            protected void ClearNoGUIComplianceErrors()
            {
                if (NoGUIComplianceErrors != null) { NoGUIComplianceErrors.Clear(); }
            }
            /// <summary>
            /// Windows Forms timer: its Tick runs on the UI thread's message loop, so it only fires
            /// while that loop is pumping.
            /// </summary>
            private System.Windows.Forms.Timer mHeartbeatTimer;
            /// <summary>
            /// Creates the timer once; later calls reuse it, so the interval given on the first
            /// call stays in effect and the tick count is not reset.
            /// </summary>
            private void StartHeartbeatTimer(int intervalMS = 5000)
            {
                if (mHeartbeatTimer == null)
                {
                    mHeartbeatTimer = new System.Windows.Forms.Timer()
                    {
                        Interval = intervalMS,
                        Enabled = false,
                        Tag = 0
                    };
                    // Tag holds the number of ticks so far: with 5000 ms, the third tick logs "15
                    // s".
                    mHeartbeatTimer.Tick += (sndr, e) =>
                    {
                        int cnt = Convert.ToInt32(((System.Windows.Forms.Timer)sndr).Tag) + 1;
                        ((System.Windows.Forms.Timer)sndr).Tag = cnt;
                        Log($"{cnt * intervalMS / 1000} s");
                    };
                }
                if (!mHeartbeatTimer.Enabled)
                {
                    mHeartbeatTimer.Start();
                }
            }
            /// <summary>
            /// Stops the timer without clearing Tag, so a later start continues counting from the
            /// previous total.
            /// </summary>
            private void EndHeartbeatTimer()
            {
                mHeartbeatTimer?.Stop();
            }
        }
    }
