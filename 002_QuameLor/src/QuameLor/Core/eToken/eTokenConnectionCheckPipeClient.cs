/*
 * Creates a pipe client that asks a server whether a token connection is up, and reads the reply.
 * CreateInstance can first run a handshake to learn the server id, and falls back to a constant id
 * when the handshake is skipped or gives no id. SendIsConnectedCommand builds the command text,
 * optionally adding the login data kind. It sends the command and splits the reply into a boolean
 * status and an optional data field.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Pipes;

namespace QuameLor.Core.eToken
{
    public partial class eTokenConnectionCheckPipeClient : PipeClient
    {
        /// <summary>
        /// Built once and reused for every Split of a response.
        /// </summary>
        private readonly char[] _separatorArray = new char[] { DEFAULT_PIPE_STRING_SEPARATOR };

        /// <summary>
        /// Creates an instance using default server id or handshaking
        /// </summary>
        public static eTokenConnectionCheckPipeClient CreateInstance(bool useHandshake = true)
        {
            if (useHandshake)
            {
                using (var handshaker = new eTokenHandshakeClient())
                {
                    var response = handshaker.SendHandshakeCommand(true, false);
                    // A null response or an empty id falls through to the default id; the
                    // handshaker is disposed on either path.
                    if (!string.IsNullOrEmpty(response?.ConnectionCheckPipeServerID))
                    {
                        return new eTokenConnectionCheckPipeClient(response.ConnectionCheckPipeServerID);
                    }
                }
            }

            return new eTokenConnectionCheckPipeClient(eTokenPipeConstants.CONNECTION_CHECK_SERVER_ID);
        }

        /// <summary>
        /// Sends command to check t-Token connection status.
        /// </summary>
        /// <param name="connectionTimeout">Connection timeout in miliseconds.</param>
        /// <param name="loginData">Data to be sent with the command.</param>
        /// <param name="data">Additional data received with the response.</param>
        /// <returns>Connection status</returns>
        public bool SendIsConnectedCommand(int connectionTimeout, LoginData loginData, out string data)
        {
            var result = false;
            data = null;

            var commandData = eTokenConnectionCheckPipeConstants.COMMAND_IS_CONNECTED;

            // Relies on the enum order: User (1) and Alias (2) pass and are sent as their int
            // value, while None sends the bare command.
            if (loginData > LoginData.None)
            {
                commandData = eTokenConnectionCheckPipeConstants.COMMAND_WITH_DATA_FORMAT.Fmt(commandData, (int)loginData);
            }

            string response = Send(commandData, true, connectionTimeout);
            if (!string.IsNullOrEmpty(response))
            {
                // Empty segments are dropped, so the first non-empty field is the status and the
                // second is the data; any further fields are ignored.
                string[] param = response.Split(_separatorArray, System.StringSplitOptions.RemoveEmptyEntries);
                if (param.Length != 0)
                {
                    // If parsing fails, TryParse leaves result false, so an unreadable reply
                    // counts as not connected.
                    bool.TryParse(param[0], out result);
                }
                if (param.Length > 1)
                {
                    data = param[1];
                }
            }

            return result;
        }

        public enum LoginData
        {
            None = 0,
            User = 1,
            Alias = 2
        }
    }
}
