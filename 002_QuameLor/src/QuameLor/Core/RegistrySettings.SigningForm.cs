// Setting of RegistrySettings.UI that the signing program (App.Signing: SigningForm) reads and
// that no copy of RegistrySettings has.

namespace QuameLor.Core
{
    public static partial class RegistrySettings
    {
        public static partial class UI
        {
            /// <summary>
            /// Whether the main window offers the proxy and trust panels: the "ElbeNia" value of
            /// the Signer key, the machine's before the user's, off when neither is set.
            /// </summary>
            public static bool ElbeNia
            {
                get
                {
                    object value = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "ElbeNia", null)
                        ?? Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "ElbeNia", null);
                    return value != null && value.ToInt() != 0;
                }
            }
        }
    }
}
