/*
 * Runs a browser native-messaging host: each request arrives on standard input as a four-byte
 * length followed by UTF-8 JSON, is dispatched, and is answered on standard output in the same
 * framing. ProcessNativeMessaging creates one NativeMessenger and alternates ReadNativeMessage and
 * performTask until a handler returns true. When given an origin, the constructor first records an
 * id and the newest installed host version found in a folder under local application data.
 * performTask answers connect, version, log-file and stop requests directly and hands sign/show
 * requests to the custom URL scheme code, which parses, obtains, verifies and processes a package,
 * showing dialogs on failure. Every reply goes through WriteNativeMessage and packResponse, which
 * wrap it in JSON carrying the caller and document id remembered from earlier requests, and split
 * results over 1,000,000 characters into several messages.
 */
using QuameLor.Core.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text;
using System.Xml;

using QuameLor.Core.CustomUrlScheme;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Net;

namespace QuameLor.Core.BrowserExtensions
{
    /// <summary>
    /// One instance lives for the whole session, so caller, decryptedID, supportedVersion and
    /// latestVersion persist from one request to the next.
    /// </summary>
    public class NativeMessenger
    {
        /// <summary>
        /// ReadNativeMessage parses incoming text only if it starts with this prefix and ends with
        /// IO_REQUEST_END; the fallback in packResponse also opens and closes its hand-built reply
        /// with them.
        /// </summary>
        public const string IO_REQUEST_BEGIN = "{\"request\":\"";
        public const string IO_REQUEST_END = "\"}";
        /// <summary>
        /// performTask compares request names exactly against these values, and the same names are
        /// echoed back as the request field of their replies.
        /// </summary>
        public const string IO_REQUEST_CONNECT = "connect";
        public const string IO_REQUEST_VERSION = "app-version";
        public const string IO_REQUEST_LOGFILE = "logfile";
        public const string IO_REQUEST_STOP = "stop";
        /// <summary>
        /// Values for the request field of outgoing replies; packet marks every chunk of a split
        /// result except the last.
        /// </summary>
        public const string IO_RESPONSE_ERROR = "error";
        public const string IO_RESPONSE_PACKET = "packet";
        public const string IO_RESPONSE_TASK = "task";
        public const string IO_RESPONSE_XHR = "xhr";
        /// <summary>
        /// Returned by performTask as true to end the read loop.
        /// </summary>
        public const bool CLOSE_AFTER_TASK = true;


        private const int LEN_CHUNKED_DATA = 1000000; // Chrome buffer 1MB is fine, but Javascript String only supports 1M wides characters
        /// <summary>
        /// Concatenated directly with the extension id, with no separator, to form the folder name
        /// looked up under local application data.
        /// </summary>
        private const String NATIVE_MESSAGING_APP_FOLDER = "chrome_native_extension";
        /// <summary>
        /// Compared with supportedVersion only to decide whether WriteNativeMessage logs an extra
        /// line before chunking.
        /// </summary>
        private const String EXTENSION_ID = "ilfoopambfaclfjmpiaijnccgcmbeigi";
        /// <summary>
        /// Threshold for that same log check: an installed version not newer than this one
        /// satisfies it.
        /// </summary>
        private const String MIN_SUPPORTED_CHROME_EXTENSION_VERSION = "1.3.0.18";

        /// <summary>
        /// Holds the id taken from the origin when its folder exists; stays null otherwise.
        /// </summary>
        private String supportedVersion = null;
        /// <summary>
        /// Highest version found among that folder's subfolders; null when the folder is absent or
        /// has no subfolders.
        /// </summary>
        private String latestVersion = null;
        private IWin32Window owner;
        /// <summary>
        /// Set from PELDERIATask.DocId before any reply for that task is written, so even the
        /// check, XHR and error replies for it carry the id.
        /// </summary>
        public String decryptedID;
        /// <summary>
        /// Taken from the caller field of the last request that had a non-empty request name;
        /// packResponse includes it only when it is not null.
        /// </summary>
        private String caller;

        public NativeMessenger(IWin32Window owner, String origin=null)
        {
            // CheckInitialized runs before the owner is stored and before the folder scan; any
            // exception it throws aborts construction.
            Util.CheckInitialized();
            this.owner = owner;
            // With a null or empty origin the scan returns at once, leaving both version fields
            // null.
            CheckNativeMessagingFolder(origin);
        }

