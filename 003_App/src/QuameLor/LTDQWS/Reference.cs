namespace QuameLor.LTDQWS {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Security.Permissions;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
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
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsTrustAnchorSpecified {
            get {
                return this.isTrustAnchorFieldSpecified;
            }
            set {
                this.isTrustAnchorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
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

namespace DocumentSigning {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DocumentOperationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DocumentOperationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public QuameLor.LTDQWS.DocInfo Document {
            get {
                this.RaiseExceptionIfNecessary();
                return ((QuameLor.LTDQWS.DocInfo)(this.results[1]));
            }
        }
        
        public byte[] Signature {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[2]));
            }
        }
        
        public byte[] Certificate {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[3]));
            }
        }
        
        public byte[] Digest {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[4]));
            }
        }
        
        public string Message {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[5]));
            }
        }
    }
}
