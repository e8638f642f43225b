namespace QuameLor.Core.HSMService
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public class PKCS11CertInfo2 : PKCS11CertInfo {
        
        private string authModeField;
        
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
