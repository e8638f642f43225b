/*
 * Nested helper types of the SigningForm2 settings dialog. DelegateCache has no fields and holds
 * handlers with the DoWorkEventArgs signature, so they are meant for background workers. One
 * fetches an HTTP response into e.Result, another queries the timestamp-count URL with the stored
 * credentials and writes counts, names, roles and trial validity into Common.UserData.
 * ConnectionResultHandler reports the outcome of a connection test, and its Owner, Certificate and
 * Progress fields must be set before ShowConnectionResult is called. Pages numbers the dialog's
 * pages.
 */
using System;
using System.Net;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Login.SecuStamp;
using QuameLor.Core.Properties;
namespace DocumentSigning
{
	/// Settings dialog
	public partial class SigningForm2 : Form
	{
[Serializable]
		private sealed class DelegateCache
		{
		/// <summary>
		/// e.Result holds one of three things: the response on success, the response carried by a
		/// WebException (null if it has none), or the exception itself. Callers must check its
		/// type.
		/// </summary>
		internal void RequestWebResponse(
			object sender,
			System.ComponentModel.DoWorkEventArgs e)
		{
			try
			{
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(MessageStrings.Get(387078));
				httpWebRequest.UserAgent = Common.AppUserAgent;
				// The timeout is in milliseconds, so 30000 means 30 seconds.
				httpWebRequest.Timeout = 30000;
				httpWebRequest.Method = MessageStrings.Get(387123);
				// An argument that is not a WebProxy makes the as-cast yield null, so Proxy is set
				// to null.
				if (e.Argument != null)
					httpWebRequest.Proxy = e.Argument as WebProxy;
				Logger.Log(
					MessageStrings.Get(1721) + httpWebRequest.Method + MessageStrings.Get(1726),
					Logger.Verbosity.Full);
				e.Result = (HttpWebResponse)httpWebRequest.GetResponse();
			}
			catch (Exception exception)
			{
				if (exception is WebException)
				{
					WebException webexception = exception as WebException;
					e.Result = (HttpWebResponse)webexception.Response;
				}
				else
				{
					e.Result = exception;
				}
			}
		}
		/// <summary>
		/// Orders items by LoginName with string.CompareTo, which is culture-sensitive. A null
		/// LoginName on x throws.
		/// </summary>
		internal int CompareByKey(
			CertificateItem x,
			CertificateItem y)
		{
			return x.LoginName.CompareTo(y.LoginName);
		}
		/// <summary>
		/// Always reports that no cancel is pending.
		/// </summary>
		internal bool IsCancelPending()
		{
			return false;
		}
		internal void UpdateUserDataFromSecuStamp(
			object sender,
			System.ComponentModel.DoWorkEventArgs e)
		{
			try
			{
				Logger.Log(MessageStrings.Get(387132), Logger.Verbosity.Full);
				// Without a user name or password nothing is requested and UserData, including
				// TSCount, is left unchanged.
				if (string.IsNullOrEmpty(Common.UserData.UserName) ||
					string.IsNullOrEmpty(Common.UserData.Password?.ToString()))
				{
					Logger.Log(MessageStrings.Get(387191), Logger.Verbosity.Full);
					return;
				}
				HttpWebResponse webResponse = null;
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Common.GetTSCountUrl());
				httpWebRequest.Method = MessageStrings.Get(10566);
				httpWebRequest.Credentials = new NetworkCredential(Common.UserData.UserName, Common.UserData.Password?.ToString());
				httpWebRequest.Headers.Add(MessageStrings.Get(10663), Common.AppUserAgent);
				WebRequest wr = Util.ApplyProxy(httpWebRequest);
                // HttpWebRequest.GetResponse throws a WebException for error status codes, which
                // goes to the catch block below.
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				// Overeni kreditu pro podpis (casova razitka)
				if (webResponse == null)
				{
					Logger.Log(MessageStrings.Get(387290), Logger.Verbosity.Full);
					return;
				}
				else
				{
					SecustampPlainInfoParser securityStampPlainParser = new SecustampPlainInfoParser(webResponse);
					Logger.Log(MessageStrings.Get(387339) + securityStampPlainParser.TSCount, Logger.Verbosity.Full);
					// A negative count is replaced by the sentinel -999999: -1 becomes -999999,
					// and 0 stays 0.
					Common.UserData.TSCount = securityStampPlainParser.TSCount >= 0 ? securityStampPlainParser.TSCount : -999999;
					Logger.Log(MessageStrings.Get(387358) + securityStampPlainParser.STCount, Logger.Verbosity.Full);
					Common.UserData.STCount = securityStampPlainParser.STCount >= 0 ? securityStampPlainParser.STCount : -999999;
                    Common.UserData.FirstName = securityStampPlainParser.FirstName;
                    Common.UserData.LastName = securityStampPlainParser.LastName;
					// A null or empty role list from the parser keeps the roles already stored.
					if (securityStampPlainParser.Roles != null && securityStampPlainParser.Roles.Count > 0)
						Common.UserData.Roles = securityStampPlainParser.Roles;
					// Check validity of trial:
					string tsBasicTrialValidityStr = securityStampPlainParser.GetRoleValidityStr(MessageStrings.Get(160570));
					// Account status and trial date are only updated when the parser returns a
					// validity string for that role.
					if (!string.IsNullOrEmpty(tsBasicTrialValidityStr))
					{
						// If parsing fails, TryParse sets TrialValidTo to DateTime.MinValue.
						DateTime.TryParse(tsBasicTrialValidityStr, out Common.UserData.TrialValidTo);
						// Extract account status:
						Common.UserData.AccStatus = securityStampPlainParser.HasRole(MessageStrings.Get(160570)) ? CurrentUserData.AccountStatus.TrialTS : CurrentUserData.AccountStatus.Valid;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Log(MessageStrings.Get(387377) + ex.ToString(), Logger.Verbosity.Full);
				// Only TSCount is reset here; fields assigned before the failure keep their new
				// values.
				Common.UserData.TSCount = -999999;
			}
		}
		}
		/// <summary>
		/// All three public fields must be set before ShowConnectionResult, because every branch
		/// uses Owner and Progress.
		/// </summary>
		private sealed class ConnectionResultHandler
		{
		public SigningForm2 Owner;
		public DownloadRequest Certificate;
		public IsdsService Progress;
		internal void ShowConnectionResult(
			MessageDownloadResult result)
		{
			Owner.Cursor = Cursors.Default;
			// A null result means no result came back at all. The message then depends on whether
			// a client certificate was used and whether a manual or automatic proxy is configured.
			if (result == null)
			{
				String err_msg_login = "";
				if (Certificate.ClientCertificate != null)
				{
					if (Common.ProxySettings != null && (Common.ProxySettings.Mode == ProxySettings.ProxyMode.Manual || Common.ProxySettings.Mode == ProxySettings.ProxyMode.Auto))
						err_msg_login = ErrorMessages.Error_Login_Cert_Proxy;
					else
						err_msg_login = ErrorMessages.Error_Login_Cert;
				}
				else
					err_msg_login = ErrorMessages.Error_Login;

				System.Windows.Forms.DialogResult dlgret = Util.ShowMessage(
					Owner,
					err_msg_login, UiMessages.Error_Login,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				Progress.Close();
				return;
			}
			// The success message uses the box ID and owner name from Progress, so Progress is
			// read before it is closed.
			if (result.IsSuccess())
			{
				System.Windows.Forms.DialogResult result2 = Util.ShowMessage(
					Owner,
					string.Format(UiMessages.Settings_DataBoxes_Test_Success, Progress.OwnerInfo.DbID, Progress.UserInfo.GetFullName()),
					UiMessages.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
				Progress.Close();
				return;
			}
			// Here Progress is closed before the error dialog is shown; the branches above close
			// it after their dialog.
			Progress.Close();
			// A 401 status gets a message chosen by the owner's proxy checkbox; any other failure
			// shows the result's own error message.
			if (result.Response != null && result.Response.StatusCode == HttpStatusCode.Unauthorized)
			{
				System.Windows.Forms.DialogResult dlgret = Util.ShowMessage(
					Owner,
					Owner.useProxyCheckBox.Checked ?
						ErrorMessages.Error_Login_Unauthorized_Advanced :
						ErrorMessages.Error_Login_Unauthorized_Basic,
					ErrorMessages.Error_Login,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				System.Windows.Forms.DialogResult dlgret = Util.ShowMessage(
					Owner,
					result.GetErrorMessage(false),
					ErrorMessages.Error_Login, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		}
		/// Pages of the Settings dialog
		public enum Pages
		{
			/// <summary>
			/// Default has the value 0.
			/// </summary>
			Default = 0,
			/// Account
			Account = 1,
			/// Login
			Login = 2,
			/// Proxy settings
			Proxy = 3,
			/// Data mailbox
			DataMailbox = 4,
			/// SignMaster
			SignMaster = 5,
			/// Signature settings
			Signature = 6,
			/// Signing profiles
			SigningProfiles = 7,
			/// Keychain 602
			Keychain602 = 8,
			/// Other
			Other = 9
		}
	}
}
