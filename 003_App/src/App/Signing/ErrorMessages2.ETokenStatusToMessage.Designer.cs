namespace App.Signing {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class ErrorMessages2 {
        
        internal static string eTokenStatus_Connected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223721), resourceCulture);
            }
        }
        
        internal static string eTokenStatus_Disconnected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223766), resourceCulture);
            }
        }
        
        internal static string eTokenStatus_Inactive {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223817), resourceCulture);
            }
        }
        
        internal static string eTokenStatus_NotInstalled {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223860), resourceCulture);
            }
        }
        
        internal static string Exception_Bluetooth_PasswordDlgCancelled {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223911), resourceCulture);
            }
        }
        
        internal static string ExternalSignatureDialog_Label_CMS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223992), resourceCulture);
            }
        }
        
        internal static string ExternalSignatureDialog_Label_XML {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224059), resourceCulture);
            }
        }
        
        internal static string FileDialog_All {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224126), resourceCulture);
            }
        }
        
        internal static string FileDialog_BMPs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224155), resourceCulture);
            }
        }
        
        internal static string FileDialog_Containers {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224186), resourceCulture);
            }
        }
        
        internal static string FileDialog_DataMessages {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224229), resourceCulture);
            }
        }
        
        internal static string FileDialog_Documents {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224276), resourceCulture);
            }
        }
        
        internal static string FileDialog_ExternalSignatures {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224317), resourceCulture);
            }
        }
        
        internal static string FileDialog_GivenType {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224376), resourceCulture);
            }
        }
        
        internal static string FileDialog_Images {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224417), resourceCulture);
            }
        }
        
        internal static string FileDialog_JPEGs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224452), resourceCulture);
            }
        }
        
        internal static string FileDialog_MSOffice {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224485), resourceCulture);
            }
        }
        
        internal static string FileDialog_OpenOffice {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224524), resourceCulture);
            }
        }
        
        internal static string FileDialog_P7S {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224567), resourceCulture);
            }
        }
        
        internal static string FileDialog_PDFs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224596), resourceCulture);
            }
        }
        
        internal static string FileDialog_PEMs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224627), resourceCulture);
            }
        }
        
        internal static string FileDialog_PNGs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224658), resourceCulture);
            }
        }
        
        internal static string FileDialog_PS1 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224689), resourceCulture);
            }
        }
        
        internal static string FileDialog_RedactMask {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224718), resourceCulture);
            }
        }
        
        internal static string FileDialog_RedactMask_DefaultName {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224761), resourceCulture);
            }
        }
        
        internal static string FileDialog_TIFFs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224828), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_LoadMask {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224861), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_Seal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224922), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_Sign {
            get {
                return ResourceManager.GetString(StringTable.GetString2(224975), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_Verify {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225028), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_Verify_Original {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225085), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_ZFO {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225160), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Save_EncryptedSharepoint {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225211), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Save_ExternalSignature {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225294), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Save_Sealed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225373), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_SaveAs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225430), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Select_Sign {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225477), resourceCulture);
            }
        }
        
        internal static string FileDialog_Verify_AllSupportedFormats {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225534), resourceCulture);
            }
        }
        
        internal static string FileDialog_XMLs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225609), resourceCulture);
            }
        }
        
        internal static string FileDialog_ZFOs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225640), resourceCulture);
            }
        }
        
        internal static string FileName_GeneratedCertificatePFX {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225671), resourceCulture);
            }
        }
        
        internal static string FolderBrowserDialog_Description_DataMailboxArchiveFolder {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225736), resourceCulture);
            }
        }
        
        internal static string Hint_Compress_High {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225849), resourceCulture);
            }
        }
        
        internal static string Hint_Compress_Low {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225886), resourceCulture);
            }
        }
        
        internal static string Hint_Settings_Visualized_Transparency {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225921), resourceCulture);
            }
        }
        
        internal static string HSM_AuthMode_Title {
            get {
                return ResourceManager.GetString(StringTable.GetString2(225996), resourceCulture);
            }
        }
        
        internal static string HSM_CertProperties_Title {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226033), resourceCulture);
            }
        }
        
        internal static string HSM_ChangePin_Title {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226082), resourceCulture);
            }
        }
        
        internal static string HSM_DeleteCert_PIN_Label {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226121), resourceCulture);
            }
        }
        
        internal static string HSM_DeleteCert_PIN_Title {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226170), resourceCulture);
            }
        }
        
        internal static string HSM_Renewal_Title {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226219), resourceCulture);
            }
        }
        
        internal static string HSM_ResetPin_Title {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226254), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icon_error16 {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(226291), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icon_info16 {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(226316), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icon_warning16 {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(226339), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Information {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226368), resourceCulture);
            }
        }
        
        internal static string Input {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226391), resourceCulture);
            }
        }
        
        internal static string ISDS_ChangeMailbox {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226402), resourceCulture);
            }
        }
        
        internal static string ISDS_SignedIn {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226439), resourceCulture);
            }
        }
        
        internal static string Link_NewCertificate_ContractWarning {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226466), resourceCulture);
            }
        }
        
        internal static string LocalZFO_Warning_SignatreNotValid {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226537), resourceCulture);
            }
        }
        
        internal static string Login_Other {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226604), resourceCulture);
            }
        }
        
        internal static string Login_SetCredentials {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226627), resourceCulture);
            }
        }
        
        internal static string LTV_CertificateIssuedBy {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226668), resourceCulture);
            }
        }
        
        internal static string LTV_Comment {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226715), resourceCulture);
            }
        }
        
        internal static string LTV_Details {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226738), resourceCulture);
            }
        }
        
        internal static string LTV_Error_UnableToGetSignatureData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226761), resourceCulture);
            }
        }
        
        internal static string LTV_Resume {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226830), resourceCulture);
            }
        }
        
        internal static string LTV_SignatureCount {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226851), resourceCulture);
            }
        }
        
        internal static string LTV_SignatureNumber {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226888), resourceCulture);
            }
        }
        
        internal static string LTV_VerificationPossibleUntil {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226927), resourceCulture);
            }
        }
        
        internal static string LTV_VerificationResult {
            get {
                return ResourceManager.GetString(StringTable.GetString2(226986), resourceCulture);
            }
        }
        
        internal static string Message {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227031), resourceCulture);
            }
        }
        
        internal static string Message_ASiC_Saved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227046), resourceCulture);
            }
        }
        
        internal static string Message_ASiC_StandaloneTS_Successfull {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227083), resourceCulture);
            }
        }
        
        internal static string Message_ASiC_Successfull {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227158), resourceCulture);
            }
        }
        
        internal static string Message_ASiC_TS_Successfull {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227207), resourceCulture);
            }
        }
        
        internal static string Message_AttachmentRemoved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227262), resourceCulture);
            }
        }
        
        internal static string Message_Batch_FailedList {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227313), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Finished {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227362), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227407), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_OutputDir {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227456), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_StandaloneTS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227525), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_StandaloneTS_OutputDir {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227600), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_TS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227695), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_TS_OutputDir {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227750), resourceCulture);
            }
        }
        
        internal static string Message_Bluetooth_GeneratedCertificateStored {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227825), resourceCulture);
            }
        }
        
        internal static string Message_CAdES_AlreadySigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227914), resourceCulture);
            }
        }
        
        internal static string Message_CAdES_Saved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(227969), resourceCulture);
            }
        }
        
        internal static string Message_CAdES_Successfull {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228008), resourceCulture);
            }
        }
        
        internal static string Message_CAdES_TS_Successfull {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228059), resourceCulture);
            }
        }
        
        internal static string Message_ClosingPDFForOfficePreview {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228116), resourceCulture);
            }
        }
        
        internal static string Message_Compressed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228185), resourceCulture);
            }
        }
        
        internal static string Message_Connecting {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228222), resourceCulture);
            }
        }
        
        internal static string Message_CUS_CannotImportInProtectedMode {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228259), resourceCulture);
            }
        }
        
        internal static string Message_CUS_CertificateSaved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228338), resourceCulture);
            }
        }
        
        internal static string Message_CUS_CertificateSaved_IEProtectedMode {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228395), resourceCulture);
            }
        }
        
        internal static string Message_CUS_TempCertificateDeleted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228484), resourceCulture);
            }
        }
        
        internal static string Message_Document_Saved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228553), resourceCulture);
            }
        }
        
        internal static string Message_Document_Signed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228598), resourceCulture);
            }
        }
        
        internal static string Message_Document_Signed_UploadOnClose {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228645), resourceCulture);
            }
        }
        
        internal static string Message_Document_SignedWithTS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228720), resourceCulture);
            }
        }
        
        internal static string Message_Document_SignedWithTS_Lansatro {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228779), resourceCulture);
            }
        }
        
        internal static string Message_EmptySignatureFieldFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228856), resourceCulture);
            }
        }
        
        internal static string Message_Encrypt_OK {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228921), resourceCulture);
            }
        }
        
        internal static string Message_Encrypt_Removed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(228958), resourceCulture);
            }
        }
        
        internal static string Message_Export_OK {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229005), resourceCulture);
            }
        }
        
        internal static string Message_ExtractedTextCopiedToClipboard {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229040), resourceCulture);
            }
        }
        
        internal static string Message_FAC_DocumentUpdated {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229117), resourceCulture);
            }
        }
        
        internal static string Message_FAC_DocumentUpdated_SaveLocal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229172), resourceCulture);
            }
        }
        
        internal static string Message_FAC_DocumentUploaded {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229247), resourceCulture);
            }
        }
        
        internal static string Message_FAC_DocumentUploaded_SaveLocal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229304), resourceCulture);
            }
        }
        
        internal static string Message_HSM_AuthModeChanged {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229381), resourceCulture);
            }
        }
        
        internal static string Message_HSM_PinChanged {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229436), resourceCulture);
            }
        }
        
        internal static string Message_HSM_PINReset {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229481), resourceCulture);
            }
        }
        
        internal static string Message_HSMCertImported_eTokenInfo_More {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229522), resourceCulture);
            }
        }
        
        internal static string Message_HSMCertImported_eTokenInfo_One {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229601), resourceCulture);
            }
        }
        
        internal static string Message_ImageAnnot_Added {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229678), resourceCulture);
            }
        }
        
        internal static string Message_ImageExportedToClipboard {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229727), resourceCulture);
            }
        }
        
        internal static string Message_ISDS_SignedIn {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229792), resourceCulture);
            }
        }
    }
}
