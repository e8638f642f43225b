/*
 * Keeps one static MSEntraAuth instance for all AppLoginMSEntra objects: the first constructor
 * call creates it, and later calls only point it at a new parent window. The token and user-name
 * lookups first check LoggedIn, then await the shared instance's token acquisition. The
 * synchronous variants block on the async ones.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuameLor.Core.MSAL;
using Microsoft.Identity.Client;

namespace QuameLor.Core.Login;

public class AppLoginMSEntra : AppLoginOAuth, IOAuthDataProvider
{
    static AppLoginMSEntra() { }

    /// <summary>
    /// Static, so the signed-in state outlives any single login object; after the first constructor
    /// call it is never null.
    /// </summary>
    private static MSEntraAuth msEntraProviderInstance;

    public AppLoginMSEntra(IWin32Window parentWindow) : base(OAuthProvider.oapMicrosoftEntra)
    {
        if (msEntraProviderInstance == null)
        {
            msEntraProviderInstance = new MSEntraAuth(parentWindow);
        }
        else
        {
            msEntraProviderInstance.SetParent(parentWindow);
        }
    }

    /// <summary>
    /// The property pattern yields false both for a missing instance and for one without an access
    /// token.
    /// </summary>
    public bool LoggedIn => msEntraProviderInstance is { HasAccessToken: true };

    private async Task<AuthenticationResult> EnsureLoginAsync()
    {
        return await msEntraProviderInstance?.AcquireLansatroSDKToken();
    }

    /// <summary>
    /// Returns null both when not logged in and when acquisition throws, so callers cannot tell
    /// these cases apart; on success it hands back the result's ID token.
    /// </summary>
    public override async Task<string> GetAccessTokenAsync(bool rethrow)
    {
        if (!LoggedIn)
        {
            return null;
        }

        try
        {
            var result = await EnsureLoginAsync();
            return result.IdToken;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Blocks the calling thread until the async lookup completes.
    /// </summary>
    public override string GetAccessToken(bool rethrow)
    {
        return GetAccessTokenAsync(rethrow).Result;
    }

    /// <summary>
    /// A failure is logged and returns an empty string, while the not-logged-in case returns null;
    /// a successful lookup also stores the name in mUsername.
    /// </summary>
    public override async Task<string> GetUserNameAsync(bool rethrow)
    {
        if (!LoggedIn)
        {
            return null;
        }

        try
        {
            var result = await EnsureLoginAsync();
            mUsername = result?.Account?.Username;
            return mUsername;
        }
        catch (Exception)
        {
            Logger.Log("MSL: 204100", Logger.Verbosity.DEFAULT);
            return string.Empty;
        }
    }

    public override string GetUserName(bool rethrow)
    {
        return GetUserNameAsync(rethrow).Result;
    }

    public void ClearAllEntraAccounts()
    {
        // The task is discarded, so this returns before the accounts are cleared and any exception
        // from the clearing is not observed here.
        _ = msEntraProviderInstance?.ClearAllAccountsAsync();
    }
}
