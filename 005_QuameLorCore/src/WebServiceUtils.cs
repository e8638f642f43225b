/*
 * Adds the app's standard headers and authentication to an outgoing HTTP request.
 * ConfigureWebRequest applies the proxy and sets the user agent, language and app-id headers. If
 * user data is given, it picks one scheme in this order: a Form Factory token sent as Basic,
 * username and password as Basic, an OAuth bearer token, or Windows default credentials when the
 * computer domain or an Azure AD SID is known. It then adds user identification, roles, mode, a
 * trial flag and the caller's extra headers. The domain and SID it finds are kept in static fields
 * that later calls reuse.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Web;
using QuameLor.Core.Login;
using QuameLor.Core.Properties;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public class WebServiceUtils
    {
        /// <summary>
        /// When true, the Windows identity lookup is skipped, and only a domain or SID stored by an
        /// earlier call can enable default credentials.
        /// </summary>
        private static readonly bool _ignoreWindowsIdentity;
        /// <summary>
        /// Shared by all calls: a failed domain lookup leaves the previous value in place, so an
        /// earlier success keeps enabling default credentials.
        /// </summary>
        private static Domain _domain = null;
        private static SecurityIdentifier _sid = null;

        /// <summary>
        /// request must be an HttpWebRequest because it is cast to set the user agent; any other
        /// WebRequest type throws InvalidCastException.
        /// </summary>
        public static void ConfigureWebRequest(WebRequest request, CurrentUserData userData, WebHeaderCollection additionalHeaders = null)
        {
            Util.ApplyProxy(request);

            ((HttpWebRequest)request).UserAgent = Common.AppUserAgent;
            request.Headers.Add("X-LTD-XRT", Util.GetLTDXRT());
            request.Headers.Add("X-LTD-LNG", Resources.WebArchive_Language);
            string originalUserAgent = Util.StringOrEmpty(request.Headers["User-Agent"]);
            ((HttpWebRequest)request).UserAgent = originalUserAgent + " " + Common.AppUserAgent;

            // An app id supplied by the caller takes precedence. Otherwise the default is used,
            // switched when the associated login verifies against SofaLogin. This check also stops
            // the header from being added twice when the caller's headers are copied at the end.
            if (additionalHeaders == null ||
                    !additionalHeaders.AllKeys.Contains("X-TrustedObjectsService-Appid"))
            {
                string appidValue = "sofasigner";
                if (userData?.AssociatedAppLogin != null)
                {
                    if (userData.AssociatedAppLogin.LoginVerifyingEndpoint == eVerifyingEndpoint.SofaLogin)
                    {
                        appidValue = "602id";
                    }
                }
                request.Headers.Add("X-TrustedObjectsService-Appid", appidValue);
            }

            if (userData != null)
            {
                string username = null;
                string psw = null;

                // temporary hack: add Form Factory authentication
                if (userData.FFAuth != null)
                {
                    Logger.Log("Using Form Factory authentication", Logger.Verbosity.DEFAULT);
                    
                    // The Form Factory token is sent as the Basic password under a fixed user
                    // name, and a new token is fetched on every call.
                    username = "FFAUTH_USERNAME";
                    psw = userData.FFAuth.FetchNewToken();
                }
                else
                {
                    // OAuth logins set no user name or password, so they fall through to the
                    // Bearer branch below.
                    if (!(userData.AssociatedAppLogin is _AppLoginOAuth))
                    {
                        username = userData.UserName;
                        psw = userData.Password?.ToString();
                    }
                }
                // Basic requires a user name, e.g. user "a" with password "b" gives "Basic YTpi";
                // a null password encodes as "a:".
                if (!string.IsNullOrEmpty(username))
                {
                    string userpswString = username + ":" + psw;
                    userpswString = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userpswString));
                    request.Headers.Add("Authorization", "Basic " + userpswString);
                }
                else if (userData?.AssociatedAppLogin is _AppLoginOAuth oauth)
                {
                    var accessToken = oauth.GetAccessToken(true);
                    // If no token comes back, the request goes out with no Authorization header.
                    if (accessToken != null)
                        request.Headers.Add("Authorization", "Bearer " + accessToken);
                }
                else
                {
                    if (!_ignoreWindowsIdentity)
                    {
                        // we use GetComputerDomain as opposed to GetCurrentDomain because we
                        // need the domain the computer itself is in, not what the user is logged into
                        // - using GetCurrentDomain does not work with Azure AD, which still
                        //   allows joining a server to Windows domain while authenticating as an Azure AD user on a web site
                        try
                        {
                            _domain = Domain.GetComputerDomain();
                        }
                        catch (Exception ex)
                        {
                            // GetComputerDomain throws on a computer that is not in a domain;
                            // _domain then keeps whatever an earlier call stored.
                            Logger.Log("Warning: Could not fetch current domain: " + ex.Message, Logger.Verbosity.DEFAULT);
                        }

                        Util.LogWindowsIdentity(_domain != null);

                        if (_domain != null)
                        {
                            Logger.Log("Authenticating as user " + _domain.Name + ".", Logger.Verbosity.DEFAULT);
                        }   
                        else
                        {
                            try
                            {
                                // Reached only when no domain is known; any error is swallowed,
                                // leaving _sid as it was.
                                var identity = WindowsIdentity.GetCurrent();
                                _sid = identity?.User;
                                if (Util.IsAzureActiveDomainUser(_sid))
                                    Logger.Log("Authenticating as user " + identity?.Name + ".", Logger.Verbosity.DEFAULT);
                            }
                            catch (Exception) { }
                        }
                    }
                    else
                    {
                        Logger.Log("Explicit authentication used - ignoring Windows Identity", Logger.Verbosity.DEFAULT);
                    }

                    // Default credentials need either a computer domain or an Azure AD SID; with
                    // neither, no Authorization header is added.
                    if (_domain != null || Util.IsAzureActiveDomainUser(_sid))
                    {
                        Logger.Log("Using OpenID Connect authentication", Logger.Verbosity.DEFAULT);

                        // Negotiate lets Windows choose Kerberos or NTLM for the current logon.
                        request.Credentials = CredentialCache.DefaultNetworkCredentials.GetCredential(request.RequestUri, "Negotiate");
                        request.UseDefaultCredentials = true;
                    }
                }

                string userIdentification;
                // In KB mode the header carries only the URL-encoded Windows account name.
                // Otherwise it holds the short app name, a login-type tag and the user name, e.g.
                // a Sofa login "user1" gives APP_NAME_SHORT + " - eSign -- user1".
                if (Common.SpecMode == SpecialMode.KB)
                {
                    userIdentification = HttpUtility.UrlEncode(WindowsIdentity.GetCurrent()?.Name);
                }
                else
                {
                    userIdentification = Common.APP_NAME_SHORT + " - ";
                    if (!String.IsNullOrEmpty(userData.UserName))
                    {
                        if (userData.Type == CurrentUserData.LoginType.Login602ID)
                        {
                            userIdentification += "G2 --  ";
                        }
                        else if (userData.Type == CurrentUserData.LoginType.LoginSofa)
                        {
                            userIdentification += "eSign -- ";
                        }
                        userIdentification += userData.UserName;
                    }
                    else
                    {
                        // With no user name, falls back to the URL-encoded Windows account name.
                        userIdentification += HttpUtility.UrlEncode(WindowsIdentity.GetCurrent()?.Name);
                    }
                }
                request.Headers.Add("X-User", userIdentification);

                if (!Util.IsNullOrEmpty(userData.Roles))
                {
                    // Roles are joined with ", ", e.g. admin and signer become "admin, signer".
                    request.Headers.Add("X-Roles", string.Join(", ", userData.Roles.ToArray()));
                }

                request.Headers.Add("X-MODE", Util.GetUserEnvForCurrentLogin().ToString());

                if (userData.IsSignerSubscriptionInTrial())
                {
                    request.Headers.Add("X-REDWALL-FLAGS", "TRIAL_SIGNER");
                }

                if (additionalHeaders != null)
                {
                    // Caller headers are added last and only when userData is non-null; Add merges
                    // with an existing header of the same name instead of replacing it.
                    foreach (string header in additionalHeaders.AllKeys)
                    {
                        request.Headers.Add(header, additionalHeaders[header]);
                    }
                }
            }
        }
    }
}
