/*
 * Holds signature attributes that can only be filled through setter methods, because every
 * property has a private setter. Setting the certificate chain also derives SigningCertificateID
 * from the chain's first certificate. This keeps the ID and the chain consistent unless the
 * obsolete SetSigningCertificateID overrides the ID afterwards.
 */
using SBCustomCertStorage;
using QuameLor.Core.ClassExtensions;
using SBX509;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPICFSOFirstSignatureAttributes
    {
        public WebAPICFSOFirstSignatureAttributes()
        {
        }

        public string Reason { get; private set; }
        public string Locality { get; private set; }
        public string SigningCertificateID { get; private set; }
        public TElMemoryCertStorage SigningCertificateChain { get; private set; }
        public WebAPIVisualParams VisualParams { get; private set; }

        public WebAPITimestampParams TimestampParams { get; private set; }

        public void SetReason(string reason)
        {
            Reason = reason;
        }

        public void SetLocality(string locality)
        {
            Locality = locality;
        }

        [System.Obsolete]
        public void SetSigningCertificateID(string id)
        {
            SigningCertificateID = id;
        }

        /// <summary>
        /// A null or empty chain gives a null ID. Otherwise only entry 0 is used, so the signing
        /// certificate must come first in the chain. The chain is stored as given, even when it is
        /// null.
        /// </summary>
        public void SetSigningCertificateChain(TElMemoryCertStorage certChain)
        {
            TElX509Certificate cert = null;
            if(certChain is object)
            {
                if(certChain.Count > 0)
                {
                    cert = certChain[0];
                }
            }
            SigningCertificateID = cert == null ? null : cert.CreateCertificateID();
            SigningCertificateChain = certChain;
        }

        public void SetVisualParams(WebAPIVisualParams visualParams)
        {
            VisualParams = visualParams;
        }

        public void SetTimestampParams(WebAPITimestampParams timestampParams)
        {
            TimestampParams = timestampParams;
        }
    }
}
