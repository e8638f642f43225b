using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using QuameLor.Core.Properties;

namespace App.Signing
{
    /// <summary>
    /// Lets the user pick a certificate file (DER or PEM) and checks that it holds a certificate.
    /// </summary>
    internal static class CertificateSelector
    {
        /// <summary>
        /// The chosen certificate file with its hash; null when the user cancels. Throws when the
        /// file is no certificate.
        /// </summary>
        public static FileFingerprint LoadCertificate()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = Resources.FileDialog_Title_Open_File;
                dialog.Filter = Resources.FileDialog_CertificateFiles + "|*.cer;*.crt;*.der;*.pem|" + ErrorMessages2.FileDialog_All + "|*.*";
                if (dialog.ShowDialog() != DialogResult.OK)
                    return null;
                using (X509Certificate2 certificate = new X509Certificate2(dialog.FileName))
                {
                    QuameLor.Core.Logging.Logger.Log("Certificate file loaded: " + certificate.Subject, QuameLor.Core.Logging.Logger.Verbosity.Normal);
                }
                return new FileFingerprint(dialog.FileName, false);
            }
        }
    }
}
