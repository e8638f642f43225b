/*
 * Fills in and reacts to parts of the certificate request form using nested helper types. A page
 * enum names the form's sections. A worker handler asks the SecuStamp count endpoint for the
 * current user's timestamp counts, names, roles and trial state and writes them into the shared
 * Common.UserData. A login handler turns a connection-test result into a message box and resets
 * the busy client. A list updater rebuilds the signing profile list view, sets its buttons and
 * shows certificate warnings and any SigningProfilesManager loading error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;

using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Login.SecuStamp;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;

using Dalvavia.Generators;

namespace App.Signing
{
    public partial class CertificateRequestForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Names the sections the form can show or jump to; Default is first, so it is also the
        /// enum's zero value.
        /// </summary>
        public enum Pages
        {
            Default,
            Account,
            Login,
            Proxy,
            DataMailbox,
            SignMaster,
            Signature,
            SigningProfiles,
            Document,
            Other
        }

        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Has the BackgroundWorker DoWork signature but never sets e.Result: every outcome
            /// goes into Common.UserData and the log. Missing credentials return without touching
            /// any stored value. Any exception, including HTTP error statuses that GetResponse
            /// raises as WebException, sets only TSCount to the -999999 sentinel and leaves
            /// STCount, names and roles as they were.
            /// </summary>
            internal void LoadAccountInfo(object sender, DoWorkEventArgs e)
            {
                try
                {
                    Logger.Log("获取时间戳数量", Logger.Verbosity.Info);
                    // Both values are needed because they are sent as the request's network
                    // credentials; an early return keeps the previous counts.
                    if (string.IsNullOrEmpty(Common.UserData.UserName) || string.IsNullOrEmpty(Common.UserData.Password))
                    {
                        Logger.Log("请求时间戳数量失败: 用户信息异常", Logger.Verbosity.Info);
                        return;
                    }

                    HttpWebResponse response = null;
                    HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(Common.GetTSCountUrl());

                    request.Method = "GET";
                    request.Credentials = new NetworkCredential(Common.UserData.UserName, Common.UserData.Password);
                    request.UserAgent = Common.AppUserAgent;
                    // Each call adds a freshly generated trace context header, so separate count
                    // requests can be told apart.
                    request.Headers.Add("traceparent", Traceparent.GenerateNew(false).ToString());
                    // Must run before GetResponse so the request goes through the configured
                    // proxy.
                    Util.ApplyProxy(request);

                    response = (HttpWebResponse)request.GetResponse();
                    if (response == null)
                    {
                        Logger.Log("请求时间戳数量失败: SecuStamp返回空", Logger.Verbosity.Info);
                        return;
                    }

                    // Parses the response once; its count, name and role properties are then read
                    // field by field below.
                    var secu_response = new SecustampPlainInfoParser(response);
                    Logger.Log("时间戳数量: " + secu_response.TSCount, Logger.Verbosity.Info);
                    // Negative counts are replaced by the -999999 sentinel: a parsed -1 becomes
                    // -999999, while 0 or 5 are kept as they are.
                    Common.UserData.TSCount = secu_response.TSCount >= 0 ? secu_response.TSCount : -999999;
                    Logger.Log("文档时间戳数量: " + secu_response.STCount, Logger.Verbosity.Info);
                    Common.UserData.STCount = secu_response.STCount >= 0 ? secu_response.STCount : -999999;
                    Common.UserData.FirstName = secu_response.FirstName;
                    Common.UserData.LastName = secu_response.LastName;
                    // Roles are replaced only by a non-empty list; a null or empty result keeps
                    // the roles already stored.
                    if (secu_response.Roles != null)
                    {
                        if (secu_response.Roles.Count > 0)
                        {
                            Common.UserData.Roles = secu_response.Roles;
                        }
                    }

                    // AccountStatus and TrialValidTo change only when a trial validity string
                    // exists. If TryParse fails, it writes DateTime.MinValue into TrialValidTo. A
                    // validity string without the trial role still held counts as ExpiredTrial.
                    var trialStr = secu_response.GetRoleValidityStr(Common.USERTPL_TRIAL);
                    if (!string.IsNullOrEmpty(trialStr))
                    {
                        DateTime.TryParse(trialStr, out Common.UserData.TrialValidTo);
                        Common.UserData.AccountStatus = secu_response.HasRole(Common.USERTPL_TRIAL)
                            ? CurrentUserData.eAccountStatus.Trial
                            : CurrentUserData.eAccountStatus.ExpiredTrial;
                    }
                }
                catch (Exception ex)
                {
                    // Only TSCount is marked failed here; values assigned before the exception,
                    // such as STCount, stay as written.
                    Logger.Log("请求SecuStamp.TS.Count失败: " + ex.ToString(), Logger.Verbosity.Info);
                    Common.UserData.TSCount = -999999;
                }
            }
        }

        /// <summary>
        /// Form, Session and Busy must be set before HandleLoginResult runs. Every path through
        /// that method restores the default cursor and calls Busy.Reset.
        /// </summary>
        private sealed class LoginResultHandler
        {
            public CertificateRequestForm Form;
            public ConnectionSettings Session;
            public IsdsClient Busy;

            internal void HandleLoginResult(WorkerResult result)
            {
                Form.Cursor = Cursors.Default;
                // A null result means no answer came back at all. The message depends on how the
                // login was attempted: certificate login with a custom or IE proxy gets the
                // proxy-specific certificate text, certificate login otherwise gets the plain
                // certificate text, and a login without a certificate gets the generic login
                // error.
                if (result == null)
                {
                    string error = string.Empty;
                    if (Session.certificate != null)
                    {
                        if (Common.ProxySettings != null)
                        {
                            if (Common.ProxySettings.Mode == ProxySettings.ProxyMode.CUSTOM_PROXY || Common.ProxySettings.Mode == ProxySettings.ProxyMode.IE_PROXY)
                            {
                                error = ErrorMessages.Error_Login_Cert_Proxy;
                            }
                            else
                            {
                                error = ErrorMessages.Error_Login_Cert;
                            }
                        }
                        else
                        {
                            error = ErrorMessages.Error_Login_Cert;
                        }
                    }
                    else
                    {
                        error = ErrorMessages.Error_Login;
                    }

                    Util.ShowMessage(Form, error, ErrorMessages2.Error_Login, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Busy.Reset();
                    return;
                }
                // On success the message is built from the active session's data box ID and the
                // pending operation's last login, and only after that is Busy reset.
                if (result.IsValidatedSuccessfully())
                {
                    Util.ShowMessage(Form, string.Format(
                        ErrorMessages2.Settings_DataBoxes_Test_Success,
                        Busy.ActiveSession.DbID,
                        Busy.PendingOperation.GetLastLogin()
                        ),
                        ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Busy.Reset();
                    return;
                }

                // From here on Busy is reset before any error message is shown.
                Busy.Reset();
                if (result.Response != null)
                {
                    // A 401 response picks the advanced or basic unauthorized text from the
                    // summary confirmation checkbox. Every other failure falls through to the
                    // result's own error message.
                    if (result.Response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        Util.ShowMessage(Form,
                            Form.summaryConfirmCheck.Checked
                            ? ErrorMessages.Error_Login_Unauthorized_Advanced
                            : ErrorMessages.Error_Login_Unauthorized_Basic,
                            ErrorMessages.Error_Login,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                Util.ShowMessage(Form,
                    result.GetErrorMsg(false),
                    ErrorMessages.Error_Login,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Form must be set before RefreshSigningProfiles runs. ShowWarnings decides whether
        /// certificate problems found in the new list also pop up a message.
        /// </summary>
        private sealed class SigningProfileListUpdater
        {
            public CertificateRequestForm Form;
            public bool ShowWarnings;

            internal void RefreshSigningProfiles(List<SigningProfile> signingProfiles)
            {
                Form.finishGroup.Enabled = true;
                var button1 = Form.finishButton3;
                var button2 = Form.finishButton4;
                var button3 = Form.finishButton2;
                // The three profile action buttons need finishCheck checked and a selected row.
                // finishButton1 needs only the checkbox. For example, checked with nothing
                // selected enables finishButton1 alone.
                var setDefaultEnabled = Form.finishCheck.Checked ? (Form.finishListView.SelectedItems.Count > 0) : false;

                button3.Enabled = setDefaultEnabled;
                button2.Enabled = setDefaultEnabled;
                button1.Enabled = setDefaultEnabled;
                Form.finishButton1.Enabled = Form.finishCheck.Checked;

                // With a null list the rows are left as they are, but the progress bar and the
                // loading error label below are still updated.
                if (signingProfiles != null)
                {
                    string type = string.Empty;
                    // BeginUpdate and EndUpdate wrap the clear and refill so the list view is not
                    // redrawn for each added row.
                    Form.finishListView.BeginUpdate();
                    Form.finishListView.Items.Clear();
                    foreach (var signingprofile in signingProfiles)
                    {
                        // The visualization column shows a check mark, followed by a note when the
                        // profile visualizes without text, or a dash when it has no visualization.
                        if (signingprofile.Visualize)
                        {
                            type = Resources.CheckMark;
                            if (!signingprofile.UseText)
                            {
                                type += " (" + ErrorMessages2.SigningProfile_VisualizationWithoutText;
                            }
                        }
                        else
                        {
                            type = Resources.Dash;
                        }
                        // Column order is alias, certificate display name (a dash for standalone
                        // timestamp profiles), timestamp flag, visualization, reason and location.
                        var item = new ListViewItem(new string[] {
                            Util.StringOrEmpty(signingprofile.Alias),
                            signingprofile.Type != SigningProfile.SigningProfileType.StandaloneTimeStamp
                                ? Util.StringOrEmpty(signingprofile.Certificate?.GetCertDisplayName(1))
                                : Resources.Dash,
                            (signingprofile.AddTimeStamp ? Resources.CheckMark : Resources.Dash),
                            type,
                            Util.StringOrEmpty(signingprofile.Reason),
                            Util.StringOrEmpty(signingprofile.Location) });

                        if (signingprofile.IsDefault)
                        {
                            item.Font = new Font(item.Font, FontStyle.Bold);
                        }

                        // A signature profile without a certificate gets maroon italics, added on
                        // top of any bold from being default. This check comes before the expiry
                        // check, so such a profile is never shown in the expiring colour.
                        if (signingprofile.Certificate == null
                            && signingprofile.Type == SigningProfile.SigningProfileType.Signature)
                        {
                            item.ForeColor = Color.Maroon;
                            item.Font = new Font(item.Font, item.Font.Style | FontStyle.Italic);
                        }
                        else if (signingprofile.IsCertificateExpiring)
                        {
                            item.ForeColor = Color.Chocolate;
                        }

                        // Each row keeps its profile in Tag so selection and button handlers can
                        // get the profile back from the row.
                        item.Tag = signingprofile;
                        Form.finishListView.Items.Add(item);
                    }
                    Form.finishListView.EndUpdate();

                    // The selection handler is called directly with null arguments so the button
                    // states match the selection left after the list was cleared and refilled.
                    Form.finishListView_SelectedIndexChanged(Form.finishListView, null);

                    // Exactly one failing profile gives a warning naming its alias and error. Two
                    // or more give a single general warning. None gives no dialog.
                    if (ShowWarnings)
                    {
                        var profiles_with_certificate_state_error =
                            signingProfiles.Where(DelegateCache.Instance.HasCertificateError).ToList();

                        if (profiles_with_certificate_state_error.Count == 1)
                        {
                            var profile = profiles_with_certificate_state_error[0];
                            var dialog_result_single_declination = Util.ShowMessage(
                                Form,
                                string.Format(ErrorMessages2.Error_SigningProfile_CertificateError_Single, profile.Alias, profile.CertificateError.Message),
                                ErrorMessages2.Warning,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning,
                                false);
                        }
                        else if (profiles_with_certificate_state_error.Count > 1)
                        {
                            var dialog_result_multiple_declination = Util.ShowMessage(
                                Form,
                                ErrorMessages2.Error_SigningProfile_CertificateError_Multiple,
                                ErrorMessages2.Warning,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning,
                                false);
                        }
                    }
                }

                // The progress bar is always hidden at the end. A non-empty manager loading error
                // is shown with an upper-cased error prefix; otherwise the label is hidden.
                Form.sealProgressBar.Visible = false;
                if (!string.IsNullOrEmpty(SigningProfilesManager.LoadingError))
                {
                    Form.infoLabel4.Text = ErrorMessages2.Error.ToUpper() + ": " + SigningProfilesManager.LoadingError;
                    Form.infoLabel4.Visible = true;
                }
                else
                {
                    Form.infoLabel4.Visible = false;
                }
            }
        }
    }
}
