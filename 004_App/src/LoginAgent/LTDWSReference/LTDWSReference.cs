namespace LoginAgent.LTDWSReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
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
            this.posXField = App.DataReader.ReadDouble(4148);
            this.posYField = App.DataReader.ReadDouble(4156);
            this.widthField = App.DataReader.ReadDouble(4164);
            this.heightField = App.DataReader.ReadDouble(4172);
            this.typeField = (Barcode_Subtype)App.DataReader.ReadInt32(4180);
            this.dataField = "";
            this.descriptionField = "";
            this.pagesField = App.PackedStringReader.ReadString(4367);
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public class ConfirmationClauseOptions {
        
        private bool addSignatureField;
        
        private bool addTimeStampField;
        
        private PdfSignature signatureField;
        
        public ConfirmationClauseOptions() {
        }
        
        public bool AddSignature {
            get {
                return this.addSignatureField;
            }
            set {
                this.addSignatureField = value;
            }
        }
        
        public bool AddTimeStamp {
            get {
                return this.addTimeStampField;
            }
            set {
                this.addTimeStampField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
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
            this.addTimeStampField = App.DataReader.ReadInt32(4208) != 0;
            this.createEmptyField = App.DataReader.ReadInt32(4212) != 0;
            this.pageField = App.DataReader.ReadInt32(4216);
            this.textField = "";
            this.imagePathField = "";
            this.posXField = App.DataReader.ReadInt32(4220);
            this.posYField = App.DataReader.ReadInt32(4224);
            this.widthField = App.DataReader.ReadInt32(4228);
            this.heightField = App.DataReader.ReadInt32(4232);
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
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
            this.createBESField = App.DataReader.ReadInt32(4184) != 0;
            this.showValidationStatusField = App.DataReader.ReadInt32(4188) != 0;
            this.autoPlacementField = App.DataReader.ReadInt32(4192) != 0;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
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
            this.numOfSigFieldsField = App.DataReader.ReadInt32(4196);
            this.horizontalSpacingField = App.DataReader.ReadInt32(4200);
            this.sizeInPDFPointsField = App.DataReader.ReadInt32(4204) != 0;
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
}
