/*
 * Builds a signing task from one XML task element, works out where its document comes from, where
 * the signed result goes and where the outcome is reported, then delivers and reports. The
 * constructor reads the task-wide options (timeout, SilentMode, CertificateFilter,
 * DetachedWindow), taking timeout, silencing and filter from a batch parent when one is given, and
 * parses only the status receiver. ParseInput and ParseOutput are protected helpers that fill
 * Input and Output from base64 text. After signing, Finish or FinishAsync copies, uploads or lets
 * the user save SignedOutputFile, then WriteStatus reports SigLogInfo.DetailedResult and
 * ReleaseData runs last.
 */
using Controls;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Properties;
using PDFProcessing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Derived classes supply the document-specific steps through the abstract members; this base
    /// keeps the parsed locations, the GUI permission flags and the per-instance logging ID that
    /// every log line and HTTP request carries.
    /// </summary>
    public abstract class WebAPIData
    {
        /// <summary>
        /// Kind of location held by Input, Output or StatusReceiver, as resolved by ParseIOType
        /// from the type attribute and the text itself.
        /// </summary>
        public enum IOType
        {
            /// <summary>
            /// Left when no location was parsed or it could not be resolved; for Output it makes
            /// Finish fall back to a save dialog, and for StatusReceiver it makes WriteStatus
            /// report nothing.
            /// </summary>
            Unknown,
            Local,
            URL
        }

        /// <summary>
        /// Document format taken from the input's contentType attribute by ParseInputFormat; a
        /// missing or blank attribute counts as PDF.
        /// </summary>
        public enum IOFormat
        {
            /// <summary>
            /// Returned by ParseInputFormat only for non-blank text that matches none of the known
            /// names, and kept by batch tasks, which skip format parsing.
            /// </summary>
            Unknown,
            PDF,
            OFFICE,
            XML,
            ASiC,
            Other
        }

        // If the sign API call is part of a batch and upload fails we need to terminate whole the batch silently (close the cmd window as if there were no errors).
        // This is why this special upload status code is needed as a switch to silently terminate the batch unlike other times where a fail message is shown.
        public const int BATCH_TERMINATING_UPLOAD_STATUS_CODE = 499;

        // XML definitions of respectove parameters
        private System.Xml.XmlElement mTask = null;

        // True if the task is part of a batch, false if it is a standalone route
        private bool mbIsPartOfBatch = false;

        // The input document, the document to be signed
        // Contains local path or url
        private string mInput = null;

        // The output destination where the signed document should be uploaded to, if NULL then user gets a savedialog and may select the location manually
        private string mOutput = null;

        // The address of the service that accepts and logs the results of the signature operation
        private string mStatusReceiver = null;

        /// <summary>
        /// These three start as Unknown and change only when the matching Parse method runs and
        /// resolves a type.
        /// </summary>
        private IOType mInputType = IOType.Unknown;
        private IOType mOutputType = IOType.Unknown;
        private IOType mStatusReceiverType = IOType.Unknown;

        private IOFormat mInputFormat = IOFormat.Unknown;
        /// <summary>
        /// The contentType attribute text exactly as given, stored even when it maps to Unknown, so
        /// the log can show both forms.
        /// </summary>
        private string mInputFormatRaw = null;

        /// <summary>
        /// Filled from the content-type header of the HTTP response in DownloadFromUrl; stays null
        /// when nothing has been downloaded.
        /// </summary>
        private string mInputContentType = null;

        // If set, the user for this signing request must possess a certificate that contains
        // any of these information - can be useful in situation e.g. the user must possess 
        // key of a specific authority or a selected individual
        private WebAPICertificateFilter mCertificateFilter = null;

        // Set the signed file's output location as specified in either Outoput field tag or - if not set - in the call's query string
        public string SignedOutputFile = null;

        // Contains the messages and errors occoured during the signature process
        public WSSignatureLogInfo SigLogInfo = null;

        // A unique id only for logging purposes
        private string mID = null;
        /// <summary>
        /// Shared by all instances and created by the first constructor call, so every later ID
        /// comes from the same generator sequence.
        /// </summary>
        private static Random mRandom = null;

        // By default if a progress window can be shown to the user, then display them, otherwise keep silent
        private bool mbDetachedWindow = false;

        // True if the signature process is visual, False if GUI are not allowed.
        // In that case, any window or question of the application must be avoided.
        // Should this happen, the application should immediatly close and the error code is the Response Failed Error code (2)
        // This structure is used for handling visual tasks that NEED NoGUI. (Load tasks)
        private bool mbNoGUIRequested = false;

        // this structure is used for setting visual tasks to compliant after they have already been created, mostly used for XAdES/CAdES
        // this is always false for LOAD tasks
        private bool mbNoGUICompliant = false;

        // Defines wether messages are allowed to be displayed
        //    Messages are displayed to inform the user
        private bool mbMessagesAllowed = true;

        /// <summary>
        /// Cleared together with the message and error flags when the task is set NoGUI compliant.
        /// </summary>
        private bool mbWarningsAllowed = true;

        /// <summary>
        /// Read by Finish and FinishAsync before most error dialogs; cleared when the task becomes
        /// NoGUI compliant.
        /// </summary>
        private bool mbErrorsAllowed = true;

        // if set - we will wait specified number of milliseconds when interacting with the witness
        private int mnTimeout = -1;

        // description for the reason why it is incompliant is saved in here and used for error log

        private List<string> mNoGUIComplianceErrors = null;

        
        /// <summary>
        /// Holds the HTTP status of the last upload: the success code from Upload, the error
        /// response code caught in Finish or FinishAsync, or -1 when the failure had no HTTP
        /// response; 0 before any upload.
        /// </summary>
        public int UploadStatusCode { get;protected  set; }
        
        /// <summary>
        /// True only when the recorded status equals the batch-terminating code, e.g. a server
        /// answering 499 to the PUT; a 404 or a timeout (-1) leaves it false.
        /// </summary>
        public bool ShouldTerminateBatch { get { return UploadStatusCode == BATCH_TERMINATING_UPLOAD_STATUS_CODE; } }

        // Abstract methods and properties each deriving class has to implement
        public abstract void Download();
        /// <summary>
        /// Its result is meant for mPrepareResult, which IsPrepared checks for null.
        /// </summary>
        public abstract WebAPIBackgroundTaskResult PrepareForProcessing();
        /// <summary>
        /// Called last on every path of Finish and FinishAsync, after the status has been written.
        /// </summary>
        public abstract void ReleaseData();

        protected abstract bool CheckNoGUICompliance();

        /// <summary>
        /// IsPrepared reports true as soon as this is non-null; nothing in this class assigns it.
        /// </summary>
        protected WebAPIBackgroundTaskResult mPrepareResult = null;

        /// <summary>
        /// The parent is the enclosing batch when the task is one of its items, otherwise null;
        /// with a null task element only the ID, the log info and the batch flag are set.
        /// </summary>
        public WebAPIData( XmlElement task, bool isPartOfBatch, WebAPIBatchData parent )
        {
            Util.CheckInitialized();

            // The ID is four random bytes as lowercase hex without separators, e.g. bytes 1A FF 00
            // 3C give "1A-FF-00-3C" and then "1aff003c".
            byte[] bytes = new byte[4];
            if ( mRandom == null )
            {
                mRandom = new Random();
            }
            mRandom.NextBytes( bytes );
            ID = BitConverter.ToString( bytes ).Replace( "-", string.Empty ).ToLower();
            Logger.Log( "WebAPIData." + this.GetType().Name + " created. ID: " + ID, Logger.Verbosity.DEFAULT );
            // With a null task the null OuterXml is concatenated as empty text, so only the prefix
            // is logged.
            Log( task?.OuterXml );


            // Created before any parsing so HasResult, WriteStatus and the Finish methods always
            // have a log object to read.
            SigLogInfo = new WSSignatureLogInfo();

            mTask = task;

            IsPartOfBatch = isPartOfBatch;

            SignedOutputFile = null;

            if ( mTask != null )
            {
                // A batch item inherits the batch's timeout; a standalone task reads it from the
                // registry instead.
                if (parent != null)
                {
                    mnTimeout = parent.GetTimeout();
                }
                else
                {
                    fiillDefaultTimeout();
                }
                
                XmlNodeList msgs;
                // Only a parent that still allows messages lets the task decide for itself; a
                // SilentMode element anywhere below the task element (GetElementsByTagName
                // searches all descendants) silences it, whatever its content.
                if (parent == null || parent.MessagesAllowed )
                {
                    msgs = mTask.GetElementsByTagName( "SilentMode" );
                    mbMessagesAllowed = Util.IsNullOrEmpty( msgs );
                    if ( !mbMessagesAllowed )
                    {
                        Log( "Messages are silenced in call signature structure." );   
                    }
                }
                else
                {
                    Log( "Parent structure has silenced all messages, therefore this structure is silenced too!" );
                    // Reached only when the parent's flag is false, so this always silences the
                    // task.
                    this.mbMessagesAllowed = parent.MessagesAllowed;
                }

                // Get filter parameters
                if ( parent?.CertificateFilter != null ) // it can be set only from batch call!
                {
                    Log( "Certificate filter is set by parent structure." );
                    CertificateFilter = parent.CertificateFilter;
                }
                else
                {
                    // some task do not set this (load..)
                    XmlNodeList msgs2 = mTask.GetElementsByTagName( "CertificateFilter" );
                    if ( !Util.IsNullOrEmpty( msgs2 ) )
                    {
                        CertificateFilter = new WebAPICertificateFilter( msgs2[0] as XmlElement );
                    }
                }
                
                // If a GUI could be shown, then look for the detachedWindow parameter
                var foo = mTask.GetElementsByTagName( "DetachedWindow" );
                // The flag is set the same way for batch and standalone tasks; the batch case only
                // changes the log text.
                DetachedWindow = !Util.IsNullOrEmpty( foo );
                if ( DetachedWindow )
                {
                    if ( isPartOfBatch )
                    {
                        Log( "Batch-calls cannot be detached! All other tasks in the batch should be detached though." );
                    }
                    else
                    {
                        Log( "One or more hidden windows wanted (not necessarily the progress window)." );
                    }
                }

            }

            // Runs even with a null task element, where it returns at once and leaves
            // StatusReceiverType Unknown.
            ParseStatusReceiver();
        }

        ///////////////////////////////////////////////////////////////////////
        // Define the behaviour of a Task in noGUI compliance mode
        ///////////////////////////////////////////////////////////////////////

        // True if the task is part of a batch.
        public bool IsPartOfBatch
        {
            get;
            private set;
        }

        // If this is set to true, the NoGUI parameter is found in the XML code; the task has to be run silently
        public bool NoGUIRequested
        {
            get
            {
                return mbNoGUIRequested;
            }
            protected set
            {
                mbNoGUIRequested = value;
            }
        }

        // Let the WebAPIData make it's NoGUI Compliance status known
        public bool NoGUICompliant
        {
            get
            {
                return mbNoGUICompliant;
            }
            protected set
            {
                // Log non-compliance
                if ( value )
                {
                    // Only the first switch from false to true forces a detached window and turns
                    // off messages, warnings and errors, so later dialogs gated by ErrorsAllowed
                    // are skipped; setting it back to false does not restore those flags.
                    if ( !mbNoGUICompliant )
                    {
                        Log( "NoGUI parameter used and made this task non-compliant with NoGUI mode. Application should silently close down if encountered!" );

                        mbDetachedWindow = true;
                        mbMessagesAllowed = false;
                        mbWarningsAllowed = false;
                        mbErrorsAllowed = false;
                    }
                }

                mbNoGUICompliant = value;
            }
        }

        // Return a list of reasons to why the task is non-NoGUI compliant
        public List<string> NoGUIComplianceErrors
        {
            // Null until AddNoGUIComplianceError is first called, so readers must handle a null
            // list as no errors.
            get
            {
                return mNoGUIComplianceErrors;
            }
            private set
            {
                mNoGUIComplianceErrors = value;
            }
        }

        ///////////////////////////////////////////////////////////////////////
        // Define the behaviour of Messages
        ///////////////////////////////////////////////////////////////////////

        public bool HasResult( WebAPIDetailedResult value )
        {
            // Compares the recorded detailed result with the given value; Finish and FinishAsync
            // use it to decide whether there is anything to deliver.
            return SigLogInfo.DetailedResult.Equals( value );
        }

        ///////////////////////////////////////////////////////////////////////
        // Query String parsing
        ///////////////////////////////////////////////////////////////////////

        // Parses the input tag, does not check the Global section archive tag
        protected void ParseInput()
        {
            // With no task element this returns without throwing, so the empty-input check below
            // is never reached and Input stays null.
            if ( mTask == null )
            {
                return;
            }

            System.Xml.XmlElement dest = mTask.GetFirstChildWithName( "input" );
            if ( dest != null )
            {
                try
                {
                    // The element text is base64 of UTF-8 text; invalid base64 throws here and
                    // ends up as the ArgumentException below.
                    Input = Base64ToString( dest.InnerText );
                    Log( "Input is " + Input );
                    // A missing type attribute reads as an empty string, so the type then depends
                    // only on the decoded text.
                    InputType = ParseIOType( dest.GetAttribute( "type" ), Input );
                    if ( InputType == IOType.Unknown )
                    {
                        // An input that is neither explicitly typed nor recognisable from its text
                        // is rejected; the catch below turns this into ArgumentException.
                        throw new System.FormatException( "input" );
                    }
                    Log( "Input type specified as " + InputType );

                    if ( InputType == IOType.Local )
                    {
                        // Environment variables in local paths are expanded first, e.g.
                        // "%TEMP%\a.pdf" becomes the full temp folder path.
                        Input = System.Environment.ExpandEnvironmentVariables( Input );
                        try
                        {
                            // An absolute path or file URI parses to a URI whose LocalPath is a
                            // plain path; a relative path throws, which is ignored and leaves
                            // Input unchanged.
                            Uri uri = new Uri( Input );
                            if ( !string.IsNullOrEmpty( uri?.LocalPath ) )
                            {
                                Input = uri.LocalPath; // app://c:\temp\x -> c:\temp\x
                            }
                        }
                        catch ( Exception )
                        {
                        }
                    }
                    if ( InputType == IOType.URL )
                    {
                        // A missing url scheme is added to the address.
                        if ( !string.IsNullOrEmpty( Input ) )
                        {
                            if (!HasWebScheme(Input))
                            {
                                LogWarning("Url scheme missing, adding to address...");
                                Input = "http://" + Input;
                            }
                        }
                    }
                    Log( "Input set to " + Input );

                    // Batch tasks skip format parsing, so their InputFormat and InputFormatRaw
                    // stay at their defaults.
                    if ( !( this is WebAPIBatchData ) )
                    {
                        InputFormat = ParseInputFormat( dest.GetAttribute( "contentType" ) );
                        Log( string.Format( "Input format specified as {0}, parsed to {1}", InputFormatRaw, InputFormat ) );
                    }
                }
                catch ( Exception ex )
                {
                    LogError( "Failed to parse input message as " + ex.Message );
                    // Every failure in the block, including the Unknown type check, reaches the
                    // caller as ArgumentException("input"); the original message is only logged.
                    throw new ArgumentException( "input" );
                }
            }

            // A missing input element or text that decodes to nothing fails here, so a parsed task
            // always has a non-empty Input.
            if ( string.IsNullOrEmpty( Input ) )
            {
                throw new ArgumentNullException( "input" );
            }
        }

        protected static bool HasWebScheme( string str )
        {
            // Null or empty text is never a web address; otherwise the check is delegated to the
            // http and https string extensions.
            return string.IsNullOrEmpty( str ) ? false : str.HasHttpScheme() || str.HasHttpsScheme();
        }

        protected static bool HasFileScheme( string str )
        {
            return string.IsNullOrEmpty( str ) ? false : str.StartsWith( @"file://", StringComparison.OrdinalIgnoreCase );
        }

        public IOType ParseIOType( string type, string io )
        {
            IOType t = IOType.Unknown;
            if ( !string.IsNullOrEmpty( type ) )
            {
                // Attribute values are matched case-insensitively; any other value leaves the type
                // Unknown for the text to decide.
                if ( type.Equals( "local", StringComparison.OrdinalIgnoreCase ) )
                    t = IOType.Local;
                else if ( type.Equals( "url", StringComparison.OrdinalIgnoreCase ) )
                    t = IOType.URL;
            }

            if ( !string.IsNullOrEmpty( io ) )
            {
                // Explicit local path can be always overwritten with explicit url path
                if ( HasWebScheme( io ) || io.StartsWith( @"\\", StringComparison.OrdinalIgnoreCase ) )
                {
                    if ( t != IOType.URL )
                        t = IOType.URL;
                }
                // On the other hand, explicit local path cannot overwrite
                // a direct known local path uri.
                else if ( HasFileScheme( io ) )
                {
                    if ( t != IOType.Local )
                        t = IOType.Local;
                }
            }

            return t;
        }

        public IOFormat ParseInputFormat( string format )
        {
            IOFormat f = IOFormat.Unknown;
            // The raw text is stored before matching, so InputFormatRaw reflects the last call
            // even when the result is Unknown.
            this.InputFormatRaw = format;
            if ( string.IsNullOrWhiteSpace( format ) )
            {
                // A blank or missing contentType defaults to PDF, e.g. "" and "  " both map to
                // PDF, while "docx" maps to Unknown.
                f = IOFormat.PDF;
            }
            else if ( format.Equals( "pdf", StringComparison.OrdinalIgnoreCase ) )
            {
                f = IOFormat.PDF;
            }
            else if ( format.Equals( "other", StringComparison.OrdinalIgnoreCase ) )
            {
                f = IOFormat.Other;
            }
            else if ( format.Equals( "office", StringComparison.OrdinalIgnoreCase ) )
            {
                f = IOFormat.OFFICE;
            }
            else if ( format.Equals( "xml", StringComparison.OrdinalIgnoreCase ) )
            {
                f = IOFormat.XML;
            }
            else if ( format.Equals( "asic", StringComparison.OrdinalIgnoreCase ) )
            {
                f = IOFormat.ASiC;
            }

            return f;
        }

        // Parses the output tag, does not check the Global section archive tag
        // CRITICAL tells us if an error is ok when there is no data in the element
        // While uploading input for example it should be nonCritical because there is no need for it
        protected void ParseOutput( bool bIsCritical )
        {

            // With no task element nothing is parsed and nothing is thrown, even when bIsCritical
            // is true.
            if ( mTask == null )
            {
                return;
            }

            // Looks for the element named "Output"; when it is absent Output and OutputType keep
            // their defaults.
            System.Xml.XmlElement dest = mTask.GetFirstChildWithName( "Output" );
            if ( dest != null )
            {
                try
                {
                    // Failures here are only logged, unlike in ParseInput; for example invalid
                    // base64 leaves Output null and OutputType Unknown.
                    Output = Base64ToString( dest.InnerText );
                    Log( "Output is " + Output );
                    // An Output whose type cannot be resolved stays Unknown, which later makes
                    // Finish offer a save dialog instead.
                    OutputType = ParseIOType( dest.GetAttribute( "type" ), Output );
                    Log( "Output type specified as " + OutputType );

                    if ( OutputType == IOType.Local )
                    {
                        // Environment variables in a local destination are expanded so File.Copy
                        // in Finish gets a real path.
                        Output = System.Environment.ExpandEnvironmentVariables( Output );
                    }
                    else if ( OutputType == IOType.URL )
                    {
                        // A missing url scheme is added to the address.
                        if ( !HasWebScheme( Output ) )
                        {
                            LogWarning( "Url scheme missing, adding to address..." );
                            Output = "http://" + Output;
                        }
                    }
                }
                catch ( Exception ex )
                {
                    LogError( "Failed to parse input message as " + ex.Message );
                }
            }

            // Both conditions are required: a missing or empty output throws only when the caller
            // marked it critical.
            if ( string.IsNullOrEmpty( Output ) & bIsCritical )
            {
                throw new ArgumentNullException( "Output" );
            }
        }

        ///////////////////////////////////////////////////////////////////////
        // Document download and upload procedures
        ///////////////////////////////////////////////////////////////////////

        protected byte[] DownloadInput()
        {
            // Passes Input unchanged, so ParseInput must have run and set a URL before this is
            // called.
            return DownloadFromUrl( Input );
        }

        protected byte[] DownloadFromUrl( string url )
        {
            byte[] bytes = null;

            // Creates the request for the given address; the cast yields an HTTP request object
            // that the following lines configure.
            HttpWebRequest req = HttpWebRequest.Create( url ) as HttpWebRequest;

            // if set, change http request timeout value
            if ( mnTimeout > 0 )
            {
                Log( string.Format( "Timeout is set to {0}ms for HTTP request.", mnTimeout ) );
                req.Timeout = mnTimeout;
            }

            WebRequest request = Util.ApplyProxy( req );

            req.UserAgent = Common.AppUserAgent;
            // The correlation header carries this instance's ID, the same value that prefixes
            // every Log line here, so requests can be matched with log entries.
            req.Headers.Add( Constants.WebAPI.HTTP_HEADER_CUSTOMHEADER_CORRELATIONHEADER_KEY, this.ID );

            Log( "Starting GetResponse() of " + url + "..." );
            // A failed HTTP status makes GetResponse throw a WebException, which propagates to the
            // caller; nothing here catches it.
            using ( HttpWebResponse resp = req.GetResponse() as HttpWebResponse )
            {
                if ( resp.Headers != null )
                {
                    // The response's content type is kept for later format decisions.
                    InputContentType = resp.Headers.Get( "content-type" );
                }

                using ( MemoryStream ms = new MemoryStream() )
                {
                    // The whole response body is buffered in memory before being returned as a
                    // byte array.
                    resp.GetResponseStream().CopyTo( ms );
                    bytes = ms.ToArray();
                    Log( "Response stream is " + ( bytes == null ? 0 : bytes.Length ) + " byte length" );

                    // Logs at most the first 20 bytes as hex; an empty body gives a count of 0 and
                    // an empty sample.
                    int sampleCount = Math.Min( 20, bytes.Length );
                    Log( string.Format( "Sample of first {0} bytes: {1}", sampleCount, BitConverter.ToString( bytes, 0, sampleCount ) ) );
                }
            }

            return bytes;
        }

        public System.IO.Stream OpenUrlStream( string url )
        {
            using ( WebClientEx wcEx = new WebClientEx( url ) )
            {
                // The millisecond timeout becomes whole seconds by integer division, e.g. 30000
                // gives 30, 1500 gives 1 and the default -1 gives 0.
                return wcEx.OpenRead( this.mnTimeout / 1000 ); // timeout fligyelembe vétele
            }
        }

        /// <summary>
        /// Sends the bytes to Output with HTTP PUT; Output must already be set by ParseOutput.
        /// Error statuses make GetResponse throw, so this method itself only ever records success
        /// codes.
        /// </summary>
        public void Upload( byte[] data )
        {
            HttpWebRequest req = Util.CreateHttpWebRequest( Output, "PUT" );

            if ( mnTimeout > 0 )
            {
                Logger.Log( $"Timeout is set to {mnTimeout}ms for HTTP request.", Logger.Verbosity.DEFAULT );
                req.Timeout = mnTimeout;
            }

            // The user name header is added only for https destinations and only for the two login
            // types checked below.
            if ( Output.StartsWith( "https://" ) && Common.UserData != null ) // Note: from the PDFStudio aspect, only "https" destinations are allowed (see PDFS:66)
            {
                if ( Common.UserData.Type == CurrentUserData.LoginType.Login602ID || Common.UserData.Type == CurrentUserData.LoginType.LoginSofa )
                {
                    req.Headers.Add( "602ClientUserID", Common.UserData.UserName );
                }
            }
            // Same correlation header as in DownloadFromUrl, tying the upload to this instance's
            // log lines.
            req.Headers.Add( Constants.WebAPI.HTTP_HEADER_CUSTOMHEADER_CORRELATIONHEADER_KEY, this.ID );

            Log( string.Format( "Uploading {0} bytes to {1}", data.Length, Output ) );
            // The body is written and the request stream closed before GetResponse, which
            // completes the request and waits for the answer.
            using ( Stream sReq = req.GetRequestStream() )
            {
                sReq.Write( data, 0, data.Length );
            }

            Log( "Waiting for response and reading..." );
            using ( HttpWebResponse resp = ( HttpWebResponse )req.GetResponse() )
            {
                // Recorded so ShouldTerminateBatch and callers can inspect the outcome after a
                // successful PUT.
                UploadStatusCode = ( int )resp.StatusCode;

                using ( StreamReader respStream = new StreamReader( resp.GetResponseStream() ) )
                {
                    // The response body is read to the end before the response is disposed.
                    string str = respStream.ReadToEnd();
                }
            }
        }

        public void Upload( string filePath )
        {
            // The whole file is read into memory before the upload starts.
            Upload( File.ReadAllBytes( filePath ) );
        }

        ///////////////////////////////////////////////////////////////////////
        // StatusReceiver upload
        ///////////////////////////////////////////////////////////////////////
        public void WriteStatus()
        {
            // Any failure while reporting is only logged, so a broken status receiver never
            // changes the outcome Finish returns.
            try
            {
                // The text used in the log line falls back to Unknown when there is no log info
                // object.
                string statusRes = ( SigLogInfo == null ? WebAPIDetailedResult.Unknown : SigLogInfo.DetailedResult ).ToString();

                // Nothing is sent when the status receiver was missing, blank or unresolved,
                // because its type is then Unknown.
                if ( StatusReceiverType == IOType.URL )
                {
                    using ( WebClientEx wc = new WebClientEx( StatusReceiver ) )
                    {
                        // PDFS: 66 (There is a lack of control on client / process client differentiation/extension point. Currently this is done with specific url scheme property.)
                        if ( Output != null )
                        {
                            if ( Output.StartsWith( "https://" ) && Common.UserData != null ) // Note: from the PDFStudio aspect, only "https" destinations are allowed (see PDFS:66)
                            {
                                if ( Common.UserData.Type == CurrentUserData.LoginType.Login602ID || Common.UserData.Type == CurrentUserData.LoginType.LoginSofa )
                                {
                                    wc.Headers.Add( "602ClientUserID", Common.UserData.UserName );
                                }
                            }
                        }

                        // Add the initial input for additional information
                        if ( !string.IsNullOrEmpty( Input ) )
                        {
                            // The input location is sent along so the receiver can tell which
                            // document the result belongs to.
                            wc.Headers.Add( "InitialInput", Input );
                        }
                        wc.Headers.Add( Constants.WebAPI.HTTP_HEADER_CUSTOMHEADER_CORRELATIONHEADER_KEY, this.ID );

                        Log( "Starting webclient POST with response " + statusRes + " to url " + StatusReceiver + "..." );
                        // The body is the UTF-8 name of the detailed result, e.g. "OK"; the
                        // response text is decoded but only its arrival is logged.
                        string response = Encoding.UTF8.GetString( wc.UploadData( StatusReceiver, Encoding.UTF8.GetBytes( SigLogInfo.DetailedResult.ToString() ) ) );
                        Log( "Response from webserver received" );
                    }
                }
                else if ( StatusReceiverType == IOType.Local )
                {
                    Log( "Starting local file write with response " + statusRes + " to file " + StatusReceiver + "..." );
                    // The local status file is overwritten with just the result name, e.g. "OK".
                    File.WriteAllText( StatusReceiver, SigLogInfo.DetailedResult.ToString() );
                    Log( "Results are written to file" );
                }

            }
            catch ( Exception ex )
            {
                LogError( "WebAPIData.WriteStatus() failed: " + ex.ToString() );
            }
        }

        protected string Base64ToString( string base64 )
        {
            return Encoding.UTF8.GetString( System.Convert.FromBase64String( base64 ) );
        }

        /// <summary>
        /// Delivers the signed file only when the result is OK, then always writes the status and
        /// releases data. Returns false only when a copy or upload failed; a canceled save dialog
        /// in the Unknown branch still returns true.
        /// </summary>
        public bool Finish( System.Windows.Forms.IWin32Window owner, string defaultName = null )
        {
            bool bSuccess = true;

            if ( HasResult( WebAPIDetailedResult.OK ) )
            {
                string saveAs;

                // No usable output destination, so the user chooses where to save.
                if ( OutputType == IOType.Unknown )
                {
                    Log( "Output not specified, saving local to SavePath specified in the registry, or else saving with a FileDialog..." );

                    // The dialog outcome only decides which output file is recorded;
                    // DetailedResult stays OK even when the user cancels.
                    if ( WebAPIData.SaveLocal( owner, SignedOutputFile, defaultName, out saveAs ) == WebAPIDetailedResult.OK )
                    {
                        SigLogInfo.SetOutputFile( saveAs, null );
                    }
                    else
                    {
                        SigLogInfo.SetOutputFile( SignedOutputFile, "" );
                    }
                }
                else if ( OutputType == IOType.Local )
                {
                    try
                    {
                        Log( "Copying signed document " + Output + "..." );
                        // Overwrites an existing file at the destination; a failure shows the
                        // error and falls back to the save dialog.
                        File.Copy( SignedOutputFile, Output, true );

                        SigLogInfo.SetOutputFile( Output, null );

                        Log( "Signed document is copied to destination" );
                    }
                    catch ( Exception ex )
                    {
                        LogError( "Failed to copy signed file to destination " + ex.ToString() );
                        new DetailedMessage( string.Format( Resources.Error_SaveToDestination_Path, Output ), Util.CreateErrorTitle(), ex.ToString(), DetailedMessage.DMButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ).ShowDialog( owner );

                        Log( "Switching to Save/dialogue mode..." );
                        if ( WebAPIData.SaveLocal( owner, SignedOutputFile, defaultName, out saveAs ) == WebAPIDetailedResult.OK )
                        {
                            SigLogInfo.SetOutputFile( saveAs, null );
                        }
                        else
                        {
                            SigLogInfo.SetOutputFile( SignedOutputFile, "" );
                        }

                        bSuccess = false;
                    }

                }
                else if ( OutputType == IOType.URL )
                {
                    try
                    {
                        Log( "Uploading " + Output + "..." );
                        // An HTTP error status makes Upload throw, so every failed upload ends up
                        // in the catch below.
                        Upload( SignedOutputFile );

                        // The name shown for the output is taken from the destination URL.
                        SigLogInfo.SetOutputFile( SignedOutputFile, Util.ExtractFileName( Output, true, "" ) );
                    }
                    catch ( Exception ex )
                    {
                        string httpStatus = "";
                        // The status code comes from the HTTP error response when there is one;
                        // failures without a response, such as timeouts or other exceptions,
                        // record -1.
                        if ( ex is System.Net.WebException )
                        {
                            if ( ( ex as System.Net.WebException ).Response is HttpWebResponse errres )
                            {
                                UploadStatusCode = ( int )errres.StatusCode;
                                httpStatus = string.Concat( ( int )errres.StatusCode, " ", errres.StatusDescription, "\n" );
                                // The detail text becomes e.g. "404 Not Found" followed by a
                                // newline and the server's response body.
                                httpStatus += new StreamReader( errres.GetResponseStream() ).ReadToEnd();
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
                        if ( string.IsNullOrEmpty( httpStatus ) )
                        {
                            httpStatus = ex.ToString();
                        }

                        // Set before the WriteStatus call at the end, so the status receiver is
                        // told the upload failed.
                        SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToUploadSignedDocument;
                        LogError( "FAILED to upload: " + ex.ToString() );

                        // A 499 answer ends the task with a short message only and no save-dialog
                        // fallback; the message text depends on whether the task is in a batch.
                        if ( ShouldTerminateBatch )
                        {
                            LogWarning( "Upload will not be retried, terminating whole batch silently (Error on the client side, reported response code was: " + UploadStatusCode );
                            if ( ErrorsAllowed )
                            {
                                var res = Util.ShowMessage( owner, IsPartOfBatch ? Resources.Error_DocumentUpload_BatchNotActive : Resources.Error_Document_Upload, Util.CreateErrorTitle(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                            }
                        }
                        else
                        {
                            // Any other failure shows the detailed HTTP text when errors are
                            // allowed and then lets the user save the file locally.
                            if ( ErrorsAllowed )
                            {
                                var res = new DetailedMessage( Resources.Error_Document_Upload, Util.CreateErrorTitle(), httpStatus, DetailedMessage.DMButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ).ShowDialog( owner );
                            }
                            Log( "Switching to Save/dialogue mode..." );
                            if ( WebAPIData.SaveLocal( owner, SignedOutputFile, defaultName, out saveAs ) == WebAPIDetailedResult.OK )
                            {
                                SigLogInfo.SetOutputFile( saveAs, null );
                            }
                            else
                            {
                                SigLogInfo.SetOutputFile( SignedOutputFile, "" );
                            }
                        }

                        bSuccess = false;
                    }
                }
                else
                {
                    SigLogInfo.DetailedResult = WebAPIDetailedResult.NoOutputSpecified;
                    LogWarning( "No output. Result of signing procces is only reported to StatusReceiver" );
                }
            }
            // Runs on every path, including results other than OK, so the receiver always gets the
            // final detailed result.
            WriteStatus();

            // Released last, after the signed file has been copied, uploaded or saved and the
            // status written.
            ReleaseData();

            return bSuccess;
        }

        /// <summary>
        /// Same delivery as Finish, but a URL upload runs on a BackgroundWorker and this method
        /// returns at once. Every path ends with WriteStatus, then the callback, then ReleaseData;
        /// for uploads these run in the completion handler.
        /// </summary>
        public void FinishAsync( System.Windows.Forms.Form owner, string defaultName, Action resultCallback )
        {
            if ( HasResult( WebAPIDetailedResult.OK ) )
            {
                if ( OutputType == IOType.Unknown ) // no output defined, or empty output defined
                {
                    Log( "Output not specified, saving local to SavePath specified in the registry, or else saving with a FileDialog..." );

                    string saveAs;
                    // Unlike Finish, the dialog result replaces DetailedResult, so a cancel is
                    // reported to the status receiver as SaveDialogCanceled.
                    SigLogInfo.DetailedResult = WebAPIData.SaveLocal( owner, SignedOutputFile, defaultName, out saveAs );
                    if ( SigLogInfo.DetailedResult == WebAPIDetailedResult.OK )
                    {
                        SigLogInfo.SetOutputFile( saveAs, null );
                    }
                    else
                    {
                        SigLogInfo.SetOutputFile( SignedOutputFile, "" );
                    }

                    WriteStatus();
                    resultCallback?.Invoke();
                    ReleaseData();
                }
                else if ( OutputType == IOType.Local )
                {
                    try
                    {
                        Log( "Copying signed document " + Output + "..." );
                        File.Copy( SignedOutputFile, Output, true );

                        SigLogInfo.SetOutputFile( Output, null );
                    }
                    catch ( Exception ex )
                    {
                        LogError( "Failed to copy signed file to destination " + ex.ToString() );
                        // The error dialog is shown only when errors are allowed, e.g. not for a
                        // task made NoGUI compliant.
                        if ( ErrorsAllowed )
                        {
                            var res = new DetailedMessage( string.Format( Resources.Error_SaveToDestination_Path, Output ), Util.CreateErrorTitle(),
                                                            ex.ToString(), DetailedMessage.DMButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ).ShowDialog( owner );
                        }

                        Log( "Switching to Save/dialogue mode..." );
                        string saveAs;
                        // The save dialog's result again replaces DetailedResult before the status
                        // is written below.
                        SigLogInfo.DetailedResult = WebAPIData.SaveLocal( owner, SignedOutputFile, defaultName, out saveAs );
                        if ( SigLogInfo.DetailedResult == WebAPIDetailedResult.OK )
                        {
                            SigLogInfo.SetOutputFile( saveAs, null );
                        }
                        else
                        {
                            SigLogInfo.SetOutputFile( SignedOutputFile, "" );
                        }
                    }

                    // For the local branch status, callback and release run synchronously before
                    // FinishAsync returns.
                    WriteStatus();
                    resultCallback?.Invoke();
                    ReleaseData();
                }
                else if ( OutputType == IOType.URL )
                {
                    BackgroundWorker worker = new BackgroundWorker();
                    // Exceptions are caught inside the worker and handed over through e.Result,
                    // which the completion handler inspects.
                    worker.DoWork += ( object sender, DoWorkEventArgs e ) =>
                    {
                        try
                        {
                            Log( "Uploading " + Output + "..." );
                            this.Upload( SignedOutputFile );

                            // On success the status is written from the worker before completion;
                            // on failure it is written in the completion handler after the result
                            // changes, so each path writes it once.
                            WriteStatus();

                            SigLogInfo.SetOutputFile( SignedOutputFile, Util.ExtractFileName( Output, true, "" ) );
                        }
                        catch ( Exception ex )
                        {
                            e.Result = ex;
                        }
                    };

                    worker.RunWorkerCompleted += ( object sender, RunWorkerCompletedEventArgs e ) =>
                    {
                        // The wait state is ended first so that any error or save dialog below is
                        // not shown under a wait cursor.
                        if ( owner is FormWithWait )
                        {
                            ( owner as FormWithWait ).EndWaiting();
                        }
                        else if ( owner != null )
                        {
                            owner.Cursor = System.Windows.Forms.Cursors.Default;
                        }

                        if ( e.Result is Exception )
                        {
                            LogError( "FAILED to upload: " + ( e.Result as Exception ).ToString() );

                            // The failure result is reported at once, so a later save dialog
                            // outcome does not reach the status receiver.
                            SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToUploadSignedDocument;
                            WriteStatus();

                            string httpStatus = "";
                            // Same status code rule as in Finish: the HTTP error response's code
                            // when present, otherwise -1.
                            if ( ( e.Result as Exception ) is WebException )
                            {
                                if ( ( ( e.Result as WebException ).Response ) is HttpWebResponse errres )
                                {
                                    this.UploadStatusCode = ( int )errres.StatusCode;
                                    httpStatus = string.Concat( ( int )errres.StatusCode, " ", errres.StatusDescription, "\n" );
                                    httpStatus += new StreamReader( errres.GetResponseStream() ).ReadToEnd();
                                }
                                else
                                {
                                    this.UploadStatusCode = -1;
                                }
                            }
                            else
                            {
                                this.UploadStatusCode = -1;
                            }
                            if ( string.IsNullOrEmpty( httpStatus ) )
                            {
                                httpStatus = ( e.Result as Exception ).ToString();
                            }

                            // A 499 ends the task with a short message and no save-dialog
                            // fallback.
                            if ( ShouldTerminateBatch )
                            {
                                LogWarning( "Upload will not be retried, terminating whole batch silently (Error on the client side, reported response code was: " + UploadStatusCode );
                                if ( ErrorsAllowed )
                                {
                                    Util.ShowMessage( owner, IsPartOfBatch ? Resources.Error_DocumentUpload_BatchNotActive : Resources.Error_Document_Upload, Util.CreateErrorTitle(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                                }
                            }
                            else
                            {
                                if ( ErrorsAllowed )
                                {
                                    var res = new DetailedMessage( Resources.Error_Document_Upload, Util.CreateErrorTitle(), httpStatus, DetailedMessage.DMButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ).ShowDialog( owner );
                                }
                                Log( "Switching to Save/dialogue mode..." );
                                string saveAs;
                                // The dialog outcome replaces DetailedResult, and on cancel saveAs
                                // is null, which is what gets recorded as the output file.
                                this.SigLogInfo.DetailedResult = WebAPIData.SaveLocal( owner, SignedOutputFile, defaultName, out saveAs );
                                this.SigLogInfo.SetOutputFile( saveAs, null );
                            }
                        }

                        // Runs after both success and failure, once all dialogs are closed.
                        resultCallback?.Invoke();
                        ReleaseData();
                    };

                    // The wait state starts before the worker so the EndWaiting or cursor reset in
                    // the completion handler always has something to end.
                    if ( owner is FormWithWait )
                    {
                        ( owner as FormWithWait ).BeginWaiting( Resources.WebAPI_Uploading_Document, true );
                    }
                    else if ( owner != null )
                    {
                        owner.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    }

                    worker.RunWorkerAsync();
                }
                else
                {
                    SigLogInfo.DetailedResult = WebAPIDetailedResult.NoOutputSpecified;
                    LogWarning( "No output. Result of signing procces is only reported to StatusReceiver" );

                    WriteStatus();
                    resultCallback?.Invoke();
                    ReleaseData();
                }
            }
            else
            {
                // A result other than OK skips delivery and only reports, notifies and releases.
                WriteStatus();
                resultCallback?.Invoke();
                ReleaseData();
            }
        }

        /// <summary>
        /// Opens a save dialog until the copy succeeds or the user cancels; each failed copy shows
        /// an error and reopens the dialog. Returns OK with the chosen path, or SaveDialogCanceled
        /// with null.
        /// </summary>
        public static WebAPIDetailedResult SaveLocal( System.Windows.Forms.IWin32Window owner, string what, string defaultName, out string savedAs )
        {
            Util.CheckInitialized();

            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                AddExtension = true,
                Filter = Resources.FileDialog_All + "|*.*",
                Title = Util.CreateMsgBoxTitle( Resources.FileDialog_Title_SaveAs )
            };

            // A default name pre-fills the dialog and sets its default extension, derived from
            // that name.
            if ( !string.IsNullOrEmpty( defaultName ) )
            {
                saveFileDialog.DefaultExt = Util.ExtractExtension( defaultName, true );
                saveFileDialog.FileName = defaultName;
            }

            while ( saveFileDialog.ShowDialog( owner ) == System.Windows.Forms.DialogResult.OK )
            {
                try
                {
                    // Overwrites an existing file at the chosen path.
                    File.Copy( what, saveFileDialog.FileName, true );
                    Logger.Log( "Saved as: " + saveFileDialog.FileName, Logger.Verbosity.DEFAULT );

                    savedAs = saveFileDialog.FileName;
                    return WebAPIDetailedResult.OK;
                }
                catch ( Exception e )
                {
                    Logger.Log( "Failed to save " + saveFileDialog.FileName, Logger.Verbosity.DEFAULT );
                    Logger.Log( e.ToString(), Logger.Verbosity.DEFAULT );

                    DetailedMessage msg = new DetailedMessage( string.Format( Resources.Error_SaveToDestination_Extended, saveFileDialog.FileName ), Util.CreateErrorTitle(), e.ToString(), DetailedMessage.DMButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                    var res = msg.ShowDialog( owner );
                }
            }

            savedAs = null;
            return WebAPIDetailedResult.SaveDialogCanceled;
        }
        ///////////////////////////////////////////////////////////////////////
        // Parses the StatusReceiver tag, if is not containing anything then there will be no report
        ///////////////////////////////////////////////////////////////////////
        protected void ParseStatusReceiver()
        {
            // With no task element the status receiver stays null and its type Unknown, so
            // WriteStatus sends nothing.
            if ( mTask == null )
            {
                return;
            }

            System.Xml.XmlElement dest = mTask.GetFirstChildWithName( "StatusReceiver" );
            if ( dest == null )
            {
                return;
            }
            // Every failure here is ignored; e.g. invalid base64 leaves StatusReceiver null and no
            // status is reported.
            try
            {
                StatusReceiver = Base64ToString( dest.InnerText );
                Log( "Status receiver is " + StatusReceiver );

                // No destination means doesnt want to write results
                if ( !string.IsNullOrWhiteSpace( StatusReceiver ) )
                {
                    // Whitespace-only text skips this step and leaves the type Unknown, which
                    // turns reporting off.
                    StatusReceiverType = ParseIOType( dest.GetAttribute( "type" ), StatusReceiver );
                    Log( "StatusReceiver type specified as " + StatusReceiverType );

                    if ( StatusReceiverType == IOType.URL )
                    {
                        // A missing url scheme is added to the address.
                        if ( !HasWebScheme( StatusReceiver ) )
                        {
                            Log( "Url scheme missing, adding to address..." );
                            StatusReceiver = "http://" + StatusReceiver;
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
        }
        public bool IsPrepared()
        {
            // True once a result has been stored in mPrepareResult.
            return this.mPrepareResult != null;
        }
        private void fiillDefaultTimeout()
        {
            // The machine registry value is tried first; only a positive value counts, otherwise
            // the user value is read. E.g. machine 0 and user 15000 give 15000; if neither is
            // positive, no timeout is applied to requests.
            mnTimeout = ( int )Util.Registry_GetValue_Safe( Constants.Registry.Keys.Machine.SIGNER, Constants.Registry.Values.TIMEOUT, -1 );
            if ( mnTimeout > 0 )
            {
                Log( string.Format( "Timeout set by machine registry to: {0}", mnTimeout ) );
            }
            else
            {
                mnTimeout = ( int )Util.Registry_GetValue_Safe( Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.TIMEOUT, -1 );
                if ( mnTimeout > 0 )
                {
                    Log( string.Format( "Timeout set by user registry to: {0}", mnTimeout ) );
                }
            }
        }
        public int GetTimeout()
        {
            // Batch items read the parent's value through this in their constructor.
            return mnTimeout;
        }
        public void Log( string msg )
        {
            // Every line carries the instance ID; the warning and error variants differ only in
            // their label, and all three use the default verbosity.
            Logger.Log( "WebAPIData " + ID + " Log message: " + msg, Logger.Verbosity.DEFAULT );
        }
        protected void LogWarning( string msg )
        {
            Logger.Log( "WebAPIData " + ID + " Warning: " + msg, Logger.Verbosity.DEFAULT );
        }
        protected void LogError( string msg )
        {
            Logger.Log( "WebAPIData " + ID + " Error: " + msg, Logger.Verbosity.DEFAULT );
        }
        protected void AddNoGUIComplianceError( string error )
        {
            // The list is created on the first error, which is why NoGUIComplianceErrors can be
            // null.
            if ( mNoGUIComplianceErrors == null )
            {
                mNoGUIComplianceErrors = new List<string>();
            }
            mNoGUIComplianceErrors.Add( error );
            // Each reason is also written to the log as an error with the concrete class name.
            LogNoGUIComplianceError( error );
        }
        protected void LogNoGUIComplianceError( string reason )
        {
            LogError( this.GetType().Name + " not NoGUI compliant: " + reason );
        }
        protected void ClearNoGUIComplianceErrors()
        {
            // Clears the entries but keeps the list, so a list that exists stays non-null.
            if ( mNoGUIComplianceErrors != null )
            {
                mNoGUIComplianceErrors.Clear();
            }
        }

        
        // A unique ID for logging purposes only
        public string ID
        {
            // Set once in the constructor from the random bytes.
            get;
            private set;
        }

        // Input/output/statusreporting parameters
        public string Input
        {
            // Only ParseInput assigns Input in this class.
            get
            {
                return mInput;
            }
            private set
            {
                mInput = value;
            }
        }
        /// <summary>
        /// The constructor and the NoGUICompliant setter write the backing field directly rather
        /// than this setter.
        /// </summary>
        public bool MessagesAllowed
        {
            get
            {
                return mbMessagesAllowed;
            }
            private set
            {
                mbMessagesAllowed = value;
            }
        }
        public bool WarningsAllowed
        {
            get
            {
                return mbWarningsAllowed;
            }
            private set
            {
                mbWarningsAllowed = value;
            }
        }
        /// <summary>
        /// Gates the error dialogs in Finish and FinishAsync.
        /// </summary>
        public bool ErrorsAllowed
        {
            get
            {
                return mbErrorsAllowed;
            }
            private set
            {
                mbErrorsAllowed = value;
            }
        }
        /// <summary>
        /// Assigned only in ParseOutput; Upload and the Finish methods read it.
        /// </summary>
        public string Output
        {
            get
            {
                return mOutput;
            }
            private set
            {
                mOutput = value;
            }
        }
        /// <summary>
        /// Assigned only in ParseStatusReceiver, including the added http scheme.
        /// </summary>
        public string StatusReceiver
        {
            get
            {
                return mStatusReceiver;
            }
            private set
            {
                mStatusReceiver = value;
            }
        }

        // Input/output/statusreporting parameters deduced IO type (Web url, local etc)
        public IOType InputType
        {
            get
            {
                return mInputType;
            }
            private set
            {
                mInputType = value;
            }
        }
        /// <summary>
        /// Chooses the delivery branch in Finish and FinishAsync.
        /// </summary>
        public IOType OutputType
        {
            get
            {
                return mOutputType;
            }
            private set
            {
                mOutputType = value;
            }
        }
        /// <summary>
        /// Decides in WriteStatus whether the result goes over HTTP, into a file, or nowhere.
        /// </summary>
        public IOType StatusReceiverType
        {
            get
            {
                return mStatusReceiverType;
            }
            private set
            {
                mStatusReceiverType = value;
            }
        }
        /// <summary>
        /// Stays Unknown for batch tasks and until ParseInput runs.
        /// </summary>
        public IOFormat InputFormat
        {
            get
            {
                return mInputFormat;
            }
            private set
            {
                this.mInputFormat = value;
            }
        }

        public string InputFormatRaw
        {
            get
            {
                return this.mInputFormatRaw;
            }
            private set
            {
                this.mInputFormatRaw = value;
            }
        }

        /// <summary>
        /// Reflects the content-type header of the most recent DownloadFromUrl call.
        /// </summary>
        public string InputContentType
        {
            get
            {
                return mInputContentType;
            }
            private set
            {
                this.mInputContentType = value;
            }
        }

        /// <summary>
        /// Either copied from the batch parent or built from the task's first CertificateFilter
        /// element; null when neither exists.
        /// </summary>
        public WebAPICertificateFilter CertificateFilter
        {
            get
            {
                return mCertificateFilter;
            }
            private set
            {
                mCertificateFilter = value;
            }
        }
        
        // By default, we show the default Wait window. But if the call wants a Hidden window, we will only popup message dialogs.
        public bool DetachedWindow
        {
            get
            {
                // Also forced to true when the task first becomes NoGUI compliant.
                return mbDetachedWindow;
            }
            private set
            {
                mbDetachedWindow = value;
            }
        }
    }
}
