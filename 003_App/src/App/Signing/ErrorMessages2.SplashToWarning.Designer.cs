namespace App.Signing {
    using System;
    
    
    internal partial class ErrorMessages2 {
        
        internal static string Splash_LoadingPlugins {
            get {
                return ResourceManager.GetString(StringTable.GetString2(250957), resourceCulture);
            }
        }

        internal static string Splash_LoginAgent {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251000), resourceCulture);
            }
        }

        internal static string Splash_MainWindow {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251035), resourceCulture);
            }
        }

        internal static string Splash_Parameters {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251070), resourceCulture);
            }
        }

        internal static string Splash_PDFNet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251105), resourceCulture);
            }
        }

        internal static string Splash_Settings {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251132), resourceCulture);
            }
        }

        internal static string Splash_SmartCardDetection {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251163), resourceCulture);
            }
        }

        internal static string Splash_StartingApp {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251214), resourceCulture);
            }
        }

        internal static string Splash_Synchronizing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251251), resourceCulture);
            }
        }

        internal static string Splash_Update {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251292), resourceCulture);
            }
        }

        internal static string Splash_WebServices {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251319), resourceCulture);
            }
        }

        internal static string SplashRecent_Minutes_LessThanOne {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251356), resourceCulture);
            }
        }

        internal static string SplashRecent_Minutes_Many {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251421), resourceCulture);
            }
        }

        internal static string SplashRecent_Minutes_One {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251472), resourceCulture);
            }
        }

        internal static string SplashRecent_Open {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251521), resourceCulture);
            }
        }

        internal static string SplashRecent_Today1 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251556), resourceCulture);
            }
        }

        internal static string SplashRecent_Today2 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251595), resourceCulture);
            }
        }

        internal static string SplashRecent_Yesterday1 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251634), resourceCulture);
            }
        }

        internal static string SplashRecent_Yesterday2 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251681), resourceCulture);
            }
        }

        internal static string Split_One {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251728), resourceCulture);
            }
        }

        internal static string Split_Range {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251747), resourceCulture);
            }
        }

        internal static string Status_Bluetooth {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251770), resourceCulture);
            }
        }

        internal static string Status_Bluetooth_Connected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251803), resourceCulture);
            }
        }

        internal static string Status_Bluetooth_Disconnected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251856), resourceCulture);
            }
        }

        internal static string Status_Bluetooth_NotConnected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251915), resourceCulture);
            }
        }

        internal static string Status_Bluetooth_ToolTip_Connected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(251974), resourceCulture);
            }
        }

        internal static string Status_Bluetooth_ToolTip_Disconnected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252043), resourceCulture);
            }
        }

        internal static string Status_Certified {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252118), resourceCulture);
            }
        }

        internal static string Status_Connection_Checking {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252151), resourceCulture);
            }
        }

        internal static string Status_Connection_ManualUpdateTooSoon {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252204), resourceCulture);
            }
        }

        internal static string Status_Connection_Offline {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252279), resourceCulture);
            }
        }

        internal static string Status_Connection_Online {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252330), resourceCulture);
            }
        }

        internal static string Status_eToken {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252379), resourceCulture);
            }
        }

        internal static string Status_Modified {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252406), resourceCulture);
            }
        }

        internal static string Status_Signed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252437), resourceCulture);
            }
        }

        internal static string Status_Trial {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252464), resourceCulture);
            }
        }

        internal static string Status_Trial_Expired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252489), resourceCulture);
            }
        }

        internal static string Status_WS_Unavailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252530), resourceCulture);
            }
        }

        internal static string StoredLogin_PreSet_HKLM {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252573), resourceCulture);
            }
        }

        internal static string Subscription_Expiring_Few {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252620), resourceCulture);
            }
        }

        internal static string Subscription_Expiring_Many {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252671), resourceCulture);
            }
        }

        internal static string Subscription_Expiring_One {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252724), resourceCulture);
            }
        }

        internal static string Subscription_Expiring_Part2 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252775), resourceCulture);
            }
        }

        internal static string Subscription_Expiring_Today {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252830), resourceCulture);
            }
        }

        internal static string Subscription_Trial_Expiring_Few {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252885), resourceCulture);
            }
        }

        internal static string Subscription_Trial_Expiring_Many {
            get {
                return ResourceManager.GetString(StringTable.GetString2(252948), resourceCulture);
            }
        }

        internal static string Subscription_Trial_Expiring_One {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253013), resourceCulture);
            }
        }

        internal static string Subscription_Trial_Expiring_Today {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253076), resourceCulture);
            }
        }

        internal static string TextRemainder {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253143), resourceCulture);
            }
        }

        internal static string TimestampingProfileNotAllowedReason_Batch_RawOffice {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253170), resourceCulture);
            }
        }

        internal static string TimestampingProfileNotAllowedReason_Office {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253273), resourceCulture);
            }
        }

        internal static string TimestampingProfileNotAllowedReason_XML {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253358), resourceCulture);
            }
        }

        internal static string TinyViewer_Suffix_Protocol {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253437), resourceCulture);
            }
        }

        internal static string TinyViewer_Suffix_SignedVersion {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253490), resourceCulture);
            }
        }

        internal static string Title_LogFile_Path {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253553), resourceCulture);
            }
        }

        internal static string TokenPINDialog_Label {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253590), resourceCulture);
            }
        }

        internal static string Tooltip_Sign_ASiC {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253631), resourceCulture);
            }
        }

        internal static string Tooltip_Sign_CAdES {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253666), resourceCulture);
            }
        }

        internal static string Tooltip_Sign_XAdES {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253703), resourceCulture);
            }
        }

        internal static string ToolTip_User {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253740), resourceCulture);
            }
        }

        internal static string ToolTip_User_Ellipsized {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253765), resourceCulture);
            }
        }

        internal static string Unknown_Femininum {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253812), resourceCulture);
            }
        }

        internal static string Unknown_Masculinum {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253847), resourceCulture);
            }
        }

        internal static string Unknown_Neutrum {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253884), resourceCulture);
            }
        }

        internal static string Url_SolraLix_CertificateRevocation {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253915), resourceCulture);
            }
        }

        internal static string Url_Lansatro_Tariffs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(253988), resourceCulture);
            }
        }

        internal static string Verify_Conformance_Error {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254029), resourceCulture);
            }
        }

        internal static string Verify_Conformance_OK {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254078), resourceCulture);
            }
        }

        internal static string Verify_ErrorDescription {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254121), resourceCulture);
            }
        }

        internal static string Verify_FoundIssues {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254168), resourceCulture);
            }
        }

        internal static string Verify_Title_Conformance {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254205), resourceCulture);
            }
        }

        internal static string Verify_Title_LTV {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254254), resourceCulture);
            }
        }

        internal static string Version {
            get {
                return ResourceManager.GetString(StringTable.GetString2(15428), resourceCulture);
            }
        }

        internal static string Viewer_Title_Default {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254287), resourceCulture);
            }
        }

        internal static string Viewer_Title_SignedVersion {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254328), resourceCulture);
            }
        }

        internal static string Viewer_Title_VerificationClause {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254381), resourceCulture);
            }
        }

        internal static string ViewMode_Continuous {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254444), resourceCulture);
            }
        }

        internal static string ViewMode_SinglePage {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254483), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap wait {
            get {
                object obj = ResourceManager.GetObject(StringTable.GetString2(254522), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Warning {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254531), resourceCulture);
            }
        }

        internal static string Warning_AddAttachments_Signed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254546), resourceCulture);
            }
        }

        internal static string Warning_AddText_SizeTooBig {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254605), resourceCulture);
            }
        }

        internal static string Warning_Batch_Cancelled {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254658), resourceCulture);
            }
        }

        internal static string Warning_Batch_Conversion_LTDUnavailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254705), resourceCulture);
            }
        }

        internal static string Warning_Batch_Conversion_NotRegistered {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254784), resourceCulture);
            }
        }

        internal static string Warning_Batch_Conversion_SubscriptionNotValid {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254861), resourceCulture);
            }
        }

        internal static string Warning_Batch_LocalCertsOnly {
            get {
                return ResourceManager.GetString(StringTable.GetString2(254952), resourceCulture);
            }
        }

        internal static string Warning_Batch_OnlyPDFAllowed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255009), resourceCulture);
            }
        }

        internal static string Warning_Batch_OutputFolderNotEmpty {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255066), resourceCulture);
            }
        }

        internal static string Warning_Batch_Present {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255135), resourceCulture);
            }
        }

        internal static string Warning_Batch_Visualization_RawOfficeInList {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255178), resourceCulture);
            }
        }

        internal static string Warning_Bluetooth_NotConnected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255265), resourceCulture);
            }
        }

        internal static string Warning_BluetoothSigningNotAvailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255326), resourceCulture);
            }
        }

        internal static string Warning_CannotRemoveAttachment_Signed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255399), resourceCulture);
            }
        }

        internal static string Warning_CertificateRevocationCheckFailure_Renewal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255474), resourceCulture);
            }
        }

        internal static string Warning_CertificateRevocationIndeterminate_Renewal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255573), resourceCulture);
            }
        }

        internal static string Warning_CertificateRevoked_Renewal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255674), resourceCulture);
            }
        }

        internal static string Warning_Compress {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255743), resourceCulture);
            }
        }

        internal static string Warning_Compress_Signed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255776), resourceCulture);
            }
        }

        internal static string Warning_Conversion_Encrypted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255823), resourceCulture);
            }
        }

        internal static string Warning_Conversion_NotPossible {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255880), resourceCulture);
            }
        }

        internal static string Warning_Conversion_RemoveSignaturesDuringConversion {
            get {
                return ResourceManager.GetString(StringTable.GetString2(255941), resourceCulture);
            }
        }

        internal static string Warning_Convert_Replace {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256044), resourceCulture);
            }
        }

        internal static string Warning_Convert_Replace_PDF {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256091), resourceCulture);
            }
        }

        internal static string Warning_Convert_Signed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256146), resourceCulture);
            }
        }

        internal static string Warning_Document_NoPages {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256191), resourceCulture);
            }
        }

        internal static string Warning_Document_NotPDF {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256240), resourceCulture);
            }
        }

        internal static string Warning_DocumentAlreadyContainsSignatureFieldWithName {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256287), resourceCulture);
            }
        }

        internal static string Warning_DocumentFresh_Close {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256394), resourceCulture);
            }
        }

        internal static string Warning_DocumentFresh_Exit {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256449), resourceCulture);
            }
        }

        internal static string Warning_DocumentFresh_Logout {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256502), resourceCulture);
            }
        }

        internal static string Warning_DocumentFresh_Open {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256559), resourceCulture);
            }
        }

        internal static string Warning_DocumentModified_Close {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256612), resourceCulture);
            }
        }

        internal static string Warning_DocumentModified_Exit {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256673), resourceCulture);
            }
        }

        internal static string Warning_DocumentModified_Logout {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256732), resourceCulture);
            }
        }

        internal static string Warning_DocumentModified_Open {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256795), resourceCulture);
            }
        }

        internal static string Warning_DragDrop_NoSupportedFile {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256854), resourceCulture);
            }
        }

        internal static string Warning_DragDrop_NoSupportedFile_WithoutZFO {
            get {
                return ResourceManager.GetString(StringTable.GetString2(256919), resourceCulture);
            }
        }

        internal static string Warning_ExpiringPS_Multiple {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257006), resourceCulture);
            }
        }

        internal static string Warning_ExpiringPS_Multiple_0Days {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257061), resourceCulture);
            }
        }

        internal static string Warning_ExpiringPS_Multiple_1Day {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257128), resourceCulture);
            }
        }
    }
}
