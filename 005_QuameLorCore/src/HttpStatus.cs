namespace QuameLor.Core
{
    /// <summary>
    /// The status code and message of an HTTP response.
    /// </summary>
    public class HttpStatus
    {
        private int _statusCode;
        private string? _statusMessage;

        /// <summary>
        /// Status of a request that got no HTTP response at all (code 0).
        /// </summary>
        public static readonly HttpStatus HttpNotOkay = new HttpStatus(0, "No HTTP response");

        /// <summary>
        /// Constructor.
        /// </summary>
        public HttpStatus() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="statusCode">The HTTP status code.</param>
        /// <param name="statusMessage">The HTTP status message/description.</param>
        public HttpStatus(int statusCode, string? statusMessage)
        {
            // The message may be null; Code and Message are read-only after construction.
            _statusCode = statusCode;
            _statusMessage = statusMessage;
        }

        /// <summary>
        /// The HTTP status code.
        /// </summary>
        public int Code
        {
            get { return _statusCode; }
        }

        /// <summary>
        /// The HTTP status message/description.
        /// </summary>
        public string? Message
        {
            get { return _statusMessage; }
        }

        /// <summary>
        /// Converts to a string for display.
        /// </summary>
        public override string ToString()
        {
            // Shows only the code when the message is null or empty, e.g. "404", otherwise "404:
            // Not Found".
            string str = _statusCode.ToString();

            if (!string.IsNullOrEmpty(_statusMessage))
            {
                str += ": " + _statusMessage;
            }
            return str;
        }
    }
}
