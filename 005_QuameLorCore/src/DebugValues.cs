/*
 * Reads per-user debug overrides from the registry once, in the constructor, and exposes them
 * through read-only properties and environment-check helpers. The user environment, short-URL flag
 * and SOFA values come from the path returned by Util.GetCallerHKCU(). The URL and ISDS overrides
 * come from the Signer user key instead. The URL overrides are read only when a user environment
 * value is present and the calling app is the Signer, while the ISDS environment needs only the
 * Signer check. The setters are private, so anything the constructor does not set keeps its field
 * default.
 */
using QuameLor;
using QuameLor.Core;
using System;

namespace QuameLor.Core
{
    public class DebugValues
    {
        /// <summary>
        /// Default is 0, so a NoParentMode field that is never assigned reads as Default.
        /// </summary>
        public enum NoParentMode
        {
            Default = 0,
            NoParentTopMost = 1,
            NoParentNoTopMost = 2
        }

        // Candidate registry values for debug overide of Signer UserEnv
        private const string REG_ENV_PRE = "Pre";
        private const string REG_ENV_DEV = "Dev";
        private const string REG_ENV_PROD = "Prod";
        private const string REG_ENV_TEST = "Test";
        private const string REG_ENV_VITP = "Vitp";

        // Candidate registry values for debug overide of SOFA
        private const string REG_DEBUG_SOFAURL = "Debug_SOFAURL";
        private const string REG_DEBUG_SOFAUSER = "Debug_SOFAUser";
        private const string REG_DEBUG_SOFAPASS = "Debug_SOFAPass";
        private const string REG_DEBUG_SKIP_TK_CHK = "Debug_SkipTaskCheck";
        private const string REG_DEBUG_NO_PARENT = "Debug_NoParent";

        // Candidate registry values for environment and URL overrides
        private const string REG_DEBUG_USER_ENV = "Debug_UserEnv";
        private const string REG_DEBUG_PDFA_URL = "Debug_PDFA_Url";
        private const string REG_DEBUG_QWS_URL = "Debug_QWS_Url";
        private const string REG_DEBUG_AWS_URL = "Debug_AWS_Url";
        private const string REG_DEBUG_SHORTER_URL_ALLOWED = "Debug_ShorterUrlAllowed";
        private const string REG_DEBUG_ISDS_ENV = "Debug_ISDSEnv";
        

        // determined when constructed
        private string pdfa_Url;
        private string qws_Url;
        private string aws_Url;
        private ServiceEnvironment userEnv;
        private bool urlShortFormEnabled;
        /// <summary>
        /// The SOFA fields are readonly and are assigned only in the constructor.
        /// </summary>
        private readonly string sofaURL;
        private readonly string sofaUser;
        private readonly string sofaPass;
        private readonly int skipTaskCheck;
        private NoParentMode noParentBehavior;
        private ServiceEnvironment isdsEnv;

        /// <summary>
        /// PDFA Url to use for all PDFA calls
        /// </summary>
        public string PDFA_Url
        {
            get { return pdfa_Url; }
            private set { pdfa_Url = value; }
        }

        /// <summary>
        /// QWS Url to use for all QWS calls
        /// </summary>
        public string QWS_Url
        {
            get { return qws_Url; }
            private set { qws_Url = value; }
        }

        /// <summary>
        /// AWS Url to use for all AWS calls
        /// </summary>
        public string AWS_Url
        {
            get { return aws_Url; }
            private set { aws_Url = value; }
        }

        /// <summary>
        /// USER_	The environment used by the USER
        /// </summary>
        public ServiceEnvironment UserEnv
        {
            get { return userEnv; }
            private set { userEnv = value; }
        }

        /// <summary>
        /// Each check compares against the value fixed at construction. There is no Vitp check here
        /// because the constructor refuses Vitp for the user environment.
        /// </summary>
        public bool UserEnv_IsPRE()
        {
            return UserEnv == ServiceEnvironment.Pre;
        }

        public bool UserEnv_IsDEV()
        {
            return UserEnv == ServiceEnvironment.Dev;
        }

        public bool UserEnv_IsTEST()
        {
            return UserEnv == ServiceEnvironment.Test;
        }

        public bool UserEnv_IsPROD()
        {
            return UserEnv == ServiceEnvironment.Prod;
        }

        public bool UrlShortFormEnabled
        {
            get { return urlShortFormEnabled; }
            private set { urlShortFormEnabled = value; }
        }

        public string SofaURL => sofaURL;

        public string SofaUser => sofaUser;

        public string SofaPass => sofaPass;

        /// <summary>
        /// Any value above zero counts as enabled, and zero or a negative value reads as false.
        /// </summary>
        public bool SkipTaskCheck => skipTaskCheck > 0;

        public NoParentMode NoParentBehavior
        {
            get { return noParentBehavior; }
            private set { noParentBehavior = value; }
        }

