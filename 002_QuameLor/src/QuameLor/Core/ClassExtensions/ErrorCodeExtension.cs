using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace QuameLor.Core.ClassExtensions
{
    /// <summary>
    /// Conversions between <see cref="SignerErrorCode"/> and the Web API's <see cref="WebAPIDetailedResult"/>.
    /// </summary>
    public static class ErrorCodeExtension
    {
        /// <summary>
        /// Only OK and Cancelled have their own results. Any other code, including newly added
        /// ones, maps to FailedToSignDocument.
        /// </summary>
        public static WebAPIDetailedResult ToWebAPIDetailedResult(this SignerErrorCode errorCode)
        {
            if (errorCode == SignerErrorCode.OK)
                return WebAPIDetailedResult.OK;
            
            if (errorCode == SignerErrorCode.Cancelled)
                return WebAPIDetailedResult.SigningCanceled;

            // Any other failure mode marks the document signature step as failed.
            return WebAPIDetailedResult.FailedToSignDocument;
        }
    }
}
