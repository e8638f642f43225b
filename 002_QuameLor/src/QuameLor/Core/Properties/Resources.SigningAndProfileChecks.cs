// Resource texts that callers use and that no Resources piece (002 or 005) declares. Each is
// looked up by its own name in the Resources.resx that the ResourceManager loads.
namespace QuameLor.Core.Properties {

    public partial class Resources {

        /// <summary>
        /// Each getter looks up the key string with the same spelling, case included. If the
        /// property and the resx entry are renamed apart, the getter returns null instead of
        /// failing.
        /// </summary>
        public static string CertDlg_Storage_Quadavik {
            get {
                // A null resourceCulture makes the lookup use the current UI culture, falling back
                // to the neutral resources.
                return ResourceManager.GetString("CertDlg_Storage_Quadavik", resourceCulture);
            }
        }

        public static string CertDlg_Storage_WinStore {
            get {
                return ResourceManager.GetString("CertDlg_Storage_WinStore", resourceCulture);
            }
        }

        /// <summary>
        /// The key names an entry. Whether a caller formats the text with values depends on the
        /// placeholders in the resx text, not on this getter.
        /// </summary>
        public static string ConvertToImagePDFAOnError_Exception {
            get {
                return ResourceManager.GetString("ConvertToImagePDFAOnError_Exception", resourceCulture);
            }
        }

        public static string ConvertToImagePDFAOnError_InvalidKey {
            get {
                return ResourceManager.GetString("ConvertToImagePDFAOnError_InvalidKey", resourceCulture);
            }
        }

        public static string DocumentProcessingAddTimeStamps {
            get {
                return ResourceManager.GetString("DocumentProcessingAddTimeStamps", resourceCulture);
            }
        }

        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }

        public static string Error_Cert_Failed {
            get {
                return ResourceManager.GetString("Error_Cert_Failed", resourceCulture);
            }
        }

        public static string Error_Sign_Certificate_NULL {
            get {
                return ResourceManager.GetString("Error_Sign_Certificate_NULL", resourceCulture);
            }
        }

        public static string Error_Sign_Data_NULL {
            get {
                return ResourceManager.GetString("Error_Sign_Data_NULL", resourceCulture);
            }
        }

        public static string Error_Sign_Error {
            get {
                return ResourceManager.GetString("Error_Sign_Error", resourceCulture);
            }
        }

        public static string Error_Sign_HashAlgo_NULL {
            get {
                return ResourceManager.GetString("Error_Sign_HashAlgo_NULL", resourceCulture);
            }
        }

        public static string Error_Sign_KeyValidity_False {
            get {
                return ResourceManager.GetString("Error_Sign_KeyValidity_False", resourceCulture);
            }
        }

        public static string Error_Sign_VerifyDetached {
            get {
                return ResourceManager.GetString("Error_Sign_VerifyDetached", resourceCulture);
            }
        }

        public static string ForceAppOfflineMode {
            get {
                return ResourceManager.GetString("ForceAppOfflineMode", resourceCulture);
            }
        }

        public static string KSPProvider {
            get {
                return ResourceManager.GetString("KSPProvider", resourceCulture);
            }
        }

        public static string KSPProviderLess {
            get {
                return ResourceManager.GetString("KSPProviderLess", resourceCulture);
            }
        }

        public static string LTDDefault_PpsCertExpWarn {
            get {
                return ResourceManager.GetString("LTDDefault_PpsCertExpWarn", resourceCulture);
            }
        }

        public static string LTDDefault_PpsCertExpWarnDisabled {
            get {
                return ResourceManager.GetString("LTDDefault_PpsCertExpWarnDisabled", resourceCulture);
            }
        }

        public static string LTDPpsCertExpWarnDays {
            get {
                return ResourceManager.GetString("LTDPpsCertExpWarnDays", resourceCulture);
            }
        }

