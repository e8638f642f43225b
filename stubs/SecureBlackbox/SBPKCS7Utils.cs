// Stand-in for SecureBlackbox unit SBPKCS7Utils (not served): the identifier of a signer (issuer
// and serial number of its certificate) as the message verifier reports it.
using System;
using Org.BouncyCastle.Asn1.X509;

namespace SBPKCS7Utils
{
    public class TElPKCS7Issuer
    {
        internal TElPKCS7Issuer(X509Name issuer, Org.BouncyCastle.Math.BigInteger serialNumber, byte[] subjectKeyIdentifier)
        {
            Issuer = issuer;
            SerialNumber = serialNumber?.ToByteArray();
            SubjectKeyIdentifier = subjectKeyIdentifier;
        }

        internal X509Name Issuer { get; }

        internal byte[] SubjectKeyIdentifier { get; }

        /// <summary>Serial number of the signer's certificate, as TElX509Certificate.SerialNumber gives it; null when the signer is named by key identifier.</summary>
        public byte[] SerialNumber { get; }
    }
}
