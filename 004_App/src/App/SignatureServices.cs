/*
 * Logs into two signature web services, an LTD one and a QWS (LansaTro) one, and keeps the
 * resulting proxies in the static QuameLor and LansaTro properties for the rest of the app.
 * HTTPChangeURL takes one service URL, derives the URL of the other service from it, logs into
 * each service not switched off by registry flags, and reports the response and version info of
 * the service the URL named. ServiceInitializer does the same setup from default URLs and a user
 * record. HTTP_Request is a lower-level helper that adds auth, user-agent, date and trace headers.
 * Failures are logged rather than thrown, and each step wraps its logging in Indent/Unindent.
 */
namespace App {
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using QuameLor.Core.Login;
    using QuameLor.Core.Logging;
    using QuameLor.Core;
    using System.Xml.Serialization;
    using System.Threading.Tasks;
    using static QuameLor.Core.ClassExtensions.WebRequestExtensions;
    using Dalvavia.Generators;

    internal partial class SignatureServices
    {
        /// <summary>
        /// Both proxies are set only inside this class and are replaced on each login attempt. They
        /// can be null until a login has run.
        /// </summary>
        public static LansaTroWebServiceProxy LansaTro { get; private set; }
        public static LtdWebServiceProxy QuameLor { get; private set; }
        #region Feature Flags


        /// <summary>
        /// Tests this service's bit in the registry DisabledWebServices mask. A nonzero result
        /// means the bit is set, so the LTD login is skipped.
        /// </summary>
        private static bool DisableLtdLoginAgent() => (RegistrySettings.DisabledWebServices & DisabledWebServices.LtdWS_LoginAgent) != 0;
        private static bool DisableQwsLoginAgent() => (RegistrySettings.DisabledWebServices & DisabledWebServices.QwsWS_LoginAgent) != 0;


        #endregion




        /// <summary>
        /// Gets the UserInfo from Service.
        /// </summary>
        /// <returns></returns>
        internal static async Task<bool> CheckUserAsync(CurrentUserData userData)
        {
            // Task.Run moves the blocking login work off the caller's thread, and awaiting it
            // yields its bool result.
            return await Task.Run(() => GetLoginInfo(userData));
        }

