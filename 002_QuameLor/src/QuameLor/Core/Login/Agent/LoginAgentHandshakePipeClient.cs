/*
 * Sends a handshake request carrying a broadcast listener ID to the login agent's pipe and returns
 * the agent's reply. It always waits for the response, with a default timeout of 2000 ms, and
 * turns off logging of the sent command's parameters.
 */
using QuameLor.Core.Logging;
using QuameLor.Core.Login.Agent.Requests;
using QuameLor.Core.Pipes;
using Newtonsoft.Json;

namespace QuameLor.Core.Login.Agent
{
    internal class LoginAgentHandshakePipeClient : PipeClient
    {
        public LoginAgentHandshakePipeClient() :
               base(Util.GetLoginAgentPipeName())
        {
            LogSendCommandParameters = false;
        }
        public string SendHandshake(string loginBroadcastListenerID, int timeout = 2000)
        {
            Logger.Log($"{mTypeName}: exchange hello packed, timeout {timeout}", Logger.Verbosity.DEFAULT);
            return Send(JsonConvert.SerializeObject(new HandshakeRequest(loginBroadcastListenerID)), true, timeout);
        }
    }
}
