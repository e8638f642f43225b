/*
 * Parses a CMS SignedData wrapped in a [0] element into its version, its encapsulated content and
 * its certificates. The constructor walks the children of the first inner sequence once and picks
 * a branch by ASN.1 type. The OID read from the content-info sequence decides how a later [0]
 * certificates element is stored. A null or empty input, or a first child that is not a sequence,
 * leaves every property null.
 */
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1.Classes
{
    /// <summary>
    /// Класс структуры SignedData
    /// </summary>
    public class SignedData
    {
        /// <summary>
        /// Set when the loop meets the content-info sequence and read when a later [0] child
        /// arrives, so certificates are kept only if the content sequence comes before them.
        /// </summary>
        private readonly string contentInfoOID;

        #region Constructor

        public SignedData(ASN1A0Attribute a0)
        {
            if (a0 == null || a0.ObjectCount == 0)
                return;

            ASN1Object firstAttribute = a0.GetFirstChild();
            if (firstAttribute as ASN1Sequence != null)
            {
                foreach (ASN1Object asn1Item in (firstAttribute as ASN1Sequence).objects)
                {
                    if (asn1Item as ASN1Integer != null)
                    {
                        Version = (asn1Item as ASN1Integer).getValueAsString();
                    }
                    else if (asn1Item as ASN1Set != null)
                    {

                    }
                    else if (asn1Item as ASN1Sequence != null)
                    {
                        ASN1Object nextObject = asn1Item.GetNextInnerObject();
                        if (nextObject as ASN1ObjectIdentifier != null)
                        {
                            contentInfoOID = (nextObject as ASN1ObjectIdentifier).OIDStr;
                            ContentInfoOID = contentInfoOID;
                            // The timestamp-token content type gets a parsed TSTInfo, and any
                            // other type keeps the raw inner object.
                            if ("1.2.840.113549.1.9.16.1.4".Equals(contentInfoOID))
                            {
                                ContentInfo = new TSTInfo(asn1Item.GetNextInnerObject() as ASN1A0Attribute);
                            }
                            else
                                ContentInfo = asn1Item.GetNextInnerObject();
                        }
                    }
                    else if (asn1Item as ASN1A0Attribute != null)
                    {

                        // A [0] element that comes before any content OID, or that falls under an
                        // OID other than these two, is dropped.
                        if ("1.2.840.113549.1.9.16.1.4".Equals(contentInfoOID))
                        {
                            ExtCertificate = new ExtendedCertificate(asn1Item as ASN1A0Attribute);
                        }
                        else if ("1.2.840.113549.1.7.2".Equals(contentInfoOID))
                        {
                            PKCS7CertificateData = asn1Item;
                        }

                    }
                }




            }
        }

        #endregion

        #region Properties

        public string Version { get; private set; }

        public object ContentInfo { get; private set; }

        public string ContentInfoOID { get; private set; }

        public ExtendedCertificate ExtCertificate { get; private set; }

        public ASN1Object PKCS7CertificateData { get; private set; }

        #endregion
    }
}
