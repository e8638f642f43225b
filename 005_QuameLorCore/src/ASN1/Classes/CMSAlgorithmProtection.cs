/*
 * Extracts two algorithm OID strings from an attribute-shaped ASN1Sequence. The digest OID comes
 * from the first SEQUENCE inside the first SEQUENCE of the first SET. The signature OID comes from
 * the first child of the last [1] element of that same SEQUENCE.
 */
using QuameLor.Core.ASN1.Model;
using System.Linq;

namespace QuameLor.Core.ASN1.Classes
{
    public class CMSAlgorithmProtection
    {
        #region --- PRIVATE FIELDS ---

        private ASN1Object mASN1;

        private string mDigestAlgOID;

        private string mSignatureAlgOID;

        #endregion

        #region --- CONSTRUCTORS ---

        public CMSAlgorithmProtection(ASN1Sequence obj)
        {
            ASN1 = obj;
            // Each step uses null-conditional access, so a null obj or a tree of another shape
            // leaves the OIDs null rather than throwing.
            var algProtectionAttribute = obj?.objects?.FirstOrDefault(o => o is ASN1Set)?.objects?.FirstOrDefault(o => o is ASN1Sequence);
            var digestAlgProtectionSequence = algProtectionAttribute?.objects?.FirstOrDefault(o => o is ASN1Sequence);
            DigestAlgOID = (digestAlgProtectionSequence as ASN1Sequence)?.OIDStr;
            // SignatureAlgOID is set only when the first child of that [1] element is an
            // ASN1ObjectIdentifier, and stays null otherwise.
            var signatureAlgProtectionSequence = algProtectionAttribute?.objects?.LastOrDefault(o => o is ASN1A1Attribute)?.GetFirstChild();
            SignatureAlgOID = (signatureAlgProtectionSequence as ASN1ObjectIdentifier)?.OIDStr;
        }

        #endregion
        
        #region --- PUBLIC PROPERTIES ---

        public ASN1Object ASN1
        {
            private get { return mASN1; }
            set { mASN1 = value; }
        }

        public string DigestAlgOID
        {
            get { return mDigestAlgOID; }
            private set { mDigestAlgOID = value; }
        }

        public string SignatureAlgOID
        {
            get { return mSignatureAlgOID; }
            private set { mSignatureAlgOID = value; }
        }

        #endregion
    }
}
