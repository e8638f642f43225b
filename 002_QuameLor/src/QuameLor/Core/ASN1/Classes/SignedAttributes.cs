/*
 * Pulls the signing time, the CMS algorithm-protection attribute and the message digest out of a
 * signer's [0] signed-attributes block, matching each attribute sequence by its OID. A missing
 * attribute leaves its property null, but AlgorithmProtection is always constructed, possibly from
 * null.
 */
using System.Linq;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1.Classes
{
    public class SignedAttributes
    {
        public SignedAttributes(ASN1A0Attribute obj)
        {
            ASN1 = obj;


            // Only a set result is used, and the set's first child is kept as the raw time object
            // without conversion to a date.
            if (obj?.FindInnerObjectByOID("1.2.840.113549.1.9.5", false) is ASN1Set setSigningTime)
                SigningTime = setSigningTime.GetFirstChild();

            ASN1Sequence algProtection = obj?.objects?.FirstOrDefault(x =>
            {
                ASN1Sequence seq;

                if ((seq = x as ASN1Sequence) != null)
                    return "1.2.840.113549.1.9.52".Equals(seq.OIDStr);

                return false;
            }) as ASN1Sequence;

            AlgorithmProtection = new CMSAlgorithmProtection(algProtection);

            // Walks from the attribute sequence to its value set to the first octet string inside,
            // and any missing step gives null through the null-conditional chain.
            ASN1Object attributeMessageDigest = obj?.objects?.FirstOrDefault(x =>
            {
                ASN1Sequence seq;

                if ((seq = x as ASN1Sequence) != null)
                    return "1.2.840.113549.1.9.4".Equals(seq.OIDStr);

                return false;
            })?.objects?.FirstOrDefault(x => x is ASN1Set)?.objects?.FirstOrDefault(x => x is ASN1OctetString);

            MessageDigestOctet = attributeMessageDigest as ASN1OctetString;

        }

        #region Properties

        public ASN1Object ASN1 { get; private set; }

        public CMSAlgorithmProtection AlgorithmProtection { get; private set; }

        /// <summary>
        /// Message digest
        /// </summary>
        public ASN1OctetString MessageDigestOctet { get; private set; }

        /// <summary>
        /// Signing time
        /// </summary>
        public ASN1Object SigningTime { get; private set; }

        #endregion
    }
}
