namespace QuameLor.Core.eToken
{
    /// <summary>
    /// Represents a handshake request between the client and the server.
    /// </summary>
    public class eTokenHandshakeRequest
    {
        /// <summary>
        /// Gets or sets a value indicating if the client requests a pipe that can be used for checking the connection or not.
        /// </summary>
        public bool ConnectionCheckPipeRequested { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the client requests a pipe that can be used for communication or not.
        /// </summary>
        public bool CommunicationPipeRequested { get; set; }
    }
}
