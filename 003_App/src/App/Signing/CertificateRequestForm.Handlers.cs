/*
 * Event handlers for the certificate request form. Background worker bodies make network calls and
 * put either a response or a caught exception into e.Result. The matching completion handlers
 * restore the form's controls, then branch on the result's type and result code to log, show
 * messages, update the request list or refresh it. The proxy test fetches a URL, optionally
 * through a WebProxy, and shows a success picture for 1.5 seconds on HTTP 200. Shared state is the
 * static Common.UserData (user name, password, STCount) and form controls such as RequestListView,
 * whose first row the query handler reads and edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Bluetooth.Requests;
using QuameLor.Core.Bluetooth.Responses;
using QuameLor.Core.eToken;
using QuameLor.Core.Logging;
using QuameLor.Core.Login;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;

namespace App.Signing
{
    public partial class CertificateRequestForm : Form
    {
        /// <summary>
        /// Picks one of two link strings by the user's subscription purchase mode. INITIAL selects
        /// the first string and any other mode selects the second. The chosen string goes to
        /// Util.OpenLink with this form as owner.
        /// </summary>
        private void OpenPurchaseLink(object sender,
            EventArgs e)
        {
            var mode = Common.UserData.GetSignerSubscriptionPurchaseMode();
            Util.OpenLink(this,
                mode == CurrentUserData.SignerSubcriptionPurchaseMode.INITIAL
                    ? StringTable.GetString2(51513)
                    : StringTable.GetString2(51572));
        }

        /// <summary>
        /// Writes a fixed log message, then reloads the user data.
        /// </summary>
        private void LogAndReload()
        {
            Logger.Log(StringTable.GetString2(67826));
            ReloadUserData();
        }

        /// <summary>
        /// Completion handler for the proxy test. FetchProxyTestResponse leaves one of three result
        /// shapes: null, an HttpWebResponse (including one taken from a WebException), or another
        /// Exception. The button and progress bar are restored before branching, so the form
        /// becomes usable again whichever branch runs.
        /// </summary>
        private void OnProxyTestCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            RequestButton.Enabled = true;
            RequestProgressBar.Visible = false;
            // A null result means no HTTP response came back, for example a WebException whose
            // Response was null.
            if (e.Result == null)
            {
                Logger.Log(StringTable.GetString2(67895));
                var dr = Util.ShowMessage(this, ErrorMessages2.Error_ProxyTest_NoResponse,
                    ErrorMessages2.Error_Title_Connection, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (e.Result is System.Net.HttpWebResponse)
            {
                var response = e.Result as System.Net.HttpWebResponse;
                // Logs the numeric status, e.g. 404 for NotFound, with its description. Only
                // status 200 counts as success.
                Logger.Log(string.Format(StringTable.GetString2(67926),
                    (int) response.StatusCode, response.StatusDescription));
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    SuccessPicture.Visible = true;
                    // Each successful test creates a new Timer that fires after 1500 ms. On its
                    // first tick, OnSuccessTimerTick hides the picture and disables that timer.
                    var timer = new Timer();
                    timer.Interval = 1500;
                    timer.Tick += OnSuccessTimerTick;
                    timer.Start();
                }
                else
                {
                    // The status here is the enum name rather than the number, e.g. NotFound,
                    // joined to the description by a separator string.
                    Util.ShowMessage(this, response.StatusCode + StringTable.GetString2(3475) + response.StatusDescription,
                        ErrorMessages2.Error_Title_Connection, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                }
            }
            else if (e.Result is Exception)
            {
                // Any other exception is logged and shown by its Message only.
                var exc = e.Result as Exception;
                Logger.Log(StringTable.GetString2(3475) + exc.Message);
                Util.ShowMessage(this, exc.Message, ErrorMessages2.Error_Title_Connection,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
            }
        }

        /// <summary>
        /// Finds the timer that raised the tick through sender and disables it, so every timer
        /// started by a successful test ticks once.
        /// </summary>
        private void OnSuccessTimerTick(object sender, EventArgs e)
        {
            SuccessPicture.Visible = false;
            (sender as Timer).Enabled = false;
        }

        /// <summary>
        /// Eight independent boolean flags, plus a mapping from the flags that are set to display
        /// strings.
        /// </summary>
        public class FeatureSet
        {
            public bool FeatureFlag1 , FeatureFlag2 ,
                        FeatureFlag3, FeatureFlag4,
                        FeatureFlag5, FeatureFlag6,
                        FeatureFlag7, FeatureFlag8;

            /// <summary>
            /// Sets all eight flags to the same value. The chained assignment covers seven flags
            /// and the following statement sets FeatureFlag7.
            /// </summary>
            public FeatureSet(bool value)
            {
                FeatureFlag1 = FeatureFlag2 = FeatureFlag3 =
                    FeatureFlag4 = FeatureFlag6 = FeatureFlag5 = FeatureFlag8 =
                        value;
                FeatureFlag7 = value;

            }

            /// <summary>
            /// Adds the string for each true flag, in flag order from 1 to 8. For example, with
            /// only FeatureFlag2 and FeatureFlag5 set, the list holds the second and fifth strings
            /// in that order. When no flag is set, the list is empty.
            /// </summary>
            public List<string> GetEnabledFeatures()
            {
                var r = new List<string>();
                if (FeatureFlag1) r.Add(StringTable.GetString2(390742));
                if (FeatureFlag2) r.Add(StringTable.GetString2(390757));
                if (FeatureFlag3) r.Add(StringTable.GetString2(390768));
                if (FeatureFlag4) r.Add(StringTable.GetString2(390779));
                if (FeatureFlag5) r.Add(StringTable.GetString2(390802));
                if (FeatureFlag6) r.Add(StringTable.GetString2(390833));
                if (FeatureFlag7) r.Add(StringTable.GetString2(390852));
                if (FeatureFlag8) r.Add(StringTable.GetString2(390869));
                return r;
            }
        }

        /// <summary>
        /// Swaps the loading bar for the count label. The label text is replaced only when STCount
        /// is zero or more, so a negative count leaves the label's previous text.
        /// </summary>
        private void OnUserDataLoaded(object sender,
            RunWorkerCompletedEventArgs e)
        {
            LoadingBar.Visible = false;
            CountLabel.Visible = true;
            if (Common.UserData.STCount >= 0)
            {
                CountLabel.Text = Common.UserData.STCount.ToString();
            }
        }

        /// <summary>
        /// Leaves the busy state by calling SetBusyState with false.
        /// </summary>
        private void ResetBusyState()
        {
            SetBusyState(false);
        }

        /// <summary>
        /// Worker body for a BatchImportAPI certificate request, sent with the current user's name,
        /// password and client name. The other arguments are two nulls, two empty strings and true.
        /// A BTCommunicationException is stored as the result rather than thrown, so the completion
        /// handler can tell it apart by type. Other exceptions are not caught here.
        /// </summary>
        private void RequestCertificateWork(object sender,
            DoWorkEventArgs e)
        {
            try
            {
                e.Result = AppSettings.BtService.SendGenCertRequest(
                    BTGenCertRequest.CertRequestType.BatchImportAPI, null, null, Common.UserData.UserName,
                    Common.UserData.Password, GetClientName(), "", "", true);
            }
            catch (BTCommunicationException ex)
            {
                e.Result = ex;
            }
        }

        /// <summary>
        /// Restores the cursor and enabled state and hides progress before looking at the result.
        /// Any result that is not a BTCommunicationException is cast to BTPlainResponse, so the
        /// worker must return that type or null.
        /// </summary>
        private void OnCertificateRequestCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            Cursor = Cursors.Default;
            Enabled = true;
            HideProgress();
            if (e.Result is BTCommunicationException)
            {
                (e.Result as BTCommunicationException).Show(this);
            }
            else
            {
                // A direct cast rather than "as": a result of any other type throws
                // InvalidCastException at this line.
                var response = (BTPlainResponse) e.Result;
                if (response == null)
                {
                    Logger.Log(StringTable.GetString2(67943));
                    Util.ShowMessage(this, ErrorMessages.Error_BTGenCert_NullResponse,
                        ErrorMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    // On success, the response's base64Data is formatted into the message, and
                    // then RefreshRequests runs.
                    if (response.resultCode == BTResultCode.Success)
                    {
                        Logger.Log(StringTable.GetString2(68018));
                        Util.ShowMessage(this,
                            string.Format(
                                ErrorMessages.Message_BTGenCert_Success_SignMaster,
                                response.base64Data), Resources.Message, MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                        RefreshRequests();
                    }
                    else if (response.resultCode == BTResultCode.RequestPending)
                    {
                        Logger.Log(StringTable.GetString2(68081));
                        Util.ShowMessage(this,
                            ErrorMessages
                                .Error_BTGenCert_PendingRequest,
                            Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // For any other code, the code is logged and its localized text is
                        // fetched. For AccessDenied and Failed, a non-empty errorDescription is
                        // appended between two strings, giving localized text, then the first
                        // string, the description and the closing string.
                        Logger.Log(StringTable.GetString2(68200) + response.resultCode);
                        var localResultDesc = Util.GetLocalizedBTResult(response.resultCode);
                            if (response.resultCode == BTResultCode.AccessDenied
                            || response.resultCode == BTResultCode.Failed)
                        {
                            if (!string.IsNullOrEmpty(response.errorDescription))
                            {
                                localResultDesc += StringTable.GetString2(3577) + response.errorDescription + StringTable.GetString2(2623);
                            }
                        }

                        Util.ShowMessage(this,
                            string.Format(ErrorMessages.Error_BTGenCert_Detail, localResultDesc),
                            ErrorMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                    }
                }
            }
        }

        /// <summary>
        /// Worker body for the status query. e.Argument must be a string, or the cast throws. If
        /// Common.UserData is null, the ?. operators pass null for both user name and password.
        /// BTCommunicationException is stored as the result, the same way as in
        /// RequestCertificateWork.
        /// </summary>
        private void QuerySignMasterWork(object sender,
            DoWorkEventArgs e)
        {
            try
            {
                e.Result = AppSettings.BtService.SendQuerySignMasterRequest(
                    (string) e.Argument,
                    Common.UserData?.UserName, Common.UserData?.Password, GetClientName(), true);
            }
            catch (BTCommunicationException ex)
            {
                e.Result = ex;
            }
        }

        /// <summary>
        /// Restores the form, then branches on the result. A null result shows an error, a
        /// communication exception shows itself, and a BTResponse is handled by result code and
        /// then by request state.
        /// </summary>
        private void OnQuerySignMasterCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            Enabled = true;
            Cursor = Cursors.Default;
            HideProgress();
            if (e.Result == null)
            {
                Util.ShowMessage(this, Resources.Error_BT_NullResponse,
                    Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (e.Result is BTCommunicationException)
            {
                (e.Result as BTCommunicationException).Show(this);
            }
            else if (e.Result is BTResponse)
            {
                // Items[0] requires RequestListView to have at least one row. That row gives the
                // name used in every message below, and its third subitem is overwritten when the
                // state is ACCEPTED.
                var row = RequestListView.Items[0];
                var signMasterName = row.SubItems[0].Text;
                var response = e.Result as BTResponse;
                // NotFound gets its own message that includes the name. Every other non-success
                // code shows only its localized text.
                if (response.resultCode == BTResultCode.NotFound)
                {
                    Util.ShowMessage(this,
                        string.Format(
                            Resources.Error_SignMaster_Request_NotFound,
                            signMasterName), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (response.resultCode != BTResultCode.Success)
                {
                    Util.ShowMessage(this, Util.GetLocalizedBTResult(response.resultCode),
                        Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    // A successful response is treated as BTQuerySignMasterResponse, and
                    // RequestState decides which message follows.
                    var reply = (response as BTQuerySignMasterResponse);
                    Logger.Log(StringTable.GetString2(68263)+reply.RequestState);

                    if (reply.RequestState.Equals(BTPendingCertRequest.RequestState.RECEIVED))
                    {
                        Util.ShowMessage(this,
                            string.Format(
                                ErrorMessages2
                                    .Message_SignMaster_Request_Received,
                                signMasterName), Resources.Message, MessageBoxButtons.OK,
                            MessageBoxIcon.Information, true);
                    }
                    else if (reply.RequestState.Equals(BTPendingCertRequest.RequestState.ACCEPTED))
                    {
                        // ACCEPTED with no CertSerial sets the status column, informs the user and
                        // calls OnSignMasterRequestAccepted with the name. ACCEPTED with a serial
                        // only changes the column text and shows no message.
                        if (string.IsNullOrEmpty(reply.CertSerial))
                        {
                            row.SubItems[2].Text = ErrorMessages2.SignMaster_Request_Accepted;
                            Util.ShowMessage(this,
                                string.Format(ErrorMessages2.Message_SignMaster_Request_Accepted,
                                    signMasterName),
                                Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                            OnSignMasterRequestAccepted(signMasterName);
                            return;
                        }

                        row.SubItems[2].Text =
                            ErrorMessages2.SignMaster_Request_Accepted_CertIssued;
                        return;
                    }
                    else if (reply.RequestState.Equals(BTPendingCertRequest.RequestState.CERT_ISSUED))
                    {
                        // CERT_ISSUED shows a warning that includes both the name and the
                        // certificate serial.
                        Util.ShowMessage(this,
                            string.Format(ErrorMessages2.Warning_SignMaster_Request_CertIssued,
                                signMasterName, reply.CertSerial),
                            Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                    }
                    else if (reply.RequestState.Equals(BTPendingCertRequest.RequestState.REJECTED))
                    {
                        Util.ShowMessage(this,
                            string.Format(Resources.Error_SignMaster_Request_Rejected,
                                signMasterName),
                            Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // After a rejection, RefreshRequests reloads the request list.
                        RefreshRequests();
                    }
                    else if (!string.IsNullOrEmpty(reply.StatusMsg))
                    {
                        // Any other state shows StatusMsg when it has text. If StatusMsg is empty,
                        // nothing is shown.
                        Logger.Log(StringTable.GetString2(68350) + reply.StatusMsg);
                        Util.ShowMessage(this, reply.StatusMsg, Resources.Error,
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        [Serializable]
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Shared instance whose methods match the delegate types of the static fields that
            /// follow.
            /// </summary>
            public static readonly CertificateRequestForm.DelegateCache Instance =
                new CertificateRequestForm.DelegateCache();

            /// <summary>
            /// Has the same shape as HandleSwitchUserResult.
            /// </summary>
            public static eTokenCommunicationPipeClient.OnSwitchUserResultHandler
                SwitchUserHandler;

            /// <summary>
            /// Has the same shape as IsAppLoginUsable.
            /// </summary>
            public static Func<AppLogin, bool> AppLoginFilter;

            /// <summary>
            /// Has the same shape as GetAppLoginId.
            /// </summary>
            public static Func<AppLogin, string>
                AppLoginIdSelector;

            /// <summary>
            /// Has the same shape as FetchProxyTestResponse.
            /// </summary>
            public static DoWorkEventHandler
                ProxyTestHandler;

            /// <summary>
            /// Has the same shape as CompareItems.
            /// </summary>
            public static Comparison<LoginInfo>
                ItemComparer;

            /// <summary>
            /// Has the same shape as HasCertificateError.
            /// </summary>
            public static Func<SigningProfile, bool>
                SigningProfileFilter;

            /// <summary>
            /// GetThumbnailImageAbort takes no arguments and returns bool, the same shape as
            /// IsNotSupported.
            /// </summary>
            public static System.Drawing.Image.GetThumbnailImageAbort
                ThumbnailAbortHandler;

            public static DoWorkEventHandler
                CertRequestHandler;

            public DelegateCache()
            {
            }

            /// <summary>
            /// Logs one of two messages depending on success, then disposes the client. A null
            /// client is skipped by the ?. operator.
            /// </summary>
            internal
                void
                HandleSwitchUserResult(
                    eTokenCommunicationPipeClient client,
                    bool success)
            {
                if (success)
                    Logger.Log(StringTable.GetString2(390880));
                else
                    Logger.Log(
                        StringTable.GetString2(390923));
                client?.Dispose();
            }

            /// <summary>
            /// True only when IsAcceptableByEToken passes and ID is not null, empty or whitespace.
            /// Because &amp;&amp; short-circuits, ID is checked only after the first test passes. A
            /// null session throws.
            /// </summary>
            internal bool IsAppLoginUsable(AppLogin
                session)
            {
                return session.IsAcceptableByEToken() &&
                       !string.IsNullOrWhiteSpace(session.ID);
            }

            /// <summary>
            /// Returns ID unchanged. Applied after IsAppLoginUsable, every returned ID is
            /// non-blank.
            /// </summary>
            internal
                string
                GetAppLoginId(
                    AppLogin session)
            {
                return session.ID;
            }

            /// <summary>
            /// Makes one HTTP request with the app's user agent, a 30000 ms (30 s) timeout and a
            /// method read from the string table. The proxy is set only when e.Argument is
            /// non-null, and an argument of another type than WebProxy gives null through the
            /// as-cast. Every outcome ends up in e.Result for OnProxyTestCompleted.
            /// </summary>
            internal
                void
                FetchProxyTestResponse(
                    object sender,
                    DoWorkEventArgs e)
            {
                try
                {
                    var request =
                        (System.Net.HttpWebRequest) System.Net.WebRequest.Create(
                            StringTable.GetString2(390992));
                    request.UserAgent = Common.AppUserAgent;
                    request.Timeout = 30000;
                    request.Method = StringTable.GetString2(391037);
                    if (e.Argument != null) request.Proxy = e.Argument as System.Net.WebProxy;
                    Logger.Log(StringTable.GetString2(3577) + request.Method + StringTable.GetString2(2623));
                    e.Result = (System.Net.HttpWebResponse) request.GetResponse();
                }
                catch (Exception ex)
                {
                    // A WebException can still carry the server's reply, e.g. a 403 or 500
                    // response. Keeping that reply lets the completion handler report its status.
                    // With no reply, the result becomes null and the no-response message is shown.
                    if (ex is System.Net.WebException)
                    {
                        var webex = ex as System.Net.WebException;
                        e.Result = (System.Net.HttpWebResponse) webex.Response;
                    }
                    else
                        e.Result = ex;
                }
            }

            /// <summary>
            /// Orders items by BoxName using string.CompareTo, which is culture-sensitive. A null
            /// first BoxName throws. A null second BoxName sorts before any non-null first name,
            /// because CompareTo(null) returns 1.
            /// </summary>
            internal int CompareItems(
                LoginInfo first,
                LoginInfo
                    second)
            {
                return first.BoxName.CompareTo(
                    second.BoxName);
            }

            /// <summary>
            /// True when the profile carries any non-null CertificateError.
            /// </summary>
            internal
                bool
                HasCertificateError(SigningProfile
                    profile)
            {
                return profile.CertificateError != null;
            }

            /// <summary>
            /// Returns false for every call. As a GetThumbnailImageAbort callback, false means
            /// thumbnail generation is never aborted.
            /// </summary>
            internal bool IsNotSupported()
            {
                return false;
            }
        }
    }
}
