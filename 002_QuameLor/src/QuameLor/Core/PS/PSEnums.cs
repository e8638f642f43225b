/*
 * Certificate request stages, numbered 1 to 3 in the order the request moves, and renewal
 * outcomes, where 0 is success and each failure is a distinct negative value.
 */
namespace QuameLor.Core.PS {
	public enum PSCertRequestStage {
		GeneratingCertRequest = 1,
		SigningCertRequest = 2,
		SendingCertRequest = 3,
	}

	public enum PSRenewalStatus {
		RENEW_OK = 0,
		RENEW_WRONG_PASSWORD = -1,
		RENEW_ERR_REQUEST = -2,
		RENEW_ERR_SIGNING = -3,
		RENEW_ERR_RESPONSE = -4,
		RENEW_ERR_OTHER = -5,
		RENEW_ERR_CERT_MISSING = -6,
		RENEW_ERR_NOT_ISSUED = -7,
		RENEW_ERR_SAVEDATA = -8,
	}
}
