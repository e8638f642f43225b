using QuameLor.Core.Login.Agent.Data;
using QuameLor.Core.Login.Agent.Requests;
using QuameLor.Core.Logging;

namespace QuameLor.Core.Login.Agent
{
    /// <summary>
    /// A client for the Login Agent communication pipe.
    /// </summary>
    internal class LoginAgentCommunicationPipeClient : Pipes.PipeClient
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="pipeName">Pipe to connet to.</param>
        public LoginAgentCommunicationPipeClient(string pipeName) : base(pipeName)
        {
            // The communication server decrypts every request before parsing it, so requests on
            // this pipe are sent encrypted.
            Encrypt = true;
            // The full command payload is kept out of the log. Only the type name, request name
            // and timeout are logged below.
            LogSendCommandParameters = false;
        }


        /// <summary>
        /// Sends the specified request.
        /// </summary>
        /// <param name="request">Request to be sent.</param>
        /// <param name="fireAndForget">Flag wheter wait for response asynchronously.</param>
        /// <param name="connectionTimeout">How long shall be the pipe connection attempt performed for. Timeout if it does not connect withing this time span.</param>
        /// <exception cref="System.TimeoutException">When the client is unable to connect to the specified pipe within the specified time interval.</exception>
        /// <returns>A task of returning string response from the pipe decoded using UTF8.</returns>
        public string SendRequest(QuameLor.Core.Login.Agent.Requests.Request request, bool fireAndForget, int connectionTimeout = 2000)
        {
            Logger.Log(string.Format("LoginAgentCommunicationPipeClient: Sending command {0} on pipe {1}, timeout={2}, responseExpected={3}", 
                                     mTypeName, request.Name, connectionTimeout, fireAndForget?"":"no"), Logger.Verbosity.DEFAULT);
            // The whole request object is serialized to JSON. Per the documented contract, failing
            // to connect within connectionTimeout raises TimeoutException to the caller.
            return Send(Newtonsoft.Json.JsonConvert.SerializeObject(request), fireAndForget, connectionTimeout);
        }



    }
}
