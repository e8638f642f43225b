/*
 * Declares shared enums and delegate signatures for the Util partial class, along with a TLS
 * certificate validation callback and a helper that downloads workflow parameters. The validator
 * accepts a certificate at once when no policy errors are reported. Otherwise it logs the
 * certificate details and, if a parent form with a created handle is given, asks the user through
 * InvokeMessageBox whether to continue, returning the user's Yes or No. The download helper builds
 * a request through CreateHttpWebRequest and returns the raw response body stream.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuameLor.Core.Properties;

namespace QuameLor.Core
{
    public partial class Util
    {
        [Flags]
        public enum EInputStringEmptiness
        {
            Null = 1,
            NullOrEmpty = 1 << 1,
            /// <summary>
            /// NullOrWhiteSpace combines both bits, so its value is 1 | 2 = 3, and a flag test for
            /// either Null or NullOrEmpty also matches it.
            /// </summary>
            NullOrWhiteSpace = EInputStringEmptiness.Null | EInputStringEmptiness.NullOrEmpty
        }

        /// <summary>
        /// Values start at 1, so MB, GB and TB follow as 2, 3 and 4.
        /// </summary>
        public enum SizeUnit { kB = 1, MB, GB, TB }

        /// <summary>
        /// SecondNewer takes the value after FirstNewer, which is 2, and Error is -1, below Equal.
        /// </summary>
        public enum CompareVersionsResult { Error = -1, Equal = 0, FirstNewer = 1, SecondNewer }

        /// <summary>
        /// No explicit values are given, so Failure is 0, the enum's default value.
        /// </summary>
        public enum OpenETokenResult { Failure, NotInstalled, NotStarted, OpenRequested }

        public delegate bool ShowMessageHandler(StatusMessageData data);

        private delegate bool IsWow64ProcessHandler([In] IntPtr handle, out bool isWow64Process);

        private delegate DialogResult ShowMessageBoxHandler(IWin32Window parent, string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon, bool forceShow);

        private delegate DialogResult ShowDetailedMessageBoxHandler(IWin32Window parent, string msg, string title, string details, DetailedMessage.DMButtons buttons, MessageBoxIcon icon, bool showDetails);

        /// <summary>
        /// The leading Form parameter does not belong to the RemoteCertificateValidationCallback
        /// signature, so the method must be wrapped, for example in a lambda, before it can be
        /// assigned as that callback.
        /// </summary>
        private static bool ValidateServerCertificate(Form verificationParentForm, object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                return true;

            try
            {
                Logger.Log(Resources.TLS_invalid_certificate, Logger.Verbosity.DEFAULT);
                string httpRequestUri = null;
                // The request URI is known only when the sender is an HttpWebRequest; otherwise it
                // stays null and appears as unknown in the prompt.
                if (sender is HttpWebRequest)
                    httpRequestUri = (sender as HttpWebRequest).RequestUri.AbsoluteUri;

                if (certificate != null)
                {
                    Logger.Log(Resources.Certificate_subject + certificate.Subject, Logger.Verbosity.DEFAULT);
                    Logger.Log(Resources.Certificate_issuer + certificate.Issuer, Logger.Verbosity.DEFAULT);
                    Logger.Log(Resources.Remote_Url + httpRequestUri, Logger.Verbosity.DEFAULT);
                    Logger.Log(Resources.Expiration_date + certificate.GetExpirationDateString(), Logger.Verbosity.DEFAULT);
                }
                else
                {
                    Logger.Log(Resources.Error + "No certificate found", Logger.Verbosity.DEFAULT);
                }

                // Without a form whose handle exists, no prompt is shown, so control falls through
                // and the certificate is rejected.
                if (verificationParentForm != null)
                {
                    if (verificationParentForm.IsHandleCreated)
                    {
                        // Each missing or empty value (URI, subject, issuer, serial number) is
                        // replaced by the unknown placeholder, so the format string still receives
                        // four arguments.
                        string strQuestion = string.Format(Resources.Login_Untrustworthy_Certificate,
                            string.IsNullOrEmpty(httpRequestUri) ? Resources.Unknown_Neutrum : httpRequestUri,
                            certificate != null ? (string.IsNullOrEmpty(certificate.Subject) ? Resources.Unknown_Neutrum : certificate.Subject) : Resources.Unknown_Neutrum,
                            certificate != null ? (string.IsNullOrEmpty(certificate.Issuer) ? Resources.Unknown_Neutrum : certificate.Issuer) : Resources.Unknown_Neutrum,
                            certificate != null ? (string.IsNullOrEmpty(certificate.GetSerialNumberString()) ? Resources.Unknown_Neutrum : certificate.GetSerialNumberString()) : Resources.Unknown_Neutrum
                        );

                        DialogResult dialogResult = InvokeMessageBox(verificationParentForm, strQuestion, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                        if (dialogResult == DialogResult.Yes)
                        {
                            Logger.Log(Resources.TLS_invalid_certificate_pressed_YES, Logger.Verbosity.DEFAULT);
                        }
                        else
                        {
                            Logger.Log(Resources.TLS_invalid_certificate_pressed_NO, Logger.Verbosity.DEFAULT);
                        }

                        return dialogResult == DialogResult.Yes;
                    }
                }

                Logger.Log("VerificationParentForm is null", Logger.Verbosity.DEFAULT);

                return false;
            }
            catch (Exception E)
            {
                // Any exception raised while logging or prompting is logged, and the certificate
                // is then rejected.
                Logger.Log(Resources.Error + E.ToString(), Logger.Verbosity.DEFAULT);
            }
            return false;
        }

        public static async Task<Stream> DownloadWorkflowParamsAsStreamAsync(string serverUrl)
        {
            // The response is cast to HttpWebResponse and its body stream is returned without
            // being disposed, so closing it is left to the caller.
            var ret = (await Util.CreateHttpWebRequest(serverUrl, @"/workflow/wsdl/params.xml")?.GetResponseAsync() as HttpWebResponse).GetResponseStream();
            return ret;
        }
    }
}
