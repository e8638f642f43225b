/*
 * Pairs a WebAPIDetailedResult from PDF signing with a flag saying whether its error is
 * recoverable, which defaults to false.
 */
using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace QuameLor.Core
{
    public class SignPDFAsyncResult
    {
        public WebAPIDetailedResult Result;
        public bool Recoverable;

        public SignPDFAsyncResult(WebAPIDetailedResult result, bool recoverableError = false)
        {
            Result = result;
            Recoverable = recoverableError;
        }



    }
}
