namespace QuameLor.Core.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;


        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuameLor.Core.Properties.Resources", typeof(Resources).Assembly);

                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }

            set {
                resourceCulture = value;
            }
        }
        
        public static string Account_Disconnect {
            get {
                return ResourceManager.GetString("Account_Disconnect", resourceCulture);
            }
        }
        
        public static string Account_Logout {
            get {
                return ResourceManager.GetString("Account_Logout", resourceCulture);
            }
        }
        
        public static string Account_Trial {
            get {
                return ResourceManager.GetString("Account_Trial", resourceCulture);
            }
        }
        
        public static string Account_Trial_Date {
            get {
                return ResourceManager.GetString("Account_Trial_Date", resourceCulture);
            }
        }
        
        public static string Account_Trial_Expired {
            get {
                return ResourceManager.GetString("Account_Trial_Expired", resourceCulture);
            }
        }
        
        public static string Account_Trial_Expired_Date {
            get {
                return ResourceManager.GetString("Account_Trial_Expired_Date", resourceCulture);
            }
        }
        
        public static string Account_Unauthenticated {
            get {
                return ResourceManager.GetString("Account_Unauthenticated", resourceCulture);
            }
        }
        
        public static string Always {
            get {
                return ResourceManager.GetString("Always", resourceCulture);
            }
        }
        
        public static string Batch_Convert_All {
            get {
                return ResourceManager.GetString("Batch_Convert_All", resourceCulture);
            }
        }
        
        public static string Batch_Convert_None {
            get {
                return ResourceManager.GetString("Batch_Convert_None", resourceCulture);
            }
        }
        
        public static string Batch_FolderName_Unprocessed {
            get {
                return ResourceManager.GetString("Batch_FolderName_Unprocessed", resourceCulture);
            }
        }
        
        public static string Batch_Progress_Converting {
            get {
                return ResourceManager.GetString("Batch_Progress_Converting", resourceCulture);
            }
        }
        
        public static string Batch_Progress_Signing {
            get {
                return ResourceManager.GetString("Batch_Progress_Signing", resourceCulture);
            }
        }
        
        public static string Bluetooth_ImportLocation_Message {
            get {
                return ResourceManager.GetString("Bluetooth_ImportLocation_Message", resourceCulture);
            }
        }
        
        public static string Bluetooth_Link_GooglePlay {
            get {
                return ResourceManager.GetString("Bluetooth_Link_GooglePlay", resourceCulture);
            }
        }
        
        public static string Bluetooth_Ribbon_BtnConnect {
            get {
                return ResourceManager.GetString("Bluetooth_Ribbon_BtnConnect", resourceCulture);
            }
        }
        
        public static string Bluetooth_Ribbon_BtnDisconnect {
            get {
                return ResourceManager.GetString("Bluetooth_Ribbon_BtnDisconnect", resourceCulture);
            }
        }
        
        public static string BtnApply {
            get {
                return ResourceManager.GetString("BtnApply", resourceCulture);
            }
        }
        
        public static string BtnBuyTS {
            get {
                return ResourceManager.GetString("BtnBuyTS", resourceCulture);
            }
        }
        
        public static string BtnCancel {
            get {
                return ResourceManager.GetString("BtnCancel", resourceCulture);
            }
        }
        
        public static string BtnClose {
            get {
                return ResourceManager.GetString("BtnClose", resourceCulture);
            }
        }
        
        public static string BtnContinue {
            get {
                return ResourceManager.GetString("BtnContinue", resourceCulture);
            }
        }
        
        public static string BtnDismiss {
            get {
                return ResourceManager.GetString("BtnDismiss", resourceCulture);
            }
        }
        
        public static string BtnEdit {
            get {
                return ResourceManager.GetString("BtnEdit", resourceCulture);
            }
        }
        
        public static string BtnOK {
            get {
                return ResourceManager.GetString("BtnOK", resourceCulture);
            }
        }
        
        public static string BtnOpen {
            get {
                return ResourceManager.GetString("BtnOpen", resourceCulture);
            }
        }
        
        public static string BtnRegister {
            get {
                return ResourceManager.GetString("BtnRegister", resourceCulture);
            }
        }
        
        public static string BtnSignUp {
            get {
                return ResourceManager.GetString("BtnSignUp", resourceCulture);
            }
        }
        
        public static string Cert_Status_Expired {
            get {
                return ResourceManager.GetString("Cert_Status_Expired", resourceCulture);
            }
        }
        
        public static string Cert_Status_Valid {
            get {
                return ResourceManager.GetString("Cert_Status_Valid", resourceCulture);
            }
        }
        
        public static string CertDetails_Issuer {
            get {
                return ResourceManager.GetString("CertDetails_Issuer", resourceCulture);
            }
        }
        
        public static string CertDetails_Serial {
            get {
                return ResourceManager.GetString("CertDetails_Serial", resourceCulture);
            }
        }
        
        public static string CertDetails_Subject {
            get {
                return ResourceManager.GetString("CertDetails_Subject", resourceCulture);
            }
        }
        
        public static string CertDetails_ValidTill {
            get {
                return ResourceManager.GetString("CertDetails_ValidTill", resourceCulture);
            }
        }
        
        public static string CertDlg_Button_Select {
            get {
                return ResourceManager.GetString("CertDlg_Button_Select", resourceCulture);
            }
        }
        
        public static string CertDlg_Details_Title {
            get {
                return ResourceManager.GetString("CertDlg_Details_Title", resourceCulture);
            }
        }
        
        public static string CertDlg_Filter_Active {
            get {
                return ResourceManager.GetString("CertDlg_Filter_Active", resourceCulture);
            }
        }
        
        public static string CertDlg_NonHSMCertificatesOnly {
            get {
                return ResourceManager.GetString("CertDlg_NonHSMCertificatesOnly", resourceCulture);
            }
        }
        
        public static string CertDlg_PublicOnly {
            get {
                return ResourceManager.GetString("CertDlg_PublicOnly", resourceCulture);
            }
        }
        
        public static string CertDlg_PublicOnly_NoHSM {
            get {
                return ResourceManager.GetString("CertDlg_PublicOnly_NoHSM", resourceCulture);
            }
        }
        
        public static string CertDlg_QualifiedSealsOnly {
            get {
                return ResourceManager.GetString("CertDlg_QualifiedSealsOnly", resourceCulture);
            }
        }
        
        public static string CertDlg_QualifiedSealsOnly_NoHSM {
            get {
                return ResourceManager.GetString("CertDlg_QualifiedSealsOnly_NoHSM", resourceCulture);
            }
        }
        
        public static string CertDlg_QualifiedSigningOnly {
            get {
                return ResourceManager.GetString("CertDlg_QualifiedSigningOnly", resourceCulture);
            }
        }
        
        public static string CertDlg_QualifiedSigningOnly_NoHSM {
            get {
                return ResourceManager.GetString("CertDlg_QualifiedSigningOnly_NoHSM", resourceCulture);
            }
        }
        
        public static string CertDlg_Reason_Custom {
            get {
                return ResourceManager.GetString("CertDlg_Reason_Custom", resourceCulture);
            }
        }
        
        public static string CertDlg_Resolving_HSM {
            get {
                return ResourceManager.GetString("CertDlg_Resolving_HSM", resourceCulture);
            }
        }
        
        public static string CertDlg_Resolving_Windows {
            get {
                return ResourceManager.GetString("CertDlg_Resolving_Windows", resourceCulture);
            }
        }
        
        public static string CertDlg_Storage_HSM {
            get {
                return ResourceManager.GetString("CertDlg_Storage_HSM", resourceCulture);
            }
        }
        
        public static string CertDlg_Storage_Keychain602 {
            get {
                return ResourceManager.GetString("CertDlg_Storage_Keychain602", resourceCulture);
            }
        }
        
        public static string CertDlg_Title_SigningProfile {
            get {
                return ResourceManager.GetString("CertDlg_Title_SigningProfile", resourceCulture);
            }
        }
        
        public static string CertFilter_Public_Plural {
            get {
                return ResourceManager.GetString("CertFilter_Public_Plural", resourceCulture);
            }
        }
        
        public static string CertFilter_Public_Singular {
            get {
                return ResourceManager.GetString("CertFilter_Public_Singular", resourceCulture);
            }
        }
        
        public static string CertFilter_Qualified_Plural {
            get {
                return ResourceManager.GetString("CertFilter_Qualified_Plural", resourceCulture);
            }
        }
        
        public static string CertFilter_Qualified_Singular {
            get {
                return ResourceManager.GetString("CertFilter_Qualified_Singular", resourceCulture);
            }
        }
        
        public static string CertProperties_Storage_HSM {
            get {
                return ResourceManager.GetString("CertProperties_Storage_HSM", resourceCulture);
            }
        }
        
        public static string CertProperties_Storage_Token {
            get {
                return ResourceManager.GetString("CertProperties_Storage_Token", resourceCulture);
            }
        }
        
        public static string CertProperties_Storage_Windows {
            get {
                return ResourceManager.GetString("CertProperties_Storage_Windows", resourceCulture);
            }
        }
        
        public static string CheckMark {
            get {
                return ResourceManager.GetString("CheckMark", resourceCulture);
            }
        }
        
        public static string CUS_CreateCert_PasswordLabel {
            get {
                return ResourceManager.GetString("CUS_CreateCert_PasswordLabel", resourceCulture);
            }
        }
        
        public static string CUS_CreateCert_PasswordTitle {
            get {
                return ResourceManager.GetString("CUS_CreateCert_PasswordTitle", resourceCulture);
            }
        }
        
        public static string CUS_MakePFX_PasswordLabel {
            get {
                return ResourceManager.GetString("CUS_MakePFX_PasswordLabel", resourceCulture);
            }
        }
        
        public static string CUS_MakePFX_PasswordTitle {
            get {
                return ResourceManager.GetString("CUS_MakePFX_PasswordTitle", resourceCulture);
            }
        }
        
        public static string Default_FileName {
            get {
                return ResourceManager.GetString("Default_FileName", resourceCulture);
            }
        }
        
        public static string Default_VerifyName {
            get {
                return ResourceManager.GetString("Default_VerifyName", resourceCulture);
            }
        }
        
        public static string DetailedMessage_Less {
            get {
                return ResourceManager.GetString("DetailedMessage_Less", resourceCulture);
            }
        }
        
        public static string DetailedMessage_More {
            get {
                return ResourceManager.GetString("DetailedMessage_More", resourceCulture);
            }
        }
        
        public static string Document_DefaultName {
            get {
                return ResourceManager.GetString("Document_DefaultName", resourceCulture);
            }
        }
        
        public static string Document_Suffix_Redacted {
            get {
                return ResourceManager.GetString("Document_Suffix_Redacted", resourceCulture);
            }
        }
        
        public static string DocumentName_WebArchive {
            get {
                return ResourceManager.GetString("DocumentName_WebArchive", resourceCulture);
            }
        }
        
        public static string EditLoginDlg_Label_Edit {
            get {
                return ResourceManager.GetString("EditLoginDlg_Label_Edit", resourceCulture);
            }
        }
        
        public static string EditLoginDlg_Title_Edit {
            get {
                return ResourceManager.GetString("EditLoginDlg_Title_Edit", resourceCulture);
            }
        }
        
        public static string EditProfile_CertMissing {
            get {
                return ResourceManager.GetString("EditProfile_CertMissing", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string Error_AccessDenied {
            get {
                return ResourceManager.GetString("Error_AccessDenied", resourceCulture);
            }
        }
        
        public static string Error_AlgorithmMismatch_RSA_Certificate {
            get {
                return ResourceManager.GetString("Error_AlgorithmMismatch_RSA_Certificate", resourceCulture);
            }
        }
        
        public static string Error_AlgorithmMismatch_RSA_Required {
            get {
                return ResourceManager.GetString("Error_AlgorithmMismatch_RSA_Required", resourceCulture);
            }
        }
        
        public static string Error_Application_Exception {
            get {
                return ResourceManager.GetString("Error_Application_Exception", resourceCulture);
            }
        }
        
        public static string Error_BT_NullResponse {
            get {
                return ResourceManager.GetString("Error_BT_NullResponse", resourceCulture);
            }
        }
        
        public static string Error_BTException_Signing {
            get {
                return ResourceManager.GetString("Error_BTException_Signing", resourceCulture);
            }
        }
        
        public static string Error_CannotWrite {
            get {
                return ResourceManager.GetString("Error_CannotWrite", resourceCulture);
            }
        }
        
        public static string Error_CertDlg_Details {
            get {
                return ResourceManager.GetString("Error_CertDlg_Details", resourceCulture);
            }
        }
        
        public static string Error_CertDlg_EmptyTag {
            get {
                return ResourceManager.GetString("Error_CertDlg_EmptyTag", resourceCulture);
            }
        }
        
        public static string Error_CertDlg_HSMCertWithoutKeychain {
            get {
                return ResourceManager.GetString("Error_CertDlg_HSMCertWithoutKeychain", resourceCulture);
            }
        }
        
        public static string Error_CertificateProcessing {
            get {
                return ResourceManager.GetString("Error_CertificateProcessing", resourceCulture);
            }
        }
        
        public static string Error_CertificateProcessing_Detail {
            get {
                return ResourceManager.GetString("Error_CertificateProcessing_Detail", resourceCulture);
            }
        }
        
        public static string Error_CertKeyTooShort_Detail {
            get {
                return ResourceManager.GetString("Error_CertKeyTooShort_Detail", resourceCulture);
            }
        }
        
        public static string Error_CertManager {
            get {
                return ResourceManager.GetString("Error_CertManager", resourceCulture);
            }
        }
        
        public static string Error_Context_Convert_InvalidPassword {
            get {
                return ResourceManager.GetString("Error_Context_Convert_InvalidPassword", resourceCulture);
            }
        }
        
        public static string Error_Context_Sign_InvalidPassword {
            get {
                return ResourceManager.GetString("Error_Context_Sign_InvalidPassword", resourceCulture);
            }
        }
        
        public static string Error_CoreNotInitialized {
            get {
                return ResourceManager.GetString("Error_CoreNotInitialized", resourceCulture);
            }
        }
        
        public static string Error_CreatedArea {
            get {
                return ResourceManager.GetString("Error_CreatedArea", resourceCulture);
            }
        }
        
        public static string Error_CurrentPage {
            get {
                return ResourceManager.GetString("Error_CurrentPage", resourceCulture);
            }
        }
        
        public static string Error_CUS_ArgumentMissing {
            get {
                return ResourceManager.GetString("Error_CUS_ArgumentMissing", resourceCulture);
            }
        }
        
        public static string Error_CUS_CertificateNotImported {
            get {
                return ResourceManager.GetString("Error_CUS_CertificateNotImported", resourceCulture);
            }
        }
        
        public static string Error_CUS_CreateCert_Request {
            get {
                return ResourceManager.GetString("Error_CUS_CreateCert_Request", resourceCulture);
            }
        }
        
        public static string Error_CUS_CreateCert_SavePrivate {
            get {
                return ResourceManager.GetString("Error_CUS_CreateCert_SavePrivate", resourceCulture);
            }
        }
        
        public static string Error_CUS_External_FailedToGetInput {
            get {
                return ResourceManager.GetString("Error_CUS_External_FailedToGetInput", resourceCulture);
            }
        }
        
        public static string Error_CUS_External_LoadingPDF {
            get {
                return ResourceManager.GetString("Error_CUS_External_LoadingPDF", resourceCulture);
            }
        }
        
        public static string Error_CUS_External_NoInput {
            get {
                return ResourceManager.GetString("Error_CUS_External_NoInput", resourceCulture);
            }
        }
        
        public static string Error_CUS_External_Sign_ASiC_AdvancedSignatureSettingMissing {
            get {
                return ResourceManager.GetString("Error_CUS_External_Sign_ASiC_AdvancedSignatureSettingMissing", resourceCulture);
            }
        }
        
        public static string Error_CUS_External_Sign_InputFormatNotSpecified {
            get {
                return ResourceManager.GetString("Error_CUS_External_Sign_InputFormatNotSpecified", resourceCulture);
            }
        }
        
        public static string Error_CUS_External_Sign_UnknownFormat {
            get {
                return ResourceManager.GetString("Error_CUS_External_Sign_UnknownFormat", resourceCulture);
            }
        }
        
        public static string Error_CUS_External_Sign_XML_AdvancedSignatureSettingMissing {
            get {
                return ResourceManager.GetString("Error_CUS_External_Sign_XML_AdvancedSignatureSettingMissing", resourceCulture);
            }
        }
        
        public static string Error_CUS_External_TypeMissing {
            get {
                return ResourceManager.GetString("Error_CUS_External_TypeMissing", resourceCulture);
            }
        }
        
        public static string Error_CUS_External_Visual_InvalidFormat {
            get {
                return ResourceManager.GetString("Error_CUS_External_Visual_InvalidFormat", resourceCulture);
            }
        }
        
        public static string Error_CUS_Fetch {
            get {
                return ResourceManager.GetString("Error_CUS_Fetch", resourceCulture);
            }
        }
        
        public static string Error_CUS_Fetch_Detail {
            get {
                return ResourceManager.GetString("Error_CUS_Fetch_Detail", resourceCulture);
            }
        }
        
        public static string Error_CUS_Fetch_InvalidData {
            get {
                return ResourceManager.GetString("Error_CUS_Fetch_InvalidData", resourceCulture);
            }
        }
        
        public static string Error_CUS_InvalidFormat_WebAPI_Batch {
            get {
                return ResourceManager.GetString("Error_CUS_InvalidFormat_WebAPI_Batch", resourceCulture);
            }
        }
        
        public static string Error_CUS_MakePfx_Exception {
            get {
                return ResourceManager.GetString("Error_CUS_MakePfx_Exception", resourceCulture);
            }
        }
        
        public static string Error_CUS_MakePFX_InvalidPassword {
            get {
                return ResourceManager.GetString("Error_CUS_MakePFX_InvalidPassword", resourceCulture);
            }
        }
        
        public static string Error_CUS_MalformedXML {
            get {
                return ResourceManager.GetString("Error_CUS_MalformedXML", resourceCulture);
            }
        }
        
        public static string Error_CUS_ParseRequest {
            get {
                return ResourceManager.GetString("Error_CUS_ParseRequest", resourceCulture);
            }
        }
        
        public static string Error_CUS_ParseResponse {
            get {
                return ResourceManager.GetString("Error_CUS_ParseResponse", resourceCulture);
            }
        }
        
        public static string Error_CUS_SaveCertificate_Detail {
            get {
                return ResourceManager.GetString("Error_CUS_SaveCertificate_Detail", resourceCulture);
            }
        }
        
        public static string Error_CUS_Send_UnsupportedAuth {
            get {
                return ResourceManager.GetString("Error_CUS_Send_UnsupportedAuth", resourceCulture);
            }
        }
    }
}
