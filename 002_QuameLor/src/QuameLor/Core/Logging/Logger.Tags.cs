namespace QuameLor.Core.Logging
{
    public partial class Logger
    {
        /// <summary>
        /// The marker a log line starts with to say which area wrote it, e.g. the key-expiration or
        /// network lines, so that they can be filtered out of the log.
        /// </summary>
        public static string tag(string name)
        {
            return "<" + name + ">";
        }
    }

    /// <summary>
    /// Tags of the lines logged about network traffic (requests and replies over pipes and HTTP).
    /// </summary>
    public static class NetworkLogger
    {
        public const string NETWORK_LOG_TAG = "NET";

        public static string tag(string name)
        {
            return Logger.tag(name);
        }
    }
}
