/*
 * Result codes for Bluetooth token requests, where 0 means success and each failure has its own
 * value.
 */
namespace QuameLor.Core.Bluetooth.Model {
	public enum BTResultCode {
		OK = 0,
		PinNotSet = 1,
		PinRequired = 2,
		PinNotCorrect = 3,
		UnknownRequest = 4,
		Exception = 5,
		InvalidParameter = 6,
		Failed = 7,
		CannotLoadKey = 8,
		CannotLoadCertificate = 9,
		CertificateNotYetValid = 10,
		CertificateExpired = 11,
		EmptyAlias = 12,
		AliasNotFound = 13,
		AliasAlreadyExists = 14,
		NoCertificateFound = 15,
		InvalidPassword = 16,
		InvalidTicket = 17,
		SavePasswordRequired = 18,
		Unavailable = 19,
		LoginRequired = 20,
		UnsupportedClient = 21,
		PinLimitReached = 22,
		UnsupportedToken = 23,
		RequestPending = 24,
		AccessDenied = 25,
		NotFound = 26,
		/// <summary>
		/// Other names for OK that callers use.
		/// </summary>
		Ok = OK,
		/// <summary>
		/// These aliases share the value 0, so converting 0 back to text may give any of the four
		/// names; compare values and not ToString output.
		/// </summary>
		Success = OK,
		BT_RESULT_CODE_OK = OK,
	}
}
