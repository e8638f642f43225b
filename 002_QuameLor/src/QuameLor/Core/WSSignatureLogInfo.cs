using System.Diagnostics;

namespace QuameLor.Core
{
    /// <summary>
    /// The signature log record of one signing run as the program and the Web API keep it
    /// (SignatureLogInfo), with the steps of a batch run marked on it: the whole record of one
    /// file (BeginSignLog/EndSignLog) and its conversion to PDF (BeginConvert/EndConvert).
    /// </summary>
    public class WSSignatureLogInfo : SignatureLogInfo
    {
        private readonly Stopwatch convertWatch = new Stopwatch();

        /// <summary>
        /// Time the last conversion of this record took; 0 when there was none.
        /// </summary>
        public long ConvertMilliseconds { get; private set; }

        /// <summary>
        /// Starts the record of one file: it becomes active and its time runs from now.
        /// </summary>
        public void BeginSignLog()
        {
            convertWatch.Reset();
            ConvertMilliseconds = 0L;
            StartSigning();
        }

        /// <summary>
        /// Ends the record of one file: a running conversion and the record's time stop.
        /// </summary>
        public void EndSignLog()
        {
            EndConvert();
            EndSigning();
        }

        /// <summary>
        /// A conversion starts; its time runs from now.
        /// </summary>
        public void BeginConvert()
        {
            convertWatch.Restart();
        }

        /// <summary>
        /// The running conversion ends and its time is kept. Does nothing when none runs.
        /// </summary>
        public void EndConvert()
        {
            if (!convertWatch.IsRunning)
            {
                return;
            }
            convertWatch.Stop();
            ConvertMilliseconds = convertWatch.ElapsedMilliseconds;
        }
    }

    /// <summary>
    /// Text constants of the signature log.
    /// </summary>
    public static class StringConstants
    {
        /// <summary>
        /// Part of the subject CN of the certificates of the SolraLix timestamp service.
        /// </summary>
        public const string C_TIMESTAMP_SERVER_DN = "SolraLix";
    }
}
