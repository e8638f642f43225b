using QuameLor.Core.ASN1.Model;
using System.Linq;

namespace QuameLor.Core.ASN1.Classes
{
    /// <summary>
    /// X509 (signature) algorithm identifier with an optional set of parameters.
    /// </summary>
    public class SignatureAlgorithm
    {
        private ASN1ObjectIdentifier _ObjectIdentifier;
        public enum eSignatureScheme { RSA_PKCS1, RSA_PSS };
        /// <summary>
        /// Stays RSA_PKCS1 for any algorithm OID other than RSASSA-PSS, and also when no OID is
        /// found.
        /// </summary>
        public eSignatureScheme SignatureScheme { get; private set; } = eSignatureScheme.RSA_PKCS1;
        private _SignatureAlgorithmParameters _SignatureAlgorithmParams;

        /// <summary>
        /// Constructor from genericized ASN.1 sequence.
        /// </summary>
        /// <param name="seq">Genericized ASN.1 sequence starting with signature algorithm object identifier.</param>
        public SignatureAlgorithm(ASN1Sequence seq)
        {
            // With a null sequence, ObjectIdentifier and SignatureAlgorithmParams stay null and
            // the scheme stays RSA_PKCS1.
            if (seq == null)
                return;

            ObjectIdentifier = seq.objects?.FirstOrDefault(obj => obj.IsTag06()) as ASN1ObjectIdentifier;

            if ("1.2.840.113549.1.1.10".Equals(ObjectIdentifier?.OIDStr)) // OIDMessage = RSASSA-PSS
            {
                SignatureScheme = eSignatureScheme.RSA_PSS;
                // The PSS parameters are expected right after the OID. If they are absent or not a
                // SEQUENCE, the scheme is still RSA_PSS but SignatureAlgorithmParams stays null.
                if (seq.GetNextSiblingTo(ObjectIdentifier, null) is ASN1Sequence seqRSAPSS_Params)
                    SignatureAlgorithmParams = new SignatureAlgorithmParametersRSAPSS(seqRSAPSS_Params);
            }
        }

        public ASN1ObjectIdentifier ObjectIdentifier { get => _ObjectIdentifier; private set => _ObjectIdentifier = value; }

        /// <summary>
        /// X509 signature algorithm identification parameters.
        /// </summary>
        public _SignatureAlgorithmParameters SignatureAlgorithmParams { get => _SignatureAlgorithmParams; private set => _SignatureAlgorithmParams = value; }
    }

    /// <summary>
    /// Signature algorithm parameters for the RSA_PSS signature scheme [RFC4055].
    /// </summary>
    public class SignatureAlgorithmParametersRSAPSS : _SignatureAlgorithmParameters
    {
        /// <summary>
        /// These defaults remain whenever the matching tagged field ([1] to [3]) is absent from the
        /// parameters sequence.
        /// </summary>
        private string _MGFOIDStr = "1.2.840.113549.1.1.8"; // Default Mask Generation Function (MGF): RSAPSS MGF1
        private string _MGFHashingFunctionOIDStr = "1.3.14.3.2.26"; // Default MGF Hashing Function: SHA-1

        private int _SaltLength = 20; // Default Salt length in bytes
        private int _TrailerField = 1; // Default Trailer field

        /// <summary>
        /// Constructor from genericized ASN.1 sequence.
        /// </summary>
        /// <param name="seq">Genericized ASN.1 sequence.</param>
        public SignatureAlgorithmParametersRSAPSS(ASN1Sequence seq)
        {
            if (seq == null)
                return;

            // Without a [0] field, HashAlgOIDStr stays null, because no default is assigned here.
            if (seq.objects?.FirstOrDefault(obj => obj.IsTagA0())?.objects?.FirstOrDefault(obj => obj.IsTag30()) is ASN1Sequence seqHashAlg)
                HashAlgOIDStr = seqHashAlg.OIDStr;

            if (seq.objects?.FirstOrDefault(obj => obj.IsTagA1())?.objects?.FirstOrDefault(obj => obj.IsTag30()) is ASN1Sequence seqMgf) // MaskGenAlgorithm
            {
                MGFOIDStr = seqMgf.OIDStr;
                // The MGF hash is the SEQUENCE nested inside the MGF algorithm sequence. If it is
                // missing, the SHA-1 default is kept even when the MGF OID was replaced.
                if (seqMgf.objects?.FirstOrDefault(obj => obj.IsTag30()) is ASN1Sequence seqMgfHash)
                    MGFHashingFunctionOIDStr = seqMgfHash.OIDStr;
            }

            // Only an INTEGER inside [2] replaces the 20-byte default. A [2] holding anything else
            // leaves 20.
            if (seq.objects?.FirstOrDefault(obj => obj.IsTagA2())?.objects?.FirstOrDefault(obj => obj.IsTag02()) is ASN1Integer intSaltLength)
                SaltLength = intSaltLength.getValueAsInt();

            if (seq.objects?.FirstOrDefault(obj => obj.IsTagA3())?.objects?.FirstOrDefault(obj => obj.IsTag02()) is ASN1Integer intTrailerField)
                TrailerField = intTrailerField.getValueAsInt();
        }

        /// <summary>
        /// Mask generation function (MGF) algorithm OID (as string). Only one option - MGF1 - is supported.
        /// </summary>
        public string MGFOIDStr { get => _MGFOIDStr; private set => _MGFOIDStr = value; }

        /// <summary>
        /// Hashing function for the mask generation function (MGF) algorithm.
        /// </summary>
        public string MGFHashingFunctionOIDStr { get => _MGFHashingFunctionOIDStr; private set => _MGFHashingFunctionOIDStr = value; }

        /// <summary>
        /// Salt length in bytes.
        /// </summary>
        public int SaltLength { get => _SaltLength; private set => _SaltLength = value; }

        /// <summary>
        /// Trailer field [always should be 0xBC].
        /// </summary>
        public int TrailerField { get => _TrailerField; private set => _TrailerField = value; }
    }
}
