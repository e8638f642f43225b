namespace QuameLor.LTDService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class SearchTextMatch {
        
        private string textField;
        
        private int pageField;
        
        private int leftField;
        
        private int bottomField;
        
        private int widthField;
        
        private int heightField;
        
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        public int Page {
            get {
                return this.pageField;
            }
            set {
                this.pageField = value;
            }
        }
        
        public int Left {
            get {
                return this.leftField;
            }
            set {
                this.leftField = value;
            }
        }
        
        public int Bottom {
            get {
                return this.bottomField;
            }
            set {
                this.bottomField = value;
            }
        }
        
        public int Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        public int Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class CBA_BankInfo {
        
        private string account_numField;
        
        private string recipient_msgField;
        
        private string recipient_nameField;
        
        private string amountField;
        
        private string currencyField;
        
        private string dateField;
        
        private string alternate_account_numField;
        
        private string referenceField;
        
        private string sender_nameField;
        
        private string payment_typeField;
        
        private string notification_typeField;
        
        private string notification_dataField;
        
        private string crc_32Field;
        
        private string x_Repeat_PeriodField;
        
        private string x_Var_SymbolField;
        
        private string x_Specific_SymbolField;
        
        private string x_Constant_SymbolField;
        
        private string x_Payment_IDField;
        
        private string x_URLField;

        public CBA_BankInfo() {
            this.recipient_msgField = "";
            this.recipient_nameField = "";
            this.amountField = "";
            this.currencyField = "";
            this.dateField = "";
            this.alternate_account_numField = "";
            this.referenceField = "";
            this.sender_nameField = "";
            this.payment_typeField = "";
            this.notification_typeField = "";
            this.notification_dataField = "";
            this.crc_32Field = "";
            this.x_Repeat_PeriodField = "";
            this.x_Var_SymbolField = "";
            this.x_Specific_SymbolField = "";
            this.x_Constant_SymbolField = "";
            this.x_Payment_IDField = "";
            this.x_URLField = "";
        }
        
        public string account_num {
            get {
                return this.account_numField;
            }
            set {
                this.account_numField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string recipient_msg {
            get {
                return this.recipient_msgField;
            }
            set {
                this.recipient_msgField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string recipient_name {
            get {
                return this.recipient_nameField;
            }
            set {
                this.recipient_nameField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string alternate_account_num {
            get {
                return this.alternate_account_numField;
            }
            set {
                this.alternate_account_numField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string sender_name {
            get {
                return this.sender_nameField;
            }
            set {
                this.sender_nameField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string payment_type {
            get {
                return this.payment_typeField;
            }
            set {
                this.payment_typeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string notification_type {
            get {
                return this.notification_typeField;
            }
            set {
                this.notification_typeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string notification_data {
            get {
                return this.notification_dataField;
            }
            set {
                this.notification_dataField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string crc_32 {
            get {
                return this.crc_32Field;
            }
            set {
                this.crc_32Field = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string X_Repeat_Period {
            get {
                return this.x_Repeat_PeriodField;
            }
            set {
                this.x_Repeat_PeriodField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string X_Var_Symbol {
            get {
                return this.x_Var_SymbolField;
            }
            set {
                this.x_Var_SymbolField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string X_Specific_Symbol {
            get {
                return this.x_Specific_SymbolField;
            }
            set {
                this.x_Specific_SymbolField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string X_Constant_Symbol {
            get {
                return this.x_Constant_SymbolField;
            }
            set {
                this.x_Constant_SymbolField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string X_Payment_ID {
            get {
                return this.x_Payment_IDField;
            }
            set {
                this.x_Payment_IDField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string X_URL {
            get {
                return this.x_URLField;
            }
            set {
                this.x_URLField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class BarcodePlacement {
        
        private Barcode_Subtype typeField;
        
        private int pageField;
        
        private float xField;
        
        private float yField;
        
        private float widthField;
        
        private float heightField;
        
        private string dataField;
        
        public Barcode_Subtype type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public int Page {
            get {
                return this.pageField;
            }
            set {
                this.pageField = value;
            }
        }
        
        public float X {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }
        
        public float Y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
        
        public float Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        public float Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class Coordinates {
        
        private int bottom_left_xField;
        
        private int top_right_xField;
        
        private int bottom_left_yField;
        
        private int top_right_yField;
        
        public int bottom_left_x {
            get {
                return this.bottom_left_xField;
            }
            set {
                this.bottom_left_xField = value;
            }
        }
        
        public int top_right_x {
            get {
                return this.top_right_xField;
            }
            set {
                this.top_right_xField = value;
            }
        }
        
        public int bottom_left_y {
            get {
                return this.bottom_left_yField;
            }
            set {
                this.bottom_left_yField = value;
            }
        }
        
        public int top_right_y {
            get {
                return this.top_right_yField;
            }
            set {
                this.top_right_yField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class BarcodeInfo_result {
        
        private string dataField;
        
        private Coordinates coordsField;
        
        private string user_dataField;
        
        private int pageField;
        
        private string typeField;
        
        private bool checksumField;

        public BarcodeInfo_result() {
        }
        
        public string data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public Coordinates coords {
            get {
                return this.coordsField;
            }
            set {
                this.coordsField = value;
            }
        }
        
        public string user_data {
            get {
                return this.user_dataField;
            }
            set {
                this.user_dataField = value;
            }
        }
        
        public int page {
            get {
                return this.pageField;
            }
            set {
                this.pageField = value;
            }
        }
        
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public bool checksum {
            get {
                return this.checksumField;
            }
            set {
                this.checksumField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class BarcodeInfo {
        
        private BarcodeInfo_result[] dataField;

        public BarcodeInfo() {
        }
        
        public BarcodeInfo_result[] data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KzmuConversionResult))]
    public abstract class KzmuResultBase {
        
        private string guidField;
        
        private string errorMessageField;
        
        private string htmlSummaryField;
        
        private byte[] pdfSummaryField;
        
        private byte[] outputDataField;

        protected KzmuResultBase() {
        }
        
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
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
        
        public string HtmlSummary {
            get {
                return this.htmlSummaryField;
            }
            set {
                this.htmlSummaryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PdfSummary {
            get {
                return this.pdfSummaryField;
            }
            set {
                this.pdfSummaryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] OutputData {
            get {
                return this.outputDataField;
            }
            set {
                this.outputDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class KzmuConversionResult : KzmuResultBase {

        public KzmuConversionResult() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class KzmuSecuritySettings {
        
        private bool watermarkField;
        
        private bool embossedPrintingField;
        
        private bool embossingField;
        
        private bool drySealField;
        
        private bool embossedFabricationField;
        
        private bool opticalVariableElementField;
        
        private bool otherField;

        public KzmuSecuritySettings() {
        }
        
        public bool Watermark {
            get {
                return this.watermarkField;
            }
            set {
                this.watermarkField = value;
            }
        }
        
        public bool EmbossedPrinting {
            get {
                return this.embossedPrintingField;
            }
            set {
                this.embossedPrintingField = value;
            }
        }
        
        public bool Embossing {
            get {
                return this.embossingField;
            }
            set {
                this.embossingField = value;
            }
        }
        
        public bool DrySeal {
            get {
                return this.drySealField;
            }
            set {
                this.drySealField = value;
            }
        }
        
        public bool EmbossedFabrication {
            get {
                return this.embossedFabricationField;
            }
            set {
                this.embossedFabricationField = value;
            }
        }
        
        public bool OpticalVariableElement {
            get {
                return this.opticalVariableElementField;
            }
            set {
                this.opticalVariableElementField = value;
            }
        }
        
        public bool Other {
            get {
                return this.otherField;
            }
            set {
                this.otherField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KzmuAuthorizedOptions))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KzmuToDigitalOptions))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KzmuFinalizeToDigitalOptions))]
    public abstract class KzmuConversionOptionsBase {
        
        private byte[] inputDataField;
        
        private string inputNameField;
        
        private string jipUsernameField;
        
        private bool getHtmlSummaryField;
        
        private bool getPdfSummaryField;
        
        private string creationDateField;

        protected KzmuConversionOptionsBase() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] InputData {
            get {
                return this.inputDataField;
            }
            set {
                this.inputDataField = value;
            }
        }
        
        public string InputName {
            get {
                return this.inputNameField;
            }
            set {
                this.inputNameField = value;
            }
        }
        
        public string JipUsername {
            get {
                return this.jipUsernameField;
            }
            set {
                this.jipUsernameField = value;
            }
        }
        
        public bool GetHtmlSummary {
            get {
                return this.getHtmlSummaryField;
            }
            set {
                this.getHtmlSummaryField = value;
            }
        }
        
        public bool GetPdfSummary {
            get {
                return this.getPdfSummaryField;
            }
            set {
                this.getPdfSummaryField = value;
            }
        }
        
        public string CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KzmuFinalizeToDigitalOptions))]
    public class KzmuToDigitalOptions : KzmuConversionOptionsBase {
        
        private KzmuSecuritySettings securityField;
        
        private string[] customSecurityElementsField;
        
        private string inputDescriptionField;

        public KzmuToDigitalOptions() {
            this.inputDescriptionField = "";
        }
        
        public KzmuSecuritySettings Security {
            get {
                return this.securityField;
            }
            set {
                this.securityField = value;
            }
        }
        
        public string[] CustomSecurityElements {
            get {
                return this.customSecurityElementsField;
            }
            set {
                this.customSecurityElementsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string InputDescription {
            get {
                return this.inputDescriptionField;
            }
            set {
                this.inputDescriptionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class KzmuFinalizeToDigitalOptions : KzmuToDigitalOptions {
        
        private string guidField;
        
        private string inputNoteField;

        public KzmuFinalizeToDigitalOptions() {
        }
        
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        public string InputNote {
            get {
                return this.inputNoteField;
            }
            set {
                this.inputNoteField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class KzmuAuthorizedOptions : KzmuConversionOptionsBase {
        
        private string inputNoteField;

        public KzmuAuthorizedOptions() {
        }
        
        public string InputNote {
            get {
                return this.inputNoteField;
            }
            set {
                this.inputNoteField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class CustomValidationResult {
        
        private string serviceNameField;
        
        private string validationStatusField;
        
        private string validationDetailField;

        public CustomValidationResult() {
        }
        
        public string ServiceName {
            get {
                return this.serviceNameField;
            }
            set {
                this.serviceNameField = value;
            }
        }
        
        public string ValidationStatus {
            get {
                return this.validationStatusField;
            }
            set {
                this.validationStatusField = value;
            }
        }
        
        public string ValidationDetail {
            get {
                return this.validationDetailField;
            }
            set {
                this.validationDetailField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class ConvertClauseOptions {
        
        private PdfFormat pdfFormatField;
        
        private int conversionTypeField;
        
        private string languageField;
        
        private string organizationNameField;
        
        private string personalNameField;
        
        private string creationDateField;
        
        private string nonConvertableItemsField;
        
        private Property[] customInfoField;
        
        private string dontConvertOutputFormatsField;
        
        private int validationServiceField;
        
        private CustomValidationResult customValidationResultField;
        
        private bool addSignatureField;
        
        private PdfSignatureBase signatureField;

        public ConvertClauseOptions() {
            this.pdfFormatField = QuameLor.LTDService.PdfFormat.PDF_A_2b;
            this.conversionTypeField = 0;
            this.languageField = global::DocumentSigning.MessageStrings.Get(172391);
            this.organizationNameField = "";
            this.personalNameField = "";
            this.creationDateField = "";
            this.nonConvertableItemsField = "";
            this.dontConvertOutputFormatsField = "";
            this.validationServiceField = 0;
        }
        
        [System.ComponentModel.DefaultValueAttribute(QuameLor.LTDService.PdfFormat.PDF_A_2b)]
        public PdfFormat PdfFormat {
            get {
                return this.pdfFormatField;
            }
            set {
                this.pdfFormatField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int ConversionType {
            get {
                return this.conversionTypeField;
            }
            set {
                this.conversionTypeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("cs-CZ")]
        public string Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string OrganizationName {
            get {
                return this.organizationNameField;
            }
            set {
                this.organizationNameField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string PersonalName {
            get {
                return this.personalNameField;
            }
            set {
                this.personalNameField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string NonConvertableItems {
            get {
                return this.nonConvertableItemsField;
            }
            set {
                this.nonConvertableItemsField = value;
            }
        }
        
        public Property[] CustomInfo {
            get {
                return this.customInfoField;
            }
            set {
                this.customInfoField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string DontConvertOutputFormats {
            get {
                return this.dontConvertOutputFormatsField;
            }
            set {
                this.dontConvertOutputFormatsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int ValidationService {
            get {
                return this.validationServiceField;
            }
            set {
                this.validationServiceField = value;
            }
        }
        
        public CustomValidationResult CustomValidationResult {
            get {
                return this.customValidationResultField;
            }
            set {
                this.customValidationResultField = value;
            }
        }
        
        public bool AddSignature {
            get {
                return this.addSignatureField;
            }
            set {
                this.addSignatureField = value;
            }
        }
        
        public PdfSignatureBase Signature {
            get {
                return this.signatureField;
            }
            set {
                this.signatureField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class Property {
        
        private string nameField;
        
        private string valueField;

        public Property() {
            this.nameField = "";
            this.valueField = "";
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PdfSignature))]
    public class PdfSignatureBase {
        
        private string certificateIDField;
        
        private string privateKeyPINField;
        
        private bool addTimeStampField;
        
        private bool createEmptyField;
        
        private int pageField;
        
        private string textField;
        
        private string imagePathField;
        
        private int posXField;
        
        private int posYField;
        
        private int widthField;
        
        private int heightField;
        
        private string locationInfoField;
        
        private string contactInfoField;
        
        private string reasonField;

        public PdfSignatureBase() {
            this.certificateIDField = "";
            this.privateKeyPINField = "";
            this.addTimeStampField = false;
            this.createEmptyField = false;
            this.pageField = 1;
            this.textField = "";
            this.imagePathField = "";
            this.posXField = 0;
            this.posYField = 0;
            this.widthField = 0;
            this.heightField = 0;
            this.locationInfoField = "";
            this.contactInfoField = "";
            this.reasonField = "";
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string CertificateID {
            get {
                return this.certificateIDField;
            }
            set {
                this.certificateIDField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string PrivateKeyPIN {
            get {
                return this.privateKeyPINField;
            }
            set {
                this.privateKeyPINField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddTimeStamp {
            get {
                return this.addTimeStampField;
            }
            set {
                this.addTimeStampField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CreateEmpty {
            get {
                return this.createEmptyField;
            }
            set {
                this.createEmptyField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(1)]
        public int Page {
            get {
                return this.pageField;
            }
            set {
                this.pageField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string ImagePath {
            get {
                return this.imagePathField;
            }
            set {
                this.imagePathField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int PosX {
            get {
                return this.posXField;
            }
            set {
                this.posXField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int PosY {
            get {
                return this.posYField;
            }
            set {
                this.posYField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PdfSignature : PdfSignatureBase {
        
        private bool createBESField;
        
        private bool showValidationStatusField;
        
        private bool autoPlacementField;
        
        private PdfSignaturePlacement autoPlacementOptionsField;

        public PdfSignature() {
            this.createBESField = true;
            this.showValidationStatusField = false;
            this.autoPlacementField = false;
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool CreateBES {
            get {
                return this.createBESField;
            }
            set {
                this.createBESField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ShowValidationStatus {
            get {
                return this.showValidationStatusField;
            }
            set {
                this.showValidationStatusField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AutoPlacement {
            get {
                return this.autoPlacementField;
            }
            set {
                this.autoPlacementField = value;
            }
        }
        
        public PdfSignaturePlacement AutoPlacementOptions {
            get {
                return this.autoPlacementOptionsField;
            }
            set {
                this.autoPlacementOptionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PdfSignaturePlacement {
        
        private string searchTextField;
        
        private int numOfSigFieldsField;
        
        private int horizontalSpacingField;
        
        private bool sizeInPDFPointsField;

        public PdfSignaturePlacement() {
            this.searchTextField = "";
            this.numOfSigFieldsField = -1;
            this.horizontalSpacingField = -1;
            this.sizeInPDFPointsField = true;
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string SearchText {
            get {
                return this.searchTextField;
            }
            set {
                this.searchTextField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int NumOfSigFields {
            get {
                return this.numOfSigFieldsField;
            }
            set {
                this.numOfSigFieldsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int HorizontalSpacing {
            get {
                return this.horizontalSpacingField;
            }
            set {
                this.horizontalSpacingField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SizeInPDFPoints {
            get {
                return this.sizeInPDFPointsField;
            }
            set {
                this.sizeInPDFPointsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PDFAIssue {
        
        private int severityField;
        
        private string descriptionField;

        public PDFAIssue() {
        }
        
        public int Severity {
            get {
                return this.severityField;
            }
            set {
                this.severityField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }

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
}
