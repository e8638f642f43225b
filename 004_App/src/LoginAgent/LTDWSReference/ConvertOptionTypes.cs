namespace LoginAgent.LTDWSReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PdfSecurity {
        
        private EncryptionAlgorithm encryptionAlgorithmField;
        
        private string userPasswordCryptedField;
        
        private string userPasswordPlaintextField;
        
        private string ownerPasswordCryptedField;
        
        private string ownerPasswordPlaintextField;
        
        private string openPasswordPlaintextField;
        
        private PdfPermissions permissionsField;
        
        public PdfSecurity() {
            this.encryptionAlgorithmField = EncryptionAlgorithm.PdfEncryption128BitAES;
            this.userPasswordCryptedField = "";
            this.userPasswordPlaintextField = "";
            this.ownerPasswordCryptedField = "";
            this.ownerPasswordPlaintextField = "";
            this.openPasswordPlaintextField = "";
        }
        
        [System.ComponentModel.DefaultValueAttribute(EncryptionAlgorithm.PdfEncryption128BitAES)]
        public EncryptionAlgorithm EncryptionAlgorithm {
            get {
                return this.encryptionAlgorithmField;
            }
            set {
                this.encryptionAlgorithmField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string UserPasswordCrypted {
            get {
                return this.userPasswordCryptedField;
            }
            set {
                this.userPasswordCryptedField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string UserPasswordPlaintext {
            get {
                return this.userPasswordPlaintextField;
            }
            set {
                this.userPasswordPlaintextField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string OwnerPasswordCrypted {
            get {
                return this.ownerPasswordCryptedField;
            }
            set {
                this.ownerPasswordCryptedField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string OwnerPasswordPlaintext {
            get {
                return this.ownerPasswordPlaintextField;
            }
            set {
                this.ownerPasswordPlaintextField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string OpenPasswordPlaintext {
            get {
                return this.openPasswordPlaintextField;
            }
            set {
                this.openPasswordPlaintextField = value;
            }
        }
        
        public PdfPermissions Permissions {
            get {
                return this.permissionsField;
            }
            set {
                this.permissionsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PdfMerge {
        
        private MergeMode modeField;
        
        private bool saveCopyOnMergeField;
        
        public PdfMerge() {
            this.modeField = MergeMode.Overwrite;
            this.saveCopyOnMergeField = false;
        }
        
        [System.ComponentModel.DefaultValueAttribute(MergeMode.Overwrite)]
        public MergeMode Mode {
            get {
                return this.modeField;
            }
            set {
                this.modeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SaveCopyOnMerge {
            get {
                return this.saveCopyOnMergeField;
            }
            set {
                this.saveCopyOnMergeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PdfStamp {
        
        private PlacementMode modeField;
        
        private string pathField;
        
        private string pagesField;
        
        private int posXField;
        
        private int posYField;
        
        private float widthField;
        
        private float heightField;
        
        private bool autoPlacementField;
        
        private HorizontalPosition autoPosHorizontalField;
        
        private VerticalPosition autoPosVerticalField;
        
        private PlacementLayer layerField;
        
        private bool resampleImageField;
        
        public PdfStamp() {
            this.modeField = PlacementMode.AllPages;
            this.pathField = "";
            this.pagesField = "";
            this.posXField = 0;
            this.posYField = 0;
            this.widthField = 0F;
            this.heightField = 0F;
            this.autoPlacementField = false;
            this.autoPosHorizontalField = HorizontalPosition.Center;
            this.autoPosVerticalField = VerticalPosition.Center;
            this.layerField = PlacementLayer.Bottom;
            this.resampleImageField = false;
        }
        
        [System.ComponentModel.DefaultValueAttribute(PlacementMode.AllPages)]
        public PlacementMode Mode {
            get {
                return this.modeField;
            }
            set {
                this.modeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Pages {
            get {
                return this.pagesField;
            }
            set {
                this.pagesField = value;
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
        
        [System.ComponentModel.DefaultValueAttribute(typeof(float), "0")]
        public float Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(typeof(float), "0")]
        public float Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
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
        
        [System.ComponentModel.DefaultValueAttribute(HorizontalPosition.Center)]
        public HorizontalPosition AutoPosHorizontal {
            get {
                return this.autoPosHorizontalField;
            }
            set {
                this.autoPosHorizontalField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(VerticalPosition.Center)]
        public VerticalPosition AutoPosVertical {
            get {
                return this.autoPosVerticalField;
            }
            set {
                this.autoPosVerticalField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(PlacementLayer.Bottom)]
        public PlacementLayer Layer {
            get {
                return this.layerField;
            }
            set {
                this.layerField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ResampleImage {
            get {
                return this.resampleImageField;
            }
            set {
                this.resampleImageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PdfWatermark {
        
        private PlacementMode modeField;
        
        private string pagesField;
        
        private int angleField;
        
        private int strengthField;
        
        private int fontSizeField;
        
        private string textField;
        
        private string fontField;
        
        private PlacementLayer layerField;
        
        public PdfWatermark() {
            this.modeField = PlacementMode.AllPages;
            this.pagesField = "";
            this.angleField = 0;
            this.strengthField = 50;
            this.fontSizeField = 30;
            this.textField = "";
            this.fontField = "";
            this.layerField = PlacementLayer.Bottom;
        }
        
        [System.ComponentModel.DefaultValueAttribute(PlacementMode.AllPages)]
        public PlacementMode Mode {
            get {
                return this.modeField;
            }
            set {
                this.modeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Pages {
            get {
                return this.pagesField;
            }
            set {
                this.pagesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Angle {
            get {
                return this.angleField;
            }
            set {
                this.angleField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(50)]
        public int Strength {
            get {
                return this.strengthField;
            }
            set {
                this.strengthField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(30)]
        public int FontSize {
            get {
                return this.fontSizeField;
            }
            set {
                this.fontSizeField = value;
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
        public string Font {
            get {
                return this.fontField;
            }
            set {
                this.fontField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(PlacementLayer.Bottom)]
        public PlacementLayer Layer {
            get {
                return this.layerField;
            }
            set {
                this.layerField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PdfMetadata {
        
        private string titleField;
        
        private string subjectField;
        
        private string authorField;
        
        private string keywordsField;
        
        private Property[] customField;
        
        public PdfMetadata() {
            this.titleField = "";
            this.subjectField = "";
            this.authorField = "";
            this.keywordsField = "";
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Author {
            get {
                return this.authorField;
            }
            set {
                this.authorField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Keywords {
            get {
                return this.keywordsField;
            }
            set {
                this.keywordsField = value;
            }
        }
        
        public Property[] Custom {
            get {
                return this.customField;
            }
            set {
                this.customField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class HF_Options {
        
        private string textField;
        
        private int heightField;
        
        private HorizontalPosition horizontalAlignmentField;
        
        private VerticalPosition verticalAlignmentField;
        
        private PlacementMode modeField;
        
        private string pagesField;
        
        private string fontNameField;
        
        private int fontSizeField;
        
        private int transparencyField;
        
        public HF_Options() {
            this.textField = "";
            this.heightField = 20;
            this.horizontalAlignmentField = HorizontalPosition.Center;
            this.verticalAlignmentField = VerticalPosition.Center;
            this.modeField = PlacementMode.AllPages;
            this.pagesField = "";
            this.fontNameField = "Helvetica";
            this.fontSizeField = 12;
            this.transparencyField = 50;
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
        
        [System.ComponentModel.DefaultValueAttribute(20)]
        public int Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(HorizontalPosition.Center)]
        public HorizontalPosition HorizontalAlignment {
            get {
                return this.horizontalAlignmentField;
            }
            set {
                this.horizontalAlignmentField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(VerticalPosition.Center)]
        public VerticalPosition VerticalAlignment {
            get {
                return this.verticalAlignmentField;
            }
            set {
                this.verticalAlignmentField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(PlacementMode.AllPages)]
        public PlacementMode Mode {
            get {
                return this.modeField;
            }
            set {
                this.modeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Pages {
            get {
                return this.pagesField;
            }
            set {
                this.pagesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("Helvetica")]
        public string FontName {
            get {
                return this.fontNameField;
            }
            set {
                this.fontNameField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(12)]
        public int FontSize {
            get {
                return this.fontSizeField;
            }
            set {
                this.fontSizeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(50)]
        public int Transparency {
            get {
                return this.transparencyField;
            }
            set {
                this.transparencyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PDF_Annotation {
        
        private Coordinates_Format formatField;
        
        private int pos_XField;
        
        private int pos_YField;
        
        private int size_XField;
        
        private int size_YField;
        
        private string textField;
        
        private int pageField;
        
        public PDF_Annotation() {
            this.formatField = Coordinates_Format.Points;
            this.pos_XField = 0;
            this.pos_YField = 0;
            this.size_XField = 0;
            this.size_YField = 0;
            this.textField = "";
            this.pageField = 1;
        }
        
        [System.ComponentModel.DefaultValueAttribute(Coordinates_Format.Points)]
        public Coordinates_Format Format {
            get {
                return this.formatField;
            }
            set {
                this.formatField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Pos_X {
            get {
                return this.pos_XField;
            }
            set {
                this.pos_XField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Pos_Y {
            get {
                return this.pos_YField;
            }
            set {
                this.pos_YField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Size_X {
            get {
                return this.size_XField;
            }
            set {
                this.size_XField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Size_Y {
            get {
                return this.size_YField;
            }
            set {
                this.size_YField = value;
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
        
        [System.ComponentModel.DefaultValueAttribute(1)]
        public int Page {
            get {
                return this.pageField;
            }
            set {
                this.pageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class PDF_options {
        
        private Attachments_Settings attSettingsField;
        
        public PDF_options() {
        }
        
        public Attachments_Settings AttSettings {
            get {
                return this.attSettingsField;
            }
            set {
                this.attSettingsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class Attachments_Settings {
        
        private AttachmentConversionHandling conversionHandlingField;
        
        private string allowedFiletypesField;
        
        public Attachments_Settings() {
            this.conversionHandlingField = AttachmentConversionHandling.CONVERT_FAILURE_ATTACH_ORIGINAL;
            this.allowedFiletypesField = "*";
        }
        
        [System.ComponentModel.DefaultValueAttribute(AttachmentConversionHandling.CONVERT_FAILURE_ATTACH_ORIGINAL)]
        public AttachmentConversionHandling ConversionHandling {
            get {
                return this.conversionHandlingField;
            }
            set {
                this.conversionHandlingField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("*")]
        public string AllowedFiletypes {
            get {
                return this.allowedFiletypesField;
            }
            set {
                this.allowedFiletypesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class Archive_options {
        
        private Attachments_Settings attSettingsField;
        
        private bool createShallowStructureField;
        
        private int maxRecursionDepthField;
        
        private string languageField;
        
        public Archive_options() {
            this.languageField = "cs-CZ";
        }
        
        public Attachments_Settings AttSettings {
            get {
                return this.attSettingsField;
            }
            set {
                this.attSettingsField = value;
            }
        }
        
        public bool CreateShallowStructure {
            get {
                return this.createShallowStructureField;
            }
            set {
                this.createShallowStructureField = value;
            }
        }
        
        public int maxRecursionDepth {
            get {
                return this.maxRecursionDepthField;
            }
            set {
                this.maxRecursionDepthField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class KeyValueOfStringString {
        
        private string keyField;
        
        private string valueField;
        
        public KeyValueOfStringString() {
        }
        
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ConvertWebPageOptions))]
    public class HTML_options {
        
        private string headerField;
        
        private bool avoidTextBreakField;
        
        private bool avoidImageBreakField;
        
        private string archiveHeaderLanguageField;
        
        private int headerHeightField;
        
        private string footerField;
        
        private int footerHeightField;
        
        private string pageEncodingField;
        
        private bool autoDetectEncodingField;
        
        private string baseURLField;
        
        private bool downloadReferencedFilesField;
        
        private bool doArchiveField;
        
        private bool fitWidthField;
        
        private int marginAllField;
        
        private bool fitHeightField;
        
        private bool autoSizeField;
        
        private int customPageHeightField;
        
        private int customPageWidthField;
        
        public HTML_options() {
            this.headerField = "";
            this.avoidTextBreakField = true;
            this.avoidImageBreakField = false;
            this.archiveHeaderLanguageField = "cs-CZ";
            this.headerHeightField = 20;
            this.footerField = "";
            this.footerHeightField = 20;
            this.pageEncodingField = "";
            this.autoDetectEncodingField = true;
            this.baseURLField = "";
            this.downloadReferencedFilesField = true;
            this.doArchiveField = false;
            this.fitWidthField = true;
            this.marginAllField = 20;
            this.fitHeightField = false;
            this.autoSizeField = false;
            this.customPageHeightField = 0;
            this.customPageWidthField = 0;
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AvoidTextBreak {
            get {
                return this.avoidTextBreakField;
            }
            set {
                this.avoidTextBreakField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AvoidImageBreak {
            get {
                return this.avoidImageBreakField;
            }
            set {
                this.avoidImageBreakField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("cs-CZ")]
        public string ArchiveHeaderLanguage {
            get {
                return this.archiveHeaderLanguageField;
            }
            set {
                this.archiveHeaderLanguageField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(20)]
        public int HeaderHeight {
            get {
                return this.headerHeightField;
            }
            set {
                this.headerHeightField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Footer {
            get {
                return this.footerField;
            }
            set {
                this.footerField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(20)]
        public int FooterHeight {
            get {
                return this.footerHeightField;
            }
            set {
                this.footerHeightField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string PageEncoding {
            get {
                return this.pageEncodingField;
            }
            set {
                this.pageEncodingField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AutoDetectEncoding {
            get {
                return this.autoDetectEncodingField;
            }
            set {
                this.autoDetectEncodingField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string BaseURL {
            get {
                return this.baseURLField;
            }
            set {
                this.baseURLField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DownloadReferencedFiles {
            get {
                return this.downloadReferencedFilesField;
            }
            set {
                this.downloadReferencedFilesField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DoArchive {
            get {
                return this.doArchiveField;
            }
            set {
                this.doArchiveField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool FitWidth {
            get {
                return this.fitWidthField;
            }
            set {
                this.fitWidthField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(20)]
        public int MarginAll {
            get {
                return this.marginAllField;
            }
            set {
                this.marginAllField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool FitHeight {
            get {
                return this.fitHeightField;
            }
            set {
                this.fitHeightField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AutoSize {
            get {
                return this.autoSizeField;
            }
            set {
                this.autoSizeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int CustomPageHeight {
            get {
                return this.customPageHeightField;
            }
            set {
                this.customPageHeightField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int CustomPageWidth {
            get {
                return this.customPageWidthField;
            }
            set {
                this.customPageWidthField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class ConvertWebPageOptions : HTML_options {
        
        private bool convertLinksField;
        
        private KeyValueOfStringString[] xpathLinksField;
        
        private bool enableJavascriptField;
        
        private int conversionDepthField;
        
        private string[] formatsToIgnoreField;
        
        private string[] formatsToAttachField;
        
        private bool hashReferencedFilesField;
        
        private bool addConversionClauseField;
        
        private string organizationNameField;
        
        private bool addTimestampField;
        
        private string personalNameField;
        
        private KeyValueOfStringString[] sofaParametersField;
        
        private string csvLogField;
        
        public ConvertWebPageOptions() {
            this.convertLinksField = false;
            this.enableJavascriptField = true;
            this.conversionDepthField = 1;
            this.hashReferencedFilesField = false;
            this.organizationNameField = "";
            this.addTimestampField = true;
            this.personalNameField = "";
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ConvertLinks {
            get {
                return this.convertLinksField;
            }
            set {
                this.convertLinksField = value;
            }
        }
        
        public KeyValueOfStringString[] XpathLinks {
            get {
                return this.xpathLinksField;
            }
            set {
                this.xpathLinksField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableJavascript {
            get {
                return this.enableJavascriptField;
            }
            set {
                this.enableJavascriptField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(1)]
        public int ConversionDepth {
            get {
                return this.conversionDepthField;
            }
            set {
                this.conversionDepthField = value;
            }
        }
        
        public string[] FormatsToIgnore {
            get {
                return this.formatsToIgnoreField;
            }
            set {
                this.formatsToIgnoreField = value;
            }
        }
        
        public string[] FormatsToAttach {
            get {
                return this.formatsToAttachField;
            }
            set {
                this.formatsToAttachField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool HashReferencedFiles {
            get {
                return this.hashReferencedFilesField;
            }
            set {
                this.hashReferencedFilesField = value;
            }
        }
        
        public bool AddConversionClause {
            get {
                return this.addConversionClauseField;
            }
            set {
                this.addConversionClauseField = value;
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
        
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool AddTimestamp {
            get {
                return this.addTimestampField;
            }
            set {
                this.addTimestampField = value;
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
        
        public KeyValueOfStringString[] SofaParameters {
            get {
                return this.sofaParametersField;
            }
            set {
                this.sofaParametersField = value;
            }
        }
        
        public string csvLog {
            get {
                return this.csvLogField;
            }
            set {
                this.csvLogField = value;
            }
        }
    }
}
