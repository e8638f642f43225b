// Stand-in for SecureBlackbox unit SBHTTPCRL (not served): CRL download over HTTP(S), handed on
// to the retriever's TElHTTPSClient.
using System;
using System.IO;
using SBCRL;

namespace SBHTTPCRL
{
    public class TElHTTPCRLRetriever : SBCRLStorage.TElCustomCRLRetriever
    {
        public SBHTTPSClient.TElHTTPSClient HTTPClient { get; set; } = new SBHTTPSClient.TElHTTPSClient();

        internal override TElCertificateRevocationList Retrieve(string Location)
        {
            var output = new MemoryStream();
            HTTPClient.OutputStream = output;
            HTTPClient.Get(Location);
            if (HTTPClient.ServerStatusCode != 200)
                throw new SBUtils.ESecureBlackboxError("CRL download failed with HTTP status " + HTTPClient.ServerStatusCode);
            var crl = new TElCertificateRevocationList();
            crl.LoadFromBuffer(output.ToArray());
            return crl;
        }
    }

    public static class __Global
    {
        // Lets validators fetch CRLs from http and https locations.
        public static void RegisterHTTPCRLRetrieverFactory()
        {
            lock (SBCRLStorage.__Global.Schemes)
            {
                SBCRLStorage.__Global.Schemes.Add("http");
                SBCRLStorage.__Global.Schemes.Add("https");
            }
        }
    }
}
