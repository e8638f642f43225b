/*
 * Login contracts: a manager that adds, removes and stores logins and checks aliases, and a
 * provider of OAuth access tokens and user names whose rethrow flag chooses whether errors
 * propagate. Small enums follow for encryption mode, OAuth provider and verifying endpoint.
 */
using System.Threading.Tasks;

namespace QuameLor.Core.Login {
	public interface ILoginManager {
		bool AddLogin(AppLogin login);
		bool RemoveLogin(AppLogin login, bool save);
		bool StoreLogins();
		bool ContainsAlias(string alias);
		object GetVersionInfo(CurrentUserData userData, bool dataFromFormFlow);
	}

	public interface IOAuthDataProvider {
		Task<string> GetAccessTokenAsync(bool rethrow);
		Task<string> GetUserNameAsync(bool rethrow);
	}

	/// <summary>
	/// Starts at 1, so default(LoginEncryptionMode), which is 0, is neither mode.
	/// </summary>
	public enum LoginEncryptionMode {
		NoEncryption = 1,
		ProtectedPassword = 2,
	}

	public enum OAuthProvider {
		oapMicrosoftEntra = 0,
	}

	public enum eVerifyingEndpoint {
		None = 0,
		AWS = 1,
		SofaLogin = 2,
	}
}
