/*
 * Signs a user in to Microsoft Entra ID through an MSAL public client application. The constructor
 * records the parent window and builds the application. Its client ID comes from the registry
 * debug environment, or the production ID when no debug settings exist, and its token cache
 * callbacks are registered on creation. AuthenticateAsync first tries a cached token for a given
 * or first cached account. It falls back to an interactive prompt unless the caller asked for
 * silent only, then stores the outcome in AuthResult and HasAccessToken. ClearAllAccountsAsync
 * removes every account from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuameLor.Core.Properties;
using Microsoft.Identity.Client;
using QuameLor.Core.Logging;

namespace QuameLor.Core.MSAL
{
    public class MSEntraAuth
    {
        // ====== ENTRA ID CLIENT IDS ======
        private const string PRODUCTION_ENTRA_CLIENT_ID = "YOUR-PROD-ENTRA-CLIENT-ID";
        private const string PREPROD_ENTRA_CLIENT_ID = "YOUR-PREPROD-ENTRA-CLIENT-ID";
        private const string TEST_ENTRA_CLIENT_ID = "YOUR-TEST-ENTRA-CLIENT-ID";
        private const string DEV_ENTRA_CLIENT_ID = "YOUR-DEV-ENTRA-CLIENT-ID";

        /// <summary>
        /// Static and rebuilt by every constructor, so all instances share the application built
        /// last, and its builder-level parent callback reads that last instance's window.
        /// </summary>
        public static IPublicClientApplication PublicClientApp { get; private set; }
        /// <summary>
        /// Written only by SetAccount in this class; AuthenticateAsync uses its own account
        /// argument rather than this field.
        /// </summary>
        public IAccount mCurrentAccount = null;
        /// <summary>
        /// The parent callbacks read this when a prompt needs it, so calling SetParent after
        /// construction still changes where prompts are parented.
        /// </summary>
        public System.Windows.Forms.IWin32Window mParentWindow;

        private AuthenticationResult m_authResult;
        public AuthenticationResult AuthResult
        {
            get => m_authResult;
            private set => m_authResult = value;
        }

        private bool m_hasAccessToken = false;
        /// <summary>
        /// Stays false until AuthenticateAsync completes; after that it is true only if the stored
        /// result holds a non-empty access token.
        /// </summary>
        public bool HasAccessToken
        {
            get => m_hasAccessToken;
            private set => m_hasAccessToken = value;
        }

        private bool readOnce1 = true;

        /// <summary>
        /// Builds a new MSAL application and registers cache callbacks on every construction,
        /// replacing the shared static one.
        /// </summary>
        public MSEntraAuth(System.Windows.Forms.IWin32Window parent)
        {
            SetParent(parent);
            CreateApplication();
        }

        // ====== ENTRA ID AUTHORITY URLs ======
        private static readonly IEnumerable<string> PreProdEntraAuthority = new List<string> 
        { 
            "https://login.microsoftonline.com/common",
        };
        
        private static readonly IEnumerable<string> TestEntraAuthority = new List<string> 
        { 
            "https://login.microsoftonline.com/common",
        };
        
        private static readonly IEnumerable<string> DevEntraAuthority = new List<string> 
        { 
            "https://login.microsoftonline.com/common",
        };
        
        private static readonly IEnumerable<string> ProdEntraAuthority = new List<string> 
        { 
            "https://login.microsoftonline.com/common",
        };

        /// <summary>
        /// Returns the list configured for the current service environment.
        /// </summary>
        /// <returns></returns>
        private static IEnumerable<string> GetAuthorityList()
        {
            ServiceEnvironment userEnv = ServiceEnvironment.Prod;

            if (RegistrySettings.Debug != null)
            {
                userEnv = RegistrySettings.Debug.UserEnv;
            }

            switch (userEnv)
            {
                case ServiceEnvironment.Pre:
                    Logger.DebugLog(string.Format("### MSEntraAuth [PRE]: Using PreProd authority for environment {0}", userEnv));
                    return PreProdEntraAuthority;
                case ServiceEnvironment.Test:
                    Logger.DebugLog(string.Format("### MSEntraAuth [TEST]: Using Test authority for environment {0}", userEnv));
                    return TestEntraAuthority;
                case ServiceEnvironment.Dev:
                    Logger.DebugLog(string.Format("### MSEntraAuth [DEV]: Using Dev authority for environment {0}", userEnv));
                    return DevEntraAuthority;
                default:
                    Logger.DebugLog(string.Format("### MSEntraAuth [PROD]: Using Production authority for environment {0}", userEnv));
                    return ProdEntraAuthority;
            }
        }

        /// <summary>
        /// Returns the Entra ID client ID to use for the MSAL app.
        /// </summary>
        /// <returns>The Entra ID client ID string</returns>
        private static string GetEntraClientId()
        {
            // With no debug settings the default is Prod. Any value other than Pre, Test or Dev,
            // including Prod itself, falls to the production client ID.
            ServiceEnvironment userEnv = ServiceEnvironment.Prod;

            if (RegistrySettings.Debug != null)
            {
                userEnv = RegistrySettings.Debug.UserEnv;
            }

            switch (userEnv)
            {
                case ServiceEnvironment.Pre:
                    Logger.DebugLog(string.Format("### MSEntraAuth [PRE]: Using PreProd client ID for environment {0}", userEnv));
                    return PREPROD_ENTRA_CLIENT_ID;
                case ServiceEnvironment.Test:
                    Logger.DebugLog(string.Format("### MSEntraAuth [TEST]: Using Test client ID for environment {0}", userEnv));
                    return TEST_ENTRA_CLIENT_ID;
                case ServiceEnvironment.Dev:
                    Logger.DebugLog(string.Format("### MSEntraAuth [DEV]: Using Dev client ID for environment {0}", userEnv));
                    return DEV_ENTRA_CLIENT_ID;
                default:
                    Logger.DebugLog(string.Format("### MSEntraAuth [PROD]: Using Production client ID for environment {0}", userEnv));
                    return PRODUCTION_ENTRA_CLIENT_ID;
            }
        }

        /// <summary>
        /// Creates the application using the settings above.
        /// </summary>
        private void CreateApplication()
        {
            string clientId = GetEntraClientId();

            Logger.DebugLog("### MSEntraAuth: Using clientId: " + clientId);

            // The options carry only the client ID; the authority and redirect URI are set on the
            // builder below.
            var options = new PublicClientApplicationOptions
            {
                ClientId = clientId
            };

            // The second WithAuthority argument turns on authority validation. "common" accepts
            // both organizational and personal Microsoft accounts. The parent lambda returns null
            // when no window is set.
            PublicClientApp = PublicClientApplicationBuilder.CreateWithApplicationOptions(options)
                .WithAuthority("https://login.microsoftonline.com/common", true)
                .WithDefaultRedirectUri()
                .WithParentActivityOrWindow(() => (this.mParentWindow == null) ? (IntPtr?)null : this.mParentWindow.Handle)
                .Build();

            // Runs right after Build so the new application's user cache is hooked before any
            // token call reads from it.
            MSALTokenCacheHelper.RegisterCallbacks(PublicClientApp.UserTokenCache);
        }
        /// <summary>
        /// Creates the sign-in for the LansaTro service with the given parent window for prompts.
        /// </summary>
        public static MSEntraAuth InitializeForLansaTro(System.Windows.Forms.IWin32Window parent)
        {
            return new MSEntraAuth(parent);
        }

        public void SetParent(System.Windows.Forms.IWin32Window parent)
        {
            this.mParentWindow = parent;
        }
        public void SetAccount(IAccount account)
        {
            this.mCurrentAccount = account;
        }
        /// <summary>
        /// Clears the token cache of all accounts.
        /// </summary>
        /// <returns></returns>
        public async Task ClearAllAccountsAsync()
        {
            // The stored account is cleared first, so it is already null even if a later
            // RemoveAsync call throws.
            SetAccount(null); // There is only one account possible so this is fine.

            // Clear all cached accounts
            var accounts = await GetAccountsAsync();

            // Each account read from the cache above is removed once; an empty cache skips the
            // loop.
            foreach (var account in accounts)
            {
                // Each removal is awaited in turn, so an exception stops the loop and leaves the
                // remaining accounts cached.
                await PublicClientApp.RemoveAsync(account);
            }
        }

        /// <summary>
        /// Copies the library's account sequence into a list; an empty cache gives an empty list,
        /// not null.
        /// </summary>
        private async Task<List<IAccount>> GetAccountsAsync()
        {
            var accounts = new List<IAccount>();
            accounts.AddRange(await PublicClientApp.GetAccountsAsync());
            return accounts;
        }

        /// <summary>
        /// Authenticates against MS Entra ID using client id, authority (tenant), and scopes.
        /// </summary>
        /// <param name="silent">is normal login or silent retry</param>
        /// <returns></returns>
        public async Task<AuthenticationResult> AuthenticateAsync(bool silent, IAccount account = null)
        {
            AuthenticationResult authResult = null;
            // Every request, silent or interactive, asks only for the User.Read scope.
            IEnumerable<string> apiScopes = new List<string> { "User.Read" };
            var accounts = await GetAccountsAsync();
            // An explicit account wins. Otherwise the first cached account is used, which is null
            // when the cache is empty.
            IAccount firstAccount = account;

            // When we don't have a specific account, use the first cached or logged in account
            if (firstAccount == null)
                firstAccount = accounts.FirstOrDefault();

            // With a null account, MSAL's silent call raises MsalUiRequiredException, so an empty
            // cache leads to the prompt unless silent is true.
            try
            {
                // Attempt to acquire a token silently (using cached tokens if possible)
                authResult = await PublicClientApp.AcquireTokenSilent(apiScopes, firstAccount)
                    .ExecuteAsync();
            }
            catch (MsalUiRequiredException)
            {
                // A bare throw hands the original exception and stack to the caller. Exceptions of
                // any other type propagate in both modes.
                if (silent)
                    throw;

                // Silent acquisition failed - prompt user for interactive login
                authResult = await PublicClientApp.AcquireTokenInteractive(apiScopes)
                    .WithAccount(account)
                    .WithParentActivityOrWindow((this.mParentWindow == null) ? (IntPtr?)null : this.mParentWindow.Handle)
                    .WithExtraScopesToConsent(new List<string>())
                    .ExecuteAsync();
            };

            // These are reached only when a token was obtained; if an exception escapes, the
            // previous AuthResult and HasAccessToken stay as they were.
            AuthResult = authResult;
            // The null-conditional keeps a null result from throwing and maps it to false.
            HasAccessToken = !string.IsNullOrEmpty(authResult?.AccessToken);
            return authResult;
        }
    }
}
