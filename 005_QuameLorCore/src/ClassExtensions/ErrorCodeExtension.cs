/*
 * Maps a SignerErrorCode to a web API result: Ok gives OK, Cancelled gives SigningCanceled, and
 * every other code gives FailedToSignDocument.
 */
using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace QuameLor.Core.ClassExtensions
{
    public static class ErrorCodeExtension
    {
        public static WebAPIDetailedResult ToWebAPIDetailedResult(this SignerErrorCode errorCode) 
	        => errorCode == SignerErrorCode.Ok ? WebAPIDetailedResult.OK :
		        (errorCode == SignerErrorCode.Cancelled ? WebAPIDetailedResult.SigningCanceled :
			        WebAPIDetailedResult.FailedToSignDocument);
    }
}
