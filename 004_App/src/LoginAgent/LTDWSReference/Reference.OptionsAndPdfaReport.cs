// WSDL data types of the LTD (long-term docs) web service that the login agent's web reference
// lacks, joined from their copies in 003_App/src/QuameLor/LTDService under this reference's namespace.
#pragma warning disable 1591

namespace LoginAgent.LTDWSReference {

    // from 003_App/src/QuameLor/LTDService/LTDService.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PDFAConformanceReport {

        private int errorCodeField;

        private string errorMessageField;

        private string conformanceLevelField;

        private bool forcedToImageFormatField;

        private int resultField;

        private PDFAIssue[] issuesField;

        private Property[] pDFPropertiesField;

        public PDFAConformanceReport() {
        }

        public int ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }

        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }

        public string ConformanceLevel {
            get {
                return this.conformanceLevelField;
            }
            set {
                this.conformanceLevelField = value;
            }
        }

        public bool ForcedToImageFormat {
            get {
                return this.forcedToImageFormatField;
            }
            set {
                this.forcedToImageFormatField = value;
            }
        }

        public int Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }

        public PDFAIssue[] Issues {
            get {
                return this.issuesField;
            }
            set {
                this.issuesField = value;
            }
        }

        public Property[] PDFProperties {
            get {
                return this.pDFPropertiesField;
            }
            set {
                this.pDFPropertiesField = value;
            }
        }
    }

    // from 003_App/src/QuameLor/LTDService/LTDService.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class ConcatOptions {

        private bool packField;

        private bool linearizeField;

        private bool concatToFirstFileField;

        private bool fFSErrCodesField;

        public ConcatOptions() {
            this.packField = false;
            this.linearizeField = false;
            this.concatToFirstFileField = false;
            this.fFSErrCodesField = false;
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Pack {
            get {
                return this.packField;
            }
            set {
                this.packField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Linearize {
            get {
                return this.linearizeField;
            }
            set {
                this.linearizeField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ConcatToFirstFile {
            get {
                return this.concatToFirstFileField;
            }
            set {
                this.concatToFirstFileField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool FFSErrCodes {
            get {
                return this.fFSErrCodesField;
            }
            set {
                this.fFSErrCodesField = value;
            }
        }
    }

    // from 003_App/src/QuameLor/LTDService/LTD_Service_ObjectModel_2.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
    public class ConcatFile {
        private string nameField;

        private byte[] dataField;

        public ConcatFile() {
        }

        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }

    // from 003_App/src/QuameLor/LTDService/LTD_Service_ObjectModel_2.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
    public class PdfPermissions {
        private bool canPrintField;

        private bool canCopyField;

        private bool canModifyField;

        private bool canAddNotesField;

        private bool canFillFieldsField;

        private bool canCopyAccessField;

        private bool canAssembleField;

        private bool canPrintFullField;

        public PdfPermissions() {
            this.canPrintField = false;
            this.canCopyField = false;
            this.canModifyField = false;
            this.canAddNotesField = false;
            this.canFillFieldsField = false;
            this.canCopyAccessField = false;
            this.canAssembleField = false;
            this.canPrintFullField = false;
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CanPrint {
            get {
                return this.canPrintField;
            }
            set {
                this.canPrintField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CanCopy {
            get {
                return this.canCopyField;
            }
            set {
                this.canCopyField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CanModify {
            get {
                return this.canModifyField;
            }
            set {
                this.canModifyField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CanAddNotes {
            get {
                return this.canAddNotesField;
            }
            set {
                this.canAddNotesField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CanFillFields {
            get {
                return this.canFillFieldsField;
            }
            set {
                this.canFillFieldsField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CanCopyAccess {
            get {
                return this.canCopyAccessField;
            }
            set {
                this.canCopyAccessField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CanAssemble {
            get {
                return this.canAssembleField;
            }
            set {
                this.canAssembleField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CanPrintFull {
            get {
                return this.canPrintFullField;
            }
            set {
                this.canPrintFullField = value;
            }
        }
    }

    // from 003_App/src/QuameLor/LTDService/LTD_Service_ObjectModel_2.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
    public class ZFO_options {
        private Attachments_Settings attSettingsField;

        private bool convertDZField;

        public ZFO_options() {
            this.convertDZField = true;
        }

        public Attachments_Settings AttSettings {
            get {
                return this.attSettingsField;
            }
            set {
                this.attSettingsField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ConvertDZ {
            get {
                return this.convertDZField;
            }
            set {
                this.convertDZField = value;
            }
        }
    }

    // from 003_App/src/QuameLor/LTDService/LTD_Service_ObjectModel_2.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
    public class PdfTimeStamp {
        private string locationInfoField;

        private string contactInfoField;

        private string reasonField;

        public PdfTimeStamp() {
            this.locationInfoField = "";
            this.contactInfoField = "";
            this.reasonField = "";
        }

        [System.ComponentModel.DefaultValueAttribute("")]
        public string LocationInfo {
            get {
                return this.locationInfoField;
            }
            set {
                this.locationInfoField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("")]
        public string ContactInfo {
            get {
                return this.contactInfoField;
            }
            set {
                this.contactInfoField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("")]
        public string Reason {
            get {
                return this.reasonField;
            }
            set {
                this.reasonField = value;
            }
        }
    }

    // from 003_App/src/QuameLor/LTDService/LTD_Service_ObjectModel_2.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
    public class EML_options {
        private Attachments_Settings attSettingsField;

        private string certificatePathField;

        private bool decryptField;

        private bool exportSignatureField;

        private string headerLanguageField;

        public EML_options() {
            this.certificatePathField = "";
            this.decryptField = false;
            this.exportSignatureField = false;
            this.headerLanguageField = "cz";
        }

        public Attachments_Settings AttSettings {
            get {
                return this.attSettingsField;
            }
            set {
                this.attSettingsField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("")]
        public string CertificatePath {
            get {
                return this.certificatePathField;
            }
            set {
                this.certificatePathField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Decrypt {
            get {
                return this.decryptField;
            }
            set {
                this.decryptField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ExportSignature {
            get {
                return this.exportSignatureField;
            }
            set {
                this.exportSignatureField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("cz")]
        public string HeaderLanguage {
            get {
                return this.headerLanguageField;
            }
            set {
                this.headerLanguageField = value;
            }
        }
    }

}
