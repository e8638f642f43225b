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
    [XmlIncludeAttribute(typeof(PreservationProperties))]
    public class ValidationProperties {
        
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
        
        public ValidationProperties() {
            this.reportLanguageField = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(59255);
            this.getReportField = true;
            this.getXMLReportField = true;
            this.getHTMLReportField = true;
            this.getPDFReportField = false;
            this.validationTimeField = new System.DateTime(((long)(0)));
            this.ignoreNoPOEField = false;
            this.useClaimedTimeIfNoTSField = false;
            this.dontUseGracePeriodForQCertsField = true;
        }
        
        [DefaultValueAttribute("cs-CZ")]
        public string ReportLanguage {
            get {
                return this.reportLanguageField;
            }
            set {
                this.reportLanguageField = value;
            }
        }
        
        [DefaultValueAttribute(true)]
        public bool GetReport {
            get {
                return this.getReportField;
            }
            set {
                this.getReportField = value;
            }
        }
        
        [DefaultValueAttribute(true)]
        public bool GetXMLReport {
            get {
                return this.getXMLReportField;
            }
            set {
                this.getXMLReportField = value;
            }
        }
        
        [DefaultValueAttribute(true)]
        public bool GetHTMLReport {
            get {
                return this.getHTMLReportField;
            }
            set {
                this.getHTMLReportField = value;
            }
        }
        
        [DefaultValueAttribute(false)]
        public bool GetPDFReport {
            get {
                return this.getPDFReportField;
            }
            set {
                this.getPDFReportField = value;
            }
        }
        
        [DefaultValueAttribute(typeof(System.DateTime), "0001-01-01T00:00:00")]
        public System.DateTime ValidationTime {
            get {
                return this.validationTimeField;
            }
            set {
                this.validationTimeField = value;
            }
        }
        
        [DefaultValueAttribute(false)]
        public bool IgnoreNoPOE {
            get {
                return this.ignoreNoPOEField;
            }
            set {
                this.ignoreNoPOEField = value;
            }
        }
        
        [DefaultValueAttribute(false)]
        public bool UseClaimedTimeIfNoTS {
            get {
                return this.useClaimedTimeIfNoTSField;
            }
            set {
                this.useClaimedTimeIfNoTSField = value;
            }
        }
        
        [DefaultValueAttribute(true)]
        public bool DontUseGracePeriodForQCerts {
            get {
                return this.dontUseGracePeriodForQCertsField;
            }
            set {
                this.dontUseGracePeriodForQCertsField = value;
            }
        }
        
        public string Psd2Scope {
            get {
                return this.psd2ScopeField;
            }
            set {
                this.psd2ScopeField = value;
            }
        }
        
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
