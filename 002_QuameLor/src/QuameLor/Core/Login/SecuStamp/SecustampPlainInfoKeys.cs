namespace QuameLor.Core.EpodSecuXML
{
    /// <summary>
    /// Keys of the SecuStamp plain-text account info response, one "key TAB value" pair a line.
    /// SecustampPlainInfoParser matches them without regard to case. Each key is its own name.
    /// </summary>
    public static class SecustampPlainInfo_GetResponse_Keys
    {
        public const string USER_ID = "USER_ID";
        public const string LOGIN = "LOGIN";
        public const string FIRSTNAME = "FIRSTNAME";
        public const string LASTNAME = "LASTNAME";
        public const string EMAIL = "EMAIL";
        public const string ADDRESS = "ADDRESS";
        public const string MASTER_UID = "MASTER_UID";
        public const string TS_COUNT = "TS_COUNT";
        public const string ST_COUNT = "ST_COUNT";
        public const string ROLES_ITEM = "ROLES_ITEM";
        public const string PERMISSIONS_ITEM = "PERMISSIONS_ITEM";
        public const string SIGNER_SUBSCRIPTION_DAYS = "SIGNER_SUBSCRIPTION_DAYS";
        public const string SIGNER_SUBSCRIPTION_TRIAL_DAYS = "SIGNER_SUBSCRIPTION_TRIAL_DAYS";
        public const string SIGNER_INACC_REASON = "SIGNER_INACC_REASON";
        public const string SIGNER_INACC_REASON_ID = "SIGNER_INACC_REASON_ID";
        public const string LANSATRO_SDK = "LANSATRO_SDK";
    }

    /// <summary>
    /// Role codes of the SecuStamp account info. A role is the code, a dash and a plan number
    /// ("QUALIFIED_TIMESTAMPS-3"); each code is its own name.
    /// </summary>
    public static class RoleCodes
    {
        public const string QUALIFIED_TIMESTAMPS = "QUALIFIED_TIMESTAMPS";
    }
}
