// Stand-in for SecureBlackbox unit SBTSPClient (not served): the base of the timestamp clients.
// A client turns a hash into a timestamp token (RFC 3161); the CAdES, ASiC, XAdES and PDF signers
// call Timestamp on whichever client they were given.
using System;

namespace SBTSPClient
{
    /// <summary>Raised when a timestamp fails: result code, server status, failure info, message.</summary>
    public delegate void TSBTSPErrorEvent(object Sender, int ResultCode, int ServerResult, int FailureInfo, string Message);

    public abstract class TElCustomTSPClient : IDisposable
    {
        // Result codes of Timestamp (0 is success); the 0x148xx range marks timestamp failures.
        internal const int SB_TSP_ERROR_NO_REPLY = 0x14801;
        internal const int SB_TSP_ERROR_WRONG_DATA = 0x14802;
        internal const int SB_TSP_ERROR_RESPONSE_MISMATCH = 0x14803;
        internal const int SB_TSP_ERROR_HTTP_ERROR = 0x14804;
        internal const int SB_TSP_ERROR_SERVER_ERROR = 0x14805;

        protected TElCustomTSPClient()
        {
        }

        /// <summary>Hash algorithm of the data to timestamp (SB_ALGORITHM_DGST_*).</summary>
        public int HashAlgorithm { get; set; } = SBStandIn.Algorithms.Sha256;

        public event TSBTSPErrorEvent OnTSPError;

        /// <summary>
        /// Gets a timestamp over HashedData (a hash made with HashAlgorithm). Returns 0 with the
        /// timestamp token (a CMS SignedData) in ReplyCMS, or an error code; ServerResult and
        /// FailureInfo carry the server's PKIStatus and failure bits.
        /// </summary>
        public abstract int Timestamp(byte[] HashedData, ref int ServerResult, ref int FailureInfo, ref byte[] ReplyCMS);

        internal int ReportError(int code, int serverResult, int failureInfo, string message)
        {
            OnTSPError?.Invoke(this, code, serverResult, failureInfo, message);
            return code;
        }

        /// <summary>
        /// Timestamps the data: hashes it with HashAlgorithm and calls Timestamp. Throws when no
        /// token comes back.
        /// </summary>
        internal byte[] TimestampData(byte[] data)
        {
            byte[] hash = SBStandIn.Algorithms.Hash(HashAlgorithm, data);
            int serverResult = 0, failureInfo = 0;
            byte[] reply = null;
            int result = Timestamp(hash, ref serverResult, ref failureInfo, ref reply);
            if (result != 0 || reply == null || reply.Length == 0)
                throw new SBCMS.EElCMSError(string.Format("Timestamping failed (error {0}, server status {1}, failure info {2})", result, serverResult, failureInfo),
                    result != 0 ? result : SB_TSP_ERROR_NO_REPLY);
            return TokenOf(reply);
        }

        // A client may give back the whole TimeStampResp instead of the token in it.
        static byte[] TokenOf(byte[] reply)
        {
            var sequence = Org.BouncyCastle.Asn1.Asn1Sequence.GetInstance(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(reply));
            if (sequence.Count > 0 && sequence[0] is Org.BouncyCastle.Asn1.DerObjectIdentifier) return reply;
            if (sequence.Count < 2)
                throw new SBCMS.EElCMSError("The timestamp reply holds no token", SB_TSP_ERROR_NO_REPLY);
            return sequence[1].GetEncoded(Org.BouncyCastle.Asn1.Asn1Encodable.Der);
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        protected virtual void Destroy()
        {
        }
    }
}
