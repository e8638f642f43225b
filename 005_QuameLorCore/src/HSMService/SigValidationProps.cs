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
    public class SigValidationProps {
        
        private System.DateTime validationTimeField;
        
        private bool customValidationTimeField;
        
        private bool ignoreNoPOEField;
        
        private bool useClaimedTimeIfNoTSField;
        
        private bool dontUseGracePeriodForQCertsField;
        
        public System.DateTime ValidationTime {
            get {
                return this.validationTimeField;
            }
            set {
                this.validationTimeField = value;
            }
        }
        
        public bool CustomValidationTime {
            get {
                return this.customValidationTimeField;
            }
            set {
                this.customValidationTimeField = value;
            }
        }
        
        public bool IgnoreNoPOE {
            get {
                return this.ignoreNoPOEField;
            }
            set {
                this.ignoreNoPOEField = value;
            }
        }
        
        public bool UseClaimedTimeIfNoTS {
            get {
                return this.useClaimedTimeIfNoTSField;
            }
            set {
                this.useClaimedTimeIfNoTSField = value;
            }
        }
        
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
