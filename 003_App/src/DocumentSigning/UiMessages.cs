/*
 * Exposes localized interface text and three small icons as read-only static properties of the
 * internal partial class UiMessages. Each getter builds its resource name on demand by passing a
 * fixed integer to MessageStrings.Get, then asks ResourceManager for that entry in
 * resourceCulture. Text goes through GetString, and icons go through GetObject followed by a cast
 * to System.Drawing.Bitmap. Nothing is cached, so every read repeats both calls and uses whatever
 * value resourceCulture holds at that moment. ResourceManager and resourceCulture are the only
 * state the properties share, and no property writes to either.
 */
namespace DocumentSigning {
    
    
    internal partial class UiMessages {
        
        /// <summary>
        /// Like every property in this class, it is static and get-only, so callers read it as
        /// UiMessages.Exception_Bluetooth_PasswordDlgCancelled without creating an instance. Being
        /// internal, it is visible only inside this assembly.
        /// </summary>
        internal static string Exception_Bluetooth_PasswordDlgCancelled {
            get {
                // The integer is an opaque key handed to MessageStrings.Get, and the string that
                // call returns is what ResourceManager searches for. The property name plays no
                // part in the lookup, so renaming the property leaves the text it returns
                // unchanged.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(259543), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each property passes its own key, and no two getters in this class use the same number.
        /// Each entry is therefore tied to a separate key rather than sharing one with a neighbour.
        /// </summary>
        internal static string ExternalSignatureDialog_Label_CMS {
            get {
                // The lookup result is returned as is, with no fallback text, trimming or null
                // check. Whatever GetString yields for the current culture goes straight to the
                // caller.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(259624), resourceCulture);
            }
        }
        
        internal static string ExternalSignatureDialog_Label_XML {
            get {
                // This getter and the CMS label above differ only in their integer argument.
                // Swapping the two numbers would swap the text shown under each label, and it
                // would still compile, because both are plain int literals.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(259691), resourceCulture);
            }
        }
        
        internal static string FileDialog_All {
            get {
                // Because the key is a literal, a mistyped number is not caught at compile time.
                // It shows up only at run time, as the wrong text or a failed lookup.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(259758), resourceCulture);
            }
        }
        
        internal static string FileDialog_BMPs {
            get {
                // Keys rise strictly in declaration order, from 259543 at the top to 265821 at the
                // bottom. Nothing in these getters depends on that ordering; it is a property of
                // the layout, not a rule the code enforces.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(259787), resourceCulture);
            }
        }
        
        internal static string FileDialog_Containers {
            get {
                // Each read is a fresh pair of calls, MessageStrings.Get and then GetString. Code
                // that reads the same property many times performs the lookup each time, and these
                // getters add nothing to remember the previous result.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(259818), resourceCulture);
            }
        }
        
        internal static string FileDialog_DataMessages {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(259861), resourceCulture);
            }
        }
        
        internal static string FileDialog_Documents {
            get {
                // The gaps between consecutive keys vary. For example, 259543 to 259624 is 81,
                // while 259758 to 259787 is 29. So a key cannot be computed from a property's
                // position and must be written out for each entry.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(259908), resourceCulture);
            }
        }
        
