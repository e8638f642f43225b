/*
 * Sends data to web endpoints over HTTP and turns parsed form requests into replies.
 * ProcessFormData is the entry point: it checks the concrete FormData subtype and passes it to one
 * handler. For ACTIVE_X and NATIVE_MESSAGE that handler builds a reply string; for any other mode
 * it posts the reply to a server and returns the HttpWebResponse. Get and Post both run through
 * _HttpRequest, which either hands off to WinINET or builds an HttpWebRequest with headers,
 * credentials, a client certificate and cookies. The shared static requestError is cleared at the
 * start of each _HttpRequest call and set on failure, so callers should read it right after the
 * call.
 */
#region Includes
using System;
using System.Security.Cryptography.X509Certificates;
using QuameLor.Core.CNG;
using System.Windows.Forms;
using QuameLor.Core.UI;
using Signer.Core;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.CustomUrlScheme.UI;
using System.IO;
using Dalvavia.Util;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using QuameLor.Core.WinInet;
using QuameLor.Core.LoadingDialog;
using System.IO.Compression;
using QuameLor.Com.SignatureCertificateSelector;
using Signer.Core.UI;
#endregion
namespace QuameLor.Core.CustomUrlScheme
{
	#region Http communication

	#region Send custom url
	public partial class CUS
	{
		/// <summary>
		/// Maps a result to the "status" attribute, writing ERROR as "exception". Any other enum
		/// value leaves the element unchanged, and a null element is ignored.
		/// </summary>
		private static void AppendStatus(XmlElement e, AppResponseResult status)
		{
			if (e == null) return;
			switch (status)
			{
				case AppResponseResult.OK:
					e.SetAttribute("status", "ok");
					break;
				case AppResponseResult.CANCEL:
					e.SetAttribute("status", "cancel");
					break;
				case AppResponseResult.ERROR:
					e.SetAttribute("status", "exception");
					break;
			}
		}

		/// <summary>
		/// Sets status to "exception" whatever string is passed. The string, when not null or
		/// empty, is stored in the "time" attribute.
		/// </summary>
		private static void AppendStatus(XmlElement el, string status)
		{
			if (el == null) return;
			el.SetAttribute("status", "exception");
			if (!string.IsNullOrEmpty(status))
				el.SetAttribute("time", status);
		}

		/// <summary>
		/// Posts an XML document as the request body and returns the server's response. On error it
		/// returns the response carried by a WebException, or null.
		/// </summary>
		private static HttpWebResponse CustomUrlRequest(string url, XmlDocument req, CookieCollection cookies)
		{

			try
			{
				var urih = new Uri(url);
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urih);
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded; cSet= UTF-8";
				request.UserAgent = Common.AppUserAgent;

				Util.ApplyProxy(request);
				HttpWebResponse res;

				// Cookies are bound to the target URI. If adding them throws, the request is sent
				// with no cookies at all.
				if (cookies != null)
				{
					try
					{
						CookieContainer mycontainer = new CookieContainer();
						mycontainer.Add(urih, cookies);
						request.CookieContainer = mycontainer;
					}
					catch (Exception)
					{
						// pass
					}
				}

				// Disposing the writer closes the request stream. That must happen before
				// GetResponse, or the body is not complete when the request is sent.
				using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
				{
					req.Save(writer);
				}
				// GetResponse throws a WebException for error status codes such as 404, so those
				// responses are returned from the catch block below.
				res = (HttpWebResponse)request.GetResponse();

				if (res != null)
				{
					Logger.Log("Received HTTP Response " + res.StatusCode,
						Logger.Verbosity.DEFAULT);
				}
				return res;
			}
			catch (Exception e)
			{
				Logger.Log("Exception sending data by HTTP auth catch " + e.ToString(),
					Logger.Verbosity.DEFAULT);

				// On failure, the caller gets the response carried by the WebException or by an
				// inner WebException. Any other failure returns null.
				if (e is WebException)
					return (HttpWebResponse)((e as WebException).Response);
				else if (e.InnerException is WebException)
					return (HttpWebResponse)(e.InnerException as WebException).Response;

				return null;
			}
		}

		/// <summary>
		///     Gets a custom URL by HTTP via GET and get the response
		/// </summary>
		/// <param name="url"></param>
		/// <param name="headers">In Format (HTTPHEADER\n[ ])*   E.g "Authentication: Basic\nContent-Type: text/xml;charset=utf-8\n"</param>
		/// <param name="cookies"></param>
		/// <param name="user"></param>
		/// <param name="pass"></param>
		/// <param name="ntlm">Is this ntlm? If so, user is the Domain and pass is the password</param>
		/// <param name="authCert">Is a client cert required for auth - if so, set this. Otherwise, leave null.</param>
		/// <param name="otpToken">One Time Password Token - used if required. Otherwise, leave null</param>
		/// <returns></returns>
		public static WebResponse Get(string url, string headers, CookieCollection cookies, string user, string pass,
			bool ntlm, X509Certificate2 authCert = null, string otpToken = null, bool bAllowRedirect = true,
			bool useWinInet = false, int timeoutSeconds = -1)
		{
			return _HttpRequest("GET", url, null, headers, cookies, user, pass, ntlm, authCert, otpToken, bAllowRedirect, useWinInet, timeoutSeconds);
		}

