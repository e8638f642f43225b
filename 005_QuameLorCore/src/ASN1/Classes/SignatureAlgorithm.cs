/*
 * Parses a signature algorithm from an ASN.1 sequence. SignatureAlgorithm takes the first object
 * identifier in the sequence and marks the scheme RSA_PSS only for one specific OID. For that OID,
 * it passes the sequence that follows the identifier to SignatureAlgorithmParametersRSAPSS. Any
 * other OID leaves SignatureScheme at its zero value, RSA_PKCS1, and leaves the parameters null.
 */
#region

using System.Linq;
using QuameLor.Core.ASN1.Model;

#endregion

namespace QuameLor.Core.ASN1.Classes
{
    public class SignatureAlgorithm
    {
        public enum eSignatureScheme
        {
            RSA_PKCS1,
            RSA_PSS
        }

        public SignatureAlgorithm(ASN1Sequence seq)
        {
            if (seq == null)
                return;

            // Only the first identifier counts; with none, ObjectIdentifier is null and the check
            // below fails.
            ObjectIdentifier = seq.objects?.FirstOrDefault(x => x is ASN1ObjectIdentifier) as ASN1ObjectIdentifier;

            if ("1.2.840.113549.1.1.10".Equals(ObjectIdentifier?.OIDStr))
            {
                SignatureScheme = eSignatureScheme.RSA_PSS;

                // Parameters are read only if the next sibling is a sequence, so RSA_PSS can still
                // end with null parameters.
                if (seq.GetNextSiblingTo(ObjectIdentifier) is ASN1Sequence alg_params)
                    SignatureAlgorithmParams = new SignatureAlgorithmParametersRSAPSS(alg_params);
            }
        }

        public ASN1ObjectIdentifier ObjectIdentifier { get; private set; }

        public eSignatureScheme SignatureScheme { get; private set; }

        public _SignatureAlgorithmParameters SignatureAlgorithmParams { get; private set; }
    }

    public class SignatureAlgorithmParametersRSAPSS : _SignatureAlgorithmParameters
    {
        public SignatureAlgorithmParametersRSAPSS(ASN1Sequence seq)
        {
            if (seq == null)
                return;

            // Each of the A0 to A3 attributes is optional; a missing attribute or inner value
            // leaves its property untouched, so HashAlgOIDStr stays null while the rest keep their
            // defaults.
            if (seq.objects?.FirstOrDefault(x => x is ASN1A0Attribute)?.objects?.FirstOrDefault(x => x is ASN1Sequence) is ASN1Sequence hashAlg)
                HashAlgOIDStr = hashAlg.OIDStr;


            if (seq.objects?.FirstOrDefault(x => x is ASN1A1Attribute)?.objects?.FirstOrDefault(x => x is ASN1Sequence) is ASN1Sequence maskGenAlg)
            {
                MGFOIDStr = maskGenAlg.OIDStr;

                // The MGF's own hash comes from the first sequence nested in the MGF sequence.
                if (maskGenAlg.objects?.FirstOrDefault(x => x is ASN1Sequence) is ASN1Sequence maskGenAlgHashingAlg)
                    MGFHashingFunctionOIDStr = maskGenAlgHashingAlg.OIDStr;
            }

            if (seq.objects?.FirstOrDefault(x => x is ASN1A2Attribute)?.objects?.FirstOrDefault(x => x is ASN1Integer) is ASN1Integer saltLen)
                SaltLength = saltLen.getValueAsInt();

            if (seq.objects?.FirstOrDefault(x => x is ASN1A3Attribute)?.objects?.FirstOrDefault(x => x is ASN1Integer) is ASN1Integer trailer)
                TrailerField = trailer.getValueAsInt();
        }


        /// <summary>
        /// A parameters sequence holding only A0 yields salt length 20 and trailer 1.
        /// </summary>
        public string MGFOIDStr { get; private set; } = "1.2.840.113549.1.1.8";
        public string MGFHashingFunctionOIDStr { get; private set; } = "1.3.14.3.2.26";

        public int SaltLength { get; private set; } = 20;
        public int TrailerField { get; private set; } = 1;
    }

    public abstract class _SignatureAlgorithmParameters
    {
        public string HashAlgOIDStr { get; protected set; }
    }
}
