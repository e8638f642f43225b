// Stand-in for SecureBlackbox unit SBOCSPClient (not served): the base of OCSP clients and the
// OCSP response, built and parsed by BouncyCastle (OcspReqGenerator, OcspResp).
using System;
using Org.BouncyCastle.Ocsp;

namespace SBOCSPClient
{
    public enum TElOCSPCertificateStatus { csGood, csRevoked, csUnknown }

    // An OCSP client: the transport is the subclass's (SBHTTPOCSPClient.TElHTTPOCSPClient).
    public class TElOCSPClient
    {
        public TElOCSPClient() { }

        public TElOCSPClient(object Owner) { }

        // The OCSP request for one certificate of the issuer given (DER).
        internal static byte[] BuildRequest(SBX509.TElX509Certificate Certificate, SBX509.TElX509Certificate Issuer, out CertificateID Id)
        {
            Id = new CertificateID(CertificateID.DigestSha1, Issuer.Bc, Certificate.Bc.SerialNumber);
            var generator = new OcspReqGenerator();
            generator.AddRequest(Id);
            return generator.Generate().GetEncoded();
        }
    }

    public class TElOCSPResponse
    {
        internal TElOCSPResponse(BasicOcspResp response) { Response = response; }

        internal BasicOcspResp Response { get; }

        public DateTime ProducedAt => Response.ProducedAt.ToUniversalTime();

        // The status the response gives for the certificate id.
        internal TElOCSPCertificateStatus StatusOf(CertificateID id)
        {
            foreach (SingleResp single in Response.Responses)
            {
                if (!single.GetCertID().Equals(id)) continue;
                object status = single.GetCertStatus();
                if (status == null) return TElOCSPCertificateStatus.csGood;
                if (status is RevokedStatus) return TElOCSPCertificateStatus.csRevoked;
                return TElOCSPCertificateStatus.csUnknown;
            }
            return TElOCSPCertificateStatus.csUnknown;
        }

        // The signer certificate the response carries (first one), or null.
        internal SBX509.TElX509Certificate Signer()
        {
            var certs = Response.GetCerts();
            if (certs == null || certs.Length == 0) return null;
            var cert = new SBX509.TElX509Certificate();
            cert.LoadFromBuffer(certs[0].GetEncoded());
            return cert;
        }
    }
}
