/*
 * Replaces the HTTP TSP client's timestamp step with a delegation. The hash is hex-encoded and
 * passed to the shared Common.Signer's GetTimeStamp, together with the client's URL, credentials
 * and option flags. A 200 reply with a non-empty body is base64-decoded into ReplyCMS. Anything
 * else yields a TSP server error, with the HTTP status placed in ServerResult. Logging is indented
 * for the call and unindented in finally, so the nesting stays balanced even if an exception
 * escapes.
 */
using System;

using QuameLor.Core.Logging;

using SBHTTPTSPClient;

namespace QuameLor.Core.Subclasses
{
    public class MyTSPClient : TElHTTPTSPClient
    {
        [Flags]
        public enum MyTSPClientOptions
        {
            Default = 0,
            /// <summary>
            /// ClientOptions is cast to int and passed straight to GetTimeStamp, so these numeric
            /// values are exactly what that call receives.
            /// </summary>
            ExtractSignedDataSequence = 1024
        }

        public MyTSPClientOptions ClientOptions { get; private set; }
        public MyTSPClient(MyTSPClientOptions options = MyTSPClientOptions.Default) : base()
        {
            Logger.Log($"Initializing new instance with options: {options}", Logger.Verbosity.DEFAULT);
            ClientOptions = options;
        }

        public override int Timestamp(byte[] HashedData, ref int ServerResult, ref int FailureInfo, ref byte[] ReplyCMS)
        {
            Logger.Log("Timestamping...", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            int result = 0;
            // The ref outputs are reset first, so the success path reports zeros regardless of
            // what the caller passed in.
            ServerResult = 0;
            FailureInfo = 0;
            try
            {
                // calculates 'hex' value
                if (HashedData == null)
                {
                    Logger.Log($"Missing valid `{nameof(HashedData)}` param.", Logger.Verbosity.DEFAULT);
                    ReplyCMS = null;
                    ServerResult = 0;
                    // A null hash fails immediately without contacting any server: FailureInfo is
                    // hashNotAuthorized and the result is the server-error code.
                    FailureInfo = (int)FailureInfoEnm.hashNotAuthorized;
                    result = (int)LibErrorCodeEnm.SB_ERROR_TSP_SERVER_ERROR;
                }
                else
                {
                    // For example, bytes 0x0A 0xFF become "0A-FF" and then "0AFF": uppercase hex
                    // with no separators.
                    string data = BitConverter.ToString(HashedData).Replace("-", string.Empty);
                    Logger.Log($"{nameof(HashedData)} : {data}", Logger.Verbosity.DEFAULT);

                    // Do not remove !!!
                    if (Common.Signer == null)
                    {
                        Common.Signer = new Signer();
                    }
                    
                    // If HTTPClient or its RequestParameters is null, the null-conditionals pass
                    // null for the username and password instead of throwing.
                    string timestampRes = Common.Signer.GetTimeStamp(null, data, (int)ClientOptions, out string errorString, URL, HTTPClient?.RequestParameters?.Username, HTTPClient?.RequestParameters?.Password, out int httpCode);
                    Logger.Log($"Signer.GetTimeStamp returned httpCode : {httpCode}, resultString : {Util.StringOrNullStr(errorString)}", Logger.Verbosity.DEFAULT);
                    if (httpCode == 200 && !String.IsNullOrWhiteSpace(timestampRes))
                    {
                        // An invalid base64 body makes FromBase64String throw a FormatException.
                        // It propagates to the caller, and the finally block still logs and
                        // unindents.
                        ReplyCMS = Convert.FromBase64String(timestampRes);
                        ServerResult = 0;
                        FailureInfo = 0;
                    }
                    else
                    {
                        ReplyCMS = null;
                        // A 503 reply gives ServerResult 503. A 200 reply with an empty body also
                        // lands here, with ServerResult 200 but still a failure.
                        ServerResult = httpCode;
                        FailureInfo = (int)FailureInfoEnm.systemFailure;
                        result = (int)LibErrorCodeEnm.SB_ERROR_TSP_SERVER_ERROR;
                    }
                }

                return result;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"Timetamped, result = {result}, ServerResult = {ServerResult}, FailureInfo = {FailureInfo}", Logger.Verbosity.DEFAULT);
            }
        }
    }
}
