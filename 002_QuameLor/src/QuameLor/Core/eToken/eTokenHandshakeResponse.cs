namespace QuameLor.Core.eToken
{
    /// <summary>
    /// Represents a handshake response between a client and the server.
    /// </summary>
    public class eTokenHandshakeResponse
    {
        /// <summary>
        /// The pipe server's instance ID for the connection check pipe.
        /// </summary>
        public string ConnectionCheckPipeServerID { get; set; }

        /// <summary>
        /// The pipe server's instance ID for the communication pipe.
        /// </summary>
        public string CommunicationPipeServerID { get; set; }
    }
}
