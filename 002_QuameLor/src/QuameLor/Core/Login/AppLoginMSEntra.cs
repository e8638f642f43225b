/*
 * Represents a Microsoft Entra sign-in as a stored OAuth login that can be created, loaded from
 * XML, written back to XML and shown in a ListView. Every instance shares one static
 * authentication object. The first instance to initialize it creates it, and later ones only
 * change the parent window for its dialogs, so LoggedIn and the tokens are the same for all
 * instances. Token and user-name lookups both go through AcquireAuthenticationResultAsync, and
 * their synchronous forms block on the async ones.
 */
using QuameLor.Core.Logging;
using QuameLor.Core.MSAL;
using QuameLor.Core.Properties;
using Microsoft.Identity.Client;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace QuameLor.Core.Login
{
	public partial class AppLoginMSEntra : _AppLoginOAuth, IOAuthDataProvider
	{
		public const string DEFAULT_ID = "{00000000-0A0A-4444-0000-000000000001}";

		public const string ALIAS = "<MS Entra>";

		private static MSEntraAuth entraAuth;

		public bool LoggedIn
		{
			get
			{
				if (entraAuth != null)
				{
					return entraAuth.HasAccessToken;
				}
				return false;
			}
		}

		/// <summary>
		/// Calls no InitializeAuth, so it neither creates nor re-parents the shared authentication
		/// object.
		/// </summary>
		public AppLoginMSEntra()
			: base(OAuthProvider.oapMicrosoftEntra, CertificateFilters.StringHolder.Text)
		{
		}

		public AppLoginMSEntra(string id, string alias, IWin32Window parentWindow)
			: base(id, OAuthProvider.oapMicrosoftEntra, alias)
		{
			InitializeAuth(parentWindow);
		}

		public AppLoginMSEntra(string alias, IWin32Window parentWindow)
			: this(null, alias, parentWindow)
		{
		}

		/// <summary>
		/// XML-loaded entries get no caller window, so the owner window held by Win32WindowHolder
		/// becomes the parent.
		/// </summary>
		private AppLoginMSEntra(XmlElement el, LoginEncryptionMode encryptionMode)
			: base(el, encryptionMode)
		{
			InitializeAuth(CertificateFilters.Win32WindowHolder.Owner);
		}

		static AppLoginMSEntra()
		{
		}

		private void InitializeAuth(IWin32Window parentWindow)
		{
			if (entraAuth == null)
			{
				entraAuth = MSEntraAuth.InitializeForLansaTro(parentWindow);
			}
			else
			{
				entraAuth.SetParent(parentWindow);
			}
		}

		public static AppLogin Parse(XmlElement el, LoginEncryptionMode encryptionMode)
		{
			return new AppLoginMSEntra(el, encryptionMode);
		}

		private async Task<AuthenticationResult> AcquireAuthenticationResultAsync()
		{
			// Callers check LoggedIn first, so the shared authentication object already exists by
			// the time this runs.
			return await entraAuth?.AuthenticateAsync(silent: false, CertificateFilters.AccountHolder.Account);
		}

		/// <summary>
		/// Returns the ID token of the signed-in account, or null when not signed in or when the
		/// sign-in fails.
		/// </summary>
		public override async Task<string> GetAccessTokenAsync(bool rethrow)
		{
			if (!LoggedIn)
			{
				return null;
			}
			try
			{
				AuthenticationResult result = await AcquireAuthenticationResultAsync();
				return result.IdToken;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public override string GetAccessToken(bool rethrow)
		{
			// Task.Run runs the async method on the thread pool, so blocking on Result does not
			// wait on the caller's synchronization context.
			return Task.Run(() => GetAccessTokenAsync(rethrow)).Result;
		}

		public override async Task<string> GetUserNameAsync(bool rethrow)
		{
			if (!LoggedIn)
			{
				return CertificateFilters.StringHolder.Text;
			}
			try
			{
				AuthenticationResult authenticationResult = await AcquireAuthenticationResultAsync();
				// Caches the name in Username; a missing account or username falls back to the
				// same text as the signed-out case.
				Username = authenticationResult?.Account?.Username ?? CertificateFilters.StringHolder.Text;
				return Username;
			}
			catch (Exception)
			{
				Logger.Log(CertificateFilters.StringTable.Get(299473));
				if (rethrow)
				{
					throw;
				}
				return string.Empty;
			}
		}

		public override string GetUserName(bool rethrow)
		{
			// With rethrow true, a failure reaches the caller wrapped in an AggregateException
			// thrown by Result.
			return Task.Run(() => GetUserNameAsync(rethrow)).Result;
		}

		public async Task ClearAllEntraAccountsAsync()
		{
			if (entraAuth != null)
			{
				await entraAuth.ClearAllAccountsAsync();
			}
		}

		public void Change(string newAlias)
		{
			Alias = newAlias;
		}

		public override ListViewItem ToListViewItem(object tag)
		{
			// Columns are alias, login type, provider label and a string-table text; the tag lets
			// the caller map the row back to its own object.
			string[] items = CertificateFilters.StringArrayFactory.CreateArray(4);
			items[0] = Alias;
			items[1] = Resources.Login_Type_OAuth;
			items[2] = Resources.Login_OAuth_MSEntra;
			items[3] = CertificateFilters.StringTable.Get(122446);
			ListViewItem listViewItem = new ListViewItem(items);
			listViewItem.Font = new System.Drawing.Font(listViewItem.Font, GetFontStyle());
			listViewItem.Tag = tag;
			return listViewItem;
		}

		public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
		{
			// Stored as an SL_OAUTH login via BuildBaseXML instead of the null that the OAuth base
			// class returns.
			return BuildBaseXML(ref doc, StoredLoginManager.StoredLoginType.SL_OAUTH, desiredEncryptionMode);
		}

		public void SetParentWindow(IWin32Window parentWindow)
		{
			entraAuth?.SetParent(parentWindow);
		}
	}
}
