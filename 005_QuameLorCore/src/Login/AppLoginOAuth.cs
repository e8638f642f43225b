/*
 * Abstract base for OAuth logins: it records the provider, sets the alias to "OAuth", and leaves
 * token and user-name retrieval to subclasses.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Login;

public abstract class AppLoginOAuth : AppLogin, IOAuthDataProvider
{
    /// <summary>
    /// The base receives null, and the login's data is exposed through the abstract getters
    /// instead.
    /// </summary>
    public AppLoginOAuth(OAuthProvider provider) : base((string) null)
    {
        Provider = provider;
        SetAlias("OAuth");
    }

    public OAuthProvider Provider { get; private set; }

    public abstract Task<string> GetAccessTokenAsync(bool rethrow);

    public abstract string GetAccessToken(bool rethrow);

    public abstract Task<string> GetUserNameAsync(bool rethrow);

    public abstract string GetUserName(bool rethrow);
    
    /// <summary>
    /// OAuth logins produce no XML and, in the members below, no list entry and no match against
    /// stored user data.
    /// </summary>
    public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
    {
        return null;
    }

    public override string ToString()
    {
        // Microsoft Entra gets its own display string, and every other provider shares the generic
        // OAuth one.
        return (Provider == OAuthProvider.oapMicrosoftEntra) ? Resources.Login_OAuth_MSEntra : Resources.Login_OAuth;
    }

    public override ListViewItem ToListViewItem()
    {
        return null;
    }

    public override bool EqualsToUserData(CurrentUserData userData)
    {
        return false;
    }
}
