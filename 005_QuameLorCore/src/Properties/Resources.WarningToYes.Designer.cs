namespace QuameLor.Core.Properties {
    
    
    public partial class Resources {
        
        public static string Warning_DocumentModified_Logout {
            get {
                return ResourceManager.GetString("Warning_DocumentModified_Logout", resourceCulture);
            }
        }
        
        public static string Warning_DocumentModified_Open {
            get {
                return ResourceManager.GetString("Warning_DocumentModified_Open", resourceCulture);
            }
        }
        
        public static string Warning_Export_DisplayOutput_Detail {
            get {
                return ResourceManager.GetString("Warning_Export_DisplayOutput_Detail", resourceCulture);
            }
        }
        
        public static string Warning_FAC_DocumentUpload_Threshold {
            get {
                return ResourceManager.GetString("Warning_FAC_DocumentUpload_Threshold", resourceCulture);
            }
        }
        
        public static string Warning_FormFlow_OrganizationHasNoRmsId {
            get {
                return ResourceManager.GetString("Warning_FormFlow_OrganizationHasNoRmsId", resourceCulture);
            }
        }
        
        public static string Warning_ISDS_AttachmentLimitExceeded {
            get {
                return ResourceManager.GetString("Warning_ISDS_AttachmentLimitExceeded", resourceCulture);
            }
        }
        
        public static string Warning_ISDS_PasswordExpiration {
            get {
                return ResourceManager.GetString("Warning_ISDS_PasswordExpiration", resourceCulture);
            }
        }
        
        public static string Warning_LocalZFO_ZippedForm {
            get {
                return ResourceManager.GetString("Warning_LocalZFO_ZippedForm", resourceCulture);
            }
        }
        
        public static string Warning_Login_Busy {
            get {
                return ResourceManager.GetString("Warning_Login_Busy", resourceCulture);
            }
        }
        
        public static string Warning_LoginRequired {
            get {
                return ResourceManager.GetString("Warning_LoginRequired", resourceCulture);
            }
        }
        
        public static string Warning_OperationInProgress {
            get {
                return ResourceManager.GetString("Warning_OperationInProgress", resourceCulture);
            }
        }
        
        public static string Warning_SolraLix_CertificateNotImported {
            get {
                return ResourceManager.GetString("Warning_SolraLix_CertificateNotImported", resourceCulture);
            }
        }
        
        public static string Warning_SolraLix_Renewal_PrivateKeyMissing {
            get {
                return ResourceManager.GetString("Warning_SolraLix_Renewal_PrivateKeyMissing", resourceCulture);
            }
        }
        
        public static string Warning_Print_UnsupportedCopiesAmount {
            get {
                return ResourceManager.GetString("Warning_Print_UnsupportedCopiesAmount", resourceCulture);
            }
        }
        
        public static string Warning_ProfileCertDoesntMatchWebAPICertFilter {
            get {
                return ResourceManager.GetString("Warning_ProfileCertDoesntMatchWebAPICertFilter", resourceCulture);
            }
        }
        
        public static string Warning_Proxy_EmptyURL {
            get {
                return ResourceManager.GetString("Warning_Proxy_EmptyURL", resourceCulture);
            }
        }
        
        public static string Warning_RemoveSignatures_Detail {
            get {
                return ResourceManager.GetString("Warning_RemoveSignatures_Detail", resourceCulture);
            }
        }
        
        public static string Warning_Scan_NoData {
            get {
                return ResourceManager.GetString("Warning_Scan_NoData", resourceCulture);
            }
        }
        
        public static string Warning_Sett_TSA_NotSet {
            get {
                return ResourceManager.GetString("Warning_Sett_TSA_NotSet", resourceCulture);
            }
        }
        
        public static string Warning_Sett_WS_NotSet {
            get {
                return ResourceManager.GetString("Warning_Sett_WS_NotSet", resourceCulture);
            }
        }
        
        public static string Warning_SignatureBreach {
            get {
                return ResourceManager.GetString("Warning_SignatureBreach", resourceCulture);
            }
        }
        
        public static string Warning_SignatureConfigFile_InvalidArea {
            get {
                return ResourceManager.GetString("Warning_SignatureConfigFile_InvalidArea", resourceCulture);
            }
        }
        
        public static string Warning_SignatureRemove {
            get {
                return ResourceManager.GetString("Warning_SignatureRemove", resourceCulture);
            }
        }
        
        public static string Warning_SignatureReport_Encrypted {
            get {
                return ResourceManager.GetString("Warning_SignatureReport_Encrypted", resourceCulture);
            }
        }
        
        public static string Warning_SignedDocumentRemove {
            get {
                return ResourceManager.GetString("Warning_SignedDocumentRemove", resourceCulture);
            }
        }
        
        public static string Warning_SigningProfile_CertificateExpired {
            get {
                return ResourceManager.GetString("Warning_SigningProfile_CertificateExpired", resourceCulture);
            }
        }
        
        public static string Warning_SigningProfile_CertificateNotYetValid {
            get {
                return ResourceManager.GetString("Warning_SigningProfile_CertificateNotYetValid", resourceCulture);
            }
        }
        
        public static string Warning_SignMaster_Request_CertIssued {
            get {
                return ResourceManager.GetString("Warning_SignMaster_Request_CertIssued", resourceCulture);
            }
        }
        
        public static string Warning_StoredLogin_AliasExists {
            get {
                return ResourceManager.GetString("Warning_StoredLogin_AliasExists", resourceCulture);
            }
        }
        
        public static string Warning_TimestampingProfileNotAllowedForCurrentAction {
            get {
                return ResourceManager.GetString("Warning_TimestampingProfileNotAllowedForCurrentAction", resourceCulture);
            }
        }
        
        public static string Warning_Trial_Expired {
            get {
                return ResourceManager.GetString("Warning_Trial_Expired", resourceCulture);
            }
        }
        
        public static string Warning_VisualizationNotAvailableForSelectedCertificate {
            get {
                return ResourceManager.GetString("Warning_VisualizationNotAvailableForSelectedCertificate", resourceCulture);
            }
        }
        
        public static string Warning_WSBusy {
            get {
                return ResourceManager.GetString("Warning_WSBusy", resourceCulture);
            }
        }
        
        public static string Warning_WSNotAvailable {
            get {
                return ResourceManager.GetString("Warning_WSNotAvailable", resourceCulture);
            }
        }
        
        public static string Warning_WSNotAvailable_Action {
            get {
                return ResourceManager.GetString("Warning_WSNotAvailable_Action", resourceCulture);
            }
        }
        
        public static string Warning_WSNotAvailable_Lansatro_Action {
            get {
                return ResourceManager.GetString("Warning_WSNotAvailable_Lansatro_Action", resourceCulture);
            }
        }
        
        public static string Warning_WSNotAvailable_URL {
            get {
                return ResourceManager.GetString("Warning_WSNotAvailable_URL", resourceCulture);
            }
        }
        
        public static string WebAPI_Downloading_BatchList {
            get {
                return ResourceManager.GetString("WebAPI_Downloading_BatchList", resourceCulture);
            }
        }
        
        public static string WebAPI_Downloading_Document {
            get {
                return ResourceManager.GetString("WebAPI_Downloading_Document", resourceCulture);
            }
        }
        
        public static string WebAPI_Opening_Document {
            get {
                return ResourceManager.GetString("WebAPI_Opening_Document", resourceCulture);
            }
        }
        
        public static string WebAPI_Uploading_Document {
            get {
                return ResourceManager.GetString("WebAPI_Uploading_Document", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_C {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_C", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_CN {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_CN", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_GN {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_GN", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_Issuer {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_Issuer", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_L {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_L", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_O {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_O", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_OU {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_OU", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_SerialNumber {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_SerialNumber", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_SN {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_SN", resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_Subject {
            get {
                return ResourceManager.GetString("WebAPICertFilter_Detail_Subject", resourceCulture);
            }
        }
        
        public static string WebArchive_Language {
            get {
                return ResourceManager.GetString("WebArchive_Language", resourceCulture);
            }
        }
        
        public static string WS_Language {
            get {
                return ResourceManager.GetString("WS_Language", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
