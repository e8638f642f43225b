namespace QuameLor.Core.Login.Agent
{
    /// <summary>
    /// The LoginAgentHandshakeResponse class wraps response data from Login Agent for further communication.
    /// </summary>
    public class LoginAgentHandshakeResponse
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        public LoginAgentHandshakeResponse() { }


        /// <summary>
        /// Agnet ID.
        /// </summary>
        public string AgentID { get; set; }


        /// <summary>
        /// Pipe ID for communication.
        /// </summary>
        public string CommnunicationPipeID { get; set; }

    }
}
