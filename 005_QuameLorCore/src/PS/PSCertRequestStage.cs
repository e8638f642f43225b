/*
 * Stages of a certificate request, numbered 1 to 3, so zero matches none of them.
 */
namespace QuameLor.Core.PS
{
	public enum PSCertRequestStage
	{
        GeneratingCertRequest = 1,
        SigningCertRequest,
        SendingCertRequest
	}
}
