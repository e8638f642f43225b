/*
 * Wraps the generated TSPWebService client so every request carries the stored user's credentials,
 * an optional trace header and any extra headers, and so WSRequestAgent hears of each request and
 * each successful response. Login or SetCurrentUser should run first, because GetWebRequest reads
 * the stored user on every call. RetrieveVersionInfo probes the service, follows redirects by
 * rewriting ServiceUrl and calling itself, and leaves the outcome in Available, VersionInfo or
 * UnavailablityReason.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;

using System.Web.Services;
using System.Web.Services.Protocols;

using QuameLor.Core;
using QuameLor.Core.Login;
using QuameLor.Core.Logging;

namespace App {
    internal class LansaTroWebServiceProxy : global::LoginAgent.LansaTroWSReference.TSPWebService {
        /// <summary>
        /// When non-null, GetWebRequest adds its string form as a header to every request made by
        /// this instance.
        /// </summary>
        private global::Dalvavia.Generators.Traceparent traceparent;

        private CurrentUserData currentUser;
        
        /// <summary>
        /// Cleared only after a successful response, so entries stay for the next request if a call
        /// throws.
        /// </summary>
        private WebHeaderCollection additionalHeaders;
        
        private bool available;
        
        private string unavailablityReason;
        
        private string versionInfo;

        /// <summary>
        /// Non-null only during one RetrieveVersionInfo redirect chain; it records every location
        /// already followed so a redirect loop ends.
        /// </summary>
        private HashSet<string> redirectTargets;

        /// <summary>
        /// GetWebRequest resets this to null and only a received response sets it, so after a
        /// failed call it stays null.
        /// </summary>
        public WebResponse LastResponse;                

        public LansaTroWebServiceProxy()
            : base()
        {
        }

        public bool Available {
            get {
                return available;
            }
            private set {
                available = value;
            }
        }
        public string UnavailablityReason {
            get {
                return unavailablityReason;
            }
            private set {
                unavailablityReason = value;
            }
        }
        public string VersionInfo {
            get {
                return versionInfo;
            }
            private set {
                versionInfo = value;
            }
        }

        /// <summary>
        /// Passing null clears the stored user but keeps whatever Credentials were set before.
        /// </summary>
        public void SetCurrentUser(CurrentUserData user) {
            currentUser = user;
            if(currentUser != null) {    
                Credentials = new NetworkCredential(currentUser.UserName, Util.StringOrEmpty(currentUser.Password));
            }
        }

        /// <summary>
        /// Always starts a fresh CurrentUserData; Credentials change only when userName is
        /// non-empty, so an empty name keeps the previous credentials while the login type is still
        /// recorded.
        /// </summary>
        public void Login(string userName, string password, CurrentUserData.LoginType loginType,
                                                      AppLogin appLogin) {
            currentUser = new CurrentUserData(DataReader.ReadInt32(4904) != 0);
            currentUser.AssociateWithAppLogin(appLogin, null);
            if (!string.IsNullOrEmpty(userName)) {
                currentUser.UserName = userName;
                currentUser.Password = password;
                if (string.IsNullOrEmpty(userName)) {
                    Credentials = null;
                } else {
                    Credentials = new NetworkCredential(userName, string.IsNullOrEmpty(password) ? "" : password);
                }
            }
            currentUser.Type = loginType;
        }

        public void SetTraceparent(Dalvavia.Generators.Traceparent value) {
            traceparent = value;
        }

        protected override WebRequest GetWebRequest(Uri uri) {
            LastResponse = null;
            WebRequest result = base.GetWebRequest(uri);

            if (traceparent != null) {
                result.Headers.Add(PackedStringReader.ReadString(2163), traceparent.ToString());
            }

            // Runs after the trace header is added; WSRequestAgent is notified last so it sees the
            // fully configured request.
            WebServiceUtils.ConfigureWebRequest(result, currentUser, additionalHeaders);
            WSRequestAgent.WsRequestExecuting(result);

            return result;
        }

        protected override WebResponse GetWebResponse(WebRequest request) {
            try {
                LastResponse = base.GetWebResponse(request);
                if(additionalHeaders != null) {
                    additionalHeaders.Clear();
                }
                WSRequestAgent.WsResponseReceived(request, null);

                return LastResponse;
            } 
            catch(Exception e) {
                // Logged and rethrown unchanged; WsResponseReceived is skipped on failure and
                // LastResponse stays null.
                Logger.Log(PackedStringReader.ReadString(4849) + e.ToString(), (Logger.Verbosity)DataReader.ReadInt32(4908));
                throw;
            }
        }

        /// <summary>
        /// Returns the version text, or null when the probe fails; if a redirect leads from A to B
        /// and B answers, ServiceUrl ends as B and Available is true.
        /// </summary>
        public string RetrieveVersionInfo() {
            Logger.Log(PackedStringReader.ReadString(4928), (Logger.Verbosity)DataReader.ReadInt32(4912));
            Logger.Indent(DataReader.ReadInt32(4916));
            bool ownsRedirects = false;
            try {
                VersionInfo = GetVersionInfo();
                if (VersionInfo != null) {
                    Logger.Log(PackedStringReader.ReadString(4987), (Logger.Verbosity)DataReader.ReadInt32(4920));
                    Available = true;
                }
                return VersionInfo;
            }
            catch(Exception e) {
                var webEx = e as System.Net.WebException;
                if(webEx != null) {
                    var webRsp = webEx.Response as HttpWebResponse;
                    // Without an HTTP response a fixed fallback code is used, so the comparison
                    // below still runs.
                    var code = (int) (webRsp == null ? (HttpStatusCode)DataReader.ReadInt32(4928) : webRsp.StatusCode);
                    Logger.Log(string.Format(PackedStringReader.ReadString(4618), code), (Logger.Verbosity)DataReader.ReadInt32(4932));
                    // Only these three codes lead to following a new location; any other code
                    // falls through to recording the message.
                    if (code == DataReader.ReadInt32(4936) || code == DataReader.ReadInt32(4940) || code == DataReader.ReadInt32(4944)) {
                        var newLocation = webEx.Response.Headers[PackedStringReader.ReadString(4703)];
                        if (!string.IsNullOrEmpty(newLocation)) {
                            // Relative redirect targets get the scheme, host and port of the current
                            // ServiceUrl; if parsing fails, the header value is used as it is.
                            if (newLocation.StartsWith(PackedStringReader.ReadString(4720))) {
                                try {
                                    var u = new Uri(ServiceUrl);
                                    newLocation = u.Scheme + PackedStringReader.ReadString(4723) + u.Authority + newLocation;
                                }
                                catch (Exception) {}
                            }
                            if (redirectTargets == null) {
                                redirectTargets = new HashSet<string>();
                                ownsRedirects = true;
                            }
                            // Add returns false for a location already followed: starting at A,
                            // redirects to B and then to A are followed, but the next one back to
                            // B is refused.
                            if (redirectTargets.Add(newLocation)) {
                                Logger.Log(PackedStringReader.ReadString(5117) + Util.StringValueOrNullStr(newLocation) + PackedStringReader.ReadString(4777), (Logger.Verbosity)DataReader.ReadInt32(4948));
                                ServiceUrl = newLocation;
                                // The nested call's result is returned as is; its finally runs
                                // before this one's, keeping Indent and Unindent paired.
                                return RetrieveVersionInfo();
                            }
                        }
                    }
                }
                else {
                    Logger.Log(string.Format(PackedStringReader.ReadString(1927), e), (Logger.Verbosity)DataReader.ReadInt32(4952));
                }
                // Reached for non-web errors, unmatched codes, a missing location and repeated
                // locations; Available is left as it was.
                UnavailablityReason = e.Message;
            }
            finally {
                Logger.Unindent(DataReader.ReadInt32(4956));
                // Nested calls leave the set alone; the outermost call discards it so the next
                // probe starts with an empty history.
                if (ownsRedirects) {
                    redirectTargets = null;
                }
                Logger.Log(PackedStringReader.ReadString(5174), (Logger.Verbosity)DataReader.ReadInt32(4960));
            }
            return null;
        }
    }
}                    
