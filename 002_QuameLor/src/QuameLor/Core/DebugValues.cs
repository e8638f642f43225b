/*
 * Reads developer override settings from the registry when Load is called and exposes them as
 * read-only properties. Most values come from the key returned by Util.GetCallerHKCU. The PDFA,
 * QWS, AWS and ISDS values come from the signer key and are read only when the calling app is the
 * signer. Until Load runs, every property keeps its default: null strings, false flags and the
 * enum's default member. The predicate methods then test the loaded environments.
 */
using System;
using QuameLor.Core.Logging;
using Microsoft.Win32;

namespace QuameLor.Core
{
    public class DebugValues
    {
        private const string PRE = "Pre";
        private const string DEV = "Dev";
        private const string PROD = "Prod";
        private const string TEST = "Test";
        private const string VITP = "Vitp";

        private const string DEBUG_VALUE_SOFA_URL = "Debug_SOFAURL";
        private const string DEBUG_VALUE_SOFA_USER = "Debug_SOFAUser";
        private const string DEBUG_VALUE_SOFA_PASS = "Debug_SOFAPass";
        private const string DEBUG_VALUE_SKIP_TASK_CHECK = "Debug_SkipTaskCheck";
        private const string DEBUG_VALUE_NO_PARENT = "Debug_NoParent";
        private const string DEBUG_VALUE_USER_ENV = "Debug_UserEnv";
        private const string DEBUG_VALUE_PDFA_URL = "Debug_PDFA_Url";
        private const string DEBUG_VALUE_QWS_URL = "Debug_QWS_Url";
        private const string DEBUG_VALUE_AWS_URL = "Debug_AWS_Url";
        private const string DEBUG_VALUE_URL_SHORTFORM = "Debug_ShorterUrlAllowed";
        private const string DEBUG_VALUE_ISDS_ENV = "Debug_ISDSEnv";

        public string PDFA_Url { get; private set; }
        public string QWS_Url { get; private set; }
        public string AWS_Url { get; private set; }
        public ServiceEnvironment UserEnv { get; private set; }
        public bool UrlShortFormEnabled { get; private set; }

        public string SofaURL { get; private set; }
        public string SofaUser { get; private set; }
        public string SofaPass { get; private set; }
        /// <summary>
        /// True only when the counter is above zero.
        /// </summary>
        public bool SkipTaskCheck => _skipTaskCheck > 0;
        public NoParentMode NoParentBehavior { get; private set; }
        public ServiceEnvironment ISDSEnv { get; private set; }

        private int _skipTaskCheck;

        public DebugValues()
        {
        }

        public void Load()
        {
            var rkCaller = Util.GetCallerHKCU();
            // An empty string here means no user-environment override, and the three URL overrides
            // below are then skipped as well.
            var valueUserEnv = (string)Util.Registry_GetValue_Safe(rkCaller, DEBUG_VALUE_USER_ENV, "", false);
            if (!string.IsNullOrEmpty(valueUserEnv))
            {
                Logger.Log("UserEnv: " + valueUserEnv, Logger.Verbosity.DEFAULT);
                // Parsing ignores case, so "dev" yields Dev. Vitp is refused for the user
                // environment, and a refused or unparsable value leaves UserEnv unchanged.
                if (Enum.TryParse<ServiceEnvironment>(valueUserEnv, true, out var env) && env != ServiceEnvironment.Vitp)
                {
                    UserEnv = env;
                }
                else Logger.Log("Invalid UserEnv",Logger.Verbosity.DEFAULT);

                // Reached whenever a UserEnv string exists, even one just logged as invalid, so
                // the URL overrides do not depend on it parsing.
                if (Util.GetCallingApp() == eCallingApp.Signer)
                {
                    PDFA_Url = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, DEBUG_VALUE_PDFA_URL, "", false);
                    if (!string.IsNullOrEmpty(PDFA_Url)) Logger.Log("PDFA URL: " + PDFA_Url, Logger.Verbosity.DEFAULT);

                    QWS_Url = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, DEBUG_VALUE_QWS_URL, "", false);
                    if (!string.IsNullOrEmpty(QWS_Url)) Logger.Log("QWS URL: " + QWS_Url, Logger.Verbosity.DEFAULT);

                    AWS_Url = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, DEBUG_VALUE_AWS_URL, "", false);
                    if (!string.IsNullOrEmpty(AWS_Url)) Logger.Log("AWS URL: " + AWS_Url, Logger.Verbosity.DEFAULT);
                }
            }

            if (Util.GetCallingApp() == eCallingApp.Signer)
            {
                var valueISDSEnv = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, DEBUG_VALUE_ISDS_ENV, "", false);
                // This is the reverse of the UserEnv rule: Test is refused and Vitp is allowed. An
                // empty value fails to parse and falls to the else branch, which logs only
                // non-blank text.
                if (Enum.TryParse<ServiceEnvironment>(valueISDSEnv, true, out var env) && env != ServiceEnvironment.Test)
                {
                    ISDSEnv = env;
                }
                else if (!string.IsNullOrWhiteSpace(valueISDSEnv))
                        Logger.Log("Invalid ISDSEnv: " + valueISDSEnv, Logger.Verbosity.DEFAULT);
            }

            // The cast expects a DWORD-style integer. Only exactly 1 enables the short form; the
            // -1 default and any other number leave it off.
            var valueUrlShortForm = (int)Util.Registry_GetValue_Safe(rkCaller, DEBUG_VALUE_URL_SHORTFORM, -1, false);
            UrlShortFormEnabled = valueUrlShortForm == 1;

            var valueSofaUrl = (string)Util.Registry_GetValue_Safe(rkCaller, DEBUG_VALUE_SOFA_URL, "", false);
            SofaURL = valueSofaUrl;

            // User and password are given a null default, unlike the URL's empty string, and are
            // stored as read.
            var valueSofaUser = (string)Util.Registry_GetValue_Safe(rkCaller, DEBUG_VALUE_SOFA_USER, null, false);
            SofaUser = valueSofaUser;

            var valueSofaPass = (string)Util.Registry_GetValue_Safe(rkCaller, DEBUG_VALUE_SOFA_PASS, null, false);
            SofaPass = valueSofaPass;
        }
        /// <summary>
        /// There is no Vitp test here because Load never accepts Vitp for UserEnv.
        /// </summary>
        public bool UserEnv_IsPRE() => UserEnv == ServiceEnvironment.Pre;
        public bool UserEnv_IsDEV() => UserEnv == ServiceEnvironment.Dev;
        public bool UserEnv_IsTEST() => UserEnv == ServiceEnvironment.Test;
        public bool UserEnv_IsPROD() => UserEnv == ServiceEnvironment.Prod;

        /// <summary>
        /// There is no Test predicate here because Load refuses Test for ISDSEnv.
        /// </summary>
        public bool ISDS_IsPRE() => ISDSEnv == ServiceEnvironment.Pre;
        public bool ISDS_IsDEV() => ISDSEnv == ServiceEnvironment.Dev;
        public bool ISDS_IsVITP() => ISDSEnv == ServiceEnvironment.Vitp;
        public bool ISDS_IsPROD() => ISDSEnv == ServiceEnvironment.Prod;

        /// <summary>
        /// Default is 0, so a NoParentBehavior that is never assigned reads as Default.
        /// </summary>
        public enum NoParentMode
        {
            Default = 0,
            NoParentTopMost = 1,
            NoParentNoTopMost = 2
        }
    }
}
