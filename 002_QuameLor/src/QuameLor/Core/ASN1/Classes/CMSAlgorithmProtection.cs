using QuameLor.Core.ASN1.Model;
using System.Linq;

namespace QuameLor.Core.ASN1.Classes
{
    /// <summary>
    /// [RFC6211] CMS protection attribute data structure describing the algorithms and type of SignatureValue which are used to produce CMS data structures.
    /// </summary>
    public class CMSAlgorithmProtection
    {
        private ASN1Object _asn1;

        private string _DigestAlgOID;
        private string _SignatureAlgOID;

        /// <summary>
        /// Construcutor from low-level ASN1 object.
        /// </summary>
        /// <param name="obj">Low-level ASN1 object.</param>
        public CMSAlgorithmProtection(ASN1Sequence obj)
        {
            ASN1 = obj;

            // The value is read from the first SET's first SEQUENCE. If any level is missing, both
            // OIDs stay null and nothing throws.
            ASN1Object algorithmProtection = obj?.objects?.FirstOrDefault(child => child.IsTag31())?.
                                                 objects?.FirstOrDefault(child => child.IsTag30());

            // The digest algorithm is taken as the first SEQUENCE inside the value.
            _DigestAlgOID = (algorithmProtection?.objects?.FirstOrDefault(child => child.IsTag30()) as ASN1Sequence)?.OIDStr;
            // The signature algorithm OID is the first child of the last [1] element. It is null
            // if that child is not an OID.
            _SignatureAlgOID = (algorithmProtection?.objects?.LastOrDefault(child => child.IsTagA1())?.GetFirstChild() as ASN1ObjectIdentifier)?.OIDStr;
        }

        public ASN1Object ASN1
        {
            private get
            {
                return _asn1;
            }
            set
            {
                _asn1 = value;
            }
        }

        public string DigestAlgOID
        {
            get
            {
                return _DigestAlgOID;
            }
            private set
            {
                _DigestAlgOID = value;
            }
        }

        public string SignatureAlgOID
        {
            get
            {
                return _SignatureAlgOID;
            }
            private set
            {
                _SignatureAlgOID = value;
            }
        }
    }
}
