/*
 * Splits a CMS SignerInfo sequence into signed attributes, digest algorithm OID, signature
 * algorithm, signature bytes and unsigned attributes. Each part is found by ASN.1 type and
 * position among the children rather than by fixed index. The attribute wrappers are built even
 * when their [0] or [1] child is absent.
 */
using System.Linq;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1.Classes
{
    public class SignerInfo
    {
        public SignerInfo(ASN1Sequence obj)
        {
            ASN1 = obj;

            SignedAttributes = new SignedAttributes(obj?.objects?.FirstOrDefault(x => x is ASN1A0Attribute) as ASN1A0Attribute);

            // A sequence signer identifier (issuer and serial number) is skipped, so the digest
            // algorithm OID comes from the next sequence child.
            ASN1ObjectIdentifier digestAlgorithmIdentifier = obj?.objects?.Where(x => x is ASN1Sequence).Skip(obj.objects.ElementAtOrDefault(1) is ASN1Sequence ? 1 : 0).FirstOrDefault()?.objects?.FirstOrDefault(x => x is ASN1ObjectIdentifier) as ASN1ObjectIdentifier;

            // For example, with children INTEGER, SEQ, SEQ, [0], SEQ, OCTET STRING there are three
            // sequences, and index 1 is a sequence, so one is skipped and the OID comes from the
            // second.
            DigestAlgorithmOIDStr = digestAlgorithmIdentifier == null ? null : digestAlgorithmIdentifier.OIDStr;

            ASN1Sequence signatureAlg;
            // The last sequence child is taken as the signature algorithm, and with none
            // SignatureAlgorithm stays null.
            if ((signatureAlg = obj?.objects?.LastOrDefault(x => x is ASN1Sequence) as ASN1Sequence) != null)
            {
                this.SignatureAlgorithm = new SignatureAlgorithm(signatureAlg);
            }

            Signature = obj?.objects?.LastOrDefault(x => x is ASN1OctetString) as ASN1OctetString;

            UnsignedAttributes = new UnsignedAttributes(obj?.objects?.FirstOrDefault(x => x is ASN1A1Attribute) as ASN1A1Attribute);

        }

        #region Properties

        public ASN1Object ASN1 { get; private set; }

        public SignedAttributes SignedAttributes { get; private set; }

        public string DigestAlgorithmOIDStr { get; private set; }

        public ASN1OctetString Signature { get; private set; }

        public SignatureAlgorithm SignatureAlgorithm { get; private set; }

        public UnsignedAttributes UnsignedAttributes { get; private set; }

        #endregion


    }
}
