using QuameLor.Core.Logging;

namespace QuameLor.Core.Pipes
{
    /// <summary>
    /// PIPE klient připojující se k PIPE GUI
    /// </summary>
    public class PipeClient : System.IDisposable
    {
        /// <summary>
        /// Čas connection timeoutu [ms]
        /// </summary>
        public const int CONNECTION_TIMEOUT = 40000;

        /// <summary>
        /// Velikost bufferu pro příjem odpovědí
        /// </summary>
        private const int BufferSize = 128;

        /// <summary>
        /// PIPE stream
        /// </summary>
        private System.IO.Pipes.NamedPipeClientStream mPipeStream;

        /// <summary>
        /// Název PIPE
        /// </summary>
        protected readonly System.String mPipeName;

        /// <summary>
        /// Typ klietnta (název třídy)
        /// </summary>
        protected readonly System.String mTypeName;

        /// <summary>
        /// Jestli se mají data šifrovat
        /// </summary>
        protected bool Encrypt;

        /// <summary>
        /// Jestli se mají logovat parametry odesílaného XML. Na false při posílání timeoutu.
        /// </summary>
        private bool mLogSendCommandParameters = true;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="pipeName">Název PIPE</param>
        public PipeClient(System.String pipeName)
        {
            this.mTypeName = this.GetType().Name;
            this.mPipeName = pipeName;
            Logger.Log($"[{this.mTypeName}]: Initializing GUI Pipe client", Logger.Verbosity.DEFAULT);
            Util.CheckInitialized();
        }

        public bool LogSendCommandParameters { get => mLogSendCommandParameters; protected set => mLogSendCommandParameters = value; }

        /// <summary>
        /// Odešle zprávu na PIPE
        /// </summary>
        /// <param name="message">Zpráva</param>
        /// <param name="waitForResponse">Jestli se má čekat na odpověď</param>
        public System.String Send(System.String message, bool waitForResponse, int connTimeout = CONNECTION_TIMEOUT)
        {
            if (message == null)
            {
                return System.String.Empty;
            }

            System.String messageCopy = message;
            if (Encrypt)
            {
                // The padding length is 2 to 151 (Next(150) returns 0 to 149), so the same text
                // gives ciphertexts of varying length.
                var pad = 2 + new System.Random().Next(150);

                RetCodes retCode;
                messageCopy = Util.EncryptAESToCompoundString(System.Text.Encoding.UTF8.GetBytes(messageCopy), pad, out retCode);
            }

            if (mLogSendCommandParameters)
            {
                // The check uses the original message, not the encrypted copy; messages containing
                // "<Empty " are never logged.
                if (!message.Contains("<Empty "))
                {
                    var xml = messageCopy;

                    if (!Encrypt)
                    {
                        // Only the text after the last '_' is logged. If there is no '_',
                        // LastIndexOf returns -1 and the whole string is kept.
                        xml = string.Concat(Logger.tag(Util.KEY_EXPIRATION_LOG_TAG), xml.Substring(xml.LastIndexOf('_') + 1));
                        // ElementData is hidden both as a node value and as an attribute value.
                        xml = Util.HideXmlNodeValue(xml, "ElementData");
                        xml = Util.HideXmlAttributeValue(xml, "ElementData");
                    }

                    Logger.Log(string.Format("[{0}]: PIPE sending message: {1}, waitForResponse: {2}, connTimeout: {3}", mTypeName, xml, waitForResponse, connTimeout), Logger.Verbosity.DEFAULT);
                }
            }

            // The stream is created once and reused across calls. Connect throws a
            // TimeoutException after connTimeout ms.
            if (mPipeStream == null)
            {
                mPipeStream = new System.IO.Pipes.NamedPipeClientStream(".", mPipeName, System.IO.Pipes.PipeDirection.InOut, System.IO.Pipes.PipeOptions.Asynchronous);
            }
            if (!mPipeStream.IsConnected)
            {
                mPipeStream.Connect(connTimeout); 
            }
            // Setting ReadMode is allowed only on a connected pipe, so it must come after Connect.
            // Where message mode is not supported (Mono on Linux), the pipe stays in byte mode and
            // each message is framed by its length, as the PipeServer there does.
            bool framed = false;
            try
            {
                mPipeStream.ReadMode = System.IO.Pipes.PipeTransmissionMode.Message;
            }
            catch (System.PlatformNotSupportedException)
            {
                framed = true;
            }
            var messageBuffer = System.Text.Encoding.UTF8.GetBytes(messageCopy);

            PipeServer.WriteMessage(mPipeStream, messageBuffer, framed);
            // WaitForPipeDrain is not supported in byte mode there; a flush stands in for it.
            if (framed)
            {
                mPipeStream.Flush();
            }
            else
            {
                mPipeStream.WaitForPipeDrain();
            }

            if (!waitForResponse)
            {
                return System.String.Empty;
            }

            var replyBuffer = new System.Byte[BufferSize];

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // In message mode one reply is one message; it is read in 128-byte chunks until
                // IsMessageComplete says the whole message has arrived. In byte mode the reply's
                // length comes first, and chunks are read until that many bytes have arrived or
                // the server has closed its end.
                int remaining = framed ? PipeServer.ReadMessageLength(mPipeStream) : 0;
                int bRead;
                do
                {
                    bRead = framed ? PipeServer.ReadFramed(mPipeStream, replyBuffer, 0, System.Math.Min(remaining, replyBuffer.Length)) : mPipeStream.Read(replyBuffer, 0, replyBuffer.Length);
                    ms.Write(replyBuffer, 0, bRead);
                    remaining -= bRead;
                } while (framed ? bRead > 0 && remaining > 0 : !mPipeStream.IsMessageComplete);

                // The reply is decoded only after all chunks are joined, because a multi-byte
                // UTF-8 character may be split across two reads.
                var data = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                if (Encrypt)
                {
                    RetCodes retCode;
                    var reply = Util.DecryptAESCompoundStringWithVersionDetection(data, false, out retCode);
                    // If decryption fails, the raw encrypted text is returned to the caller
                    // unchanged.
                    if (reply != null)
                    {
                        data = System.Text.Encoding.UTF8.GetString(reply);
                        Logger.DebugLog($"[{mTypeName}]: PIPE receiving reply: {Util.StringValueOrNullStr(data)}");
                    } else
                    {
                        Logger.DebugLog($"[{NetworkLogger.tag(NetworkLogger.NETWORK_LOG_TAG)}][{mTypeName}]: PIPE receiving encrypted reply: {Util.StringValueOrNullStr(data)}");
                    }
                }
                else
                {
                    Logger.DebugLog($"[{mTypeName}]: PIPE receiving reply: {data}");
                }

                return data;
            }
        }

        private void InternalCleanup()
        {
            if (mPipeStream != null)
            {
                if (mPipeStream.IsConnected)
                {
                    mPipeStream.Close();
                }
                mPipeStream.Dispose();
                // Setting the field to null makes a repeated Dispose do nothing and lets a later
                // Send open a new stream.
                mPipeStream = null;
                Logger.Log($"[{mTypeName}]: PIPE client closed", Logger.Verbosity.DEFAULT);
            }
        }

        public void Dispose()
        {
            InternalCleanup();
        }
    }
}
