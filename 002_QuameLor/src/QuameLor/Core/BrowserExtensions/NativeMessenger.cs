/*
 * Runs the host side of the browser native messaging protocol over standard input and output,
 * where each message is a 4-byte length followed by UTF-8 JSON. ProcessNativeMessaging creates one
 * NativeMessenger, whose constructor finds the calling extension and its highest installed version
 * from folders under the local application data directory. It then loops, reading a message with
 * ReadNativeMessage and dispatching it with ProcessMsg. ProcessMsg answers plain requests directly
 * and hands task URLs to CertificateRequestHandler to parse, fetch or decode, verify and process,
 * showing dialogs on failure. Every reply goes through WriteNativeMessage, which wraps it with
 * PrepareResponseMessage and can split a long result into "packet" messages, echoing the stored
 * callback and document ID.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DialogResult = System.Windows.Forms.DialogResult;
using Task = System.Threading.Tasks.Task;

namespace QuameLor.Core.BrowserExtensions
{
	using Encoding = System.Text.Encoding;
	/// <summary>
	/// One instance is used for a whole messaging session, so the caller identity, requested
	/// document ID and post-login callback set by one message stay in place for every later reply.
	/// </summary>
	public class NativeMessenger
	{
        #region constants

        /// <summary>
        /// Limit on the length of the result string, counted in .NET characters rather than encoded
        /// bytes, above which WriteNativeMessage splits the reply into several messages.
        /// </summary>
        private const int MAX_CHUNK_SIZE = 1000000;

        /// <summary>
        /// Folder name under the local application data directory in which InitCaller looks for a
        /// subfolder named after the calling extension ID.
        /// </summary>
        private const string EXT_HOST_NAME = "chrome_native_extension";

        // Browsers: Unique extension IDs (CRX)
        private const string CUSTOMER_PORTAL_ID = "ilfoopambfaclfjmpiaijnccgcmbeigi";
        
        // Extension versions
        private const string CUSTOMER_PORTAL_MIN_VERSION = "1.3.0.18";

        // Request value of every response message
        private const string RESPONSE_REQUEST_VALUE = "native-message";
        
        // Message constants
        public const string IO_REQUEST_BEGIN = "{\"request\":\"";
        public const string IO_REQUEST_END = "\"}";
        /// <summary>
        /// Plain request values that ReadNativeMessage returns from the "request" field and that
        /// ProcessMsg compares with exact, case-sensitive equality; the connect, version, logfile
        /// and stop values are also used as the response type of their replies.
        /// </summary>
        public const string IO_REQUEST_CONNECT = "connect";
        public const string IO_REQUEST_VERSION = "app-version";
        public const string IO_REQUEST_LOGFILE = "logfile";
        public const string IO_REQUEST_STOP = "stop";
        /// <summary>
        /// Response types written as the "response" field of a reply; "packet" marks every chunk of
        /// a split result except the last.
        /// </summary>
        public const string IO_RESPONSE_ERROR = "error";
        public const string IO_RESPONSE_PACKET = "packet";
        public const string IO_RESPONSE_TASK = "task";
        public const string IO_RESPONSE_XHR = "xhr";

        /// <summary>
        /// Message framing and reply fields of the native messaging host: a request object begins
        /// and ends as IO_REQUEST_BEGIN/END; an XHR reply carries status, data and url; a PELDERIA
        /// task of the version type asks for the app version; an unknown form operation is
        /// answered with the handler's unsupported-request document.
        /// </summary>
        private static class Constants
        {
            public const string IO_REQUEST_BEGIN = NativeMessenger.IO_REQUEST_BEGIN;
            public const string IO_REQUEST_END = NativeMessenger.IO_REQUEST_END;
            public const string PELDERIA_TYPE_VERSION = "version";
            public const string RESPONSE_PARAM_STATUS = "status";
            public const string RESPONSE_PARAM_DATA = "data";
            public const string RESPONSE_PARAM_URL = "url";
            public const string RESPONSE_VALUE_OK = "OK";
            public const string RESPONSE_CODE_REQ_UNSUPPORTED = CustomUrlScheme.Strings.Common.MESSAGE_RESPONSE;
        }
	    /// <summary>
	    /// Every task branch of ProcessMsg returns this value, so with it true a handled task ends
	    /// the ProcessNativeMessaging loop.
	    /// </summary>
	    public const bool CLOSE_AFTER_TASK = true;

        #endregion

        /// <summary>
        /// Name of the caller
        /// </summary>
        private string browserName = null;

        /// <summary>
        /// Version of the caller (e.g. extension version)
        /// </summary>
        private string browserVersion = null;
        
        /// <summary>
        /// Reference to owner window
        /// </summary>
        private readonly IWin32Window ownerWindow;
        
        /// <summary>
        /// Requested document ID
        /// </summary>
        private string requestedDocId = null;

        /// <summary>
        /// Post login callback for login logic
        /// </summary>
        private string postLoginCallback = null;


        /// <summary>
        /// Util.CheckInitialized runs before anything else; the owner window is kept for parenting
        /// the error dialogs shown later in ProcessMsg.
        /// </summary>
        public NativeMessenger(IWin32Window owner, string origin = null)
        {
            Util.CheckInitialized();
            ownerWindow = owner;
            InitCaller(origin);
        }

        /// <summary>
        /// Retrieves browser and version from provided caller origin
        /// </summary>
        /// <param name="origin"></param>
        private void InitCaller(string origin)
        {
            // With no origin the caller stays unknown, browserName and browserVersion remain null,
            // and the split-message check in WriteNativeMessage is never triggered.
            if (string.IsNullOrEmpty(origin))
                return;
            
            // Any failure while reading the folders is swallowed, so the messenger can still be
            // built; the fields keep whatever was set before the exception.
            try
            {
                // Stripping either extension scheme prefix leaves the extension ID, which names a
                // subfolder; an origin without these prefixes is used unchanged.
                var prodId = origin.Replace("chrome-extension://", "").Replace("moz-extension://", "");

                var extensionDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), EXT_HOST_NAME, prodId);
                
                // browserName is set only when this folder exists, so an unknown extension leaves
                // both caller fields null.
                if (Directory.Exists(extensionDir))
                {
                    // Extension ID
                    browserName = prodId;
                    
                    // Get versions
                    string[] dirs = Directory.GetDirectories(extensionDir);

                    // Small hack to get last version dir
                    string ver;
                    int extPos = 0;
                    if (dirs != null)
                        foreach (string dir in dirs)
                        {
                            // Takes the text after the last backslash, which is the folder name
                            // itself in a path returned by Directory.GetDirectories on Windows.
                            ver = dir.Substring(dir.LastIndexOf("\\", StringComparison.Ordinal) + 1);

                            if ((extPos = ver.IndexOf("_")) > -1)
                                ver = ver.Substring(0, extPos);

                            if (string.IsNullOrEmpty(browserVersion))
                            {
                                browserVersion = ver;
                            }
                            else
                            {
                                if (Util.CompareVersions(browserVersion, ver) == Util.CompareVersionsResult.SecondHigher)
                                {
                                    browserVersion = ver;
                                }
                            }
                        }

                    // The version is logged even when the folder holds no subfolders, in which
                    // case it reads "unknown".
                    Logger.Log("Current browser caller version: " + (browserVersion ?? "unknown"), Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reads data from an input stream defined by a native messaging specification
        /// </summary>
        /// <returns>UTF8 encoded message data</returns>
        public string ReadNativeMessage()
        {
            // An empty string is returned when the stream cannot be opened or nothing was read,
            // which ProcessMsg answers with an error reply and ends the loop.
            string data = "";

            Logger.Indent();
            Logger.Log("[IN] ReadNativeMessage", Logger.Verbosity.DEFAULT);

            Util.CheckInitialized();

		    try
            {
                using (Stream stdin = Console.OpenStandardInput())
                {
                    if (stdin == null)
                    {
                        Logger.Log("[CRITICAL] Cannot open input stream!", Logger.Verbosity.DEFAULT);
                        return data;
                    }

                    // The first four bytes are the message length; BitConverter uses the machine's
                    // byte order, little-endian on the usual Windows hardware, matching the order
                    // the browser writes.
                    int length = 0;
                    byte[] bytes = new byte[4];
                    int read = stdin.Read(bytes, 0, 4);

                    if (read != 4)
                    {
                        Logger.Log($"[CRITICAL] Incorrect input data length - {read}, assuming 4!", Logger.Verbosity.DEFAULT);
                    }

                    Logger.DebugLog("Length bytes: " + BitConverter.ToString(bytes));

                    // Example: bytes 15 00 00 00 give a length of 21, enough for
                    // {"request":"connect"}.
                    length = BitConverter.ToInt32(bytes, 0);
                    Logger.Log($"Expected input data length: {length}", Logger.Verbosity.DEFAULT);

                    var sb = new StringBuilder();

                    int chunkRead = 0;
                    int totalRead = 0;

                    // A 10240-byte buffer is reused for every chunk; the char buffer is sized from
                    // GetMaxCharCount so one chunk always fits after decoding.
                    byte[] inputBytes = new byte[10240];
                    // A Decoder keeps state between calls, so a multi-byte UTF-8 character split
                    // across two chunks is still decoded correctly.
                    Decoder decoder = Encoding.UTF8.GetDecoder();
                    char[] chars = new char[Encoding.UTF8.GetMaxCharCount(inputBytes.Length)];

                    // WHILE there are not enough data to read and no error encountered during reading, keep reading
                    do
                    {
                        // Never asks for more than the bytes still expected. Example: for a length
                        // of 25000 the reads request 10240, 10240, then 4520.
                        chunkRead = stdin.Read(inputBytes, 0, Math.Min(10240, length - totalRead));
                        totalRead += chunkRead;

                        // A zero read means the stream has ended; the loop then stops even if
                        // fewer than length bytes arrived, and the partial text is used.
                        if (chunkRead > 0)
                        {
                            sb.Append(chars, 0, decoder.GetChars(inputBytes, 0, chunkRead, chars, 0));
                        }
                    }
                    while ((chunkRead != 0) && (totalRead < length));

                    // data is assigned before any JSON parsing, so if parsing throws, the caught
                    // exception leaves the raw text as the return value.
                    data = sb.ToString();
                    sb.Clear();

                    if (string.IsNullOrEmpty(data))
                    {
                        Logger.Log("[CRITICAL] Empty input data!", Logger.Verbosity.DEFAULT);
                        return data;
                    }

                    Logger.DebugLog("DATA: " + data);

                    // Only text that starts exactly with {"request":" and ends with "} is parsed
                    // as JSON; any other text is returned as it was read and matched by ProcessMsg
                    // as a plain string.
                    if (data.StartsWith(Constants.IO_REQUEST_BEGIN) && data.EndsWith(Constants.IO_REQUEST_END))
                    {
                        var jData = JObject.Parse(data);
                        // A "dl" field carries the task URL; it takes priority over "request", and
                        // its postLoginCallback is stored for PrepareResponseMessage to echo in
                        // every later reply.
                        string path = (string)jData["dl"];

                        if (!string.IsNullOrEmpty(path))
                        {
                            postLoginCallback = (string) jData["postLoginCallback"];
                            return path;
                        }
                        Logger.Log("Missing required path in received JSON data", Logger.Verbosity.DEFAULT);
                        // A browser frames every message as JSON: a request without a link
                        // ({"request":"connect"}) is the request itself, as the older copy reads it.
                        string request = (string)jData["request"];
                        if (!string.IsNullOrEmpty(request))
                            return request;
                    }
                }
            }
            catch (Exception e)
            {
                // A read or parse failure is only logged; the method still returns whatever data
                // holds at that point.
                Logger.Log("Exception: " + e.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Log("[OUT] ReadNativeMessage", Logger.Verbosity.DEFAULT);
                // Indent and Unindent are paired through finally so the log nesting stays balanced
                // on every return path.
                Logger.Unindent();
            }

            return data;
        }

        /// <summary>
        /// Performs data cleanup and escapes all characters that must be escaped in JSON string
        /// </summary>
        /// <param name="str">String data</param>
        /// <returns>Escaped string data</returns>
        private static string Normalize(string str)
        {
            // Null and empty input both give an empty string, so the fallback JSON in
            // PrepareResponseMessage always gets a quoted value.
            if (string.IsNullOrEmpty(str))
                return "";

            // Backslashes are doubled before quotes are escaped, so the backslash added before a
            // quote is not doubled again. Example: a"b becomes a\"b; line breaks, tabs and form
            // feeds are removed rather than escaped.
            return str.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\f", "").Replace("\\r", "");
        }

        /// <summary>
        /// Removes escaping characters
        /// </summary>
        /// <param name="str">String data</param>
        /// <returns>Unescaped string data</returns>
        private static string Unescape(string str)
        {
            // Reverses only the two escapes Normalize adds, handling a doubled backslash first;
            // removed whitespace is not restored.
            if (string.IsNullOrEmpty(str))
                return "";

            // Example: a\"b becomes a"b and a\\b becomes a\b.
            return str.Replace("\\\\", "\\").Replace("\\\"", "\"");
        }

        /// <summary>
        /// Formats response message data with proper format and required headers
        /// </summary>
        /// <param name="response">Type of the output message (error/task/...)</param>
        /// <param name="result">Content of the output message</param>
        /// <returns>New message string</returns>
        private string PrepareResponseMessage(string response, string result = null)
        {
            // Builds the reply as a JSON object with request fixed to "native-message", an
            // optional postLoginCallback, docId (empty when no task set one), the response type
            // and the result, written without indentation.
            try
            {
                dynamic message = new JObject();
                message.request = RESPONSE_REQUEST_VALUE;

                // The key is added only when a callback was received, so replies before any "dl"
                // message have no postLoginCallback field.
                if (postLoginCallback != null)
                    message.postLoginCallback = postLoginCallback;

                message.docId = requestedDocId ?? string.Empty;

                message.response = response;

                message.result = result;

                // Compact formatting keeps the message on one line and small, which matters
                // because each message is limited in size by the browser.
                return message.ToString(Newtonsoft.Json.Formatting.None);
            }
            catch (Exception ex)
            {
                // If building the JObject fails, the same fields are written by hand; only the
                // result passes through Normalize, the other values are inserted as they are.
                Logger.Log($"Failed response: {ex.Message}", Logger.Verbosity.DEFAULT);

                var sb = new StringBuilder();
                // IO_REQUEST_BEGIN supplies the opening brace and "request" key, so the first
                // value appended completes that field.
                sb.Append(Constants.IO_REQUEST_BEGIN);
                sb.Append($"{RESPONSE_REQUEST_VALUE}\",");
                if (postLoginCallback != null)
                    sb.Append($" \"postLoginCallback\":\"{postLoginCallback}\",");
                sb.Append($" \"docId\":\"{requestedDocId ?? string.Empty}\",");
                sb.Append($" \"response\":\"{response}\",");
                sb.Append($" \"result\":\"{Normalize(result)}\"");
                sb.Append(Constants.IO_REQUEST_END);

                return sb.ToString();
            }
        }

        /// <summary>
        /// Writes a message according to native messaging specification
        /// </summary>
        /// <param name="response">Type of the output message</param>
        /// <param name="result">Content of the output message</param>
		public void WriteNativeMessage(string response, string result)
        {
            // Each call writes one or more length-prefixed messages to standard output;
            // exceptions, including a null result, are logged and not rethrown, so ProcessMsg
            // continues either way.
            Logger.Log("[IN] WriteNativeMessage", Logger.Verbosity.DEFAULT);

            Util.CheckInitialized();

		    try
		    {
                using (Stream stdout = Console.OpenStandardOutput())
                {
                    // The split decision uses the character count of the raw result, before the
                    // JSON wrapper and UTF-8 encoding are added.
                    int resultLength = result.Length;

				    // When data sent to browser are not too long to fit into single message buffer...
				    if (resultLength <= MAX_CHUNK_SIZE)
				    {
						string msg = PrepareResponseMessage(response, result);

					    Logger.DebugLog("Full chunk: " + msg);

					    // The length prefix counts UTF-8 bytes of the full JSON text, not
					    // characters of the result.
					    byte[] bytes = Encoding.UTF8.GetBytes(msg);
						int messageLength = bytes.Length;

					    Logger.Log("Writing bytes (length bytes)...", Logger.Verbosity.DEFAULT);

                        // The length is written least significant byte first, whatever the
                        // machine's byte order. Example: 300 (0x12C) is written as 2C 01 00 00.
                        stdout.WriteByte((byte)((messageLength >> 0) & 0xFF));
                        stdout.WriteByte((byte)((messageLength >> 8) & 0xFF));
                        stdout.WriteByte((byte)((messageLength >> 16) & 0xFF));
                        stdout.WriteByte((byte)((messageLength >> 24) & 0xFF));

					    Logger.Log($"Writing bytes (entire chunk - {messageLength} B)...", Logger.Verbosity.DEFAULT);

                        stdout.Write(bytes, 0, bytes.Length);
				    }
				    // Browser doesn't allow to send data of size greater than 1M
				    else
				    {
					    // length is the character offset of the next segment in result;
					    // messageLength is the size of that segment.
					    int length = 0;
					    int messageLength = 0;
                        
					    // Customer portal until 1.3.0.18 doesn't support response mode SPLIT_MESSAGE
					    if (browserName != null && browserName.Equals(CUSTOMER_PORTAL_ID) && Util.CompareVersions(CUSTOMER_PORTAL_MIN_VERSION, browserVersion) != Util.CompareVersionsResult.SecondHigher)
                        {
                            Logger.Log(string.Format("[CRITICAL] The provided data message is too long (until 1.3.0.18 only messages of maximum length {0} B are supported, caller version {1})!", MAX_CHUNK_SIZE, browserVersion), Logger.Verbosity.DEFAULT);
					    }

                        // Example: a result of 2,500,000 characters is sent as segments of
                        // 1,000,000, 1,000,000 and 500,000 characters.
                        while (length < resultLength)
                        {
						    messageLength = Math.Min(MAX_CHUNK_SIZE, resultLength - length);

                            string resultSegment = result.Substring(length, messageLength);

						    // Every segment but the last is typed "packet"; only the last carries
						    // the caller's response type, which tells the receiver the result is
						    // complete.
						    string msg = PrepareResponseMessage(((length + messageLength) < resultLength) ? "packet" : response, resultSegment);

                            Logger.DebugLog("Message chunk: " + msg);

                            byte[] bytes = Encoding.UTF8.GetBytes(msg);

						    int msgLength = bytes.Length;

                            Logger.Log($"Writing bytes (length bytes - {msgLength} B)...", Logger.Verbosity.DEFAULT);

                            stdout.WriteByte((byte)((msgLength >> 0) & 0xFF));
                            stdout.WriteByte((byte)((msgLength >> 8) & 0xFF));
                            stdout.WriteByte((byte)((msgLength >> 16) & 0xFF));
                            stdout.WriteByte((byte)((msgLength >> 24) & 0xFF));

                            Logger.Log($"Writing bytes (entire chunk - {msgLength} B)...", Logger.Verbosity.DEFAULT);

                            stdout.Write(bytes, 0, bytes.Length);
                            // Flushing after each segment sends it to the browser before the next
                            // one is built.
                            stdout.Flush();

						    length += messageLength;
                        }
				    }

                    stdout.Flush();
                }
            }
		    catch (Exception e)
		    {
                Logger.Log("Exception: " + e.ToString(), Logger.Verbosity.DEFAULT);
		    }
            finally
            {
                Logger.Log("[OUT] WriteNativeMessage", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Entry point for a messaging session: it keeps reading and handling messages on one
        /// messenger until ProcessMsg signals the end.
        /// </summary>
        public static async Task ProcessNativeMessaging(IWin32Window ownerWindow, string origin, Func<bool> loginCallback)
        {
            string msgString = "";
            bool bSkipMessage = false;
            
            var cpu = new NativeMessenger(ownerWindow, origin);

            while (!bSkipMessage)
            {
                // The one-millisecond delay gives up the thread once per message; the read that
                // follows still blocks until input arrives.
                await Task.Delay(1);

                // Read message
                msgString = cpu.ReadNativeMessage();

                // The loop ends once ProcessMsg returns true or sets bSkipMessage. Only a connect
                // request and a non-PELDERIA CUSTask return false, so only those keep the host reading
                // further messages.
                if (cpu.ProcessMsg(msgString, out bSkipMessage))
                    break;
            }
        }

        /// <summary>
        /// Apply processing rules according to received message
        /// </summary>
        /// <param name="msgString">Input string data</param>
        /// <param name="bSkipMessage">FLAG - returned value if message doesn't need to be processed</param>
        /// <returns>FLAG - indicates if message processing should be skipped</returns>
        private bool ProcessMsg(string msgString, out bool bSkipMessage)
        {
            // Every path that sets bSkipMessage to true also returns true, so the loop in
            // ProcessNativeMessaging ends either way.
            bSkipMessage = false;
            bool bClose = false;

            // An empty message, including an unreadable or failed read, gets an error reply and
            // ends the session.
            if (string.IsNullOrEmpty(msgString))
            {
                WriteNativeMessage(IO_RESPONSE_ERROR, "Unrecognized request format");
                bSkipMessage = true;
                return true;
            }

            // A connect request is answered with "CONNECTED" and falls through to the final return
            // false, so the session stays open for the next message.
            if (msgString.Equals(IO_REQUEST_CONNECT))
            {
                Logger.Log("Processing received connect request", Logger.Verbosity.DEFAULT);
                WriteNativeMessage(IO_REQUEST_CONNECT, "CONNECTED");
            }
            // Client is requesting component version
            else if (msgString.Equals(IO_REQUEST_VERSION))
            {
                Logger.Log("Processing received version request", Logger.Verbosity.DEFAULT);
                // Version and logfile requests are each answered once and then end the session.
                WriteNativeMessage(IO_REQUEST_VERSION, Common.AppVersion);
                return true;
            }
            // Client is requesting logfile path
            else if (msgString.Equals(IO_REQUEST_LOGFILE))
            {
                Logger.Log("Processing received logfile request", Logger.Verbosity.DEFAULT);
                WriteNativeMessage(IO_REQUEST_LOGFILE, $"{Logger.LogFile}");
                return true;
            }
            // Task acquired from customer portal or pre-login task URL
            else if (msgString.StartsWith(PELDERIATask.SCHEME_AUF_DEPRECATED) || msgString.StartsWith(PELDERIATask.SCHEME_CUS + "://"))
            {
                CUSTask task = null;

                try
                {
                    // Parsing can fail in two ways: by throwing, answered with the exception text,
                    // or by returning null, answered with a message box and a general error; both
                    // replies use the "task" type.
                    task = CertificateRequestHandler.Parse(msgString, true);
                }
                catch (Exception e)
                {
                    Logger.Log($"Exception raised during CUS parsing: {e.ToString()}", Logger.Verbosity.DEFAULT);
                    
                    WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(e.Message));

                    bClose = CLOSE_AFTER_TASK;
                    
                    return bClose;
                }

                if (task == null)
                {
                    Logger.Log("Reached parser error", Logger.Verbosity.DEFAULT);
                    
                    Util.ShowMessage(WindowUtils.CheckOwnerWindow(ownerWindow, true), Resources.Error_CUS_ParseRequest, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);

                    WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(Resources.Error_CUS_ParseRequest));

                    bClose = CLOSE_AFTER_TASK;
                    
                    return bClose;
                }

                PELDERIATask pelderia;
                // A CUSTask that is not a PELDERIATask gets no reply at all. The method returns false
                // and the loop waits for the next message.
                if ((pelderia = task as PELDERIATask) == null)
                {
                    return false;
                }

                // The document ID is stored before any further reply, so every reply for this
                // task, success or error, carries it as docId.
                requestedDocId = pelderia.DocId;

                // Get app version
                if (pelderia.Type != null && pelderia.Type.Equals(Constants.PELDERIA_TYPE_VERSION))
                {
                    Logger.Log("Received app version request", Logger.Verbosity.DEFAULT);

                    WriteNativeMessage(IO_RESPONSE_TASK, Common.AppVersion);
                    
                    bClose = CLOSE_AFTER_TASK;
                    
                    return bClose;
                }

                // In XHR mode the host does not fetch the package. It returns the URL and docId,
                // both as JSON fields and as an <pelderia> XML fragment, and ends the loop.
                if (pelderia.UseXHR)
                {
                    Logger.Log("Using XHR-based response", Logger.Verbosity.DEFAULT);
                    try
                    {
                        // The fragment has a <pelderia> root holding <url> and <docId> child
                        // elements, each with the task's value as text.
                        var xd = new XmlDocument();
                        XmlElement xfas = xd.CreateElement("pelderia");
                        XmlNode xfasNode = xd.AppendChild(xfas);

                        XmlElement xurlElem = xd.CreateElement("url");
                        XmlNode xurl = xurlElem.AppendChild(xd.CreateTextNode(pelderia.PackageUrl));
                        XmlNode xurlNode = xfas.AppendChild(xurlElem);

                        XmlElement xidElem = xd.CreateElement("docId");
                        XmlNode xid = xidElem.AppendChild(xd.CreateTextNode(pelderia.DocId));
                        XmlNode xidNode = xfas.AppendChild(xidElem);

                        // The JSON sent holds status "OK", data "task", the package URL and the
                        // fragment as a string; the whole object is then embedded as text in the
                        // result field of an "xhr" reply.
                        JObject dJObj = new JObject
                        {
                            {Constants.RESPONSE_PARAM_STATUS, Constants.RESPONSE_VALUE_OK},
                            {
                                Constants.RESPONSE_PARAM_DATA, IO_RESPONSE_TASK
                            },
                            {
                                Constants.RESPONSE_PARAM_URL, pelderia.PackageUrl
                            },
                            {"pelderia", xfas.OuterXml}
                        };

                        Logger.Log("Sending XHR package", Logger.Verbosity.DEFAULT);
                        WriteNativeMessage(IO_RESPONSE_XHR, dJObj.ToString(Newtonsoft.Json.Formatting.None));
                    }
                    catch (Exception e)
                    {
                        Logger.Log($"Exception raised during native messaging task processing: {e.ToString()}", Logger.Verbosity.DEFAULT);
                        
                        // A failure while building the XHR reply is sent as an "error" reply
                        // instead; the method still returns true.
                        WriteNativeMessage(IO_RESPONSE_ERROR, e.Message);
                    }
                    
                    return true;
                }
                // code is filled by Fetch on the URL path and then overwritten by VerifyTask on
                // either path.
                RetCodes code;
                Stream stream = null;

                // Received task contains data of task package (document or parameters)
                if (pelderia.XHRPackageDataInBase64 != null)
                {
                    Logger.Log("Task package data received", Logger.Verbosity.DEFAULT);
                    try
                    {
                        // Convert.FromBase64String throws a FormatException on invalid input,
                        // which leads to the decoding error dialog and a task error reply.
                        stream = new MemoryStream(Convert.FromBase64String(pelderia.XHRPackageDataInBase64));
                    }
                    catch (Exception e)
                    {
                        Logger.Log($"Exception raised during base64 data decoding: {e.ToString()}", Logger.Verbosity.DEFAULT);
                        
                        var detailedMessageDialog = new DetailedMessageDlg(Resources.Error_CUS_PackageDataDecoding, Util.CreateMsgBoxTitle(Resources.Error), e.Message, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand);
                        detailedMessageDialog.ShowDialog(WindowUtils.CheckOwnerWindow(ownerWindow, true), false, null);

                        WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(e.Message));

                        bClose = CLOSE_AFTER_TASK;

                        return bClose;
                    }
                }
                else
                {
                    Logger.Log("Will fetch task package data through URL", Logger.Verbosity.DEFAULT);
                    
                    // Fetch data according to task
                    HttpWebResponse httpResponse;
                    Exception exception;

                    // Fetch reports failure in three forms: no response with an exception, no
                    // response without one, or a response with a code other than OK.
                    httpResponse = CertificateRequestHandler.Fetch(pelderia, out code, out exception);

                    // With no response, the exception details go into a detailed dialog when one
                    // is available; otherwise a plain message box and a fixed detail text are
                    // used.
                    if (httpResponse == null)
                    {
                        if (exception != null)
                        {
                            var detailedMessageDialog = new DetailedMessageDlg(Resources.Error_CUS_Fetch, Util.CreateMsgBoxTitle(Resources.Error), exception.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand);
                            detailedMessageDialog.ShowDialog(WindowUtils.CheckOwnerWindow(ownerWindow, true), false, null);
                            WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(exception.Message));
                        }
                        else
                        {
                            Util.ShowMessage(WindowUtils.CheckOwnerWindow(ownerWindow, true), Resources.Error_CUS_Fetch, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                            WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(Resources.Error_CUS_Fetch_Detail_NA));
                        }

                        bClose = CLOSE_AFTER_TASK;

                        return bClose;
                    }
                    // A response with a non-OK code is rejected before its body is read, and the
                    // code's name is added to both the dialog and the reply.
                    if (code != RetCodes.OK)
                    {
                        Util.ShowMessage(WindowUtils.CheckOwnerWindow(ownerWindow, true), string.Format(Resources.Error_CUS_Fetch_Detail, code.ToString()), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                        WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(Resources.Error_CUS_Fetch_Detail + " " + code.ToString()));

                        bClose = CLOSE_AFTER_TASK;

                        return bClose;
                    }

                    // The response stream is handed to VerifyTask and disposed in the finally
                    // block below.
                    stream = httpResponse.GetResponseStream();
                }

                try
                {
                    // pelderia is passed by ref, so the processing below uses whatever VerifyTask
                    // leaves in it.
                    code = CertificateRequestHandler.VerifyTask(stream, ref pelderia);
                }
                catch (Exception e)
                {
                    var detailedMessageDialog = new DetailedMessageDlg(Resources.Error_CUS_PackageDataDecoding, Util.CreateMsgBoxTitle(Resources.Error), e.Message, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand);
                    detailedMessageDialog.ShowDialog(WindowUtils.CheckOwnerWindow(ownerWindow, true), false, null);

                    WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(e.Message));

                    bClose = CLOSE_AFTER_TASK;

                    return bClose;
                }
                finally
                {
                    // The stream is disposed whether verification returns or throws; it can only
                    // be null here if the earlier calls returned null.
                    stream?.Dispose();
                }

                // UnsupportedRequest gets its own message and detail; any other non-OK code is
                // reported with its name appended.
                if (code != RetCodes.OK)
                {
                    // Write appropriate error message to console
                    if (code == RetCodes.UnsupportedRequest)
                    {
                        Util.ShowMessage(WindowUtils.CheckOwnerWindow(ownerWindow, true), Resources.Error_CUS_Unsupported, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                        WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(Resources.Error_CUS_Unsupported_Detail));
                    }
                    else
                    {
                        Util.ShowMessage(WindowUtils.CheckOwnerWindow(ownerWindow, true), string.Format(Resources.Error_CUS_Verify, code.ToString()), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                        WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(Resources.Error_CUS_Verify_Detail + " " + code.ToString()));
                    }

                    bClose = CLOSE_AFTER_TASK;

                    return bClose;
                }

                // Process received package
                string response;
                HttpWebResponse dResult;
                bool bDisplayWaitDialog;

                // Processing runs in native message mode; it returns the reply body in response
                // and says whether a wait dialog should be shown.
                CertificateRequestHandler.ProcessFormData(pelderia, WindowUtils.CheckOwnerWindow(ownerWindow, true), ResponseMode.NATIVE_MESSAGE, out response, out dResult, out bDisplayWaitDialog);

                // The wait dialog is shown after processing returns and hidden only after the
                // reply has been written.
                if (bDisplayWaitDialog)
                    Util.DisplayWaitDialog(WindowUtils.CheckOwnerWindow(ownerWindow, true), null, false);

                // Process all possible states of response body
                if (response != null && response.Equals(Constants.RESPONSE_CODE_REQ_UNSUPPORTED))
                {
                    WriteNativeMessage(IO_RESPONSE_TASK, CertificateRequestHandler.CreateGeneralErrorResponse(Resources.Error_CUS_Unsupported_Detail));
                }
                else
                {
                    WriteNativeMessage(IO_RESPONSE_TASK, (response != null) ? response : string.Empty);
                }

                if (bDisplayWaitDialog)
                    Util.HideWaitDialog();
                
                bClose = CLOSE_AFTER_TASK;
                
                return bClose;
            }
            // Unrecognized message or PELDERIATask decoding exception
            else
            {
                // The stop request is handled here because it is not a task URL; it gets "STOPPED"
                // and ends the session.
                if (msgString.Equals(IO_REQUEST_STOP))
                {
                    WriteNativeMessage(IO_REQUEST_STOP, "STOPPED");
                    bSkipMessage = true;
                    return true;
                }

                // Any other unrecognized message gets an error reply of the "error" type and also
                // ends the session.
                WriteNativeMessage(IO_RESPONSE_ERROR, Resources.Error_CUS_Unsupported_Detail);
                return true;
            }

            // Reached only from the connect branch, keeping the session open.
            return false;
        }
    }
}
