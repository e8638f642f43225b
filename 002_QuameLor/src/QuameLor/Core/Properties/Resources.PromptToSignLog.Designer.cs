namespace QuameLor.Core.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Open in Signer.
        /// </summary>
        public static string Prompt_Document_Saved_OpenInSigner {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(182631), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Signing profile.
        /// </summary>
        public static string Prompt_FormChooseCert_UseProfile {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(182700), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to proceed with the installation?.
        /// </summary>
        public static string Prompt_MSI_ProceedWithInstall {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(182765), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove login {0}?
        /// </summary>
        public static string Prompt_Settings_Login_Remove {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(182824), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove the signing profile?.
        /// </summary>
        public static string Prompt_SigningProfile_Remove {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(182881), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of Web API requests exceeds the allowed limit. Do you want to continue by signing batch array with a warning?.
        /// </summary>
        public static string Prompt_WebAPI_ContinueWithBatch {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(182938), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate issued.
        /// </summary>
        public static string PSPendingRequest_Status_CertIssued {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183001), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completed.
        /// </summary>
        public static string PSPendingRequest_Status_Completed {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183070), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pending issuance.
        /// </summary>
        public static string PSPendingRequest_Status_Pending {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183137), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [Qualified certificate for electronic seals].
        /// </summary>
        public static string QualifiedCertType_Seal {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183200), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [Qualified certificate for electronic signatures].
        /// </summary>
        public static string QualifiedCertType_Sign {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183245), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [Qualified certificate for website authentication].
        /// </summary>
        public static string QualifiedCertType_Web {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183290), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Question.
        /// </summary>
        public static string Question {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183333), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request.
        /// </summary>
        public static string Request {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183350), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the address of the company web service.
        /// </summary>
        public static string Request_Company_URL_Asmx {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183365), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnect from the Bluetooth device.
        /// </summary>
        public static string Request_DisconnectFromBluetoothDevice {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183414), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update the current document?.
        /// </summary>
        public static string Request_FAC_UpdateDocument {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183489), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to discard the signed document?.
        /// </summary>
        public static string Request_Office_DiscardSigned {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183542), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open download page?.
        /// </summary>
        public static string Request_OpenDownloadPage {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183599), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update the current document?.
        /// </summary>
        public static string Request_Save_UpdateDocument {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183648), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove login?.
        /// </summary>
        public static string Request_Settings_DataBoxes_RemoveLogin {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183703), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate for cryptographic signing.
        /// </summary>
        public static string Seal_Title_HSM {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183780), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Secustamp (application secuSTAMP).
        /// </summary>
        public static string Secustamp_Login_GenerateCert {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183809), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time stamp authority secuSTAMP.
        /// </summary>
        public static string Secustamp_Login_Timestamp {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183866), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Login.
        /// </summary>
        public static string SetLoginAlias_Title_Edit {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183917), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ({0}) Access to the Data Boxes service is denied. Log in again.
        /// </summary>
        public static string Settings_Login_WSCheck_200_FormFlow {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(183966), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ({0}) Access to the Data Boxes service is denied. The account used for identification does not meet the requirements.
        /// </summary>
        public static string Settings_Login_WSCheck_200_Name {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184037), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ({0}) The server rejected the account used to access the Data Boxes service. Try identifying yourself using a certificate.
        /// </summary>
        public static string Settings_Login_WSCheck_401 {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184100), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ({0}) The server does not recognize the application.
        /// </summary>
        public static string Settings_Login_WSCheck_404 {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184153), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ({0}) Service on IxdeVo side is down..
        /// </summary>
        public static string Settings_Login_WSCheck_500 {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184206), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ({0}) Error checking access to the Data Boxes service.
        /// </summary>
        public static string Settings_Login_WSCheck_General {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184259), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No response from service.
        /// </summary>
        public static string Settings_Login_WSCheck_NoResponse {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184320), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking access...
        /// </summary>
        public static string Settings_Login_WSCheck_NoSDKInfo {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184387), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The web service Data Boxes did not respond in time. Try logging in again.
        /// </summary>
        public static string Settings_Login_WSCheck_Timeout {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184452), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing certificate.
        /// </summary>
        public static string Sign_Issuer {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184513), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Corporate use.
        /// </summary>
        public static string Signature_CertType_Commercial {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184536), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal.
        /// </summary>
        public static string Signature_CertType_Internal {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184595), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal - {0}.
        /// </summary>
        public static string Signature_CertType_InternalStorage {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184650), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualified certificate on the LOTL.
        /// </summary>
        public static string Signature_CertType_LOTL {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184719), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate from the OJEU.
        /// </summary>
        public static string Signature_CertType_OJEU {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184766), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualified certificate from the OST.
        /// </summary>
        public static string Signature_CertType_OST {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184813), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualified certificate (sample).
        /// </summary>
        public static string Signature_CertType_Qualified {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184858), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualified certificate QSCD.
        /// </summary>
        public static string Signature_CertType_Qualified_QCSD {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184915), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualified certificate for seal (sample).
        /// </summary>
        public static string Signature_CertType_Qualified_Seal {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(184982), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualified certificate QSCD for seal.
        /// </summary>
        public static string Signature_CertType_Qualified_Seal_QCSD {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185049), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System certificate.
        /// </summary>
        public static string Signature_CertType_System {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185126), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test certificate.
        /// </summary>
        public static string Signature_CertType_Test {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185177), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A trusted certificate is used (sample).
        /// </summary>
        public static string Signature_CertType_Trusted {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185224), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The signature is not qualified.
        /// </summary>
        public static string Signature_CertType_Unknown {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185277), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        public static string Signature_DataError {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185330), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced qualified electronic seal (eIDAS).
        /// </summary>
        public static string Signature_eIDASType_AcreditedSeal {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185369), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced qualified electronic signature (eIDAS).
        /// </summary>
        public static string Signature_eIDASType_AcreditedSignature {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185436), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced electronic seal (eIDAS).
        /// </summary>
        public static string Signature_eIDASType_AdvancedSeal {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185513), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced electronic signature (eIDAS).
        /// </summary>
        public static string Signature_eIDASType_AdvancedSignature {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185578), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualified electronic seal (eIDAS).
        /// </summary>
        public static string Signature_eIDASType_QualifiedSeal {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185653), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced qualified electronic signature (eIDAS).
        /// </summary>
        public static string Signature_eIDASType_QualifiedSignature {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185720), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualified timestamp (eIDAS).
        /// </summary>
        public static string Signature_eIDASType_QualifiedTimeStamp {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185797), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System signature (eIDAS).
        /// </summary>
        public static string Signature_eIDASType_SystemSignature {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185874), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timestamp.
        /// </summary>
        public static string Signature_eIDASType_TimeStamp {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(185945), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trusted electronic seal (eIDAS).
        /// </summary>
        public static string Signature_eIDASType_TrustedSeal {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186004), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No eIDAS label.
        /// </summary>
        public static string Signature_eIDASType_Unknown {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186067), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Has a verified timestamp.
        /// </summary>
        public static string Signature_HasTimestamp {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186122), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_indeterminate_16 {
            get {
                return global::CertificateFilters.BitmapExplicitCaster.Cast(ResourceManager.GetObject(global::CertificateFilters.StringTable.Get(186167), resourceCulture));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_indeterminate_48 {
            get {
                return global::CertificateFilters.BitmapExplicitCaster.Cast(ResourceManager.GetObject(global::CertificateFilters.StringTable.Get(186220), resourceCulture));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_invalid_16 {
            get {
                return global::CertificateFilters.BitmapExplicitCaster.Cast(ResourceManager.GetObject(global::CertificateFilters.StringTable.Get(186273), resourceCulture));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_invalid_48 {
            get {
                return global::CertificateFilters.BitmapExplicitCaster.Cast(ResourceManager.GetObject(global::CertificateFilters.StringTable.Get(186314), resourceCulture));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signature.
        /// </summary>
        public static string Signature_Name_Default {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186355), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PAdES-compliant signature.
        /// </summary>
        public static string Signature_Name_PAdES {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186400), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Details.
        /// </summary>
        public static string Signature_Resume {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186441), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial number: {0}.
        /// </summary>
        public static string Signature_SerialNumber_Detail {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186474), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Issued by:
        ///{0}.
        /// </summary>
        public static string Signature_SignedBy_Detail {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186533), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signature {0} (time is verified by a third party): .
        /// </summary>
        public static string Signature_SigningTime_Detail {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186584), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digitally signed by {0}
        ///Date:.
        /// </summary>
        public static string Signature_Text {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186641), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact: {0}.
        /// </summary>
        public static string Signature_Text_Contact {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186670), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digitally signed at {0}.
        /// </summary>
        public static string Signature_Text_DigitallySignedAt {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186715), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location: {0}.
        /// </summary>
        public static string Signature_Text_Location {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186780), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The signature was generated in accordance with QSCD regulations..
        /// </summary>
        public static string Signature_Text_QSCD {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186827), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing certificate is accredited on cryptographic device..
        /// </summary>
        public static string Signature_Text_QSCD_Compliant {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186866), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reason for signing: {0}.
        /// </summary>
        public static string Signature_Text_Reason {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186925), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signed by {0}.
        /// </summary>
        public static string Signature_Text_SignedBy {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(186968), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_valid_16 {
            get {
                return global::CertificateFilters.BitmapExplicitCaster.Cast(ResourceManager.GetObject(global::CertificateFilters.StringTable.Get(187015), resourceCulture));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_valid_48 {
            get {
                return global::CertificateFilters.BitmapExplicitCaster.Cast(ResourceManager.GetObject(global::CertificateFilters.StringTable.Get(187052), resourceCulture));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid value for &apos;Horizontal position&apos;. Parsing the value was not successful..
        /// </summary>
        public static string SignatureConfigFile_InvalidHorizontalPosition {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187089), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid value for &apos;Horizontal size&apos;. Parsing the value was not successful..
        /// </summary>
        public static string SignatureConfigFile_InvalidHorizontalSize {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187180), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid value for &apos;Vertical position&apos;. Parsing the value was not successful..
        /// </summary>
        public static string SignatureConfigFile_InvalidVerticalPosition {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187263), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid value for &apos;Vertical size&apos;. Parsing the value was not successful..
        /// </summary>
        public static string SignatureConfigFile_InvalidVerticalSize {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187350), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot read image resolution from file {0}..
        /// </summary>
        public static string SignatureImage_Resolution {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187429), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot read image size from file {0}.
        /// </summary>
        public static string SignatureImage_Size {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187480), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot set image transparency.
        /// </summary>
        public static string SignatureImage_Transparency {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187519), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document is not signed or the signature is not valid !.
        /// </summary>
        public static string SignatureIsNotValid {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187574), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document is signed and the signature is valid..
        /// </summary>
        public static string SignatureIsValid {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187613), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PDF signature cannot be read..
        /// </summary>
        public static string Signatures_Corrupted {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187646), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred..
        /// </summary>
        public static string Signatures_Error {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187687), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to By signing this document you confirm the correctness of the data..
        /// </summary>
        public static string Signatures_GlobalStatusButton_Sign {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187720), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The document is not digitally signed..
        /// </summary>
        public static string Signatures_NotFound {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187789), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Corrupted signature..
        /// </summary>
        public static string Signatures_Title_Corrupted {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187828), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signatures ({0}).
        /// </summary>
        public static string Signatures_Title_More {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187881), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No signature..
        /// </summary>
        public static string Signatures_Title_NotFound {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187924), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signature.
        /// </summary>
        public static string Signatures_Title_One {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(187975), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signed.
        /// </summary>
        public static string Signed {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188016), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Also with Timestamp.
        /// </summary>
        public static string SignedWithTimeStamp {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188029), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not all certificates could be loaded from the HSM, if it is connected it may require initialization. The Sign Profile is set to the first loaded certificate..
        /// </summary>
        public static string SigningProfile_CertificateError_LoadingFromHSM {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188068), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate {0} was not found on the computer or has expired.
        /// </summary>
        public static string SigningProfile_CertificateError_NotFoundOrExpired {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188161), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate is not set.
        /// </summary>
        public static string SigningProfile_CertificateError_NotSet {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188260), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate {0} is not set on the computer, but is on the server. To set the certificate on the device, reconnect the device.
        /// </summary>
        public static string SigningProfile_CertificateError_SBTNotConnected {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188337), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [New profile].
        /// </summary>
        public static string SigningProfile_DefaultName {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188432), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Signing profile.
        /// </summary>
        public static string SigningProfiles_Title_Add {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188485), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show data.
        /// </summary>
        public static string SigningProfiles_Title_Details {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188536), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Signing profile.
        /// </summary>
        public static string SigningProfiles_Title_Edit {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188595), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAdES_ASiC signature.
        /// </summary>
        public static string SignLog_Type_ASiC_CAdES {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188648), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XAdES_ASiC_T signature.
        /// </summary>
        public static string SignLog_Type_ASiC_TS {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188695), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XAdES_ASiC signature.
        /// </summary>
        public static string SignLog_Type_ASiC_XAdES {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188736), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAdES signature.
        /// </summary>
        public static string SignLog_Type_CAdES {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188783), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAdES-detached signature.
        /// </summary>
        public static string SignLog_Type_CAdES_detached {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188820), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital signature.
        /// </summary>
        public static string SignLog_Type_Default {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188875), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PAdES signature.
        /// </summary>
        public static string SignLog_Type_PAdES {
            get {
                return ResourceManager.GetString(global::CertificateFilters.StringTable.Get(188916), resourceCulture);
            }
        }
    }
}
