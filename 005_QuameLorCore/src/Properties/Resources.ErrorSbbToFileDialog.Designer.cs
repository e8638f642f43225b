namespace QuameLor.Core.Properties {
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to Verification of signature has failed:
        ///{0}.
        /// </summary>
        public static string Error_SBB_8194_Verification {
            get {
                return ResourceManager.GetString("Error_SBB_8194_Verification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A signature does not include clearly identified signer..
        /// </summary>
        public static string Error_SBB_8195 {
            get {
                return ResourceManager.GetString("Error_SBB_8195", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document has been changed, since it has been signed..
        /// </summary>
        public static string Error_SBB_8198 {
            get {
                return ResourceManager.GetString("Error_SBB_8198", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certification authority for signing certificate is not trusted.
        ///Please make sure that the respective certificate has been successfully installed as a trusted root CA:.
        /// </summary>
        public static string Error_SBB_8204 {
            get {
                return ResourceManager.GetString("Error_SBB_8204", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing certificate has expired..
        /// </summary>
        public static string Error_SBB_8205 {
            get {
                return ResourceManager.GetString("Error_SBB_8205", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading of certificates failed:
        ///{0}.
        /// </summary>
        public static string Error_SBT_GetCertData_DataLoading {
            get {
                return ResourceManager.GetString("Error_SBT_GetCertData_DataLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional information:
        ///{0}
        ///
        ///Location and detailed description of the problem:
        ///{1}.
        /// </summary>
        public static string Error_SBT_GetCertData_Detail {
            get {
                return ResourceManager.GetString("Error_SBT_GetCertData_Detail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Received data validity check failed..
        /// </summary>
        public static string Error_SBT_GetCertData_InvalidResponse {
            get {
                return ResourceManager.GetString("Error_SBT_GetCertData_InvalidResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Received response does not contain any certificates..
        /// </summary>
        public static string Error_SBT_GetCertData_NoCertificates {
            get {
                return ResourceManager.GetString("Error_SBT_GetCertData_NoCertificates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Received response is empty or incorrect..
        /// </summary>
        public static string Error_SBT_GetCertData_NullResponse {
            get {
                return ResourceManager.GetString("Error_SBT_GetCertData_NullResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional information:
        ///{0}
        ///
        ///Location and detailed description of the problem:
        ///{1}.
        /// </summary>
        public static string Error_SBT_Listing_Detail {
            get {
                return ResourceManager.GetString("Error_SBT_Listing_Detail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Received response is empty or incorrect.
        ///.
        /// </summary>
        public static string Error_SBT_Listing_NullResponse {
            get {
                return ResourceManager.GetString("Error_SBT_Listing_NullResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional information:
        ///{0}
        ///
        ///Location and detailed description of the problem:
        ///{1}.
        /// </summary>
        public static string Error_SBT_Listing_UnexpectedResponse_Detail {
            get {
                return ResourceManager.GetString("Error_SBT_Listing_UnexpectedResponse_Detail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Received response does not have a certificate chain..
        /// </summary>
        public static string Error_SBT_NoCertificateChain {
            get {
                return ResourceManager.GetString("Error_SBT_NoCertificateChain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The operation was not successful:
        ///{0}.
        /// </summary>
        public static string Error_SBT_UnsuccessfulResponse {
            get {
                return ResourceManager.GetString("Error_SBT_UnsuccessfulResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File identification.
        /// </summary>
        public static string Error_Scan {
            get {
                return ResourceManager.GetString("Error_Scan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to identify the file..
        /// </summary>
        public static string Error_Scan_COM {
            get {
                return ResourceManager.GetString("Error_Scan_COM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to identify the file:
        ///{0}.
        /// </summary>
        public static string Error_Scan_Exception {
            get {
                return ResourceManager.GetString("Error_Scan_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachment of signature has failed:
        ///{0}.
        /// </summary>
        public static string Error_Seal_PINDialogCancelled {
            get {
                return ResourceManager.GetString("Error_Seal_PINDialogCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have not set the password for defining application identity. The password is required for accessing the settings of signature profiles. Set the password by using &quot;Settings → General → Front-end application identity&quot;..
        /// </summary>
        public static string Error_Security_NoPasswordSet {
            get {
                return ResourceManager.GetString("Error_Security_NoPasswordSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate is not set..
        /// </summary>
        public static string Error_SelectedCertNull {
            get {
                return ResourceManager.GetString("Error_SelectedCertNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachment to ISDS was unsuccessful. Saving to temporary directory was unsucessful..
        /// </summary>
        public static string Error_SendToISDS_TempCopySave {
            get {
                return ResourceManager.GetString("Error_SendToISDS_TempCopySave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The 2nd MAC key used for signing is not valid. Signing cannot continue..
        /// </summary>
        public static string Error_Sign_602Key_Rejected {
            get {
                return ResourceManager.GetString("Error_Sign_602Key_Rejected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout for inserting 2nd key for signing elapsed. Signing cannot continue..
        /// </summary>
        public static string Error_Sign_602Key_TimeOut {
            get {
                return ResourceManager.GetString("Error_Sign_602Key_TimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing cannot continue because the process has been cancelled..
        /// </summary>
        public static string Error_Sign_Cancelled {
            get {
                return ResourceManager.GetString("Error_Sign_Cancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate is not specified in signing profile. Signing cannot proceed..
        /// </summary>
        public static string Error_Sign_CertificateMissingInProfile {
            get {
                return ResourceManager.GetString("Error_Sign_CertificateMissingInProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing certificate provides no cartridges..
        /// </summary>
        public static string Error_Sign_EmptyCartridge {
            get {
                return ResourceManager.GetString("Error_Sign_EmptyCartridge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signature field was not found in any file..
        /// </summary>
        public static string Error_Sign_EmptySignatureField_NotFound {
            get {
                return ResourceManager.GetString("Error_Sign_EmptySignatureField_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing file has failed:
        ///{0}.
        /// </summary>
        public static string Error_Sign_Failed {
            get {
                return ResourceManager.GetString("Error_Sign_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Following error has occured while signing the file:.
        /// </summary>
        public static string Error_Sign_General {
            get {
                return ResourceManager.GetString("Error_Sign_General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown command line arguments: {0}..
        /// </summary>
        public static string Error_Sign_InvalidInput {
            get {
                return ResourceManager.GetString("Error_Sign_InvalidInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to establish connection to signing certificate..
        /// </summary>
        public static string Error_Sign_LoginError {
            get {
                return ResourceManager.GetString("Error_Sign_LoginError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PDF file cannot be parsed:
        ///{0}.
        /// </summary>
        public static string Error_Sign_PDFParseError {
            get {
                return ResourceManager.GetString("Error_Sign_PDFParseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Library with a signing certificate is not defined..
        /// </summary>
        public static string Error_Sign_ProviderLibraryNotSet {
            get {
                return ResourceManager.GetString("Error_Sign_ProviderLibraryNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required format of signature is not supported for secured documents..
        /// </summary>
        public static string Error_Sign_Secured {
            get {
                return ResourceManager.GetString("Error_Sign_Secured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attaching timestamp to signature was unsuccessful..
        /// </summary>
        public static string Error_Sign_TimeStamp {
            get {
                return ResourceManager.GetString("Error_Sign_TimeStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing using client certificate is not supported for the company provider..
        /// </summary>
        public static string Error_Sign_TimeStamp_Company {
            get {
                return ResourceManager.GetString("Error_Sign_TimeStamp_Company", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specified timestamp server cannot be found..
        /// </summary>
        public static string Error_Sign_TSANotFound {
            get {
                return ResourceManager.GetString("Error_Sign_TSANotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access to the timestamp service has been denied, signing cannot continue..
        /// </summary>
        public static string Error_Sign_TSAUnauthorized {
            get {
                return ResourceManager.GetString("Error_Sign_TSAUnauthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection to the signing certificate was established which  the user might not have access to..
        /// </summary>
        public static string Error_Sign_Unauthorized {
            get {
                return ResourceManager.GetString("Error_Sign_Unauthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachment of visible signature could not be executed..
        /// </summary>
        public static string Error_Sign_Visualized {
            get {
                return ResourceManager.GetString("Error_Sign_Visualized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Following error has occured while attaching visible signature:
        ///{0}.
        /// </summary>
        public static string Error_Sign_Visualized_Exception {
            get {
                return ResourceManager.GetString("Error_Sign_Visualized_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection to signature device with current certificate has been refused by the vendor library. Client digital certificate gives no authorisation..
        /// </summary>
        public static string Error_Sign_WrongPIN {
            get {
                return ResourceManager.GetString("Error_Sign_WrongPIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Client applications settings file cannot be read:
        ///{0}.
        /// </summary>
        public static string Error_SignatureConfigFile_Read {
            get {
                return ResourceManager.GetString("Error_SignatureConfigFile_Read", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Digital Office Client application settings file cannot be read:
        ///{0}
        ///If the problem persists, please reinstall config file or contact provider&apos;s support..
        /// </summary>
        public static string Error_SignatureConfigFile_Read_Custom {
            get {
                return ResourceManager.GetString("Error_SignatureConfigFile_Read_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Client applications settings file cannot be saved:
        ///{0}.
        /// </summary>
        public static string Error_SignatureConfigFile_Write {
            get {
                return ResourceManager.GetString("Error_SignatureConfigFile_Write", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default visual signature contains no data..
        /// </summary>
        public static string Error_SignatureImage_DefaultStream {
            get {
                return ResourceManager.GetString("Error_SignatureImage_DefaultStream", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error loading graphic image of signature.
        /// </summary>
        public static string Error_SignatureImage_Load {
            get {
                return ResourceManager.GetString("Error_SignatureImage_Load", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specified graphic signature cannot be accessed..
        /// </summary>
        public static string Error_SignatureImage_NotFound {
            get {
                return ResourceManager.GetString("Error_SignatureImage_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software does not use valid Signature field editor for PDF documents..
        /// </summary>
        public static string Error_Signatures_InvalidEditor {
            get {
                return ResourceManager.GetString("Error_Signatures_InvalidEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incorrectly entered data. Signature cannot be provided.
        ///Please check the following information:
        ///{0}.
        /// </summary>
        public static string Error_SignDataPreview {
            get {
                return ResourceManager.GetString("Error_SignDataPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signed version of the document cannot be generated..
        /// </summary>
        public static string Error_SignedVersion {
            get {
                return ResourceManager.GetString("Error_SignedVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generating that is going to be signed from a remote server has failed.
        ///
        ///{0}
        ///.
        /// </summary>
        public static string Error_SignHash_Exception {
            get {
                return ResourceManager.GetString("Error_SignHash_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check of generated signature failed:
        ///{0}.
        /// </summary>
        public static string Error_SignHash_SignatureVerification {
            get {
                return ResourceManager.GetString("Error_SignHash_SignatureVerification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected signing profile names has been used already. Please select another profile name..
        /// </summary>
        public static string Error_SigningProfile_AliasExists {
            get {
                return ResourceManager.GetString("Error_SigningProfile_AliasExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image file cannot be downloaded and stored:
        ///{0}.
        /// </summary>
        public static string Error_SigningProfile_DownloadedImage_StorageError {
            get {
                return ResourceManager.GetString("Error_SigningProfile_DownloadedImage_StorageError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image file with the graphic signature cannot be downloaded from selected URL.
        ///{0}.
        /// </summary>
        public static string Error_SigningProfile_DownloadingImageFailure {
            get {
                return ResourceManager.GetString("Error_SigningProfile_DownloadingImageFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image file with the graphic signature cannot be found:
        ///
        ///{0}.
        /// </summary>
        public static string Error_SigningProfile_ImageFileNotFound {
            get {
                return ResourceManager.GetString("Error_SigningProfile_ImageFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image file with the graphic signature cannot be opened:
        ///{0}.
        /// </summary>
        public static string Error_SigningProfile_ImageOpenError {
            get {
                return ResourceManager.GetString("Error_SigningProfile_ImageOpenError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing using smartcard and HSM holding certificates is not supported for this profile..
        /// </summary>
        public static string Error_SigningProfile_ResolveCert_HSM {
            get {
                return ResourceManager.GetString("Error_SigningProfile_ResolveCert_HSM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing using KeyGate holding certificates is not supported for this profile..
        /// </summary>
        public static string Error_SigningProfile_ResolveCert_Keychain {
            get {
                return ResourceManager.GetString("Error_SigningProfile_ResolveCert_Keychain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing with certificates from KeyGate signing store is not supported in this profile..
        /// </summary>
        public static string Error_SigningProfile_ResolveCert_Keychain_Unathorized {
            get {
                return ResourceManager.GetString("Error_SigningProfile_ResolveCert_Keychain_Unathorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing using the company certificate is not supported for this profile..
        /// </summary>
        public static string Error_SigningProfile_ResolveCert_SBT {
            get {
                return ResourceManager.GetString("Error_SigningProfile_ResolveCert_SBT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing using the company certificate is not possible at this moment..
        /// </summary>
        public static string Error_SigningProfile_ResolveCert_SBT_NotConnected {
            get {
                return ResourceManager.GetString("Error_SigningProfile_ResolveCert_SBT_NotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For signing the requests is used that has not been found..
        /// </summary>
        public static string Error_SignMaster_Request_NotFound {
            get {
                return ResourceManager.GetString("Error_SignMaster_Request_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing using smartcard has been refused. Signing has probably been cancelled..
        /// </summary>
        public static string Error_SignMaster_Request_Rejected {
            get {
                return ResourceManager.GetString("Error_SignMaster_Request_Rejected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to start chip token module..
        /// </summary>
        public static string Error_StartEToken {
            get {
                return ResourceManager.GetString("Error_StartEToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target directory already exists:
        ///
        ///{0}.
        /// </summary>
        public static string Error_TargetDirectoryExists {
            get {
                return ResourceManager.GetString("Error_TargetDirectoryExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection timeout..
        /// </summary>
        public static string Error_Timeout {
            get {
                return ResourceManager.GetString("Error_Timeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing certificate provides no cartridges. Signing cannot continue..
        /// </summary>
        public static string Error_TimeStamp_EmptyCartridge {
            get {
                return ResourceManager.GetString("Error_TimeStamp_EmptyCartridge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forbidden access to the TimeStamp service or service is unavailable..
        /// </summary>
        public static string Error_TimeStamp_Forbidden {
            get {
                return ResourceManager.GetString("Error_TimeStamp_Forbidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection with the TimeStamp service was unsuccessful..
        /// </summary>
        public static string Error_TimeStamp_General {
            get {
                return ResourceManager.GetString("Error_TimeStamp_General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong type of data has been returned:
        ///{0}.
        /// </summary>
        public static string Error_TimeStamp_InvalidContentType {
            get {
                return ResourceManager.GetString("Error_TimeStamp_InvalidContentType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Received content type: {0}.
        ///Expected content type: {1}..
        /// </summary>
        public static string Error_TimeStamp_InvalidContentType_Detail {
            get {
                return ResourceManager.GetString("Error_TimeStamp_InvalidContentType_Detail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected or standard TimeStamp server cannot be found..
        /// </summary>
        public static string Error_TimeStamp_NotFound {
            get {
                return ResourceManager.GetString("Error_TimeStamp_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Obtaining a TimeStamp from a server was unsuccessful..
        /// </summary>
        public static string Error_TimeStamp_SignPDF {
            get {
                return ResourceManager.GetString("Error_TimeStamp_SignPDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Processing of the returned data to a TimeStamp response has failed:
        ///{0}.
        /// </summary>
        public static string Error_TimeStamp_SignPDF_Detail {
            get {
                return ResourceManager.GetString("Error_TimeStamp_SignPDF_Detail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The server did not authorize access to the TimeStamp service..
        /// </summary>
        public static string Error_TimeStamp_Unauthorized {
            get {
                return ResourceManager.GetString("Error_TimeStamp_Unauthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to decrypt the file.
        /// </summary>
        public static string Error_Title_DecryptionFailed {
            get {
                return ResourceManager.GetString("Error_Title_DecryptionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing of document..
        /// </summary>
        public static string Error_Title_EmptyCartridge {
            get {
                return ResourceManager.GetString("Error_Title_EmptyCartridge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login to signing certificate..
        /// </summary>
        public static string Error_Title_Login {
            get {
                return ResourceManager.GetString("Error_Title_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation not available.
        /// </summary>
        public static string Error_Title_NotAvailable {
            get {
                return ResourceManager.GetString("Error_Title_NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Processing the app..
        /// </summary>
        public static string Error_Title_Processing {
            get {
                return ResourceManager.GetString("Error_Title_Processing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save the file.
        /// </summary>
        public static string Error_Title_Save {
            get {
                return ResourceManager.GetString("Error_Title_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing of document..
        /// </summary>
        public static string Error_Title_Sign {
            get {
                return ResourceManager.GetString("Error_Title_Sign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading image with a graphic signature.
        /// </summary>
        public static string Error_Title_SignatureImage_Load {
            get {
                return ResourceManager.GetString("Error_Title_SignatureImage_Load", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adding time stamp to document..
        /// </summary>
        public static string Error_Title_TimeStamp {
            get {
                return ResourceManager.GetString("Error_Title_TimeStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unauthorized access.
        /// </summary>
        public static string Error_Title_Unauthorized {
            get {
                return ResourceManager.GetString("Error_Title_Unauthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing of file with detached signature..
        /// </summary>
        public static string Error_Title_VerifyDetached {
            get {
                return ResourceManager.GetString("Error_Title_VerifyDetached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creating web archive..
        /// </summary>
        public static string Error_Title_WebArchive {
            get {
                return ResourceManager.GetString("Error_Title_WebArchive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unrecognized command was used: {0}.
        /// </summary>
        public static string Error_UnknownCommand {
            get {
                return ResourceManager.GetString("Error_UnknownCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No URL with software updates has been specified; the URL is usually set during software installation..
        /// </summary>
        public static string Error_UpdateLinkNotSet {
            get {
                return ResourceManager.GetString("Error_UpdateLinkNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can enter only HTTP or HTTPS web URL address..
        /// </summary>
        public static string Error_URL_Invalid {
            get {
                return ResourceManager.GetString("Error_URL_Invalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entered password and confirmation does not match. 
        ///Please check if &apos;CAPS LOCK&apos; or &apos;NUM LOCK&apos; mode is not on:.
        /// </summary>
        public static string Error_UserPassword_Mismatch {
            get {
                return ResourceManager.GetString("Error_UserPassword_Mismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachment of signature with detached signature has failed:
        ///{0}.
        /// </summary>
        public static string Error_VerifyDetached {
            get {
                return ResourceManager.GetString("Error_VerifyDetached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download of selected signing requests has failed:
        ///.
        /// </summary>
        public static string Error_WebAPI_Batch_Download {
            get {
                return ResourceManager.GetString("Error_WebAPI_Batch_Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System is unable to download the following document due to an error in the web request.
        ///Please check that all required updates are installed..
        /// </summary>
        public static string Error_WebAPI_Batch_FailedToGetNextTask {
            get {
                return ResourceManager.GetString("Error_WebAPI_Batch_FailedToGetNextTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download of signing request has failed:
        ///{0}.
        /// </summary>
        public static string Error_WebAPI_Document_Download {
            get {
                return ResourceManager.GetString("Error_WebAPI_Document_Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination directory with the requests signed with &apos;No GUI modes&apos; is not set..
        /// </summary>
        public static string Error_WebAPI_NoGUICompliance_OutputNotSet {
            get {
                return ResourceManager.GetString("Error_WebAPI_NoGUICompliance_OutputNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing using &apos;No GUI modes&apos; cannot continue.
        ///Signing certificate has not been defined and Identity parameter has not been supplied in the command line; Identity is used for selecting the certificate from the local certificate store..
        /// </summary>
        public static string Error_WebAPI_NoGUICompliance_SigningCertificateNotSet {
            get {
                return ResourceManager.GetString("Error_WebAPI_NoGUICompliance_SigningCertificateNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing using &apos;No GUI modes&apos; cannot continue.
        ///Required  visualization of signature has been selected but missing the parameter LocationX or LocationY or PageNum; LocationX and LocationY defines the position of the signature on a page and PageNum defines the page its located on..
        /// </summary>
        public static string Error_WebAPI_NoGUICompliance_VisualParamsMissing {
            get {
                return ResourceManager.GetString("Error_WebAPI_NoGUICompliance_VisualParamsMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to create web archive with the web page: {0}.
        /// </summary>
        public static string Error_WebArchive {
            get {
                return ResourceManager.GetString("Error_WebArchive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;Loading or archiving a page has failed.
        /// </summary>
        public static string Error_WebArchive_Failed {
            get {
                return ResourceManager.GetString("Error_WebArchive_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web content could not be obtained from URL.
        /// </summary>
        public static string Error_WebArchive_GetDataFromURL {
            get {
                return ResourceManager.GetString("Error_WebArchive_GetDataFromURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more URL in the web page could not be processed:
        ///{0}.
        /// </summary>
        public static string Error_WebArchive_InvalidURL {
            get {
                return ResourceManager.GetString("Error_WebArchive_InvalidURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong password..
        /// </summary>
        public static string Error_WrongPassword {
            get {
                return ResourceManager.GetString("Error_WrongPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to address:
        ///{0}
        ///Error message: {1}.
        /// </summary>
        public static string Error_WS_Connect {
            get {
                return ResourceManager.GetString("Error_WS_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service used for contacting server is either unavailable or the server responded with an error.
        ///Additional informations: {0}
        /// .
        /// </summary>
        public static string Error_WS_Exception {
            get {
                return ResourceManager.GetString("Error_WS_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service connection was not initiated..
        /// </summary>
        public static string Error_WS_NotInitialized {
            get {
                return ResourceManager.GetString("Error_WS_NotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set URL address of service:
        ///{0}
        ///Error message: {1}.
        /// </summary>
        public static string Error_WS_SettingUrl {
            get {
                return ResourceManager.GetString("Error_WS_SettingUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string for documents that hold more than one enveloped XAdES signature.
        /// </summary>
        public static string Error_XAdES_MultipleEnvelopedSignaturesNotSupported {
            get {
                return ResourceManager.GetString("Error_XAdES_MultipleEnvelopedSignaturesNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string ErrorDescription {
            get {
                return ResourceManager.GetString("ErrorDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password entering dialog has been cancelled..
        /// </summary>
        public static string Exception_Bluetooth_PasswordDlgCancelled {
            get {
                return ResourceManager.GetString("Exception_Bluetooth_PasswordDlgCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All files|*.*.
        /// </summary>
        public static string FileDialog_All {
            get {
                return ResourceManager.GetString("FileDialog_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All files (*.*).
        /// </summary>
        public static string FileDialog_All1 {
            get {
                return ResourceManager.GetString("FileDialog_All1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BMP|*.bmp.
        /// </summary>
        public static string FileDialog_BMPs {
            get {
                return ResourceManager.GetString("FileDialog_BMPs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate files|*.pfx;*.cer.
        /// </summary>
        public static string FileDialog_CertificateFiles {
            get {
                return ResourceManager.GetString("FileDialog_CertificateFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Files|*.600;*.gif;*.pdf;*.bmp;*.png;*.tiff;*.tif;*.jpg;*.jpeg;*.eml;*.msg;*.html;*.htm.
        /// </summary>
        public static string FileDialog_Documents {
            get {
                return ResourceManager.GetString("FileDialog_Documents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypted files|*.afxenc.
        /// </summary>
        public static string FileDialog_EncryptedFiles {
            get {
                return ResourceManager.GetString("FileDialog_EncryptedFiles", resourceCulture);
            }
        }
    }
}
