namespace QuameLor.Core
{
    /// <summary>
    /// Log texts of the certificate dialog. Each text is its own name; the ones used as format
    /// strings carry their placeholders and the pieces joined around values carry separators.
    /// </summary>
    internal static class CoreTexts
    {
        /// <summary>
        /// The value of each constant is its own name, so renaming a constant also changes the text
        /// written to the log.
        /// </summary>
        public const string BUILDING_CERTIFICATE_CHAIN = nameof(BUILDING_CERTIFICATE_CHAIN);
        public const string UNKOWN_CERTIFICATE = nameof(UNKOWN_CERTIFICATE);
        public const string CERTIFICATE_IS_NULL_NO_CHAIN = nameof(CERTIFICATE_IS_NULL_NO_CHAIN);
        public const string ADDING_CLIENT_CERT_TO_CHAIN = nameof(ADDING_CLIENT_CERT_TO_CHAIN);
        public const string NEXT_CERTIFICATE_IS_NULL = nameof(NEXT_CERTIFICATE_IS_NULL);
        /// <summary>
        /// Format string with one placeholder. A string.Format call that passes no argument throws
        /// FormatException.
        /// </summary>
        public const string CERTIFICATE_ALREADY_IN_CHAIN = nameof(CERTIFICATE_ALREADY_IN_CHAIN) + " [{0}]";
        /// <summary>
        /// Five placeholders, {0} to {4}. Every caller has to supply all five arguments, or
        /// string.Format throws.
        /// </summary>
        public const string CERTIFICATE_INFO = nameof(CERTIFICATE_INFO) + " [{0}]: {1}, {2}, {3}, {4}";
        public const string FINISHED_BUILDING_CERTIFICATE_CHAIN = nameof(FINISHED_BUILDING_CERTIFICATE_CHAIN);
        public const string GETTING_CERTIFICATES = nameof(GETTING_CERTIFICATES) + " ({0})";
        public const string VALID_ONLY = " " + nameof(VALID_ONLY);
        /// <summary>
        /// CONTINUE_PREFIX and CONTINUE_POSTFIX wrap a value in brackets, as in "CONTINUE_PREFIX
        /// [x] CONTINUE_POSTFIX".
        /// </summary>
        public const string CONTINUE_PREFIX = nameof(CONTINUE_PREFIX) + " [";
        public const string CONTINUE_POSTFIX = "] " + nameof(CONTINUE_POSTFIX);
        public const string SUBJECT_PREFIX = nameof(SUBJECT_PREFIX) + ": ";
        /// <summary>
        /// These pieces start with ", " and end with ": ". Each one follows the previous value
        /// directly and is followed by its own value, so their order decides how the line reads.
        /// </summary>
        public const string ISSUER = ", " + nameof(ISSUER) + ": ";
        public const string VALIDITY_DATE_TO = ", " + nameof(VALIDITY_DATE_TO) + ": ";
        public const string PRIVATE_KEY_EXISTS = ", " + nameof(PRIVATE_KEY_EXISTS) + ": ";
        public const string IS_DIGITAL_SIGNATURE = ", " + nameof(IS_DIGITAL_SIGNATURE) + ": ";
        public const string IS_QUALIFIED_ON_QSCD = ", " + nameof(IS_QUALIFIED_ON_QSCD) + ": ";
        public const string IS_ON_HARDWARE_DEVICE = ", " + nameof(IS_ON_HARDWARE_DEVICE) + ": ";
        public const string EXCEPTION = nameof(EXCEPTION) + ": ";
        public const string CERTS = nameof(CERTS);
        public const string CERTIFICATE_PREFIX = nameof(CERTIFICATE_PREFIX) + " ";
        public const string BLUETOOTH_INFO_POSTFIX = " " + nameof(BLUETOOTH_INFO_POSTFIX) + " ";
        public const string LAST_COLON = ":";
        public const string ALL_CERTIFICATES_CHECKED = nameof(ALL_CERTIFICATES_CHECKED);
    }
}
