using System;
using System.Windows.Forms;
using QuameLor.Core;

namespace App.Signing
{
    /// <summary>
    /// The screens the main window opens from its orb menu and ribbon: the about box, the settings
    /// window (whose SignMaster page asks for a certificate), the certificate manager and the CMS
    /// test window.
    /// </summary>
    public partial class SigningForm : FormWithWait
    {
        private System.Windows.Forms.RibbonButton certificateManagerButton;
        private System.Windows.Forms.RibbonButton cmsTestButton;

        private void OnAboutClick(object sender, EventArgs e)
        {
            using (var about = new AboutForm()) about.ShowDialog(this);
        }

        private void OnSettingsClick(object sender, EventArgs e)
        {
            using (var settings = new CertificateRequestForm()) settings.ShowDialog(this);
        }

        private void OnCertificateManagerClick(object sender, EventArgs e)
        {
            using (var manager = new CertificateManagerForm(CertificateManagerForm.StartingTab.Certificates)) manager.ShowDialog(this);
        }

        private void OnCmsTestClick(object sender, EventArgs e)
        {
            using (var cms = new CmsDialog()) cms.ShowDialog(this);
        }
    }
}
