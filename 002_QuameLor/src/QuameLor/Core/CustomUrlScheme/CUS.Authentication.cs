/*
 * Runs an authenticated HTTP exchange for a custom-URL-scheme request and includes helpers that
 * find out which authentication a server wants. CreateRequest asks for credentials through a
 * static login dialog that is kept between calls, then sends the form data. On a non-200 reply it
 * works out a new method from WWW-Authenticate and calls itself again, until it succeeds or the
 * user cancels. It handles two response types, HttpWebResponse and WinINETResponse, and for each
 * copies the status, the headers (as key=value lines) and the body into the FormSendData.
 * TouchURL, ResolveAuthMethodManual and ResolveAuthMethod probe a server for its auth scheme,
 * SendCancelResponse posts a cancellation result, and HashNameToOID normalises hash names.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.PELDERIA.Filter;
using QuameLor.Core.PELDERIA.Setting;
using QuameLor.Core.Properties;
using QuameLor.Core.WinInet;
using Newtonsoft.Json.Linq;
using SBHTTPSClient;
using SBHTTPSConstants;
using SBSocketClient;
using SBSSLCommon;
using SBUtils;
using SBX509;
using SBWinCertStorage;
using Dalvavia.Utils.NET;

namespace QuameLor.Core.CustomUrlScheme
{
	public partial class CUS
	{
		/// <summary>
		/// Returns true only after a 200 response has been stored in cusSend. It returns false when
		/// the user cancels, on a connection error, or on an unrecognised response type. Retries
		/// happen by recursion with resetInfo false and firstAttempt false, so the user's cancel is
		/// the only limit on how many times it retries.
		/// </summary>
		private static bool CreateRequest(FormSendData cusSend, IWin32Window owner, bool resetInfo = true, bool firstAttempt = false)
		{
			// On the first attempt with BASIC or NTLM, the dialog is skipped and displayLogin is
			// passed to SendClientData instead. The dialog is also skipped for NONE and ERROR.
			// Example: firstAttempt true and auth NTLM gives no dialog; a recursive call with auth
			// NTLM shows it.
			bool displayLogin = firstAttempt && (cusSend.auth == AuthMethod.BASIC || cusSend.auth == AuthMethod.NTLM);
			if (!displayLogin && cusSend.auth != AuthMethod.NONE && cusSend.auth != AuthMethod.ERROR)
			{
				// A top-level call uses the default resetInfo true, which builds a fresh dialog.
				// Recursive retries pass false, so the existing dialog keeps what the user typed
				// and only gets the new send data.
				if (serviceLoginDlg == null || resetInfo)
				{
					serviceLoginDlg = new ServiceLoginDlg(cusSend)
					{
						ShowInTaskbar = true
					};
				}
				else
				{
					serviceLoginDlg.SetSendData(cusSend);
				}
				Logger.Log("Zobrazuji ServiceLoginDlg.", Logger.Verbosity.DEFAULT);
				if (serviceLoginDlg.ShowDialog(owner) != DialogResult.OK)
				{
					Logger.Log("ServiceLoginDlg CANCEL.", Logger.Verbosity.DEFAULT);
					return false;
				}
				cusSend.AuthUsername = serviceLoginDlg.Username;
				cusSend.AuthPassword = serviceLoginDlg.Password;
				cusSend.AuthCertificate = serviceLoginDlg.Certificate;
				cusSend.LoginSetByUser = true;
				// For SMS and TOKEN the dialog supplies a whole new FormSendData, and it replaces
				// cusSend for the rest of this call; the caller's reference still points to the
				// object passed in.
				if (cusSend.auth == AuthMethod.SMS || cusSend.auth == AuthMethod.TOKEN)
				{
					cusSend = serviceLoginDlg.NewSendData;
				}
			}
			WebResponse resp = SendClientData(cusSend, null, displayLogin);
			if (resp == null)
			{
				// A null response means nothing came back. The status is cleared, and the branches
				// below choose the message and whether to retry.
				cusSend.Status = null;
				if (cusSend.AuthCertificate != null)
				{
					Logger.Log("Chybi certifikat.", Logger.Verbosity.DEFAULT);
					DialogResult dr = Util.ShowMessage(owner, Resources.Error_RemoteLogin_Cert, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					// When a certificate was selected, the user is told and the dialog is shown
					// again with its previous values, because the recursion passes resetInfo
					// false.
					return CreateRequest(cusSend, owner, resetInfo: false);
				}
				if (cusSend.auth == AuthMethod.ERROR)
				{
					Util.ShowMessage(owner, string.Format(Resources.Error_RemoteLogin_ConnectionError, cusSend.OutputRaw ?? string.Empty), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				if (cusSend.auth != AuthMethod.NONE)
				{
					DialogResult dr = Util.ShowMessage(owner, string.Format(Resources.Error_RemoteLogin_ConnectionError, RequestError ?? string.Empty), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				else if (!string.IsNullOrEmpty(RequestError))
				{
					Util.ShowMessage(owner, RequestError, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				// After every other null-response path the method is set to UNKNOWN before
				// returning false.
				cusSend.auth = AuthMethod.UNKNOWN;
				return false;
			}
			if (resp is HttpWebResponse)
			{
				HttpWebResponse hwr = resp as HttpWebResponse;
				Logger.Log("HTTP zodpoved: " + hwr.StatusCode, Logger.Verbosity.DEFAULT);
				cusSend.Status = new HttpStatus((int)hwr.StatusCode, hwr.StatusDescription);
				if (hwr.StatusCode != HttpStatusCode.OK)
				{
					// When authentication is in use, the user chooses whether to retry; answering
					// No ends the whole chain with false.
					if (cusSend.auth != AuthMethod.NONE)
					{
						DialogResult dr = Util.ShowMessage(owner, string.Format(Resources.Error_RemoteLogin_Basic_Prompt, hwr.StatusCode.ToString()), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
						if (dr == DialogResult.No)
						{
							return false;
						}
					}
					// Only a 401 changes the method, and a realm containing "certificate" selects
					// CERT. A 401 with no header or an unrecognised scheme keeps the current
					// method for the retry, except that NONE and ERROR become UNKNOWN.
					if (hwr.StatusCode == HttpStatusCode.Unauthorized)
					{
						string wwwAuthHeader = hwr.GetResponseHeader("WWW-Authenticate");
						if (wwwAuthHeader != null)
						{
							wwwAuthHeader = wwwAuthHeader.ToLower();
							if (wwwAuthHeader.Contains("basic"))
							{
								string realm = Util.GetRealm(wwwAuthHeader);
								if (realm != null && realm.Contains("certificate"))
								{
									cusSend.auth = AuthMethod.CERT;
								}
								else
								{
									cusSend.auth = AuthMethod.BASIC;
								}
							}
							else if (wwwAuthHeader.Contains("ntlm") || wwwAuthHeader.Contains("negotiate"))
							{
								cusSend.auth = AuthMethod.NTLM;
							}
						}
						if (cusSend.auth == AuthMethod.NONE || cusSend.auth == AuthMethod.ERROR)
						{
							cusSend.auth = AuthMethod.UNKNOWN;
						}
					}
					else
					{
						// Any non-401 error also becomes UNKNOWN. Because neither branch leaves
						// NONE or ERROR, the retry below always shows the login dialog.
						cusSend.auth = AuthMethod.UNKNOWN;
					}
					return CreateRequest(cusSend, owner, resetInfo: false);
				}
				// After success with SMS or TOKEN, a background request closes the server-side
				// session.
				if (cusSend.auth == AuthMethod.SMS || cusSend.auth == AuthMethod.TOKEN)
				{
					ProcessSmsVerificationCode(cusSend);
				}
				cusSend.nRetCode = (int)hwr.StatusCode;
				// Only the first value of each header is kept. Lines are joined with CRLF and
				// appended to whatever sHeadersOut already holds.
				for (int i = 0; i < resp.Headers.Count; i++)
				{
					string key = resp.Headers.GetKey(i);
					FormSendData formSendData = cusSend;
					formSendData.sHeadersOut = formSendData.sHeadersOut + key + "=" + resp.Headers.GetValues(i)[0] + "\r\n";
				}
				cusSend.SetOutput(resp.GetResponseStream());
				return true;
			}
			if (resp is WinINETResponse)
			{
				WinINETResponse hwr2 = resp as WinINETResponse;
				Logger.Log("HTTP zodpoved: " + hwr2.Status.Code, Logger.Verbosity.DEFAULT);
				cusSend.Status = hwr2.Status;
				if (hwr2.Status.Code != 200)
				{
					// In the WinINET path, the error message appears only when a username was
					// actually supplied. Unlike the HttpWebResponse path, a basic realm is not
					// checked for CERT here.
					if (cusSend.auth != AuthMethod.NONE && !string.IsNullOrEmpty(cusSend.AuthUsername))
					{
						Util.ShowMessage(owner, string.Format(Resources.Error_RemoteLogin_Basic, hwr2.Status.Code), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					if (hwr2.Status.Code == 401)
					{
						string wwwAuthHeader2 = hwr2.GetResponseHeader("WWW-Authenticate");
						if (wwwAuthHeader2 != null)
						{
							wwwAuthHeader2 = wwwAuthHeader2.ToLower();
							if (wwwAuthHeader2.Contains("basic"))
							{
								cusSend.auth = AuthMethod.BASIC;
							}
							else if (wwwAuthHeader2.Contains("ntlm") || wwwAuthHeader2.Contains("negotiate"))
							{
								cusSend.auth = AuthMethod.NTLM;
							}
						}
						if (cusSend.auth == AuthMethod.NONE || cusSend.auth == AuthMethod.ERROR)
						{
							cusSend.auth = AuthMethod.UNKNOWN;
						}
					}
					else
					{
						// Non-401 statuses ask Yes/No before retrying; Yes retries with UNKNOWN,
						// which makes the dialog appear.
						DialogResult dr = Util.ShowMessage(owner, string.Format(Resources.Error_RemoteLogin_Basic_Prompt, hwr2.Status.Code.ToString()), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
						if (dr == DialogResult.No)
						{
							return false;
						}
						cusSend.auth = AuthMethod.UNKNOWN;
					}
					return CreateRequest(cusSend, owner, resetInfo: false);
				}
				if (cusSend.auth == AuthMethod.SMS || cusSend.auth == AuthMethod.TOKEN)
				{
					ProcessSmsVerificationCode(cusSend);
				}
				cusSend.nRetCode = hwr2.Status.Code;
				if (!string.IsNullOrEmpty(hwr2.ResponseHeaders))
				{
					// The raw header block is split into lines, and each line is split at ": ".
					// Example: "Content-Type: text/xml" becomes "Content-Type=text/xml". A status
					// line such as "HTTP/1.1 200 OK" has no ": ", so it is appended unchanged. For
					// "X: a: b", only "X=a" is kept.
					string[] array = hwr2.ResponseHeaders.Split(new string[1] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
					string[] sep = new string[1] { ": " };
					string[] array2 = array;
					foreach (string element in array2)
					{
						string[] parts = element.Split(sep, StringSplitOptions.RemoveEmptyEntries);
						if (parts.Length > 1)
						{
							FormSendData formSendData = cusSend;
							formSendData.sHeadersOut = formSendData.sHeadersOut + parts[0] + "=" + parts[1] + "\r\n";
						}
						else
						{
							cusSend.sHeadersOut = cusSend.sHeadersOut + parts[0] + "\r\n";
						}
					}
				}
				cusSend.SetOutput(hwr2.ResponseData);
				return true;
			}
			// Neither response type matched, so nothing is stored and the call fails.
			return false;
		}

		/// <summary>
		/// Sends a fire-and-forget GET to /cus/cus_nonce with action=session-close on the request's
		/// host over https, carrying the request's cookies. It returns before that request
		/// finishes, and failures are only logged. With no cookies, nothing is sent.
		/// </summary>
		private static void ProcessSmsVerificationCode(FormSendData cusSend)
		{
			if (cusSend == null || cusSend.Cookies == null || cusSend.Cookies.Count == 0)
			{
				return;
			}
			BackgroundWorker bg = new BackgroundWorker();
			bg.DoWork += delegate
			{
				try
				{
					Uri uri = new Uri(cusSend.sUrl);
					HttpWebRequest sessionCloseRequest = (HttpWebRequest)WebRequest.Create("https://" + uri.Host + "/cus/cus_nonce?action=session-close&url=" + cusSend.sUrl);
					sessionCloseRequest.Method = "GET";
					sessionCloseRequest.UserAgent = Common.AppUserAgent;
					Util.ApplyProxy(sessionCloseRequest);
					if (sessionCloseRequest.CookieContainer == null)
					{
						sessionCloseRequest.CookieContainer = new CookieContainer();
					}
					sessionCloseRequest.CookieContainer.Add(cusSend.Cookies);
					_ = (HttpWebResponse)sessionCloseRequest.GetResponse();
				}
				catch (Exception e)
				{
					Logger.Log("SmsVerificationCode exception: " + e.Message, Logger.Verbosity.DEFAULT);
				}
			};
			bg.RunWorkerAsync();
		}

		/// <summary>
		/// Probes a URL by posting "&lt;xml/&gt;" over TLS and maps the result to a RetCodes value.
		/// 200 gives AuthNoAuth; 401 with a basic WWW-Authenticate gives AuthBasic; any other
		/// status gives AuthUnknown. An SSL error gives ConnectionError, and any other exception
		/// gives AuthCert.
		/// </summary>
		private static RetCodes TouchURL(string url)
		{
			TElHTTPSClient httpClient = new TElHTTPSClient();
			// The server certificate counts as valid only if the system chain builds and the
			// client found it issued to the host requested. Error is reset so Validity alone
			// carries the result.
			httpClient.OnCertificateValidate += delegate(object sender, TElX509Certificate Certificate, ref TSBCertificateValidity Validity, ref int Error)
			{
				bool trusted = false;
				try
				{
					using (X509Chain chain = new X509Chain())
					{
						trusted = chain.Build(new X509Certificate2(Certificate.CertificateBinary)) && (Error & (int)System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) == 0;
					}
				}
				catch (Exception)
				{
					trusted = false;
				}
				Validity = trusted ? TSBCertificateValidity.cvOk : TSBCertificateValidity.cvInvalid;
				Error = 0;
			};
			httpClient.SSLEnabled = true;
			httpClient.UseCompression = false;
			httpClient.HTTPVersion = TSBHTTPVersion.hvHTTP11;
			httpClient.OnError += delegate(object sender, int errorCode, string errorMessage)
			{
			};
			RetCodes result;
			try
			{
				_ = httpClient.Post(url, "<xml/>");
				Logger.Log("Server status code: " + httpClient.ServerStatusCode, Logger.Verbosity.DEFAULT);
				switch (httpClient.ServerStatusCode)
				{
				case 200:
					return RetCodes.AuthNoAuth;
				case 401:
				{
					// Each entry is a whole header line, so the header name and the scheme are
					// matched within one line. The name match is case-sensitive; the scheme match
					// is not.
					foreach (string header in httpClient.ResponseHeaders)
					{
						if (header.Contains("WWW-Authenticate") && header.ToLower().Contains("basic"))
						{
							return RetCodes.AuthBasic;
						}
					}
					return RetCodes.AuthUnknown;
				}
				default:
					return RetCodes.AuthUnknown;
				}
			}
			catch (EElSSLError ex)
			{
				Logger.Log("SBHTTPSCLient: " + ex.Message, Logger.Verbosity.DEFAULT);
				result = RetCodes.ConnectionError;
			}
			catch (Exception ex2)
			{
				Logger.Log("SBHTTPSCLient: " + ex2.Message, Logger.Verbosity.DEFAULT);
				result = RetCodes.AuthCert;
			}
			return result;
		}

		/// <summary>
		/// Sends an OPTIONS request and writes the result into cusSend.auth. 200 gives NONE; a
		/// secure-channel, trust or send failure gives CERT; an HTTP error response is classified
		/// by ResolveAuthMethod. Anything else stores the exception message as output and gives
		/// ERROR. Example: a 204 reply throws nothing but is not 200, so it falls through to ERROR.
		/// </summary>
		private static void ResolveAuthMethodManual(ref FormSendData cusSend)
		{
			try
			{
				HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(cusSend.sUrl);
				hwr.Method = "OPTIONS";
				Util.ApplyProxy(hwr);
				HttpWebResponse resp = (HttpWebResponse)hwr.GetResponse();
				if (resp.StatusCode == HttpStatusCode.OK)
				{
					cusSend.auth = AuthMethod.NONE;
					return;
				}
			}
			catch (WebException e)
			{
				if (e.Status == WebExceptionStatus.SecureChannelFailure || e.Status == WebExceptionStatus.TrustFailure || e.Status == WebExceptionStatus.SendFailure)
				{
					cusSend.auth = AuthMethod.CERT;
					return;
				}
				if (e.Response is HttpWebResponse)
				{
					cusSend.auth = ResolveAuthMethod(e.Response as HttpWebResponse);
					return;
				}
				cusSend.SetOutput(e.Message);
			}
			catch (Exception e2)
			{
				// Other exception types are still classified when they wrap a WebException that
				// carries an HTTP response.
				if (e2.InnerException is WebException)
				{
					WebException we = e2.InnerException as WebException;
					if (we.Response is HttpWebResponse)
					{
						cusSend.auth = ResolveAuthMethod(we.Response as HttpWebResponse);
						return;
					}
				}
				cusSend.SetOutput(e2.Message);
			}
			cusSend.auth = AuthMethod.ERROR;
		}

		/// <summary>
		/// 403 maps to BASIC. 401 maps to NTLM when WWW-Authenticate mentions ntlm or negotiate,
		/// and to BASIC otherwise, including when the header is missing. Every other status maps to
		/// ERROR.
		/// </summary>
		private static AuthMethod ResolveAuthMethod(HttpWebResponse resp)
		{
			if (resp.StatusCode == HttpStatusCode.Forbidden)
			{
				return AuthMethod.BASIC;
			}
			if (resp.StatusCode == HttpStatusCode.Unauthorized)
			{
				string wwwAuthHeader = resp.GetResponseHeader("WWW-Authenticate");
				if (wwwAuthHeader != null)
				{
					wwwAuthHeader = wwwAuthHeader.ToLower();
					if (wwwAuthHeader.Contains("ntlm") || wwwAuthHeader.Contains("negotiate"))
					{
						return AuthMethod.NTLM;
					}
				}
				return AuthMethod.BASIC;
			}
			return AuthMethod.ERROR;
		}

		/// <summary>
		/// Builds a result document with code "0" for the task's DocID and an error text that
		/// includes both the app version and the task's MinVersion. It posts the document to
		/// BaseUrl plus RespUrl. A missing task returns null without sending anything.
		/// </summary>
		public static HttpWebResponse SendCancelResponse(PELDERIATask cusTask)
		{
			if (cusTask == null || cusTask.task == null)
			{
				Logger.Log("CUS.SendCancelResponse: task is null.", Logger.Verbosity.DEFAULT);
				return null;
			}
			Logger.Log("CUS.SendCancelResponse: sending cancel response.", Logger.Verbosity.DEFAULT);
			FormData task = cusTask.task;
			XmlElement resultElem;
			XmlDocument doc = CreateDocumentWithResult("0", task.DocID, out resultElem);
			SetErrorValues(resultElem, "Proces oznámený jako zrušený ze strany přijímajícího systému. " + $"(NACP:{Common.AppVersion}, DCP:{cusTask.MinVersion})");
			return SendClientData(task.BaseUrl + task.RespUrl, doc, null);
		}

		/// <summary>
		/// The match is case-insensitive and accepts either a name or an "oid."-prefixed
		/// identifier, always returning the prefixed dotted form. Example: "SHA-256" returns
		/// "oid.2.16.840.1.101.3.4.2.1". Blank or unknown input returns an empty string.
		/// </summary>
		public static string HashNameToOID(string hashAlg)
		{
			if (string.IsNullOrWhiteSpace(hashAlg))
			{
				return string.Empty;
			}
			string hashAlg2 = hashAlg.ToLower();
			switch (hashAlg2)
			{
			case "md5":
				return "oid.1.2.840.113549.2.5";
			case "sha":
			case "oid.1.3.14.3.2.26":
				return "oid.1.3.14.3.2.26";
			case "sha-1":
			// This longer identifier is normalised to the same SHA-1 value as "sha" and "sha-1".
			case "oid.1.3.14.3.2.26.5":
				return "oid.1.3.14.3.2.26";
			case "sha-256":
			case "oid.2.16.840.1.101.3.4.2.1":
				return "oid.2.16.840.1.101.3.4.2.1";
			case "sha-384":
			case "oid.2.16.840.1.101.3.4.2.2":
				return "oid.2.16.840.1.101.3.4.2.2";
			case "sha-512":
			case "oid.2.16.840.1.101.3.4.2.3":
				return "oid.2.16.840.1.101.3.4.2.3";
			default:
				return string.Empty;
			}
		}
	}
}
