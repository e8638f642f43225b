namespace QuameLor.Core.HSMService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class PKCS11CertInfo2 : PKCS11CertInfo {
        
        private string authModeField;
        
        /// <remarks/>
        public string AuthMode {
            get {
                return this.authModeField;
            }
            set {
                this.authModeField = value;
            }
        }
    }
}