        // Check the installed version of NM
        private void CheckNativeMessagingFolder(String origin)
        {
            // Scans the folder for this origin's id. Any exception during the scan is swallowed,
            // so the versions found up to that point are kept.
            if (String.IsNullOrEmpty(origin))
            {
                return;
            }
            try
            {
                // Removes both Chrome scheme prefixes. For example, an origin made of the CHROME
                // prefix followed by x gives the id x and the folder name
                // chrome_native_extensionx.
                String id = origin.Replace(CustomUrlScheme.CUStartAdr.CHROME, "").Replace(CustomUrlScheme.CUStartAdr.CHROME_BETA, "");
                String path = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), NATIVE_MESSAGING_APP_FOLDER + id);
                // supportedVersion will be null if no corresponding directory is found (i.e. if the native messaging version is too old)
                // latestVersion will be null if native messaging is not installed
                if (Directory.Exists(path))
                {
                    // supportedVersion becomes the id as soon as the folder exists, even if no
                    // subfolder holds a version.
                    supportedVersion = id;
                    String[] files = Directory.GetDirectories(path);
                    if (files != null)
                    {
                        String s;
                        int index = 0;
                        foreach (String dir in files)
                        {
                            s = dir.Substring(dir.LastIndexOf("\\") + 1);
                            if ((index = s.IndexOf("-")) > -1)
                            {
                                s = s.Substring(0, index);
                            }

                            // The first name seeds latestVersion; later names replace it only when
                            // CompareVersions reports the second argument as newer, so the highest
                            // version wins whatever order the folders are listed in.
                            if (String.IsNullOrEmpty(latestVersion))
                            {
                                latestVersion = s;
                            }
                            else if (Util.CompareVersions(latestVersion, s) == Util.CompareVersionsResult.SecondNewer)
                            {
                                latestVersion = s;
                            }
                        }
                    }

                    Logger.Log("Detected Native Messaging version: " + (latestVersion == null ? "null" : latestVersion), Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception)
            {
                //very unlikely to happen
            }

        }

