/*
 * Abstract base for OAuth stored logins that records the provider and leaves token and user-name
 * retrieval to subclasses. Its XML, list-view and user-data members return null or false, so a
 * subclass that needs them must override them.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace QuameLor.Core.Login;

public abstract class _AppLoginOAuth : AppLogin, IOAuthDataProvider
{
	public OAuthProvider Provider { get; private set; }

	protected _AppLoginOAuth(XmlElement el, LoginEncryptionMode encryptionMode)
		: base(el, encryptionMode)
	{
	}

	public _AppLoginOAuth(OAuthProvider provider, string alias)
		: this(null, provider, alias)
	{
	}

	public _AppLoginOAuth(string id, OAuthProvider provider, string alias)
		: base(id)
	{
		Provider = provider;
		// Provider is assigned only here; the XML constructor leaves it at the enum's default
		// value. A null alias is replaced by a string-table text.
		Alias = alias ?? CertificateFilters.StringTable.Get(223571);
	}

	public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
	{
		return null;
	}

	public override string ToString()
	{
		if (!string.IsNullOrEmpty(Alias))
		{
			return Alias;
		}
		if (Provider == OAuthProvider.oapMicrosoftEntra)
		{
			return Properties.Resources.Login_OAuth_MSEntra;
		}
		return Properties.Resources.Login_OAuth;
	}

	public override ListViewItem ToListViewItem(object tag)
	{
		return null;
	}

	public override bool EqualsToUserData(CurrentUserData userData)
	{
		return false;
	}

	public abstract Task<string> GetAccessTokenAsync(bool rethrow);

	public abstract string GetAccessToken(bool rethrow);

	public abstract Task<string> GetUserNameAsync(bool rethrow);

	public abstract string GetUserName(bool rethrow);
}
