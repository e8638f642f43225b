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
    public class CertInfo {
        
        private string nameField;
        
        private string subjectField;
        
        private string issuerNameField;
        
        private string issuerField;
        
        private string serialField;
        
        private System.DateTime notBeforeField;
        
        private System.DateTime notAfterField;
        
        private string hashField;
        
        private string serviceStatusUriField;
        
        private string serviceTypeUriField;
        
        private bool isTrustAnchorField;
        
        private bool isTrustAnchorFieldSpecified;
        
        private byte[] dataField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public string IssuerName {
            get {
                return this.issuerNameField;
            }
            set {
                this.issuerNameField = value;
            }
        }
        
        public string Issuer {
            get {
                return this.issuerField;
            }
            set {
                this.issuerField = value;
            }
        }
        
        public string Serial {
            get {
                return this.serialField;
            }
            set {
                this.serialField = value;
            }
        }
        
        public System.DateTime NotBefore {
            get {
                return this.notBeforeField;
            }
            set {
                this.notBeforeField = value;
            }
        }
        
        public System.DateTime NotAfter {
            get {
                return this.notAfterField;
            }
            set {
                this.notAfterField = value;
            }
        }
        
        public string Hash {
            get {
                return this.hashField;
            }
            set {
                this.hashField = value;
            }
        }
        
        public string ServiceStatusUri {
            get {
                return this.serviceStatusUriField;
            }
            set {
                this.serviceStatusUriField = value;
            }
        }
        
        public string ServiceTypeUri {
            get {
                return this.serviceTypeUriField;
            }
            set {
                this.serviceTypeUriField = value;
            }
        }
        
        public bool IsTrustAnchor {
            get {
                return this.isTrustAnchorField;
            }
            set {
                this.isTrustAnchorField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool IsTrustAnchorSpecified {
            get {
                return this.isTrustAnchorFieldSpecified;
            }
            set {
                this.isTrustAnchorFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
}