        /// <summary>
        /// The HTTP request
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="useBasicAuth">if set to <c>true</c> [use basic authentication].</param>
        /// <returns>HttpWebResponse.</returns>
        private static  HttpWebResponse HTTP_Request(string url, string username, string password, bool useBasicAuth, string method = "GET", Traceparent traceparent = null)
        {
            // Only the presence of a password is logged, never its value.
            Logger.Log($"HTTP_Request: {method ?? "NULL"} Url=[{url}] Username=[{username}] HasPassword=[{!string.IsNullOrEmpty(password)}]", Logger.Verbosity.DEBUG);
            Logger.Indent();

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
            HttpWebResponse response = null;

            try
            {
                // A null or empty method falls back to GET, the same as the parameter default.
                request.Method = string.IsNullOrEmpty(method) ? "GET" : method;
                request.ApplyProxy();

                if (!string.IsNullOrEmpty(username))
                {
                    // The credentials are sent as UTF-8 "user:password" in Base64; "a" and "b"
                    // give "YTpi". The header is added only when a username is given, and a null
                    // password yields "user:".
                    request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(new UTF8Encoding().GetBytes(username + ":" + password)));
                }

                request.ContentType = "text/xml;charset=utf-8";

                request.AddXUserAgentHeader();
                request.AddXDateTimeHeader_DEBUG();
                // Reusing the caller's traceparent links this request to an existing trace.
                // Without one, a new trace is started.
                var linkedTraceparent = traceparent?? Traceparent.GenerateNew(RegistrySettings.LogTrace);
                request.Headers.Add(Traceparent.HeaderName, linkedTraceparent.ToString());
                response = (HttpWebResponse)request.GetResponse();
                return response;

            }
            catch (WebException webEx)
            {
                // HTTP error statuses raise WebException with the server response attached, so
                // callers still get the status. When no response exists, as on a connection
                // failure, this returns null. Other exception types propagate, but the finally
                // block still logs.
                response = webEx.Response as HttpWebResponse;
                return response;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"HTTP_Request completed with Status=[{response?.StatusCode}]", Logger.Verbosity.DEBUG);
            }
        }

        /// <summary>
        /// HTTPs the change URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="System.Exception">Unknown url</exception>
        private static HttpWebResponse HTTPChangeURL(string url, string username, string password, AppLogin changePasswordData, Traceparent traceparent, out string versionInfo)
        {
            Logger.Indent();
            try
            {
                bool isLtD = false;
                string QWS_URL, LTD_URL;
                // The URL must end as either an LTD or a QWS endpoint, and the URL for the other
                // service is derived by translation. Any other URL throws before any login is
                // attempted.
                if (Util.CheckUrlEnding_LTD(url, out _))
                {
                    isLtD = true;
                    LTD_URL = url;
                    QWS_URL = Util.TranslateWSToQWS(url);
                }
                else if (Util.CheckUrlEnding_QWS(url, out _))
                {
                    isLtD = false;
                    QWS_URL = url;
                    LTD_URL = Util.TranslateQWSToWS(url);
                }
                else throw new Exception("Unknown url");


                // Each login is independent: a failure is logged and swallowed so the other
                // service is still tried. The proxy is assigned before Login, so it stays in
                // QuameLor even if the login throws.
                if (!DisableLtdLoginAgent())
                {
                    try
                    {
                        QuameLor = new LtdWebServiceProxy() { ServiceUrl = LTD_URL };
                        QuameLor.Login(username, password, CurrentUserData.LoginType.LTDWSC_LoginAgent, changePasswordData);
                        QuameLor.SetTraceparent(traceparent);

                        var ltdInfo = QuameLor.RetrieveVersionInfo();
                    }
                    catch (Exception e)
                    {
                        Logger.Log($"LtD LoginAgent failed : {e}");
                    }
                }

                if (!DisableQwsLoginAgent())
                {
                    try
                    {
                        LansaTro = new LansaTroWebServiceProxy() { ServiceUrl = QWS_URL };
                        LansaTro.Login(username, password, CurrentUserData.LoginType.LansaTroWSC_LoginAgent, changePasswordData);
                        LansaTro.SetTraceparent(traceparent);
                        var info = LansaTro.RetrieveVersionInfo();
                    }
                    catch (Exception e)
                    {
                        Logger.Log($"LansaTro LoginAgent failed : {e}");
                    }
                }

                // The result comes from the service the input URL named. If that service is
                // disabled, the static property keeps whatever an earlier call left, which may be
                // null.
                versionInfo = isLtD ? QuameLor?.VersionInfo : LansaTro?.VersionInfo;
                return isLtD ? (HttpWebResponse)QuameLor?.LastResponse : (HttpWebResponse)LansaTro?.LastResponse;
            }
            finally
            {
                Logger.Unindent();
            }


        }

        /// <summary>
        /// UserData must be set before either Initialize method runs, because both pass it to
        /// SetCurrentUser. Each method replaces the matching static proxy and logs failures instead
        /// of throwing.
        /// </summary>
        private sealed class ServiceInitializer
        {
            public CurrentUserData UserData;

            internal void InitializeLtdService()
            {
                if (SignatureServices.DisableLtdLoginAgent())
                {
                    Logger.Log("*** NOTE: LTD LoginAgent is disabled!!");
                    return;
                }

                try
                {
                    // Uses the default service URL and the registry timeout, and attaches the
                    // existing user record instead of logging in with credentials.
                    SignatureServices.QuameLor = new LtdWebServiceProxy() { ServiceUrl = Util.GetDefaultPDFServiceUrl(), Timeout = RegistrySettings.WSTimeOutMs };
                    SignatureServices.QuameLor.SetCurrentUser(UserData);
                    SignatureServices.QuameLor.RetrieveVersionInfo();

                    // Availability is only known after RetrieveVersionInfo has run. An unavailable
                    // service is logged, and the proxy stays assigned.
                    if (!SignatureServices.QuameLor.Available)
                    {
                        Logger.Log(@"***Could not login LTD." + SignatureServices.QuameLor.UnavailablityReason);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log($"!!!GetLoginInfo Failed: {ex}");
                }
            }

            internal void InitializeLansaTroService()
            {
                if (SignatureServices.DisableQwsLoginAgent())
                {
                    Logger.Log("*** NOTE: QWS LoginAgent is disabled!!");
                    return;
                }

                try
                {
                    // Mirrors the LTD setup but uses the default QWS URL.
                    SignatureServices.LansaTro = new LansaTroWebServiceProxy() { ServiceUrl = Util.GetDefaultQWSUrl(), Timeout = RegistrySettings.WSTimeOutMs };
                    SignatureServices.LansaTro.SetCurrentUser(UserData);
                    var info = SignatureServices.LansaTro.RetrieveVersionInfo();
                    if (!SignatureServices.LansaTro.Available)
                    {
                        Logger.Log(@"***Could not login LansaTro." + SignatureServices.LansaTro.UnavailablityReason);

                    }
                }
                catch (Exception ex)
                {
                    Logger.Log($"Secu loginAgent failed : {ex}");
                }
            }
        }


    }

}
