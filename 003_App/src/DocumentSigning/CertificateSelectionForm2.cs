/*
 * Shows a dialog listing certificates from a Windows certificate storage and lets the user pick
 * one. The constructor builds the controls and then calls LoadCertificates. LoadCertificates keeps
 * only certificates that have a private key and, while filterByKeyUsage is true, the required key
 * usage. It sorts them by subject common name and fills the list view. The link label flips the
 * filter and reloads. OK or a double-click stores the chosen certificate in SelectedCertificate
 * and closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SBX509;
using SBWinCertStorage;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;

namespace DocumentSigning {
    public class CertificateSelectionForm2 : Form {
        /// <summary>
        /// Bit tested against cert.Extensions.Included to check whether the key usage extension is
        /// present.
        /// </summary>
        private const int KeyUsageExtension = 4;

        /// <summary>
        /// Accepted certificates, kept in the same order as the list view rows; each row's Tag
        /// points at its certificate.
        /// </summary>
        private List<TElX509Certificate> certificates = new List<TElX509Certificate>();
        /// <summary>
        /// Replaced on every load, and the previous instance is disposed first.
        /// </summary>
        private TElWinCertStorage certStorage;
        private TElX509Certificate selectedCertificate;

        private IContainer components;
        private ListView certificateListView;
        private ColumnHeader subjectColumnHeader;
        private ColumnHeader issuerColumnHeader;
        private ColumnHeader serialNumberColumnHeader;
        private Button okButton;
        private ContextMenuStrip certificateContextMenu;
        private ToolStripMenuItem propertiesMenuItem;
        private ColumnHeader validToColumnHeader;
        private Button cancelButton;
        private Panel infoPanel;
        private Label infoLabel;
        private LinkLabel showMoreLinkLabel;

        public int CertificateCount { get { return certificates.Count; } }
        /// <summary>
        /// Set by OkButton_Click, or by LoadCertificates when exactly one certificate passes the
        /// checks.
        /// </summary>
        public TElX509Certificate SelectedCertificate { get { return selectedCertificate; } private set { selectedCertificate = value; } }
        /// <summary>
        /// Starts true so the first load is filtered; ShowMoreLinkLabel_LinkClicked inverts it.
        /// </summary>
        private bool filterByKeyUsage = true;

        public CertificateSelectionForm2() {
            InitializeComponent();

            // Load the certificates from the cert store
            LoadCertificates();
        }

        /// <summary>
        /// Rebuilds the list and the view from scratch, so calling it again after a filter change
        /// leaves no stale rows.
        /// </summary>
        private void LoadCertificates() {
            certificates.Clear();
            certificateListView.Items.Clear();
            // Reread from the registry on each load, so a changed setting applies when the list is
            // reloaded.
            Common.LogCertificateExclusionReason = RegistrySettings.GetLogCertificateExclusionReason();

            certStorage?.Dispose();
            certStorage = CertDlg.CreateWinCertStorage(true, true, true);
            if (certStorage.Count > 0) {
                TElX509Certificate cert = null;
                for (int i = 0; i < certStorage.Count; i++) {
                    // An exception on one certificate skips it and the loop goes on; a certificate
                    // is added only after passing every check.
                    try {
                        cert = certStorage.Certificates[i];

                        if (!cert.PrivateKeyExists) { Util.LogCertificateExclusionReason(cert, "PrivateKeyExists==false"); continue; }
                        // Certificates whose issuer common name contains this text are skipped
                        // without a logged reason.
                        if (cert.IssuerName.CommonName.Contains("SignillustratorCoin"))
                            continue;

                        // A certificate must have the extension and at least one of the two
                        // encipherment usages, otherwise the reason is logged and it is skipped.
                        if (filterByKeyUsage) {
                            // Skip cert without KeyUsage extension
                            if ((cert.Extensions.Included & KeyUsageExtension) == 0) { Util.LogCertificateExclusionReason(cert, "ExtensionMask.emKeyUsage==0"); continue; }

                            // Skip cert that has neither KeyUsage DataEncipherment nor KeyEncipherment
                            if (!cert.Extensions.KeyUsage.DataEncipherment && !cert.Extensions.KeyUsage.KeyEncipherment) { Util.LogCertificateExclusionReason(cert, "KeyUsage!=DataEncipherment AND KeyUsage!=KeyEncipherment"); continue; }
                        }

                        certificates.Add(cert);

                    } catch (Exception) { }
                }
            }

            // Sort certificates by name
            if (CertificateCount > 1) {
                // Uses the culture-aware string.CompareTo on subject common names.
                certificates.Sort((TElX509Certificate c1, TElX509Certificate c2) =>
                        c1.SubjectName.CommonName.CompareTo(c2.SubjectName.CommonName)
                    );
            }

            foreach (TElX509Certificate c in certificates) {
                // Column order must match the header order: subject, issuer, serial as hex, and
                // valid-to.
                ListViewItem lvItem = new ListViewItem(new string[] {
                    c.SubjectName.CommonName,
                    c.IssuerName.CommonName,
                    Util.BytesToHex(c.SerialNumber,true,false),
                    c.ValidTo.ToString(Resources.Format_DateTime_HM)

                }) { Tag = c };
                ListViewItem item = certificateListView.Items.Add(lvItem);
            }

            // The link text offers the opposite mode: "more" while filtered, "less" while showing
            // all.
            if (filterByKeyUsage) {
                infoLabel.Text = UiMessages.KB_DecryptionCertDlg_ValidPersonalCertificatesWithKeyUsage;
                showMoreLinkLabel.Text = UiMessages.Show_More;

            } else {
                infoLabel.Text = UiMessages.KB_DecryptionCertDlg_AllValidPersonalCertificates;
                showMoreLinkLabel.Text = UiMessages.Show_Less;
            }

            // If only one certificate is available, select it
            if (certificates.Count == 1) {
                SelectedCertificate = certificates.First();
            }
        }

        /// <summary>
        /// The context menu opens only for a right-click inside the bounds of the focused row.
        /// </summary>
        private void CertificateListView_MouseUp(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                if (certificateListView.FocusedItem != null) {
                    Rectangle r = certificateListView.FocusedItem.Bounds;
                    if (r.Contains(e.Location)) {
                        certificateContextMenu.Show(Cursor.Position);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the menu before any message box opens, then reads the certificate from the first
        /// selected row's Tag.
        /// </summary>
        private void CertificateContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            // context menu
            if (e.ClickedItem.Equals(propertiesMenuItem)) {
                certificateContextMenu.Close();
                if (certificateListView.SelectedItems == null || certificateListView.SelectedItems.Count == 0) return;

                TElX509Certificate cert;
                if ((cert = certificateListView.SelectedItems[0]?.Tag as TElX509Certificate) != null) {
                    Util.DisplaySystemCertInfo(this, cert);
                } else {
                    // Reached only when a selected row's Tag is not a certificate.
                    Logger.Log("Unable to display Certificate Properties\r\nSelected item in the certificate list is null.");
                    Util.ShowMessage(this, UiMessages.Error_CertDlg_EmptyTag, UiMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                }
            }
        }

        private void CertificateListView_SelectedIndexChanged(object sender, EventArgs e) {
            // Keeps OK usable only while a row is selected.
            okButton.Enabled = certificateListView.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Also handles list double-clicks, so the checks below stop a double-click with no
        /// selection from closing the dialog.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e) {
            if (!okButton.Enabled) return;
            if (certificateListView.SelectedIndices == null || certificateListView.SelectedIndices.Count == 0)
                return;

            SelectedCertificate = certificateListView.SelectedItems[0].Tag as TElX509Certificate;
            // Setting DialogResult before Close lets the caller tell OK apart from the cancel
            // button's DialogResult.Cancel.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Reloading rebuilds the rows, so the current selection is not kept.
        /// </summary>
        private void ShowMoreLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            filterByKeyUsage = !filterByKeyUsage;
            LoadCertificates();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The cancel button closes the dialog only through its DialogResult property, with no
        /// click handler.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateSelectionForm2));
            this.certificateListView = new System.Windows.Forms.ListView();
            this.subjectColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.issuerColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.serialNumberColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.validToColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.okButton = new System.Windows.Forms.Button();
            this.certificateContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.propertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelButton = new System.Windows.Forms.Button();
            this.infoPanel = new System.Windows.Forms.Panel();
            this.infoLabel = new System.Windows.Forms.Label();
            this.showMoreLinkLabel = new System.Windows.Forms.LinkLabel();
            this.certificateContextMenu.SuspendLayout();
            this.infoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // certificateListView
            // 
            resources.ApplyResources(this.certificateListView, "cc3a3028e212da9f9cb42f43c2cd11d94");
            this.certificateListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.subjectColumnHeader,
            this.issuerColumnHeader,
            this.serialNumberColumnHeader,
            this.validToColumnHeader});
            this.certificateListView.FullRowSelect = true;
            this.certificateListView.GridLines = true;
            this.certificateListView.HideSelection = false;
            this.certificateListView.Name = "cc3a3028e212da9f9cb42f43c2cd11d94";
            this.certificateListView.ShowItemToolTips = true;
            this.certificateListView.UseCompatibleStateImageBehavior = false;
            this.certificateListView.View = System.Windows.Forms.View.Details;
            this.certificateListView.SelectedIndexChanged += new System.EventHandler(this.CertificateListView_SelectedIndexChanged);
            this.certificateListView.DoubleClick += new System.EventHandler(this.OkButton_Click);
            this.certificateListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CertificateListView_MouseUp);
            // 
            // subjectColumnHeader
            // 
            resources.ApplyResources(this.subjectColumnHeader, "c0fa70f022422f869dacf4933bc74c80c");
            // 
            // issuerColumnHeader
            // 
            resources.ApplyResources(this.issuerColumnHeader, "c2639ba3d040b52d255441d613127b0a0");
            // 
            // serialNumberColumnHeader
            // 
            resources.ApplyResources(this.serialNumberColumnHeader, "ccf9567df98c025d72b3ab80fcc8b555d");
            // 
            // validToColumnHeader
            // 
            resources.ApplyResources(this.validToColumnHeader, "caa04f84f3e2c996616c8f97652dc32da");
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "ca18485f3cdf383160159d81924ac7cb1");
            this.okButton.Name = "ca18485f3cdf383160159d81924ac7cb1";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // certificateContextMenu
            // 
            this.certificateContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.certificateContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.propertiesMenuItem});
            this.certificateContextMenu.Name = "contextMenuStrip1";
            resources.ApplyResources(this.certificateContextMenu, "ccf6a4c7c6ce81c8b5d872baa2d9aaeed");
            this.certificateContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.CertificateContextMenu_ItemClicked);
            // 
            // propertiesMenuItem
            // 
            this.propertiesMenuItem.Name = "c4fe5c890ae334c5ec53c1a980e9c65d7";
            resources.ApplyResources(this.propertiesMenuItem, "c4fe5c890ae334c5ec53c1a980e9c65d7");
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "c84e5a4b5322ad6ec940dd1a3eab20373");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "c84e5a4b5322ad6ec940dd1a3eab20373";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // infoPanel
            // 
            resources.ApplyResources(this.infoPanel, "c434bf4a90083a384e0a0fc2eed5665c1");
            this.infoPanel.Controls.Add(this.showMoreLinkLabel);
            this.infoPanel.Controls.Add(this.infoLabel);
            this.infoPanel.Name = "c434bf4a90083a384e0a0fc2eed5665c1";
            // 
            // infoLabel
            // 
            resources.ApplyResources(this.infoLabel, "cb849cab3d0798270c442579c62e9b0fa");
            this.infoLabel.Name = "cb849cab3d0798270c442579c62e9b0fa";
            // 
            // showMoreLinkLabel
            // 
            this.showMoreLinkLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(((byte)(4)), ((byte)(39)), ((byte)(92)));
            resources.ApplyResources(this.showMoreLinkLabel, "c9e89ee37ddc297d5d39dd51ad25ebb69");
            this.showMoreLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.showMoreLinkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.showMoreLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((byte)(4)), ((byte)(39)), ((byte)(92)));
            this.showMoreLinkLabel.Name = "c9e89ee37ddc297d5d39dd51ad25ebb69";
            this.showMoreLinkLabel.TabStop = true;
            this.showMoreLinkLabel.VisitedLinkColor = System.Drawing.Color.FromArgb(((byte)(4)), ((byte)(39)), ((byte)(92)));
            this.showMoreLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ShowMoreLinkLabel_LinkClicked);
            // 
            // CertificateSelectionForm2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.infoPanel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.certificateListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "c3710cc4692bca569c0811dea7da9f3da";
            this.ShowIcon = false;
            this.certificateContextMenu.ResumeLayout(false);
            this.infoPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