		/// <summary>
		///     Gets a custom URL by HTTP via POST and get the response
		/// </summary>
		/// <param name="url"></param>
		/// <param name="data"></param>
		/// <param name="headers">In Format (HTTPHEADER\n[ ])*   E.g "Authentication: Basic\nContent-Type: text/xml;charset=utf-8\n"</param>
		/// <param name="cookies"></param>
		/// <param name="user"></param>
		/// <param name="pass"></param>
		/// <param name="ntlm">Is this ntlm? If so, user is the Domain and pass is the password</param>
		/// <param name="authCert">Is a client cert required for auth - if so, set this. Otherwise, leave null.</param>
		/// <param name="otpToken">One Time Password Token - used if required. Otherwise, leave null</param>
		/// <returns></returns>
		public static WebResponse Post(string url, byte[] data, string headers, CookieCollection cookies, string user, string pass, bool ntlm, X509Certificate2 authCert = null, string otpToken = null, bool bAllowRedirect = true, bool useWinInet = false, int timeoutSeconds = -1)
		{
			return _HttpRequest("POST", url, data, headers, cookies, user, pass, ntlm, authCert, otpToken, bAllowRedirect, useWinInet, timeoutSeconds);
		}

		/// <summary>
		/// Shared body of Get and Post. It returns the server response, or the response attached to
		/// a failure, or null when there is none. The Logger indent added here is always undone in
		/// the finally block.
		/// </summary>
		private static WebResponse _HttpRequest(string httpMethod, string url, byte[] data,
			string headers, CookieCollection cookies, string user, string pass,
			bool ntlm, X509Certificate2 authCert = null, string otpToken = null, bool bAllowRedirect = true,
			bool useWinInet = false, int timeoutSeconds = -1)
		{
			Util.CheckInitialized();
			try
			{
				Logger.Indent();
				// Cleared on each call so a stale message from an earlier request is never
				// reported.
				requestError = null;
				if (useWinInet)
				{
					// The WinINET path uses only the method, URL, data, headers, user and
					// password. Cookies, timeout, redirect setting, client certificate, NTLM and
					// OTP are not passed on.
					var webResponse = WinINET.Request(httpMethod, url, data, headers, user, pass, out requestError);
					return webResponse;
				}

				Uri uri = new Uri(url);
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
				request.Method = httpMethod;
				request.UserAgent = Common.AppUserAgent;
				// Set for every method. A request without data declares a length of 0.
				request.ContentLength = (data != null) ? data.Length : 0;
				request.AllowAutoRedirect = bAllowRedirect;

				// A value of zero or less keeps the library default timeout; for example, 30
				// becomes 30000 ms.
				if(timeoutSeconds > 0)
					request.Timeout = timeoutSeconds * 1000;

				Util.ApplyProxy(request);

				if (!string.IsNullOrEmpty(headers))
				{
					char[] delimiters = { '\n' };
					// TrimStart with an empty array trims whitespace, so the space after the colon
					// is removed.
					char[] trimchars = { };

					// Each line is split at its first colon only, so values that contain colons
					// stay whole. For "Content-Type: text/xml", the name is "Content-Type" and the
					// value " text/xml". Lines without a colon, and lines like "X:" with an empty
					// value, are skipped.
					foreach (var currentHeader in headers.Split(delimiters, StringSplitOptions.RemoveEmptyEntries))
					{
						var headval = currentHeader.Split(new[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
						if (headval != null && headval.Length > 1)
							Util.SetRequestHeader(ref request, headval[0], headval[1].TrimStart(trimchars));
					}
				}

				// No credentials are attached when user is null or empty, even if a password or
				// OTP is given.
				if (!string.IsNullOrEmpty(user))
				{
					if (ntlm)
					{
						System.Net.ICredentials credentials =
							new System.Net.NetworkCredential(user, pass);
						request.Credentials = credentials;
					}
					else
					{
						// The OTP is appended directly to the password with no separator. For
						// example, user "a", password "p" and OTP "123" give "a:p123" before
						// Base64 encoding. A null password becomes an empty string.
						string authval = user + ":" + Util.StringOrEmpty(pass);
						if (otpToken != null)
							authval += otpToken;

						request.Headers.Add("Authorization", "Basic "
							+ Convert.ToBase64String(
							System.Text.Encoding.UTF8.GetBytes(authval)));
					}
				}

				if (authCert != null)
				{
					// Replaces any existing collection with this single certificate, for TLS
					// client authentication.
					request.ClientCertificates = new System.Security.Cryptography.X509Certificates.X509CertificateCollection() { authCert };
				}

				// As in CustomUrlRequest, a failure while adding cookies is swallowed and the
				// request goes without them.
				if (cookies != null)
				{
					try
					{
						CookieContainer mycontainer = new CookieContainer();
						mycontainer.Add(uri, cookies);
						request.CookieContainer = mycontainer;
					}
					catch (Exception)
					{
						// pass
					}
				}

				// A body is written only for POST; data passed with GET is ignored. For POST
				// without data, the stream is opened and closed empty to match the ContentLength
				// of 0.
				if ("POST".Equals(httpMethod, StringComparison.OrdinalIgnoreCase))
				{
					if (data != null)
						request.GetRequestStream().Write(data, 0, data.Length);
					else
						using (Stream stream = request.GetRequestStream()) { }
				}

				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				if (response == null)
					Logger.Log("Response was NULL", Logger.Verbosity.DEFAULT);
				else
					Logger.Log("Received HTTP Response " + response.StatusCode.ToString(),
						Logger.Verbosity.DEFAULT);

				return response;
			}
			catch (Exception e)
			{
				Logger.Log("Exception sending data by HTTP " + httpMethod + " catch " + e.ToString(),
					Logger.Verbosity.DEFAULT);
				// Kept so callers can read the failure message even when an error response is
				// returned.
				requestError = e.Message;
				if (e is WebException)
					return (HttpWebResponse)((e as WebException).Response);
				else if (e.InnerException is WebException)
					return (HttpWebResponse)(e.InnerException as WebException).Response;

				return null;
			}
			finally
			{
				Logger.Unindent();
			}
		}

		#endregion Send custom url		

		/// <summary>
		/// Unwraps the form data from the task. It stores the caller's mode on that data before
		/// delegating, because the send and getArea handlers branch on fd.ResponseMode and not on
		/// the parameter.
		/// </summary>
		public static bool ProcessFormData(PELDERIATask cusTask, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse, out bool waitDialogRequired)
		{
			waitDialogRequired = false;
			if (cusTask == null)
			{
				Logger.Log("PELDERIAData, FormData and FormCheckAppData is NULL", Logger.Verbosity.DEFAULT);
				axResponse = null;
				webResponse = null;
				return false;
			}

			FormData pelderiaData = cusTask.task;
			pelderiaData.ResponseMode = responseMode;

			return ProcessFormData(pelderiaData, owner, responseMode, out axResponse, out webResponse, out waitDialogRequired);
		}

		/// <summary>
		/// Dispatches on the runtime type of the form data. The return value is the handler's
		/// result; a null or unrecognised input returns false.
		/// </summary>
		public static bool ProcessFormData(FormData fd, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse, out bool waitDialogRequired)
		{
			waitDialogRequired = false;

			if (fd == null)
			{
				Logger.Log("Neither FormCheckAppData nor FormData could be deserialized", Logger.Verbosity.DEFAULT);
				axResponse = null;
				webResponse = null;
				return false;
			}

			// A check-app request needs no reply, so both outputs are null and the call counts as
			// successful.
			if (fd is FormCheckAppData checkAppData)
			{
				axResponse = null;
				webResponse = null;
				return true;
			}

			if (fd is FormPluginInfoData pluginInfoData)
			{
				Logger.Log("Preparing response for pluginInfo", Logger.Verbosity.DEFAULT);
				return ProcessFormPluginInfoData(fd as FormPluginInfoData, owner, responseMode, out axResponse, out webResponse);
			}

			if (fd is FormChooseCertData formChooseCertData)
			{
				Logger.Log("Preparing response for chooseCert", Logger.Verbosity.DEFAULT);
				return ProcessFormChooseCertData(fd as FormChooseCertData, owner, responseMode, out axResponse, out webResponse);
			}

			if (fd is FormSignData formSignData)
			{
				Logger.Log("Preparing response for sign", Logger.Verbosity.DEFAULT);
				return ProcessFormSignData(fd as FormSignData, owner, responseMode, out axResponse, out webResponse);
			}

			if (fd is FormAttachData formAttachData)
			{
				Logger.Log("Preparing response for attach", Logger.Verbosity.DEFAULT);
				bool showWaitDialog = ProcessFormAttachData(fd as FormAttachData, owner, responseMode, out axResponse, out webResponse);
				// The wait dialog is requested only for attach, only outside ACTIVE_X, and only
				// when the attach handler returned true.
				waitDialogRequired = (responseMode != ResponseMode.ACTIVE_X) && showWaitDialog;
				return showWaitDialog;
			}

			if (fd is FormCertRequestData formCertRequestData)
			{
				Logger.Log("Preparing response for cert request", Logger.Verbosity.DEFAULT);
				return ProcessFormCertRequestData(fd as FormCertRequestData, owner, responseMode, out axResponse, out webResponse);
			}

			if (fd is FormSendData formSendData)
			{
				Logger.Log("Preparing response for send", Logger.Verbosity.DEFAULT);
				return ProcessFormSendData(fd as FormSendData, owner, responseMode, out axResponse, out webResponse);
			}

			if (fd is FormGetAreaData formGetAreaData)
            {
				Logger.Log("Preparing response for getArea", Logger.Verbosity.DEFAULT);
				return ProcessFormGetAreaData(fd as FormGetAreaData, owner, responseMode, out axResponse, out webResponse);
			}

			if (fd is FormAnonymizeData formAnonymizeData)
			{
				Logger.Log("Preparing response for anonymize", Logger.Verbosity.DEFAULT);
				return ProcessFormAnonymizeData(fd as FormAnonymizeData, owner, responseMode, out axResponse, out webResponse);
			}

			if (fd is FormListCertsData formListCertsData)
            {
				Logger.Log("Preparing response for listCerts", Logger.Verbosity.DEFAULT);
				return ProcessFormListCertsData(fd as FormListCertsData, owner, responseMode, out axResponse, out webResponse);
			}

			Logger.Log("Form Type was not FormCheckAppData, FormChooseCertData or FormSignData...exiting", Logger.Verbosity.DEFAULT);
			// An unrecognised type gets a fixed exception XML for the string-based modes and no
			// reply otherwise.
			if (responseMode == ResponseMode.ACTIVE_X || responseMode == ResponseMode.NATIVE_MESSAGE)
				axResponse = @"<?xml version=""1.0"" encoding=""utf-8""?><exception type=""CUS"" time=""What am I?""/>";
			else
				axResponse = null;
			webResponse = null;

			return false;
		}

		/// <summary>
		/// Validates the send request and reports the inverse of the validation result to the
		/// response builder. Returns whether validation passed.
		/// </summary>
		private static bool ProcessFormSendData(FormSendData fd, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse)
		{
			// Starts true, so ValidateSendData is always called.
			bool bSend = true;

			if (bSend)
				bSend = ValidateSendData(fd, owner, true, true);

			// Branches on fd.ResponseMode, which the task overload sets from the caller's mode.
			if (fd.ResponseMode == ResponseMode.ACTIVE_X || fd.ResponseMode == ResponseMode.NATIVE_MESSAGE)
			{
				axResponse = CUS.CreateClientResponse(fd, !bSend);
				webResponse = null;
			}
			else
			{
				axResponse = null;
				webResponse = CUS.SendClientResponse(fd, !bSend);
			}

			return bSend;
		}

		private static bool ProcessFormGetAreaData(FormGetAreaData fd, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse)
		{
			// The callback is expected to fill in fd. Without one, the result is CANCEL, and a
			// reply is still built and sent.
			if (Callbacks.OnFormGetAreaData != null)
			{
				Callbacks.OnFormGetAreaData.Invoke(fd, owner);
			}
			else
			{
				Logger.Log("GetArea - custom", Logger.Verbosity.DEFAULT);
				fd.Result = CUSResult.CANCEL;
			}

			// As in the other handlers, ACTIVE_X and NATIVE_MESSAGE get the string and every other
			// mode gets the posted web response.
			if (fd.ResponseMode != ResponseMode.ACTIVE_X && fd.ResponseMode != ResponseMode.NATIVE_MESSAGE)
			{
				axResponse = null;
				webResponse = CUS.SendGetAreaResponse(fd);
			}
			else
			{
				axResponse = CUS.CreatePdfAreaResponse(fd);
				webResponse = null;
			}

			// Always reports success, whether or not a callback handled the request.
			return true;
		}

		/// <summary>
		/// Unlike the send and getArea handlers, this branches on the responseMode parameter and
		/// not on fd.ResponseMode. It always returns true.
		/// </summary>
		private static bool ProcessFormPluginInfoData(FormPluginInfoData fd, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse)
		{
			if (responseMode == ResponseMode.ACTIVE_X || responseMode == ResponseMode.NATIVE_MESSAGE)
			{
				axResponse = CUS.CreatePluginInfoResponse(fd);
				webResponse = null;
			}
			else
			{
				axResponse = null;
				webResponse = CUS.SendPluginInfoResponse(fd);
			}

			return true;
		}
    }
	#endregion Http communication
}
