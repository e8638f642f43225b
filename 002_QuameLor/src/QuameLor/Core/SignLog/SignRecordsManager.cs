using System.IO;

namespace QuameLor.Core.SignLog
{
    /// <summary>
    /// Place of the signing records: SignRecord.Save appends each record (one protected line) to
    /// the record file in the user's home folder.
    /// </summary>
    public static class SignRecordsManager
    {
        /// <summary>
        /// Name of the record file inside the home folder.
        /// </summary>
        public const string RECORD_FILE_NAME = "SignRecords.dat";

        /// <summary>
        /// Full path of the record file in the home folder (Util.GetHomeFolder). The file itself is
        /// created by the first append.
        /// </summary>
        public static string GetRecordFile()
        {
            return Path.Combine(Util.GetHomeFolder(null), RECORD_FILE_NAME);
        }
    }
}
