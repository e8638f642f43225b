using System;
using System.Collections.Generic;
using System.IO;
using System.Net; //CookieCollection
using System.Text;

using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;


using SBX509;

namespace QuameLor.Core.PELDERIA
{
    using Encoding = System.Text.Encoding; // QuameLor.Core.Encoding is a namespace
    /// <summary>
    /// Evidence class for Send Operation
    /// </summary>
    public class FormSendData : FormData
    {
        public string sUrl;
        public string sHeadersIn;
        public string sBase64in;
        public string sMethod;

        public string sResult;
        public string sHeadersOut;
        public int nRetCode;

        public CustomUrlScheme.AuthMethod auth;
        public CookieCollection Cookies;
        public string AuthUsername; 
        public string AuthPassword;
        public TElX509Certificate AuthCertificate;
        public HttpStatus Status;
        public bool LoginSetByUser;

        /// <summary>
        /// Output is held as raw bytes, and OutputRaw and OutputBase64 both read this same buffer.
        /// </summary>
        private byte[] bOutput;

        public FormSendData() : base() { }
        public FormSendData(FormData commonData, Uri uri) : base(commonData, uri) { }

        /// <summary>
        /// Output as a string
        /// </summary>
        public string OutputRaw
        {
            get
            {
                if (bOutput == null) return null;
                // Always decodes as UTF-8, whatever produced the bytes. OutputBase64 returns the
                // bytes unchanged.
                return Encoding.UTF8.GetString(bOutput);
            }
        }

        /// <summary>
        /// Output as base64 string
        /// </summary>
        public string OutputBase64
        {
            get
            {
                if (bOutput == null) return null;
                return Convert.ToBase64String(bOutput);
            }
        }

        /// <summary>
        /// Reset evidence data
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            sUrl = sHeadersIn = sBase64in = sMethod = null;
            sResult = sHeadersOut = null;
            bOutput = null;
            // Cookies, Status and LoginSetByUser are not touched by this reset.
            nRetCode = 0;

            AuthUsername = AuthPassword = null;
            AuthCertificate = null;
            auth = CustomUrlScheme.AuthMethod.UNKNOWN;
        }

        /// <summary>
        /// Sets the output to a supplied string, encoded with UTF-8
        /// </summary>
        /// <param name="text">Text to be used as output</param>
        public void SetOutput(string text)
        {
            // A null text clears the output rather than storing an empty array.
            if (text == null) this.bOutput = null;
            else this.bOutput = Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// Sets the output to a supplied byte array
        /// </summary>
        /// <param name="bytes">Byte array to be used as output</param>
        public void SetOutput(byte[] bytes)
        {
            // The array is stored as given, not copied, so later changes by the caller show up in
            // the output.
            this.bOutput = bytes;
        }

        /// <summary>
        /// Sets the output to a supplied stream
        /// </summary>
        /// <param name="stream">Output stream</param>
        public void SetOutput(Stream stream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                try
                {
                    // Reads from the stream's current position to its end. The source stream is
                    // closed only after a successful copy.
                    stream.CopyTo(memoryStream);
                    this.bOutput = memoryStream.ToArray();
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Helper method to check if there is an indication that sending a file to a data mailbox was requested
        /// </summary>
        /// <returns>True if 'send' should go to data mailbox, false otherwise</returns>
        public bool IsSendingToDataMailbox()
        {
            // An empty or whitespace URL is never a data mailbox target.
            if (string.IsNullOrWhiteSpace(sUrl)) return false;

            try
            {
                // A relative or malformed URL makes the Uri constructor throw. That is logged
                // below and treated as not a mailbox request.
                Uri decodedUri = new Uri(sUrl);
                if (decodedUri.Scheme.Equals(DataMailboxUri.CUSTOM_SCHEME, StringComparison.OrdinalIgnoreCase))
                {
                    // Scheme and host are compared case-insensitively. The send, post, set and
                    // save hosts all count as mailbox requests.
                    if (decodedUri.Host.Equals(DataMailboxUri.HOST_DATA_SEND, StringComparison.OrdinalIgnoreCase) ||
                        decodedUri.Host.Equals(DataMailboxUri.HOST_DATA_POST, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                    else if (decodedUri.Host.Equals(DataMailboxUri.HOST_DATA_SET, StringComparison.OrdinalIgnoreCase) ||
                             decodedUri.Host.Equals(DataMailboxUri.HOST_DATA_SAVE, StringComparison.OrdinalIgnoreCase))
                    { 
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Can not decode escaped host information: " + ex.Message, Logger.Verbosity.DEFAULT);
            }
            return false;
        }
    }

}
