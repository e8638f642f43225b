namespace QuameLor.Core.Properties {
    using System;
    
    
    public partial class Resources {
        
        public static string SignLog_Type_XAdES_detached {
            get {
                return ResourceManager.GetString("SignLog_Type_XAdES_detached", resourceCulture);
            }
        }
        
        public static string SignLog_Type_XAdES_enveloped {
            get {
                return ResourceManager.GetString("SignLog_Type_XAdES_enveloped", resourceCulture);
            }
        }
        
        public static string SignLog_Type_XAdES_enveloping {
            get {
                return ResourceManager.GetString("SignLog_Type_XAdES_enveloping", resourceCulture);
            }
        }
        
        public static string SignMaster_Request_Accepted {
            get {
                return ResourceManager.GetString("SignMaster_Request_Accepted", resourceCulture);
            }
        }
        
        public static string SignMaster_Request_Accepted_CertIssued {
            get {
                return ResourceManager.GetString("SignMaster_Request_Accepted_CertIssued", resourceCulture);
            }
        }
        
        public static string SignMaster_Request_Received {
            get {
                return ResourceManager.GetString("SignMaster_Request_Received", resourceCulture);
            }
        }
        
        public static string SignMaster_Request_Rejected {
            get {
                return ResourceManager.GetString("SignMaster_Request_Rejected", resourceCulture);
            }
        }
        
        public static string SignRecord_DynamicDocument {
            get {
                return ResourceManager.GetString("SignRecord_DynamicDocument", resourceCulture);
            }
        }
        
        public static string SignRecord_DynamicDocument_VerClause {
            get {
                return ResourceManager.GetString("SignRecord_DynamicDocument_VerClause", resourceCulture);
            }
        }
        
        public static string SignRecord_FormData {
            get {
                return ResourceManager.GetString("SignRecord_FormData", resourceCulture);
            }
        }
        
        public static string SignRecord_Items_Few {
            get {
                return ResourceManager.GetString("SignRecord_Items_Few", resourceCulture);
            }
        }
        
        public static string SignRecord_Items_Many {
            get {
                return ResourceManager.GetString("SignRecord_Items_Many", resourceCulture);
            }
        }
        
        public static string SignRecord_Items_One {
            get {
                return ResourceManager.GetString("SignRecord_Items_One", resourceCulture);
            }
        }
        
        public static string SignRecord_StandaloneTimeStamp {
            get {
                return ResourceManager.GetString("SignRecord_StandaloneTimeStamp", resourceCulture);
            }
        }
        
        public static string StoredLogin_PreSet_HKLM {
            get {
                return ResourceManager.GetString("StoredLogin_PreSet_HKLM", resourceCulture);
            }
        }
        
        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        public static string Subscription_Expiring_Few {
            get {
                return ResourceManager.GetString("Subscription_Expiring_Few", resourceCulture);
            }
        }
        
        public static string Subscription_Expiring_Many {
            get {
                return ResourceManager.GetString("Subscription_Expiring_Many", resourceCulture);
            }
        }
        
        public static string Subscription_Expiring_One {
            get {
                return ResourceManager.GetString("Subscription_Expiring_One", resourceCulture);
            }
        }
        
        public static string Subscription_Expiring_Part2 {
            get {
                return ResourceManager.GetString("Subscription_Expiring_Part2", resourceCulture);
            }
        }
        
        public static string Subscription_Expiring_Today {
            get {
                return ResourceManager.GetString("Subscription_Expiring_Today", resourceCulture);
            }
        }
        
        public static string Subscription_Trial_Expiring_Few {
            get {
                return ResourceManager.GetString("Subscription_Trial_Expiring_Few", resourceCulture);
            }
        }
        
        public static string Subscription_Trial_Expiring_Many {
            get {
                return ResourceManager.GetString("Subscription_Trial_Expiring_Many", resourceCulture);
            }
        }
        
        public static string Subscription_Trial_Expiring_One {
            get {
                return ResourceManager.GetString("Subscription_Trial_Expiring_One", resourceCulture);
            }
        }
        
        public static string Subscription_Trial_Expiring_Today {
            get {
                return ResourceManager.GetString("Subscription_Trial_Expiring_Today", resourceCulture);
            }
        }
        
        public static string Unknown_Femininum {
            get {
                return ResourceManager.GetString("Unknown_Femininum", resourceCulture);
            }
        }
        
        public static string Unknown_Masculinum {
            get {
                return ResourceManager.GetString("Unknown_Masculinum", resourceCulture);
            }
        }
        
        public static string Unknown_Neutrum {
            get {
                return ResourceManager.GetString("Unknown_Neutrum", resourceCulture);
            }
        }
        
        public static string Update_CloseApp {
            get {
                return ResourceManager.GetString("Update_CloseApp", resourceCulture);
            }
        }
        
        public static string Verify_ErrorDescription {
            get {
                return ResourceManager.GetString("Verify_ErrorDescription", resourceCulture);
            }
        }
        
        public static string Verify_FoundIssues {
            get {
                return ResourceManager.GetString("Verify_FoundIssues", resourceCulture);
            }
        }
        
        public static string Verify_Title_Conformance {
            get {
                return ResourceManager.GetString("Verify_Title_Conformance", resourceCulture);
            }
        }
        
        public static string Verify_Title_LTV {
            get {
                return ResourceManager.GetString("Verify_Title_LTV", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_DateTime {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_DateTime", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Issuer_C {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Issuer_C", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Issuer_CN {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Issuer_CN", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Issuer_O {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Issuer_O", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Issuer_OU {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Issuer_OU", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Location {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Location", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Reason {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Reason", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_SerialDEC {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_SerialDEC", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_SerialHEX {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_SerialHEX", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Subject_C {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Subject_C", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Subject_CN {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Subject_CN", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Subject_O {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Subject_O", resourceCulture);
            }
        }
        
        public static string VisualizationCustomText_Template_Subject_OU {
            get {
                return ResourceManager.GetString("VisualizationCustomText_Template_Subject_OU", resourceCulture);
            }
        }
        
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string Warning_ActionWillBreachPDFA {
            get {
                return ResourceManager.GetString("Warning_ActionWillBreachPDFA", resourceCulture);
            }
        }
        
        public static string Warning_Bluetooth_NotConnected {
            get {
                return ResourceManager.GetString("Warning_Bluetooth_NotConnected", resourceCulture);
            }
        }
        
        public static string Warning_BluetoothSigningNotAvailable {
            get {
                return ResourceManager.GetString("Warning_BluetoothSigningNotAvailable", resourceCulture);
            }
        }
        
        public static string Warning_CertificateNotAvailableForCurrentAction {
            get {
                return ResourceManager.GetString("Warning_CertificateNotAvailableForCurrentAction", resourceCulture);
            }
        }
        
        public static string Warning_CertificateRevocationCheckFailure_Auth {
            get {
                return ResourceManager.GetString("Warning_CertificateRevocationCheckFailure_Auth", resourceCulture);
            }
        }
        
        public static string Warning_CertificateRevocationCheckFailure_ChooseCert {
            get {
                return ResourceManager.GetString("Warning_CertificateRevocationCheckFailure_ChooseCert", resourceCulture);
            }
        }
        
        public static string Warning_CertificateRevocationCheckFailure_Sign {
            get {
                return ResourceManager.GetString("Warning_CertificateRevocationCheckFailure_Sign", resourceCulture);
            }
        }
        
        public static string Warning_CertificateRevocationIndeterminate_Auth {
            get {
                return ResourceManager.GetString("Warning_CertificateRevocationIndeterminate_Auth", resourceCulture);
            }
        }
        
        public static string Warning_CertificateRevocationIndeterminate_ChooseCert {
            get {
                return ResourceManager.GetString("Warning_CertificateRevocationIndeterminate_ChooseCert", resourceCulture);
            }
        }
        
        public static string Warning_CertificateRevocationIndeterminate_Sign {
            get {
                return ResourceManager.GetString("Warning_CertificateRevocationIndeterminate_Sign", resourceCulture);
            }
        }
        
        public static string Warning_CertificateRevoked_Auth {
            get {
                return ResourceManager.GetString("Warning_CertificateRevoked_Auth", resourceCulture);
            }
        }
        
        public static string Warning_CertificateRevoked_Sign_OtherCert {
            get {
                return ResourceManager.GetString("Warning_CertificateRevoked_Sign_OtherCert", resourceCulture);
            }
        }
        
        public static string Warning_CertificateRevoked_Sign_OtherProfile {
            get {
                return ResourceManager.GetString("Warning_CertificateRevoked_Sign_OtherProfile", resourceCulture);
            }
        }
        
        public static string Warning_Conversion_RemoveSignaturesDuringConversion {
            get {
                return ResourceManager.GetString("Warning_Conversion_RemoveSignaturesDuringConversion", resourceCulture);
            }
        }
        
        public static string Warning_Convert_Signed {
            get {
                return ResourceManager.GetString("Warning_Convert_Signed", resourceCulture);
            }
        }
        
        public static string Warning_CUS_External_Visual_CheckImage_UseDefault {
            get {
                return ResourceManager.GetString("Warning_CUS_External_Visual_CheckImage_UseDefault", resourceCulture);
            }
        }
        
        public static string Warning_CUS_External_Visual_CheckImage_UseGeneral {
            get {
                return ResourceManager.GetString("Warning_CUS_External_Visual_CheckImage_UseGeneral", resourceCulture);
            }
        }
        
        public static string Warning_CUS_External_Visual_OpenImage {
            get {
                return ResourceManager.GetString("Warning_CUS_External_Visual_OpenImage", resourceCulture);
            }
        }
        
        public static string Warning_CUS_External_Visual_OpenImage_Detail {
            get {
                return ResourceManager.GetString("Warning_CUS_External_Visual_OpenImage_Detail", resourceCulture);
            }
        }
        
        public static string Warning_CUS_UpgradeRequired {
            get {
                return ResourceManager.GetString("Warning_CUS_UpgradeRequired", resourceCulture);
            }
        }
        
        public static string Warning_CUS_UpgradeRequired_Title {
            get {
                return ResourceManager.GetString("Warning_CUS_UpgradeRequired_Title", resourceCulture);
            }
        }
        
        public static string Warning_Document_NoPages {
            get {
                return ResourceManager.GetString("Warning_Document_NoPages", resourceCulture);
            }
        }
        
        public static string Warning_Document_NotPDF {
            get {
                return ResourceManager.GetString("Warning_Document_NotPDF", resourceCulture);
            }
        }
        
        public static string Warning_DocumentFresh_Close {
            get {
                return ResourceManager.GetString("Warning_DocumentFresh_Close", resourceCulture);
            }
        }
        
        public static string Warning_DocumentFresh_Exit {
            get {
                return ResourceManager.GetString("Warning_DocumentFresh_Exit", resourceCulture);
            }
        }
        
        public static string Warning_DocumentFresh_Logout {
            get {
                return ResourceManager.GetString("Warning_DocumentFresh_Logout", resourceCulture);
            }
        }
        
        public static string Warning_DocumentFresh_Open {
            get {
                return ResourceManager.GetString("Warning_DocumentFresh_Open", resourceCulture);
            }
        }
        
        public static string Warning_DocumentModified_Close {
            get {
                return ResourceManager.GetString("Warning_DocumentModified_Close", resourceCulture);
            }
        }
        
        public static string Warning_DocumentModified_Exit {
            get {
                return ResourceManager.GetString("Warning_DocumentModified_Exit", resourceCulture);
            }
        }
        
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
        
        public static string Warning_MSI_NotAKnown602CodeSigningCertificate {
            get {
                return ResourceManager.GetString("Warning_MSI_NotAKnown602CodeSigningCertificate", resourceCulture);
            }
        }
        
        public static string Warning_MSI_NotSigned {
            get {
                return ResourceManager.GetString("Warning_MSI_NotSigned", resourceCulture);
            }
        }
        
        public static string Warning_MSI_SignatureOrFileCorrupt {
            get {
                return ResourceManager.GetString("Warning_MSI_SignatureOrFileCorrupt", resourceCulture);
            }
        }
        
        public static string Warning_MSI_SubjectCertificateDistrusted {
            get {
                return ResourceManager.GetString("Warning_MSI_SubjectCertificateDistrusted", resourceCulture);
            }
        }
        
        public static string Warning_MSI_SubjectCertificateRevoked {
            get {
                return ResourceManager.GetString("Warning_MSI_SubjectCertificateRevoked", resourceCulture);
            }
        }
        
        public static string Warning_NotConnected {
            get {
                return ResourceManager.GetString("Warning_NotConnected", resourceCulture);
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
        
        public static string Warning_ProfileCertDoesntMatchWebAPICertFilter_OtherCert {
            get {
                return ResourceManager.GetString("Warning_ProfileCertDoesntMatchWebAPICertFilter_OtherCert", resourceCulture);
            }
        }
        
        public static string Warning_ProfileCertDoesntMatchWebAPICertFilter_OtherProfile {
            get {
                return ResourceManager.GetString("Warning_ProfileCertDoesntMatchWebAPICertFilter_OtherProfile", resourceCulture);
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
        
        public static string Warning_SigningProfile_CertificateExpired_OtherCert {
            get {
                return ResourceManager.GetString("Warning_SigningProfile_CertificateExpired_OtherCert", resourceCulture);
            }
        }
        
        public static string Warning_SigningProfile_CertificateExpired_OtherProfile {
            get {
                return ResourceManager.GetString("Warning_SigningProfile_CertificateExpired_OtherProfile", resourceCulture);
            }
        }
        
        public static string Warning_SigningProfile_CertificateNotYetValid_OtherCert {
            get {
                return ResourceManager.GetString("Warning_SigningProfile_CertificateNotYetValid_OtherCert", resourceCulture);
            }
        }
        
        public static string Warning_SigningProfile_CertificateNotYetValid_OtherProfile {
            get {
                return ResourceManager.GetString("Warning_SigningProfile_CertificateNotYetValid_OtherProfile", resourceCulture);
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
    }
}
