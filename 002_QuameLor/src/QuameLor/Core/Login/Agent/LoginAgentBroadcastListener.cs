/*
 * Listens on a named pipe for login broadcasts and hands each decoded login result to a
 * subscriber. The constructor registers the command handler with the PipeServer's
 * OnCommandReceived, so every incoming command is parsed as a JSON request. Only the login
 * broadcast command is decrypted, deserialized into a LoginVerificationResponse and passed to
 * BroadcastCallback. The string the handler returns is the reply sent back over the pipe, and an
 * empty string means the command was accepted.
 */
using System;
using System.Threading.Tasks;
using QuameLor.Core.Logging;
using QuameLor.Core.Pipes;
using Newtonsoft.Json;

namespace QuameLor.Core.Login.Agent
{
    public class LoginAgentBroadcastListener : PipeServer
    {
        // ID LoginAgentBroadcaster, должен совпадать с ID в BroadcastClient 
        private string _ID;
        public delegate void PeriodicLoginBroadcastCallback(LoginVerificationResponse loginBroadcast);
        /// <summary>
        /// Invoked with the null-conditional operator, so a broadcast that arrives while no
        /// callback is set is decoded and then dropped.
        /// </summary>
        public PeriodicLoginBroadcastCallback BroadcastCallback;

        public LoginAgentBroadcastListener(string id) :
            base(id, Logger.LogName) // ID, LogName
        {
            ID = id;
            OnCommandReceived += BroadcastListenerOnCommandReceived;

        }
        internal string ID
        {
            get => _ID;
            private set => _ID = value;
        }
        /// <summary>
        /// Command of the broadcast request that LoginAgentBroadcaster.SendLoginResult sends.
        /// </summary>
        internal const string LOGIN_BROADCAST_COMMAND = "LOGIN_BROADCAST";

        internal static class CommandConstants
        {
            internal static string CommandName = LOGIN_BROADCAST_COMMAND;
        }
        async Task<string> BroadcastListenerOnCommandReceived(string command, uint id)
        {
            // A null or empty command gets an empty reply without any parsing.
            if (string.IsNullOrEmpty(command))
            {
                return string.Empty;
            }

            try
            {
                var request = JsonConvert.DeserializeObject<Requests.Request>(command);
                if (CommandConstants.CommandName.Equals(request.Command))
                {
                    LoginVerificationResponse data = null;
                    // A failure while decrypting or deserializing is swallowed here, so data stays
                    // null and the callback is still invoked, with null.
                    try
                    {
                        RetCodes packetRetCode;
                        data = Util.DeserializeJsonFromBytes<LoginVerificationResponse>(Util.DecryptAESCompoundStringWithVersionDetection(request.Data, true, out packetRetCode));
                    }
                    catch (Exception)
                    {
                    }
                    BroadcastCallback?.Invoke(data);
                }
                else
                {
                    return "Command not recognized";
                }
                return string.Empty;
            }
            catch (Exception)
            {
                // Any exception outside the inner decode produces this reply instead of
                // propagating. Examples are text that is not request JSON, a request that
                // deserializes to null, or a callback that throws.
                return "Broadcast received, could not decode content";
            }
        }
    }
}
