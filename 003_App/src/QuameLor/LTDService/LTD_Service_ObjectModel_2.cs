namespace QuameLor.LTDService {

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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
    public class PdfSecurity {
        private EncryptionAlgorithm encryptionAlgorithmField;

        private string userPasswordCryptedField;

        private string userPasswordPlaintextField;

        private string ownerPasswordCryptedField;

        private string ownerPasswordPlaintextField;

        private string openPasswordPlaintextField;

        private PdfPermissions permissionsField;

        public PdfSecurity() {
            this.encryptionAlgorithmField = QuameLor.LTDService.EncryptionAlgorithm.PdfEncryption128BitAES;
            this.userPasswordCryptedField = "";
            this.userPasswordPlaintextField = "";
            this.ownerPasswordCryptedField = "";
            this.ownerPasswordPlaintextField = "";
            this.openPasswordPlaintextField = "";
        }

        [System.ComponentModel.DefaultValueAttribute(QuameLor.LTDService.EncryptionAlgorithm.PdfEncryption128BitAES)]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
    public class Archive_options {
        private Attachments_Settings attSettingsField;

        private bool createShallowStructureField;

        private int maxRecursionDepthField;

        private string languageField;

        public Archive_options() {
            this.languageField = "en-US";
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

        [System.ComponentModel.DefaultValueAttribute("en-US")]
        public string Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
    }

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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://longtermdocs.example/")]
    public class BarcodeInformation {
        private double posXField;

        private double posYField;

        private double widthField;

        private double heightField;

        private Barcode_Subtype typeField;

        private string dataField;

        private string descriptionField;

        private string pagesField;

        public BarcodeInformation() {
            this.posXField = 0D;
            this.posYField = 0D;
            this.widthField = 100D;
            this.heightField = 100D;
            this.typeField = Barcode_Subtype.Barcode_QR;
            this.dataField = "";
            this.descriptionField = "";
            this.pagesField = "1";
        }

        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double PosX {
            get {
                return this.posXField;
            }
            set {
                this.posXField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double PosY {
            get {
                return this.posYField;
            }
            set {
                this.posYField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(100D)]
        public double Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(100D)]
        public double Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(Barcode_Subtype.Barcode_QR)]
        public Barcode_Subtype Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("")]
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("")]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("1")]
        public string Pages {
            get {
                return this.pagesField;
            }
            set {
                this.pagesField = value;
            }
        }
    }
}