        /// <summary>
        /// ISDS_	The environment used by the ISDS Core integration
        /// </summary>
        public ServiceEnvironment ISDSEnv
        {
            get { return isdsEnv; }
            private set { isdsEnv = value; }
        }

        /// <summary>
        /// Unlike the UserEnv checks, there is a Vitp check here, because the ISDS parse accepts
        /// every name the enum parses, including Vitp.
        /// </summary>
        public bool ISDS_IsPRE()
        {
            return ISDSEnv == ServiceEnvironment.Pre;
        }

        public bool ISDS_IsDEV()
        {
            return ISDSEnv == ServiceEnvironment.Dev;
        }

        public bool ISDS_IsVITP()
        {
            return ISDSEnv == ServiceEnvironment.Vitp;
        }

        public bool ISDS_IsPROD()
        {
            return ISDSEnv == ServiceEnvironment.Prod;
        }

        public DebugValues()
        {
            string dbgKeyPath = Util.GetCallerHKCU();

            // The default is an empty string, so an absent value skips the whole block and leaves
            // UserEnv and the three URL properties at their field defaults.
            string userEnv = (string)Util.Registry_GetValue_Safe(dbgKeyPath, REG_DEBUG_USER_ENV, "", false);
            if (!string.IsNullOrEmpty(userEnv))
            {
                Logger.Log("Found debug value USER_ENV of: '" + userEnv + "'", Logger.Verbosity.DEFAULT);
                // Parsing ignores case, so "dev" and "DEV" both give Dev. A parsed Vitp is treated
                // like an unknown name: for example, "vitp" logs "Unsupported USER_ENV" and
                // UserEnv is left unchanged.
                if (Enum.TryParse(userEnv, true, out ServiceEnvironment env) && env != ServiceEnvironment.Vitp)
                {
                    UserEnv = env;
                }
                else
                {
                    Logger.Log("Unsupported USER_ENV. Will use default", Logger.Verbosity.DEFAULT);
                }

                // The URL overrides sit inside the user-environment check and are read from the
                // Signer key, not dbgKeyPath. In any other calling app, or with no user
                // environment value, the three URLs stay null.
                if (Util.GetCallingApp() == IsdsApp.SIGNER)
                {
                    PDFA_Url = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, REG_DEBUG_PDFA_URL, "", false);
                    // Only a non-empty override is logged, so an absent value produces no log
                    // line.
                    if (!string.IsNullOrEmpty(PDFA_Url))
                    {
                        Logger.Log("  PDFA_Url: '" + PDFA_Url + "'", Logger.Verbosity.DEFAULT);
                    }

                    QWS_Url = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, REG_DEBUG_QWS_URL, "", false);
                    if (!string.IsNullOrEmpty(QWS_Url))
                    {
                        Logger.Log("  QWS_Url: '" + QWS_Url + "'", Logger.Verbosity.DEFAULT);
                    }

                    AWS_Url = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, REG_DEBUG_AWS_URL, "", false);
                    if (!string.IsNullOrEmpty(AWS_Url))
                    {
                        Logger.Log("  AWS_Url: '" + AWS_Url + "'", Logger.Verbosity.DEFAULT);
                    }
                }
            }

            // ISDS_Env only supported in Signer at this time
            if (Util.GetCallingApp() == IsdsApp.SIGNER)
            {
                string isdsEnv = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, REG_DEBUG_ISDS_ENV, "", false);
                // TryParse fails on empty or whitespace text, so a missing value logs nothing and
                // ISDSEnv keeps its default. Only non-blank text that fails to parse, for example
                // "Staging", logs the unsupported message.
                if (Enum.TryParse(isdsEnv, true, out ServiceEnvironment env))
                {
                    ISDSEnv = env;
                }
                else if (!string.IsNullOrWhiteSpace(isdsEnv))
                {
                    Logger.Log("ISDS_Env " + isdsEnv + " is not supported. Will use default.", Logger.Verbosity.DEFAULT);
                }
            }

            // The default is -1 when the value is absent, and only exactly 1 turns the flag on.
            // For example, 0, 2 or a missing value all give false.
            int shorterUrlAllowed = (int)Util.Registry_GetValue_Safe(dbgKeyPath, REG_DEBUG_SHORTER_URL_ALLOWED, -1, false);
            UrlShortFormEnabled = shorterUrlAllowed == 1;

            // The URL default is an empty string, but the user and pass defaults are null, so an
            // absent URL and absent credentials read differently: empty string versus null.
            sofaURL = (string)Util.Registry_GetValue_Safe(dbgKeyPath, REG_DEBUG_SOFAURL, "", false);
            sofaUser = (string)Util.Registry_GetValue_Safe(dbgKeyPath, REG_DEBUG_SOFAUSER, null, false);
            sofaPass = (string)Util.Registry_GetValue_Safe(dbgKeyPath, REG_DEBUG_SOFAPASS, null, false);
        }
    }
}
