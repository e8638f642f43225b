/*
 * Exposes read-only static string properties that each return one localized interface text. Every
 * getter turns a fixed integer into a resource name through MessageStrings.Get. It then passes
 * that name, with resourceCulture, to GetString on the class's static ResourceManager member, so
 * the text comes from that culture's resource set. The lookup runs again on every read. Nothing is
 * stored here, and no call order is needed beyond ResourceManager and resourceCulture being usable
 * before the first property is read.
 */
using System.Resources;

namespace DocumentSigning {
    internal partial class UiMessages {
        
        /// <summary>
        /// Every property here has the same shape: a get-only accessor with no backing field.
        /// Nothing is cached, so a later change to resourceCulture shows up on the very next read.
        /// </summary>
        internal static string Show_Less {
            get {
                // MessageStrings.Get runs first and must yield a non-null name, because GetString
                // throws ArgumentNullException for a null name. If the name is missing from the
                // requested culture, its parent cultures and the neutral resources, GetString
                // returns null rather than throwing.
                return ResourceManager.GetString(MessageStrings.Get(280074), resourceCulture);
            }
        }
        
        /// <summary>
        /// Show_More and Show_Less read two separate resource entries, so a translation of one
        /// never alters the other.
        /// </summary>
        internal static string Show_More {
            get {
                // When resourceCulture is null, GetString falls back to the calling thread's
                // CurrentUICulture. Two threads running under different UI cultures can then get
                // different text from the same property.
                return ResourceManager.GetString(MessageStrings.Get(280093), resourceCulture);
            }
        }
        
