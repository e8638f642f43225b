/*
 * Event handlers and helpers for one part of a signing form. Background-worker methods call a
 * SignMasterClient to generate a certificate or to query a SignMaster request. They put either the
 * response or a caught UserMessageException into e.Result, and the matching completion handler
 * re-enables the UI and branches on the type and result code. Other handlers finish a proxy
 * connection test, show a loaded count and fill the profile list view from SigningProfile objects.
 * Nested types give a ValidTo comparer for list rows, a holder of static delegates with their
 * target methods, and a set of nine flags that turn into description strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using System.Collections;
using QuameLor.Core;
using QuameLor.Core.Bluetooth.Requests;
using QuameLor.Core.Bluetooth.Responses;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.eToken;
using QuameLor.Core.Login;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;
using SBX509;

namespace DocumentSigning
{
	public partial class SigningForm2 : Form
	{
		private void OpenPurchaseLink(object sender, EventArgs e)
		{
			// The purchase mode decides which of two message strings is opened as the link:
			// WebPortal picks one, and every other mode picks the other.
			CurrentUserData.SignerSubcriptionPurchaseMode signerSubscriptionPurchaseMode = Common.UserData.GetSignerSubscriptionPurchaseMode();
			Util.OpenLink(this, (signerSubscriptionPurchaseMode == CurrentUserData.SignerSubcriptionPurchaseMode.WebPortal) ? MessageStrings.Get(50789) : MessageStrings.Get(50848), null);
		}

		/// <summary>
		/// Completes the proxy test. The button and progress bar are restored first so the user can
		/// retry whatever the result. The result is handled as one of three cases (null, an
		/// HttpWebResponse or an Exception), and a result of any other type is ignored.
		/// </summary>
		private void OnProxyTestCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			hsmConnectButton.Enabled = true;
			hsmProgressBar.Visible = false;
			if (e.Result == null)
			{
				Logger.Log(MessageStrings.Get(65535), 0);
				DialogResult dialogResult = Util.ShowMessage(this, UiMessages.Error_ProxyTest_NoResponse, UiMessages.Error_Title_Connection, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
				return;
			}
			if (e.Result is HttpWebResponse)
			{
				HttpWebResponse httpWebResponse = e.Result as HttpWebResponse;
				Logger.Log(string.Format(MessageStrings.Get(65566), (int)httpWebResponse.StatusCode, httpWebResponse.StatusDescription), 0);
				// Only status 200 counts as success. It shows the logo, and a 1500 ms timer hides
				// it again; any other status is shown as the numeric code, a separator and the
				// status description.
				if (httpWebResponse.StatusCode == HttpStatusCode.OK)
				{
					hsmLogoPictureBox.Visible = true;
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer
					{
						Interval = 1500
					};
					timer.Tick += new EventHandler(OnCheckMarkTimerTick);
					timer.Start();
					return;
				}
				Util.ShowMessage(this, string.Concat(new object[]
				{
					httpWebResponse.StatusCode,
					MessageStrings.Get(1619),
					httpWebResponse.StatusDescription
				}), UiMessages.Error_Title_Connection, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
				return;
			}
			else if (e.Result is Exception)
			{
				Exception ex = e.Result as Exception;
				Logger.Log(MessageStrings.Get(1619) + ex.Message, 0);
				DialogResult dialogResult2 = Util.ShowMessage(this, ex.Message, UiMessages.Error_Title_Connection, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
			}
		}

		/// <summary>
		/// Tick handler for the one-shot check-mark timer. Setting Enabled to false on the sender
		/// stops it after the first tick, so the logo is hidden once, about 1.5 s after it
		/// appeared.
		/// </summary>
		private void OnCheckMarkTimerTick(object sender, EventArgs e)
		{
			hsmLogoPictureBox.Visible = false;
			(sender as System.Windows.Forms.Timer).Enabled = false;
		}

		/// <summary>
		/// Rebuilds the profile list view and the state of the buttons around it. The buttons are
		/// updated even when profiles is null, and in that case the existing rows are left in
		/// place. Stop, export and refresh need both the auto checkbox ticked and at least one
		/// selected row, while start needs only the checkbox.
		/// </summary>
		private void PopulateProfiles(List<SigningProfile> profiles)
		{
			bool hasSelection = renewalAutoCheckBox.Checked && renewalListView.SelectedItems.Count > 0;
			renewalStopButton.Enabled = hasSelection;
			renewalExportButton.Enabled = hasSelection;
			renewalRefreshButton.Enabled = hasSelection;
			renewalStartButton.Enabled = renewalAutoCheckBox.Checked;
			if (profiles != null)
			{
				// The value is reassigned on every branch for each profile, so nothing carries
				// over from one row to the next.
				string visualization = string.Empty;
				renewalListView.BeginUpdate();
				renewalListView.Items.Clear();
				foreach (SigningProfile profile in profiles)
				{
					if (profile.Visualize)
					{
						visualization = Resources.CheckMark;
						// Example: a profile with Visualize true and UseText false gets the check
						// mark, then a separator, then the without-text note.
						if (!profile.UseText)
						{
							visualization = visualization + MessageStrings.Get(1619) + UiMessages.SigningProfile_VisualizationWithoutText;
						}
					}
					else
					{
						visualization = MessageStrings.Get(1622);
					}
					string certificateName;
					// Remote profiles show a placeholder string in the certificate column. Other
					// types show the certificate display name, or an empty string when there is no
					// certificate.
					if (profile.Type != SigningProfile.SigningProfileType.Remote)
					{
						TElX509Certificate certificate = profile.Certificate;
						certificateName = Util.StringOrEmpty(certificate != null ? certificate.GetCertDisplayName(1, true) : null);
					}
					else
					{
						certificateName = MessageStrings.Get(1622);
					}
					// The column order here must match the list view's columns: alias,
					// certificate, timestamp, visualization, reason, location.
					ListViewItem item = new ListViewItem(new string[]
					{
						Util.StringOrEmpty(profile.Alias),
						certificateName,
						profile.AddTimeStamp ? Resources.CheckMark : MessageStrings.Get(1622),
						visualization,
						Util.StringOrEmpty(profile.Reason),
						Util.StringOrEmpty(profile.Location)
					});
					if (profile.IsDefault)
					{
						item.Font = new Font(item.Font, FontStyle.Bold);
					}
					// This checks the original font's style, so a default Local profile with no
					// certificate ends up bold and italic in maroon. The expiring colour is only
					// applied when that first case does not match.
					if (profile.Certificate == null && profile.Type == SigningProfile.SigningProfileType.Local)
					{
						item.ForeColor = Color.Maroon;
						item.Font = new Font(item.Font, item.Font.Style | FontStyle.Italic);
					}
					else if (profile.IsCertificateExpiring)
					{
						item.ForeColor = Color.Chocolate;
					}
					// The profile is stored in Tag so that selection handlers can get back to the
					// SigningProfile behind a row.
					item.Tag = profile;
					renewalListView.Items.Add(item);
				}
				renewalListView.EndUpdate();
				// After Clear and the refill, the selection handler is run directly so that
				// dependent controls match the new contents.
				OnProfileListSelectionChanged(renewalListView, null);
			}
			// A loading error from the profiles manager is shown whether or not a list was passed
			// in; otherwise the label is hidden.
			if (!string.IsNullOrEmpty(SigningProfilesManager.LoadingError))
			{
				serverLabel.Text = UiMessages.Error.ToUpper() + MessageStrings.Get(5532) + SigningProfilesManager.LoadingError;
				serverLabel.Visible = true;
				return;
			}
			serverLabel.Visible = false;
		}

		private void OnCountLoaded(object sender, RunWorkerCompletedEventArgs e)
		{
			secondaryProgressBar.Visible = false;
			tokenLabel.Visible = true;
			// A negative count leaves the label's previous text in place, while the label is still
			// made visible.
			if (Common.UserData.STCount >= 0)
			{
				tokenLabel.Text = Common.UserData.STCount.ToString();
			}
		}

		/// <summary>
		/// Runs on the worker thread. Only UserMessageException is caught and passed on through
		/// e.Result; any other exception leaves this method uncaught.
		/// </summary>
		private void GenerateCertificateWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				DoWorkEventArgs doWorkEventArgs = e;
				SignMasterClient btgenCert = PathValidator.Bluetooth;
				BTGenCertRequest.CertRequestType certType = BTGenCertRequest.CertRequestType.SignMaster;
				string subject = null;
				EncryptedString encryptedString = null;
				string inn = "";
				// The user name and password each come out null when there is no current user
				// data, and the password is also null when the user has none stored.
				string userName = Common.UserData?.UserName;
				object password;
				if (Common.UserData == null)
				{
					password = null;
				}
				else
				{
					EncryptedString password2 = Common.UserData.Password;
					password = ((password2 != null) ? password2.ToString() : null);
				}
				doWorkEventArgs.Result = btgenCert.GenCert(certType, subject, encryptedString, userName, (string)password, GetSelectedDevice(), inn, "", true);
			}
			catch (UserMessageException ex)
			{
				e.Result = ex;
			}
		}

		/// <summary>
		/// Runs on the UI thread once generation finishes. The cursor, the form's Enabled state and
		/// the wait animation are restored before any message box is shown.
		/// </summary>
		private void OnCertificateGenerated(object sender, RunWorkerCompletedEventArgs e)
		{
			this.Cursor = Cursors.Default;
			this.Enabled = true;
			StopWaitAnimation();
			if (e.Result is UserMessageException)
			{
				DialogResult dialogResult = (e.Result as UserMessageException).Show(this);
				return;
			}
			// A direct cast is used here because any result that is not a UserMessageException is
			// expected to be a BTPlainResponse or null.
			BTPlainResponse btplainResponse = (BTPlainResponse)e.Result;
			if (btplainResponse == null)
			{
				Logger.Log(MessageStrings.Get(65583), 0);
				DialogResult dialogResult2 = Util.ShowMessage(this, GenCertMessages.Error_BTGenCert_NullResponse, GenCertMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
				return;
			}
			// On success, the response's base64Data is put into the success message and the
			// SignMaster request list is refreshed. A pending request is only reported and nothing
			// is refreshed.
			if (btplainResponse.resultCode == BTResultCode.Ok)
			{
				Logger.Log(MessageStrings.Get(65658), 0);
				Util.ShowMessage(this, string.Format(GenCertMessages.Message_BTGenCert_Success_SignMaster, btplainResponse.base64Data), Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, false);
				RefreshSignMasterRequests();
				return;
			}
			if (btplainResponse.resultCode == BTResultCode.NotAllowedPendingRequest)
			{
				Logger.Log(MessageStrings.Get(65721), 0);
				Util.ShowMessage(this, GenCertMessages.Error_BTGenCert_PendingRequest, Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, false);
				return;
			}
			Logger.Log(MessageStrings.Get(65840) + btplainResponse.resultCode, 0);
			string text = Util.GetLocalizedBTResult(btplainResponse.resultCode);
			// Only MSerror and internalError append the server's errorDescription to the localized
			// text, and only when that description is not empty.
			if (btplainResponse.resultCode == BTResultCode.MSerror || btplainResponse.resultCode == BTResultCode.internalError)
			{
				if (!string.IsNullOrEmpty(btplainResponse.errorDescription))
				{
					text = text + MessageStrings.Get(1721) + btplainResponse.errorDescription + MessageStrings.Get(1726);
				}
			}
			DialogResult dialogResult3 = Util.ShowMessage(this, string.Format(GenCertMessages.Error_BTGenCert_Detail, text), GenCertMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
		}

		/// <summary>
		/// The worker argument must be the inn string. The credentials come from the current user
		/// data in the same way as in GenerateCertificateWork.
		/// </summary>
		private void QuerySignMasterWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				DoWorkEventArgs doWorkEventArgs = e;
				SignMasterClient btquerySignMaster = PathValidator.Bluetooth;
				string inn = (string)e.Argument;
				CurrentUserData userData = Common.UserData;
				object userName;
				if (userData == null)
				{
					userName = null;
				}
				else
				{
					userName = userData.UserName;
				}
				object password;
				if (Common.UserData == null)
				{
					password = null;
				}
				else
				{
					EncryptedString encryptedString = Common.UserData.Password;
					password = ((encryptedString != null) ? encryptedString.ToString() : null);
				}
				doWorkEventArgs.Result = btquerySignMaster.QuerySignMasterReq(inn, (string)userName, (string)password, GetSelectedDevice(), true);
			}
			catch (UserMessageException ex)
			{
				e.Result = ex;
			}
		}

		/// <summary>
		/// Completion handler for the query. Null, exception and non-Ok result codes are each
		/// reported and then stop further handling.
		/// </summary>
		private void OnSignMasterQueried(object sender, RunWorkerCompletedEventArgs e)
		{
			this.Enabled = true;
			this.Cursor = Cursors.Default;
			StopWaitAnimation();
			if (e.Result == null)
			{
				DialogResult dialogResult = Util.ShowMessage(this, Resources.Error_BT_NullResponse, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
				return;
			}
			if (e.Result is UserMessageException)
			{
				DialogResult dialogResult2 = (e.Result as UserMessageException).Show(this);
				return;
			}
			if (e.Result is BTResponse)
			{
				// This expects tokenListView to hold at least one row. The inn used in every
				// message is the text of that first row's first column.
				ListViewItem listViewItem = tokenListView.Items[0];
				string inn = listViewItem.SubItems[0].Text;
				BTResponse btresponse = e.Result as BTResponse;
				if (btresponse.resultCode == BTResultCode.SignMasterNotFound)
				{
					DialogResult dialogResult3 = Util.ShowMessage(this, string.Format(Resources.Error_SignMaster_Request_NotFound, inn), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
					return;
				}
				// Anything that is not Ok, apart from SignMasterNotFound, gets the generic
				// localized result text.
				if (btresponse.resultCode != BTResultCode.Ok)
				{
					DialogResult dialogResult4 = Util.ShowMessage(this, Util.GetLocalizedBTResult(btresponse.resultCode), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
					return;
				}
				BTQuerySignMasterResponse btquerySignMasterResponse = btresponse as BTQuerySignMasterResponse;
				Logger.Log(MessageStrings.Get(65903) + btquerySignMasterResponse.RequestState, 0);
				// Queued only tells the user the request was received and leaves the row
				// unchanged.
				if (btquerySignMasterResponse.RequestState.Equals(BTPendingCertRequest.RequestState.Queued))
				{
					Util.ShowMessage(this, string.Format(UiMessages.Message_SignMaster_Request_Received, inn), Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, false);
					return;
				}
				if (btquerySignMasterResponse.RequestState.Equals(BTPendingCertRequest.RequestState.Accepted))
				{
					// An accepted request with no certificate serial yet marks column 2 as
					// accepted and goes on to HandleAcceptedRequest. If a serial is present, only
					// the column text changes and no message is shown.
					if (string.IsNullOrEmpty(btquerySignMasterResponse.CertSerial))
					{
						listViewItem.SubItems[2].Text = UiMessages.SignMaster_Request_Accepted;
						DialogResult dialogResult5 = Util.ShowMessage(this, string.Format(UiMessages.Message_SignMaster_Request_Accepted, inn), Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, false);
						this.HandleAcceptedRequest(inn);
						return;
					}
					listViewItem.SubItems[2].Text = UiMessages.SignMaster_Request_Accepted_CertIssued;
					return;
				}
				else
				{
					if (btquerySignMasterResponse.RequestState.Equals(BTPendingCertRequest.RequestState.CertCreated))
					{
						DialogResult dialogResult6 = Util.ShowMessage(this, string.Format(UiMessages.Warning_SignMaster_Request_CertIssued, inn, btquerySignMasterResponse.CertSerial), Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);
						return;
					}
					// A rejected request refreshes the request list after the message. For any
					// other state, StatusMsg is shown and logged only when it is not empty.
					if (btquerySignMasterResponse.RequestState.Equals(BTPendingCertRequest.RequestState.Rejected))
					{
						DialogResult dialogResult7 = Util.ShowMessage(this, string.Format(Resources.Error_SignMaster_Request_Rejected, inn), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
						RefreshSignMasterRequests();
						return;
					}
					if (!string.IsNullOrEmpty(btquerySignMasterResponse.StatusMsg))
					{
						Logger.Log(MessageStrings.Get(65990) + btquerySignMasterResponse.StatusMsg, 0);
						DialogResult dialogResult8 = Util.ShowMessage(this, btquerySignMasterResponse.StatusMsg, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
					}
					return;
				}
			}
		}

		private Label tokenLabel;

		private ListView tokenListView;

		private ProgressBar secondaryProgressBar;

		private Button hsmConnectButton;

		private ProgressBar hsmProgressBar;

		private PictureBox hsmLogoPictureBox;

		private Button renewalStartButton;

		private Button renewalStopButton;

		private Button renewalRefreshButton;

		private Button renewalExportButton;

		private ListView renewalListView;

		private CheckBox renewalAutoCheckBox;

		private Label serverLabel;

		/// <summary>
		/// Orders list rows by the ValidTo date of the TElX509Certificate stored in each row's Tag.
		/// If either row lacks a certificate tag, the two rows count as equal (0).
		/// </summary>
		private class ValidToComparer : IComparer
		{
			public int Compare(object o1, object o2)
			{
				ListViewItem listViewItem = (ListViewItem) o1;
				ListViewItem listViewItem2 = (ListViewItem)o2;
				TElX509Certificate telX509Certificate = listViewItem.Tag as TElX509Certificate;
				TElX509Certificate telX509Certificate2 = listViewItem2.Tag as TElX509Certificate;
				if (telX509Certificate == null || telX509Certificate2 == null)
				{
					return 0;
				}
				DateTime validTo = telX509Certificate.ValidTo;
				return validTo.CompareTo(telX509Certificate2.ValidTo);
			}
		}

		[Serializable]
		private sealed partial class DelegateCache
		{
			/// <summary>
			/// The static delegate fields are declared here with no assignment in this class. The
			/// instance methods below match the SwitchUserHandler, IsAcceptableFilter and
			/// LoginIdSelector delegate shapes.
			/// </summary>
			public static readonly DelegateCache Instance = new DelegateCache();

			public static eTokenCommunicationPipeClient.OnSwitchUserResultHandler SwitchUserHandler;

			public static Func<AppLogin, bool> IsAcceptableFilter;

			public static Func<AppLogin, string> LoginIdSelector;

			public static DoWorkEventHandler DoWorkHandler;

			public static Comparison<CertificateItem> ProfileComparison;

			public static Image.GetThumbnailImageAbort ThumbnailAbortHandler;

			public static DoWorkEventHandler DoWorkCompletedHandler;

			/// <summary>
			/// Logs one of two messages depending on the switch-user outcome, then closes the pipe
			/// client when it is not null.
			/// </summary>
			internal void OnSwitchUserResult(eTokenCommunicationPipeClient client, bool success)
			{
				if (success)
				{
					Logger.Log(MessageStrings.Get(386966), 0);
				}
				else
				{
					Logger.Log(MessageStrings.Get(387009), 0);
				}
				client?.Close();
			}

			/// <summary>
			/// A login counts as selectable only if the eToken accepts it and its ID is not null,
			/// empty or whitespace.
			/// </summary>
			internal bool IsSelectableLogin(AppLogin login)
			{
				return login.IsAcceptableByEToken() && !string.IsNullOrWhiteSpace(login.ID);
			}

			internal string GetLoginId(AppLogin login)
			{
				return login.ID;
			}
		}

		public class SigningPhase
		{
			public bool OptionOne;

			public bool OptionTwo;

			public bool OptionThree;

			public bool OptionFour;

			public bool OptionFive;

			public bool OptionSix;

			public bool OptionSeven;

			public bool OptionEight;

			public bool OptionNine;

			public SigningPhase(bool value)
			{
				// The chained assignment gives all nine flags the same value, so true turns on
				// every option and false turns them all off.
				this.OptionOne = (this.OptionTwo = (this.OptionThree = (this.OptionFour = (this.OptionFive = (this.OptionSeven = (this.OptionSix = (this.OptionEight = (this.OptionNine = value))))))));
			}

			/// <summary>
			/// Builds the list of description strings in a fixed order, one for each flag checked
			/// below that is set. With every flag false, the list is empty.
			/// </summary>
			public List<string> ToDescriptionList()
			{
				List<string> list = new List<string>();
				if (this.OptionOne)
				{
					list.Add(MessageStrings.Get(386841));
				}
				if (this.OptionTwo)
				{
					list.Add(MessageStrings.Get(386856));
				}
				if (this.OptionThree)
				{
					list.Add(MessageStrings.Get(386867));
				}
				if (this.OptionFour)
				{
					list.Add(MessageStrings.Get(386878));
				}
				if (this.OptionSix)
				{
					list.Add(MessageStrings.Get(386901));
				}
				if (this.OptionSeven)
				{
					list.Add(MessageStrings.Get(133959));
				}
				if (this.OptionEight)
				{
					list.Add(MessageStrings.Get(386932));
				}
				if (this.OptionNine)
				{
					list.Add(MessageStrings.Get(386955));
				}
				return list;
			}
		}
	}
}
