// Handlers that CertDlg.Designer.cs wires and the list loading that CertDlg.ControlSetup.cs/CertDlg.CertificateLookupAndEvents.cs
// call, which no copy of CertDlg holds. Each control's role is the one CertDlg's own code gives
// it (e.g. refreshButton is shown by Options.ShowRefreshButton, dismissButton is the CancelButton);
// where the older copy (005_QuameLorCore/src/CertD*.cs) has the same control, its handler's
// behaviour is followed.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.HSMService;
using QuameLor.Core.Logging;
using SBX509;

namespace QuameLor.Core
{
    public partial class CertDlg
    {
        /// <summary>
        /// The "person" argument of GetCertDisplayName: which name of the certificate to show.
        /// </summary>
        private static class GetCertificateNameType
        {
            public const short SubjectAttribute = 1;
            public const short IssuerAttribute = 2;
        }

        /// <summary>
        /// True until the first list has been shown; the first list is sorted by the first column.
        /// </summary>
        private bool firstListing = true;

        #region Certificate list

        /// <summary>
        /// Starts (re)loading the certificate list in the background (LoadCertificateList lists the
        /// Windows stores and the Bluetooth device); the list and the buttons are disabled until
        /// OnCertificateListLoaded shows the result. A load already running is not started twice.
        /// The signing profile's certificate is preselected.
        /// </summary>
        private void RefreshCertificateList(object sender, EventArgs e)
        {
            if (backgroundWorker != null && backgroundWorker.IsBusy)
            {
                Logger.Log("Certificate list is already being loaded", Logger.Verbosity.DEFAULT);
                return;
            }

            Common.LogCertificateExclusionReason = RegistrySettings.GetLogCertificateExclusionReason();
            Options.Log();

            if (!string.IsNullOrWhiteSpace(profileCertificateHash))
                preselectedCertificateId = profileCertificateHash;

            // LoadCertificateList resets the other two counters itself.
            nonQscdCount = 0;

            Cursor = Cursors.WaitCursor;
            certListView.Enabled = false;
            selectButton.Enabled = false;
            refreshButton.Enabled = importButton.Enabled = false;

            if (backgroundWorker == null)
            {
                backgroundWorker = new BackgroundWorker();
#pragma warning disable 612
                backgroundWorker.DoWork += LoadCertificateList;
#pragma warning restore 612
                backgroundWorker.RunWorkerCompleted += OnCertificateListLoaded;
            }
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Reloads the list after the certificates may have changed (import, the refresh button),
        /// listing in refresh mode.
        /// </summary>
        private void RefreshCertificatesAsync(object sender, EventArgs e)
        {
            isRefreshing = true;
            RefreshCertificateList(sender, e);
        }

        /// <summary>
        /// Shows the loaded items (replacing the old ones), sorts the first list by its first
        /// column, shows the legend panels whose counters are positive and re-enables the controls.
        /// </summary>
        private void OnCertificateListLoaded(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
                return;

            certListView.BeginUpdate();
            try
            {
                certListView.Items.Clear();
                if (e.Error != null)
                {
                    Logger.Log("Loading certificates failed: " + e.Error, Logger.Verbosity.DEFAULT);
                    new DetailedMessageDlg(Properties.Resources.Error_DisplayCertList, Util.CreateMsgBoxTitle(Properties.Resources.Error), e.Error.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this, false);
                }
                else if (e.Result is ArrayList items && items.Count > 0)
                {
                    Logger.Log("Adding " + items.Count + " certificate(s) to the list", Logger.Verbosity.DEFAULT);
                    certListView.Items.AddRange(items.OfType<ListViewItem>().ToArray());
                }
                else
                {
                    Logger.Log("No certificates to display", Logger.Verbosity.DEFAULT);
                }

                if (firstListing && certListView.Items.Count > 0)
                {
                    columnSorter.SortColumn = 0;
                    columnSorter.Order = SortOrder.Ascending;
                    certListView.Sort();
                    try
                    {
                        certListView.SetSortIcon(columnSorter.SortColumn, columnSorter.Order);
                    }
                    catch (Win32Exception)
                    {
                        // The arrow only decorates the header; the list is sorted already.
                    }
                    firstListing = false;
                }
            }
            finally
            {
                certListView.EndUpdate();
            }

            // Legends: filtered-out certificates, certificates on a QSCD (green) and on other
            // hardware (chocolate), each shown only when there is one.
            filterPanel.Visible = filteredCount > 0;
            if (filteredCount > 0)
            {
                filterLabel.Text = string.Format(Properties.Resources.CertDlg_Filter_Active, filteredCount);
                Logger.Log($"Filtering is active ({filteredCount} certificates have been filtered out)", Logger.Verbosity.DEFAULT);
            }
            qscdPanel.Visible = qscdCount > 0;
            nonQscdPanel.Visible = nonQscdCount > 0;
            FitListHeight();

            if (certListView.Items.Count > 0)
            {
                if (certListView.SelectedItems.Count == 0)
                    certListView.Items[0].Selected = true;
                certListView.SelectedItems[0].EnsureVisible();
                certListView.SelectedItems[0].Focused = true;
            }

            certListView.Enabled = true;
            refreshButton.Enabled = importButton.Enabled = true;
            selectButton.Enabled = allowSelection && certListView.SelectedItems.Count == 1;
            Cursor = Cursors.Default;
            if (certListView.CanFocus)
                certListView.Focus();
        }

        /// <summary>
        /// Enter confirms the selected certificate (as a double-click does), F5 reloads the list.
        /// </summary>
        private void certListView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                ConfirmSelection(sender, e);
            }
            else if (e.KeyCode == Keys.F5)
            {
                e.Handled = true;
                RefreshCertificatesAsync(sender, e);
            }
        }

