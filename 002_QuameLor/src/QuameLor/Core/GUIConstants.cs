namespace QuameLor.Core
{
    /// <summary>
    /// File extensions (lower case, with the dot, as ExtractExtension returns them), file names
    /// and prefixes used by Util.
    /// </summary>
    public static class GUIConstants
    {
        public const string doc = ".doc";
        public const string xls = ".xls";
        public const string ppt = ".ppt";
        public const string docx = ".docx";
        public const string xlsx = ".xlsx";
        public const string pptx = ".pptx";
        public const string odt = ".odt";
        public const string ods = ".ods";
        public const string odp = ".odp";

        /// <summary>
        /// File in the home folder to which SaveRunningProcessesList writes the process list.
        /// </summary>
        public const string RUNNING_PROCESSES_FILENAME = "RunningProcesses.txt";

        /// <summary>
        /// Security identifiers of Azure AD (Entra ID) accounts start with this authority.
        /// </summary>
        public const string AZUREAD_USER_SID_PREFIX = "S-1-12-1-";
    }
}
