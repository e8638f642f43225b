// Stand-in for SecureBlackbox unit SBHTTPTSPClient (not served): the RFC 3161 timestamp client over
// HTTP. The request is built and the response checked by BouncyCastle's Tsp classes; it is posted
// as application/timestamp-query through the client's TElHTTPSClient (HttpWebRequest).
using System;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using SBHTTPSClient;
using SBTSPClient;

namespace SBHTTPTSPClient
{
    /// <summary>Raised when the timestamp server answers with an HTTP status other than 200.</summary>
    public delegate void TSBHTTPTSPErrorEvent(object Sender, int ResponseCode);

    /// <summary>Failure info values a timestamp client reports for failures found on its own side.</summary>
    public enum FailureInfoEnm
    {
        hashNotAuthorized = 7,
        systemFailure = 8,
    }

    /// <summary>Result codes of the timestamp clients.</summary>
    public enum LibErrorCodeEnm
    {
        SB_ERROR_TSP_SERVER_ERROR = 0x14805,
    }

    public class TElHTTPTSPClient : TElCustomTSPClient
    {
        static readonly SecureRandom random = new SecureRandom();

        public TElHTTPTSPClient()
        {
        }

        /// <summary>Address of the timestamp authority.</summary>
        public string URL { get; set; }

        /// <summary>Client the request goes through; a plain one is made when none is set.</summary>
        public TElHTTPSClient HTTPClient { get; set; }

        public event TSBHTTPTSPErrorEvent OnHTTPError;

        public override int Timestamp(byte[] HashedData, ref int ServerResult, ref int FailureInfo, ref byte[] ReplyCMS)
        {
            ServerResult = 0;
            FailureInfo = 0;
            ReplyCMS = null;
            if (HashedData == null || HashedData.Length == 0)
                return ReportError(SB_TSP_ERROR_WRONG_DATA, 0, (int)FailureInfoEnm.hashNotAuthorized, "No hash to timestamp");
            if (string.IsNullOrEmpty(URL))
                return ReportError(SB_TSP_ERROR_WRONG_DATA, 0, (int)FailureInfoEnm.systemFailure, "No timestamp server address");

            string digestOid = SBStandIn.Algorithms.DigestOid(HashAlgorithm);
            var generator = new TimeStampRequestGenerator();
            generator.SetCertReq(true);
            TimeStampRequest request = generator.Generate(digestOid, HashedData, new BigInteger(63, random));

            TElHTTPSClient client = HTTPClient ?? new TElHTTPSClient();
            string previousType = client.RequestParameters.ContentType;
            int status;
            try
            {
                client.RequestParameters.ContentType = "application/timestamp-query";
                status = client.Post(URL, request.GetEncoded());
            }
            finally
            {
                client.RequestParameters.ContentType = previousType;
                if (HTTPClient == null) client.Dispose();
            }
            if (status != 200)
            {
                OnHTTPError?.Invoke(this, status);
                ServerResult = status;
                return ReportError(SB_TSP_ERROR_HTTP_ERROR, status, (int)FailureInfoEnm.systemFailure, "The timestamp server answered HTTP " + status);
            }

            TimeStampResponse response;
            try
            {
                response = new TimeStampResponse(client.ResponseBody);
            }
            catch (Exception e)
            {
                return ReportError(SB_TSP_ERROR_NO_REPLY, 0, (int)FailureInfoEnm.systemFailure, "Unreadable timestamp response: " + e.Message);
            }
            ServerResult = response.Status;
            FailureInfo = response.GetFailInfo()?.IntValue ?? 0;
            if (response.TimeStampToken == null)
                return ReportError((int)LibErrorCodeEnm.SB_ERROR_TSP_SERVER_ERROR, ServerResult, FailureInfo,
                    "The timestamp server refused the request: " + response.GetStatusString());
            try
            {
                response.Validate(request);
            }
            catch (TspException e)
            {
                return ReportError(SB_TSP_ERROR_RESPONSE_MISMATCH, ServerResult, FailureInfo, "The timestamp does not match the request: " + e.Message);
            }
            ReplyCMS = response.TimeStampToken.GetEncoded();
            return 0;
        }
    }
}
