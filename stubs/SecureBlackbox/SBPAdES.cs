// Stand-in for SecureBlackbox unit SBPAdES (not served): the advanced (PAdES) public-key handler. Basic
// signatures are adbe.pkcs7.detached; enhanced ones are ETSI.CAdES.detached with the ESS
// signing-certificate-v2 attribute and no signingTime attribute. The signer's chain is checked with
// X509Chain when chain errors are not to be ignored.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using SBPDF;
using SBPDFSecurity;
using SBX509;

namespace SBPAdES
{
    public enum TSBPAdESSignatureType { pastBasic, pastEnhanced }

    public class TElPDFAdvancedPublicKeySecurityHandler : TElPDFPublicKeySecurityHandler
    {
        public TSBPAdESSignatureType PAdESSignatureType { get; set; } = TSBPAdESSignatureType.pastBasic;

        /// <summary>Option flags; bit 1 (value 1) adds the ESS signing-certificate-v2 attribute to basic signatures too.</summary>
        public int PAdESOptions { get; set; }

        public bool IgnoreChainValidationErrors { get; set; } = true;

        /// <summary>Whether revocation information (CRLs/OCSP) is gathered into the signature; gathering is not done here, so it must stay off.</summary>
        public bool AutoCollectRevocationInfo { get; set; }

        internal override string SubFilter => PAdESSignatureType == TSBPAdESSignatureType.pastEnhanced ? "ETSI.CAdES.detached" : base.SubFilter;

        internal override bool OmitSigningTimeAttribute => PAdESSignatureType == TSBPAdESSignatureType.pastEnhanced;

        internal override bool AddSigningCertificateAttribute => PAdESSignatureType == TSBPAdESSignatureType.pastEnhanced || (PAdESOptions & 1) != 0;

        internal override void ValidateChain(TElX509Certificate signer)
        {
            if (AutoCollectRevocationInfo)
                throw new EElPDFSecurityHandlerError("Collecting revocation information is not supported");
            if (IgnoreChainValidationErrors) return;
            using (var chain = new X509Chain())
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                for (int i = 0; CertStorage != null && i < CertStorage.Count; i++)
                {
                    byte[] der = CertStorage.get_Certificates(i).CertificateBinary;
                    if (der != null) chain.ChainPolicy.ExtraStore.Add(new X509Certificate2(der));
                }
                if (!chain.Build(new X509Certificate2(signer.CertificateBinary)))
                {
                    var sb = new StringBuilder("Certificate chain validation failed:");
                    foreach (X509ChainStatus status in chain.ChainStatus) sb.Append(' ').Append(status.Status);
                    throw new EElPDFSecurityHandlerError(sb.ToString());
                }
            }
        }
    }
}
