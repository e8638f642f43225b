/*
 * Custom URL scheme settings: the authentication method, a request outcome (0 OK, negative for
 * error or cancel) and the response channel.
 */
namespace QuameLor.Core.CustomUrlScheme {
	public enum AuthMethod {
		UNKNOWN = -1,
		NONE = 0,
		BASIC = 1,
		NTLM = 2,
		CERT = 3,
		SMS = 4,
		TOKEN = 5,
		MEP = 6,
		ERROR = 7,
	}

	public enum CUSResult {
		OK = 0,
		ERROR = -1,
		CANCEL = -2,
	}

	public enum ResponseMode {
		CUS = 0,
		NATIVE_MESSAGE = 1,
		ACTIVE_X = 2,
		JSON = 3,
	}
}
