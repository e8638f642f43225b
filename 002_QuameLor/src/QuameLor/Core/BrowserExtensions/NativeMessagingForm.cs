using System;
using System.Net;
using System.Windows.Forms;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;

namespace QuameLor.Core.BrowserExtensions
{
    /// <summary>
    /// Invisible window of a start by a browser: in the native messaging modes it runs
    /// NativeMessenger's message loop over standard input and output; in CUS mode it processes the
    /// custom URL scheme link given as the first argument (parse, fetch the task package, verify
    /// it and answer the form). The window closes when the work is done.
    /// </summary>
    public class NativeMessagingForm : Form
    {
        public enum Mode
        {
            CHROME_NATIVE_MESSAGING,
            EDGE_NATIVE_MESSAGING,
            FIREFOX_NATIVE_MESSAGING,
            CUS
        }

        private readonly Mode mMode;
        private readonly string[] mArgs;
        private readonly IWin32Window mParent;
        private readonly string mOrigin;

        /// <param name="mode">How the program was started.</param>
        /// <param name="args">Command line; in CUS mode the first argument is the link.</param>
        /// <param name="parent">The browser's window, owner of every dialog, or null.</param>
        /// <param name="origin">Caller origin passed by Chromium browsers, or null.</param>
        public NativeMessagingForm(Mode mode, string[] args, IWin32Window parent, string origin)
        {
            mMode = mode;
            mArgs = args ?? new string[0];
            mParent = parent;
            mOrigin = origin;

            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Size = new System.Drawing.Size(1, 1);
            Location = new System.Drawing.Point(-10000, -10000);
            Opacity = 0;
            Text = Common.APP_NAME_SHORT;
        }

        private IWin32Window Owner2 => WindowUtils.CheckOwnerWindow(mParent, true) ?? this;

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Logger.Log($"NativeMessagingForm: mode {mMode}", Logger.Verbosity.DEFAULT);
            try
            {
                if (mMode == Mode.CUS)
                    await ProcessCustomUrl(mArgs.Length > 0 ? mArgs[0] : null);
                else
                    await NativeMessenger.ProcessNativeMessaging(Owner2, mOrigin, null);
            }
            catch (Exception ex)
            {
                Logger.Log($"NativeMessagingForm: {ex}", Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// A link to a PELDERIA task is fetched, verified and answered to the form's own URL; a Web
        /// API task is run by the signing program (Callbacks.OnWebAPITask). Any other task kind is
        /// not handled in this mode and is reported as unsupported.
        /// </summary>
        private async System.Threading.Tasks.Task ProcessCustomUrl(string link)
        {
            if (string.IsNullOrEmpty(link))
            {
                Util.ShowMessage(Owner2, Resources.Error_CUS_ParseRequest, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                return;
            }

            CUSTask task = CertificateRequestHandler.Parse(link, true);
            if (task is CustomUrlScheme.WebAPI.WebAPITask webApiTask && Callbacks.OnWebAPITask != null)
            {
                await Callbacks.OnWebAPITask(webApiTask, Owner2);
                return;
            }
            var pelderia = task as PELDERIATask;
            if (pelderia == null)
            {
                Logger.Log("NativeMessagingForm: the link is no PELDERIA task.", Logger.Verbosity.DEFAULT);
                Util.ShowMessage(Owner2, task == null ? Resources.Error_CUS_ParseRequest : Resources.Error_CUS_Unsupported, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                return;
            }

            HttpWebResponse httpResponse = CertificateRequestHandler.Fetch(pelderia, out RetCodes code, out Exception exception);
            if (httpResponse == null || code != RetCodes.OK)
            {
                Logger.Log($"NativeMessagingForm: fetch failed, {code}, {exception}", Logger.Verbosity.DEFAULT);
                Util.ShowMessage(Owner2, string.Format(Resources.Error_CUS_Fetch_Detail, code.ToString()), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                return;
            }

            using (var stream = httpResponse.GetResponseStream())
                code = CertificateRequestHandler.VerifyTask(stream, ref pelderia);
            if (code != RetCodes.OK)
            {
                Util.ShowMessage(Owner2, string.Format(Resources.Error_CUS_Verify, code.ToString()), Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                return;
            }

            bool ok = CertificateRequestHandler.ProcessFormData(pelderia, Owner2, ResponseMode.CUS, out string response, out HttpWebResponse webResponse, out bool waitDialog);
            webResponse?.Close();
            Logger.Log($"NativeMessagingForm: task processed, result {ok}", Logger.Verbosity.DEFAULT);
        }
    }
}
