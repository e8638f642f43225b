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
    [XmlIncludeAttribute(typeof(PKCS11CertInfo2))]
    public class PKCS11CertInfo {
        
        private string aliasField;
        
        private byte[] x509CertDataField;
        
        private string statusField;
        
        public string Alias {
            get {
                return this.aliasField;
            }
            set {
                this.aliasField = value;
            }
        }
        
        [XmlElementAttribute(DataType="base64Binary")]
        public byte[] X509CertData {
            get {
                return this.x509CertDataField;
            }
            set {
                this.x509CertDataField = value;
            }
        }
        
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
}
