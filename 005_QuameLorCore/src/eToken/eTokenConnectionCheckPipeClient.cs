/*
 * Asks the eToken component over a named pipe whether it is connected: it builds a CONNECT
 * command, optionally with a DATA number naming the requested login data, sends it through the
 * PipeClient base and parses the semicolon-separated reply.
 */
using QuameLor.Core.Pipes;

namespace QuameLor.Core.eToken
{
    public class eTokenConnectionCheckPipeClient : PipeClient
    {
        public enum LoginData
        {
            None = 0,
            User,
            Alias,
        }

        private char[] _resultSplitSeps = new[] { ';' };

        public eTokenConnectionCheckPipeClient()
            : base(Util.GetPipeName())
        {
        }      

        /// <summary>
        /// Example: Alias gives "CONNECT DATA=2", and a reply "True;abc" returns true with data
        /// "abc". An empty reply, or a first part that does not parse as a bool, returns false;
        /// data stays null unless a second part exists.
        /// </summary>
        public bool SendIsConnectedCommand(int connectionTimeout, LoginData loginData, out string data)
        {
            var result = false;
            data = null;

            string command = "CONNECT";
            // None (0) adds no DATA part.
            if (loginData > 0)
                command += " DATA="+(int)loginData;

            var callResult = Send(command, true, connectionTimeout);

            if (!string.IsNullOrEmpty(callResult))
            {
                var parts = callResult.Split(_resultSplitSeps, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 0)
                    bool.TryParse(parts[0], out result);

                if (parts.Length > 1)
                    data = parts[1];
            }

            return result;
        }
    }
}
