namespace QuameLor.Core.Login.Agent
{
    /// <summary>
    /// Names of the login agent's pipe endpoints. A pipe server is created with one of them as its
    /// type, which GetTypeStr returns and every log line of that server carries.
    /// </summary>
    public static class EndpointProvider
    {
        /// <summary>
        /// The pipe on which the agent answers HELLO with an agent ID and a communication pipe ID.
        /// </summary>
        public const string HandshakeEndpoint = "LoginAgentHandshake";

        /// <summary>
        /// The per-client pipe that serves GET_LOGIN_DATA and GOODBYE.
        /// </summary>
        public const string CommunicationEndpoint = "LoginAgentCommunication";
    }
}
