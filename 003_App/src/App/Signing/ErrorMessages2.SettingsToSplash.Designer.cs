namespace App.Signing {
    
    
    internal partial class ErrorMessages2 {
        
        internal static string Settings_Login_SetDefault {
            get {
                return ResourceManager.GetString("Settings_Login_SetDefault", resourceCulture);
            }
        }
        
        internal static string Settings_Login_UnsetDefault {
            get {
                return ResourceManager.GetString("Settings_Login_UnsetDefault", resourceCulture);
            }
        }
        
        internal static string Settings_SolraLix_Finalize_More {
            get {
                return ResourceManager.GetString("Settings_SolraLix_Finalize_More", resourceCulture);
            }
        }
        
        internal static string Settings_SolraLix_Finalize_One {
            get {
                return ResourceManager.GetString("Settings_SolraLix_Finalize_One", resourceCulture);
            }
        }
        
        internal static string Settings_RemoveBluetoothPendingRequest_PasswordDialogLabel {
            get {
                return ResourceManager.GetString("Settings_RemoveBluetoothPendingRequest_PasswordDialogLabel", resourceCulture);
            }
        }
        
        internal static string Settings_RemoveBluetoothPendingRequest_PasswordDialogMessage {
            get {
                return ResourceManager.GetString("Settings_RemoveBluetoothPendingRequest_PasswordDialogMessage", resourceCulture);
            }
        }
        
        internal static string Settings_RemoveBluetoothPendingRequest_PasswordDialogTitle {
            get {
                return ResourceManager.GetString("Settings_RemoveBluetoothPendingRequest_PasswordDialogTitle", resourceCulture);
            }
        }
        
        internal static string Settings_SigningProfiles_CertificateExpiring {
            get {
                return ResourceManager.GetString("Settings_SigningProfiles_CertificateExpiring", resourceCulture);
            }
        }
        
        internal static string Settings_SigningProfiles_Edit {
            get {
                return ResourceManager.GetString("Settings_SigningProfiles_Edit", resourceCulture);
            }
        }
        
        internal static string Settings_SigningProfiles_Edit_Readonly {
            get {
                return ResourceManager.GetString("Settings_SigningProfiles_Edit_Readonly", resourceCulture);
            }
        }
        
        internal static string Settings_SigningProfiles_NoCertificate_Default {
            get {
                return ResourceManager.GetString("Settings_SigningProfiles_NoCertificate_Default", resourceCulture);
            }
        }
        
        internal static string Settings_SigningProfiles_NoCertificate_Detail {
            get {
                return ResourceManager.GetString("Settings_SigningProfiles_NoCertificate_Detail", resourceCulture);
            }
        }
        
        internal static string Settings_SignMaster_Check_Disabled_NotConnected {
            get {
                return ResourceManager.GetString("Settings_SignMaster_Check_Disabled_NotConnected", resourceCulture);
            }
        }
        
        internal static string Settings_SignMaster_New_Disabled_NotConnected {
            get {
                return ResourceManager.GetString("Settings_SignMaster_New_Disabled_NotConnected", resourceCulture);
            }
        }
        
        internal static string Show_Less {
            get {
                return ResourceManager.GetString("Show_Less", resourceCulture);
            }
        }
        
        internal static string Show_More {
            get {
                return ResourceManager.GetString("Show_More", resourceCulture);
            }
        }
        
        internal static string Sign_Issuer {
            get {
                return ResourceManager.GetString("Sign_Issuer", resourceCulture);
            }
        }
        
        internal static string Signature_DataError {
            get {
                return ResourceManager.GetString("Signature_DataError", resourceCulture);
            }
        }
        
        internal static string Signature_HasTimestamp {
            get {
                return ResourceManager.GetString("Signature_HasTimestamp", resourceCulture);
            }
        }
        
        internal static string Signature_MDP {
            get {
                return ResourceManager.GetString("Signature_MDP", resourceCulture);
            }
        }
        
        internal static string Signature_MDPWithTimestamp {
            get {
                return ResourceManager.GetString("Signature_MDPWithTimestamp", resourceCulture);
            }
        }
        
        internal static string Signature_Name_Default {
            get {
                return ResourceManager.GetString("Signature_Name_Default", resourceCulture);
            }
        }
        
        internal static string Signature_Name_PAdES {
            get {
                return ResourceManager.GetString("Signature_Name_PAdES", resourceCulture);
            }
        }
        
        internal static string Signature_Resume {
            get {
                return ResourceManager.GetString("Signature_Resume", resourceCulture);
            }
        }
        
        internal static string Signature_Text {
            get {
                return ResourceManager.GetString("Signature_Text", resourceCulture);
            }
        }
        
        internal static string Signature_Text_SignedBy {
            get {
                return ResourceManager.GetString("Signature_Text_SignedBy", resourceCulture);
            }
        }
        
        internal static string Signature_Timestamp {
            get {
                return ResourceManager.GetString("Signature_Timestamp", resourceCulture);
            }
        }
        
        internal static string Signature_TotalStatus_Indeterminate {
            get {
                return ResourceManager.GetString("Signature_TotalStatus_Indeterminate", resourceCulture);
            }
        }
        
        internal static string Signature_TotalStatus_Indeterminate_PerformAction {
            get {
                return ResourceManager.GetString("Signature_TotalStatus_Indeterminate_PerformAction", resourceCulture);
            }
        }
        
        internal static string Signature_TotalStatus_Invalid {
            get {
                return ResourceManager.GetString("Signature_TotalStatus_Invalid", resourceCulture);
            }
        }
        
        internal static string Signature_TotalStatus_NotSigned {
            get {
                return ResourceManager.GetString("Signature_TotalStatus_NotSigned", resourceCulture);
            }
        }
        
        internal static string Signature_TotalStatus_Valid {
            get {
                return ResourceManager.GetString("Signature_TotalStatus_Valid", resourceCulture);
            }
        }
        
        internal static string SignatureBreach_MoreSignatures {
            get {
                return ResourceManager.GetString("SignatureBreach_MoreSignatures", resourceCulture);
            }
        }
        
        internal static string SignatureBreach_OneSignature {
            get {
                return ResourceManager.GetString("SignatureBreach_OneSignature", resourceCulture);
            }
        }
        
        internal static string SignatureConfigFile_InvalidHorizontalPosition {
            get {
                return ResourceManager.GetString("SignatureConfigFile_InvalidHorizontalPosition", resourceCulture);
            }
        }
        
        internal static string SignatureConfigFile_InvalidHorizontalSize {
            get {
                return ResourceManager.GetString("SignatureConfigFile_InvalidHorizontalSize", resourceCulture);
            }
        }
        
        internal static string SignatureConfigFile_InvalidVerticalPosition {
            get {
                return ResourceManager.GetString("SignatureConfigFile_InvalidVerticalPosition", resourceCulture);
            }
        }
        
        internal static string SignatureConfigFile_InvalidVerticalSize {
            get {
                return ResourceManager.GetString("SignatureConfigFile_InvalidVerticalSize", resourceCulture);
            }
        }
        
        internal static string SignatureImage_Resolution {
            get {
                return ResourceManager.GetString("SignatureImage_Resolution", resourceCulture);
            }
        }
        
        internal static string SignatureImage_Size {
            get {
                return ResourceManager.GetString("SignatureImage_Size", resourceCulture);
            }
        }
        
        internal static string SignatureImage_Transparency {
            get {
                return ResourceManager.GetString("SignatureImage_Transparency", resourceCulture);
            }
        }
        
        internal static string Signatures_Corrupted {
            get {
                return ResourceManager.GetString("Signatures_Corrupted", resourceCulture);
            }
        }
        
        internal static string Signatures_Error {
            get {
                return ResourceManager.GetString("Signatures_Error", resourceCulture);
            }
        }
        
        internal static string Signatures_Error_Encrypted {
            get {
                return ResourceManager.GetString("Signatures_Error_Encrypted", resourceCulture);
            }
        }
        
        internal static string Signatures_NotFound {
            get {
                return ResourceManager.GetString("Signatures_NotFound", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_Corrupted {
            get {
                return ResourceManager.GetString("Signatures_Title_Corrupted", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_FewSeals {
            get {
                return ResourceManager.GetString("Signatures_Title_FewSeals", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_FewSignatures {
            get {
                return ResourceManager.GetString("Signatures_Title_FewSignatures", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_FewSignaturesOrSeals {
            get {
                return ResourceManager.GetString("Signatures_Title_FewSignaturesOrSeals", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_ManySeals {
            get {
                return ResourceManager.GetString("Signatures_Title_ManySeals", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_ManySignatures {
            get {
                return ResourceManager.GetString("Signatures_Title_ManySignatures", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_ManySignaturesOrSeals {
            get {
                return ResourceManager.GetString("Signatures_Title_ManySignaturesOrSeals", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_NotFound {
            get {
                return ResourceManager.GetString("Signatures_Title_NotFound", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_OneSeal {
            get {
                return ResourceManager.GetString("Signatures_Title_OneSeal", resourceCulture);
            }
        }
        
        internal static string Signatures_Title_OneSignature {
            get {
                return ResourceManager.GetString("Signatures_Title_OneSignature", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Disclaimer_Offline {
            get {
                return ResourceManager.GetString("SignaturesDlg_Disclaimer_Offline", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Issuer {
            get {
                return ResourceManager.GetString("SignaturesDlg_Issuer", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_CertificateType {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_CertificateType", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_Contact {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_Contact", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_FurtherChanges {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_FurtherChanges", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_Location {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_Location", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_MPSV {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_MPSV", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_Organization {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_Organization", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_PersonIdentifier {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_PersonIdentifier", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_PersonIdentifier_Private {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_PersonIdentifier_Private", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_PersonIdentifier_WithType {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_PersonIdentifier_WithType", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_QCSD {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_QCSD", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_Reason {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_Reason", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_SerialNumber {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_SerialNumber", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_SignatureType {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_SignatureType", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_SigningTime {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_SigningTime", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_TimeStampType {
            get {
                return ResourceManager.GetString("SignaturesDlg_Key_TimeStampType", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_QSCD {
            get {
                return ResourceManager.GetString("SignaturesDlg_QSCD", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_QSCD_Compliant {
            get {
                return ResourceManager.GetString("SignaturesDlg_QSCD_Compliant", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Seal {
            get {
                return ResourceManager.GetString("SignaturesDlg_Seal", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_SealWithTS {
            get {
                return ResourceManager.GetString("SignaturesDlg_SealWithTS", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Signature {
            get {
                return ResourceManager.GetString("SignaturesDlg_Signature", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_SignatureTimeSource_ComputerClock {
            get {
                return ResourceManager.GetString("SignaturesDlg_SignatureTimeSource_ComputerClock", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_SignatureTimeSource_TimeStamp {
            get {
                return ResourceManager.GetString("SignaturesDlg_SignatureTimeSource_TimeStamp", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_SignatureWithTS {
            get {
                return ResourceManager.GetString("SignaturesDlg_SignatureWithTS", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_TimeStamp {
            get {
                return ResourceManager.GetString("SignaturesDlg_TimeStamp", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_VerifiedSignature {
            get {
                return ResourceManager.GetString("SignaturesDlg_VerifiedSignature", resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_VerifiedSignatureWithTS {
            get {
                return ResourceManager.GetString("SignaturesDlg_VerifiedSignatureWithTS", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_Certificate {
            get {
                return ResourceManager.GetString("SigningProfile_Info_Certificate", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_Certificate_EC {
            get {
                return ResourceManager.GetString("SigningProfile_Info_Certificate_EC", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_Location {
            get {
                return ResourceManager.GetString("SigningProfile_Info_Location", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_NoCertificate {
            get {
                return ResourceManager.GetString("SigningProfile_Info_NoCertificate", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_Reason {
            get {
                return ResourceManager.GetString("SigningProfile_Info_Reason", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_StandaloneTimeStamp {
            get {
                return ResourceManager.GetString("SigningProfile_Info_StandaloneTimeStamp", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_TimeStamp {
            get {
                return ResourceManager.GetString("SigningProfile_Info_TimeStamp", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_TimeStampingOff {
            get {
                return ResourceManager.GetString("SigningProfile_Info_TimeStampingOff", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_Visualization {
            get {
                return ResourceManager.GetString("SigningProfile_Info_Visualization", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_VisualizationWithCustomImage {
            get {
                return ResourceManager.GetString("SigningProfile_Info_VisualizationWithCustomImage", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_VisualizationWithCustomText {
            get {
                return ResourceManager.GetString("SigningProfile_Info_VisualizationWithCustomText", resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_VisualizationWithCustomTextAndImage {
            get {
                return ResourceManager.GetString("SigningProfile_Info_VisualizationWithCustomTextAndImage", resourceCulture);
            }
        }
        
        internal static string SigningProfile_VisualizationWithoutText {
            get {
                return ResourceManager.GetString("SigningProfile_VisualizationWithoutText", resourceCulture);
            }
        }
        
        internal static string SigningProfileConfirmation_Title_SignatureField {
            get {
                return ResourceManager.GetString("SigningProfileConfirmation_Title_SignatureField", resourceCulture);
            }
        }
        
        internal static string SigningProfiles_BtnContinueWithoutProfile {
            get {
                return ResourceManager.GetString("SigningProfiles_BtnContinueWithoutProfile", resourceCulture);
            }
        }
        
        internal static string SigningProfiles_ConfigurationUpdate_Title {
            get {
                return ResourceManager.GetString("SigningProfiles_ConfigurationUpdate_Title", resourceCulture);
            }
        }
        
        internal static string SigningProfiles_SelectOther {
            get {
                return ResourceManager.GetString("SigningProfiles_SelectOther", resourceCulture);
            }
        }
        
        internal static string SignMaster_Request_Accepted {
            get {
                return ResourceManager.GetString("SignMaster_Request_Accepted", resourceCulture);
            }
        }
        
        internal static string SignMaster_Request_Accepted_CertIssued {
            get {
                return ResourceManager.GetString("SignMaster_Request_Accepted_CertIssued", resourceCulture);
            }
        }
        
        internal static string SignMaster_Request_Received {
            get {
                return ResourceManager.GetString("SignMaster_Request_Received", resourceCulture);
            }
        }
        
        internal static string SignMaster_Request_Rejected {
            get {
                return ResourceManager.GetString("SignMaster_Request_Rejected", resourceCulture);
            }
        }
        
        internal static string SignRecord_DynamicDocument {
            get {
                return ResourceManager.GetString("SignRecord_DynamicDocument", resourceCulture);
            }
        }
        
        internal static string SignRecord_DynamicDocument_VerClause {
            get {
                return ResourceManager.GetString("SignRecord_DynamicDocument_VerClause", resourceCulture);
            }
        }
        
        internal static string SignRecord_FormData {
            get {
                return ResourceManager.GetString("SignRecord_FormData", resourceCulture);
            }
        }
        
        internal static string SignRecord_Items_Few {
            get {
                return ResourceManager.GetString("SignRecord_Items_Few", resourceCulture);
            }
        }
        
        internal static string SignRecord_Items_Many {
            get {
                return ResourceManager.GetString("SignRecord_Items_Many", resourceCulture);
            }
        }
        
        internal static string SignRecord_Items_One {
            get {
                return ResourceManager.GetString("SignRecord_Items_One", resourceCulture);
            }
        }
        
        internal static string SignRecord_Label_Enabled {
            get {
                return ResourceManager.GetString("SignRecord_Label_Enabled", resourceCulture);
            }
        }
        
        internal static string SignRecord_StandaloneTimeStamp {
            get {
                return ResourceManager.GetString("SignRecord_StandaloneTimeStamp", resourceCulture);
            }
        }
        
        internal static string SPEnc_Cert_Issuer {
            get {
                return ResourceManager.GetString("SPEnc_Cert_Issuer", resourceCulture);
            }
        }
        
        internal static string SPEnc_Cert_Serial {
            get {
                return ResourceManager.GetString("SPEnc_Cert_Serial", resourceCulture);
            }
        }
        
        internal static string SPEnc_Cert_Subject {
            get {
                return ResourceManager.GetString("SPEnc_Cert_Subject", resourceCulture);
            }
        }
        
        internal static string SPEnc_Cert_ValidFrom {
            get {
                return ResourceManager.GetString("SPEnc_Cert_ValidFrom", resourceCulture);
            }
        }
        
        internal static string SPEnc_Cert_ValidTo {
            get {
                return ResourceManager.GetString("SPEnc_Cert_ValidTo", resourceCulture);
            }
        }
        
        internal static string Splash_ExpiringCerts {
            get {
                return ResourceManager.GetString("Splash_ExpiringCerts", resourceCulture);
            }
        }
    }
}
