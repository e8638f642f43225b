namespace LoginAgent.LTDWSReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LTDWebServiceSoap", Namespace="http://dalvavia.com/longtermdocs/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KzmuResultBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KzmuConversionOptionsBase))]
    public class LTDWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback TestWebServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback TestLicenceOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertFileExOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertFileFromURLOperationCompleted;
        
        private System.Threading.SendOrPostCallback CompressPDFOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConcatOperationCompleted;
        
        private System.Threading.SendOrPostCallback TestConvertFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProfileListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTimeStampOperationCompleted;
        
        private System.Threading.SendOrPostCallback TestTimeStampServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback pdfaVerifyOperationCompleted;
        
        private System.Threading.SendOrPostCallback pdfaConvertOperationCompleted;
        
        private System.Threading.SendOrPostCallback pdfaConvertExOperationCompleted;
        
        private System.Threading.SendOrPostCallback TestPDFAOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertWithClauseOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertFromDigitalOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertToDigitalOperationCompleted;
        
        private System.Threading.SendOrPostCallback FinalizeConvertToDigitalOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVersionInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback TestOCROperationCompleted;
        
        private System.Threading.SendOrPostCallback PdfToTextOperationCompleted;
        
        private System.Threading.SendOrPostCallback PdfToText2OperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadBarcodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadBarcodeToStringOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateBarcodeToPDFOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateBarcodeToImageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateCBA_QR_ToPDFOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateCBA_QR_ToImageOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertWebPageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPDFInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertConfirmationClauseOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public LTDWebService() {
            this.ServiceUrl = global::LoginAgent.Properties.Settings.Default.Signer_LC_LTDWSReference_LTDWebService;
            if ((this.IsLocalFileSystemWebService(this.ServiceUrl) == true)) {
                this.DefaultCredentialsEnabled = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public string ServiceUrl {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public bool DefaultCredentialsEnabled {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event App.CompletedEventHandler03 TestWebServiceCompleted;
        
        public event App.CompletedEventHandler12 TestLicenceCompleted;
        
        public event App.ConvertFileCompletedEventHandler ConvertFileCompleted;
        
        public event App.ConvertFileExCompletedEventHandler ConvertFileExCompleted;
        
        public event App.ConvertFileFromUrlCompletedEventHandler ConvertFileFromUrlCompleted;
        
        public event App.CompressPdfCompletedEventHandler CompressPdfCompleted;
        
        public event App.ConcatCompletedEventHandler ConcatCompleted;
        
        public event App.CompletedEventHandler18 TestConvertFileCompleted;
        
        public event App.CompletedEventHandler19 GetProfileListCompleted;
        
        public event App.GetTimeStampCompletedEventHandler GetTimeStampCompleted;
        
        public event App.TestTimeStampServiceCompletedEventHandler TestTimeStampServiceCompleted;
        
        public event App.PdfaVerifyCompletedEventHandler PdfaVerifyCompleted;
        
        public event App.PdfaConvertCompletedEventHandler PdfaConvertCompleted;
        
        public event App.PdfaConvertExCompletedEventHandler PdfaConvertExCompleted;
        
        public event App.TestPdfaCompletedEventHandler TestPdfaCompleted;
        
        public event App.ConvertWithClauseCompletedEventHandler ConvertWithClauseCompleted;
        
        public event App.ConvertFromDigitalCompletedEventHandler ConvertFromDigitalCompleted;
        
        public event App.ConvertToDigitalCompletedEventHandler ConvertToDigitalCompleted;
        
        public event App.CompletedEventHandler14 FinalizeConvertToDigitalCompleted;
        
        public event App.GetVersionInfoCompletedEventHandler2 GetVersionInfoCompleted;
        
        public event App.TestOcrCompletedEventHandler TestOcrCompleted;
        
        public event App.PdfToTextCompletedEventHandler PdfToTextCompleted;
        
        public event App.PdfToText2CompletedEventHandler PdfToText2Completed;
        
        public event App.ReadBarcodeCompletedEventHandler ReadBarcodeCompleted;
        
        public event App.CompletedEventHandler10 ReadBarcodeToStringCompleted;
        
        public event App.GenerateBarcodeToPdfCompletedEventHandler GenerateBarcodeToPdfCompleted;
        
        public event App.GenerateBarcodeToImageCompletedEventHandler GenerateBarcodeToImageCompleted;
        
        public event App.GenerateCbaQrToPdfCompletedEventHandler GenerateCbaQrToPdfCompleted;
        
        public event App.GenerateCbaQrToImageCompletedEventHandler GenerateCbaQrToImageCompleted;
        
        public event App.AddAttachmentCompletedEventHandler AddAttachmentCompleted;
        
        public event App.CompletedEventHandler08 ConvertWebPageCompleted;
        
        public event App.GetPdfInfoCompletedEventHandler GetPdfInfoCompleted;
        
        public event App.ConvertConfirmationClauseCompletedEventHandler ConvertConfirmationClauseCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/TestWebService", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public string TestWebService() {
            object[] results = this.Invoke("TestWebService", new object[0]);
            return ((string)(results[0]));
        }
        
        public void TestWebServiceAsync() {
            this.TestWebServiceAsync(null);
        }
        
        public void TestWebServiceAsync(object userState) {
            if ((this.TestWebServiceOperationCompleted == null)) {
                this.TestWebServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTestWebServiceOperationCompleted);
            }
            this.InvokeAsync("TestWebService", new object[0], this.TestWebServiceOperationCompleted, userState);
        }
        
        private void OnTestWebServiceOperationCompleted(object arg) {
            if ((this.TestWebServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TestWebServiceCompleted(this, new App.StatusTextCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/TestLicence", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public string TestLicence() {
            object[] results = this.Invoke("TestLicence", new object[0]);
            return ((string)(results[0]));
        }
        
        public void TestLicenceAsync() {
            this.TestLicenceAsync(null);
        }
        
        public void TestLicenceAsync(object userState) {
            if ((this.TestLicenceOperationCompleted == null)) {
                this.TestLicenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTestLicenceOperationCompleted);
            }
            this.InvokeAsync("TestLicence", new object[0], this.TestLicenceOperationCompleted, userState);
        }
        
        private void OnTestLicenceOperationCompleted(object arg) {
            if ((this.TestLicenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TestLicenceCompleted(this, new App.MessageTextCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ConvertFile", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ConvertFile([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, string FileName, string Profile, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out string Report) {
            object[] results = this.Invoke("ConvertFile", new object[] {
                        Input,
                        FileName,
                        Profile});
            Output = ((byte[])(results[1]));
            Report = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ConvertFileAsync(byte[] Input, string FileName, string Profile) {
            this.ConvertFileAsync(Input, FileName, Profile, null);
        }
        
        public void ConvertFileAsync(byte[] Input, string FileName, string Profile, object userState) {
            if ((this.ConvertFileOperationCompleted == null)) {
                this.ConvertFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertFileOperationCompleted);
            }
            this.InvokeAsync("ConvertFile", new object[] {
                        Input,
                        FileName,
                        Profile}, this.ConvertFileOperationCompleted, userState);
        }
        
        private void OnConvertFileOperationCompleted(object arg) {
            if ((this.ConvertFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConvertFileCompleted(this, new App.FileDataCompletedEventArgs3(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ConvertFileEx", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ConvertFileEx([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, string FileName, ConvertOptions Options, string CustomXMLData, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out string Report, out string ErrorMessage) {
            object[] results = this.Invoke("ConvertFileEx", new object[] {
                        Input,
                        FileName,
                        Options,
                        CustomXMLData});
            Output = ((byte[])(results[1]));
            Report = ((string)(results[2]));
            ErrorMessage = ((string)(results[3]));
            return ((int)(results[0]));
        }
        
        public void ConvertFileExAsync(byte[] Input, string FileName, ConvertOptions Options, string CustomXMLData) {
            this.ConvertFileExAsync(Input, FileName, Options, CustomXMLData, null);
        }
        
        public void ConvertFileExAsync(byte[] Input, string FileName, ConvertOptions Options, string CustomXMLData, object userState) {
            if ((this.ConvertFileExOperationCompleted == null)) {
                this.ConvertFileExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertFileExOperationCompleted);
            }
            this.InvokeAsync("ConvertFileEx", new object[] {
                        Input,
                        FileName,
                        Options,
                        CustomXMLData}, this.ConvertFileExOperationCompleted, userState);
        }
        
        private void OnConvertFileExOperationCompleted(object arg) {
            if ((this.ConvertFileExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConvertFileExCompleted(this, new App.ConversionResultCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ConvertFileFromURL", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ConvertFileFromURL(string FileName, string SourceFileURL, string FileUploadURL, ConvertOptions Options, string CustomXMLData, out string UploadedFileURL, out string Report, out string ErrorMessage) {
            object[] results = this.Invoke("ConvertFileFromURL", new object[] {
                        FileName,
                        SourceFileURL,
                        FileUploadURL,
                        Options,
                        CustomXMLData});
            UploadedFileURL = ((string)(results[1]));
            Report = ((string)(results[2]));
            ErrorMessage = ((string)(results[3]));
            return ((int)(results[0]));
        }
        
        public void ConvertFileFromURLAsync(string FileName, string SourceFileURL, string FileUploadURL, ConvertOptions Options, string CustomXMLData) {
            this.ConvertFileFromURLAsync(FileName, SourceFileURL, FileUploadURL, Options, CustomXMLData, null);
        }
        
        public void ConvertFileFromURLAsync(string FileName, string SourceFileURL, string FileUploadURL, ConvertOptions Options, string CustomXMLData, object userState) {
            if ((this.ConvertFileFromURLOperationCompleted == null)) {
                this.ConvertFileFromURLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertFileFromURLOperationCompleted);
            }
            this.InvokeAsync("ConvertFileFromURL", new object[] {
                        FileName,
                        SourceFileURL,
                        FileUploadURL,
                        Options,
                        CustomXMLData}, this.ConvertFileFromURLOperationCompleted, userState);
        }
        
        private void OnConvertFileFromURLOperationCompleted(object arg) {
            if ((this.ConvertFileFromUrlCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConvertFileFromUrlCompleted(this, new App.DocumentInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/CompressPDF", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int CompressPDF([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, int Level, string OpenPassword, bool ModifySigned, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out string Report, out string ErrorMessage) {
            object[] results = this.Invoke("CompressPDF", new object[] {
                        Input,
                        Level,
                        OpenPassword,
                        ModifySigned});
            Output = ((byte[])(results[1]));
            Report = ((string)(results[2]));
            ErrorMessage = ((string)(results[3]));
            return ((int)(results[0]));
        }
        
        public void CompressPDFAsync(byte[] Input, int Level, string OpenPassword, bool ModifySigned) {
            this.CompressPDFAsync(Input, Level, OpenPassword, ModifySigned, null);
        }
        
        public void CompressPDFAsync(byte[] Input, int Level, string OpenPassword, bool ModifySigned, object userState) {
            if ((this.CompressPDFOperationCompleted == null)) {
                this.CompressPDFOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCompressPDFOperationCompleted);
            }
            this.InvokeAsync("CompressPDF", new object[] {
                        Input,
                        Level,
                        OpenPassword,
                        ModifySigned}, this.CompressPDFOperationCompleted, userState);
        }
        
        private void OnCompressPDFOperationCompleted(object arg) {
            if ((this.CompressPdfCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CompressPdfCompleted(this, new App.SignedFileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/Concat", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int Concat(ConcatFile[] FileList, ConcatOptions ConcatOptions, ConvertOptions Options, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out string ErrorMessage) {
            object[] results = this.Invoke("Concat", new object[] {
                        FileList,
                        ConcatOptions,
                        Options});
            Output = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ConcatAsync(ConcatFile[] FileList, ConcatOptions ConcatOptions, ConvertOptions Options) {
            this.ConcatAsync(FileList, ConcatOptions, Options, null);
        }
        
        public void ConcatAsync(ConcatFile[] FileList, ConcatOptions ConcatOptions, ConvertOptions Options, object userState) {
            if ((this.ConcatOperationCompleted == null)) {
                this.ConcatOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConcatOperationCompleted);
            }
            this.InvokeAsync("Concat", new object[] {
                        FileList,
                        ConcatOptions,
                        Options}, this.ConcatOperationCompleted, userState);
        }
        
        private void OnConcatOperationCompleted(object arg) {
            if ((this.ConcatCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConcatCompleted(this, new App.FileMetadataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/TestConvertFile", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public string TestConvertFile() {
            object[] results = this.Invoke("TestConvertFile", new object[0]);
            return ((string)(results[0]));
        }
        
        public void TestConvertFileAsync() {
            this.TestConvertFileAsync(null);
        }
        
        public void TestConvertFileAsync(object userState) {
            if ((this.TestConvertFileOperationCompleted == null)) {
                this.TestConvertFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTestConvertFileOperationCompleted);
            }
            this.InvokeAsync("TestConvertFile", new object[0], this.TestConvertFileOperationCompleted, userState);
        }
        
        private void OnTestConvertFileOperationCompleted(object arg) {
            if ((this.TestConvertFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TestConvertFileCompleted(this, new App.ErrorTextCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/GetProfileList", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GetProfileList(out string Profiles, out string ErrorMessage) {
            object[] results = this.Invoke("GetProfileList", new object[0]);
            Profiles = ((string)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GetProfileListAsync() {
            this.GetProfileListAsync(null);
        }
        
        public void GetProfileListAsync(object userState) {
            if ((this.GetProfileListOperationCompleted == null)) {
                this.GetProfileListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProfileListOperationCompleted);
            }
            this.InvokeAsync("GetProfileList", new object[0], this.GetProfileListOperationCompleted, userState);
        }
        
        private void OnGetProfileListOperationCompleted(object arg) {
            if ((this.GetProfileListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProfileListCompleted(this, new App.ValidationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/GetTimeStamp", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public string GetTimeStamp(string Hash, long Flags, out string Error) {
            object[] results = this.Invoke("GetTimeStamp", new object[] {
                        Hash,
                        Flags});
            Error = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void GetTimeStampAsync(string Hash, long Flags) {
            this.GetTimeStampAsync(Hash, Flags, null);
        }
        
        public void GetTimeStampAsync(string Hash, long Flags, object userState) {
            if ((this.GetTimeStampOperationCompleted == null)) {
                this.GetTimeStampOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTimeStampOperationCompleted);
            }
            this.InvokeAsync("GetTimeStamp", new object[] {
                        Hash,
                        Flags}, this.GetTimeStampOperationCompleted, userState);
        }
        
        private void OnGetTimeStampOperationCompleted(object arg) {
            if ((this.GetTimeStampCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetTimeStampCompleted(this, new App.PathPairCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/TestTimeStampService", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public string TestTimeStampService() {
            object[] results = this.Invoke("TestTimeStampService", new object[0]);
            return ((string)(results[0]));
        }
        
        public void TestTimeStampServiceAsync() {
            this.TestTimeStampServiceAsync(null);
        }
        
        public void TestTimeStampServiceAsync(object userState) {
            if ((this.TestTimeStampServiceOperationCompleted == null)) {
                this.TestTimeStampServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTestTimeStampServiceOperationCompleted);
            }
            this.InvokeAsync("TestTimeStampService", new object[0], this.TestTimeStampServiceOperationCompleted, userState);
        }
        
        private void OnTestTimeStampServiceOperationCompleted(object arg) {
            if ((this.TestTimeStampServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TestTimeStampServiceCompleted(this, new App.ServerPathCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/pdfaVerify", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int pdfaVerify([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, string ConformanceLevel, string ReportLanguage, string PDFPropsQuery, string Params, out PDFAConformanceReport Report) {
            object[] results = this.Invoke("pdfaVerify", new object[] {
                        Input,
                        ConformanceLevel,
                        ReportLanguage,
                        PDFPropsQuery,
                        Params});
            Report = ((PDFAConformanceReport)(results[1]));
            return ((int)(results[0]));
        }
        
        public void pdfaVerifyAsync(byte[] Input, string ConformanceLevel, string ReportLanguage, string PDFPropsQuery, string Params) {
            this.pdfaVerifyAsync(Input, ConformanceLevel, ReportLanguage, PDFPropsQuery, Params, null);
        }
        
        public void pdfaVerifyAsync(byte[] Input, string ConformanceLevel, string ReportLanguage, string PDFPropsQuery, string Params, object userState) {
            if ((this.pdfaVerifyOperationCompleted == null)) {
                this.pdfaVerifyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnpdfaVerifyOperationCompleted);
            }
            this.InvokeAsync("pdfaVerify", new object[] {
                        Input,
                        ConformanceLevel,
                        ReportLanguage,
                        PDFPropsQuery,
                        Params}, this.pdfaVerifyOperationCompleted, userState);
        }
        
        private void OnpdfaVerifyOperationCompleted(object arg) {
            if ((this.PdfaVerifyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PdfaVerifyCompleted(this, new App.ConformanceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/pdfaConvert", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int pdfaConvert([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, string ConformanceLevel, string ReportLanguage, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out PDFAConformanceReport Report) {
            object[] results = this.Invoke("pdfaConvert", new object[] {
                        Input,
                        ConformanceLevel,
                        ReportLanguage});
            Output = ((byte[])(results[1]));
            Report = ((PDFAConformanceReport)(results[2]));
            return ((int)(results[0]));
        }
        
        public void pdfaConvertAsync(byte[] Input, string ConformanceLevel, string ReportLanguage) {
            this.pdfaConvertAsync(Input, ConformanceLevel, ReportLanguage, null);
        }
        
        public void pdfaConvertAsync(byte[] Input, string ConformanceLevel, string ReportLanguage, object userState) {
            if ((this.pdfaConvertOperationCompleted == null)) {
                this.pdfaConvertOperationCompleted = new System.Threading.SendOrPostCallback(this.OnpdfaConvertOperationCompleted);
            }
            this.InvokeAsync("pdfaConvert", new object[] {
                        Input,
                        ConformanceLevel,
                        ReportLanguage}, this.pdfaConvertOperationCompleted, userState);
        }
        
        private void OnpdfaConvertOperationCompleted(object arg) {
            if ((this.PdfaConvertCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PdfaConvertCompleted(this, new App.ConformanceFileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/pdfaConvertEx", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int pdfaConvertEx([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, string ConformanceLevel, string PDFPropsQuery, string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out PDFAConformanceReport Report) {
            object[] results = this.Invoke("pdfaConvertEx", new object[] {
                        Input,
                        ConformanceLevel,
                        PDFPropsQuery,
                        Params});
            Output = ((byte[])(results[1]));
            Report = ((PDFAConformanceReport)(results[2]));
            return ((int)(results[0]));
        }
        
        public void pdfaConvertExAsync(byte[] Input, string ConformanceLevel, string PDFPropsQuery, string Params) {
            this.pdfaConvertExAsync(Input, ConformanceLevel, PDFPropsQuery, Params, null);
        }
        
        public void pdfaConvertExAsync(byte[] Input, string ConformanceLevel, string PDFPropsQuery, string Params, object userState) {
            if ((this.pdfaConvertExOperationCompleted == null)) {
                this.pdfaConvertExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnpdfaConvertExOperationCompleted);
            }
            this.InvokeAsync("pdfaConvertEx", new object[] {
                        Input,
                        ConformanceLevel,
                        PDFPropsQuery,
                        Params}, this.pdfaConvertExOperationCompleted, userState);
        }
        
        private void OnpdfaConvertExOperationCompleted(object arg) {
            if ((this.PdfaConvertExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PdfaConvertExCompleted(this, new App.ConformanceDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/TestPDFA", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public string TestPDFA() {
            object[] results = this.Invoke("TestPDFA", new object[0]);
            return ((string)(results[0]));
        }
        
        public void TestPDFAAsync() {
            this.TestPDFAAsync(null);
        }
        
        public void TestPDFAAsync(object userState) {
            if ((this.TestPDFAOperationCompleted == null)) {
                this.TestPDFAOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTestPDFAOperationCompleted);
            }
            this.InvokeAsync("TestPDFA", new object[0], this.TestPDFAOperationCompleted, userState);
        }
        
        private void OnTestPDFAOperationCompleted(object arg) {
            if ((this.TestPdfaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TestPdfaCompleted(this, new App.ReportTextCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ConvertWithClause", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ConvertWithClause([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, string FileName, ConvertClauseOptions Options, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out string ErrorMessage) {
            object[] results = this.Invoke("ConvertWithClause", new object[] {
                        Input,
                        FileName,
                        Options});
            Output = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ConvertWithClauseAsync(byte[] Input, string FileName, ConvertClauseOptions Options) {
            this.ConvertWithClauseAsync(Input, FileName, Options, null);
        }
        
        public void ConvertWithClauseAsync(byte[] Input, string FileName, ConvertClauseOptions Options, object userState) {
            if ((this.ConvertWithClauseOperationCompleted == null)) {
                this.ConvertWithClauseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertWithClauseOperationCompleted);
            }
            this.InvokeAsync("ConvertWithClause", new object[] {
                        Input,
                        FileName,
                        Options}, this.ConvertWithClauseOperationCompleted, userState);
        }
        
        private void OnConvertWithClauseOperationCompleted(object arg) {
            if ((this.ConvertWithClauseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConvertWithClauseCompleted(this, new App.ImageDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ConvertFromDigital", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ConvertFromDigital(KzmuAuthorizedOptions Options, out KzmuConversionResult Results) {
            object[] results = this.Invoke("ConvertFromDigital", new object[] {
                        Options});
            Results = ((KzmuConversionResult)(results[1]));
            return ((int)(results[0]));
        }
        
        public void ConvertFromDigitalAsync(KzmuAuthorizedOptions Options) {
            this.ConvertFromDigitalAsync(Options, null);
        }
        
        public void ConvertFromDigitalAsync(KzmuAuthorizedOptions Options, object userState) {
            if ((this.ConvertFromDigitalOperationCompleted == null)) {
                this.ConvertFromDigitalOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertFromDigitalOperationCompleted);
            }
            this.InvokeAsync("ConvertFromDigital", new object[] {
                        Options}, this.ConvertFromDigitalOperationCompleted, userState);
        }
        
        private void OnConvertFromDigitalOperationCompleted(object arg) {
            if ((this.ConvertFromDigitalCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConvertFromDigitalCompleted(this, new App.KzmuConversionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ConvertToDigital", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ConvertToDigital(KzmuToDigitalOptions Options, out KzmuConversionResult Results, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] KZMUWSData) {
            object[] results = this.Invoke("ConvertToDigital", new object[] {
                        Options});
            Results = ((KzmuConversionResult)(results[1]));
            KZMUWSData = ((byte[])(results[2]));
            return ((int)(results[0]));
        }
        
        public void ConvertToDigitalAsync(KzmuToDigitalOptions Options) {
            this.ConvertToDigitalAsync(Options, null);
        }
        
        public void ConvertToDigitalAsync(KzmuToDigitalOptions Options, object userState) {
            if ((this.ConvertToDigitalOperationCompleted == null)) {
                this.ConvertToDigitalOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertToDigitalOperationCompleted);
            }
            this.InvokeAsync("ConvertToDigital", new object[] {
                        Options}, this.ConvertToDigitalOperationCompleted, userState);
        }
        
        private void OnConvertToDigitalOperationCompleted(object arg) {
            if ((this.ConvertToDigitalCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConvertToDigitalCompleted(this, new App.KzmuConversionDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/FinalizeConvertToDigital", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int FinalizeConvertToDigital(KzmuFinalizeToDigitalOptions Options, string TSHash, out string TsOut, out string ErrorMessage) {
            object[] results = this.Invoke("FinalizeConvertToDigital", new object[] {
                        Options,
                        TSHash});
            TsOut = ((string)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void FinalizeConvertToDigitalAsync(KzmuFinalizeToDigitalOptions Options, string TSHash) {
            this.FinalizeConvertToDigitalAsync(Options, TSHash, null);
        }
        
        public void FinalizeConvertToDigitalAsync(KzmuFinalizeToDigitalOptions Options, string TSHash, object userState) {
            if ((this.FinalizeConvertToDigitalOperationCompleted == null)) {
                this.FinalizeConvertToDigitalOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFinalizeConvertToDigitalOperationCompleted);
            }
            this.InvokeAsync("FinalizeConvertToDigital", new object[] {
                        Options,
                        TSHash}, this.FinalizeConvertToDigitalOperationCompleted, userState);
        }
        
        private void OnFinalizeConvertToDigitalOperationCompleted(object arg) {
            if ((this.FinalizeConvertToDigitalCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FinalizeConvertToDigitalCompleted(this, new App.StringPairCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/GetVersionInfo", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public string GetVersionInfo() {
            object[] results = this.Invoke("GetVersionInfo", new object[0]);
            return ((string)(results[0]));
        }
        
        public void GetVersionInfoAsync() {
            this.GetVersionInfoAsync(null);
        }
        
        public void GetVersionInfoAsync(object userState) {
            if ((this.GetVersionInfoOperationCompleted == null)) {
                this.GetVersionInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVersionInfoOperationCompleted);
            }
            this.InvokeAsync("GetVersionInfo", new object[0], this.GetVersionInfoOperationCompleted, userState);
        }
        
        private void OnGetVersionInfoOperationCompleted(object arg) {
            if ((this.GetVersionInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVersionInfoCompleted(this, new App.StringCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/TestOCR", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public string TestOCR() {
            object[] results = this.Invoke("TestOCR", new object[0]);
            return ((string)(results[0]));
        }
        
        public void TestOCRAsync() {
            this.TestOCRAsync(null);
        }
        
        public void TestOCRAsync(object userState) {
            if ((this.TestOCROperationCompleted == null)) {
                this.TestOCROperationCompleted = new System.Threading.SendOrPostCallback(this.OnTestOCROperationCompleted);
            }
            this.InvokeAsync("TestOCR", new object[0], this.TestOCROperationCompleted, userState);
        }
        
        private void OnTestOCROperationCompleted(object arg) {
            if ((this.TestOcrCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TestOcrCompleted(this, new App.TextCompletedEventArgs3(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/PdfToText", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int PdfToText([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] InputPDF, int[] Pages, long Flags, string Params, string Lang, out string Text, out string ErrorMessage) {
            object[] results = this.Invoke("PdfToText", new object[] {
                        InputPDF,
                        Pages,
                        Flags,
                        Params,
                        Lang});
            Text = ((string)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void PdfToTextAsync(byte[] InputPDF, int[] Pages, long Flags, string Params, string Lang) {
            this.PdfToTextAsync(InputPDF, Pages, Flags, Params, Lang, null);
        }
        
        public void PdfToTextAsync(byte[] InputPDF, int[] Pages, long Flags, string Params, string Lang, object userState) {
            if ((this.PdfToTextOperationCompleted == null)) {
                this.PdfToTextOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPdfToTextOperationCompleted);
            }
            this.InvokeAsync("PdfToText", new object[] {
                        InputPDF,
                        Pages,
                        Flags,
                        Params,
                        Lang}, this.PdfToTextOperationCompleted, userState);
        }
        
        private void OnPdfToTextOperationCompleted(object arg) {
            if ((this.PdfToTextCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PdfToTextCompleted(this, new App.LookupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/PdfToText2", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int PdfToText2([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] InputPDF, long Flags, string Params, string XML_Template, string Lang, out string Text, out string ErrorMessage) {
            object[] results = this.Invoke("PdfToText2", new object[] {
                        InputPDF,
                        Flags,
                        Params,
                        XML_Template,
                        Lang});
            Text = ((string)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void PdfToText2Async(byte[] InputPDF, long Flags, string Params, string XML_Template, string Lang) {
            this.PdfToText2Async(InputPDF, Flags, Params, XML_Template, Lang, null);
        }
        
        public void PdfToText2Async(byte[] InputPDF, long Flags, string Params, string XML_Template, string Lang, object userState) {
            if ((this.PdfToText2OperationCompleted == null)) {
                this.PdfToText2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnPdfToText2OperationCompleted);
            }
            this.InvokeAsync("PdfToText2", new object[] {
                        InputPDF,
                        Flags,
                        Params,
                        XML_Template,
                        Lang}, this.PdfToText2OperationCompleted, userState);
        }
        
        private void OnPdfToText2OperationCompleted(object arg) {
            if ((this.PdfToText2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PdfToText2Completed(this, new App.ReferenceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ReadBarcode", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ReadBarcode([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] InputPDF, int[] Pages, long Flags, string Additional_Info, out BarcodeInfo Barcode_Result, out string ErrorMessage) {
            object[] results = this.Invoke("ReadBarcode", new object[] {
                        InputPDF,
                        Pages,
                        Flags,
                        Additional_Info});
            Barcode_Result = ((BarcodeInfo)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ReadBarcodeAsync(byte[] InputPDF, int[] Pages, long Flags, string Additional_Info) {
            this.ReadBarcodeAsync(InputPDF, Pages, Flags, Additional_Info, null);
        }
        
        public void ReadBarcodeAsync(byte[] InputPDF, int[] Pages, long Flags, string Additional_Info, object userState) {
            if ((this.ReadBarcodeOperationCompleted == null)) {
                this.ReadBarcodeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadBarcodeOperationCompleted);
            }
            this.InvokeAsync("ReadBarcode", new object[] {
                        InputPDF,
                        Pages,
                        Flags,
                        Additional_Info}, this.ReadBarcodeOperationCompleted, userState);
        }
        
        private void OnReadBarcodeOperationCompleted(object arg) {
            if ((this.ReadBarcodeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadBarcodeCompleted(this, new App.BarcodeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ReadBarcodeToString", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ReadBarcodeToString([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] InputPDF, int[] Pages, long Flags, string Additional_Info, out string[] BarcodeData, out string ErrorMessage) {
            object[] results = this.Invoke("ReadBarcodeToString", new object[] {
                        InputPDF,
                        Pages,
                        Flags,
                        Additional_Info});
            BarcodeData = ((string[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ReadBarcodeToStringAsync(byte[] InputPDF, int[] Pages, long Flags, string Additional_Info) {
            this.ReadBarcodeToStringAsync(InputPDF, Pages, Flags, Additional_Info, null);
        }
        
        public void ReadBarcodeToStringAsync(byte[] InputPDF, int[] Pages, long Flags, string Additional_Info, object userState) {
            if ((this.ReadBarcodeToStringOperationCompleted == null)) {
                this.ReadBarcodeToStringOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadBarcodeToStringOperationCompleted);
            }
            this.InvokeAsync("ReadBarcodeToString", new object[] {
                        InputPDF,
                        Pages,
                        Flags,
                        Additional_Info}, this.ReadBarcodeToStringOperationCompleted, userState);
        }
        
        private void OnReadBarcodeToStringOperationCompleted(object arg) {
            if ((this.ReadBarcodeToStringCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadBarcodeToStringCompleted(this, new App.StringListCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/GenerateBarcodeToPDF", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GenerateBarcodeToPDF([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] InputPDF, BarcodePlacement[] placement, string Flags, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] OutputPDF, out string ErrorMessage) {
            object[] results = this.Invoke("GenerateBarcodeToPDF", new object[] {
                        InputPDF,
                        placement,
                        Flags});
            OutputPDF = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GenerateBarcodeToPDFAsync(byte[] InputPDF, BarcodePlacement[] placement, string Flags) {
            this.GenerateBarcodeToPDFAsync(InputPDF, placement, Flags, null);
        }
        
        public void GenerateBarcodeToPDFAsync(byte[] InputPDF, BarcodePlacement[] placement, string Flags, object userState) {
            if ((this.GenerateBarcodeToPDFOperationCompleted == null)) {
                this.GenerateBarcodeToPDFOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGenerateBarcodeToPDFOperationCompleted);
            }
            this.InvokeAsync("GenerateBarcodeToPDF", new object[] {
                        InputPDF,
                        placement,
                        Flags}, this.GenerateBarcodeToPDFOperationCompleted, userState);
        }
        
        private void OnGenerateBarcodeToPDFOperationCompleted(object arg) {
            if ((this.GenerateBarcodeToPdfCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GenerateBarcodeToPdfCompleted(this, new App.FileDataCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/GenerateBarcodeToImage", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GenerateBarcodeToImage(Barcode_Subtype Type, string Flags, string Data, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] OutputImage, out string ErrorMessage) {
            object[] results = this.Invoke("GenerateBarcodeToImage", new object[] {
                        Type,
                        Flags,
                        Data});
            OutputImage = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GenerateBarcodeToImageAsync(Barcode_Subtype Type, string Flags, string Data) {
            this.GenerateBarcodeToImageAsync(Type, Flags, Data, null);
        }
        
        public void GenerateBarcodeToImageAsync(Barcode_Subtype Type, string Flags, string Data, object userState) {
            if ((this.GenerateBarcodeToImageOperationCompleted == null)) {
                this.GenerateBarcodeToImageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGenerateBarcodeToImageOperationCompleted);
            }
            this.InvokeAsync("GenerateBarcodeToImage", new object[] {
                        Type,
                        Flags,
                        Data}, this.GenerateBarcodeToImageOperationCompleted, userState);
        }
        
        private void OnGenerateBarcodeToImageOperationCompleted(object arg) {
            if ((this.GenerateBarcodeToImageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GenerateBarcodeToImageCompleted(this, new App.ContentCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/GenerateCBA_QR_ToPDF", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GenerateCBA_QR_ToPDF([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] InputPDF, int Page, Coordinates coords, string Flags, CBA_BankInfo Data, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] OutputPDF, out string ErrorMessage) {
            object[] results = this.Invoke("GenerateCBA_QR_ToPDF", new object[] {
                        InputPDF,
                        Page,
                        coords,
                        Flags,
                        Data});
            OutputPDF = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GenerateCBA_QR_ToPDFAsync(byte[] InputPDF, int Page, Coordinates coords, string Flags, CBA_BankInfo Data) {
            this.GenerateCBA_QR_ToPDFAsync(InputPDF, Page, coords, Flags, Data, null);
        }
        
        public void GenerateCBA_QR_ToPDFAsync(byte[] InputPDF, int Page, Coordinates coords, string Flags, CBA_BankInfo Data, object userState) {
            if ((this.GenerateCBA_QR_ToPDFOperationCompleted == null)) {
                this.GenerateCBA_QR_ToPDFOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGenerateCBA_QR_ToPDFOperationCompleted);
            }
            this.InvokeAsync("GenerateCBA_QR_ToPDF", new object[] {
                        InputPDF,
                        Page,
                        coords,
                        Flags,
                        Data}, this.GenerateCBA_QR_ToPDFOperationCompleted, userState);
        }
        
        private void OnGenerateCBA_QR_ToPDFOperationCompleted(object arg) {
            if ((this.GenerateCbaQrToPdfCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GenerateCbaQrToPdfCompleted(this, new App.ArchiveCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/GenerateCBA_QR_ToImage", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GenerateCBA_QR_ToImage(string Flags, CBA_BankInfo Data, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] OutputImage, out string ErrorMessage) {
            object[] results = this.Invoke("GenerateCBA_QR_ToImage", new object[] {
                        Flags,
                        Data});
            OutputImage = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GenerateCBA_QR_ToImageAsync(string Flags, CBA_BankInfo Data) {
            this.GenerateCBA_QR_ToImageAsync(Flags, Data, null);
        }
        
        public void GenerateCBA_QR_ToImageAsync(string Flags, CBA_BankInfo Data, object userState) {
            if ((this.GenerateCBA_QR_ToImageOperationCompleted == null)) {
                this.GenerateCBA_QR_ToImageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGenerateCBA_QR_ToImageOperationCompleted);
            }
            this.InvokeAsync("GenerateCBA_QR_ToImage", new object[] {
                        Flags,
                        Data}, this.GenerateCBA_QR_ToImageOperationCompleted, userState);
        }
        
        private void OnGenerateCBA_QR_ToImageOperationCompleted(object arg) {
            if ((this.GenerateCbaQrToImageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GenerateCbaQrToImageCompleted(this, new App.SignatureCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/AddAttachment", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public bool AddAttachment([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] InputFileData, string AttachmentFileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] AttachmentData, AttachmentType AttachmentType, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] OutputFileData, out string ErrorMessage) {
            object[] results = this.Invoke("AddAttachment", new object[] {
                        InputFileData,
                        AttachmentFileName,
                        AttachmentData,
                        AttachmentType});
            OutputFileData = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((bool)(results[0]));
        }
        
        public void AddAttachmentAsync(byte[] InputFileData, string AttachmentFileName, byte[] AttachmentData, AttachmentType AttachmentType) {
            this.AddAttachmentAsync(InputFileData, AttachmentFileName, AttachmentData, AttachmentType, null);
        }
        
        public void AddAttachmentAsync(byte[] InputFileData, string AttachmentFileName, byte[] AttachmentData, AttachmentType AttachmentType, object userState) {
            if ((this.AddAttachmentOperationCompleted == null)) {
                this.AddAttachmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddAttachmentOperationCompleted);
            }
            this.InvokeAsync("AddAttachment", new object[] {
                        InputFileData,
                        AttachmentFileName,
                        AttachmentData,
                        AttachmentType}, this.AddAttachmentOperationCompleted, userState);
        }
        
        private void OnAddAttachmentOperationCompleted(object arg) {
            if ((this.AddAttachmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddAttachmentCompleted(this, new App.FlagDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ConvertWebPage", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ConvertWebPage(string URL, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out string ErrorMessage) {
            object[] results = this.Invoke("ConvertWebPage", new object[] {
                        URL});
            Output = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ConvertWebPageAsync(string URL) {
            this.ConvertWebPageAsync(URL, null);
        }
        
        public void ConvertWebPageAsync(string URL, object userState) {
            if ((this.ConvertWebPageOperationCompleted == null)) {
                this.ConvertWebPageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertWebPageOperationCompleted);
            }
            this.InvokeAsync("ConvertWebPage", new object[] {
                        URL}, this.ConvertWebPageOperationCompleted, userState);
        }
        
        private void OnConvertWebPageOperationCompleted(object arg) {
            if ((this.ConvertWebPageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConvertWebPageCompleted(this, new App.ChecksumCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/GetPDFInfo", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GetPDFInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, string Query, string Params, out Property[] PDFProperties, out string ErrorMessage) {
            object[] results = this.Invoke("GetPDFInfo", new object[] {
                        Input,
                        Query,
                        Params});
            PDFProperties = ((Property[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GetPDFInfoAsync(byte[] Input, string Query, string Params) {
            this.GetPDFInfoAsync(Input, Query, Params, null);
        }
        
        public void GetPDFInfoAsync(byte[] Input, string Query, string Params, object userState) {
            if ((this.GetPDFInfoOperationCompleted == null)) {
                this.GetPDFInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPDFInfoOperationCompleted);
            }
            this.InvokeAsync("GetPDFInfo", new object[] {
                        Input,
                        Query,
                        Params}, this.GetPDFInfoOperationCompleted, userState);
        }
        
        private void OnGetPDFInfoOperationCompleted(object arg) {
            if ((this.GetPdfInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPdfInfoCompleted(this, new App.GetPropertiesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dalvavia.com/longtermdocs/ConvertConfirmationClause", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://dalvavia.com/longtermdocs/", ResponseNamespace="http://dalvavia.com/longtermdocs/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public ConvertPdfResult ConvertConfirmationClause(string xml, string template, ConfirmationClauseOptions Options, out string ErrorMessage, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output) {
            object[] results = this.Invoke("ConvertConfirmationClause", new object[] {
                        xml,
                        template,
                        Options});
            ErrorMessage = ((string)(results[1]));
            Output = ((byte[])(results[2]));
            return ((ConvertPdfResult)(results[0]));
        }
        
        public void ConvertConfirmationClauseAsync(string xml, string template, ConfirmationClauseOptions Options) {
            this.ConvertConfirmationClauseAsync(xml, template, Options, null);
        }
        
        public void ConvertConfirmationClauseAsync(string xml, string template, ConfirmationClauseOptions Options, object userState) {
            if ((this.ConvertConfirmationClauseOperationCompleted == null)) {
                this.ConvertConfirmationClauseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConvertConfirmationClauseOperationCompleted);
            }
            this.InvokeAsync("ConvertConfirmationClause", new object[] {
                        xml,
                        template,
                        Options}, this.ConvertConfirmationClauseOperationCompleted, userState);
        }
        
        private void OnConvertConfirmationClauseOperationCompleted(object arg) {
            if ((this.ConvertConfirmationClauseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs e = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConvertConfirmationClauseCompleted(this, new App.ConvertPdfCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if ((wsUri.Port >= 1024)) {
                if ((string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)) {
                    return true;
                }
            }
            return false;
        }
    }
}
