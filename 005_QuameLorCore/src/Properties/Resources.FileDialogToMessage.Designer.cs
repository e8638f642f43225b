namespace QuameLor.Core.Properties {
    
    
    public partial class Resources {
        
        public static string FileDialog_ExternalSignatures {
            get {
                return ResourceManager.GetString("FileDialog_ExternalSignatures", resourceCulture);
            }
        }
        
        public static string FileDialog_GivenType {
            get {
                return ResourceManager.GetString("FileDialog_GivenType", resourceCulture);
            }
        }
        
        public static string FileDialog_Images {
            get {
                return ResourceManager.GetString("FileDialog_Images", resourceCulture);
            }
        }
        
        public static string FileDialog_JPEGs {
            get {
                return ResourceManager.GetString("FileDialog_JPEGs", resourceCulture);
            }
        }
        
        public static string FileDialog_MSOffice {
            get {
                return ResourceManager.GetString("FileDialog_MSOffice", resourceCulture);
            }
        }
        
        public static string FileDialog_OpenOffice {
            get {
                return ResourceManager.GetString("FileDialog_OpenOffice", resourceCulture);
            }
        }
        
        public static string FileDialog_P7Bs {
            get {
                return ResourceManager.GetString("FileDialog_P7Bs", resourceCulture);
            }
        }
        
        public static string FileDialog_PDFs {
            get {
                return ResourceManager.GetString("FileDialog_PDFs", resourceCulture);
            }
        }
        
        public static string FileDialog_PKCS12 {
            get {
                return ResourceManager.GetString("FileDialog_PKCS12", resourceCulture);
            }
        }
        
        public static string FileDialog_PNGs {
            get {
                return ResourceManager.GetString("FileDialog_PNGs", resourceCulture);
            }
        }
        
        public static string FileDialog_RedactMask {
            get {
                return ResourceManager.GetString("FileDialog_RedactMask", resourceCulture);
            }
        }
        
        public static string FileDialog_RedactMask_DefaultName {
            get {
                return ResourceManager.GetString("FileDialog_RedactMask_DefaultName", resourceCulture);
            }
        }
        
        public static string FileDialog_TIFFs {
            get {
                return ResourceManager.GetString("FileDialog_TIFFs", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Open_Document {
            get {
                return ResourceManager.GetString("FileDialog_Title_Open_Document", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Open_File {
            get {
                return ResourceManager.GetString("FileDialog_Title_Open_File", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Open_LoadMask {
            get {
                return ResourceManager.GetString("FileDialog_Title_Open_LoadMask", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Open_Seal {
            get {
                return ResourceManager.GetString("FileDialog_Title_Open_Seal", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Open_SelectCertificate {
            get {
                return ResourceManager.GetString("FileDialog_Title_Open_SelectCertificate", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Open_Sign {
            get {
                return ResourceManager.GetString("FileDialog_Title_Open_Sign", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Open_Verify {
            get {
                return ResourceManager.GetString("FileDialog_Title_Open_Verify", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Open_ZFO {
            get {
                return ResourceManager.GetString("FileDialog_Title_Open_ZFO", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Save_EncryptedSharepoint {
            get {
                return ResourceManager.GetString("FileDialog_Title_Save_EncryptedSharepoint", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Save_ExternalSignature {
            get {
                return ResourceManager.GetString("FileDialog_Title_Save_ExternalSignature", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_Save_Sealed {
            get {
                return ResourceManager.GetString("FileDialog_Title_Save_Sealed", resourceCulture);
            }
        }
        
        public static string FileDialog_Title_SaveAs {
            get {
                return ResourceManager.GetString("FileDialog_Title_SaveAs", resourceCulture);
            }
        }
        
        public static string FileDialog_ZFOs {
            get {
                return ResourceManager.GetString("FileDialog_ZFOs", resourceCulture);
            }
        }
        
        public static string FileName_GeneratedCertificatePFX {
            get {
                return ResourceManager.GetString("FileName_GeneratedCertificatePFX", resourceCulture);
            }
        }
        
        public static string FolderBrowserDialog_Description_DataMailboxArchiveFolder {
            get {
                return ResourceManager.GetString("FolderBrowserDialog_Description_DataMailboxArchiveFolder", resourceCulture);
            }
        }
        
        public static string Format_Date {
            get {
                return ResourceManager.GetString("Format_Date", resourceCulture);
            }
        }
        
        public static string Format_Date_Short {
            get {
                return ResourceManager.GetString("Format_Date_Short", resourceCulture);
            }
        }
        
        public static string Format_DateTime {
            get {
                return ResourceManager.GetString("Format_DateTime", resourceCulture);
            }
        }
        
        public static string Format_DateTime_atHM {
            get {
                return ResourceManager.GetString("Format_DateTime_atHM", resourceCulture);
            }
        }
        
        public static string Format_DateTime_HM {
            get {
                return ResourceManager.GetString("Format_DateTime_HM", resourceCulture);
            }
        }
        
        public static string Format_DateTime_HMS {
            get {
                return ResourceManager.GetString("Format_DateTime_HMS", resourceCulture);
            }
        }
        
        public static string Format_DateTime_HMSZ {
            get {
                return ResourceManager.GetString("Format_DateTime_HMSZ", resourceCulture);
            }
        }
        
        public static string Format_Time_HM {
            get {
                return ResourceManager.GetString("Format_Time_HM", resourceCulture);
            }
        }
        
        public static string Format_Time_HMS {
            get {
                return ResourceManager.GetString("Format_Time_HMS", resourceCulture);
            }
        }
        
        public static string HSM_AuthMode_602Key {
            get {
                return ResourceManager.GetString("HSM_AuthMode_602Key", resourceCulture);
            }
        }
        
        public static string HSM_AuthMode_PIN {
            get {
                return ResourceManager.GetString("HSM_AuthMode_PIN", resourceCulture);
            }
        }
        
        public static string HSM_CertStatus_Disabled {
            get {
                return ResourceManager.GetString("HSM_CertStatus_Disabled", resourceCulture);
            }
        }
        
        public static string HSM_CertStatus_Enabled {
            get {
                return ResourceManager.GetString("HSM_CertStatus_Enabled", resourceCulture);
            }
        }
        
        public static string HSM_CertStatus_NotOnList {
            get {
                return ResourceManager.GetString("HSM_CertStatus_NotOnList", resourceCulture);
            }
        }
        
        public static string HSM_CertStatus_Revoked {
            get {
                return ResourceManager.GetString("HSM_CertStatus_Revoked", resourceCulture);
            }
        }
        
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        public static string Label_Protected {
            get {
                return ResourceManager.GetString("Label_Protected", resourceCulture);
            }
        }
        
        public static string Label_Protected_Owner {
            get {
                return ResourceManager.GetString("Label_Protected_Owner", resourceCulture);
            }
        }
        
        public static string Login_OAuth {
            get {
                return ResourceManager.GetString("Login_OAuth", resourceCulture);
            }
        }
        
        public static string Login_OAuth_MSEntra {
            get {
                return ResourceManager.GetString("Login_OAuth_MSEntra", resourceCulture);
            }
        }
        
        public static string Login_Other {
            get {
                return ResourceManager.GetString("Login_Other", resourceCulture);
            }
        }
        
        public static string Login_SetCredentials {
            get {
                return ResourceManager.GetString("Login_SetCredentials", resourceCulture);
            }
        }
        
        public static string Login_Type_602ID {
            get {
                return ResourceManager.GetString("Login_Type_602ID", resourceCulture);
            }
        }
        
        public static string Login_Type_Company {
            get {
                return ResourceManager.GetString("Login_Type_Company", resourceCulture);
            }
        }
        
        public static string Login_Type_Sofa {
            get {
                return ResourceManager.GetString("Login_Type_Sofa", resourceCulture);
            }
        }
        
        public static string Login_Untrustworthy_Certificate {
            get {
                return ResourceManager.GetString("Login_Untrustworthy_Certificate", resourceCulture);
            }
        }
        
        public static string LTV_CertificateIssuedBy {
            get {
                return ResourceManager.GetString("LTV_CertificateIssuedBy", resourceCulture);
            }
        }
        
        public static string LTV_Comment {
            get {
                return ResourceManager.GetString("LTV_Comment", resourceCulture);
            }
        }
        
        public static string LTV_Details {
            get {
                return ResourceManager.GetString("LTV_Details", resourceCulture);
            }
        }
        
        public static string LTV_Error_UnableToGetSignatureData {
            get {
                return ResourceManager.GetString("LTV_Error_UnableToGetSignatureData", resourceCulture);
            }
        }
        
        public static string LTV_Resume {
            get {
                return ResourceManager.GetString("LTV_Resume", resourceCulture);
            }
        }
        
        public static string LTV_SignatureCount {
            get {
                return ResourceManager.GetString("LTV_SignatureCount", resourceCulture);
            }
        }
        
        public static string LTV_SignatureNumber {
            get {
                return ResourceManager.GetString("LTV_SignatureNumber", resourceCulture);
            }
        }
        
        public static string LTV_VerificationPossibleUntil {
            get {
                return ResourceManager.GetString("LTV_VerificationPossibleUntil", resourceCulture);
            }
        }
        
        public static string LTV_VerificationResult {
            get {
                return ResourceManager.GetString("LTV_VerificationResult", resourceCulture);
            }
        }
        
        public static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }
        
        public static string Message_Batch_FailedList {
            get {
                return ResourceManager.GetString("Message_Batch_FailedList", resourceCulture);
            }
        }
        
        public static string Message_Batch_Finished {
            get {
                return ResourceManager.GetString("Message_Batch_Finished", resourceCulture);
            }
        }
        
        public static string Message_Batch_Successful {
            get {
                return ResourceManager.GetString("Message_Batch_Successful", resourceCulture);
            }
        }
        
        public static string Message_Batch_Successful_OutputDir {
            get {
                return ResourceManager.GetString("Message_Batch_Successful_OutputDir", resourceCulture);
            }
        }
        
        public static string Message_Bluetooth_GeneratedCertificateStored {
            get {
                return ResourceManager.GetString("Message_Bluetooth_GeneratedCertificateStored", resourceCulture);
            }
        }
        
        public static string Message_ClosingPDFForOfficePreview {
            get {
                return ResourceManager.GetString("Message_ClosingPDFForOfficePreview", resourceCulture);
            }
        }
        
        public static string Message_Compressed {
            get {
                return ResourceManager.GetString("Message_Compressed", resourceCulture);
            }
        }
        
        public static string Message_Connecting {
            get {
                return ResourceManager.GetString("Message_Connecting", resourceCulture);
            }
        }
        
        public static string Message_CUS_CannotImportInProtectedMode {
            get {
                return ResourceManager.GetString("Message_CUS_CannotImportInProtectedMode", resourceCulture);
            }
        }
        
        public static string Message_CUS_CertificateSaved {
            get {
                return ResourceManager.GetString("Message_CUS_CertificateSaved", resourceCulture);
            }
        }
        
        public static string Message_CUS_CertificateSaved_IEProtectedMode {
            get {
                return ResourceManager.GetString("Message_CUS_CertificateSaved_IEProtectedMode", resourceCulture);
            }
        }
        
        public static string Message_CUS_CertificateSaved1 {
            get {
                return ResourceManager.GetString("Message_CUS_CertificateSaved1", resourceCulture);
            }
        }
        
        public static string Message_CUS_TempCertificateDeleted {
            get {
                return ResourceManager.GetString("Message_CUS_TempCertificateDeleted", resourceCulture);
            }
        }
        
        public static string Message_Data_Signed {
            get {
                return ResourceManager.GetString("Message_Data_Signed", resourceCulture);
            }
        }
        
        public static string Message_Document_Saved {
            get {
                return ResourceManager.GetString("Message_Document_Saved", resourceCulture);
            }
        }
        
        public static string Message_Document_Signed {
            get {
                return ResourceManager.GetString("Message_Document_Signed", resourceCulture);
            }
        }
        
        public static string Message_Document_Signed_UploadOnClose {
            get {
                return ResourceManager.GetString("Message_Document_Signed_UploadOnClose", resourceCulture);
            }
        }
        
        public static string Message_Document_SignedWithTS {
            get {
                return ResourceManager.GetString("Message_Document_SignedWithTS", resourceCulture);
            }
        }
        
        public static string Message_Document_SignedWithTS_Lansatro {
            get {
                return ResourceManager.GetString("Message_Document_SignedWithTS_Lansatro", resourceCulture);
            }
        }
        
        public static string Message_Downloading {
            get {
                return ResourceManager.GetString("Message_Downloading", resourceCulture);
            }
        }
        
        public static string Message_Encrypt_OK {
            get {
                return ResourceManager.GetString("Message_Encrypt_OK", resourceCulture);
            }
        }
        
        public static string Message_Encrypt_Removed {
            get {
                return ResourceManager.GetString("Message_Encrypt_Removed", resourceCulture);
            }
        }
        
        public static string Message_Export_OK {
            get {
                return ResourceManager.GetString("Message_Export_OK", resourceCulture);
            }
        }
        
        public static string Message_ExtractedTextCopiedToClipboard {
            get {
                return ResourceManager.GetString("Message_ExtractedTextCopiedToClipboard", resourceCulture);
            }
        }
        
        public static string Message_FormSign_UseProfile {
            get {
                return ResourceManager.GetString("Message_FormSign_UseProfile", resourceCulture);
            }
        }
        
        public static string Message_ISDS_SignedIn {
            get {
                return ResourceManager.GetString("Message_ISDS_SignedIn", resourceCulture);
            }
        }
        
        public static string Message_LicCert_Success {
            get {
                return ResourceManager.GetString("Message_LicCert_Success", resourceCulture);
            }
        }
        
        public static string Message_Merge_Done {
            get {
                return ResourceManager.GetString("Message_Merge_Done", resourceCulture);
            }
        }
        
        public static string Message_NewVersion_Downloaded {
            get {
                return ResourceManager.GetString("Message_NewVersion_Downloaded", resourceCulture);
            }
        }
        
        public static string Message_NoSignatures {
            get {
                return ResourceManager.GetString("Message_NoSignatures", resourceCulture);
            }
        }
        
        public static string Message_OCR_Complete {
            get {
                return ResourceManager.GetString("Message_OCR_Complete", resourceCulture);
            }
        }
        
        public static string Message_Package_Created {
            get {
                return ResourceManager.GetString("Message_Package_Created", resourceCulture);
            }
        }
        
        public static string Message_PleaseWait {
            get {
                return ResourceManager.GetString("Message_PleaseWait", resourceCulture);
            }
        }
        
        public static string Message_SolraLix_PKCS11_NewCertDownloaded {
            get {
                return ResourceManager.GetString("Message_SolraLix_PKCS11_NewCertDownloaded", resourceCulture);
            }
        }
        
        public static string Message_SolraLix_Renewal_RequestOK {
            get {
                return ResourceManager.GetString("Message_SolraLix_Renewal_RequestOK", resourceCulture);
            }
        }
        
        public static string Message_Proxy_Disabled {
            get {
                return ResourceManager.GetString("Message_Proxy_Disabled", resourceCulture);
            }
        }
        
        public static string Message_Proxy_SetCustom {
            get {
                return ResourceManager.GetString("Message_Proxy_SetCustom", resourceCulture);
            }
        }
        
        public static string Message_Proxy_SetToIE {
            get {
                return ResourceManager.GetString("Message_Proxy_SetToIE", resourceCulture);
            }
        }
        
        public static string Message_RedactMask_Saved {
            get {
                return ResourceManager.GetString("Message_RedactMask_Saved", resourceCulture);
            }
        }
        
        public static string Message_Remove_OK {
            get {
                return ResourceManager.GetString("Message_Remove_OK", resourceCulture);
            }
        }
        
        public static string Message_Settings_SigningProfiles_NotLoggedIn {
            get {
                return ResourceManager.GetString("Message_Settings_SigningProfiles_NotLoggedIn", resourceCulture);
            }
        }
        
        public static string Message_Settings_UpToDate {
            get {
                return ResourceManager.GetString("Message_Settings_UpToDate", resourceCulture);
            }
        }
        
        public static string Message_SharePoint_FileUploaded {
            get {
                return ResourceManager.GetString("Message_SharePoint_FileUploaded", resourceCulture);
            }
        }
        
        public static string Message_Sign_CreateArea {
            get {
                return ResourceManager.GetString("Message_Sign_CreateArea", resourceCulture);
            }
        }
        
        public static string Message_Sign_UsingProfile {
            get {
                return ResourceManager.GetString("Message_Sign_UsingProfile", resourceCulture);
            }
        }
        
        public static string Message_SigningProfile_DownloadingImage {
            get {
                return ResourceManager.GetString("Message_SigningProfile_DownloadingImage", resourceCulture);
            }
        }
        
        public static string Message_SigningProfile_ImageDownloaded {
            get {
                return ResourceManager.GetString("Message_SigningProfile_ImageDownloaded", resourceCulture);
            }
        }
        
        public static string Message_SignMaster_Request_Accepted {
            get {
                return ResourceManager.GetString("Message_SignMaster_Request_Accepted", resourceCulture);
            }
        }
        
        public static string Message_SignMaster_Request_Received {
            get {
                return ResourceManager.GetString("Message_SignMaster_Request_Received", resourceCulture);
            }
        }
        
        public static string Message_SignMaster_Stored {
            get {
                return ResourceManager.GetString("Message_SignMaster_Stored", resourceCulture);
            }
        }
        
        public static string Message_VerifyDetached_Success {
            get {
                return ResourceManager.GetString("Message_VerifyDetached_Success", resourceCulture);
            }
        }
        
        public static string Message_Wait_FAC_SendingDocument {
            get {
                return ResourceManager.GetString("Message_Wait_FAC_SendingDocument", resourceCulture);
            }
        }
        
        public static string Message_Wait_LoadingSigningProfiles {
            get {
                return ResourceManager.GetString("Message_Wait_LoadingSigningProfiles", resourceCulture);
            }
        }
        
        public static string Message_Wait_LocalZFO {
            get {
                return ResourceManager.GetString("Message_Wait_LocalZFO", resourceCulture);
            }
        }
        
        public static string Message_Wait_Login_Sofa {
            get {
                return ResourceManager.GetString("Message_Wait_Login_Sofa", resourceCulture);
            }
        }
        
        public static string Message_Wait_RequestingTimeStamp {
            get {
                return ResourceManager.GetString("Message_Wait_RequestingTimeStamp", resourceCulture);
            }
        }
        
        public static string Message_Wait_RevocationCheck {
            get {
                return ResourceManager.GetString("Message_Wait_RevocationCheck", resourceCulture);
            }
        }
    }
}
