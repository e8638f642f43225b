/*
 * Sends form data to a server and handles the authentication it asks for, then stores the response
 * in the form data. AuthenticateAndSend prompts for credentials through a shared login dialog,
 * sends through SendClientData and inspects either an HttpWebResponse or a WinINETResponse. On a
 * failed status it reads WWW-Authenticate to choose a new AuthMethod and calls itself again, until
 * the request succeeds or the user cancels. The other methods probe a URL to guess its AuthMethod
 * (DetectAuthMethod, ResolveAuthMethod), end sessions in the background after SMS or TOKEN logins
 * (SendCookiesInBackground, TouchURL, AcceptCertificateValidation), and post an error reply that
 * cancels a task (SendCancelResponse).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using QuameLor.Core.PELDERIA;
using QuameLor.Core.Logging;
using QuameLor.Core.WinInet;
using SBHTTPSClient;
using QuameLor.Core.Properties;
using SBX509;

namespace QuameLor.Core.CustomUrlScheme
{
    public partial class CertificateRequestHandler
    {
        private static bool AuthenticateAndSend(FormSendData data, IWin32Window parent, bool showDialog = true,
            bool flowFail = false)
        {
            
            WebResponse webResponse;
            // RequireAuth is true only when the caller flags a failed flow and the method is BASIC
            // or NTLM; then no dialog is shown and the flag is handed to SendClientData instead.
            // Every recursive call below leaves flowFail false, so only the outermost call can set
            // it.
            bool RequireAuth = flowFail && (data.auth == AuthMethod.BASIC || data.auth == AuthMethod.NTLM);

            if (!RequireAuth && data.auth != AuthMethod.NONE && data.auth != AuthMethod.ERROR)
            {
                // A new dialog is built on first use or when showDialog is true; retries pass
                // showDialog false, so the same dialog instance is reused with the updated data.
                if (loginDialog == null || showDialog)
                {
                    loginDialog = new ServiceLoginDlg(data) { ShowInTaskbar = true };
                }
                else
                {
                    loginDialog.SetSendData(data);
                }

                Logger.Log("User prompted for their credentials.");
                if (loginDialog.ShowDialog(parent) != DialogResult.OK) {
                    Logger.Log("User cancelled action.");
                    return false;
                }
                data.AuthUsername = loginDialog.Username;
                data.AuthPassword = loginDialog.Password;
                data.AuthCertificate = loginDialog.Certificate;
                data.LoginSetByUser = true;

                // For SMS and TOKEN the dialog supplies a replacement FormSendData, and everything
                // after this works on that object, not on the one that just received the
                // credentials.
                if (data.auth == AuthMethod.SMS || data.auth == AuthMethod.TOKEN)
                {
                    data = loginDialog.NewSendData;
                }
            }

            webResponse = SendClientData(data, null, RequireAuth);

            if (webResponse == null)
            {
                data.Status = HttpStatus.HttpNotOkay;
                // A null response with a certificate set is treated as a certificate failure:
                // after the message the call recurses with showDialog false, so the user picks
                // credentials again in the existing dialog.
                if (data.AuthCertificate != null)
                {
                    // This means that transaction failed because of certificate.
                    Logger.Log("Authentication via certificate failed. Re-trying without cert.");
                    Util.ShowMessage(parent, Resources.Error_RemoteLogin_Cert, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return AuthenticateAndSend(data, parent, false);
                }

                // ERROR returns at once and keeps its value; every other null-response path falls
                // through to reset the method to UNKNOWN before returning false.
                if (data.auth == AuthMethod.ERROR)
                {
                    Util.ShowMessage(parent, string.Format(Resources.Error_RemoteLogin_ConnectionError, (data.OutputRaw ?? string.Empty)), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                else if (data.auth != AuthMethod.NONE)
                {
                    Util.ShowMessage(parent, string.Format(Resources.Error_RemoteLogin_ConnectionError, RequestError ?? string.Empty), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if(!string.IsNullOrEmpty(RequestError))
                {
                    Util.ShowMessage(parent, RequestError, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                data.auth = AuthMethod.UNKNOWN;
                return false;
            }
            if (webResponse is HttpWebResponse httpWebResponse)
            {
                Logger.Log("Response status code:" + httpWebResponse.StatusCode);
                data.Status = new HttpStatus((int)httpWebResponse.StatusCode, httpWebResponse.StatusDescription);
                // Any status other than 200 leads to another attempt unless the user answers No.
                // With NONE no question is asked, because no credentials were entered.
                if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                {
                    if (data.auth != AuthMethod.NONE)
                    {
                        if (Util.ShowMessage(parent, string.Format(Resources.Error_RemoteLogin_Basic_Prompt, httpWebResponse.StatusCode.ToString()), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                        {
                            return false;
                        }
                    }
                    if (httpWebResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        string headerAuthMethod = httpWebResponse.GetResponseHeader("WWW-Authenticate");
                        if (headerAuthMethod != null)
                        {
                            headerAuthMethod = headerAuthMethod.ToLower();
                            // The header is lowercased first, so "Basic", "NTLM" and "Negotiate"
                            // match in any case. Basic is checked first, so a header listing both
                            // Basic and NTLM gives BASIC.
                            if (headerAuthMethod.Contains("basic"))
                            {
                                string realm = Util.GetRealm(headerAuthMethod);
                                // A basic realm that contains "xml" switches to certificate login
                                // and retries at once, skipping the reset at the end of this
                                // branch.
                                if (realm != null && realm.Contains("xml"))
                                {
                                    data.auth = AuthMethod.CERT;
                                    return AuthenticateAndSend(data, parent, false, false);
                                }
                                data.auth = AuthMethod.BASIC;
                            }
                            else if (headerAuthMethod.Contains("ntlm") || headerAuthMethod.Contains("negotiate"))
                            {
                                data.auth = AuthMethod.NTLM;
                            }
                        }
                        if (data.auth == AuthMethod.NONE || data.auth == AuthMethod.ERROR)
                        {
                            data.auth = AuthMethod.UNKNOWN;
                        }
                    }
                    else
                    {
                        // A non-401 failure resets the method before the retry. A 401 without a
                        // recognised scheme keeps the current method, unless that method is NONE or ERROR.
                        data.auth = AuthMethod.UNKNOWN;
                    }

                    // The retry loop has no counter: it ends only when the server answers 200, the
                    // user cancels the dialog or answers No, or the response is null or of another
                    // type.
                    return AuthenticateAndSend(data, parent, false, false);
                }
                else
                {
                    if (data.auth == AuthMethod.SMS || data.auth == AuthMethod.TOKEN)
                    {
                        SendCookiesInBackground(data);
                    }
                    data.nRetCode = (int)httpWebResponse.StatusCode;
                    // Only the first value of each header is kept, as "Name: value\r\n", appended
                    // to whatever sHeadersOut already holds.
                    for (int i = 0; i < webResponse.Headers.Count; i++)
                    {
                        var da = webResponse.Headers.GetKey(i);
                        data.sHeadersOut += da + ": " + webResponse.Headers.GetValues(i)[0] + "\r\n";
                    }
                    data.SetOutput(webResponse.GetResponseStream());

                    return true;
                }
            }
            if (webResponse is WinINETResponse httpWebResponse2)
            {
                Logger.Log("Response status code:" + httpWebResponse2.Status.Code);
                data.Status = httpWebResponse2.Status;
                if (httpWebResponse2.Status.Code != 200)
                {
                    // Unlike the HttpWebResponse branch, a failed login here only shows an OK
                    // message, and only if a username was entered; the Yes/No question is asked
                    // further down, only for statuses other than 401.
                    if (data.auth != AuthMethod.NONE)
                    {
                        //Show message only if username was specified by user
                        if (!string.IsNullOrEmpty(data.AuthUsername))
                        {
                            Util.ShowMessage(parent, string.Format(Resources.Error_RemoteLogin_Basic, httpWebResponse2.Status.Code), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    if (httpWebResponse2.Status.Code == (int)HttpStatusCode.Unauthorized) //401
                    {
                        string headerAuthMethod = httpWebResponse2.GetResponseHeader("WWW-Authenticate");
                        if (headerAuthMethod != null)
                        {
                            headerAuthMethod = headerAuthMethod.ToLower();
                            // This branch has no realm check, so a basic challenge never switches
                            // to CERT here.
                            if (headerAuthMethod.Contains("basic"))
                            {
                                data.auth = AuthMethod.BASIC;
                            }
                            else if (headerAuthMethod.Contains("ntlm") || headerAuthMethod.Contains("negotiate"))
                            {
                                data.auth = AuthMethod.NTLM;
                            }
                        }
                        if (data.auth == AuthMethod.NONE || data.auth == AuthMethod.ERROR)
                        {
                            data.auth = AuthMethod.UNKNOWN;
                        }
                    }
                    else
                    {
                        if (Util.ShowMessage(parent, string.Format(Resources.Error_RemoteLogin_Basic_Prompt, httpWebResponse2.Status.Code), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                        {
                            return false;
                        }
                        data.auth = AuthMethod.UNKNOWN;
                    }

                    return AuthenticateAndSend(data, parent, false, false);
                }
                else
                {
                    if (data.auth == AuthMethod.SMS || data.auth == AuthMethod.TOKEN)
                    {
                        SendCookiesInBackground(data);
                    }
                    data.nRetCode = httpWebResponse2.Status.Code;
                    if (!string.IsNullOrEmpty(httpWebResponse2.ResponseHeaders))
                    {
                        // Raw header lines are split on '\n', and each line on the tokenizer
                        // character: the first piece becomes the name and the second the value,
                        // any further pieces are dropped, and a line without the character is kept
                        // whole.
                        string[] lines = httpWebResponse2.ResponseHeaders.Split(new char[1] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        char[] tokenizer = new char[1] { '\u0081' };

                        for (int j = 0; j < lines.Length; j++)
                        {
                            string[] keyvalue = lines[j].Split(tokenizer, StringSplitOptions.RemoveEmptyEntries);
                            if (keyvalue.Length > 1)
                            {
                                data.sHeadersOut += keyvalue[0] + ": " + keyvalue[1] + "\r\n";
                            }
                            else
                            {
                                data.sHeadersOut += keyvalue[0] + "\r\n";
                            }
                        }
                    }
                    data.SetOutput(httpWebResponse2.ResponseData);

                    return true;
                }
            }
            // A response of any other type returns false without changing auth or Status.
            return false;
        }

        /// <summary>
        /// Starts a logout request for each session found in the cookies and returns at once,
        /// without waiting for the worker or reading its result.
        /// </summary>
        private static void SendCookiesInBackground(FormSendData sendData)
        {
            if (sendData == null || (sendData.Cookies == null || sendData.Cookies.Count == 0))
            {
                return;
            }
            BackgroundWorker logout = new BackgroundWorker();
            logout.DoWork += delegate
            {
                // The regex captures the path segment just before "/without-shell"; for a cookie
                // value "/abc/without-shell" the capture is "abc" and the URL becomes RespUrl +
                // "/abc/x/o/?operation=logout".
                Regex regex = new Regex("/([^/]*)/without-shell");
                foreach (KeyValuePair<string, Cookie> cookie in sendData.Cookies)
                {
                    // Only cookies whose key contains BaseUrl are looked at; a cookie whose value
                    // does not match the pattern is skipped.
                    if (cookie.Key.Contains(sendData.BaseUrl))
                    {
                        Match match = regex.Match(cookie.Value.Value);
                        if (match.Success)
                        {
                            string fsid = match.Groups[1].Value;
                            string logoutUrl = sendData.RespUrl + "/" + fsid + "/x/o/?operation=logout";
                            Logger.Log("Stopping TCS session.");
                            // The RetCodes result is ignored here; a failed logout is visible only
                            // in the log lines that TouchURL writes.
                            TouchURL(logoutUrl);
                        }
                    }
                }
            };
            logout.RunWorkerAsync();
        }

        /// <summary>
        /// Sends a POST request to the given URL
        /// </summary>
        /// <returns>The authentication the server requires, or ConnectionError if an SSL error occurred while sending the request</returns>
        private static RetCodes TouchURL(string url)
        {
            TElHTTPSClient httpsclient = new TElHTTPSClient();
            httpsclient.OnCertificateValidate += AcceptCertificateValidation;
            httpsclient.SSLEnabled = true;
            httpsclient.UseCompression = false;
            httpsclient.HTTPVersion = SBHTTPSConstants.TSBHTTPVersion.hvHTTP11;
            // Errors reported by the client are only written to the console; the outcome still
            // comes from the status code or the exceptions caught below.
            httpsclient.OnError += delegate (object sender, int errorCode, bool fatal, bool remote) 
            {
                Console.WriteLine(errorCode);
            };
            try
            {
                httpsclient.Post(url, "");
                Logger.Log("StatusCode: " + httpsclient.ServerStatusCode);
                // Example: a 401 whose WWW-Authenticate entry mentions Basic gives AuthBasic, a
                // 401 with any other or no challenge gives AuthUnknown, and any status other than
                // 200 or 401 also gives AuthUnknown.
                switch (httpsclient.ServerStatusCode)
                {
                    case 200:
                        return RetCodes.AuthNoAuth;
                    case 401:
                        IEnumerator hashEnum = httpsclient.ResponseHeaders.GetEnumerator();
                        {
                            while (hashEnum.MoveNext())
                            {
                                // Each entry is tested through its ToString text, so the header
                                // name and the word "basic" are both searched in that text; the
                                // name test is case-sensitive, the "basic" test is not.
                                string header = hashEnum.Current.ToString();
                                if (header.Contains("WWW-Authenticate"))
                                {
                                    if (header.ToLower().Contains("basic"))
                                    {
                                        return RetCodes.AuthBasic;
                                    }
                                }
                            }
                        }
                        return RetCodes.AuthUnknown;
                    default:
                        return RetCodes.AuthUnknown;
                }
            }
            catch (SBSSLCommon.EElSSLError ex)
            {
                Logger.Log("SSLError: " + ex.Message);
                return RetCodes.ConnectionError;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: " + ex.Message);
                return RetCodes.AuthCert;
            }
        }

        /// <summary>
        /// Guesses the AuthMethod of data.sUrl with one GET and writes it into data.auth: NONE on
        /// 200, CERT on TLS-level failures, the ResolveAuthMethod result when an HTTP error
        /// response is available, and ERROR otherwise, with the error message stored as output.
        /// </summary>
        private static void DetectAuthMethod(ref FormSendData data)
        {
            try
            {
                HttpWebRequest submitLogin = (HttpWebRequest)WebRequest.Create(data.sUrl);
                submitLogin.Method = "GET";

                WebRequest testWebRequest = Util.ApplyProxy(submitLogin);

                HttpWebResponse response = (HttpWebResponse)submitLogin.GetResponse();
                // A response that comes back without an exception but with a status other than 200
                // leaves the try block and ends as ERROR.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    data.auth = AuthMethod.NONE;
                    return;
                }                
            }
            catch (WebException webEx)
            {
                // Secure channel, trust and send failures are all read as a server that wants a
                // client certificate.
                if (webEx.Status == WebExceptionStatus.SecureChannelFailure ||
                   webEx.Status == WebExceptionStatus.TrustFailure ||
                   webEx.Status == WebExceptionStatus.SendFailure)
                {
                    data.auth = AuthMethod.CERT;
                    return;
                }
                else if (webEx.Response is HttpWebResponse errorResponse)
                {
                    data.auth = ResolveAuthMethod(errorResponse);
                    return;
                }
                else
                {
                    data.SetOutput(webEx.Message);
                }
            }
            catch (Exception e)
            {
                // A WebException wrapped in another exception is unwrapped so its HTTP response
                // can still decide the method; without one, the outer message is stored and the
                // method becomes ERROR.
                if (e.InnerException is WebException)
                {
                    WebException webEx = (WebException)e.InnerException;
                    if (webEx.Response is HttpWebResponse innerResponse)
                    {
                        data.auth = ResolveAuthMethod(innerResponse);
                        return;
                    }
                }
                data.SetOutput(e.Message);
            }
            data.auth = AuthMethod.ERROR;
        }

        /// <summary>
        /// Maps an HTTP error response to an AuthMethod: 403 gives BASIC; 401 gives NTLM when
        /// WWW-Authenticate mentions ntlm or negotiate in any case, and BASIC otherwise, including
        /// when the header is missing; any other status, such as 500, gives ERROR.
        /// </summary>
        private static AuthMethod ResolveAuthMethod(HttpWebResponse resp)
        {
            if (resp.StatusCode == HttpStatusCode.Forbidden) //403
            {
                return AuthMethod.BASIC;
            }
            else if (resp.StatusCode == HttpStatusCode.Unauthorized) //401
            {
                string headerAuthMethod = resp.GetResponseHeader("WWW-Authenticate");
                if (headerAuthMethod != null) {
                    headerAuthMethod = headerAuthMethod.ToLower();
                    if (headerAuthMethod.Contains("ntlm") || headerAuthMethod.Contains("negotiate")) {
                        return AuthMethod.NTLM;
                    }
                }
                return AuthMethod.BASIC;
            }

            return AuthMethod.ERROR;
        }


        /// <summary>
        /// The server certificate counts as valid only if Windows can build a chain for it with the
        /// default X509Chain policy and the client found it issued to the host requested (no name
        /// mismatch in ErrorCode). Any exception while parsing or building counts as invalid.
        /// </summary>
        private static void AcceptCertificateValidation(object sender, TElX509Certificate Certificate, ref TSBCertificateValidity Validity, ref int ErrorCode)
        {
            bool trusted;
            try
            {
                using (X509Certificate2 certificate = new X509Certificate2(Certificate.CertificateBinary))
                using (X509Chain chain = new X509Chain())
                {
                    // A name mismatch already reported in ErrorCode overrides a chain that builds
                    // successfully.
                    trusted = chain.Build(certificate) && (ErrorCode & (int)System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) == 0;
                }
            }
            catch (Exception)
            {
                trusted = false;
            }
            Validity = trusted ? TSBCertificateValidity.cvOk : TSBCertificateValidity.cvInvalid;
            // ErrorCode is cleared after it has been read, so the decision is carried only by
            // Validity.
            ErrorCode = 0;
        }

        /// <summary>
        /// Posts an "ERR" response for the task's document, saying which client version is running
        /// and the minimum version the task needs, and returns the server's reply; it returns null
        /// without sending when the task or its form data is null.
        /// </summary>
        public static HttpWebResponse SendCancelResponse(PELDERIATask cusTask)
        {
            if (cusTask == null || cusTask.task == null)
            {
                Logger.Log("Cancel response not sent.", Logger.Verbosity.DEFAULT);
                return null;
            }
            Logger.Log("Sending Cancel Response", Logger.Verbosity.DEFAULT);
            FormData currentFormData = cusTask.task;
            XmlElement errElem;
            XmlDocument response = BuildResponseDocument("ERR", currentFormData.DocID, out errElem);
            SetResponseMessage(errElem, "Client Application version is : " + Common.AppVersion + " and the SafeSign version should be " + cusTask.MinVersion + " or higher.");

            // The target URL is BaseUrl and RespUrl joined with no separator added between them.
            return PostXml(currentFormData.BaseUrl + currentFormData.RespUrl, response, null);
        }
    }
}
