// Setting that Util.ResolveWorkingFolder reads and that neither copy of Settings (002 nor 005)
// declares.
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
    }
}
