namespace QuameLor.Core.HSMService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class SigInfo : CmsInfo {
        
        private uint idField;
        
        private string sidField;
        
        private string counterSignsSignatureSidField;
        
        private System.DateTime decisiveMomentField;
        
        private string decisiveMomentSourceField;
        
        private CmsInfo[] sigTimestampsField;
        
        private string sigTypeField;
        
        private XmlSignedReference[] xmlSignedReferencesField;
        
        private long[] pdfByteRangeField;
        
        private System.Nullable<bool> hasFurtherChangesField;
        
        private string reasonField;
        
        private string locationField;
        
        private string contactField;
        
        /// <remarks/>
        public uint id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string sid {
            get {
                return this.sidField;
            }
            set {
                this.sidField = value;
            }
        }
        
        /// <remarks/>
        public string counterSignsSignatureSid {
            get {
                return this.counterSignsSignatureSidField;
            }
            set {
                this.counterSignsSignatureSidField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DecisiveMoment {
            get {
                return this.decisiveMomentField;
            }
            set {
                this.decisiveMomentField = value;
            }
        }
        
        /// <remarks/>
        public string DecisiveMomentSource {
            get {
                return this.decisiveMomentSourceField;
            }
            set {
                this.decisiveMomentSourceField = value;
            }
        }
        
        /// <remarks/>
        public CmsInfo[] sigTimestamps {
            get {
                return this.sigTimestampsField;
            }
            set {
                this.sigTimestampsField = value;
            }
        }
        
        /// <remarks/>
        public string sigType {
            get {
                return this.sigTypeField;
            }
            set {
                this.sigTypeField = value;
            }
        }
        
        /// <remarks/>
        public XmlSignedReference[] xmlSignedReferences {
            get {
                return this.xmlSignedReferencesField;
            }
            set {
                this.xmlSignedReferencesField = value;
            }
        }
        
        /// <remarks/>
        public long[] pdfByteRange {
            get {
                return this.pdfByteRangeField;
            }
            set {
                this.pdfByteRangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> hasFurtherChanges {
            get {
                return this.hasFurtherChangesField;
            }
            set {
                this.hasFurtherChangesField = value;
            }
        }
        
        /// <remarks/>
        public string Reason {
            get {
                return this.reasonField;
            }
            set {
                this.reasonField = value;
            }
        }
        
        /// <remarks/>
        public string Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }
        
        /// <remarks/>
        public string Contact {
            get {
                return this.contactField;
            }
            set {
                this.contactField = value;
            }
        }
    }
}
