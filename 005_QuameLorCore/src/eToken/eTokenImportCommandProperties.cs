using QuameLor.Core.Login;
using System;
using System.Windows.Forms;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// Represents an eToken command properties for the application (the command is coming into the application from the external bridging tool).
    /// </summary>
    public class eTokenImportCommandProperties
    {
        private AppLogin _login;
        /// <summary>
        /// Kept exactly as received and exposed read-only, so every response can echo the same
        /// value back to the caller.
        /// </summary>
        private string _responseReceiverId; // user defined value (GUID) to be echoed back by any responses


        /// <summary>
        /// Create function.
        /// </summary>
        /// <param name="login">Login for the command.</param>
        /// <param name="responseReceiverId">Command response receiver ID.</param>
        public eTokenImportCommandProperties(AppLogin login, string responseReceiverId)
        {
            // Both values are stored as given, with no null check; consumers must handle a null
            // login.
            _login = login;
            _responseReceiverId = responseReceiverId;
        }

        /// <summary>
        /// The ID of the response receiver.
        /// Response receivers send command responses to external applications.
        /// ID must be included in all response payloads which are sent to initial calling application.
        /// </summary>
        public string ResponseReceiverId { get { return _responseReceiverId; } }

        /// <summary>
        /// Login.
        /// </summary>
        public AppLogin Login { get { return _login; } }

        /// <summary>
        /// Line text output.
        /// </summary>
        /// <returns>String representing the command response.</returns>
        public override string ToString()
        {
            // Null fields print as the literal text "null", so the output always has both lines.
            // For example a null login and receiver "abc" give
            // "LoginResult:null\r\nResponseReceiverId:abc".
            return string.Format("LoginResult:{0}\r\nResponseReceiverId:{1}", _login == null ? "null" : _login.ToString(), _responseReceiverId == null ? "null" : _responseReceiverId);
        }
    }
}
