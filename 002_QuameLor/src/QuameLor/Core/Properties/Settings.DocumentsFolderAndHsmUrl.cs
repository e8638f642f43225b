// Settings that neither copy of Settings (002 nor 005) declares: the one Util.ResolveWorkingFolder
// reads, and the one Signer_Core_HSMService_HSMWebService reads under a hidden name.
namespace QuameLor.Core.Properties {

    internal sealed partial class Settings {

        /// <summary>
        /// Folder under a parent folder that holds the per-application folders of protected
        /// documents ("TMP", as the older version of ResolveWorkingFolder names it).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TMP")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PtprotDocumentsFolder {
            get {
                return ((string)(this["PtprotDocumentsFolder"]));
            }
        }

        /// <summary>
        /// The address of the QWS/HSM service: Signer_Core_HSMService_HSMWebService reads it under
        /// its hidden name, so it is declared under that name's placeholder.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://hsm.example/default.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string S198310 {
            get {
                return ((string)(this["S198310"]));
            }
        }
    }
}