        internal static string FileDialog_ExternalSignatures {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(259949), resourceCulture);
            }
        }
        
        internal static string FileDialog_GivenType {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260008), resourceCulture);
            }
        }
        
        internal static string FileDialog_Images {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260049), resourceCulture);
            }
        }
        
        internal static string FileDialog_JPEGs {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260084), resourceCulture);
            }
        }
        
        internal static string FileDialog_MSOffice {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260117), resourceCulture);
            }
        }
        
        internal static string FileDialog_OpenOffice {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260156), resourceCulture);
            }
        }
        
        internal static string FileDialog_P7S {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260199), resourceCulture);
            }
        }
        
        internal static string FileDialog_PDFs {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260228), resourceCulture);
            }
        }
        
        internal static string FileDialog_PEMs {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260259), resourceCulture);
            }
        }
        
        internal static string FileDialog_PNGs {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260290), resourceCulture);
            }
        }
        
        internal static string FileDialog_PS1 {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260321), resourceCulture);
            }
        }
        
        internal static string FileDialog_RedactMask {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260350), resourceCulture);
            }
        }
        
        internal static string FileDialog_RedactMask_DefaultName {
            get {
                // A caller that stores the returned string keeps the text of the culture in effect
                // when it was read. Text fetched again after resourceCulture changes may differ
                // from the stored copy.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260393), resourceCulture);
            }
        }
        
        internal static string FileDialog_TIFFs {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260460), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_LoadMask {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260493), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_Seal {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260554), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_Sign {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260607), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_Verify {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260660), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_Verify_Original {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260717), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Open_ZFO {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260792), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Save_EncryptedSharepoint {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260843), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Save_ExternalSignature {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(260926), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Save_Sealed {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261005), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_SaveAs {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261062), resourceCulture);
            }
        }
        
        internal static string FileDialog_Title_Select_Sign {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261109), resourceCulture);
            }
        }
        
        internal static string FileDialog_Verify_AllSupportedFormats {
            get {
                // Nothing here catches exceptions. If MessageStrings.Get or the resource lookup
                // throws, the exception leaves this getter unchanged and surfaces at the caller's
                // property access.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261166), resourceCulture);
            }
        }
        
        internal static string FileDialog_XMLs {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261241), resourceCulture);
            }
        }
        
        internal static string FileDialog_ZFOs {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261272), resourceCulture);
            }
        }
        
        internal static string FileName_GeneratedCertificatePFX {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261303), resourceCulture);
            }
        }
        
        internal static string FolderBrowserDialog_Description_DataMailboxArchiveFolder {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261368), resourceCulture);
            }
        }
        
        internal static string Hint_Compress_High {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261481), resourceCulture);
            }
        }
        
        internal static string Hint_Compress_Low {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261518), resourceCulture);
            }
        }
        
        internal static string Hint_Settings_Visualized_Transparency {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261553), resourceCulture);
            }
        }
        
        internal static string HSM_AuthMode_Title {
            get {
                // The shared name prefixes group entries only for the reader. The class treats
                // every property the same way, and no prefix changes how a lookup is done.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261628), resourceCulture);
            }
        }
        
        internal static string HSM_CertProperties_Title {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261665), resourceCulture);
            }
        }
        
        internal static string HSM_ChangePin_Title {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261714), resourceCulture);
            }
        }
        
        internal static string HSM_Renewal_Title {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261753), resourceCulture);
            }
        }
        
        internal static string HSM_ResetPin_Title {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261788), resourceCulture);
            }
        }
        
        /// <summary>
        /// Unlike the string properties, the three icon getters call GetObject rather than
        /// GetString and convert the result to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icon_error16 {
            get {
                // GetObject is declared to return object, so the value is held in a local and
                // converted explicitly on the next line; no implicit conversion to Bitmap exists.
                object obj = ResourceManager.GetObject(global::DocumentSigning.MessageStrings.Get(261825), resourceCulture);
                // This is an explicit reference cast. A null obj yields a null Bitmap with no
                // exception. An object of any other type throws InvalidCastException here rather
                // than later where the image is used.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_info16 {
            get {
                // The same resourceCulture argument is passed for images as for text, so the image
                // lookup follows the same culture setting as the strings.
                object obj = ResourceManager.GetObject(global::DocumentSigning.MessageStrings.Get(261850), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_warning16 {
            get {
                // This getter neither keeps a reference to the Bitmap nor disposes it; it only
                // returns what the lookup produced. Handling the object after it is returned is
                // left to the caller.
                object obj = ResourceManager.GetObject(global::DocumentSigning.MessageStrings.Get(261873), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Information {
            get {
                // Short generic names such as Information, Input and Message sit among the
                // prefixed entries. As everywhere here, the key decides the text, not the name.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261902), resourceCulture);
            }
        }
        
        internal static string Input {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261925), resourceCulture);
            }
        }
        
        internal static string ISDS_ChangeMailbox {
            get {
                // Callers refer to these properties by identifier. Renaming one means updating
                // every use, while the key and therefore the text stay the same.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261936), resourceCulture);
            }
        }
        
        internal static string ISDS_SignedIn {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(261973), resourceCulture);
            }
        }
        
        internal static string KB_DecryptionCertDlg_AllValidPersonalCertificates {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262000), resourceCulture);
            }
        }
        
        internal static string KB_DecryptionCertDlg_ValidPersonalCertificatesWithKeyUsage {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262099), resourceCulture);
            }
        }
        
        internal static string KB_EncryptionCertDlg_AllValidTrustedPeopleCertificates {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262216), resourceCulture);
            }
        }
        
        internal static string KB_EncryptionCertDlg_ValidTrustedPeopleCertificatesWithKeyUsage {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262325), resourceCulture);
            }
        }
        
        internal static string Link_NewCertificate_ContractWarning {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262452), resourceCulture);
            }
        }
        
        internal static string LocalZFO_Warning_SignatreNotValid {
            get {
                // Callers must reference the identifier exactly as it is spelled here. Its key is
                // independent of the name, so the spelling has no effect on which text is fetched.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262523), resourceCulture);
            }
        }
        
        internal static string Login_Other {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262590), resourceCulture);
            }
        }
        
        internal static string Login_SetCredentials {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262613), resourceCulture);
            }
        }
        
        internal static string LTV_CertificateIssuedBy {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262654), resourceCulture);
            }
        }
        
        internal static string LTV_Comment {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262701), resourceCulture);
            }
        }
        
        internal static string LTV_Details {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262724), resourceCulture);
            }
        }
        
        internal static string LTV_Error_UnableToGetSignatureData {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262747), resourceCulture);
            }
        }
        
        internal static string LTV_Resume {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262816), resourceCulture);
            }
        }
        
        internal static string LTV_SignatureCount {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262837), resourceCulture);
            }
        }
        
        internal static string LTV_SignatureNumber {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262874), resourceCulture);
            }
        }
        
        internal static string LTV_VerificationPossibleUntil {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262913), resourceCulture);
            }
        }
        
        internal static string LTV_VerificationResult {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(262972), resourceCulture);
            }
        }
        
        internal static string Message {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263017), resourceCulture);
            }
        }
        
        internal static string Message_ASiC_Saved {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263032), resourceCulture);
            }
        }
        
        internal static string Message_ASiC_StandaloneTS_Successfull {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263069), resourceCulture);
            }
        }
        
        internal static string Message_ASiC_Successfull {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263144), resourceCulture);
            }
        }
        
        internal static string Message_ASiC_TS_Successfull {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263193), resourceCulture);
            }
        }
        
        internal static string Message_Batch_FailedList {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263248), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Finished {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263297), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful {
            get {
                // These getters never call string.Format or substitute any values. If the returned
                // text holds placeholders, the caller fills them in after reading the property.
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263342), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_OutputDir {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263391), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_StandaloneTS {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263460), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_StandaloneTS_OutputDir {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263535), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_TS {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263630), resourceCulture);
            }
        }
        
        internal static string Message_Batch_Successful_TS_OutputDir {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263685), resourceCulture);
            }
        }
        
        internal static string Message_Bluetooth_GeneratedCertificateStored {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263760), resourceCulture);
            }
        }
        
        internal static string Message_CAdES_AlreadySigned {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263849), resourceCulture);
            }
        }
        
        internal static string Message_CAdES_Saved {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263904), resourceCulture);
            }
        }
        
        internal static string Message_CAdES_Successfull {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263943), resourceCulture);
            }
        }
        
        internal static string Message_CAdES_TS_Successfull {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(263994), resourceCulture);
            }
        }
        
        internal static string Message_ClosingPDFForOfficePreview {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264051), resourceCulture);
            }
        }
        
        internal static string Message_Compressed {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264120), resourceCulture);
            }
        }
        
        internal static string Message_Connecting {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264157), resourceCulture);
            }
        }
        
        internal static string Message_CUS_CannotImportInProtectedMode {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264194), resourceCulture);
            }
        }
        
        internal static string Message_CUS_CertificateSaved {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264273), resourceCulture);
            }
        }
        
        internal static string Message_CUS_CertificateSaved_IEProtectedMode {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264330), resourceCulture);
            }
        }
        
        internal static string Message_CUS_TempCertificateDeleted {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264419), resourceCulture);
            }
        }
        
        internal static string Message_Document_Saved {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264488), resourceCulture);
            }
        }
        
        /// <summary>
        /// Several neighbouring entries share a stem and differ only by suffix, and each suffix is
        /// a separate resource with its own key. No getter chooses between variants; picking the
        /// right one is left entirely to the calling code.
        /// </summary>
        internal static string Message_Document_Signed {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264533), resourceCulture);
            }
        }
        
        internal static string Message_Document_Signed_UploadOnClose {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264580), resourceCulture);
            }
        }
        
        internal static string Message_Document_SignedWithTS {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264655), resourceCulture);
            }
        }
        
        internal static string Message_Document_SignedWithTS_Lansatro {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264714), resourceCulture);
            }
        }
        
        internal static string Message_EmptySignatureFieldFound {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264791), resourceCulture);
            }
        }
        
        internal static string Message_Encrypt_OK {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264856), resourceCulture);
            }
        }
        
        internal static string Message_Encrypt_Removed {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264893), resourceCulture);
            }
        }
        
        /// <summary>
        /// The result is a plain string with no state attached. Reading it has no side effect on
        /// ResourceManager, resourceCulture or any other property in this class.
        /// </summary>
        internal static string Message_Export_OK {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264940), resourceCulture);
            }
        }
        
        internal static string Message_ExtractedTextCopiedToClipboard {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(264975), resourceCulture);
            }
        }
        
        internal static string Message_FAC_DocumentUpdated {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265052), resourceCulture);
            }
        }
        
        internal static string Message_FAC_DocumentUpdated_SaveLocal {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265107), resourceCulture);
            }
        }
        
        internal static string Message_FAC_DocumentUploaded {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265182), resourceCulture);
            }
        }
        
        internal static string Message_FAC_DocumentUploaded_SaveLocal {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265239), resourceCulture);
            }
        }
        
        internal static string Message_HSM_AuthModeChanged {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265316), resourceCulture);
            }
        }
        
        internal static string Message_HSM_PinChanged {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265371), resourceCulture);
            }
        }
        
        internal static string Message_HSM_PINReset {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265416), resourceCulture);
            }
        }
        
        internal static string Message_HSMCertImported_eTokenInfo_More {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265457), resourceCulture);
            }
        }
        
        internal static string Message_HSMCertImported_eTokenInfo_One {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265536), resourceCulture);
            }
        }
        
        internal static string Message_ImageAnnot_Added {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265613), resourceCulture);
            }
        }
        
        internal static string Message_ImageExportedToClipboard {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265662), resourceCulture);
            }
        }
        
        internal static string Message_ISDS_SignedIn {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265727), resourceCulture);
            }
        }
        
        internal static string Message_KB_CNB_DataSigned {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265770), resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last entry, and its key is the highest used in the class. Like every getter
        /// above, it depends only on MessageStrings.Get, ResourceManager and resourceCulture, so a
        /// new entry follows the same pattern with its own key.
        /// </summary>
        internal static string Message_KB_CNB_DataSignedAndEncrypted {
            get {
                return ResourceManager.GetString(global::DocumentSigning.MessageStrings.Get(265821), resourceCulture);
            }
        }
    }
}
