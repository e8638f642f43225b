// Members of Constants that CertificateFilters.SigningReasonLoader uses
// and that no copy of Constants has.
namespace QuameLor.Core
{
    public static partial class Constants
    {
        public static partial class Registry
        {
            public static partial class Values
            {
                public static partial class Signer
                {
                    /// <summary>
                    /// Value (HKLM first, then HKCU) holding the path or URL of the common settings
                    /// file, e.g. signing_reasons.xml.
                    /// </summary>
                    public const string COMMON_SETTINGS_PATH = "CommonSettingsPath";
                }
            }
        }
    }
}
