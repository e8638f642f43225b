namespace QuameLor.Core.HSMService
{
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SigInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CmsInfo
    {
        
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
        
        /// <remarks/>
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        public string statusEN {
            get {
                return this.statusENField;
            }
            set {
                this.statusENField = value;
            }
        }
        
        /// <remarks/>
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        public string certType {
            get {
                return this.certTypeField;
            }
            set {
                this.certTypeField = value;
            }
        }
        
        /// <remarks/>
        public string adesType {
            get {
                return this.adesTypeField;
            }
            set {
                this.adesTypeField = value;
            }
        }
        
        /// <remarks/>
        public string eidasType {
            get {
                return this.eidasTypeField;
            }
            set {
                this.eidasTypeField = value;
            }
        }
        
        /// <remarks/>
        public string baselineType {
            get {
                return this.baselineTypeField;
            }
            set {
                this.baselineTypeField = value;
            }
        }
        
        /// <remarks/>
        public CertInfo signCert {
            get {
                return this.signCertField;
            }
            set {
                this.signCertField = value;
            }
        }
        
        /// <remarks/>
        public string[] qcStatements {
            get {
                return this.qcStatementsField;
            }
            set {
                this.qcStatementsField = value;
            }
        }
        
        /// <remarks/>
        public string qcType {
            get {
                return this.qcTypeField;
            }
            set {
                this.qcTypeField = value;
            }
        }
        
        /// <remarks/>
        public bool signCertIsPseudonyme {
            get {
                return this.signCertIsPseudonymeField;
            }
            set {
                this.signCertIsPseudonymeField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime timeFromComputerClock {
            get {
                return this.timeFromComputerClockField;
            }
            set {
                this.timeFromComputerClockField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime validTo {
            get {
                return this.validToField;
            }
            set {
                this.validToField = value;
            }
        }
        
        /// <remarks/>
        public CertInfo[] certPath {
            get {
                return this.certPathField;
            }
            set {
                this.certPathField = value;
            }
        }
        
        /// <remarks/>
        public RevocationData[] crlPath {
            get {
                return this.crlPathField;
            }
            set {
                this.crlPathField = value;
            }
        }
        
        /// <remarks/>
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
