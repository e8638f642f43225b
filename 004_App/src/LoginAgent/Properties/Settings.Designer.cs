namespace LoginAgent.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://qws.signservice.example/default.asmx")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string Signer_LC_LansaTroWS_TSPWebService {
            get {
                return ((string)(this["Signer_LC_LansaTroWS_TSPWebService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://pdfa.signservice.example/ltd.asmx")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string Signer_LC_LTDWSReference_LTDWebService {
            get {
                return ((string)(this["Signer_LC_LTDWSReference_LTDWebService"]));
            }
        }
    }
}
