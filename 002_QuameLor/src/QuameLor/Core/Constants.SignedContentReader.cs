// Members of Constants that the signing program (App.Signing: SignedContentReader,
// OfficePreviewForm) uses and that no copy of Constants has. Log texts carry their own name; the
// ones used as format strings carry their placeholder and the pieces joined around values carry
// separators.
namespace QuameLor.Core
{
    public static partial class Constants
    {
        /// <summary>
        /// OID of the signature timestamp token, an unauthenticated (unsigned) CMS attribute
        /// (id-aa-signatureTimeStampToken, as ASN1.OID.UnsignedAttrsTSToken).
        /// </summary>
        public const string OID_CMS_TIMESTAMP_UNAUTHENTICATED_ATTRIBUTE = "1.2.840.113549.1.9.16.2.14";

        public const string EXCEPTION_LOG_PREFIX = nameof(EXCEPTION_LOG_PREFIX) + ": ";

        public const string INPUT_STREAM_NOT_SEEKABLE_WARNING = nameof(INPUT_STREAM_NOT_SEEKABLE_WARNING) + ": ";
        public const string FALLBACK_TO_WHOLE_FILE_READING_CS_221 = " " + nameof(FALLBACK_TO_WHOLE_FILE_READING_CS_221);
        public const string VERIFY_ZFO_SIGNATURE_BEGIN = nameof(VERIFY_ZFO_SIGNATURE_BEGIN);
        public const string VERIFY_ZFO_SIGNATURE_END = nameof(VERIFY_ZFO_SIGNATURE_END);
        public const string INVALID_INPUT_STREAM_NULL_DO_NOTHING = nameof(INVALID_INPUT_STREAM_NULL_DO_NOTHING);
        public const string PERFORMING_SBMSG_VERIFY_CS_2817 = nameof(PERFORMING_SBMSG_VERIFY_CS_2817);
        public const string SIGNATURE_VALID_CS_2819 = nameof(SIGNATURE_VALID_CS_2819);
        public const string SIGNATURE_VERIFICATION_FAILED_WITH_CODE = nameof(SIGNATURE_VERIFICATION_FAILED_WITH_CODE) + ": {0}";
        public const string EXTRACT_DATA_BEGIN = nameof(EXTRACT_DATA_BEGIN);
        public const string EXTRACT_DATA_END = nameof(EXTRACT_DATA_END);
    }
}
