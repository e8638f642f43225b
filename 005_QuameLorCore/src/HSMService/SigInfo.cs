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
    public class SigInfo : CmsInfo {
        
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
        
        public uint id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string sid {
            get {
                return this.sidField;
            }
            set {
                this.sidField = value;
            }
        }
        
        public string counterSignsSignatureSid {
            get {
                return this.counterSignsSignatureSidField;
            }
            set {
                this.counterSignsSignatureSidField = value;
            }
        }
        
        public System.DateTime DecisiveMoment {
            get {
                return this.decisiveMomentField;
            }
            set {
                this.decisiveMomentField = value;
            }
        }
        
        public string DecisiveMomentSource {
            get {
                return this.decisiveMomentSourceField;
            }
            set {
                this.decisiveMomentSourceField = value;
            }
        }
        
        public CmsInfo[] sigTimestamps {
            get {
                return this.sigTimestampsField;
            }
            set {
                this.sigTimestampsField = value;
            }
        }
        
        public string sigType {
            get {
                return this.sigTypeField;
            }
            set {
                this.sigTypeField = value;
            }
        }
        
        public XmlSignedReference[] xmlSignedReferences {
            get {
                return this.xmlSignedReferencesField;
            }
            set {
                this.xmlSignedReferencesField = value;
            }
        }
        
        public long[] pdfByteRange {
            get {
                return this.pdfByteRangeField;
            }
            set {
                this.pdfByteRangeField = value;
            }
        }
        
        [XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> hasFurtherChanges {
            get {
                return this.hasFurtherChangesField;
            }
            set {
                this.hasFurtherChangesField = value;
            }
        }
        
        public string Reason {
            get {
                return this.reasonField;
            }
            set {
                this.reasonField = value;
            }
        }
        
        public string Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }
        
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
