namespace LoginAgent.LTDWSReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class ConvertOptions {
        
        private bool removeEmptyPagesField;
        
        private string reportLanguageField;
        
        private string oCRLanguageField;
        
        private int oCRRecognitionDpiField;
        
        private string forceShellField;
        
        private PdfFormat pdfFormatField;
        
        private string forcePDFVersionField;
        
        private BarcodeInformation barcodeInfoField;
        
        private ZFO_options zFOField;
        
        private EML_options eMLField;
        
        private HTML_options hTMLField;
        
        private Archive_options archiveField;
        
        private PDF_options pDFField;
        
        private bool allowAnnotationsField;
        
        private PDF_Annotation[] annotationsField;
        
        private HF_Options headerField;
        
        private HF_Options footerField;
        
        private PageSize pageFormatField;
        
        private PageOrientation pageOrientationField;
        
        private bool usePageCompressionField;
        
        private PdfMetadata metadataField;
        
        private bool useImageCompressionField;
        
        private bool usePDFCompressionField;
        
        private int downsizeResolutionField;
        
        private int compressMethodField;
        
        private int jpegQualityField;
        
        private bool convertToCMYKField;
        
        private bool removeDuplicateImagesField;
        
        private int conversionTimeoutField;
        
        private bool addWatermarkField;
        
        private PdfWatermark watermarkField;
        
        private bool addStampField;
        
        private PdfStamp stampField;
        
        private bool addAttachementsField;
        
        private string[] attachementListField;
        
        private string[] appendFilesAtEndField;
        
        private bool enableMergeField;
        
        private PdfMerge mergeField;
        
        private bool addSecurityField;
        
        private PdfSecurity securityField;
        
        private bool addSignatureField;
        
        private PdfSignature signatureField;
        
        private bool addTimeStampField;
        
        private PdfTimeStamp timeStampField;
        
        private bool preserveExistingSignaturesField;
        
        private bool convertSignedPDFField;
        
        private bool strictSignedPDFConversionField;
        
        private bool returnErrorIfNotModifiedField;
        
        private string xMLReportTemplateField;
        
        private string xMLReportSignaturesTemplateField;
        
        private bool addXMLReportToXMPField;
        
        private bool returnFullXMPReportField;
        
        private int maxInputFileSizeField;
        
        private string allowedFileTypesField;
        
        private bool enableOCRField;
        
        private bool forceOCRField;
        
        private bool addSourceAsPDFA3AssociatedFileField;
        
        private bool addSourceIfNotChangedField;
        
        private bool forcePDFAIfErrorsField;
        
        private bool forceImagePDFAIfErrorsField;
        
        private int forceImagePDFAResolutionField;
        
        private string httpHeadersField;
        
