// Stand-in for SecureBlackbox unit SBHTTPOCSPClient (not served): the OCSP client over HTTP. The
// request is built and the response read by BouncyCastle (SBOCSPClient); it is posted as
// application/ocsp-request through the client's TElHTTPSClient (HttpWebRequest).
using System;
using Org.BouncyCastle.Ocsp;
using SBHTTPSClient;
using SBOCSPClient;
using SBX509;

namespace SBHTTPOCSPClient
{
    public class TElHTTPOCSPClient : TElOCSPClient
    {
        public TElHTTPOCSPClient()
        {
        }

        /// <summary>Address of the OCSP responder.</summary>
        public string URL { get; set; }

        /// <summary>Client the request goes through.</summary>
        public TElHTTPSClient HTTPClient { get; set; } = new TElHTTPSClient();

        /// <summary>
        /// Asks the responder about the certificate (issued by Issuer). Returns the signed response
        /// with the certificate's status; throws when the responder cannot be reached or refuses.
        /// </summary>
        internal TElOCSPResponse PerformRequest(TElX509Certificate Certificate, TElX509Certificate Issuer, out TElOCSPCertificateStatus Status)
        {
            if (string.IsNullOrEmpty(URL)) throw new SBUtils.ESecureBlackboxError("No OCSP responder address");
            byte[] request = BuildRequest(Certificate, Issuer, out CertificateID id);
            var client = HTTPClient ?? new TElHTTPSClient();
            string previousType = client.RequestParameters.ContentType;
            int status;
            try
            {
                client.RequestParameters.ContentType = "application/ocsp-request";
                status = client.Post(URL, request);
            }
            finally
            {
                client.RequestParameters.ContentType = previousType;
            }
            if (status != 200) throw new SBUtils.ESecureBlackboxError("The OCSP responder answered HTTP " + status);
            var response = new OcspResp(client.ResponseBody);
            if (response.Status != OcspRespStatus.Successful)
                throw new SBUtils.ESecureBlackboxError("The OCSP responder refused the request (status " + response.Status + ")");
            var basic = response.GetResponseObject() as BasicOcspResp
                ?? throw new SBUtils.ESecureBlackboxError("The OCSP response is not a basic response");
            var result = new TElOCSPResponse(basic);
            Status = result.StatusOf(id);
            return result;
        }
    }
}
