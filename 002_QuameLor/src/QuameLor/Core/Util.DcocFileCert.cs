using System;
using System.Windows.Forms;
using QuameLor.Core.Logging;
using SBX509;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// Loads the certificate of a file-listed certificate (PKCS#12, PEM or DER). A file that
        /// needs a password is retried with the password the user enters (PasswordDlg, owned by
        /// <paramref name="owner"/>; shown on the owner's thread when called from a worker).
        /// Returns null on failure; <paramref name="result"/> is Abort when the user cancelled the
        /// password prompt, OK on success and None on other failures.
        /// </summary>
        public static TElX509Certificate ResolveDCOCFileCert(IWin32Window owner, IDCOCFileCertInfo certInfo, out DialogResult result)
        {
            result = DialogResult.None;
            if (certInfo == null || string.IsNullOrEmpty(certInfo.FilePath))
            {
                Logger.Log("ResolveDCOCFileCert: no certificate file", Logger.Verbosity.DEFAULT);
                return null;
            }

            string password = string.Empty;
            while (true)
            {
                var cert = new TElX509Certificate();
                int rc = cert.LoadFromFileAuto(certInfo.FilePath, password);
                if (rc == 0)
                {
                    result = DialogResult.OK;
                    return cert;
                }
                cert.Dispose();

                if (rc != TElX509Certificate.SB_X509_ERROR_INVALID_PASSWORD)
                {
                    Logger.Log($"ResolveDCOCFileCert: loading '{certInfo.FilePath}' failed with {rc}", Logger.Verbosity.DEFAULT);
                    return null;
                }

                Func<string> askPassword = () =>
                {
                    using (var dlg = new PasswordDlg(PasswordDlg.PasswordDlgMode.Document, certInfo.FilePath))
                    {
                        return dlg.ShowDialog(owner) == DialogResult.OK ? dlg.Password : null;
                    }
                };
                password = owner is Control control && control.InvokeRequired
                    ? (string)control.Invoke(askPassword)
                    : askPassword();
                if (password == null)
                {
                    Logger.Log("ResolveDCOCFileCert: password prompt cancelled", Logger.Verbosity.DEFAULT);
                    result = DialogResult.Abort;
                    return null;
                }
            }
        }
    }
}
