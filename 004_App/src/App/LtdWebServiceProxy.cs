/*
 * Wraps the generated LTDWebService client: every request gets the stored user's credentials, an
 * optional trace header and any extra headers, and WSRequestAgent is told about each request and
 * successful response. The user should be set through Login or SetCurrentUser before calls,
 * because GetWebRequest reads it each time. RetrieveVersionInfo probes the service, following
 * redirects by changing ServiceUrl and recursing, and leaves the outcome in Available, VersionInfo
 * or UnavailablityReason.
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



namespace App
{
	internal class LtdWebServiceProxy: global::LoginAgent.LTDWSReference.LTDWebService
	{
		private global::Dalvavia.Generators.Traceparent traceparent;
		private CurrentUserData currentUser;
		private WebHeaderCollection additionalHeaders;
		
		private bool available; 
		private string unavailablityReason;
		private string versionInfo;
		/// <summary>
		/// Shared by the recursive RetrieveVersionInfo calls of one probe and null between probes.
		/// </summary>
		private HashSet<string> redirectTargets;

		/// <summary>
		/// Null from the start of each request until a response arrives; a failed call leaves it
		/// null.
		/// </summary>
		public WebResponse LastResponse;

        public LtdWebServiceProxy()
			: base()
		{
		}

		public bool Available 
		{ 
			get {return available;} 
			private set {available = value;} 
		}

		public string UnavailablityReason 
		{ 
			get {return unavailablityReason;} 
			private set {unavailablityReason = value;} 
		}

		public string VersionInfo 
		{ 
			get {return versionInfo;} 
			private set {versionInfo = value;} 
		}


		
		public void SetCurrentUser(CurrentUserData user)
		{
			currentUser = user;
			if(currentUser != null) {    
                Credentials = new NetworkCredential(currentUser.UserName, Util.StringOrEmpty(currentUser.Password));
            }
		}

		/// <summary>
		/// The new CurrentUserData replaces any earlier user; with an empty userName, Credentials
		/// keep their previous value but the login type is still set.
		/// </summary>
		public void Login(string userName, string password, CurrentUserData.LoginType loginType, AppLogin appLogin)
		{
		    currentUser = new CurrentUserData(DataReader.ReadInt32(4844) != 0);    
			currentUser.AssociateWithAppLogin(appLogin,null);
			if(!string.IsNullOrEmpty(userName)) {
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

		public void SetTraceparent(Dalvavia.Generators.Traceparent value)
		{
		    traceparent = value;
		}

		protected override WebRequest GetWebRequest(Uri uri)
		{
			LastResponse = null;
			WebRequest result = base.GetWebRequest(uri);

			if(traceparent != null) {
				result.Headers.Add(PackedStringReader.ReadString(2163), traceparent.ToString());
			}

		    // Called after the trace header is added; WSRequestAgent then receives the finished
		    // request.
		    WebServiceUtils.ConfigureWebRequest(result, currentUser, additionalHeaders);
            WSRequestAgent.WsRequestExecuting(result);

			return result;
		}

		protected override WebResponse GetWebResponse(WebRequest request)
		{
			try {
				LastResponse = base.GetWebResponse(request);
                // Extra headers are dropped only after a successful response, so they remain for a
                // retry when the call throws.
                if(additionalHeaders != null) {
                    additionalHeaders.Clear();
                }
				WSRequestAgent.WsResponseReceived(request, null);

				return LastResponse;
			} 
			catch(Exception e) {
				// The exception is logged and rethrown unchanged; WsResponseReceived is not called
				// for a failed request.
				Logger.Log(PackedStringReader.ReadString(4389) + e.ToString(), (Logger.Verbosity)DataReader.ReadInt32(4848));
				throw;
			}
		}

		/// <summary>
		/// Returns the version text or null; after redirects, ServiceUrl is left pointing at the
		/// last location followed.
		/// </summary>
		public string RetrieveVersionInfo()
		{
			Logger.Log(PackedStringReader.ReadString(4458), (Logger.Verbosity)DataReader.ReadInt32(4852));
			Logger.Indent(DataReader.ReadInt32(4856));
			// Set only by the call that creates redirectTargets, so only the outermost call
			// discards it.
			bool ownsRedirects = false;
			try {
				VersionInfo = GetVersionInfo();
				// An empty answer leaves Available unchanged here but is still stored and
				// returned.
				if (!string.IsNullOrEmpty(VersionInfo)) {
					Logger.Log(PackedStringReader.ReadString(4499), (Logger.Verbosity)DataReader.ReadInt32(4860));
					Available = true;
				}
				return VersionInfo;
			}
			catch(Exception e) {
				var webEx = e as System.Net.WebException;
				if(webEx != null) {
					var webRsp = webEx.Response as HttpWebResponse;
					// A fixed fallback code stands in when the error has no HTTP response.
					var code = (int) (webRsp == null ? (HttpStatusCode)DataReader.ReadInt32(4868) : webRsp.StatusCode);
					Logger.Log(string.Format(PackedStringReader.ReadString(4618), code), (Logger.Verbosity)DataReader.ReadInt32(4872));
					if (code == DataReader.ReadInt32(4876) || code == DataReader.ReadInt32(4880) || code == DataReader.ReadInt32(4884)) {
						var newLocation = webEx.Response.Headers[PackedStringReader.ReadString(4703)];
						if (!string.IsNullOrEmpty(newLocation)) {
							// A relative location is resolved against the scheme, host and port of the
							// current ServiceUrl; if that URL cannot be parsed, the location is
							// used unchanged.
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
							// A location seen earlier in the same probe is refused, which ends a
							// redirect loop and records the error message instead.
							if (redirectTargets.Add(newLocation)) {
								Logger.Log(PackedStringReader.ReadString(4730) + Util.StringValueOrNullStr(newLocation) + PackedStringReader.ReadString(4777), (Logger.Verbosity)DataReader.ReadInt32(4888));
								ServiceUrl = newLocation;
								// Each hop adds one nested call; its result is returned unchanged
								// and its finally runs first.
								return RetrieveVersionInfo();
							}
						}
					}
				}
				else {
					Logger.Log(string.Format(PackedStringReader.ReadString(1927), e), (Logger.Verbosity)DataReader.ReadInt32(4892));
				}
				// Available is not touched on failure, so an earlier success still reads as
				// available.
				UnavailablityReason = e.Message;
			}
			finally {
				Logger.Unindent(DataReader.ReadInt32(4896));
				if (ownsRedirects) {
					redirectTargets = null;
				}
				Logger.Log(PackedStringReader.ReadString(4812), (Logger.Verbosity)DataReader.ReadInt32(4900));
			}
			return null;
		}
	}
}
