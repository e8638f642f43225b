using System;
using System.Threading.Tasks;

using CertificateFilters;
using QuameLor.Core.Login.Agent.Data;
using QuameLor.Core.Login.Agent.Requests;
using QuameLor.Core.Logging;


namespace QuameLor.Core.Login.Agent
{
    /// <summary>
    /// The LoginAgentHandshakePipeServer class takes care of the Login Agent's handshake with the client. 
    /// This class keeps an instance of LoginAgentCommunicationPipeServer for further communication.
    /// </summary>
    public class LoginAgentHandshakePipeServer : Pipes.PipeServer
    {

        internal static class HandshakeConstants
        {
            internal static string HandshakeCommand = "HELLO";
        }

        /// <summary>
        /// A delegate for handshake requests.
        /// </summary>
        /// <param name="data">The handshake data.</param>
        /// <returns>The connection pipe ID for further communication.</returns>
        public delegate string HandShakeRequestDelegate(HandshakeData data);


        /// <summary>
        /// Provided events.
        /// </summary>
        public event HandShakeRequestDelegate OnHandshakeRequest;


        /// <summary>
        /// The constructor.
        /// </summary>
        public LoginAgentHandshakePipeServer() : base(Util.GetHandshakePipeName(), EndpointProvider.HandshakeEndpoint)
        {
            OnCommandReceived += ReceivedCommand;
        }


        /// <summary>
        /// Deserializes the commad, validates it and executes it when valid.
        /// </summary>
        /// <param name="requestString">A JSON-encoded request string.</param>
        /// <param name="pipeHandle">Pipe Handle.</param>
        /// <returns>The response; meant to be JSON-coded.</returns>
        private async Task<string> ReceivedCommand(string requestString, uint pipeHandle)
        {
            try
            {
                // Greeting requests arrive as plain JSON, unlike the communication pipe, which
                // decrypts every request before parsing it.
                var request = Newtonsoft.Json.JsonConvert.DeserializeObject<QuameLor.Core.Login.Agent.Requests.Request>(requestString);
                
                // A body of "null" or an empty body deserializes to a null request, so the check
                // is null-safe and such input counts as an unknown command. The comparison is
                // ordinal and case-sensitive.
                if (HandshakeConstants.HandshakeCommand.Equals(request?.Command))
                {
                    // Greeting.
                    HandshakeData data = HandshakeDataHolder.HandshakeCache;
                    // Without Data the cached handshake data is used. If Data fails to parse, the
                    // error is only logged and the cached data is still passed on.
                    if (request.Data != null)
                    {
                        try
                        {
                            // Data of "null" yields null, so the handler can receive null.
                            data = Newtonsoft.Json.JsonConvert.DeserializeObject<HandshakeData>(request.Data);
                        }
                        catch (Exception _exc)
                        {
                            Logger.Log("Error parsing handshake data -> " + _exc.Message,Logger.Verbosity.DEFAULT);
                        }
                    }
                    // With no subscriber, or one returning null, the client gets an empty string
                    // rather than null.
                    return OnHandshakeRequest?.Invoke(data) ?? string.Empty;
                }
                
                // Parsed but unrecognised commands get KeyUnknownCommand. Malformed JSON falls
                // through to KeyError.
                return Constants.KeyUnknownCommand;
            }
            catch (Exception exc)
            {
                Logger.Log(string.Format("Request JSON error -> {0}", exc),Logger.Verbosity.DEFAULT);  
            }
            return Constants.KeyError;
        }

    }
}