        public static string LTDRegistryValueSet {
            get {
                return ResourceManager.GetString("LTDRegistryValueSet", resourceCulture);
            }
        }

        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }

        public static string LoadingRevocationCheckMode {
            get {
                return ResourceManager.GetString("LoadingRevocationCheckMode", resourceCulture);
            }
        }

        public static string LogBeforeRequestBtCertPasswordUsingDlg {
            get {
                return ResourceManager.GetString("LogBeforeRequestBtCertPasswordUsingDlg", resourceCulture);
            }
        }

        public static string LogNoResponseBt {
            get {
                return ResourceManager.GetString("LogNoResponseBt", resourceCulture);
            }
        }

        public static string LogRequestBtCertPasswordUsingDlg {
            get {
                return ResourceManager.GetString("LogRequestBtCertPasswordUsingDlg", resourceCulture);
            }
        }

        public static string LogSigningOnSBValidated {
            get {
                return ResourceManager.GetString("LogSigningOnSBValidated", resourceCulture);
            }
        }

        public static string LogSigningOnSBWarning {
            get {
                return ResourceManager.GetString("LogSigningOnSBWarning", resourceCulture);
            }
        }

        public static string LogSigningResultsBtError {
            get {
                return ResourceManager.GetString("LogSigningResultsBtError", resourceCulture);
            }
        }

        public static string Log_ProfileCheckingBegin {
            get {
                return ResourceManager.GetString("Log_ProfileCheckingBegin", resourceCulture);
            }
        }

        public static string Log_ProfileCheckingEnd {
            get {
                return ResourceManager.GetString("Log_ProfileCheckingEnd", resourceCulture);
            }
        }

        /// <summary>
        /// The Log_ProfileChecking entries are separate keys. Changing the text of one leaves the
        /// others as they are.
        /// </summary>
        public static string Log_ProfileCheckingError_ProfileUndefined {
            get {
                return ResourceManager.GetString("Log_ProfileCheckingError_ProfileUndefined", resourceCulture);
            }
        }

        /// <summary>
        /// This key and Error_ProfileWithHSMCertificateButRoleMissing are two different resx
        /// entries. Editing one does not change the other.
        /// </summary>
        public static string Log_ProfileCheckingError_UsesHSMCertButRoleMissing {
            get {
                return ResourceManager.GetString("Log_ProfileCheckingError_UsesHSMCertButRoleMissing", resourceCulture);
            }
        }

        public static string Log_ProfileCheckingError_UsesHSMCertHereHSMDoesntWork {
            get {
                return ResourceManager.GetString("Log_ProfileCheckingError_UsesHSMCertHereHSMDoesntWork", resourceCulture);
            }
        }

        public static string Log_ProfileCheckingError_UsesSBTCertHereSBTDoesntWork {
            get {
                return ResourceManager.GetString("Log_ProfileCheckingError_UsesSBTCertHereSBTDoesntWork", resourceCulture);
            }
        }

        public static string Log_ProfileCheckingError_UsesTimestampingProfile {
            get {
                return ResourceManager.GetString("Log_ProfileCheckingError_UsesTimestampingProfile", resourceCulture);
            }
        }

        public static string Log_Sign_InSize_DN_HashAlg {
            get {
                return ResourceManager.GetString("Log_Sign_InSize_DN_HashAlg", resourceCulture);
            }
        }

        public static string Log_Sign_OutSize {
            get {
                return ResourceManager.GetString("Log_Sign_OutSize", resourceCulture);
            }
        }

        public static string Log_Sign_Success {
            get {
                return ResourceManager.GetString("Log_Sign_Success", resourceCulture);
            }
        }

        public static string Log_Sign_UnknownHashAlgUsed {
            get {
                return ResourceManager.GetString("Log_Sign_UnknownHashAlgUsed", resourceCulture);
            }
        }

        public static string Log_Sign_UseSHA256 {
            get {
                return ResourceManager.GetString("Log_Sign_UseSHA256", resourceCulture);
            }
        }

        public static string Log_Signer_SignPKCS7 {
            get {
                return ResourceManager.GetString("Log_Signer_SignPKCS7", resourceCulture);
            }
        }

        public static string Log_Signer_SignPKCS7_done {
            get {
                return ResourceManager.GetString("Log_Signer_SignPKCS7_done", resourceCulture);
            }
        }

        public static string Log_SigningProfile_VisualImage_DownloadWithProgress {
            get {
                return ResourceManager.GetString("Log_SigningProfile_VisualImage_DownloadWithProgress", resourceCulture);
            }
        }

        public static string Log_TElRSAPublicKeyCrypto_isECDSA {
            get {
                return ResourceManager.GetString("Log_TElRSAPublicKeyCrypto_isECDSA", resourceCulture);
            }
        }

        public static string Log_unknownHashAlgPassed {
            get {
                return ResourceManager.GetString("Log_unknownHashAlgPassed", resourceCulture);
            }
        }

        public static string PELNODEXProvider {
            get {
                return ResourceManager.GetString("PELNODEXProvider", resourceCulture);
            }
        }

        public static string RegistrySigner_Init {
            get {
                return ResourceManager.GetString("RegistrySigner_Init", resourceCulture);
            }
        }

        public static string RegistryValueBoolInt {
            get {
                return ResourceManager.GetString("RegistryValueBoolInt", resourceCulture);
            }
        }

        public static string RegistryValueFail {
            get {
                return ResourceManager.GetString("RegistryValueFail", resourceCulture);
            }
        }

        public static string Sign_ResultInfo {
            get {
                return ResourceManager.GetString("Sign_ResultInfo", resourceCulture);
            }
        }

        public static string Sign_SigningInfo {
            get {
                return ResourceManager.GetString("Sign_SigningInfo", resourceCulture);
            }
        }

        public static string Sign_UsingTimestamp {
            get {
                return ResourceManager.GetString("Sign_UsingTimestamp", resourceCulture);
            }
        }

        public static string SpecialMIVOVEL_NoCheckNoUpdate {
            get {
                return ResourceManager.GetString("SpecialMIVOVEL_NoCheckNoUpdate", resourceCulture);
            }
        }

        public static string SpecialMode {
            get {
                return ResourceManager.GetString("SpecialMode", resourceCulture);
            }
        }

        public static string StartScreenStoreLoadFrom {
            get {
                return ResourceManager.GetString("StartScreenStoreLoadFrom", resourceCulture);
            }
        }

        public static string StartScreenStoreLoadIfAllowed {
            get {
                return ResourceManager.GetString("StartScreenStoreLoadIfAllowed", resourceCulture);
            }
        }

        /// <summary>
        /// The three TSA_CertSolraLix_KeyLength keys are looked up independently. A missing one
        /// yields null only for that getter.
        /// </summary>
        public static string TSA_CertSolraLix_KeyLength_Loaded {
            get {
                return ResourceManager.GetString("TSA_CertSolraLix_KeyLength_Loaded", resourceCulture);
            }
        }

        public static string TSA_CertSolraLix_KeyLength_NotMultiple {
            get {
                return ResourceManager.GetString("TSA_CertSolraLix_KeyLength_NotMultiple", resourceCulture);
            }
        }

        public static string TSA_CertSolraLix_KeyLength_TooShort {
            get {
                return ResourceManager.GetString("TSA_CertSolraLix_KeyLength_TooShort", resourceCulture);
            }
        }

        public static string Username {
            get {
                return ResourceManager.GetString("Username", resourceCulture);
            }
        }

        public static string WarningComment {
            get {
                return ResourceManager.GetString("WarningComment", resourceCulture);
            }
        }

        public static string Warning_CertDlg_HSMStatusActivation_MidPoint {
            get {
                return ResourceManager.GetString("Warning_CertDlg_HSMStatusActivation_MidPoint", resourceCulture);
            }
        }

        public static string log_cert_revocation {
            get {
                return ResourceManager.GetString("log_cert_revocation", resourceCulture);
            }
        }

        public static string log_cert_revocation_used {
            get {
                return ResourceManager.GetString("log_cert_revocation_used", resourceCulture);
            }
        }

        // Joined from the older copy (005_QuameLorCore/src/Properties).
        public static string Warning_ProfileCertDoesntMatchWebAPICertFilter {
            get {
                return ResourceManager.GetString("Warning_ProfileCertDoesntMatchWebAPICertFilter", resourceCulture);
            }
        }

        // Joined from the older copy (005_QuameLorCore/src/Properties).
        public static string Warning_CertificateRevoked_Sign {
            get {
                // The key comes from CertificateFilters.StringTable for this id rather than a
                // literal. Renaming the resx entry therefore means changing what that table
                // returns for the id.
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(113409), resourceCulture);
            }
        }

        // Joined from the older copy (005_QuameLorCore/src/Properties).
        public static string Error_ProfileWithHSMCertificateButRoleMissing {
            get {
                return ResourceManager.GetString("Error_ProfileWithHSMCertificateButRoleMissing", resourceCulture);
            }
        }

        public static string WebAPICertFilter_ShowTheseCertificates {
            get {
                return ResourceManager.GetString("WebAPICertFilter_ShowTheseCertificates", resourceCulture);
            }
        }

        public static string Error_CUS_Unsupported_Detail {
            get {
                return ResourceManager.GetString("Error_CUS_Unsupported_Detail", resourceCulture);
            }
        }

        public static string Error_CUS_Verify_Detail {
            get {
                return ResourceManager.GetString("Error_CUS_Verify_Detail", resourceCulture);
            }
        }

        public static string Error_CUS_Fetch_Detail_NA {
            get {
                return ResourceManager.GetString("Error_CUS_Fetch_Detail_NA", resourceCulture);
            }
        }

        /// <summary>
        /// The FilteredOut keys each name their own entry. A new filter field needs a new entry and
        /// getter of its own.
        /// </summary>
        public static string FilteredOutOnType {
            get {
                return ResourceManager.GetString("FilteredOutOnType", resourceCulture);
            }
        }

        public static string FilteredOutRequiredFrom {
            get {
                return ResourceManager.GetString("FilteredOutRequiredFrom", resourceCulture);
            }
        }

        public static string FilteredOutRequiredFromCN {
            get {
                return ResourceManager.GetString("FilteredOutRequiredFromCN", resourceCulture);
            }
        }

        public static string FilteredOutRequiredFromGN {
            get {
                return ResourceManager.GetString("FilteredOutRequiredFromGN", resourceCulture);
            }
        }

        public static string FilteredOutRequiredFromL {
            get {
                return ResourceManager.GetString("FilteredOutRequiredFromL", resourceCulture);
            }
        }

        public static string FilteredOutRequiredFromO {
            get {
                return ResourceManager.GetString("FilteredOutRequiredFromO", resourceCulture);
            }
        }

        public static string FilteredOutRequiredFromOU {
            get {
                return ResourceManager.GetString("FilteredOutRequiredFromOU", resourceCulture);
            }
        }

        public static string FilteredOutRequiredSN {
            get {
                return ResourceManager.GetString("FilteredOutRequiredSN", resourceCulture);
            }
        }

        /// <summary>
        /// Error_ProviderException_Cancelled and Error_ProviderException_WrongPIN are separate
        /// texts, chosen by the caller.
        /// </summary>
        public static string Error_ProviderException_Cancelled {
            get {
                return ResourceManager.GetString("Error_ProviderException_Cancelled", resourceCulture);
            }
        }

        public static string Error_ProviderException_WrongPIN {
            get {
                return ResourceManager.GetString("Error_ProviderException_WrongPIN", resourceCulture);
            }
        }

        public static string CUSSchemePrefix {
            get {
                return ResourceManager.GetString("CUSSchemePrefix", resourceCulture);
            }
        }

        public static string Error_Quadavik_Start {
            get {
                return ResourceManager.GetString("Error_Quadavik_Start", resourceCulture);
            }
        }

        public static string Reason_Certificate_Lacks_KeyUsage {
            get {
                return ResourceManager.GetString("Reason_Certificate_Lacks_KeyUsage", resourceCulture);
            }
        }

        public static string Reason_Certificate_Lacks_DataEncipherment_And_KeyEncipherment {
            get {
                return ResourceManager.GetString("Reason_Certificate_Lacks_DataEncipherment_And_KeyEncipherment", resourceCulture);
            }
        }
    }
}
