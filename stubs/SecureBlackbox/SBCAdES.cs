// Stand-in for SecureBlackbox unit SBCAdES (not served): the CAdES processor, which signs one
// signature of a CMS message as CAdES-BES (signing-certificate attribute) or CAdES-T (plus a
// signature timestamp from a timestamp client). The CMS work is in SBCMS.
using System;
using SBCMS;
using SBCustomCertStorage;
using SBX509;

namespace SBCAdES
{
    /// <summary>Raised just before the signature is signed, so its settings can still be changed.</summary>
    public delegate void TSBCAdESBeforeSignEvent(object Sender, TElCMSSignature Signature, TElX509Certificate Certificate, TElCustomCertStorage CertStorage);

    public class TElCAdESSignatureProcessor : IDisposable
    {
        public TElCAdESSignatureProcessor()
        {
        }

        public TElCAdESSignatureProcessor(TElCMSSignature Signature)
        {
            this.Signature = Signature;
        }

        /// <summary>The signature the processor signs.</summary>
        public TElCMSSignature Signature { get; set; }

        // Further certificates (the chain) added to the message with the signing certificate.
        internal TElCustomCertStorage CertStorage { get; set; }

        public event TSBCAdESBeforeSignEvent OnBeforeSign;

        /// <summary>Signs the signature as CAdES-BES.</summary>
        public void CreateBES(TElX509Certificate Certificate)
        {
            var signature = Signature ?? throw new EElCMSError("No signature is set on the processor", CmsCore.ERROR_NOT_SIGNED);
            OnBeforeSign?.Invoke(this, signature, Certificate, CertStorage);
            signature.Sign(Certificate, CertStorage);
        }

        /// <summary>Signs the signature as CAdES-T: CAdES-BES plus a timestamp over the signature value.</summary>
        public void CreateT(TElX509Certificate Certificate, SBTSPClient.TElCustomTSPClient TSPClient)
        {
            if (TSPClient == null) throw new ArgumentNullException(nameof(TSPClient));
            CreateBES(Certificate);
            Signature.AddTimestamp(TSPClient);
        }

        public void Dispose()
        {
            Signature = null;
            GC.SuppressFinalize(this);
        }
    }
}
