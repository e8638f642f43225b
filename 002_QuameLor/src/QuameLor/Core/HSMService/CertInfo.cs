namespace QuameLor.Core.HSMService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class CertInfo {
        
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
        
        private string uidField;
        
        private string revocationUidField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        /// <remarks/>
        public string IssuerName {
            get {
                return this.issuerNameField;
            }
            set {
                this.issuerNameField = value;
            }
        }
        
        /// <remarks/>
        public string Issuer {
            get {
                return this.issuerField;
            }
            set {
                this.issuerField = value;
            }
        }
        
        /// <remarks/>
        public string Serial {
            get {
                return this.serialField;
            }
            set {
                this.serialField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime NotBefore {
            get {
                return this.notBeforeField;
            }
            set {
                this.notBeforeField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime NotAfter {
            get {
                return this.notAfterField;
            }
            set {
                this.notAfterField = value;
            }
        }
        
        /// <remarks/>
        public string Hash {
            get {
                return this.hashField;
            }
            set {
                this.hashField = value;
            }
        }
        
        /// <remarks/>
        public string ServiceStatusUri {
            get {
                return this.serviceStatusUriField;
            }
            set {
                this.serviceStatusUriField = value;
            }
        }
        
        /// <remarks/>
        public string ServiceTypeUri {
            get {
                return this.serviceTypeUriField;
            }
            set {
                this.serviceTypeUriField = value;
            }
        }
        
        /// <remarks/>
        public bool IsTrustAnchor {
            get {
                return this.isTrustAnchorField;
            }
            set {
                this.isTrustAnchorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsTrustAnchorSpecified {
            get {
                return this.isTrustAnchorFieldSpecified;
            }
            set {
                this.isTrustAnchorFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        /// <remarks/>
        public string Uid {
            get {
                return this.uidField;
            }
            set {
                this.uidField = value;
            }
        }
        
        /// <remarks/>
        public string RevocationUid {
            get {
                return this.revocationUidField;
            }
            set {
                this.revocationUidField = value;
            }
        }
    }
}
