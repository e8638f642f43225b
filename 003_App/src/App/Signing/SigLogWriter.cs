using System;
using System.Globalization;
using System.IO;
using System.Text;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.SignLog;

namespace App.Signing
{
    /// <summary>
    /// Writes the signature log of the program: one ";"-separated line per signing run (input and
    /// output file with size and hash, duration, timestamp use, result and signer), appended to
    /// the log file in the home folder next to the signing records. The results are the number of
    /// lines written (0 or 1).
    /// </summary>
    internal static class SigLogWriter
    {
        /// <summary>
        /// Name of the log file inside the home folder.
        /// </summary>
        public const string LOG_FILE_NAME = "SignatureLog.csv";

        private const string Separator = ";";

        private static readonly object syncRoot = new object();

        /// <summary>
        /// Full path of the log file in the home folder.
        /// </summary>
        public static string GetLogFile()
        {
            return Path.Combine(Util.GetHomeFolder(null), LOG_FILE_NAME);
        }

        /// <summary>
        /// Appends the record of the run as it stands.
        /// </summary>
        public static int WriteRecord(SignatureLogInfo info)
        {
            if (info == null)
                return 0;
            string line = FormatRecord(info);
            try
            {
                lock (syncRoot)
                {
                    File.AppendAllText(GetLogFile(), line + Environment.NewLine, Encoding.UTF8);
                }
                Logger.Log("Signature log: " + line, Logger.Verbosity.Verbose);
                return 1;
            }
            catch (Exception ex)
            {
                Logger.Log("Signature log: cannot write the record: " + ex.Message, Logger.Verbosity.Normal);
                return 0;
            }
        }

        /// <summary>
        /// Appends the record only when the run was started (a request that never began signing
        /// leaves none).
        /// </summary>
        public static int Write(SignatureLogInfo info)
        {
            if (info == null || !info.Active)
                return 0;
            return WriteRecord(info);
        }

        /// <summary>
        /// Ends the run's time and appends its record, whatever the result (cancelled and failed
        /// runs too).
        /// </summary>
        public static int Submit(SignatureLogInfo info)
        {
            if (info == null)
                return 0;
            info.EndSigning();
            return WriteRecord(info);
        }

        private static string FormatRecord(SignatureLogInfo info)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(DateTime.Now.ToString("s", CultureInfo.InvariantCulture)).Append(Separator);
            sb.Append(SignRecord.CsvField(info.InputFileName)).Append(Separator);
            sb.Append(info.InputSize.ToString(CultureInfo.InvariantCulture)).Append(Separator);
            sb.Append(info.InputHash).Append(Separator);
            sb.Append(SignRecord.CsvField(info.OutputFileName)).Append(Separator);
            sb.Append(info.OutputSize.ToString(CultureInfo.InvariantCulture)).Append(Separator);
            sb.Append(info.OutputHash).Append(Separator);
            sb.Append(info.TotalMilliseconds.ToString(CultureInfo.InvariantCulture)).Append(Separator);
            WSSignatureLogInfo wsInfo = info as WSSignatureLogInfo;
            sb.Append(wsInfo == null ? "0" : wsInfo.ConvertMilliseconds.ToString(CultureInfo.InvariantCulture)).Append(Separator);
            sb.Append(info.UsedTS ? "1" : "0").Append(Separator);
            sb.Append(info.DetailedResult).Append(Separator);
            sb.Append(info.GetResultCode().ToString(CultureInfo.InvariantCulture)).Append(Separator);
            sb.Append(SignRecord.CsvField(info.GetResultString())).Append(Separator);
            sb.Append(SignRecord.CsvField(info.GetCertificateSubjectCN()));
            return sb.ToString();
        }
    }
}
