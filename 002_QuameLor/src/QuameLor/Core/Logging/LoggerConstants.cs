namespace QuameLor.Core.Logging
{
    /// <summary>
    /// Fixed values of the log format.
    /// </summary>
    internal static class LoggerConstants
    {
        /// <summary>
        /// Added to a thread's log lines for each indentation level.
        /// </summary>
        public const string IndentString = "    ";
    }
}
