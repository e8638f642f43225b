namespace QuameLor.Core.Properties {
    
    
    public partial class Resources {
        
        public static string Warning_DocumentModified_Logout {
            get {
                return ResourceManager.GetString("Warning_DocumentModified_Logout", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_DocumentModified_Open {
            get {
                return ResourceManager.GetString("Warning_DocumentModified_Open", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_Export_DisplayOutput_Detail {
            get {
                return ResourceManager.GetString("Warning_Export_DisplayOutput_Detail", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_FAC_DocumentUpload_Threshold {
            get {
                return ResourceManager.GetString("Warning_FAC_DocumentUpload_Threshold", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_FormFlow_OrganizationHasNoRmsId {
            get {
                return ResourceManager.GetString("Warning_FormFlow_OrganizationHasNoRmsId", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_ISDS_AttachmentLimitExceeded {
            get {
                return ResourceManager.GetString("Warning_ISDS_AttachmentLimitExceeded", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_ISDS_PasswordExpiration {
            get {
                return ResourceManager.GetString("Warning_ISDS_PasswordExpiration", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_LocalZFO_ZippedForm {
            get {
                return ResourceManager.GetString("Warning_LocalZFO_ZippedForm", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_Login_Busy {
            get {
                return ResourceManager.GetString("Warning_Login_Busy", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_LoginRequired {
            get {
                return ResourceManager.GetString("Warning_LoginRequired", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_OperationInProgress {
            get {
                return ResourceManager.GetString("Warning_OperationInProgress", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SolraLix_CertificateNotImported {
            get {
                return ResourceManager.GetString("Warning_SolraLix_CertificateNotImported", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SolraLix_Renewal_PrivateKeyMissing {
            get {
                return ResourceManager.GetString("Warning_SolraLix_Renewal_PrivateKeyMissing", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_Print_UnsupportedCopiesAmount {
            get {
                return ResourceManager.GetString("Warning_Print_UnsupportedCopiesAmount", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_ProfileCertDoesntMatchWebAPICertFilter {
            get {
                return ResourceManager.GetString("Warning_ProfileCertDoesntMatchWebAPICertFilter", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_Proxy_EmptyURL {
            get {
                return ResourceManager.GetString("Warning_Proxy_EmptyURL", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_RemoveSignatures_Detail {
            get {
                return ResourceManager.GetString("Warning_RemoveSignatures_Detail", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_Scan_NoData {
            get {
                return ResourceManager.GetString("Warning_Scan_NoData", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_Sett_TSA_NotSet {
            get {
                return ResourceManager.GetString("Warning_Sett_TSA_NotSet", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_Sett_WS_NotSet {
            get {
                return ResourceManager.GetString("Warning_Sett_WS_NotSet", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SignatureBreach {
            get {
                return ResourceManager.GetString("Warning_SignatureBreach", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SignatureConfigFile_InvalidArea {
            get {
                return ResourceManager.GetString("Warning_SignatureConfigFile_InvalidArea", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SignatureRemove {
            get {
                return ResourceManager.GetString("Warning_SignatureRemove", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SignatureReport_Encrypted {
            get {
                return ResourceManager.GetString("Warning_SignatureReport_Encrypted", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SignedDocumentRemove {
            get {
                return ResourceManager.GetString("Warning_SignedDocumentRemove", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SigningProfile_CertificateExpired {
            get {
                return ResourceManager.GetString("Warning_SigningProfile_CertificateExpired", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SigningProfile_CertificateNotYetValid {
            get {
                return ResourceManager.GetString("Warning_SigningProfile_CertificateNotYetValid", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_SignMaster_Request_CertIssued {
            get {
                return ResourceManager.GetString("Warning_SignMaster_Request_CertIssued", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_StoredLogin_AliasExists {
            get {
                return ResourceManager.GetString("Warning_StoredLogin_AliasExists", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_TimestampingProfileNotAllowedForCurrentAction {
            get {
                return ResourceManager.GetString("Warning_TimestampingProfileNotAllowedForCurrentAction", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_Trial_Expired {
            get {
                return ResourceManager.GetString("Warning_Trial_Expired", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_VisualizationNotAvailableForSelectedCertificate {
            get {
                return ResourceManager.GetString("Warning_VisualizationNotAvailableForSelectedCertificate", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_WSBusy {
            get {
                return ResourceManager.GetString("Warning_WSBusy", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_WSNotAvailable {
            get {
                return ResourceManager.GetString("Warning_WSNotAvailable", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_WSNotAvailable_Action {
            get {
                return ResourceManager.GetString("Warning_WSNotAvailable_Action", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_WSNotAvailable_Lansatro_Action {
            get {
                return ResourceManager.GetString("Warning_WSNotAvailable_Lansatro_Action", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Warning_WSNotAvailable_URL {
            get {
                return ResourceManager.GetString("Warning_WSNotAvailable_URL", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPI_Downloading_BatchList {
            get {
                return ResourceManager.GetString("WebAPI_Downloading_BatchList", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPI_Downloading_Document {
            get {
                return ResourceManager.GetString("WebAPI_Downloading_Document", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPI_Opening_Document {
            get {
                return ResourceManager.GetString("WebAPI_Opening_Document", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPI_Uploading_Document {
            get {
                return ResourceManager.GetString("WebAPI_Uploading_Document", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_C {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_C", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_CN {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_CN", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_GN {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_GN", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_Issuer {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_Issuer", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_L {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_L", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_O {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_O", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_OU {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_OU", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_SerialNumber {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_SerialNumber", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_SN {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_SN", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebAPICertFilter_Detail_Subject {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_Subject", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WebArchive_Language {
            get {
                return ResourceManager.GetString("WebArchive_Language", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string WS_Language {
            get {
                return ResourceManager.GetString("WS_Language", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", cb5eb87e9d82705d87dd99215887993cd);
            }
        }
    }
}
