/*
 * Picks attributes out of a signed-attributes block, matching each one as the first child sequence
 * whose OIDStr equals the given OID.
 */
#region

using System.Linq;
using QuameLor.Core.ASN1.Model;

#endregion

namespace QuameLor.Core.ASN1.Classes
{
    public class SignedAttributes
    {
        public SignedAttributes(ASN1A0Attribute obj)
        {
            ASN1 = obj;

            // The constructor runs even when no match is found and then receives null.
            AlgorithmProtection = new CMSAlgorithmProtection(obj?.objects?.FirstOrDefault(x => x is ASN1Sequence a && "1.2.840.113549.1.9.52".Equals(a.OIDStr)) as ASN1Sequence);

            // Null unless the matched attribute holds a set containing an octet string.
            MessageDigestOctet = obj?.objects?.FirstOrDefault(x => x is ASN1Sequence a && "1.2.840.113549.1.9.4".Equals(a.OIDStr))
                                    ?.objects?.FirstOrDefault(x => x is ASN1Set)
                                    ?.objects?.FirstOrDefault(x => x is ASN1OctetString) as ASN1OctetString;
        }

        public ASN1Object         ASN1                   { get; private set; }
        public CMSAlgorithmProtection AlgorithmProtection { get; private set; }
        public ASN1OctetString        MessageDigestOctet  { get; private set; }
    }
}
