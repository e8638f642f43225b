/*
 * Overrides the base HTTP timestamp client so that each request goes through Signer.GetTimeStamp.
 * The hashed data is sent as a hex string, together with the client options, URL and the HTTP
 * client's credentials. A base64 reply is decoded into ReplyCMS. A null hash, a non-200 status or
 * a blank reply returns TspInternalError, with FailureInfo and ServerResult set. Exceptions from
 * the call or from decoding pass through; the finally only restores log indentation.
 */
using System;
using Dalvavia;
using LTD_Core;
using SBHTTPTSPClient;

namespace QuameLor.Core
{
    public class MyTSPClient : TElHTTPTSPClient
    {
        /// <summary>
        /// FailureInfo values for the two failure paths. TspInternalError is the method's result on
        /// both failure paths; 0 means success.
        /// </summary>
        private const int FailureHashAlgorithmUnrecognized = 7;
        private const int FailureServiceNotAvailable = 8;
        private const int TspInternalError = 83973;

        public MyTSPClient(MyTSPClientOptions options = MyTSPClientOptions.Default) : base()
        {
            Logger.Log(String.Format("Created {0}", options), Logger.Verbosity.DEFAULT);
            ClientOptions = options;
        }

        public MyTSPClientOptions ClientOptions { get; private set; }

        /// <summary>
        /// A flags enum, so options can combine. The whole value is passed to GetTimeStamp as an
        /// int.
        /// </summary>
        [Flags]
        public enum MyTSPClientOptions
        {
            Default = 0,
            ExtractSignedDataSequence = 0x400,
        }

        /// <summary>
        /// A 200 status with an empty or whitespace reply falls through to the service-unavailable
        /// result, with ServerResult 200.
        /// </summary>
        public override int Timestamp(byte[] HashedData, ref int ServerResult, ref int FailureInfo, ref byte[] ReplyCMS)
        {
            Logger.Log("fires", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            int res = 0;
            ServerResult = 0;
            FailureInfo = 0;
            try
            {

                if (null == HashedData)
                {
                    Logger.Log("HashedData not provided", Logger.Verbosity.DEFAULT);
                    ReplyCMS = null;
                    ServerResult = 0;
                    FailureInfo = FailureHashAlgorithmUnrecognized;
                    res = TspInternalError;
                }
                else
                {
                    // Upper-case hex without separators: bytes 0x0A, 0x1B become "0A1B". This
                    // string, not the raw bytes, is sent.
                    var d = System.BitConverter.ToString(HashedData).Replace("-", string.Empty);
                    Logger.Log("Request(HashedData) base64:" + d, Logger.Verbosity.DEFAULT);
                    string retAuth, timestamp;
                    HTTPStatus httpRes;

                    // use (optional) 3rd party signer to timestamp
                    timestamp = new Signer().GetTimeStamp(null, d, (int) ClientOptions, out retAuth, URL, HTTPClient?.RequestParameters?.Username,
                        HTTPClient?.RequestParameters?.Password, out httpRes);

                    Logger.Log(string.Format("httpRes: {0}/{1}, authReturn: {2}", httpRes.Code, httpRes.Description, Util.StringOrNullStr(retAuth)), Logger.Verbosity.DEFAULT);

                    if (200 == httpRes.Code)
                    {
                        if (!string.IsNullOrWhiteSpace(timestamp))
                        {
                            // Malformed base64 throws FormatException, which is not caught here.
                            ReplyCMS = Convert.FromBase64String(timestamp); ;
                            ServerResult = 0;
                            FailureInfo = 0;
                            // Returning inside the try still runs the finally, so the success
                            // result (0) is logged too.
                            return res;
                        }
                    }
                    ReplyCMS = null;
                    ServerResult = httpRes.Code;
                    FailureInfo = FailureServiceNotAvailable;
                    res = TspInternalError;
                }
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(String.Format("{0} (ServerResult: {1}, FailureInfo: {2})", res, ServerResult, FailureInfo), Logger.Verbosity.DEFAULT);
            }

            return res;
        }
    }
}
