/*
 * Sends HTTP requests for the certificate handler and sends each incoming form-data object to the
 * handler for its operation. PostXml writes an XML document as a POST body. Get and Post both pass
 * through SendRequest, which either hands the call to WinINET.Request or builds an HttpWebRequest
 * with headers, credentials, a client certificate and cookies. SendRequest clears and then sets
 * the shared lastError field, so that field describes only the latest call. ProcessFormData tests
 * the runtime type of the form data in a fixed order, and each handler answers with a string for
 * ACTIVE_X and NATIVE_MESSAGE modes or an HttpWebResponse for other modes.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.Logging;
using QuameLor.Core.WinInet;

namespace QuameLor.Core.CustomUrlScheme
{
	using Encoding = System.Text.Encoding;
	public partial class CertificateRequestHandler
	{
		/// <summary>
		/// Posts the XML document and returns the response, or null on failure. On failure, a
		/// response is returned only when it comes from the WebException or an inner WebException.
		/// </summary>
		private static HttpWebResponse PostXml(string sUrl, XmlDocument domRequestDocument, CookieCollection cookies)
		{
			// The whole body sits inside the try, so a malformed URL, a proxy problem or a network
			// failure is logged and turned into a return value instead of being thrown to the
			// caller.
			try
			{
				Uri uri = new Uri(sUrl);
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
				httpWebRequest.Method = HttpMethod.POST;
				httpWebRequest.ContentType = WebMediaType.Application.Xml;
				httpWebRequest.UserAgent = Common.AppUserAgent;
				WebRequest wr = Util.ApplyProxy(httpWebRequest);
				if (cookies != null)
				{
					// A cookie that cannot be added is ignored. Because the container is assigned
					// only after Add succeeds, the request then goes out with no cookies at all.
					try
					{
						CookieContainer cookieContainer = new CookieContainer();
						cookieContainer.Add(uri, cookies);
						httpWebRequest.CookieContainer = cookieContainer;
					}
					catch (Exception)
					{
					}
				}
				// Disposing the writer closes the request stream, which has to happen before
				// GetResponse is called.
				using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
				{
					domRequestDocument.Save(streamWriter);
				}
				// HttpWebRequest throws a WebException for error status codes such as 404 or 500,
				// which is why the catch block recovers the response from the exception.
				HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
				if (httpWebResponse != null)
				{
					Logger.Log("    Response code: " + httpWebResponse.StatusCode, Logger.Verbosity.DEFAULT);
				}
				return httpWebResponse;
			}
			catch (Exception e)
			{
				Logger.Log("    Exception: " + e, Logger.Verbosity.DEFAULT);
				// Checking the inner exception as well covers a WebException that arrives wrapped
				// in another exception.
				WebException webException = e as WebException ?? e.InnerException as WebException;
				if (webException != null)
				{
					// This is still null when no response was received at all, for example when
					// the host cannot be reached.
					return webException.Response as HttpWebResponse;
				}
				return null;
			}
		}

		public static WebResponse Get(string url, string headers, CookieCollection cookies, string user, string pass, bool ntlm, X509Certificate2 authCert = null, string otpToken = null, bool bAllowRedirect = true, bool useWinInet = false, int timeoutSeconds = -1)
		{
			return SendRequest(HttpMethod.GET, url, null, headers, cookies, user, pass, ntlm, authCert, otpToken, bAllowRedirect, useWinInet, timeoutSeconds);
		}

		public static WebResponse Post(string url, byte[] data, string headers, CookieCollection cookies, string user, string pass, bool ntlm, X509Certificate2 authCert = null, string otpToken = null, bool bAllowRedirect = true, bool useWinInet = false, int timeoutSeconds = -1)
		{
			return SendRequest(HttpMethod.POST, url, data, headers, cookies, user, pass, ntlm, authCert, otpToken, bAllowRedirect, useWinInet, timeoutSeconds);
		}

		private static WebResponse SendRequest(string method, string url, byte[] data, string headers, CookieCollection cookies,
			string user, string pass, bool ntlm, X509Certificate2 authCert = null, string otpToken = null, bool bAllowRedirect = true, bool useWinInet = false, int timeoutSeconds = -1)
		{
			// This call runs before the try and before Logger.Indent, so anything it throws
			// reaches the caller unlogged and leaves the log indentation unchanged.
			Util.CheckInitialized();

			// Send request to the server.
			try
			{
				// The matching Unindent is in the finally block, so the indentation is restored on
				// every exit, including the early WinInet return and any exception.
				Logger.Indent(1);
				// Clearing the field first means a successful call leaves it null. Otherwise it is
				// filled by the WinINET out parameter or by the catch block.
				lastError = null;
				if (useWinInet)
				{
					// The WinInet path receives only the method, URL, data, headers, user and
					// password; cookies, ntlm, the certificate, otpToken, the redirect flag and
					// the timeout are not used on it.
					return WinINET.Request(method, url, data, headers, user, pass, out lastError);
				}

				Uri uri = new Uri(url);
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
				request.Method = method;
				request.UserAgent = Common.AppUserAgent;
				request.ContentLength = (data == null ? 0 : data.Length);
				request.AllowAutoRedirect = bAllowRedirect;
				if (timeoutSeconds > 0)
				{
					// The timeout is converted to milliseconds, so 30 becomes 30000. Zero or
					// negative values, including the default of -1, keep the HttpWebRequest
					// default.
					request.Timeout = timeoutSeconds * 1000;
				}

				WebRequest wr = Util.ApplyProxy(request);

				if (!string.IsNullOrEmpty(headers))
				{
					// Headers arrive as CRLF-separated "Name: value" lines, and empty lines are
					// dropped. Each line is split at its first colon only, so "Host: a:80" keeps
					// "a:80" as the value with the leading space trimmed. A line with no colon
					// yields a single part and is skipped.
					string[] lineSeparators = new string[] { "\r\n" };
					string[] nameValueSeparators = new string[] { ":" };
					foreach (string headerLine in headers.Split(lineSeparators, StringSplitOptions.RemoveEmptyEntries))
					{
						string[] nameAndValue = headerLine.Split(nameValueSeparators, 2, StringSplitOptions.RemoveEmptyEntries);
						if (nameAndValue != null && nameAndValue.Length > 1)
						{
							bool headerSet = Util.SetRequestHeader(ref request, nameAndValue[0], nameAndValue[1].TrimStart());
						}
					}
				}

				if (!string.IsNullOrEmpty(user))
				{
					if (ntlm)
					{
						// Set credentials only for NTLM authentication
						request.Credentials = new NetworkCredential(user, pass);
					}
					else
					{
						// Else add header.
						string delimiter = ":";
						// The one-time token is appended straight after the password with no
						// separator. For user "u", password "p" and token "123456", the encoded
						// string is "u:p123456".
						string credentials = user + delimiter + Util.StringOrEmpty(pass);
						if (otpToken != null)
						{
							credentials = credentials + otpToken;
						}
						// Adding the header directly sends it on the first request, whereas
						// NetworkCredential is used only when the server answers with a challenge.
						request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
					}
				}

				if (authCert != null)
				{
					// The certificate is offered for TLS client authentication.
					request.ClientCertificates = new X509CertificateCollection { authCert };
				}

				if (cookies != null)
				{
					try
					{
						CookieContainer cookieContainer = new CookieContainer();
						cookieContainer.Add(uri, cookies);
						request.CookieContainer = cookieContainer;
					}
					catch (Exception)
					{
					}
				}

				// A body is written only for POST; for GET no request stream is opened.
				if (HttpMethod.POST.Equals(method, StringComparison.OrdinalIgnoreCase))
				{
					if (data != null)
					{
						request.GetRequestStream().Write(data, 0, data.Length);
					}
					else
					{
                        // Opening and closing the stream commits an empty body that matches the
                        // ContentLength of 0 set earlier.
                        using (Stream _ = request.GetRequestStream()) { }
					}
				}

				// As in PostXml, an error status code throws and is handled in the catch block.
				HttpWebResponse response = request.GetResponse() as HttpWebResponse;
				if (response == null)
				{
					Logger.Log("    Response: NULL", Logger.Verbosity.DEFAULT);
				}
				else
				{
					Logger.Log("    Response code: " + response.StatusCode.ToString(), Logger.Verbosity.DEFAULT);
				}
				return response;
			}
			catch (Exception ex)
			{
				Logger.Log("    " + method + " request failed: " + ex, Logger.Verbosity.DEFAULT);
				// The message is kept in lastError so the caller can read why the request failed.
				lastError = ex.Message;
				WebException webException;
				if ((webException = ex as WebException) != null)
				{
					return webException.Response as HttpWebResponse;
				}
				if ((webException = ex.InnerException as WebException) != null)
				{
					return webException.Response as HttpWebResponse;
				}
				return null;
			}
			finally
			{
				Logger.Unindent(1);
			}
		}

		/// <summary>
		/// Process the 'form data' and call plugin method/'screen'
		/// </summary>
		public static bool ProcessFormData(PELDERIATask cusTask, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse, out bool waitDialogRequired)
		{
			// Every out parameter must be assigned on every path, so waitDialogRequired defaults
			// to false here.
			waitDialogRequired = false;
			if (cusTask == null)
			{
				Logger.Log("    Request data is empty. Operation failed.", Logger.Verbosity.DEFAULT);
				axResponse = null;
				webResponse = null;
				return false;
			}
			FormData formData = cusTask.task;
			// The mode is copied into the form data because handlers such as ProcessSendData and
			// ProcessGetAreaData branch on fd.ResponseMode rather than on their parameter.
			formData.ResponseMode = responseMode;
			return ProcessFormData(formData, owner, responseMode, out axResponse, out webResponse, out waitDialogRequired);
		}

		public static bool ProcessFormData(FormData fd, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse, out bool waitDialogRequired)
		{
			waitDialogRequired = false;
			if (fd == null)
			{
				Logger.Log("    Form data is empty. Operation failed.", Logger.Verbosity.DEFAULT);
				axResponse = null;
				webResponse = null;
				return false;
			}
			// A check-app request succeeds at once and produces no response of either kind.
			if (fd as FormCheckAppData != null)
			{
				axResponse = null;
				webResponse = null;
				return true;
			}

			// The type tests run in a fixed order, so an object that matches more than one type is
			// handled by the earliest matching branch.
			FormPluginInfoData formPluginInfoData;
			if ((formPluginInfoData = fd as FormPluginInfoData) != null)
			{
				// Send information about client plugin to client.
				Logger.Log("  Operation is PluginInfo.", Logger.Verbosity.DEFAULT);
				return ProcessPluginInfoData(formPluginInfoData, owner, responseMode, out axResponse, out webResponse);
			}

			FormChooseCertData formChooseCertData;
			if ((formChooseCertData = fd as FormChooseCertData) != null)
			{
				Logger.Log("  Operation is ChooseCert.", Logger.Verbosity.DEFAULT);
				return ChooseCertificate(formChooseCertData, owner, responseMode, out axResponse, out webResponse);
			}

			FormSignData formSignData;
			if ((formSignData = fd as FormSignData) != null)
			{
				Logger.Log("  Operation is Sign.", Logger.Verbosity.DEFAULT);
				return SignDocument(formSignData, owner, responseMode, out axResponse, out webResponse);
			}

			FormAttachData formAttachData;
			if ((formAttachData = fd as FormAttachData) != null)
			{
				Logger.Log("  Operation is Attach.", Logger.Verbosity.DEFAULT);
				bool attached = AttachOperation(formAttachData, owner, responseMode, out axResponse, out webResponse);
				// A wait dialog is requested only when the attach succeeded and the mode is not
				// JSON. For example, ACTIVE_X with a successful attach gives true, while JSON with
				// a successful attach gives false.
				waitDialogRequired = (responseMode != ResponseMode.JSON && attached);
				return attached;
			}

			FormCertRequestData formCertRequestData;
			if ((formCertRequestData = fd as FormCertRequestData) != null)
			{
				Logger.Log("  Operation is CertRequest.", Logger.Verbosity.DEFAULT);
				return CertRequestOperation(formCertRequestData, owner, responseMode, out axResponse, out webResponse);
			}

			FormSendData formSendData;
			if ((formSendData = fd as FormSendData) != null)
			{
				Logger.Log("  Operation is Send.", Logger.Verbosity.DEFAULT);
				return ProcessSendData(formSendData, owner, responseMode, out axResponse, out webResponse);
			}

			FormGetAreaData formGetAreaData;
			if ((formGetAreaData = fd as FormGetAreaData) != null)
			{
				Logger.Log("  Operation is GetArea.", Logger.Verbosity.DEFAULT);
				return ProcessGetAreaData(formGetAreaData, owner, responseMode, out axResponse, out webResponse);
			}

			FormAnonymizeData formAnonymizeData;
			if ((formAnonymizeData = fd as FormAnonymizeData) != null)
			{
				Logger.Log("  Operation is Anonymize.", Logger.Verbosity.DEFAULT);
				return AnonymizeOperation(formAnonymizeData, owner, responseMode, out axResponse, out webResponse);
			}

			FormListCertsData formListCertsData;
			if ((formListCertsData = fd as FormListCertsData) != null)
			{
				Logger.Log("  Operation is ListCerts.", Logger.Verbosity.DEFAULT);
				return ListCertsOperation(formListCertsData, owner, responseMode, out axResponse, out webResponse);
			}

			Logger.Log("  Operation is Other. Operation failed.", Logger.Verbosity.DEFAULT);
			// For an unrecognised type, ACTIVE_X and NATIVE_MESSAGE callers get a fixed message
			// string, other modes get nothing, and the call reports failure.
			if (responseMode == ResponseMode.ACTIVE_X || responseMode == ResponseMode.NATIVE_MESSAGE)
			{
				axResponse = Strings.Common.MESSAGE_RESPONSE;
			}
			else
			{
				axResponse = null;
			}
			webResponse = null;
			return false;
		}

		private static bool ProcessSendData(FormSendData fd, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse)
		{
			// The negated send result is passed on as the error flag of the response. The
			// responseMode parameter is not read; the branch below uses fd.ResponseMode instead.
			bool sent = AuthenticateAndSend(fd, owner, true, true);
			if (fd.ResponseMode == ResponseMode.ACTIVE_X || fd.ResponseMode == ResponseMode.NATIVE_MESSAGE)
			{
				axResponse = CreateClientResponse(fd, !sent);
				webResponse = null;
			}
			else
			{
				axResponse = null;
				webResponse = SendClientResponse(fd, !sent);
			}
			return sent;
		}

		private static bool ProcessGetAreaData(FormGetAreaData fd, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse)
		{
			// When no callback is registered, the result is set to CANCEL so the response still
			// reports an outcome. This handler returns true in either case.
			if (Callbacks.OnFormGetAreaData != null)
			{
				Callbacks.OnFormGetAreaData(fd, owner);
			}
			else
			{
				Logger.Log("  GetAreaData callback not set.", Logger.Verbosity.DEFAULT);
				fd.Result = CUSResult.CANCEL;
			}
			// As in the other handlers, ACTIVE_X and NATIVE_MESSAGE get the string response and
			// every other mode gets the posted one.
			if (fd.ResponseMode != ResponseMode.ACTIVE_X && fd.ResponseMode != ResponseMode.NATIVE_MESSAGE)
			{
				axResponse = null;
				webResponse = SendGetAreaResponse(fd);
			}
			else
			{
				axResponse = CreatePdfAreaResponse(fd);
				webResponse = null;
			}
			return true;
		}

		private static bool ProcessPluginInfoData(FormPluginInfoData fd, IWin32Window owner, ResponseMode responseMode, out string axResponse, out HttpWebResponse webResponse)
		{
			// Unlike the send and get-area handlers, this one branches on the responseMode
			// parameter rather than on fd.ResponseMode. It always reports success.
			if (responseMode == ResponseMode.ACTIVE_X || responseMode == ResponseMode.NATIVE_MESSAGE)
			{
				axResponse = CreatePluginInfoResponse(fd);
				webResponse = null;
			}
			else
			{
				axResponse = null;
				webResponse = SendPluginInfoResponse(fd);
			}
			return true;
		}
	}
}
