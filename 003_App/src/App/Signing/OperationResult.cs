using QuameLor.Core;

namespace App.Signing
{
    /// <summary>
    /// The outcome of a certificate-request operation: a return code and its message. It is the
    /// error record CertRenewalProcessor keeps for its callers.
    /// </summary>
    public class OperationResult : ResultError
    {
        public OperationResult(RetCodes retCode, string message)
            : base(retCode, message)
        {
        }

        /// <summary>
        /// True when the code is 0, the code of success.
        /// </summary>
        public bool IsSuccess => Code == 0;
    }
}
