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
    public class DocInfo {
        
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
        
        private string globalStatusField;
        
        private SigValidationProps validationPropertiesField;
        
        private SigInfo[] sigInfosField;
        
        public System.DateTime CreationDateTime {
            get {
                return this.creationDateTimeField;
            }
            set {
                this.creationDateTimeField = value;
            }
        }
        
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        public long FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
            }
        }
        
        public string ExtSigFileName {
            get {
                return this.extSigFileNameField;
            }
            set {
                this.extSigFileNameField = value;
            }
        }
        
        public long ExtSigFileSize {
            get {
                return this.extSigFileSizeField;
            }
            set {
                this.extSigFileSizeField = value;
            }
        }
        
        public string PDFVersion {
            get {
                return this.pDFVersionField;
            }
            set {
                this.pDFVersionField = value;
            }
        }
        
        public int PDFNumOfPages {
            get {
                return this.pDFNumOfPagesField;
            }
            set {
                this.pDFNumOfPagesField = value;
            }
        }
        
        public string docType {
            get {
                return this.docTypeField;
            }
            set {
                this.docTypeField = value;
            }
        }
        
        public System.DateTime expiration {
            get {
                return this.expirationField;
            }
            set {
                this.expirationField = value;
            }
        }
        
        [XmlElementAttribute(DataType="base64Binary")]
        public byte[] docDataHash {
            get {
                return this.docDataHashField;
            }
            set {
                this.docDataHashField = value;
            }
        }
        
        public string docDataHashAlg {
            get {
                return this.docDataHashAlgField;
            }
            set {
                this.docDataHashAlgField = value;
            }
        }
        
        public string currSignHashAlg {
            get {
                return this.currSignHashAlgField;
            }
            set {
                this.currSignHashAlgField = value;
            }
        }
        
        public string globalStatus {
            get {
                return this.globalStatusField;
            }
            set {
                this.globalStatusField = value;
            }
        }
        
        public SigValidationProps validationProperties {
            get {
                return this.validationPropertiesField;
            }
            set {
                this.validationPropertiesField = value;
            }
        }
        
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
