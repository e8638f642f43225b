// Members of Constants that the signing engine (Signer, DocumentSignature) uses and that no copy
// of Constants has.
namespace QuameLor.Core
{
    public static partial class Constants
    {
        /// <summary>
        /// TSA user name under which a logged-in FormFlow account stamps: its password is a token
        /// fetched for each request (FFAuth.FetchNewToken), sent as the HTTP credentials.
        /// </summary>
        public const string FF_USERNAME = "FF_WIN_NEGOTIATED";

        /// <summary>The cartridge (prepaid timestamps) account stamps under the FormFlow user name.</summary>
        public const string CARTRIDGE_TSA_USERNAME = FF_USERNAME;

        /// <summary>
        /// Prefixes of the validity status texts reported for a signature
        /// (DocumentSignature.SetValidityStatusString).
        /// </summary>
        public const string SIGNATURE_VALIDITY_VALID = "Valid";
        public const string SIGNATURE_VALIDITY_INVALID = "Invalid";
        public const string SIGNATURE_VALIDITY_GUARANTEED = "NotGuaranteed";
    }
}
