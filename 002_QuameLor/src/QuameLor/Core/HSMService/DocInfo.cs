namespace QuameLor.Core.HSMService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class DocInfo {
        
        private System.DateTime creationDateTimeField;
        
        private string fileNameField;
        
        private long fileSizeField;
        
        private string extSigFileNameField;
        
        private long extSigFileSizeField;
        
        private string pDFVersionField;
        
        private int pDFNumOfPagesField;
        
        private string docTypeField;
        
        private System.DateTime expirationField;
        
        private byte[] docDataHashField;
        
        private string docDataHashAlgField;
        
        private string currSignHashAlgField;
        
        private string reportIdField;
        
        private string globalStatusField;
        
        private SigValidationProps validationPropertiesField;
        
        private SigInfo[] sigInfosField;
        
        /// <remarks/>
        public System.DateTime CreationDateTime {
            get {
                return this.creationDateTimeField;
            }
            set {
                this.creationDateTimeField = value;
            }
        }
        
        /// <remarks/>
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        /// <remarks/>
        public long FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
            }
        }
        
        /// <remarks/>
        public string ExtSigFileName {
            get {
                return this.extSigFileNameField;
            }
            set {
                this.extSigFileNameField = value;
            }
        }
        
        /// <remarks/>
        public long ExtSigFileSize {
            get {
                return this.extSigFileSizeField;
            }
            set {
                this.extSigFileSizeField = value;
            }
        }
        
        /// <remarks/>
        public string PDFVersion {
            get {
                return this.pDFVersionField;
            }
            set {
                this.pDFVersionField = value;
            }
        }
        
        /// <remarks/>
        public int PDFNumOfPages {
            get {
                return this.pDFNumOfPagesField;
            }
            set {
                this.pDFNumOfPagesField = value;
            }
        }
        
        /// <remarks/>
        public string docType {
            get {
                return this.docTypeField;
            }
            set {
                this.docTypeField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime expiration {
            get {
                return this.expirationField;
            }
            set {
                this.expirationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] docDataHash {
            get {
                return this.docDataHashField;
            }
            set {
                this.docDataHashField = value;
            }
        }
        
        /// <remarks/>
        public string docDataHashAlg {
            get {
                return this.docDataHashAlgField;
            }
            set {
                this.docDataHashAlgField = value;
            }
        }
        
        /// <remarks/>
        public string currSignHashAlg {
            get {
                return this.currSignHashAlgField;
            }
            set {
                this.currSignHashAlgField = value;
            }
        }
        
        /// <remarks/>
        public string ReportId {
            get {
                return this.reportIdField;
            }
            set {
                this.reportIdField = value;
            }
        }
        
        /// <remarks/>
        public string globalStatus {
            get {
                return this.globalStatusField;
            }
            set {
                this.globalStatusField = value;
            }
        }
        
        /// <remarks/>
        public SigValidationProps validationProperties {
            get {
                return this.validationPropertiesField;
            }
            set {
                this.validationPropertiesField = value;
            }
        }
        
        /// <remarks/>
        public SigInfo[] sigInfos {
            get {
                return this.sigInfosField;
            }
            set {
                this.sigInfosField = value;
            }
        }
    }
}
