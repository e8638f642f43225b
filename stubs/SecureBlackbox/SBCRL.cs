// Stand-in for SecureBlackbox unit SBCRL (not served): certificate revocation lists, parsed and
// checked by BouncyCastle's X509Crl.
using System;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using SBStandIn;

namespace SBCRL
{
    public class TElCRLNumberExtension
    {
        public int Number { get; internal set; }
    }

    public class TElCRLExtensions
    {
        // Null when the CRL carries no CRL number.
        public TElCRLNumberExtension CRLNumber { get; internal set; }
    }

    public class TElAbstractCRL
    {
        internal X509Crl Crl;

        public TElCRLExtensions Extensions { get; } = new TElCRLExtensions();

        public SBRDN.TElRelativeDistinguishedName Issuer => Crl == null ? null : new SBRDN.TElRelativeDistinguishedName(Crl.IssuerDN);

        public DateTime ThisUpdate => Crl?.ThisUpdate.ToUniversalTime() ?? DateTime.MinValue;

        public DateTime NextUpdate => Crl?.NextUpdate?.ToUniversalTime() ?? DateTime.MinValue;

        // The signature value; it tells CRLs apart.
        public byte[] Signature => Crl?.GetSignature();

        public byte[] CRLBinary => Crl?.GetEncoded();

        // DER or PEM.
        public void LoadFromBuffer(byte[] Buffer)
        {
            var crl = new X509CrlParser().ReadCrl(Buffer);
            Crl = crl ?? throw new SBUtils.ESecureBlackboxError("No CRL in the data");
            Extensions.CRLNumber = null;
            Asn1OctetString number = crl.GetExtensionValue(X509Extensions.CrlNumber);
            if (number != null)
            {
                var value = DerInteger.GetInstance(Org.BouncyCastle.X509.Extension.X509ExtensionUtilities.FromExtensionValue(number)).Value;
                Extensions.CRLNumber = new TElCRLNumberExtension { Number = value.BitLength < 32 ? value.IntValue : int.MaxValue };
            }
        }

        public void LoadFromStream(Stream Stream) => LoadFromBuffer(Streams.Read(Stream, 0));

        // Whether the CRL lists the certificate as revoked.
        public bool IsPresent(SBX509.TElX509Certificate Certificate) =>
            Crl != null && Certificate != null && Crl.IsRevoked(Certificate.Bc);

        // Issued by this CA: names match and the signature verifies.
        public bool Validate(SBX509.TElX509Certificate Issuer)
        {
            if (Crl == null || Issuer == null || !Crl.IssuerDN.Equivalent(Issuer.Bc.SubjectDN)) return false;
            try
            {
                Crl.Verify(Issuer.Bc.GetPublicKey());
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class TElCertificateRevocationList : TElAbstractCRL
    {
        public TElCertificateRevocationList() { }

        public TElCertificateRevocationList(object Owner) { }
    }
}
