namespace QuameLor.Core.HSMService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class SigValidationProps {
        
        private System.DateTime validationTimeField;
        
        private bool customValidationTimeField;
        
        private bool ignoreNoPOEField;
        
        private bool useClaimedTimeIfNoTSField;
        
        private bool dontUseGracePeriodForQCertsField;
        
        /// <remarks/>
        public System.DateTime ValidationTime {
            get {
                return this.validationTimeField;
            }
            set {
                this.validationTimeField = value;
            }
        }
        
        /// <remarks/>
        public bool CustomValidationTime {
            get {
                return this.customValidationTimeField;
            }
            set {
                this.customValidationTimeField = value;
            }
        }
        
        /// <remarks/>
        public bool IgnoreNoPOE {
            get {
                return this.ignoreNoPOEField;
            }
            set {
                this.ignoreNoPOEField = value;
            }
        }
        
        /// <remarks/>
        public bool UseClaimedTimeIfNoTS {
            get {
                return this.useClaimedTimeIfNoTSField;
            }
            set {
                this.useClaimedTimeIfNoTSField = value;
            }
        }
        
        /// <remarks/>
        public bool DontUseGracePeriodForQCerts {
            get {
                return this.dontUseGracePeriodForQCertsField;
            }
            set {
                this.dontUseGracePeriodForQCertsField = value;
            }
        }
    }
}
