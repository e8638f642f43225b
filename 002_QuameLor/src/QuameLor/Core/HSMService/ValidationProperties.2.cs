namespace QuameLor.Core.HSMService
{
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PreservationProperties))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidationProperties
    {
        
        private string reportLanguageField;
        
        private bool getReportField;
        
        private bool getXMLReportField;
        
        private bool getHTMLReportField;
        
        private bool getPDFReportField;
        
        private System.DateTime validationTimeField;
        
        private bool ignoreNoPOEField;
        
        private bool useClaimedTimeIfNoTSField;
        
        private bool dontUseGracePeriodForQCertsField;

        private string psd2ScopeField;

        private string psd2CountryField;
        
        public ValidationProperties()
        {
            this.reportLanguageField = "cs-CZ";
            this.getReportField = true;
            this.getXMLReportField = true;
            this.getHTMLReportField = true;
            this.getPDFReportField = false;
            this.validationTimeField = System.DateTime.Parse("0001-01-01T00:00:00");
            this.ignoreNoPOEField = false;
            this.useClaimedTimeIfNoTSField = false;
            this.dontUseGracePeriodForQCertsField = true;
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute("cs-CZ")]
        public string ReportLanguage {
            get {
                return this.reportLanguageField;
            }
            set {
                this.reportLanguageField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool GetReport {
            get {
                return this.getReportField;
            }
            set {
                this.getReportField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool GetXMLReport {
            get {
                return this.getXMLReportField;
            }
            set {
                this.getXMLReportField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool GetHTMLReport {
            get {
                return this.getHTMLReportField;
            }
            set {
                this.getHTMLReportField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool GetPDFReport {
            get {
                return this.getPDFReportField;
            }
            set {
                this.getPDFReportField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(typeof(System.DateTime), "0001-01-01T00:00:00")]
        public System.DateTime ValidationTime {
            get {
                return this.validationTimeField;
            }
            set {
                this.validationTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IgnoreNoPOE {
            get {
                return this.ignoreNoPOEField;
            }
            set {
                this.ignoreNoPOEField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool UseClaimedTimeIfNoTS {
            get {
                return this.useClaimedTimeIfNoTSField;
            }
            set {
                this.useClaimedTimeIfNoTSField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DontUseGracePeriodForQCerts {
            get {
                return this.dontUseGracePeriodForQCertsField;
            }
            set {
                this.dontUseGracePeriodForQCertsField = value;
            }
        }
        
        /// <remarks/>
        public string Psd2Scope {
            get {
                return this.psd2ScopeField;
            }
            set {
                this.psd2ScopeField = value;
            }
        }
        
        /// <remarks/>
        public string Psd2Country {
            get {
                return this.psd2CountryField;
            }
            set {
                this.psd2CountryField = value;
            }
        }
    }
}
