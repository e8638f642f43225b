using System;
using System.Threading.Tasks;

using CertificateFilters;
using QuameLor.Core.Login.Agent.Data;
using QuameLor.Core.Login.Agent.Requests;
using QuameLor.Core.Logging;


namespace QuameLor.Core.Login.Agent
{

    /// <summary>
    /// A core of the Login Agent. Takes care of pipe server and login commands processing.
    /// </summary>
    public class LoginAgentCommunicationPipeServer : Pipes.PipeServer
    {
        /// <summary>
        /// Goodbye command delegate.
        /// </summary>
        /// <param name="sender">The server that received the message.</param>
        /// <param name="data">GoodbyData</param>
        public delegate void GoodbyeCommandDelegate(LoginAgentCommunicationPipeServer sender, GoodbyeData data);

        /// <summary>
        /// Event fired when Goodbye message is received.
        /// </summary>
        public event GoodbyeCommandDelegate OnGoodbyeRequest;

        /// <summary>
        /// Commands are matched with string.Equals, which is ordinal and case-sensitive.
        /// </summary>
        internal static class CommandNames
        {
            internal static string LoadLoginCommand = "GET_LOGIN_DATA";
            internal static string GoodbyeCommand = "GOODBYE";
        }

        private readonly ILoginAgent mAgentImplementation;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="agentImpl">Agent's implementation.</param>
        /// <param name="id">Pipe ID.</param>
        public LoginAgentCommunicationPipeServer(ILoginAgent agentImpl, string id) : base(id, EndpointProvider.CommunicationEndpoint)
        {
            mAgentImplementation = agentImpl;
            OnCommandReceived += ReceivedCommand;
        }

        /// <summary>
        /// Deserializes the commad, validates it and executes it when valid.
        /// </summary>
        /// <param name="requestString">A JSON-encoded request string.</param>
        /// <param name="pipeHandle">The pipe handle.</param>
        /// <returns>The response; meant to be JSON-coded.</returns>
        private async Task<string> ReceivedCommand(string requestString, uint pipeHandle)
        {
            // Empty input is answered with an empty string before any decryption is attempted.
            if (string.IsNullOrEmpty(requestString))
            {
                return string.Empty;
            }
            try
            {
                // Every request on this pipe must be encrypted. A decryption or JSON failure lands
                // in the catch below and the client gets KeyError.
                QuameLor.Core.Login.Agent.Requests.Request request = Util.DeserializeJsonFromBytes<QuameLor.Core.Login.Agent.Requests.Request>(Util.DecryptAESCompoundStringWithVersionDetection(requestString, true, out var retcode));            
                if (CommandNames.LoadLoginCommand.Equals(request.Command))
                {
                    // Get login data from the agent's implementation asynchronously.
                    bool lForceReload = false;
                    // Data is optional. If it is missing, "null" or unparsable, no reload is
                    // forced, and parse errors are only logged.
                    if (request.Data != null)
                    {
                        try
                        {
                            var reloadOptions = Newtonsoft.Json.JsonConvert.DeserializeObject<ReloadOptions>(request.Data);
                            if (reloadOptions != null)
                            {
                                lForceReload = reloadOptions.ForceReload;
                            }
                        }
                        catch (Exception _exc)
                        {
                            Logger.Log("Error parsing handshake data -> " + _exc.Message, Logger.Verbosity.DEFAULT);
                        }
                    }

                    var loginData = await (mAgentImplementation?.LoadLoginDataAsync(lForceReload));
                    // No login data gives an empty, unencrypted reply.
                    if (loginData == null)
                    {
                        return string.Empty;
                    }
                    // The login string is sent as UTF-8 bytes, encrypted with a cipher version
                    // chosen at random for each response.
                    return Util.EncryptAESToCompoundString( System.Text.Encoding.UTF8.GetBytes(loginData), 
                                                           Util.GetRandomCipherVersion(128), out retcode);
                }

                if (CommandNames.GoodbyeCommand.Equals(request.Command))
                {
                    // Goodbye command from the client.
                    if (request.Data != null)
                    {
                        // Bad GOODBYE data is swallowed silently. The session still ends below.
                        try
                        {
                            var goodbyeData = Newtonsoft.Json.JsonConvert.DeserializeObject<GoodbyeData>(request.Data);
                            // Data of "null" deserializes to null, so handlers may receive null.
                            OnGoodbyeRequest?.Invoke(this, goodbyeData);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // This runs whether or not Data parsed, so every GOODBYE ends this server once
                    // its empty reply has gone out.
                    DisposeAfterResponse();
                    return string.Empty;
                }

                return Constants.KeyUnknownCommand;
            }
            catch (Exception exc)
            {
                Logger.Log(string.Format("Request JSON error -> {0}",exc),Logger.Verbosity.DEFAULT);  
            }
            return Constants.KeyError;
        }
    }
}
