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
    public class PreservationProperties : ValidationProperties {
        
        private bool preserveIndeterminateField;
        
        private bool addTimeStampIfNeededField;
        
        public PreservationProperties() {
            this.preserveIndeterminateField = false;
            this.addTimeStampIfNeededField = false;
        }
        
        [DefaultValueAttribute(false)]
        public bool PreserveIndeterminate {
            get {
                return this.preserveIndeterminateField;
            }
            set {
                this.preserveIndeterminateField = value;
            }
        }
        
        [DefaultValueAttribute(false)]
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
