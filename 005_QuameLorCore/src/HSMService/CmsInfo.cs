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
    [XmlIncludeAttribute(typeof(SigInfo))]
    public class CmsInfo {
        
        private string statusField;
        
        private string statusENField;
        
        private string messageField;
        
        private string certTypeField;
        
        private string adesTypeField;
        
        private string eidasTypeField;
        
        private string baselineTypeField;
        
        private CertInfo signCertField;
        
        private string[] qcStatementsField;
        
        private string qcTypeField;
        
        private bool signCertIsPseudonymeField;
        
        private System.DateTime timeField;
        
        private System.DateTime timeFromComputerClockField;
        
        private System.DateTime validToField;
        
        private CertInfo[] certPathField;
        
        private RevocationData[] crlPathField;
        
        private string lastHashAlgOidField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string statusEN {
            get {
                return this.statusENField;
            }
            set {
                this.statusENField = value;
            }
        }
        
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        public string certType {
            get {
                return this.certTypeField;
            }
            set {
                this.certTypeField = value;
            }
        }
        
        public string adesType {
            get {
                return this.adesTypeField;
            }
            set {
                this.adesTypeField = value;
            }
        }
        
        public string eidasType {
            get {
                return this.eidasTypeField;
            }
            set {
                this.eidasTypeField = value;
            }
        }
        
        public string baselineType {
            get {
                return this.baselineTypeField;
            }
            set {
                this.baselineTypeField = value;
            }
        }
        
        public CertInfo signCert {
            get {
                return this.signCertField;
            }
            set {
                this.signCertField = value;
            }
        }
        
        public string[] qcStatements {
            get {
                return this.qcStatementsField;
            }
            set {
                this.qcStatementsField = value;
            }
        }
        
        public string qcType {
            get {
                return this.qcTypeField;
            }
            set {
                this.qcTypeField = value;
            }
        }
        
        public bool signCertIsPseudonyme {
            get {
                return this.signCertIsPseudonymeField;
            }
            set {
                this.signCertIsPseudonymeField = value;
            }
        }
        
        public System.DateTime time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        public System.DateTime timeFromComputerClock {
            get {
                return this.timeFromComputerClockField;
            }
            set {
                this.timeFromComputerClockField = value;
            }
        }
        
        public System.DateTime validTo {
            get {
                return this.validToField;
            }
            set {
                this.validToField = value;
            }
        }
        
        public CertInfo[] certPath {
            get {
                return this.certPathField;
            }
            set {
                this.certPathField = value;
            }
        }
        
        public RevocationData[] crlPath {
            get {
                return this.crlPathField;
            }
            set {
                this.crlPathField = value;
            }
        }
        
        public string lastHashAlgOid {
            get {
                return this.lastHashAlgOidField;
            }
            set {
                this.lastHashAlgOidField = value;
            }
        }
    }
}
