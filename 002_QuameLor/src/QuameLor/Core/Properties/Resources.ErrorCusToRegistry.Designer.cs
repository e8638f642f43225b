namespace QuameLor.Core.Properties {
    
    
    public partial class Resources {
        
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
        
        public static string Error_CUS_PackageDataDecoding {
            get {
                return ResourceManager.GetString("Error_CUS_PackageDataDecoding", resourceCulture);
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
        
        public static string Error_CUS_Sign_CertNotFound {
            get {
                return ResourceManager.GetString("Error_CUS_Sign_CertNotFound", resourceCulture);
            }
        }
        
        public static string Error_CUS_Unsupported {
            get {
                return ResourceManager.GetString("Error_CUS_Unsupported", resourceCulture);
            }
        }
        
        public static string Error_CUS_UpdateLinkUnknown {
            get {
                return ResourceManager.GetString("Error_CUS_UpdateLinkUnknown", resourceCulture);
            }
        }
        
        public static string Error_CUS_Verify {
            get {
                return ResourceManager.GetString("Error_CUS_Verify", resourceCulture);
            }
        }
        
        public static string Error_Data_Upload {
            get {
                return ResourceManager.GetString("Error_Data_Upload", resourceCulture);
            }
        }
        
        public static string Error_DataDecryption {
            get {
                return ResourceManager.GetString("Error_DataDecryption", resourceCulture);
            }
        }
        
        public static string Error_Decryption_InputCorrupted {
            get {
                return ResourceManager.GetString("Error_Decryption_InputCorrupted", resourceCulture);
            }
        }
        
        public static string Error_Decryption_InputNotEncrypted {
            get {
                return ResourceManager.GetString("Error_Decryption_InputNotEncrypted", resourceCulture);
            }
        }
        
        public static string Error_Decryption_NotPkcs7 {
            get {
                return ResourceManager.GetString("Error_Decryption_NotPkcs7", resourceCulture);
            }
        }
        
        public static string Error_DisplayCertList {
            get {
                return ResourceManager.GetString("Error_DisplayCertList", resourceCulture);
            }
        }
        
        public static string Error_Document_ComputeHash {
            get {
                return ResourceManager.GetString("Error_Document_ComputeHash", resourceCulture);
            }
        }
        
        public static string Error_Document_Download {
            get {
                return ResourceManager.GetString("Error_Document_Download", resourceCulture);
            }
        }
        
        public static string Error_Document_Upload {
            get {
                return ResourceManager.GetString("Error_Document_Upload", resourceCulture);
            }
        }
        
        public static string Error_DocumentUpload_BatchNotActive {
            get {
                return ResourceManager.GetString("Error_DocumentUpload_BatchNotActive", resourceCulture);
            }
        }
        
        public static string Error_EditLogin_FailedToAddNew {
            get {
                return ResourceManager.GetString("Error_EditLogin_FailedToAddNew", resourceCulture);
            }
        }
        
        public static string Error_EditLogin_FailedToChangeType {
            get {
                return ResourceManager.GetString("Error_EditLogin_FailedToChangeType", resourceCulture);
            }
        }
        
        public static string Error_EditLogin_FailedToStoreChangesToCurrent {
            get {
                return ResourceManager.GetString("Error_EditLogin_FailedToStoreChangesToCurrent", resourceCulture);
            }
        }
        
        public static string Error_eToken_Settings_ShowNoNewCertsMessage_Registry_Set {
            get {
                return ResourceManager.GetString("Error_eToken_Settings_ShowNoNewCertsMessage_Registry_Set", resourceCulture);
            }
        }
        
        public static string Error_Export_Exception {
            get {
                return ResourceManager.GetString("Error_Export_Exception", resourceCulture);
            }
        }
        
        public static string Error_Export_General {
            get {
                return ResourceManager.GetString("Error_Export_General", resourceCulture);
            }
        }
        
        public static string Error_FAC602Task_IncompleteData {
            get {
                return ResourceManager.GetString("Error_FAC602Task_IncompleteData", resourceCulture);
            }
        }
        
        public static string Error_FAC602Task_UnsupportedCommand {
            get {
                return ResourceManager.GetString("Error_FAC602Task_UnsupportedCommand", resourceCulture);
            }
        }
        
        public static string Error_FailedToAcquireKeyContext {
            get {
                return ResourceManager.GetString("Error_FailedToAcquireKeyContext", resourceCulture);
            }
        }
        
        public static string Error_FF_NoOrganizationSelected {
            get {
                return ResourceManager.GetString("Error_FF_NoOrganizationSelected", resourceCulture);
            }
        }
        
        public static string Error_FF_NoSDKUrl {
            get {
                return ResourceManager.GetString("Error_FF_NoSDKUrl", resourceCulture);
            }
        }
        
        public static string Error_FileIsReadOnly {
            get {
                return ResourceManager.GetString("Error_FileIsReadOnly", resourceCulture);
            }
        }
        
        public static string Error_FileIsReadOnly_FilePath {
            get {
                return ResourceManager.GetString("Error_FileIsReadOnly_FilePath", resourceCulture);
            }
        }
        
        public static string Error_GetArea_MissingData {
            get {
                return ResourceManager.GetString("Error_GetArea_MissingData", resourceCulture);
            }
        }
        
        public static string Error_GetArea_OpenDocument {
            get {
                return ResourceManager.GetString("Error_GetArea_OpenDocument", resourceCulture);
            }
        }
        
        public static string Error_GetSignedVersion_InvalidIndex {
            get {
                return ResourceManager.GetString("Error_GetSignedVersion_InvalidIndex", resourceCulture);
            }
        }
        
        public static string Error_HSM_Listing {
            get {
                return ResourceManager.GetString("Error_HSM_Listing", resourceCulture);
            }
        }
        
        public static string Error_HSM_Listing_Detail {
            get {
                return ResourceManager.GetString("Error_HSM_Listing_Detail", resourceCulture);
            }
        }
        
        public static string Error_HSM_PIN_TooShort {
            get {
                return ResourceManager.GetString("Error_HSM_PIN_TooShort", resourceCulture);
            }
        }
        
        public static string Error_HSM_PUK_TooShort {
            get {
                return ResourceManager.GetString("Error_HSM_PUK_TooShort", resourceCulture);
            }
        }
        
        public static string Error_HSM_SignHash {
            get {
                return ResourceManager.GetString("Error_HSM_SignHash", resourceCulture);
            }
        }
        
        public static string Error_ImageAnnot_DisplayImage {
            get {
                return ResourceManager.GetString("Error_ImageAnnot_DisplayImage", resourceCulture);
            }
        }
        
        public static string Error_Import {
            get {
                return ResourceManager.GetString("Error_Import", resourceCulture);
            }
        }
        
        public static string Error_InputDocument_LegacyOffice {
            get {
                return ResourceManager.GetString("Error_InputDocument_LegacyOffice", resourceCulture);
            }
        }
        
        public static string Error_InputDocument_NotOffice {
            get {
                return ResourceManager.GetString("Error_InputDocument_NotOffice", resourceCulture);
            }
        }
        
        public static string Error_InputDocument_NotPDF {
            get {
                return ResourceManager.GetString("Error_InputDocument_NotPDF", resourceCulture);
            }
        }
        
        public static string Error_InvalidInputFile {
            get {
                return ResourceManager.GetString("Error_InvalidInputFile", resourceCulture);
            }
        }
        
        public static string Error_InvalidPage {
            get {
                return ResourceManager.GetString("Error_InvalidPage", resourceCulture);
            }
        }
        
        public static string Error_InvalidParameter {
            get {
                return ResourceManager.GetString("Error_InvalidParameter", resourceCulture);
            }
        }
        
        public static string Error_InvalidURL {
            get {
                return ResourceManager.GetString("Error_InvalidURL", resourceCulture);
            }
        }
        
        public static string Error_IO_BatchVisual_FailedToLoad {
            get {
                return ResourceManager.GetString("Error_IO_BatchVisual_FailedToLoad", resourceCulture);
            }
        }
        
        public static string Error_IO_BatchVisual_FileNotFound {
            get {
                return ResourceManager.GetString("Error_IO_BatchVisual_FileNotFound", resourceCulture);
            }
        }
        
        public static string Error_IO_BatchVisual_IncompleteRequest {
            get {
                return ResourceManager.GetString("Error_IO_BatchVisual_IncompleteRequest", resourceCulture);
            }
        }
        
        public static string Error_IO_BatchVisual_MissingData {
            get {
                return ResourceManager.GetString("Error_IO_BatchVisual_MissingData", resourceCulture);
            }
        }
        
        public static string Error_IO_NoRequest {
            get {
                return ResourceManager.GetString("Error_IO_NoRequest", resourceCulture);
            }
        }
        
        public static string Error_ISDS_ModuleException {
            get {
                return ResourceManager.GetString("Error_ISDS_ModuleException", resourceCulture);
            }
        }
        
        public static string Error_Keychain602_Communication {
            get {
                return ResourceManager.GetString("Error_Keychain602_Communication", resourceCulture);
            }
        }
        
        public static string Error_Keychain602_Settings_AlreadyRunning_Registry_Set {
            get {
                return ResourceManager.GetString("Error_Keychain602_Settings_AlreadyRunning_Registry_Set", resourceCulture);
            }
        }
        
        public static string Error_Keychain602_Settings_AutoLogin_Registry_Set {
            get {
                return ResourceManager.GetString("Error_Keychain602_Settings_AutoLogin_Registry_Set", resourceCulture);
            }
        }
        
        public static string Error_Keychain602_Settings_Startup_Registry_Remove {
            get {
                return ResourceManager.GetString("Error_Keychain602_Settings_Startup_Registry_Remove", resourceCulture);
            }
        }
        
        public static string Error_Keychain602_Settings_Startup_Registry_Set {
            get {
                return ResourceManager.GetString("Error_Keychain602_Settings_Startup_Registry_Set", resourceCulture);
            }
        }
        
        public static string Error_Keychain602_Start {
            get {
                return ResourceManager.GetString("Error_Keychain602_Start", resourceCulture);
            }
        }
        
        public static string Error_LicCert_Error {
            get {
                return ResourceManager.GetString("Error_LicCert_Error", resourceCulture);
            }
        }
        
        public static string Error_LicCert_InvalidResponse {
            get {
                return ResourceManager.GetString("Error_LicCert_InvalidResponse", resourceCulture);
            }
        }
        
        public static string Error_LicCert_Unsuccessful {
            get {
                return ResourceManager.GetString("Error_LicCert_Unsuccessful", resourceCulture);
            }
        }
        
        public static string Error_Login {
            get {
                return ResourceManager.GetString("Error_Login", resourceCulture);
            }
        }
        
        public static string Error_Login_CannotConnect {
            get {
                return ResourceManager.GetString("Error_Login_CannotConnect", resourceCulture);
            }
        }
        
        public static string Error_Login_CheckProxy {
            get {
                return ResourceManager.GetString("Error_Login_CheckProxy", resourceCulture);
            }
        }
        
        public static string Error_Login_Denied {
            get {
                return ResourceManager.GetString("Error_Login_Denied", resourceCulture);
            }
        }
        
        public static string Error_Login_EmptyResponse {
            get {
                return ResourceManager.GetString("Error_Login_EmptyResponse", resourceCulture);
            }
        }
        
        public static string Error_Login_Forbidden {
            get {
                return ResourceManager.GetString("Error_Login_Forbidden", resourceCulture);
            }
        }
        
        public static string Error_Login_NullResponse {
            get {
                return ResourceManager.GetString("Error_Login_NullResponse", resourceCulture);
            }
        }
        
        public static string Error_Login_OAuth_MSAL {
            get {
                return ResourceManager.GetString("Error_Login_OAuth_MSAL", resourceCulture);
            }
        }
        
        public static string Error_Login_ProcessResponse {
            get {
                return ResourceManager.GetString("Error_Login_ProcessResponse", resourceCulture);
            }
        }
        
        public static string Error_Login_Required {
            get {
                return ResourceManager.GetString("Error_Login_Required", resourceCulture);
            }
        }
        
        public static string Error_Login_Unauthorized {
            get {
                return ResourceManager.GetString("Error_Login_Unauthorized", resourceCulture);
            }
        }
        
        public static string Error_Login_Verify {
            get {
                return ResourceManager.GetString("Error_Login_Verify", resourceCulture);
            }
        }
        
        public static string Error_LoginToXML {
            get {
                return ResourceManager.GetString("Error_LoginToXML", resourceCulture);
            }
        }
        
        public static string Error_MSAL_InvalidClient {
            get {
                return ResourceManager.GetString("Error_MSAL_InvalidClient", resourceCulture);
            }
        }
        
        public static string Error_MSAL_OAuthCancelled {
            get {
                return ResourceManager.GetString("Error_MSAL_OAuthCancelled", resourceCulture);
            }
        }
        
        public static string Error_MSGraph_NullResponse {
            get {
                return ResourceManager.GetString("Error_MSGraph_NullResponse", resourceCulture);
            }
        }
        
        public static string Error_MSGraph_NullResponseContent {
            get {
                return ResourceManager.GetString("Error_MSGraph_NullResponseContent", resourceCulture);
            }
        }
        
        public static string Error_NoDefaultApplication {
            get {
                return ResourceManager.GetString("Error_NoDefaultApplication", resourceCulture);
            }
        }
        
        public static string Error_Office {
            get {
                return ResourceManager.GetString("Error_Office", resourceCulture);
            }
        }
        
        public static string Error_Office_SignCorrupted {
            get {
                return ResourceManager.GetString("Error_Office_SignCorrupted", resourceCulture);
            }
        }
        
        public static string Error_Office_Timestamp {
            get {
                return ResourceManager.GetString("Error_Office_Timestamp", resourceCulture);
            }
        }
        
        public static string Error_OfficePreview {
            get {
                return ResourceManager.GetString("Error_OfficePreview", resourceCulture);
            }
        }
        
        public static string Error_OfficePreview_Sign {
            get {
                return ResourceManager.GetString("Error_OfficePreview_Sign", resourceCulture);
            }
        }
        
        public static string Error_OpenFile {
            get {
                return ResourceManager.GetString("Error_OpenFile", resourceCulture);
            }
        }
        
        public static string Error_OpenFile_Exception {
            get {
                return ResourceManager.GetString("Error_OpenFile_Exception", resourceCulture);
            }
        }
        
        public static string Error_OpenFile_Name {
            get {
                return ResourceManager.GetString("Error_OpenFile_Name", resourceCulture);
            }
        }
        
        public static string Error_OpenFile_Name_Exception {
            get {
                return ResourceManager.GetString("Error_OpenFile_Name_Exception", resourceCulture);
            }
        }
        
        public static string Error_OpenFile_NoInputData {
            get {
                return ResourceManager.GetString("Error_OpenFile_NoInputData", resourceCulture);
            }
        }
        
        public static string Error_OpenFile_NotFound {
            get {
                return ResourceManager.GetString("Error_OpenFile_NotFound", resourceCulture);
            }
        }
        
        public static string Error_OpenFolder {
            get {
                return ResourceManager.GetString("Error_OpenFolder", resourceCulture);
            }
        }
        
        public static string Error_OpenKeychain_Import {
            get {
                return ResourceManager.GetString("Error_OpenKeychain_Import", resourceCulture);
            }
        }
        
        public static string Error_OutOfMemory {
            get {
                return ResourceManager.GetString("Error_OutOfMemory", resourceCulture);
            }
        }
        
        public static string Error_OwnerPassword_Mismatch {
            get {
                return ResourceManager.GetString("Error_OwnerPassword_Mismatch", resourceCulture);
            }
        }
        
        public static string Error_PDFViewer_NotInitialized {
            get {
                return ResourceManager.GetString("Error_PDFViewer_NotInitialized", resourceCulture);
            }
        }
        
        public static string Error_PreInit {
            get {
                return ResourceManager.GetString("Error_PreInit", resourceCulture);
            }
        }
        
        public static string Error_ProfileWithHSMCertificateButRoleMissing_OtherCert {
            get {
                return ResourceManager.GetString("Error_ProfileWithHSMCertificateButRoleMissing_OtherCert", resourceCulture);
            }
        }
        
        public static string Error_ProfileWithHSMCertificateButRoleMissing_OtherProfile {
            get {
                return ResourceManager.GetString("Error_ProfileWithHSMCertificateButRoleMissing_OtherProfile", resourceCulture);
            }
        }
        
        public static string Error_ProfileWithUnsupportedCert_EC_OtherCert {
            get {
                return ResourceManager.GetString("Error_ProfileWithUnsupportedCert_EC_OtherCert", resourceCulture);
            }
        }
        
        public static string Error_ProfileWithUnsupportedCert_EC_OtherProfile {
            get {
                return ResourceManager.GetString("Error_ProfileWithUnsupportedCert_EC_OtherProfile", resourceCulture);
            }
        }
        
        public static string Error_ProfileWithUnsupportedStorage_HSM_OtherCert {
            get {
                return ResourceManager.GetString("Error_ProfileWithUnsupportedStorage_HSM_OtherCert", resourceCulture);
            }
        }
        
        public static string Error_ProfileWithUnsupportedStorage_HSM_OtherProfile {
            get {
                return ResourceManager.GetString("Error_ProfileWithUnsupportedStorage_HSM_OtherProfile", resourceCulture);
            }
        }
        
        public static string Error_ProfileWithUnsupportedStorage_SBT_OtherCert {
            get {
                return ResourceManager.GetString("Error_ProfileWithUnsupportedStorage_SBT_OtherCert", resourceCulture);
            }
        }
        
        public static string Error_ProfileWithUnsupportedStorage_SBT_OtherProfile {
            get {
                return ResourceManager.GetString("Error_ProfileWithUnsupportedStorage_SBT_OtherProfile", resourceCulture);
            }
        }
        
        public static string Error_Proxy_InvalidURL {
            get {
                return ResourceManager.GetString("Error_Proxy_InvalidURL", resourceCulture);
            }
        }
        
        public static string Error_Proxy_SettingError {
            get {
                return ResourceManager.GetString("Error_Proxy_SettingError", resourceCulture);
            }
        }
        
        public static string Error_ProxyTest_NoResponse {
            get {
                return ResourceManager.GetString("Error_ProxyTest_NoResponse", resourceCulture);
            }
        }
        
        public static string Error_Registry_Save {
            get {
                return ResourceManager.GetString("Error_Registry_Save", resourceCulture);
            }
        }
    }
}