        /// <summary>
        /// A right click selects the row under the pointer, so the context menu acts on it.
        /// </summary>
        private void certListView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            var item = certListView.GetItemAt(e.X, e.Y);
            if (item != null && !item.Selected)
            {
                certListView.SelectedItems.Clear();
                item.Selected = true;
                item.Focused = true;
            }
        }

        /// <summary>
        /// Right button: opens the list's context menu. Viewing a certificate is offered only for a
        /// row under the pointer whose certificate can be shown (a store or HSM certificate, or a
        /// Bluetooth one while the device is connected).
        /// </summary>
        private void certListView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            var focused = certListView.FocusedItem;
            if (focused != null && focused.Bounds.Contains(e.Location))
            {
                var isCertSB = focused.Tag is TElX509Certificate;
                var isCertHSM = focused.Tag is PKCS11CertInfo2;
                var isCertBluetooth = focused.Tag is BTCertificateInfo && Callbacks.OnBTGetConnected != null && Callbacks.OnBTGetConnected();
                viewCertMenuItem.Enabled = isCertSB || isCertHSM || isCertBluetooth;
            }
            else
            {
                viewCertMenuItem.Enabled = false;
            }
            listContextMenu.Show(certListView, e.Location);
        }

        /// <summary>
        /// The context menu's own item (the type items have their own handlers): shows the
        /// selected certificate.
        /// </summary>
        private void OnListContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == viewCertMenuItem)
            {
                listContextMenu.Close();
                ViewSelectedCertificate(sender, e);
            }
        }

        /// <summary>
        /// The button under the list shown by Options.ShowRefreshButton: reloads the list.
        /// </summary>
        private void OnRefreshButtonClick(object sender, EventArgs e)
        {
            Logger.Log("Refreshing the certificate list", Logger.Verbosity.DEFAULT);
            RefreshCertificatesAsync(sender, e);
        }

        /// <summary>
        /// The dialog's cancel button (its CancelButton): closes without a certificate. The close
        /// is intended, so it does not count as premature.
        /// </summary>
        private void OnDismissButtonClick(object sender, EventArgs e)
        {
            Logger.Log("User dismissed the certificate dialog", Logger.Verbosity.DEFAULT);
            isConfirmed = true;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The link beside the "only some certificate types shown" note: lists every type, when the
        /// dialog's options allow it.
        /// </summary>
        private void OnHintLabelClick(object sender, EventArgs e)
        {
            if (!Options.AllowShowAll)
            {
                Logger.Log("Showing all certificate types is not allowed here", Logger.Verbosity.DEFAULT);
                return;
            }
            Logger.Log("User wants to see all certificate types", Logger.Verbosity.DEFAULT);
            Options.CertType = CertDlgOptions.CertificateType.All;
            certTypeInfoPanel.Visible = false;
            certTypeMenuItem.Visible = true;
            SetCertTypeMenuChecks();
            RefreshCertificateList(sender, e);
        }

        /// <summary>
        /// The "filter is active" legend: shows which certificate filters hid certificates.
        /// </summary>
        private void OnFilterLabelClick(object sender, EventArgs e)
        {
            if (pelderiaFilter == null && webApiFilter == null)
                return;

            string details = string.Empty;
            if (pelderiaFilter != null)
                details += pelderiaFilter.GetFilterText() + Environment.NewLine;
            if (webApiFilter != null)
                details += webApiFilter.ToString();
            new DetailedMessageDlg(filterLabel.Text, Util.CreateMsgBoxTitle(Properties.Resources.Information), details, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Information).ShowDialog(this, true);
        }

        /// <summary>
        /// The "add text" checkbox of the visual signature: the text can be edited only while it
        /// is added.
        /// </summary>
        private void OnAddTextCheckChanged(object sender, EventArgs e)
        {
            editTextButton.Enabled = addTextCheckBox.Enabled && addTextCheckBox.Checked;
        }

        /// <summary>
        /// Edits the visual signature text (with the signing profile's text as the start).
        /// </summary>
        private void OnEditTextButtonClick(object sender, EventArgs e)
        {
            if (visualSignatureEditor == null)
                visualSignatureEditor = new VisualSignatureTextEditDlg(signingProfile);

            if (visualSignatureEditor.ShowDialog(this) == DialogResult.OK)
                VisualizationText = visualSignatureEditor.VisualizationText;
        }

        /// <summary>
        /// The visual signature image. Left click chooses another image: a file when editing a
        /// profile or signing for a web task, otherwise the settings preview. Right click, when
        /// editing a signing profile, offers the user's image and the default image.
        /// </summary>
        private void OnSignatureImageMouseClick(object sender, MouseEventArgs e)
        {
            if (!Options.AllowImageChange || !iconPictureBox.Enabled)
                return;

            if (e.Button == MouseButtons.Left)
            {
                if (Options.Configuration == CertDlgOptions.DialogConfiguration.PDFVisualWebAPI ||
                    Options.Configuration == CertDlgOptions.DialogConfiguration.SigningProfile || signingProfile != null)
                {
                    using (var ofd = new OpenFileDialog { Filter = Properties.Resources.FileDialog_Images, Multiselect = false })
                    {
                        if (ofd.ShowDialog(this) == DialogResult.OK)
                        {
                            VisualSignatureImage = ofd.FileName;
                            RefreshImageThumbnailInternal();
                        }
                    }
                }
                else if (Callbacks.OnSettingsVisSignPreview != null)
                {
                    // The settings preview changes the user's image; it is shown once confirmed.
                    if (Callbacks.OnSettingsVisSignPreview(this) == DialogResult.OK)
                    {
                        VisualSignatureImage = Common.GetCurrentUsersSigImagePath(true);
                        RefreshImageThumbnailInternal();
                    }
                }
                else
                {
                    Logger.Log("Callbacks.OnSettingsVisSignPreview == null!", Logger.Verbosity.DEFAULT);
                }
            }
            else if (e.Button == MouseButtons.Right && Options.Configuration == CertDlgOptions.DialogConfiguration.SigningProfile)
            {
                userImageMenuItem.Enabled = !string.IsNullOrEmpty(VisualSignatureImage);
                defaultImageMenuItem.Enabled = string.IsNullOrEmpty(VisualSignatureImage) || !VisualSignatureImage.Equals(Util.GetDefaultSignatureImageFileFromResources(), StringComparison.OrdinalIgnoreCase);
                imageContextMenu.Show(iconPictureBox, e.Location);
            }
        }

        /// <summary>
        /// Image menu: use the user's own image (from the settings); the profile then stores no
        /// image of its own.
        /// </summary>
        private void OnUserImageMenuItemClick(object sender, EventArgs e)
        {
            VisualSignatureImage = null;
            ShowImageThumbnail(Common.UserData?.SigImagePath);
        }

        /// <summary>
        /// Image menu: use the default image from the resources.
        /// </summary>
        private void OnDefaultImageMenuItemClick(object sender, EventArgs e)
        {
            VisualSignatureImage = Util.GetDefaultSignatureImageFileFromResources();
            RefreshImageThumbnailInternal();
        }

        /// <summary>
        /// Certificate type menu (shown while every type is listed), first item: every type.
        /// </summary>
        private void OnAllTypesMenuItemClick(object sender, EventArgs e)
        {
            SelectCertificateType(CertDlgOptions.CertificateType.All);
        }

        /// <summary>
        /// Certificate type menu, second item: qualified signing certificates only.
        /// </summary>
        private void OnQualifiedSigningMenuItemClick(object sender, EventArgs e)
        {
            SelectCertificateType(CertDlgOptions.CertificateType.QualifiedSigning);
        }

        /// <summary>
        /// Certificate type menu, third item: public certificates only.
        /// </summary>
        private void OnPublicMenuItemClick(object sender, EventArgs e)
        {
            SelectCertificateType(CertDlgOptions.CertificateType.Public);
        }

        /// <summary>
        /// Lists the given certificate type. Choosing the type already listed does nothing.
        /// </summary>
        private void SelectCertificateType(CertDlgOptions.CertificateType type)
        {
            if (Options.CertType == type)
                return;
            Logger.Log("Listing certificate type: " + type, Logger.Verbosity.DEFAULT);
            Options.CertType = type;
            SetCertTypeMenuChecks();
            RefreshCertificateList(null, EventArgs.Empty);
        }

        private void SetCertTypeMenuChecks()
        {
            allTypesMenuItem.Checked = Options.CertType == CertDlgOptions.CertificateType.All;
            qualifiedSigningMenuItem.Checked = Options.CertType == CertDlgOptions.CertificateType.QualifiedSigning;
            publicMenuItem.Checked = Options.CertType == CertDlgOptions.CertificateType.Public;
        }

        /// <summary>
        /// Keeps the header labels as wide as their panel, so the long document label ellipsizes
        /// instead of overflowing.
        /// </summary>
        private void OnHeaderFlowPanelSizeChanged(object sender, EventArgs e)
        {
            int width = headerFlowPanel.ClientSize.Width - headerFlowPanel.Padding.Horizontal;
            if (width <= 0)
                return;
            subtitleLabel.MaximumSize = new Size(width - subtitleLabel.Margin.Horizontal, 0);
            headerDetailLabel.Width = width - headerDetailLabel.Margin.Horizontal;
        }

        #endregion

        #region Visual signature image

        /// <summary>
        /// Shows the thumbnail of VisualSignatureImage (template names resolved to their files);
        /// without a usable file the default image from the resources is shown.
        /// </summary>
        private void RefreshImageThumbnailInternal()
        {
            string path = ImagePathResolver.ResolveSignatureImagePath(VisualSignatureImage, true);
            if (!Util.FileExistsSafe(path))
            {
                LoadDefaultSignatureImage();
                return;
            }
            ShowImageThumbnail(path);
        }

        /// <summary>
        /// Shows the image file scaled to fit 68x68 (aspect kept); a missing file clears the
        /// preview.
        /// </summary>
        private void ShowImageThumbnail(string imagePath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(imagePath) || !File.Exists(imagePath))
                {
                    iconPictureBox.Image = null;
                    return;
                }

                using (Stream stream = File.OpenRead(imagePath))
                using (Image loadedImage = Image.FromStream(stream))
                {
                    const int maxSide = 68;
                    int width = loadedImage.Width, height = loadedImage.Height;
                    if (width > maxSide || height > maxSide)
                    {
                        double ratio = (double)maxSide / Math.Max(width, height);
                        width = Math.Max(1, (int)(width * ratio));
                        height = Math.Max(1, (int)(height * ratio));
                    }
                    // A copy, so the picture box does not depend on the closed stream.
                    iconPictureBox.Image = new Bitmap(loadedImage, width, height);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to load visual image: " + ex, Logger.Verbosity.DEFAULT);
            }
        }

        #endregion
    }
}
