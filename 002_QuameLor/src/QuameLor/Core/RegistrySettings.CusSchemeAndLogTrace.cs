// Settings that callers use and that neither copy of RegistrySettings (002 nor 005) has, read
// the way the other settings are read (machine key first, then the user key).
namespace QuameLor.Core
{
    public static partial class RegistrySettings
    {
        /// <summary>
        /// Name (without the colon) of the URL scheme whose links are signing tasks passed on
        /// whole (JNLPTask). Set by the "CUSsignScheme" value; the jnlp scheme when unset.
        /// </summary>
        public static string CUSsignScheme
        {
            get
            {
                string scheme = Util.Registry_GetStringValue_Safe(mCallingApp, "CUSsignScheme", out bool _);
                return string.IsNullOrWhiteSpace(scheme) ? Constants.SCHEME_JLNP.TrimEnd(':') : scheme.Trim().TrimEnd(':');
            }
        }

        /// <summary>
        /// Whether the trace context sent with web service requests asks the services to record
        /// the trace (the "sampled" flag). On when the "LogTrace" value is positive.
        /// </summary>
        public static bool LogTrace => Util.Registry_GetIntValue_Safe(mCallingApp, "LogTrace", out bool _) > 0;
    }
}
