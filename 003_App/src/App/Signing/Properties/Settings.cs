// The program's settings (Signer.exe.config): the addresses of the web services it calls and the
// user's remembered choices. Each setting is stored under its property's name.
namespace QuameLor.Properties {
    
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// One shared instance. Synchronized serializes reads and writes to it, so code on any
        /// thread can use Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application-scoped settings have no setter and are read-only at run time. The attribute
        /// value applies only when the config file has no entry under this name.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://ltd.example/LTDWebService.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string Long_Term_Docs_Signer_LTDService_LTDWebService {
            get {
                return ((string)(this["Long_Term_Docs_Signer_LTDService_LTDWebService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://fac.example/FACServices.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string Long_Term_Docs_Signer_FACWebServiceNew_FACServices {
            get {
                return ((string)(this["Long_Term_Docs_Signer_FACWebServiceNew_FACServices"]));
            }
        }
        
        /// <summary>
        /// User-scoped settings can be changed at run time. ApplicationSettingsBase writes them to
        /// the user's config only when Save is called.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BatchOutputFolder {
            get {
                return ((string)(this["BatchOutputFolder"]));
            }
            set {
                this["BatchOutputFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BatchOpenFolder {
            get {
                return ((bool)(this["BatchOpenFolder"]));
            }
            set {
                this["BatchOpenFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BatchShowErrors {
            get {
                return ((bool)(this["BatchShowErrors"]));
            }
            set {
                this["BatchShowErrors"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BatchStopOnError {
            get {
                return ((bool)(this["BatchStopOnError"]));
            }
            set {
                this["BatchStopOnError"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BatchShowErrorReport {
            get {
                return ((bool)(this["BatchShowErrorReport"]));
            }
            set {
                this["BatchShowErrorReport"] = value;
            }
        }
        
        /// <summary>
        /// Empty until first assigned.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HWCertReqIDMap {
            get {
                return ((string)(this["HWCertReqIDMap"]));
            }
            set {
                this["HWCertReqIDMap"] = value;
            }
        }
        
        /// <summary>
        /// The default "0001-01-01T00:00:00" reads back as DateTime.MinValue, so a check against
        /// MinValue tells whether the value was ever set.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01T00:00:00")]
        public global::System.DateTime Last602IDVerification {
            get {
                return ((global::System.DateTime)(this["Last602IDVerification"]));
            }
            set {
                this["Last602IDVerification"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01T00:00:00")]
        public global::System.DateTime LastSuccessful602IDVerification {
            get {
                return ((global::System.DateTime)(this["LastSuccessful602IDVerification"]));
            }
            set {
                this["LastSuccessful602IDVerification"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01T00:00:00")]
        public global::System.DateTime Last602IDValidTo {
            get {
                return ((global::System.DateTime)(this["Last602IDValidTo"]));
            }
            set {
                this["Last602IDValidTo"] = value;
            }
        }
    }
}
