using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// The error state the other pieces set: the last failure of a request, renewal or store
    /// operation, read back through Error.
    /// </summary>
    public static partial class CertRenewalProcessor
    {
        /// <summary>
        /// Which pending requests a listing returns.
        /// </summary>
        public enum PSPendingRequestType
        {
            All,
            NewRequestsOnly,
            RenewalRequestsOnly
        }

        /// <summary>
        /// Codes of failures inside a store transaction, reported as RetCodes values.
        /// </summary>
        private enum TransactionRetCodes
        {
            StoreOpen = -100,
            Exception = -101
        }

        private static ResultError lastError = new ResultError(0, string.Empty);

        /// <summary>
        /// The last recorded failure; code 0 with an empty message when the last operation cleared
        /// it. Never null.
        /// </summary>
        public static ResultError Error
        {
            get { return lastError; }
        }

        private static void SetError(ResultError error)
        {
            lastError = error ?? new ResultError(0, string.Empty);
            Logger.Log(string.Format("CertRenewalProcessor error {0}: {1}", lastError.Code, lastError.Message), Logger.Verbosity.Normal);
        }

        private static void SetLastError(OperationResult error)
        {
            SetError(error);
        }

        private static void ReportError(ResultError error)
        {
            SetError(error);
        }

        private static void ClearError()
        {
            lastError = new ResultError(0, string.Empty);
        }
    }
}