        public string ReadNativeMessage()
        {
            // Returns the request name when the message is a JSON object with a non-empty request
            // field. Otherwise it returns the whole received text, or an empty string when nothing
            // arrived or reading failed. caller is updated only in the first case.
            String ret = "";
            Logger.Indent();
            Logger.Log("Receiving message...", Logger.Verbosity.DEFAULT);
            Util.CheckInitialized();
            try
            {
                // Standard input is opened for this one message, and the using block disposes the
                // stream before the next call opens it again.
                using (System.IO.Stream stdin = System.Console.OpenStandardInput())
                {
                    if (stdin == null)
                    {
                        Logger.Log("reached InIsNull in previous if condition", Logger.Verbosity.DEFAULT);
                        return ret;
                    }
                    int length = 0;
                    var lengthBytes = new byte[4];
                    // A short read of the prefix is only logged; parsing then goes on with the
                    // four bytes as they stand.
                    int readLenBytes = stdin.Read(lengthBytes, 0, 4);
                    if (readLenBytes != 4) {
                        Logger.Log("Read " + readLenBytes + " instead of 4 bytes!", Logger.Verbosity.DEFAULT);
                    }
                    Logger.DebugLog("Retrieved " + BitConverter.ToString(lengthBytes));
                    // BitConverter reads the prefix in the machine's byte order, so the bytes 2C
                    // 01 00 00 give 300 on a little-endian machine.
                    length = System.BitConverter.ToInt32(lengthBytes, 0);
                    Logger.Log("Request length in bytes: " + length, Logger.Verbosity.DEFAULT);

                    StringBuilder stringBuilder = new StringBuilder();
                    int totalRead = 0;
                    int currentRead = 0;
                    byte[] buffer = new byte[10240];
                    // The decoder keeps state between calls, so a multi-byte UTF-8 character split
                    // across two reads is still decoded whole. The char array is sized for the
                    // worst case of one full buffer.
                    Decoder decoder = UTF8Encoding.UTF8.GetDecoder();
                    char[] chars = new char[UTF8Encoding.UTF8.GetMaxCharCount(buffer.Length)];
                    // Each read asks for at most the bytes still owed: a length of 25,000 gives
                    // requests of 10,240, 10,240 and 4,520. A length of zero asks for nothing,
                    // ends the loop at once and takes the no-data path. A negative length makes
                    // Read throw, and the outer catch logs it.
                    do
                    {
                        // read chunks of 10kB
                        currentRead = stdin.Read(buffer, 0, Math.Min(10240, length - totalRead));
                        totalRead += currentRead;
                        if (currentRead > 0)
                        {
                            // append UTF-8 decoded string
                            int charCount = decoder.GetChars(buffer, 0, currentRead, chars, 0);
                            stringBuilder.Append(chars, 0, charCount);
                        }
                    }
                    while (currentRead != 0 && totalRead < length);

                    ret = stringBuilder.ToString();
                    stringBuilder.Clear();
                    if (String.IsNullOrEmpty(ret))
                    {
                        Logger.Log("No data received.", Logger.Verbosity.DEFAULT);
                        return ret;
                    }

                    Logger.DebugLog("Data received: " + ret);
                    // Only text wrapped as {"request":" ... "} is parsed. Any other text,
                    // including valid JSON in a different shape, is returned unchanged.
                    if (ret.StartsWith(IO_REQUEST_BEGIN)) {
                        if (ret.EndsWith(IO_REQUEST_END)) {
                            JObject o = JObject.Parse(ret);
                            String request = (String)o["request"];
                            if (!String.IsNullOrEmpty(request)) {
                                // If the caller key is missing the cast yields null, and replies
                                // then omit the caller field.
                                caller = (String)o[CUSParameter.CALLER];
                                return request;
                            }

                            // A parsed object with an empty request name falls through, and the
                            // full JSON text is returned instead of a name.
                            Logger.Log("End of message request received.", Logger.Verbosity.DEFAULT);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, and the method returns whatever ret held: empty if reading
                // failed, or the raw text if JSON parsing failed.
                Logger.Log("Error: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                // The finally block always restores the log indentation added at the start, on
                // early returns as well.
                Logger.Log("Unlocking...", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
            return ret;
        }

        private static string EscapeNewlinesAndQuotes(string response)
        {
            if (String.IsNullOrEmpty(response)) { return ""; }
            // Used only on the result in the hand-built fallback reply. Backslashes are doubled
            // first so that the backslash added for each newline is not doubled again. Carriage
            // returns, tabs, single quotes and angle brackets are dropped, so a, newline, b
            // becomes a, backslash, n, b.
            return response.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "").Replace("\t", "").Replace("\'", "").Replace("<", "").Replace(">", "");
        }

        private static string UnescapeNewlinesAndQuotes(string response)
        {
            if (String.IsNullOrEmpty(response)) { return ""; }
            // Reverses only the two substitutions that can be reversed, doubled backslashes and
            // backslash-n; the dropped characters cannot be restored.
            return response.Replace("\\\\", "\\").Replace("\\n", "\n");
        }

        private String packResponse(string response, String result)
        {
            // Builds one reply as single-line JSON with version, an optional caller, id, request
            // and result, and the response argument becomes the request field. Newtonsoft escapes
            // all the values, so any result text can pass through.
            try
            {
                // Property assignments on a dynamic JObject add JSON properties in the order they
                // are assigned.
                dynamic o = new JObject();
                o.version = Common.SIGNER_VERSION;
                if (caller != null)
                {
                    o.caller = caller;
                }

                // Every reply carries the id of the latest PELDERIATask, or "" before one has been
                // seen.
                o.id = decryptedID == null ? "" : decryptedID;
                o.request = response;
                o.result = result;
                return o.ToString(Newtonsoft.Json.Formatting.None);
            }
            catch (Exception ex)
            {
                // If building the JSON fails, the same fields are concatenated by hand. Only
                // result is passed through EscapeNewlinesAndQuotes; the other values are inserted
                // as they are.
                Logger.Log("Pack response error: " + ex.Message + "'", Logger.Verbosity.DEFAULT);
                StringBuilder sb = new StringBuilder();
                sb.Append(IO_REQUEST_BEGIN);
                sb.Append(string.Format("\"{0}\":\"{1}\",", "version", Common.SIGNER_VERSION));
                if (caller != null)
                {
                    sb.Append(string.Format("\"{0}\":\"{1}\",", "caller", caller));
                }
                sb.Append(string.Format("\"{0}\":\"{1}\",", "id", decryptedID == null ? "" : decryptedID));
                sb.Append(string.Format("\"{0}\":\"{1}\",", "request", response));
                sb.Append(string.Format("\"{0}\":\"{1}\"", "result", EscapeNewlinesAndQuotes(result)));
                sb.Append(IO_REQUEST_END);
                return sb.ToString();
            }

        }
        // Send a message to the browser.
        public void WriteNativeMessage(String response, String result)
        {
            // Writes one or more framed messages to standard output. A null result throws at
            // result.Length, which the catch logs, and then nothing is sent.
            Logger.Log("Sending response...", Logger.Verbosity.DEFAULT);
            Util.CheckInitialized();
            try
            {
                using (System.IO.Stream stdout = System.Console.OpenStandardOutput())
                {
                    int len = result.Length;
                    // The limit is measured in characters of result, not in encoded bytes, and the
                    // packing JSON is not counted.
                    if (len <= LEN_CHUNKED_DATA) {
                        String json = packResponse(response, result);
                        Logger.DebugLog("Data sent: " + json);

                        // The length prefix counts the UTF-8 bytes of the whole packed JSON, not
                        // its characters.
                        byte[] bytes = UTF8Encoding.UTF8.GetBytes(json);
                        int length = (int)bytes.Length;
                        Logger.Log("Sending length prefix", Logger.Verbosity.DEFAULT);

                        // The prefix is written little-endian byte by byte, whatever the machine
                        // order. A 70,000-byte message is sent as 70 11 01 00.
                        stdout.WriteByte((byte)((length >> 0) & 0xFF));
                        stdout.WriteByte((byte)((length >> 8) & 0xFF));
                        stdout.WriteByte((byte)((length >> 16) & 0xFF));
                        stdout.WriteByte((byte)((length >> 24) & 0xFF));

                        Logger.Log("Sending message: " + length + " bytes", Logger.Verbosity.DEFAULT);
                        stdout.Write(bytes, 0, bytes.Length);
                    } else {
                        int msgLen;
                        int index = 0;
                        int charsToWrite = 0;
                        // This condition only writes a log line; the chunking below runs the same
                        // whether it holds or not.
                        if (supportedVersion != null && supportedVersion.Equals(EXTENSION_ID) &&
                            Util.CompareVersions(MIN_SUPPORTED_CHROME_EXTENSION_VERSION, latestVersion) != Util.CompareVersionsResult.SecondNewer)
                        {
                            Logger.Log("Using Workaround for {" + EXTENSION_ID + "} for version " + LEN_CHUNKED_DATA + " and " + latestVersion + "<=" + MIN_SUPPORTED_CHROME_EXTENSION_VERSION, Logger.Verbosity.DEFAULT);
                        }

                        // A 2,500,000-character result goes out as slices of 1,000,000, 1,000,000
                        // and 500,000 characters. Each slice is packed separately, with its own
                        // caller, id and length prefix.
                        while (index < len)
                        {
                            charsToWrite = Math.Min(LEN_CHUNKED_DATA, len - index);
                            String subs = result.Substring(index, charsToWrite);
                            // Every slice except the final one is labelled packet; only the final
                            // slice carries the caller's response name, which marks the end of the
                            // sequence.
                            String str = this.packResponse((index + charsToWrite) < len ? IO_RESPONSE_PACKET : response, subs);
                            Logger.DebugLog("Data sent: " + str);

                            byte[] buffer = UTF8Encoding.UTF8.GetBytes(str);
                            msgLen = buffer.Length;
                            Logger.Log("Sending " + msgLen + " bytes", Logger.Verbosity.DEFAULT);

                            stdout.WriteByte((byte)((msgLen >> 0) & 0xFF));
                            stdout.WriteByte((byte)((msgLen >> 8) & 0xFF));
                            stdout.WriteByte((byte)((msgLen >> 16) & 0xFF));
                            stdout.WriteByte((byte)((msgLen >> 24) & 0xFF));

                            Logger.Log("Sending message: " + msgLen + " bytes", Logger.Verbosity.DEFAULT);
                            stdout.Write(buffer, 0, buffer.Length);

                            // Each slice is flushed before the next one is built, so messages
                            // reach the reader one at a time.
                            stdout.Flush();

                            index += charsToWrite;
                        }
                    }

                    // This flush covers the single-message path; for chunked output it repeats the
                    // last flush.
                    stdout.Flush();
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Log("Unlocking...", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Handles requests until performTask returns true. Only a connect request, or a sign/show
        /// request that parses to a task other than PELDERIATask, reaches the final return false and
        /// keeps the loop reading.
        /// </summary>
        public static void ProcessNativeMessaging(IWin32Window ownerWindow, String origin, Func<bool> loginCallback)
        {
            String message = "";
            // exit only turns true in branches that also return true, so the break ends the loop
            // first. In effect the loop goes on only while performTask returns false.
            bool exit = false;

            // A single instance serves every request, so caller and decryptedID from one message
            // are echoed in the replies that follow.
            NativeMessenger nm = new NativeMessenger(ownerWindow, origin);
            while (!exit)
            {

                // gets task
                message = nm.ReadNativeMessage();

                // performs task and sends request back to browser
                if (nm.performTask(message, out exit))
                {
                    // An empty read also ends here, because performTask answers it with an error
                    // and returns true.
                    break;
                }
            }
        }

        private bool performTask(String request, out bool closeAfterTask)
        {
            // Returns true to end the session. closeAfterTask is set only for an empty request and
            // for stop; other true returns leave it false. A connect request is answered and falls
            // through to the final return false, so the loop reads again.
            closeAfterTask = false;
            if (String.IsNullOrEmpty(request))
            {
                WriteNativeMessage(IO_RESPONSE_ERROR, "No message received.");
                closeAfterTask = true;
                return true;
            }

            /*......................
             * .. test requests ...
             */
            if (request.Equals(IO_REQUEST_CONNECT))
            {
                // just to make sure the connection works
                WriteNativeMessage(IO_REQUEST_CONNECT, "Connection OK");
            }
            else if (request.Equals(IO_REQUEST_VERSION))
            {
                Logger.Log("Sending application version.", Logger.Verbosity.DEFAULT);
                // Version and log-file requests are answered once and end the session.
                WriteNativeMessage(IO_REQUEST_VERSION, Common.AppVersion);
                return true;
            } else if (request.Equals(IO_REQUEST_LOGFILE)) {
                WriteNativeMessage(IO_REQUEST_LOGFILE, Logger.LogFile);
                return true;               
            }
            else if (request.StartsWith(CustomUrlScheme.CUStartAdr.SIGN) || request.StartsWith(CustomUrlScheme.CUStartAdr.SHOW))
            {
                /*......................
                 * .. CUS requests ....
                 */
            
                CUSTask task = null;
                try
                {
                    // Parse errors are answered with a task reply built by
                    // CreateGeneralErrorResponse and end the session.
                    task = CustomUrlScheme.CUS.Parse(request, false, true);
                }
                catch (Exception e)
                {
                    Logger.Log("QuameLor.Core.NativeMessenger.performTask: Error during parsing: " + e.ToString(), Logger.Verbosity.DEFAULT);
                    WriteNativeMessage(IO_RESPONSE_TASK, CUS.CreateGeneralErrorResponse(e.Message));
                    return CLOSE_AFTER_TASK;
                }

                if (task == null)
                {
                    Logger.Log("Exiting CUS", Logger.Verbosity.DEFAULT);                   
                    // A null task is reported both in a message box over the owner window and in
                    // an error reply.
                    Util.ShowMessage(WindowUtils.CheckOwnerWindow(this.owner, true), Resources.Error_CUS_ParseRequest, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    WriteNativeMessage(IO_RESPONSE_TASK, CUS.CreateGeneralErrorResponse(Resources.Error_CUS_ParseRequest));
                    return true;
                }

                if (task is PELDERIATask fastask)
                {
                    // This assignment comes before every write below, so all replies for this task
                    // carry its document id.
                    decryptedID = fastask.DocId;

                    // A check request is answered with the application version; no package is
                    // obtained.
                    if (fastask.Type != null && fastask.Type.Equals(CUSParameter.CUS_TYPE_CHECK))
                    {
                        Logger.Log("CUS 'Check' request received.", Logger.Verbosity.DEFAULT);
                        this.WriteNativeMessage(IO_RESPONSE_TASK, Common.AppVersion);
                        return true;
                    }

                    RetCodes retCode;
                    Stream stream = null;
                    // The package comes from one of three sources. With UseXHR nothing is fetched
                    // here and the URL is sent back instead; otherwise the package is decoded from
                    // inline Base64 data or downloaded from the task's URL.
                    if (fastask.UseXHR)
                    {
                        Logger.Log("CUS task uses XHR.", Logger.Verbosity.DEFAULT);
                        try
                        {
                            // Builds an element named by CUS_PACKAGE with two text children
                            // holding PackageUrl and DocId. Its OuterXml goes into a JSON object
                            // that is itself sent as the result string, so the reply's result is
                            // JSON text nested inside the outer reply.
                            XmlDocument doc = new XmlDocument();
                            XmlElement packageNode = doc.CreateElement(CUSParameter.CUS_PACKAGE);

                            XmlNode root = doc.AppendChild(packageNode);

                            XmlElement urlNode = doc.CreateElement(CUSParameter.CUS_PACKAGE_URL);
                            XmlNode urlNT = urlNode.AppendChild(doc.CreateTextNode(fastask.PackageUrl));
                            XmlNode urlNodeNode = packageNode.AppendChild(urlNode);

                            XmlElement docIdNode = doc.CreateElement(CUSParameter.CUS_FILE_TO_SIGN_ID);
                            XmlNode idNT = docIdNode.AppendChild(doc.CreateTextNode(fastask.DocId));
                            XmlNode idNodeNode = packageNode.AppendChild(docIdNode);

                            var ret = new JObject{
                                { "request", IO_RESPONSE_XHR },
                                { IO_RESPONSE_TASK, IO_RESPONSE_TASK },
                                { CUSParameter.CUS_PACKAGE_URL, fastask.PackageUrl },
                                { CUSParameter.CUS_PACKAGE, packageNode.OuterXml }
                            };
                            this.WriteNativeMessage(IO_RESPONSE_XHR, ret.ToString(Newtonsoft.Json.Formatting.None));
                            return CLOSE_AFTER_TASK;
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("Create XHR response error: " + ex, Logger.Verbosity.DEFAULT);
                            WriteNativeMessage(IO_RESPONSE_ERROR, ex.Message);
                            return true;
                        }
                    }
                    else if (fastask.XHRPackageDataInBase64 != null)
                    {
                        Logger.Log("Detected PackageData in base64 format in CUS Request.", Logger.Verbosity.DEFAULT);
                        // Invalid Base64 makes FromBase64String throw FormatException, and this
                        // method does not catch it.
                        stream = new MemoryStream(Convert.FromBase64String(fastask.XHRPackageDataInBase64));
                    }
                    else
                    {
                        Logger.Log("Fetching Package from URL", Logger.Verbosity.DEFAULT);
                        // Fetch has three outcomes: a null response with an exception, a null
                        // response without one, or a response whose retCode must also be Success.
                        HttpWebResponse response = CustomUrlScheme.CUS.Fetch(fastask, out retCode, out Exception ex);
                        if (response == null)
                        {
                            if (ex != null)
                            {
                                // When an exception is present, the dialog includes its full
                                // ToString text as detail, while the reply carries only its
                                // message.
                                DialogResult dr = new QuameLor.Core.DetailedMessage(QuameLor.Core.Properties.Resources.Error_CUS_Fetch, QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), ex.ToString(), QuameLor.Core.DetailedMessage.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(WindowUtils.CheckOwnerWindow(this.owner, true));
                                WriteNativeMessage(IO_RESPONSE_TASK, CUS.CreateGeneralErrorResponse(ex.Message));
                            }
                            else
                            {
                                DialogResult dr = Util.ShowMessage(WindowUtils.CheckOwnerWindow(this.owner, true), Resources.Error_CUS_Fetch, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                WriteNativeMessage(IO_RESPONSE_TASK, CUS.CreateGeneralErrorResponse("QuameLor.Core.NativeMessenger.performTask: Unknown Error during fetching package"));
                            }
                            return true;
                        }

                        if (retCode != RetCodes.Success)
                        {
                            DialogResult dr = Util.ShowMessage(WindowUtils.CheckOwnerWindow(this.owner, true), String.Format(Resources.Error_CUS_Fetch_Detail, retCode.ToString()), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            WriteNativeMessage(IO_RESPONSE_TASK, CUS.CreateGeneralErrorResponse("QuameLor.Core.NativeMessenger.performTask: Error during fetching package: " + retCode.ToString()));
                            return true;
                        }

                        // step 2: read returned package
                        stream = response.GetResponseStream();
                    }

                    // VerifyTask reads the package stream and may replace fastask through ref.
                    // UnsupportedRequest gets its own message; any other code that is not Success
                    // is named in both the dialog and the reply.
                    retCode = CustomUrlScheme.CUS.VerifyTask(stream, ref fastask);
                    if (retCode == RetCodes.UnsupportedRequest)
                    {
                        DialogResult dr = Util.ShowMessage(WindowUtils.CheckOwnerWindow(this.owner, true), Resources.Error_CUS_Unsupported, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        WriteNativeMessage(IO_RESPONSE_TASK, CUS.CreateGeneralErrorResponse("QuameLor.Core.NativeMessenger.performTask: Aborted by user"));
                        return true;
                    }
                    else if (retCode != RetCodes.Success)
                    {
                        DialogResult dr = Util.ShowMessage(WindowUtils.CheckOwnerWindow(this.owner, true), String.Format(Resources.Error_CUS_Verify, retCode.ToString()), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        WriteNativeMessage(IO_RESPONSE_TASK, CUS.CreateGeneralErrorResponse("QuameLor.Core.NativeMessenger.performTask: Error during verifying package: " + retCode.ToString()));
                        return true;
                    }

                    /*
                     * Process options and possible update the package
                     */
                    string tresponse;
                    HttpWebResponse webResponse;
                    bool showWaitDlg;

                    // ProcessFormData yields the reply text and whether to show a wait dialog; it
                    // is given the owner window and the native-message response mode.
                    CustomUrlScheme.CUS.ProcessFormData(fastask, WindowUtils.CheckOwnerWindow(this.owner, true), ResponseMode.NATIVE_MESSAGE,
                                                        out tresponse, out webResponse, out showWaitDlg);
                    if (showWaitDlg)
                    {
                        // The wait dialog is shown only after processing has returned, so it
                        // covers just the writing of the reply.
                        Util.DisplayWaitDialog(WindowUtils.CheckOwnerWindow(this.owner, true), null, false);
                    }

                    // TERMINATE is answered as an abort error, and a null tresponse is answered
                    // with an empty result.
                    if (tresponse != null)
                    {
                        if (tresponse.Equals(ResponseMode.TERMINATE))
                        {
                            WriteNativeMessage(IO_RESPONSE_TASK, CUS.CreateGeneralErrorResponse("QuameLor.Core.NativeMessenger.performTask: Aborted by user"));
                        }
                        else
                        {
                            WriteNativeMessage(IO_RESPONSE_TASK, tresponse);
                        }
                    }
                    else
                    {
                        WriteNativeMessage(IO_RESPONSE_TASK, "");
                    }

                    if (showWaitDlg)
                    {
                        // The wait dialog is hidden only when it was shown, after the reply has
                        // been written.
                        Util.HideWaitDialog();
                    }
                    return true;
                }
            }
            else if (request.Equals(IO_REQUEST_STOP))
            {
                // closes Signer
                WriteNativeMessage(IO_REQUEST_STOP, "Stopping");
                // Stop is the one request besides an empty one that sets closeAfterTask.
                closeAfterTask = true;
                return true;
            }
            else
            {
                // Any request not matched above gets an error reply and ends the session.
                WriteNativeMessage(IO_RESPONSE_ERROR, "QuameLor.Core.NativeMessenger.performTask: Aborted by user");
                return true;
            }
            // Reached only after a connect reply or a sign/show request whose task is not a
            // PELDERIATask; false keeps ProcessNativeMessaging reading.
            return false;
        }

    }

}
