namespace QuameLor.Core.Properties
{
    public partial class Resources
    {
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_eIDASType_AdvancedSignature {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108148), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_eIDASType_QualifiedSeal {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108223), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_eIDASType_QualifiedSignature {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108290), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_eIDASType_QualifiedTimeStamp {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108367), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_eIDASType_SystemSignature {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108444), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_eIDASType_TimeStamp {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108515), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_eIDASType_TrustedSeal {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108574), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_eIDASType_Unknown {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108637), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_HasTimestamp {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108692), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_indeterminate_16 {
            get {
                object obj = ResourceManager.GetObject(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108737), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_indeterminate_48 {
            get {
                object obj = ResourceManager.GetObject(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108790), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_invalid_16 {
            get {
                object obj = ResourceManager.GetObject(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108843), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_invalid_48 {
            get {
                object obj = ResourceManager.GetObject(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108884), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Name_Default {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108925), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Name_PAdES {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(108970), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Resume {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109011), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_SerialNumber_Detail {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109044), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_SignedBy_Detail {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109103), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_SigningTime_Detail {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109154), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Text {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109211), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Text_Contact {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109240), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Text_DigitallySignedAt {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109285), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Text_Location {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109350), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Text_QSCD {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109397), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Text_QSCD_Compliant {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109436), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Text_Reason {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109495), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signature_Text_SignedBy {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109538), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_valid_16 {
            get {
                object obj = ResourceManager.GetObject(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109585), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signature_valid_48 {
            get {
                object obj = ResourceManager.GetObject(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109622), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignatureConfigFile_InvalidHorizontalPosition {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109659), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignatureConfigFile_InvalidHorizontalSize {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109750), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignatureConfigFile_InvalidVerticalPosition {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109833), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignatureConfigFile_InvalidVerticalSize {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109920), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignatureImage_Resolution {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(109999), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignatureImage_Size {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110050), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignatureImage_Transparency {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110089), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignatureIsNotValid {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110144), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignatureIsValid {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110183), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signatures_Corrupted {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110216), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signatures_Error {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110257), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signatures_NotFound {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110290), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signatures_Title_Corrupted {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110329), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signatures_Title_More {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110382), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signatures_Title_NotFound {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110425), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signatures_Title_One {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110476), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Signed {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110517), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignedWithTimeStamp {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110530), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SigningProfile_DefaultName {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110569), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SigningProfiles_Title_Add {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110622), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SigningProfiles_Title_Details {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110673), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SigningProfiles_Title_Edit {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110732), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_ASiC_CAdES {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110785), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_ASiC_TS {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110832), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_ASiC_XAdES {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110873), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_CAdES {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110920), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_CAdES_detached {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(110957), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_Default {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111012), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_PAdES {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111053), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_XAdES_detached {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111090), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_XAdES_enveloped {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111145), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignLog_Type_XAdES_enveloping {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111202), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignMaster_Request_Accepted {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111261), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignMaster_Request_Accepted_CertIssued {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111316), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignMaster_Request_Received {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111393), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignMaster_Request_Rejected {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111448), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignRecord_DynamicDocument {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111503), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignRecord_DynamicDocument_VerClause {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111556), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignRecord_FormData {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111629), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignRecord_Items_Few {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111668), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignRecord_Items_Many {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111709), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignRecord_Items_One {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111752), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string SignRecord_StandaloneTimeStamp {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111793), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string StoredLogin_PreSet_HKLM {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111854), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string String1 {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111901), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Subscription_Expiring_Few {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111916), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Subscription_Expiring_Many {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(111967), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Subscription_Expiring_One {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112020), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Subscription_Expiring_Part2 {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112071), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Subscription_Expiring_Today {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112126), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Subscription_Trial_Expiring_Few {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112181), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Subscription_Trial_Expiring_Many {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112244), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Subscription_Trial_Expiring_One {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112309), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Subscription_Trial_Expiring_Today {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112372), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Unknown_Femininum {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112439), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Unknown_Masculinum {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112474), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Unknown_Neutrum {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112511), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Update_CloseApp {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112542), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Verify_ErrorDescription {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112573), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Verify_FoundIssues {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112620), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Verify_Title_Conformance {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112657), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Verify_Title_LTV {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112706), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Version {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112739), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112754), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_ActionWillBreachPDFA {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112769), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_Bluetooth_NotConnected {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112826), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_BluetoothSigningNotAvailable {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112887), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CertificateNotAvailableForCurrentAction {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(112960), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CertificateRevocationCheckFailure_Auth {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113055), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CertificateRevocationCheckFailure_ChooseCert {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113148), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CertificateRevocationCheckFailure_Sign {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113253), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CertificateRevoked_Auth {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113346), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CertificateRevoked_Sign {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113409), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_Conversion_RemoveSignaturesDuringConversion {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113472), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_Convert_Signed {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113575), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CUS_External_Visual_CheckImage_UseDefault {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113620), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CUS_External_Visual_CheckImage_UseGeneral {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113719), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CUS_External_Visual_OpenImage {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113818), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CUS_External_Visual_OpenImage_Detail {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113893), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CUS_UpgradeRequired {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(113982), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_CUS_UpgradeRequired_Title {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(114037), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_Document_NoPages {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(114104), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_Document_NotPDF {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(114153), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_DocumentFresh_Close {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(114200), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_DocumentFresh_Exit {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(114255), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_DocumentFresh_Logout {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(114308), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_DocumentFresh_Open {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(114365), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_DocumentModified_Close {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(114418), resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec.
        /// </summary>
        public static string Warning_DocumentModified_Exit {
            get {
                return ResourceManager.GetString(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(114479), resourceCulture);
            }
        }
    }
}
