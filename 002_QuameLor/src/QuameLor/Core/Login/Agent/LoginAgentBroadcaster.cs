using QuameLor.Core.Pipes;
using Newtonsoft.Json;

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

        /// <summary>
        /// Sends the login data to the listener whose ID is this pipe's name. The data travels
        /// encrypted in the Data of a broadcast request, which LoginAgentBroadcastListener decrypts
        /// and deserializes into a LoginVerificationResponse.
        /// </summary>
        /// <param name="loginDataJson">Login data JSON as the agent returns it for GET_LOGIN_DATA.</param>
        /// <param name="connectionTimeout">Connect timeout in ms; 0 tries once without waiting.</param>
        /// <param name="waitForResponse">Whether to wait for the listener's reply.</param>
        /// <returns>The listener's reply, or an empty string when not waiting or with no data.</returns>
        public string SendLoginResult(string loginDataJson, int connectionTimeout, bool waitForResponse)
        {
            if (loginDataJson == null)
            {
                return string.Empty;
            }
            // Encrypted the same way as the GET_LOGIN_DATA reply of the communication pipe.
            string data = Util.EncryptAESToCompoundString(System.Text.Encoding.UTF8.GetBytes(loginDataJson),
                                                          Util.GetRandomCipherVersion(128), out RetCodes retCode);
            if (data == null)
            {
                throw new System.InvalidOperationException("Login data could not be encrypted: " + retCode);
            }
            return Send(JsonConvert.SerializeObject(new CertificateFilters.BroadcastListenerRequest(data)), waitForResponse, connectionTimeout);
        }
    }
}
