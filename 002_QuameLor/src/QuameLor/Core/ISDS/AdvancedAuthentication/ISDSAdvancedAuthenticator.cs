/*
 * Drives the second step of an ISDS login over HTTP. It can request an SMS code, submit an SMS or
 * token code, or run the MEP flow, which posts a token and then polls a state URL until the server
 * reports an outcome. Every request goes through CertificateRequestHandler and
 * Util.GetHttpWebResponse. Each public method reports back with a bool result and an out error
 * string taken from ISDSResources, and session cookies are read from the Set-Cookie headers of a
 * 302 reply. SendAuthMEP hands off to SendAuthMEPCheckStatus for polling and then posts again,
 * while ParseAuthErrorHeaderToErrorMessage turns X-sec-logon-status codes into messages for every
 * path. The class keeps no state, and log indentation is raised on entry and lowered in finally
 * blocks so it stays balanced even when an exception is thrown.
 */
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.ISDS.AdvancedAuthentication.MEP;
using QuameLor.Core.ISDS.Resources;
using QuameLor.Core.Logging;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace QuameLor.Core.ISDS.AdvancedAuthentication
{
    using Encoding = System.Text.Encoding; // QuameLor.Core.Encoding is a namespace
    /// <summary>
    /// Every member is static, so an instance carries nothing and callers use the class directly.
    /// </summary>
    public class ISDSAdvancedAuthenticator
    {
        public ISDSAdvancedAuthenticator() { }

        /// <summary>
        /// Asks the server to send an SMS code by posting the fixed form body together with the
        /// username and password. The result depends only on the first X-sec-logon-status value:
        /// the method returns true exactly when ParseAuthErrorHeaderToErrorMessage maps that value
        /// to null. The HTTP status code is logged but never checked. A missing response or a
        /// missing header returns false with a message.
        /// </summary>
        public static bool RequestSMSCode(string authUrl, string username, string password, out string error)
        {
            Logger.Log("ISDSAdvancedAuthenticator::RequestSMSCode called with username: " + username, Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                // Same request shape as SendAuthSMS, except that the argument slot carrying the
                // SMS code is null and no timeout argument is passed.
                HttpWebResponse response = Util.GetHttpWebResponse(CertificateRequestHandler.Post(authUrl, Encoding.UTF8.GetBytes("ad=ssscriptname"), null, null, username, password, false, null, null, false, false));

                if (response == null)
                {
                    Logger.Log("Empty response", Logger.Verbosity.DEFAULT);
                    error = ISDSResources.Error_Auth_SMSEmptyResponse;
                    return false;
                }

                Logger.Log("RequestSMSCode: status code: " + response.StatusCode, Logger.Verbosity.DEFAULT);
                // GetValues gives null when the header is absent, and both null and an empty array
                // count as failure. In that case the status code and description are placed into
                // the general SMS-request message.
                string[] authHeader = response.Headers.GetValues("X-sec-logon-status");
                if (authHeader == null || authHeader.Length == 0)
                {
                    error = string.Format(ISDSResources.Error_Auth_SMSRequestError_General, response.StatusCode + " " + response.StatusDescription);
                    return false;
                }

                Logger.Log("RequestSMSCode: header: " + authHeader[0], Logger.Verbosity.DEFAULT);

                // For example, SMCH-OTPASS2STEP maps to null, so error stays null and the method
                // returns true. SMCH-OTPOSMQUICK maps to the too-quick message, so the method
                // returns false.
                error = ParseAuthErrorHeaderToErrorMessage(authHeader[0], AuthMethod.SMS);

                return error == null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("ISDSAdvancedAuthenticator::RequestSMSCode finished", Logger.Verbosity.DEFAULT);
            }
        }
        /// <summary>
        /// Submits an SMS code. A 302 Found reply alone means success; X-sec-logon-status is read
        /// only on failure. A 302 with no Set-Cookie header still returns true, but with a null
        /// cookie collection, so callers must handle null cookies on success.
        /// </summary>
        public static bool SendAuthSMS(string authUrl, string username, string password, string smsCode, int timeoutSeconds, out CookieCollection cookieCollection, out string errorMessage)
        {
            Logger.Log("ISDSAdvancedAuthenticator::SendAuthSMS called with username: " + Util.StringOrNullStr(username), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                // A timeoutSeconds of zero or less is replaced by -1 before being passed to Post.
                // For example, 0 becomes -1 and 30 stays 30.
                HttpWebResponse postResponse = Util.GetHttpWebResponse(CertificateRequestHandler.Post(authUrl, Encoding.UTF8.GetBytes("ad=ssscriptname"), null, null, username, password, false, null, smsCode, false, false, timeoutSeconds > 0 ? timeoutSeconds : -1));
                if (postResponse != null && postResponse.StatusCode == HttpStatusCode.Found)
                {
                    string[] sidHeader = postResponse.Headers.GetValues("Set-Cookie");
                    if (sidHeader != null && sidHeader.Length != 0)
                    {
                        cookieCollection = new CookieCollection();
                        // Headers that Util.CookieFromString cannot parse are skipped. The
                        // collection can therefore end up empty while the method still returns
                        // true.
                        foreach (string header in sidHeader)
                        {
                            Cookie cookie = Util.CookieFromString(header);
                            if (cookie != null) cookieCollection.Add(cookie);
                        }
                    }
                    else cookieCollection = null;
                    errorMessage = null;
                    return true;
                }
                else
                {
                    if (postResponse == null)
                    {
                        Logger.Log("Empty response", Logger.Verbosity.DEFAULT);
                        errorMessage = ISDSResources.Error_Auth_OTPAuthenticationError_Empty;
                    }
                    else
                    {
                        // The first header value is mapped with AuthMethod.SMS, so an invalid code
                        // yields the SMS not-authenticated text wrapped in the detail template.
                        // Without the header, the status code and description fill the same
                        // template instead.
                        string[] authHeader = postResponse.Headers?.GetValues("X-sec-logon-status");
                        if (authHeader != null && authHeader.Length != 0)
                            errorMessage = string.Format(ISDSResources.Error_Auth_OTPAuthenticationError_Detail, ParseAuthErrorHeaderToErrorMessage(authHeader[0], AuthMethod.SMS));
                        else
                        {
                            Logger.Log("Unknown error. HTTP status code: " + postResponse.StatusCode, Logger.Verbosity.DEFAULT);
                            errorMessage = string.Format(ISDSResources.Error_Auth_OTPAuthenticationError_Detail, postResponse.StatusCode + " " + postResponse.StatusDescription);
                        }
                    }
                    // cookieCollection is null on every failure path of this method.
                    cookieCollection = null;
                    return false;
                }
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("ISDSAdvancedAuthenticator::SendAuthSMS finished", Logger.Verbosity.DEFAULT);
            }
        }
        /// <summary>
        /// Follows the same flow as SendAuthSMS, with the token placed in the code slot. The only
        /// difference is that failure headers are mapped with AuthMethod.TOKEN, so invalid-code and
        /// unrecognised codes produce token messages rather than SMS messages.
        /// </summary>
        public static bool SendAuthToken(string authUrl, string username, string password, string token, int timeoutSeconds, out CookieCollection cookieCollection, out string errorMessage)
        {
            Logger.Log("ISDSAdvancedAuthenticator::SendAuthToken called with username: " + Util.StringOrNullStr(username), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                // As in SendAuthSMS, a timeoutSeconds of zero or less is sent as -1.
                HttpWebResponse postResponse = Util.GetHttpWebResponse(CertificateRequestHandler.Post(authUrl, Encoding.UTF8.GetBytes("ad=ssscriptname"), null, null, username, password, false, null, token, false, false, timeoutSeconds > 0 ? timeoutSeconds : -1));
                if (postResponse != null && postResponse.StatusCode == HttpStatusCode.Found)
                {
                    string[] sidHeader = postResponse.Headers.GetValues("Set-Cookie");
                    if (sidHeader != null && sidHeader.Length != 0)
                    {
                        cookieCollection = new CookieCollection();
                        foreach (string header in sidHeader)
                        {
                            Cookie cookie = Util.CookieFromString(header);
                            if (cookie != null) cookieCollection.Add(cookie);
                        }
                    }
                    else cookieCollection = null;
                    errorMessage = null;
                    return true;
                }
                else
                {
                    if (postResponse == null)
                    {
                        Logger.Log("Empty response", Logger.Verbosity.DEFAULT);
                        errorMessage = ISDSResources.Error_Auth_OTPAuthenticationError_Empty;
                    }
                    else
                    {
                        string[] authHeader = postResponse.Headers?.GetValues("X-sec-logon-status");
                        if (authHeader != null && authHeader.Length != 0)
                            errorMessage = string.Format(ISDSResources.Error_Auth_OTPAuthenticationError_Detail, ParseAuthErrorHeaderToErrorMessage(authHeader[0], AuthMethod.TOKEN));
                        else
                        {
                            Logger.Log("Unknown error. HTTP status code: " + postResponse.StatusCode, Logger.Verbosity.DEFAULT);
                            errorMessage = string.Format(ISDSResources.Error_Auth_OTPAuthenticationError_Detail, postResponse.StatusCode + " " + postResponse.StatusDescription);
                        }
                    }
                    // cookieCollection is null on every failure path, as in SendAuthSMS.
                    cookieCollection = null;
                    return false;
                }
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("ISDSAdvancedAuthenticator::SendAuthToken finished", Logger.Verbosity.DEFAULT);
            }
        }
        /// <summary>
        /// Starts app approval as the overload below does, with no cancellation, no state URL
        /// rewriting and no status reports.
        /// </summary>
        public static bool SendAuthMEP(string authUrl, string username, string mepToken, int timeoutSeconds, out CookieCollection cookieCollection, out string errorMessage)
        {
            return SendAuthMEP(authUrl, username, mepToken, timeoutSeconds, CancellationToken.None, null, null, out cookieCollection, out errorMessage);
        }

        /// <summary>
        /// Runs the MEP flow in three stages: an initial POST, polling of the state URL, and then a
        /// repeat POST that yields the session cookies. The callers' handler can replace the state
        /// URL before polling, and statusCallback receives every state code read while polling.
        /// Returns true only when the repeat POST answers 302 with at least one parsable cookie.
        /// </summary>
        public static bool SendAuthMEP(string authUrl, string username, string mepToken, int timeoutSeconds, CancellationToken ct, Func<string, string> stateUpdateUrlHandler, Action<int, string> statusCallback, out CookieCollection cookieCollection, out string errorMessage)
        {
            Logger.Log("ISDSAdvancedAuthenticator::SendAuthMEP called with username: " + Util.StringOrNullStr(username), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            // Both outputs are cleared first, so every early return leaves them null. A missing
            // authUrl or a cancellation therefore returns false with errorMessage null, which
            // callers can tell apart from a server-reported failure.
            cookieCollection = null;
            errorMessage = null;

            try
            {
                if (string.IsNullOrEmpty(authUrl))
                {
                    Logger.Log("Error: no authUrl", Logger.Verbosity.DEFAULT);
                    return false;
                }

                // No body and no password are sent; only the username and mepToken go with this
                // request. Cancellation is checked only after the POST returns, so a pending
                // request is not cut short.
                HttpWebResponse postResponse = Util.GetHttpWebResponse(CertificateRequestHandler.Post(authUrl, null, null, null, username, null, false, null, mepToken, false, false, timeoutSeconds > 0 ? timeoutSeconds : -1));
                if (ct.IsCancellationRequested)
                {
                    Logger.Log("ISDSAdvancedAuthenticator::SendAuthMEP interrupted via cancellationToken", Logger.Verbosity.DEFAULT);
                    return false;
                }

                if (postResponse == null)
                {
                    Logger.Log("Empty response", Logger.Verbosity.DEFAULT);
                    errorMessage = ISDSResources.Error_Auth_OTPAuthenticationError_Empty;
                }
                else if (postResponse.StatusCode == HttpStatusCode.Found)
                {
                    string[] authHeader = postResponse.Headers?.GetValues("X-sec-logon-status");
                    string[] locationHeader = postResponse.Headers?.GetValues("Location");
                    // Missing headers become empty strings rather than null. The equality check
                    // below and ParseAuthErrorHeaderToErrorMessage therefore never receive null
                    // from here.
                    string authInfo = authHeader != null && authHeader.Length > 0 ? authHeader[0] : string.Empty;
                    string location = locationHeader != null && locationHeader.Length > 0 ? GetLocationFromHeader(locationHeader[0]) : string.Empty;
                    Logger.Log($"authInfo: {Util.StringOrEmpty(authInfo)}, location: {Util.StringValueOrNullStr(location)}", Logger.Verbosity.DEFAULT);
                    // Only the exact, case-sensitive value MEP starts polling. Any other 302 is
                    // treated as a refusal and handled in the else branch further down.
                    if (authInfo != null && authInfo.Equals("MEP"))
                    {
                        // Cookies from this first reply are sent with every status poll and with
                        // the repeat POST. Without them the flow stops here with the status-check
                        // error.
                        CookieCollection currentCookies = GetCookiesFromResponse(postResponse);
                        if (currentCookies == null || currentCookies.Count == 0)
                        {
                            Logger.Log("No cookies from response", Logger.Verbosity.DEFAULT);
                            errorMessage = ISDSResources.Error_Auth_MEP_StatusCheck;
                            return false;
                        }

                        string stateUrl = string.Empty;
                        string[] stateHeader = postResponse.Headers?.GetValues("STATEURL");
                        if (stateHeader == null || stateHeader.Length == 0)
                            Logger.Log("No STATEURL header", Logger.Verbosity.DEFAULT);
                        else
                        {
                            stateUrl = stateHeader[0];
                            Logger.Log("stateUrl from header: " + Util.StringValueOrNullStr(stateUrl), Logger.Verbosity.DEFAULT);
                        }

                        // The handler receives the header value, or an empty string when the
                        // header is absent, and its return value replaces it entirely. It is the
                        // handler's result, not the header, that decides whether polling can
                        // start.
                        if (stateUpdateUrlHandler != null)
                        {
                            Logger.Log("Call stateUpdateUrlHandler", Logger.Verbosity.DEFAULT);
                            stateUrl = stateUpdateUrlHandler(stateUrl);
                            Logger.Log("New stateUrl after stateUpdateUrlHandler: " + stateUrl, Logger.Verbosity.DEFAULT);
                        }

                        if (string.IsNullOrEmpty(stateUrl)) //monitoring není možný url není k dispozici
                        {
                            errorMessage = ISDSResources.Error_Auth_MEP_StatusCheck_Redirect;
                            return false;
                        }

                        // A new strategy object is created on each call, so delays and the wait
                        // budget start fresh for each login. A result of 2 leads to the repeat
                        // POST. A result of 0 leaves whatever errorMessage the poll set. Any other
                        // code falls through to the shared false return and keeps the poll's
                        // message; for example, 3 carries the denied-or-expired text.
                        int finalStateCode = SendAuthMEPCheckStatus(stateUrl, currentCookies, statusCallback, out errorMessage, new ConstantStatusUpdateCheckStrategy(4, 40), ct);
                        if (finalStateCode == 2) //mep stav == 2 => Provést opětovný POST, seznam parametrů se nemění
                        {
                            Logger.Log("Redirect to ISDS home page or landing url...", Logger.Verbosity.DEFAULT);
                            // The repeat POST uses the same arguments plus the polled cookies, and
                            // always passes -1 as the timeout regardless of timeoutSeconds.
                            postResponse = Util.GetHttpWebResponse(CertificateRequestHandler.Post(authUrl, null, null, currentCookies, username, null, false, null, mepToken, false, false, -1));
                            if (postResponse == null)
                            {
                                Logger.Log("Empty response", Logger.Verbosity.DEFAULT);
                                errorMessage = ISDSResources.Error_Auth_OTPAuthenticationError_Empty;
                            }
                            else if (postResponse.StatusCode == HttpStatusCode.Found) // ..kód 302 Set-Cookie
                            {
                                authHeader = postResponse.Headers?.GetValues("X-sec-logon-status");
                                locationHeader = postResponse.Headers?.GetValues("Location");
                                authInfo = authHeader != null && authHeader.Length > 0 ? authHeader[0] : string.Empty;
                                location = locationHeader != null && locationHeader.Length > 0 ? GetLocationFromHeader(locationHeader[0]) : string.Empty;
                                Logger.Log($"authInfo: {Util.StringOrEmpty(authInfo)}, location: {Util.StringValueOrNullStr(location)}", Logger.Verbosity.DEFAULT);
                                // Success here means this 302 carried at least one parsable
                                // cookie, and those cookies are what the caller receives. The new
                                // authInfo is only logged. When there are no cookies, errorMessage
                                // becomes the Location text, which may be empty.
                                cookieCollection = GetCookiesFromResponse(postResponse);
                                if (cookieCollection == null || cookieCollection.Count == 0)
                                {
                                    Logger.Log("No cookies from response", Logger.Verbosity.DEFAULT);
                                    errorMessage = location;
                                }
                                else
                                {
                                    errorMessage = null;
                                }
                                return cookieCollection != null && cookieCollection.Count > 0;
                            }
                            else
                            {
                                Logger.Log($"Unknown error. HTTP status code: {postResponse.StatusCode}", Logger.Verbosity.DEFAULT);
                                errorMessage = string.Format(ISDSResources.Error_Auth_OTPAuthenticationError_Detail, postResponse.StatusCode + " " + postResponse.StatusDescription);
                            }
                        }
                        else if (finalStateCode == 0)
                        {
                            Logger.Log("No status received", Logger.Verbosity.DEFAULT);
                            //error is already set up
                        }
                    }
                    else
                    {
                        // For a 302 that is not MEP, a Location header takes precedence: its text,
                        // decoded by GetLocationFromHeader, becomes the message as it stands. Only
                        // when there is no Location is the status header mapped under
                        // AuthMethod.MEP.
                        if (string.IsNullOrEmpty(location))
                            errorMessage = string.Format(ISDSResources.Error_Auth_OTPAuthenticationError_Detail, ParseAuthErrorHeaderToErrorMessage(authInfo, AuthMethod.MEP));
                        else
                            errorMessage = location;
                    }
                }
                else
                {
                    Logger.Log("Unknown error. HTTP status code: " + postResponse.StatusCode, Logger.Verbosity.DEFAULT);
                    errorMessage = string.Format(ISDSResources.Error_Auth_OTPAuthenticationError_Detail, postResponse.StatusCode + " " + postResponse.StatusDescription);
                }

                // Shared exit for all non-success outcomes that did not return earlier. Cookies
                // gathered along the way are not returned.
                cookieCollection = null;
                return false;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("ISDSAdvancedAuthenticator::SendAuthMEP finished", Logger.Verbosity.DEFAULT);
            }
        }
        /// <summary>
        /// Polls stateUrl with GET requests carrying the session cookies until the state is final,
        /// a reply is empty or not 200, ct is cancelled, or the strategy's wait budget runs out.
        /// Returns the last state code parsed, or 0 if none was parsed. errorMessage is set per
        /// exit: null on cancellation, a status-check message on a bad reply, a timeout message
        /// when the budget is exhausted, and specific texts for final states -1 and 3.
        /// </summary>
        static int SendAuthMEPCheckStatus(string stateUrl, CookieCollection currentCookies, Action<int, string> statusCallback, out string errorMessage, StatusUpdateCheckStrategy statusUpdateCheckStrategy, CancellationToken ct)
        {
            int currentMEPStateCode = 0;

            int sUoPostCounter = 0; 

            Logger.Indent(1);
            Logger.Log($"Sending SRV_StateUpdate requests... statusUpdateCheckStrategy = {statusUpdateCheckStrategy}", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                //SRV StateUpdate
                while (true)
                {
                    // Cancellation is checked both before and after the sleep, so a cancel made
                    // during a long delay is acted on before the next request is sent. Both checks
                    // return 0 with no message.
                    if (ct.IsCancellationRequested)
                    {
                        Logger.Log("SendAuthMEPCheckStatus interrupted via cancellationToken", Logger.Verbosity.DEFAULT);
                        errorMessage = null;
                        return 0;
                    }

                    if (statusUpdateCheckStrategy.CurrentDelay > 0)
                    {
                        Logger.Log($"Sleeping for {statusUpdateCheckStrategy.CurrentDelay} seconds", Logger.Verbosity.DEFAULT);
                        // CurrentDelay is in seconds; for example, 3 sleeps 3000 ms. The sleep
                        // itself does not watch ct.
                        Thread.Sleep(statusUpdateCheckStrategy.CurrentDelay * 1000);
                    }

                    if (ct.IsCancellationRequested)
                    {
                        Logger.Log("SendAuthMEPCheckStatus interrupted via cancellationToken", Logger.Verbosity.DEFAULT);
                        errorMessage = null;
                        return 0;
                    }

                    // The counter is used only to number the log lines.
                    Logger.Log("SRV StateUpdate Post #" + (++sUoPostCounter), Logger.Verbosity.DEFAULT);
                    HttpWebResponse sUoPostResponse = Util.GetHttpWebResponse(CertificateRequestHandler.Get(stateUrl, null, currentCookies, null, null, false, null, null, true, false));
                    if (sUoPostResponse == null)
                    {
                        Logger.Log("Empty response", Logger.Verbosity.DEFAULT);
                        errorMessage = ISDSResources.Error_Auth_MEP_StatusCheck;
                        break;
                    }

                    // Any status other than 200 ends polling. The returned code is whatever state
                    // was parsed last, so the caller can receive a non-final code together with
                    // this error.
                    if (sUoPostResponse.StatusCode != HttpStatusCode.OK)
                    {
                        Logger.Log("sUoPostResponse.StatusCode: " + sUoPostResponse.StatusCode, Logger.Verbosity.DEFAULT);
                        errorMessage = string.Format(ISDSResources.Error_Auth_MEP_StatusCheck_Detail, sUoPostResponse.StatusCode, sUoPostResponse.StatusDescription);
                        break;
                    }

                    errorMessage = null;
                    Logger.Log("sUoPostResponse.StatusCode == OK", Logger.Verbosity.DEFAULT);

                    using (Stream stream = sUoPostResponse.GetResponseStream())
                    {
                        string response = Util.StreamToString(stream);
                        if (response != null)
                        {
                            // Two reply formats are accepted. A body that starts with exactly this
                            // literal, including the space after the brace, is parsed as JSON into
                            // StateUpdate2Response for status and description. Otherwise the whole
                            // body must parse as an integer. A body that matches neither leaves
                            // the code from the previous poll in place and does not call the
                            // callback.
                            if (response.StartsWith(@"{ ""MepState2"":"))
                            {
                                StateUpdate2Response mepStateResponse = JsonConvert.DeserializeObject<StateUpdate2Response>(response);
                                // The callback runs on the polling thread for every parsed reply,
                                // final or not, before finality is checked.
                                if (statusCallback != null)
                                    statusCallback(mepStateResponse.status, mepStateResponse.description);
                                currentMEPStateCode = mepStateResponse.status;
                                Logger.Log($"sUoPostResponse - mepStateCode: {currentMEPStateCode}, description: {Util.StringValueOrNullStr(mepStateResponse.description)}", Logger.Verbosity.DEFAULT);
                            }
                            else if (int.TryParse(response, out int mepStateCode))
                            {
                                if (statusCallback != null)
                                    statusCallback(mepStateCode, null);
                                currentMEPStateCode = mepStateCode;
                                Logger.Log("sUoPostResponse - mepStateCode: " + currentMEPStateCode, Logger.Verbosity.DEFAULT);
                            }
                        }

                        // Whether a state is final is decided by MEPState.IsFinal. Only -1 and 3
                        // get messages here; any other final code returns with errorMessage still
                        // null, as set above.
                        if (MEPState.IsFinal(currentMEPStateCode))
                        {
                            if (currentMEPStateCode == -1)
                                errorMessage = ISDSResources.Error_Auth_MEP_StatusCheck_NotRecognized;
                            else if (currentMEPStateCode == 3)
                                errorMessage = ISDSResources.Error_Auth_MEP_StatusCheck_DeniedOrExpired;
                            return currentMEPStateCode;
                        }
                        else
                            statusUpdateCheckStrategy.UpdateDelay();
                    }

                    // The wait budget is checked after each non-final 200 reply. When it is
                    // exhausted, the loop ends with the timeout message and the last code read.
                    bool canContinueWaiting = statusUpdateCheckStrategy.CanWaitMore();
                    if (!canContinueWaiting)
                    {
                        errorMessage = ISDSResources.Error_Auth_MEP_StatusCheck_Timeout;
                        break;
                    }
                }

                // Reached only through a break, carrying the last parsed code, which is 0 if no
                // state was ever parsed.
                return currentMEPStateCode;
            }
            finally
            {
                // The two unindents here mirror the two indents made at entry.
                Logger.Unindent(1);
                Logger.Log("Sending SRV_StateUpdate requests finished", Logger.Verbosity.DEFAULT);
                Logger.Unindent(1);
            }
        }
        /// <summary>
        /// Turns a Location header into message text. A blank value gives an empty string, and a
        /// value without the fixed prefix is returned unchanged. Otherwise every occurrence of the
        /// prefix is removed, the rest is split on underscores with empty pieces dropped, and each
        /// trimmed piece is Base64-decoded as UTF-8. The decoded pieces are joined in order.
        /// </summary>
        private static string GetLocationFromHeader(string location)
        {
            if (string.IsNullOrWhiteSpace(location)) return string.Empty;

            string magicLocationPrefix = "https://smsnotifications.czebox.cz/mep/landing?_e=";
            if (!location.Contains(magicLocationPrefix)) return location;

            //https://smsnotifications.czebox.cz/mep/landing?_e=104_3a2_e9a_315_35c_120_d53_917_a01_d03_c41_321_133_cefd6_c177&client_id=schrankcz&landing_url=https://www.datovaschranka.cz

            StringBuilder sb = new StringBuilder();

            string e = location.Replace(magicLocationPrefix, string.Empty);

            // For example, a remainder of a__b splits into a and b only; the doubled underscore
            // yields no empty piece.
            string[] parts = e.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string msgPart in parts)
            {
                try
                {
                    // A piece that is not valid Base64 is dropped without notice, so the result
                    // can be partial or empty.
                    sb.Append(Encoding.UTF8.GetString(Convert.FromBase64String(msgPart.Trim())));
                }
                catch (Exception) { }
            }

            return sb.ToString();
        }
        /// <summary>
        /// Returns null when the response or its headers are missing, or when there is no
        /// Set-Cookie header. It returns a non-null but empty collection when every header fails to
        /// parse, which is why callers check both null and Count.
        /// </summary>
        private static CookieCollection GetCookiesFromResponse(HttpWebResponse response)
        {
            CookieCollection cookieCollection = null;

            if (response != null && response.Headers != null)
            {
                string[] cookieHeader = response.Headers.GetValues("Set-Cookie");
                if (cookieHeader != null && cookieHeader.Length != 0)
                {
                    cookieCollection = new CookieCollection();
                    foreach (string header in cookieHeader)
                    {
                        Cookie cookie = Util.CookieFromString(header);
                        if (cookie != null)
                            cookieCollection.Add(cookie);
                    }
                }
            }

            return cookieCollection;
        }
        /// <summary>
        /// Maps an X-sec-logon-status value to a message using exact, case-sensitive matches. Only
        /// SMCH-OTPASS2STEP maps to null, and callers read null as success. A null or unrecognised
        /// value falls through to a message for the method: SMS gives the SMS general text, TOKEN
        /// the token general text, and MEP the unknown-error text.
        /// </summary>
        private static string ParseAuthErrorHeaderToErrorMessage(string authErrorHeader, AuthMethod forAuthMethod)
        {
            if (authErrorHeader != null)
            {
                if (authErrorHeader.Equals("SMCH-OTPASS2STEP"))
                {
                    return null;
                }
                else if (authErrorHeader.Equals("SMCH-OTPASS2INVALCODE"))
                {
                    // Every method other than SMS, including MEP, receives the token wording for
                    // an invalid code.
                    if (forAuthMethod != AuthMethod.SMS) 
                        return ISDSResources.Error_Auth_TokenNotAuthenticated;
                    else
                        return ISDSResources.Error_Auth_SMSNotAuthenticated;
                }
                else if (authErrorHeader.Equals("SMCH-OTPINTDETECT"))
                {
                    return ISDSResources.Error_Auth_OTPIntruderDetected;
                }
                else if (authErrorHeader.Equals("SMCH-OTPPASSWDEXPIRED"))
                {
                    return ISDSResources.Error_Auth_OTPPasswordExpired;
                }
                else if (authErrorHeader.Equals("SMCH-OTPOSMQUICK"))
                {
                    return ISDSResources.Error_Auth_SMSCannotSendQuickly;
                }
                else if (authErrorHeader.Equals("SMCH-OTPBAD-ROLE"))
                {
                    return ISDSResources.Error_Auth_OTPBadRole;
                }
                else if (authErrorHeader.Equals("MEP_MEP_NOT_SENT"))
                {
                    return ISDSResources.Error_Auth_SMSTOTPNotSent;
                }
                else if (authErrorHeader.Equals("MEP_USER_NOT_SET"))
                {
                    return ISDSResources.Error_Auth_MEP_UserIdNotSet;
                }
                else if (authErrorHeader.Equals("MEP_ERROR_CHECK_AUTHCODE"))
                {
                    return ISDSResources.Error_Auth_MEP_LoginCodeFailed;
                }
                else if (authErrorHeader.Equals("MEP_ERROR_USERS"))
                {
                    return ISDSResources.Error_Auth_MEP_UserIdMismatch;
                }
                else if (authErrorHeader.Equals("MEP_ERROR_COOKIE"))
                {
                    return ISDSResources.Error_Auth_MEP_Cookie;
                }
                else if (authErrorHeader.Equals("MEP_ERROR_TIMEOUT"))
                {
                    return ISDSResources.Error_Auth_MEP_Timeout;
                }
                else if (authErrorHeader.Equals("MEP_ERROR"))
                {
                    return ISDSResources.Error_Auth_MEP_Failed;
                }
                else if (authErrorHeader.Equals("MEP_ERROR_NOT_ACCEPTED"))
                {
                    return ISDSResources.Error_Auth_MEP_NotApproved;
                }
                else if (authErrorHeader.Equals("MEP_ERROR_CVSP"))
                {
                    return ISDSResources.Error_Auth_MEP_Canceled;
                }
                else if (authErrorHeader.Equals("MEP_ERROR_NOT_RECOGNIZED"))
                {
                    return ISDSResources.Error_Auth_MEP_StatusCheck_NotRecognized;
                }
            }

            // Reached for a null header and for any value not matched above.
            if(forAuthMethod == AuthMethod.SMS)
                return ISDSResources.Error_Auth_SMSGeneral;
            else if(forAuthMethod == AuthMethod.TOKEN)
                return ISDSResources.Error_Auth_TokenGeneral;
            return ISDSResources.Error_Auth_Unknown;
        }

        /// <summary>
        /// Target type for JsonConvert in the status poll. status becomes the state code passed to
        /// the callback, while description goes only to the callback and the log.
        /// </summary>
        public class StateUpdate2Response 
        {
            public int status { get; set; }
            public string description { get; set; }
        }
    }
}
