namespace QuameLor.Core.HSMService {
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class PreservationProperties : ValidationProperties {
        
        private bool preserveIndeterminateField;
        
        private bool addTimeStampIfNeededField;
        
        public PreservationProperties() {
            this.preserveIndeterminateField = false;
            this.addTimeStampIfNeededField = false;
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool PreserveIndeterminate {
            get {
                return this.preserveIndeterminateField;
            }
            set {
                this.preserveIndeterminateField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddTimeStampIfNeeded {
            get {
                return this.addTimeStampIfNeededField;
            }
            set {
                this.addTimeStampIfNeededField = value;
            }
        }
    }
}