        /// <summary>
        /// Only the integer argument changes from getter to getter. All of the values in this class
        /// are distinct, so each property reads its own entry and none shares a lookup with
        /// another.
        /// </summary>
        internal static string Sign_Issuer {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280112), resourceCulture);
            }
        }
        
        internal static string Signature_DataError {
            get {
                // GetString throws InvalidOperationException when the entry it finds is not a
                // string, so every name produced here must point at a string resource.
                return ResourceManager.GetString(MessageStrings.Get(280135), resourceCulture);
            }
        }
        
        internal static string Signature_HasTimestamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280174), resourceCulture);
            }
        }
        
        /// <summary>
        /// Signature_MDP and Signature_MDPWithTimestamp are separate entries. The getter does not
        /// join a timestamp text onto the base text, so the caller decides which of the two to
        /// read.
        /// </summary>
        internal static string Signature_MDP {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280219), resourceCulture);
            }
        }
        
        internal static string Signature_MDPWithTimestamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280246), resourceCulture);
            }
        }
        
        /// <summary>
        /// Signature_Name_Default and Signature_Name_PAdES are alternatives resolved as two
        /// independent lookups. Nothing in this class chooses between them.
        /// </summary>
        internal static string Signature_Name_Default {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280299), resourceCulture);
            }
        }
        
        internal static string Signature_Name_PAdES {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280344), resourceCulture);
            }
        }
        
        internal static string Signature_Resume {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280385), resourceCulture);
            }
        }
        
        internal static string Signature_Text {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280418), resourceCulture);
            }
        }
        
        internal static string Signature_Text_SignedBy {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280447), resourceCulture);
            }
        }
        
        internal static string Signature_Timestamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280494), resourceCulture);
            }
        }
        
        /// <summary>
        /// Signature_TotalStatus_Indeterminate and its _PerformAction variant are two entries.
        /// Showing both costs two GetString calls, and each one can fall back to neutral text on
        /// its own when a culture lacks it.
        /// </summary>
        internal static string Signature_TotalStatus_Indeterminate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280533), resourceCulture);
            }
        }
        
        internal static string Signature_TotalStatus_Indeterminate_PerformAction {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280604), resourceCulture);
            }
        }
        
        internal static string Signature_TotalStatus_Invalid {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280703), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Valid, Invalid and Indeterminate total-status texts take no argument. Mapping a
        /// verification outcome to one of them happens in the caller.
        /// </summary>
        internal static string Signature_TotalStatus_Valid {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280762), resourceCulture);
            }
        }
        
        /// <summary>
        /// The singular and plural breach texts are separate entries. Choosing between
        /// SignatureBreach_OneSignature and SignatureBreach_MoreSignatures by a count is the
        /// caller's job, since these getters receive no count.
        /// </summary>
        internal static string SignatureBreach_MoreSignatures {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280817), resourceCulture);
            }
        }
        
        internal static string SignatureBreach_OneSignature {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280878), resourceCulture);
            }
        }
        
        /// <summary>
        /// The four SignatureConfigFile_Invalid getters return message text only. They check no
        /// horizontal or vertical position or size values themselves.
        /// </summary>
        internal static string SignatureConfigFile_InvalidHorizontalPosition {
            get {
                return ResourceManager.GetString(MessageStrings.Get(280935), resourceCulture);
            }
        }
        
        internal static string SignatureConfigFile_InvalidHorizontalSize {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281026), resourceCulture);
            }
        }
        
        internal static string SignatureConfigFile_InvalidVerticalPosition {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281109), resourceCulture);
            }
        }
        
        internal static string SignatureConfigFile_InvalidVerticalSize {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281196), resourceCulture);
            }
        }
        
        /// <summary>
        /// Whatever placeholders the SignatureImage texts hold stay unfilled here. The raw resource
        /// string is returned unchanged for a caller to format.
        /// </summary>
        internal static string SignatureImage_Resolution {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281275), resourceCulture);
            }
        }
        
        internal static string SignatureImage_Size {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281326), resourceCulture);
            }
        }
        
        internal static string SignatureImage_Transparency {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281365), resourceCulture);
            }
        }
        
        /// <summary>
        /// If no usable resource set can be found even for the neutral culture, GetString throws
        /// MissingManifestResourceException. That exception leaves this getter and every other one
        /// in the class.
        /// </summary>
        internal static string Signatures_Corrupted {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281420), resourceCulture);
            }
        }
        
        internal static string Signatures_Error {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281461), resourceCulture);
            }
        }
        
        internal static string Signatures_Error_Encrypted {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281494), resourceCulture);
            }
        }
        
        internal static string Signatures_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281547), resourceCulture);
            }
        }
        
        internal static string Signatures_Title_Corrupted {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281586), resourceCulture);
            }
        }
        
        /// <summary>
        /// Signatures_Title_One, _Few and _Many are three distinct entries. Picking the form that
        /// matches a number is left to the caller, and each form can be translated separately.
        /// </summary>
        internal static string Signatures_Title_Few {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281639), resourceCulture);
            }
        }
        
        internal static string Signatures_Title_Many {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281680), resourceCulture);
            }
        }
        
        internal static string Signatures_Title_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281723), resourceCulture);
            }
        }
        
        internal static string Signatures_Title_One {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281774), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Issuer {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281815), resourceCulture);
            }
        }
        
        /// <summary>
        /// The SignaturesDlg_Key getters are read one at a time. Filling a view with all of them
        /// makes one MessageStrings.Get call and one GetString call per property.
        /// </summary>
        internal static string SignaturesDlg_Key_CertificateType {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281856), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_Contact {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281923), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_FurtherChanges {
            get {
                return ResourceManager.GetString(MessageStrings.Get(281974), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_Location {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282039), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_MPSV {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282092), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_Organization {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282137), resourceCulture);
            }
        }
        
        /// <summary>
        /// SignaturesDlg_Key_QCSD and SignaturesDlg_QSCD are different properties with different
        /// integers. Despite their similar names, they return separate entries.
        /// </summary>
        internal static string SignaturesDlg_Key_QCSD {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282198), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_Reason {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282243), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_SerialNumber {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282292), resourceCulture);
            }
        }
        
        /// <summary>
        /// SignaturesDlg_Key_SerialNumber and SignaturesDlg_Key_SerialNumberStr each have their own
        /// lookup. Changing the text behind one has no effect on the other.
        /// </summary>
        internal static string SignaturesDlg_Key_SerialNumberStr {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282353), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_SignatureType {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282420), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_SigningTime {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282483), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Key_TimeStampType {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282542), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_QSCD {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282605), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_QSCD_Compliant {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282642), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_Signature {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282699), resourceCulture);
            }
        }
        
        /// <summary>
        /// The ComputerClock and TimeStamp time-source texts are alternatives. The getters do not
        /// inspect any signature, so the caller supplies the choice.
        /// </summary>
        internal static string SignaturesDlg_SignatureTimeSource_ComputerClock {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282746), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_SignatureTimeSource_TimeStamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282841), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_SignatureWithTS {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282928), resourceCulture);
            }
        }
        
        internal static string SignaturesDlg_TimeStamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(282987), resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_Certificate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283034), resourceCulture);
            }
        }
        
        /// <summary>
        /// SigningProfile_Info_Certificate and SigningProfile_Info_Certificate_EC read separate
        /// entries. Neither is built from the other at runtime.
        /// </summary>
        internal static string SigningProfile_Info_Certificate_EC {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283097), resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_Location {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283166), resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_NoCertificate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283223), resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_Reason {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283290), resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_StandaloneTimeStamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283343), resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_TimeStamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283422), resourceCulture);
            }
        }
        
        /// <summary>
        /// The TimeStamp, StandaloneTimeStamp and TimeStampingOff info texts are three independent
        /// lookups. Which one applies is decided outside these getters.
        /// </summary>
        internal static string SigningProfile_Info_TimeStampingOff {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283481), resourceCulture);
            }
        }
        
        internal static string SigningProfile_Info_Visualization {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283552), resourceCulture);
            }
        }
        
        internal static string SigningProfile_VisualizationWithoutText {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283619), resourceCulture);
            }
        }
        
        internal static string SigningProfileConfirmation_Title_SignatureField {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283698), resourceCulture);
            }
        }
        
        internal static string SigningProfiles_BtnContinueWithoutProfile {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283793), resourceCulture);
            }
        }
        
        internal static string SigningProfiles_ConfigurationUpdate_Title {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283876), resourceCulture);
            }
        }
        
        internal static string SigningProfiles_SelectOther {
            get {
                return ResourceManager.GetString(MessageStrings.Get(283959), resourceCulture);
            }
        }
        
        /// <summary>
        /// The SignMaster_Request texts (Received, Accepted, Accepted_CertIssued, Rejected) are
        /// plain lookups. No request state is tracked in this class.
        /// </summary>
        internal static string SignMaster_Request_Accepted {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284014), resourceCulture);
            }
        }
        
        internal static string SignMaster_Request_Accepted_CertIssued {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284069), resourceCulture);
            }
        }
        
        internal static string SignMaster_Request_Received {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284146), resourceCulture);
            }
        }
        
        internal static string SignMaster_Request_Rejected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284201), resourceCulture);
            }
        }
        
        internal static string SignRecord_DynamicDocument {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284256), resourceCulture);
            }
        }
        
        internal static string SignRecord_DynamicDocument_VerClause {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284309), resourceCulture);
            }
        }
        
        internal static string SignRecord_FormData {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284382), resourceCulture);
            }
        }
        
        /// <summary>
        /// SignRecord_Items_One, _Few and _Many follow the same pattern as the signature titles:
        /// three entries with the count-based choice left to the caller.
        /// </summary>
        internal static string SignRecord_Items_Few {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284421), resourceCulture);
            }
        }
        
        internal static string SignRecord_Items_Many {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284462), resourceCulture);
            }
        }
        
        internal static string SignRecord_Items_One {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284505), resourceCulture);
            }
        }
        
        internal static string SignRecord_Label_Enabled {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284546), resourceCulture);
            }
        }
        
        internal static string SignRecord_StandaloneTimeStamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284595), resourceCulture);
            }
        }
        
        /// <summary>
        /// The SPEnc_Cert getters return only caption text. The issuer, serial, subject and
        /// validity values themselves are not read or formatted here.
        /// </summary>
        internal static string SPEnc_Cert_Issuer {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284656), resourceCulture);
            }
        }
        
        internal static string SPEnc_Cert_Serial {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284691), resourceCulture);
            }
        }
        
        internal static string SPEnc_Cert_Subject {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284726), resourceCulture);
            }
        }
        
        internal static string SPEnc_Cert_ValidFrom {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284763), resourceCulture);
            }
        }
        
        internal static string SPEnc_Cert_ValidTo {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284804), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Splash texts resolve through the same ResourceManager member as every other property
        /// here. Reading them early still requires resourceCulture and that member to be usable
        /// first.
        /// </summary>
        internal static string Splash_ExpiringCerts {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284841), resourceCulture);
            }
        }
        
        internal static string Splash_Parameters {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284882), resourceCulture);
            }
        }
        
        internal static string Splash_PDFNet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284917), resourceCulture);
            }
        }
        
        internal static string Splash_Settings {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284944), resourceCulture);
            }
        }
        
        internal static string Splash_StartingApp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(284975), resourceCulture);
            }
        }
        
        internal static string Splash_Synchronizing {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285012), resourceCulture);
            }
        }
        
        internal static string Splash_Update {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285053), resourceCulture);
            }
        }
        
        internal static string Splash_WebServices {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285080), resourceCulture);
            }
        }
        
        /// <summary>
        /// SplashRecent_Minutes_LessThanOne, _One and _Many give three forms. A caller converting
        /// an elapsed time picks one, and a value under one minute has its own entry rather than a
        /// zero count.
        /// </summary>
        internal static string SplashRecent_Minutes_LessThanOne {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285117), resourceCulture);
            }
        }
        
        internal static string SplashRecent_Minutes_Many {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285182), resourceCulture);
            }
        }
        
        internal static string SplashRecent_Minutes_One {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285233), resourceCulture);
            }
        }
        
        internal static string SplashRecent_Open {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285282), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Today1/Today2 and Yesterday1/Yesterday2 pairs are four independent entries. Nothing
        /// here ties the two halves of a pair together.
        /// </summary>
        internal static string SplashRecent_Today1 {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285317), resourceCulture);
            }
        }
        
        internal static string SplashRecent_Today2 {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285356), resourceCulture);
            }
        }
        
        internal static string SplashRecent_Yesterday1 {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285395), resourceCulture);
            }
        }
        
        internal static string SplashRecent_Yesterday2 {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285442), resourceCulture);
            }
        }
        
        /// <summary>
        /// Split_One and Split_Range are separate texts. Any page numbers placed into them are
        /// supplied by the caller after the lookup returns.
        /// </summary>
        internal static string Split_One {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285489), resourceCulture);
            }
        }
        
        internal static string Split_Range {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285508), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Status_Bluetooth family gives separate entries for the label, the connection states
        /// and the two tooltips. A state change just means reading a different property.
        /// </summary>
        internal static string Status_Bluetooth {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285531), resourceCulture);
            }
        }
        
        internal static string Status_Bluetooth_Connected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285564), resourceCulture);
            }
        }
        
        internal static string Status_Bluetooth_Disconnected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285617), resourceCulture);
            }
        }
        
        internal static string Status_Bluetooth_NotConnected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285676), resourceCulture);
            }
        }
        
        internal static string Status_Bluetooth_ToolTip_Connected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285735), resourceCulture);
            }
        }
        
        internal static string Status_Bluetooth_ToolTip_Disconnected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285804), resourceCulture);
            }
        }
        
        internal static string Status_Certified {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285879), resourceCulture);
            }
        }
        
        internal static string Status_eToken {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285912), resourceCulture);
            }
        }
        
        internal static string Status_Modified {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285939), resourceCulture);
            }
        }
        
        internal static string Status_Signed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285970), resourceCulture);
            }
        }
        
        /// <summary>
        /// Status_Trial and Status_Trial_Expired are two lookups. These getters make no check of
        /// any trial state.
        /// </summary>
        internal static string Status_Trial {
            get {
                return ResourceManager.GetString(MessageStrings.Get(285997), resourceCulture);
            }
        }
        
        internal static string Status_Trial_Expired {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286022), resourceCulture);
            }
        }
        
        internal static string Status_WS_Unavailable {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286063), resourceCulture);
            }
        }
        
        internal static string StoredLogin_PreSet_HKLM {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286106), resourceCulture);
            }
        }
        
        /// <summary>
        /// Subscription_Expiring_Few and Subscription_Expiring_Many end the class with the same
        /// count-form pattern, and the choice between the two remains with the caller.
        /// </summary>
        internal static string Subscription_Expiring_Few {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286153), resourceCulture);
            }
        }
        
        internal static string Subscription_Expiring_Many {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286204), resourceCulture);
            }
        }
    }
}
