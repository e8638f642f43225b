using QuameLor.Core.Pipes;

namespace QuameLor.Core.Login.Agent
{
    public class LoginAgentBroadcaster : PipeClient
    {
        public LoginAgentBroadcaster(string pipeName) :
            base(pipeName)
        {
            // Keeps the text of sent commands out of the log.
            LogSendCommandParameters = false;
        }
    }
}
