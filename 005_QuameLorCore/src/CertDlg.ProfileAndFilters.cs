/*
 * Lets the certificate dialog load a signing profile into its controls and handles several of its
 * event handlers. These cover choosing the visual signature image, the certificate type menu, the
 * used-filter dialog, the list context menu, the visualization text editor and centring on resize.
 * A signing profile or the remote WebAPI configuration lets the user pick an image file; other
 * configurations go through a preview callback. Label text can be set from any thread, and the
 * form disposes one extra field.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using SBStatus;
using SBX509;
using SecureBlackbox;
using SecureBlackbox.Base;
using Dalvavia.Util;
using Dalvavia.Util.Macro;
using Dalvavia.Util.Win32;
using QuameLor.Core.Bluetooth;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.HSMService;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;
using static QuameLor.Core.CertDlg.CertDlgOptions;

namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        /// <summary>
        /// A null profile changes only the title and the Bluetooth listing option. A non-null
        /// profile is stored, gets its own text editor, and fills the apply button, checkboxes,
        /// certificate hash, reason and location.
        /// </summary>
        public void SetFromProfile(SigningProfile profile)
        {
            //Show Bluetooth certificates button, other configurations don't allow it anyway
            Options.AllowBluetoothCertificatesListing = true;
            Text = Resources.CertDlg_Title_SigningProfile;
            if (profile != null)
            {
                signingProfile = profile;
                visualSignatureEditor = new VisualSignatureTextEditDlg(signingProfile);
                selectButton.Text = Resources.BtnApply;
                timeStampCheckBox.Checked = signingProfile.AddTimeStamp;
                visualizationCheckBox.Checked = signingProfile.Visualize;
                profileCertificateHash = signingProfile.CertificateHash;
                if (!string.IsNullOrWhiteSpace(signingProfile.Reason))
                {
                    bool isReasonInCombobox = false;
                    // The scan skips index 0, and also index 1 when custom reasons are allowed,
                    // because that slot is the custom-reason entry. Example: with custom reasons
                    // allowed, items [x, custom, A, B] and reason "B", the match is found at index
                    // 3.
                    for (int i = allowCustomReason ? 2 : 1; i < reasonComboBox.Items.Count; ++i)
                    {
                        // The comparison is ordinal and case-sensitive, so "Approval" will not
                        // match "approval".
                        if (reasonComboBox.Items[i].ToString().Equals(signingProfile.Reason))
                        {
                            // The flag is raised before SelectedIndex changes and is lowered again
                            // after all reason handling, whether or not a match was found.
                            ReasonComboDefaulted = true;
                            reasonComboBox.SelectedIndex = i;
                            isReasonInCombobox = true;
                            break;
                        }
                    }

                    if (!isReasonInCombobox)
                    {
                        ReasonComboDefaulted = true;
                        if (allowCustomReason)
                        {
                            reasonComboBox.SelectedIndex = 1;
                        }
                        else
                        {
                            // Without the custom slot, the profile's reason is inserted at index 1
                            // so it can be selected.
                            reasonComboBox.Items.Insert(1, signingProfile.Reason);
                            reasonComboBox.SelectedIndex = 1;
                        }

                        // In both branches the unmatched reason text is also kept in CustomReason.
                        CustomReason = signingProfile.Reason;
                    }
                }
                ReasonComboDefaulted = false;
                localityTextBox.Text = signingProfile.Location;
            }
        }

        void SelectVisualSignatureImage()
        {
            // When a signing profile is set, the file picker is used in any configuration.
            if (Options.Configuration == DialogConfiguration.PDFVisualWebAPI || // Remote signing scenario, where visual signature (if any) is already prepared
                Options.Configuration == DialogConfiguration.SigningProfile || signingProfile != null)
            {
                var ofd = new OpenFileDialog()
                {
                    Filter = Resources.FileDialog_Images,
                    Multiselect = false
                };
                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    VisualSignatureImage = ofd.FileName;
                    ShowVisualSignatureImage(VisualSignatureImage);
                }
            }
            // Visual signature from file is not supported in this scenario. Instead, a mandatory preview is shown.
            else if (Callbacks.OnSettingsVisSignPreview != null)
            {
                // The default image is chosen only if the preview callback returns OK. If no
                // callback is set, the click only writes to the log.
                if (Callbacks.OnSettingsVisSignPreview(this) == DialogResult.OK)
                {
                    SelectDefaultVisualSignatureImage();
                }
            }
            else
            {
                Logger.Log("Callbacks.OnSettingsVisSignPreview == null!", Logger.Verbosity.DEFAULT);
            }

        }

        void BtnSelectImage_MouseDown(object sender, MouseEventArgs e)
        {
            // A left click always goes to image selection. A right click opens the image menu only
            // in the SigningProfile configuration.
            if (e.Button == MouseButtons.Left)
            {
                SelectVisualSignatureImage();
                return;
            }
            
            if (e.Button == MouseButtons.Right && Options.Configuration == DialogConfiguration.SigningProfile)
            {
                userImageMenuItem.Enabled = !string.IsNullOrEmpty(VisualSignatureImage);
                // The default-image item stays enabled unless the current image already equals the
                // default resource path, compared without regard to case.
                defaultImageMenuItem.Enabled = string.IsNullOrEmpty(VisualSignatureImage) || !VisualSignatureImage.Equals(Util.GetDefaultSignatureImageFileFromResources(), StringComparison.OrdinalIgnoreCase);

                imageContextMenu.Show(Cursor.Position);
            }
        }

        void UseCustomImage_Click(object sender, EventArgs e)
        {
            // Clearing VisualSignatureImage and showing the user-data path instead; that path is
            // null when UserData is null.
            VisualSignatureImage = null;
            ShowVisualSignatureImage(Common.UserData?.SigImagePath);
        }

        void UseCtuImage_Click(object sender, EventArgs e)
        {
            // The CTU special mode takes its image path from the loaded template. Every other mode
            // uses the default resource image.
            if (Common.SpecMode.Equals(SpecialMode.CTU))
            {
                var visualSignatureTemplate = VisualSignatureParams.Load(null);
                VisualSignatureImage = visualSignatureTemplate.ImagePath;
            }
            else
            {
                VisualSignatureImage = Util.GetDefaultSignatureImageFileFromResources();
            }
            ShowVisualSignatureImage(VisualSignatureImage);
        }

        void CertDlg_Resize(object sender, EventArgs e)
        {
            // Halving the size difference centres the control. Example: a container width of 400
            // and a control width of 100 give Left = 150.
            cb9168ef72aad599b9f5837ff75204d84.Left = (ce7dc6b2f31cb9ad9c6cd679325898790.Width - cb9168ef72aad599b9f5837ff75204d84.Width) / 2;
            cb9168ef72aad599b9f5837ff75204d84.Top = (ce7dc6b2f31cb9ad9c6cd679325898790.Height - cb9168ef72aad599b9f5837ff75204d84.Height) / 2;
        }
        delegate void UpdateLabelDelegate(string s);
        void UpdateLabel(string s)
        {
            // Calls from other threads are queued with BeginInvoke without waiting. The queued
            // call re-enters this method on the UI thread, where InvokeRequired is false.
            if (ce1164dd15bbf19d585d5f556dc804bd2.InvokeRequired)
            {
                var ar = BeginInvoke(new UpdateLabelDelegate(UpdateLabel), new object[] { s });
                return;
            }
            ce1164dd15bbf19d585d5f556dc804bd2.Text = s;
            if (!ce1164dd15bbf19d585d5f556dc804bd2.Visible)
                ce1164dd15bbf19d585d5f556dc804bd2.Visible = true;
        }

        private void CertAll_Click(object sender, EventArgs e)
        {
            // Choosing the type that is already checked does nothing. Otherwise the list refresh
            // runs through the selection handler with null sender and args, so that handler must
            // accept nulls.
            if (allTypesMenuItem.Checked)
            {
                return;
            }
            Options.CertType = CertificateType.All;
            certListApp_ItemSelectionChanged(null, null);
        }

        private void CertSign_Click(object sender, EventArgs e)
        {
            if (qualifiedSigningMenuItem.Checked)
            {
                return;
            }
            Options.CertType = CertificateType.QualifiedSigning;
            certListApp_ItemSelectionChanged(null, null);
        }

        private void UsedCertificateFilter_Click(object sender, EventArgs e)
        {
            // The dialog opens only when at least one of the two filters exists; its result is not
            // used.
            if (pelderiaFilter == null && webApiFilter == null)
            {
                return;
            }

            var result = new UsedCertFilterDlg(pelderiaFilter, webApiFilter).ShowDialog(this);
        }

        private void CertPublic_Click(object sender, EventArgs e)
        {
            if (publicMenuItem.Checked)
            {
                return;
            }
            Options.CertType = CertificateType.Public;
            certListApp_ItemSelectionChanged(null, null);
        }

        private void certList_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The menu for an item is used only when the click lies inside the focused item's
                // bounds.
                if (certListView.FocusedItem != null && certListView.FocusedItem.Bounds.Contains(e.Location))
                {
                    var isCertSB = certListView.FocusedItem.Tag is TElX509Certificate;
                    var isCertHSM = certListView.FocusedItem.Tag is PKCS11CertInfo2;
                    // For Bluetooth entries, viewing also requires the connection callback to
                    // report connected. That callback is invoked on every right click over such an
                    // item.
                    var isCertBluetooth = certListView.FocusedItem.Tag is BTCertificateInfo && Callbacks.OnBTGetConnected();

                    viewCertMenuItem.Enabled = isCertSB || isCertHSM || isCertBluetooth;
                    c5bc88f032578f89faf048da11bc2c67a.Enabled = true;
                    listContextMenu.Show(Cursor.Position);
                }
                else
                {
                    // A right click elsewhere still shows the menu, but with viewing disabled.
                    viewCertMenuItem.Enabled = false;
                    listContextMenu.Show(Cursor.Position);
                }
            }
        }

        void ckUseVisualSignature_CheckedChanged(object sender, EventArgs e)
        {
            // The edit button follows addTextCheckBox, not the checkbox that raised the event.
            editTextButton.Enabled = addTextCheckBox.Checked;
        }

        void BtnVisEdit_Click(object sender, EventArgs e)
        {
            // The editor is created here when SetFromProfile has not built one; signingProfile may
            // then be null.
            if (visualSignatureEditor == null)
            {
                visualSignatureEditor = new VisualSignatureTextEditDlg(signingProfile);
            }

            if (visualSignatureEditor.ShowDialog(this) == DialogResult.OK)
            {
                // The text is copied back only when the editor closes with OK.
                VisualizationText = visualSignatureEditor.VisualizationText;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The extra field is disposed only on explicit disposal, before the base class
                // releases the form.
                c1d75393479ccebb4bf2ad040d0755035?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