        public ConvertOptions() {
            this.removeEmptyPagesField = false;
            this.reportLanguageField = "en";
            this.oCRLanguageField = "cz";
            this.oCRRecognitionDpiField = 400;
            this.forceShellField = "";
            this.pdfFormatField = PdfFormat.PDF;
            this.forcePDFVersionField = "";
            this.allowAnnotationsField = false;
            this.pageFormatField = PageSize.A4;
            this.pageOrientationField = PageOrientation.Portrait;
            this.usePageCompressionField = true;
            this.useImageCompressionField = false;
            this.usePDFCompressionField = false;
            this.downsizeResolutionField = 0;
            this.compressMethodField = 0;
            this.jpegQualityField = 100;
            this.convertToCMYKField = false;
            this.removeDuplicateImagesField = false;
            this.conversionTimeoutField = 300;
            this.addWatermarkField = false;
            this.addStampField = false;
            this.addAttachementsField = false;
            this.enableMergeField = false;
            this.addSecurityField = false;
            this.addSignatureField = false;
            this.addTimeStampField = false;
            this.preserveExistingSignaturesField = true;
            this.convertSignedPDFField = false;
            this.strictSignedPDFConversionField = false;
            this.returnErrorIfNotModifiedField = false;
            this.xMLReportTemplateField = "Report.xml";
            this.xMLReportSignaturesTemplateField = "Report_signatures.xml";
            this.addXMLReportToXMPField = false;
            this.returnFullXMPReportField = false;
            this.maxInputFileSizeField = 0;
            this.allowedFileTypesField = "*";
            this.enableOCRField = true;
            this.forceOCRField = false;
            this.addSourceAsPDFA3AssociatedFileField = false;
            this.addSourceIfNotChangedField = true;
            this.forcePDFAIfErrorsField = false;
            this.forceImagePDFAIfErrorsField = false;
            this.forceImagePDFAResolutionField = 200;
            this.httpHeadersField = "";
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RemoveEmptyPages {
            get {
                return this.removeEmptyPagesField;
            }
            set {
                this.removeEmptyPagesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("en")]
        public string ReportLanguage {
            get {
                return this.reportLanguageField;
            }
            set {
                this.reportLanguageField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("cz")]
        public string OCRLanguage {
            get {
                return this.oCRLanguageField;
            }
            set {
                this.oCRLanguageField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(400)]
        public int OCRRecognitionDpi {
            get {
                return this.oCRRecognitionDpiField;
            }
            set {
                this.oCRRecognitionDpiField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string ForceShell {
            get {
                return this.forceShellField;
            }
            set {
                this.forceShellField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(PdfFormat.PDF)]
        public PdfFormat PdfFormat {
            get {
                return this.pdfFormatField;
            }
            set {
                this.pdfFormatField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string ForcePDFVersion {
            get {
                return this.forcePDFVersionField;
            }
            set {
                this.forcePDFVersionField = value;
            }
        }
        
        public BarcodeInformation BarcodeInfo {
            get {
                return this.barcodeInfoField;
            }
            set {
                this.barcodeInfoField = value;
            }
        }
        
        public ZFO_options ZFO {
            get {
                return this.zFOField;
            }
            set {
                this.zFOField = value;
            }
        }
        
        public EML_options EML {
            get {
                return this.eMLField;
            }
            set {
                this.eMLField = value;
            }
        }
        
        public HTML_options HTML {
            get {
                return this.hTMLField;
            }
            set {
                this.hTMLField = value;
            }
        }
        
        public Archive_options Archive {
            get {
                return this.archiveField;
            }
            set {
                this.archiveField = value;
            }
        }
        
        public PDF_options PDF {
            get {
                return this.pDFField;
            }
            set {
                this.pDFField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowAnnotations {
            get {
                return this.allowAnnotationsField;
            }
            set {
                this.allowAnnotationsField = value;
            }
        }
        
        public PDF_Annotation[] Annotations {
            get {
                return this.annotationsField;
            }
            set {
                this.annotationsField = value;
            }
        }
        
        public HF_Options Header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }
        
        public HF_Options Footer {
            get {
                return this.footerField;
            }
            set {
                this.footerField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(PageSize.A4)]
        public PageSize PageFormat {
            get {
                return this.pageFormatField;
            }
            set {
                this.pageFormatField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(PageOrientation.Portrait)]
        public PageOrientation PageOrientation {
            get {
                return this.pageOrientationField;
            }
            set {
                this.pageOrientationField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool UsePageCompression {
            get {
                return this.usePageCompressionField;
            }
            set {
                this.usePageCompressionField = value;
            }
        }
        
        public PdfMetadata Metadata {
            get {
                return this.metadataField;
            }
            set {
                this.metadataField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool UseImageCompression {
            get {
                return this.useImageCompressionField;
            }
            set {
                this.useImageCompressionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool UsePDFCompression {
            get {
                return this.usePDFCompressionField;
            }
            set {
                this.usePDFCompressionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int DownsizeResolution {
            get {
                return this.downsizeResolutionField;
            }
            set {
                this.downsizeResolutionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int CompressMethod {
            get {
                return this.compressMethodField;
            }
            set {
                this.compressMethodField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(100)]
        public int JpegQuality {
            get {
                return this.jpegQualityField;
            }
            set {
                this.jpegQualityField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ConvertToCMYK {
            get {
                return this.convertToCMYKField;
            }
            set {
                this.convertToCMYKField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RemoveDuplicateImages {
            get {
                return this.removeDuplicateImagesField;
            }
            set {
                this.removeDuplicateImagesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(300)]
        public int ConversionTimeout {
            get {
                return this.conversionTimeoutField;
            }
            set {
                this.conversionTimeoutField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddWatermark {
            get {
                return this.addWatermarkField;
            }
            set {
                this.addWatermarkField = value;
            }
        }
        
        public PdfWatermark Watermark {
            get {
                return this.watermarkField;
            }
            set {
                this.watermarkField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddStamp {
            get {
                return this.addStampField;
            }
            set {
                this.addStampField = value;
            }
        }
        
        public PdfStamp Stamp {
            get {
                return this.stampField;
            }
            set {
                this.stampField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddAttachements {
            get {
                return this.addAttachementsField;
            }
            set {
                this.addAttachementsField = value;
            }
        }
        
        public string[] AttachementList {
            get {
                return this.attachementListField;
            }
            set {
                this.attachementListField = value;
            }
        }
        
        public string[] AppendFilesAtEnd {
            get {
                return this.appendFilesAtEndField;
            }
            set {
                this.appendFilesAtEndField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableMerge {
            get {
                return this.enableMergeField;
            }
            set {
                this.enableMergeField = value;
            }
        }
        
        public PdfMerge Merge {
            get {
                return this.mergeField;
            }
            set {
                this.mergeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddSecurity {
            get {
                return this.addSecurityField;
            }
            set {
                this.addSecurityField = value;
            }
        }
        
        public PdfSecurity Security {
            get {
                return this.securityField;
            }
            set {
                this.securityField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddSignature {
            get {
                return this.addSignatureField;
            }
            set {
                this.addSignatureField = value;
            }
        }
        
        public PdfSignature Signature {
            get {
                return this.signatureField;
            }
            set {
                this.signatureField = value;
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
        
        public PdfTimeStamp TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool PreserveExistingSignatures {
            get {
                return this.preserveExistingSignaturesField;
            }
            set {
                this.preserveExistingSignaturesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ConvertSignedPDF {
            get {
                return this.convertSignedPDFField;
            }
            set {
                this.convertSignedPDFField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool StrictSignedPDFConversion {
            get {
                return this.strictSignedPDFConversionField;
            }
            set {
                this.strictSignedPDFConversionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ReturnErrorIfNotModified {
            get {
                return this.returnErrorIfNotModifiedField;
            }
            set {
                this.returnErrorIfNotModifiedField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("Report.xml")]
        public string XMLReportTemplate {
            get {
                return this.xMLReportTemplateField;
            }
            set {
                this.xMLReportTemplateField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("Report_signatures.xml")]
        public string XMLReportSignaturesTemplate {
            get {
                return this.xMLReportSignaturesTemplateField;
            }
            set {
                this.xMLReportSignaturesTemplateField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddXMLReportToXMP {
            get {
                return this.addXMLReportToXMPField;
            }
            set {
                this.addXMLReportToXMPField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ReturnFullXMPReport {
            get {
                return this.returnFullXMPReportField;
            }
            set {
                this.returnFullXMPReportField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int MaxInputFileSize {
            get {
                return this.maxInputFileSizeField;
            }
            set {
                this.maxInputFileSizeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("*")]
        public string AllowedFileTypes {
            get {
                return this.allowedFileTypesField;
            }
            set {
                this.allowedFileTypesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableOCR {
            get {
                return this.enableOCRField;
            }
            set {
                this.enableOCRField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ForceOCR {
            get {
                return this.forceOCRField;
            }
            set {
                this.forceOCRField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddSourceAsPDFA3AssociatedFile {
            get {
                return this.addSourceAsPDFA3AssociatedFileField;
            }
            set {
                this.addSourceAsPDFA3AssociatedFileField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AddSourceIfNotChanged {
            get {
                return this.addSourceIfNotChangedField;
            }
            set {
                this.addSourceIfNotChangedField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ForcePDFAIfErrors {
            get {
                return this.forcePDFAIfErrorsField;
            }
            set {
                this.forcePDFAIfErrorsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ForceImagePDFAIfErrors {
            get {
                return this.forceImagePDFAIfErrorsField;
            }
            set {
                this.forceImagePDFAIfErrorsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(200)]
        public int ForceImagePDFAResolution {
            get {
                return this.forceImagePDFAResolutionField;
            }
            set {
                this.forceImagePDFAResolutionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string HttpHeaders {
            get {
                return this.httpHeadersField;
            }
            set {
                this.httpHeadersField = value;
            }
        }
    }
}
