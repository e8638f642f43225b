// Members of Common that callers use and that neither copy of Common (002 nor 005) has.
namespace QuameLor.Core
{
    public partial class Common
    {
        /// <summary>
        /// Log texts for a value that was (True) or was not (False) taken from HKLM.
        /// </summary>
        public static readonly string GreenTrue = bool.TrueString;
        public static readonly string GreenFalse = bool.FalseString;

        /// <summary>
        /// Separates the items of a list written into one log line.
        /// </summary>
        public const string BULLET_FOR_LOGS = "\r\n - ";

        /// <summary>
        /// Role (user template) that marks a trial account.
        /// </summary>
        public const string USERTPL_TRIAL = "USERTPL_TRIAL";

        /// <summary>
        /// Identifies this run of the program: 32 hex digits of a new GUID, made once per process.
        /// </summary>
        public static readonly string SessionID = System.Guid.NewGuid().ToString("N");

        /// <summary>
        /// Registry value (machine key first, then user key) with the timeout in milliseconds of
        /// the Web API downloads and uploads.
        /// </summary>
        public const string REGISTRY_SIGNERU_LTD_TIMEOUT = "LTDTimeout";

        /// <summary>
        /// Signature algorithms whose names the signing code compares.
        /// </summary>
        public enum Algos
        {
            RsaPkcs1Sha256
        }

        public static string GetName(Algos algo)
        {
            return algo.ToString();
        }

        /// <summary>
        /// Hidden message texts. Stand-in: no table, a stable placeholder made from the id
        /// ("S" + id), like StringTable.
        /// </summary>
        public static class __Global
        {
            public static string Getmsg(int id)
            {
                return "S" + id;
            }
        }
    }
}
