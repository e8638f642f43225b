// Member of CertDlg that the signing program (App.Signing: SigningForm) calls and that no copy of
// CertDlg has: the dialog of a batch that waits for a substitute certificate.
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public partial class CertDlg
    {
        /// <summary>
        /// In certificate substitution the user only picks the certificate that stands in for the
        /// missing one; reason, locality, timestamp and image stay as the batch's first signature
        /// set them, so their controls are disabled. Call before the dialog is shown.
        /// </summary>
        public void DisableControlsForCertificateSubstitution()
        {
            Logger.Log("CertDlg: certificate substitution, only the certificate can be chosen", Logger.Verbosity.DEFAULT);
            Options.ReasonCombo.Enabled = false;
            Options.Locality.Enabled = false;
            Options.TimeStampCheckbox.Enabled = false;
            Options.AllowImageChange = false;
        }
    }
}
