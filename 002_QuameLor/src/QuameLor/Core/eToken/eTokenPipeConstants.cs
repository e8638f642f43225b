namespace QuameLor.Core.eToken
{
    /// <summary>
    /// Pipe server id of the token app's connection check server, used when no handshake gives
    /// another one.
    /// </summary>
    public static class eTokenPipeConstants
    {
        public const string CONNECTION_CHECK_SERVER_ID = "QuameLor.eToken.ConnectionCheck";
    }

    /// <summary>
    /// Commands of the connection check pipe: "CONNECT", or "CONNECT DATA=n" with the requested
    /// login data as a number.
    /// </summary>
    public static class eTokenConnectionCheckPipeConstants
    {
        public const string COMMAND_IS_CONNECTED = "CONNECT";
        public const string COMMAND_WITH_DATA_FORMAT = "{0} DATA={1}";
    }

    /// <summary>
    /// Prefix of the extended login entry that carries the certificate alias for signing.
    /// </summary>
    public static class LoginCommandBuilder
    {
        public const string USERCERT_ALIAS_PREFIX = "USERCERT_ALIAS=";
    }

    public partial class eTokenConnectionCheckPipeClient
    {
        /// <summary>
        /// Reply fields are separated by ';': the connection state, then optional data.
        /// </summary>
        private const char DEFAULT_PIPE_STRING_SEPARATOR = ';';

        /// <summary>
        /// Creates a client of the connection check server with the given pipe id.
        /// </summary>
        public eTokenConnectionCheckPipeClient(string serverId) : base(serverId) { }
    }
}
