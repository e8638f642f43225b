/*
 * Shows a dialog that lists the current user's TrustedPeople certificates that are valid at the
 * moment the list is filled, converted to TElX509Certificate objects and sorted by subject common
 * name. At first, only certificates whose key usage allows data or key encipherment are listed.
 * The footer link flips shouldCheckEnhancedKeyUsage and refills the table, so all valid
 * certificates are shown. Each row keeps its certificate in Tag. Confirming with OK or a
 * double-click copies that certificate into SelectedCertificate and closes with DialogResult.OK,
 * and right-clicking a row offers a menu that shows the certificate's details.
 */
using QuameLor.Core;
using QuameLor.Core.Logging;
using SBX509;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
namespace DocumentSigning
{
    public class CertificateSelectionForm : Form
    {
        /// <summary>
        /// Stays open between fills. Each refill disposes the previous instance before it opens a
        /// new read-only one.
        /// </summary>
        private X509Store store;
        /// <summary>
        /// Starts true, so the first fill applies the key usage filter. Only the link handler
        /// toggles it.
        /// </summary>
        private bool shouldCheckEnhancedKeyUsage = true;

        private IContainer components;
        private ListView listView;
        private ColumnHeader columnSubject;
        private ColumnHeader columnIssuer;
        private ColumnHeader columnSerialNumber;
        private Button btnOK;
        private ColumnHeader columnValidTo;
        private Button btnCancel;
        private ContextMenuStrip certContextMenu;
        private ToolStripMenuItem menuItemViewInfo;
        private Label lblFooter;
        private LinkLabel linkLabelShowMore;
        private Panel panelFooter;

        //Result value that after OK dialog result is retrieved containing the certificate
        public TElX509Certificate SelectedCertificate { get; private set; }

        /// <summary>
        /// The controls must exist before FillCertificateTable writes to listView and the footer
        /// labels, so InitializeComponent has to run first.
        /// </summary>
        public CertificateSelectionForm()
        {
            InitializeComponent();
            FillCertificateTable();
        }

        /// <summary>
        /// Rebuilds the list from scratch on every call by clearing it, reading the store,
        /// filtering, sorting and adding rows, then updates the footer to match the current filter
        /// mode.
        /// </summary>
        private void FillCertificateTable()
        {
            List<TElX509Certificate> certList = new List<TElX509Certificate>();
            listView.Items.Clear();

            // Read from the registry on each fill, before any exclusion is logged below.
            Common.LogCertificateExclusionReason = RegistrySettings.GetLogCertificateExclusionReason();
            if (store != null)
            {
                store.Dispose();
            }
            store = new X509Store(StoreName.TrustedPeople, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            // Captured once so every certificate is compared against the same instant. Both bounds
            // are inclusive, so a certificate whose NotAfter equals now still passes.
            DateTime now = DateTime.Now;
            foreach (var cert in store.Certificates)
            {
                // An exception while converting or inspecting one certificate drops only that
                // certificate, and the loop moves on to the next.
                try
                {
                    //Filter certificates that are not valid today
                    if ((cert.NotBefore.CompareTo(now) <= 0)
                    && (cert.NotAfter.CompareTo(now) >= 0))
                    {
                        //Create new TElX509Certificate using .NET cert
                        TElX509Certificate curCert = new TElX509Certificate();
                        curCert.FromX509Certificate2(cert);

                        // When false, after the user has chosen to show more, every currently
                        // valid certificate is listed whatever its extensions.
                        if (shouldCheckEnhancedKeyUsage)
                        {
                            //Filter by Extension.Included
                            if ((curCert.Extensions.Included & 4) == 0) //KeyUsage extension is MISSING
                            {
                                Util.LogCertificateExclusionReason(curCert, QuameLor.Core.Properties.Resources.Reason_Certificate_Lacks_KeyUsage);
                                continue;
                            }
                            //Filter by Extension.KeyUsage.DataEncipherment or Extension.KeyUsage.KeyEncipherment
                            if ((!curCert.Extensions.KeyUsage.DataEncipherment)
                                && (!curCert.Extensions.KeyUsage.KeyEncipherment))
                            {
                                Util.LogCertificateExclusionReason(curCert, QuameLor.Core.Properties.Resources.Reason_Certificate_Lacks_DataEncipherment_And_KeyEncipherment);
                                continue;
                            }
                        }
                        // Reached only when the date check passed and, if filtering is on, the key
                        // usage extension is present with at least one of the two encipherment
                        // flags set.
                        certList.Add(curCert);
                    }
                }
                catch (Exception)
                {
                    // Certificate is not valid
                    continue;
                }
            }

            if (certList.Count > 1)
            {
                // Orders rows by subject common name with string.CompareTo, which compares by the
                // current culture.
                certList.Sort((x, y) =>
                {
                    return x.SubjectName.CommonName.CompareTo(y.SubjectName.CommonName);
                });
            }

            foreach (var cert in certList)
            {
                // The cells follow the column order set in InitializeComponent: subject, issuer,
                // serial number in hex, expiry. Tag carries the certificate so the handlers can
                // read it back from the selected row.
                ListViewItem item = new ListViewItem(new string[] 
                    {
                        cert.SubjectName.CommonName,
                        cert.IssuerName.CommonName,
                        Util.BytesToHex(cert.SerialNumber, true, false),
                        cert.ValidTo.ToString(QuameLor.Core.Properties.Resources.Format_DateTime_HM),
                    })
                { Tag = cert };

                ListViewItem listViewItem = listView.Items.Add(item);
            }
            certList.Clear();


            /*If this method is called after the user clicks on the "See More" linklabel
            toggle the label*/
            if (shouldCheckEnhancedKeyUsage)
            {
                // The link caption offers the opposite mode, reading "show more" while filtering
                // and "show less" otherwise.
                lblFooter.Text = UiMessages.KB_EncryptionCertDlg_ValidTrustedPeopleCertificatesWithKeyUsage;
                linkLabelShowMore.Text = UiMessages.Show_More;
            }
            else
            {
                lblFooter.Text = UiMessages.KB_EncryptionCertDlg_AllValidTrustedPeopleCertificates;
                linkLabelShowMore.Text = UiMessages.Show_Less;
            }
        }

        private void listView_MouseUp(object sender, MouseEventArgs e)
        {
            // The menu appears only when the click point lies inside the focused row's bounds, so
            // a right-click on empty space or outside that row shows nothing.
            if (e.Button == MouseButtons.Right)
            {
                //Get the focused list item, if any
                ListViewItem item = listView.FocusedItem;

                //Empty space of list view selected, don't show menu
                if (null == item)
                    return;

                //Check to see that the list cell clicked contains the mouse click point
                Rectangle itemBounds = listView.FocusedItem.Bounds; //Bounds precision is up to cell

                if (itemBounds.Contains(e.Location))
                {
                    // passing mouse location directly doesn't work if DPI scaling is turned on, so using Cursorposition instead
                    this.certContextMenu.Show(Cursor.Position);
                }
            }
        }

        private void certContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            //Display certificate info
            if (e.ClickedItem.Equals(menuItemViewInfo))
            {
                // Acts on the first selected row. If its Tag holds no certificate, the case is
                // logged and an error message is shown instead of the details.
                this.certContextMenu.Close();

                if (listView.SelectedItems == null || listView.SelectedItems.Count == 0)
                    return;
                var certificate = listView.SelectedItems[0]?.Tag as TElX509Certificate;
                if (certificate != null)
                {
                    Util.DisplaySystemCertInfo(this, certificate);
                }
                else
                {
                    Logger.Log("listView.SelectedItems[0]?.Tag as TElX509Certificate value is null", Logger.Verbosity.Info);
                    Util.ShowMessage(this, UiMessages.Error_CertDlg_EmptyTag, UiMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                }
            }
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // OK stays enabled only while at least one row is selected.
            btnOK.Enabled = listView.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Handles both btnOK.Click and listView.DoubleClick as wired in InitializeComponent,
        /// despite its name. It returns without closing when OK is disabled or nothing is selected.
        /// </summary>
        private void btnOK_EnableChanged(object sender, EventArgs e)
        {
            if (!btnOK.Enabled)
                return;

            if (listView.SelectedIndices == null || listView.SelectedIndices.Count == 0)
                return;

            // The caller reads this after ShowDialog returns OK. Cancel closes through btnCancel's
            // DialogResult without setting it.
            SelectedCertificate = listView.SelectedItems[0].Tag as TElX509Certificate;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void linkLabelShowMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Each click flips the mode and rebuilds the whole list, which discards the current
            // rows.
            shouldCheckEnhancedKeyUsage = !shouldCheckEnhancedKeyUsage;
            FillCertificateTable();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Disposes the container that owns certContextMenu, which InitializeComponent
                // created with this.components.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the event handlers. Text, sizes and positions come from
        /// the form's resources through ApplyResources, so layout changes belong there.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CertificateSelectionForm));
            this.listView = new ListView();
            this.columnSubject = new ColumnHeader();
            this.columnIssuer = new ColumnHeader();
            this.columnSerialNumber = new ColumnHeader();
            this.columnValidTo = new ColumnHeader();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.certContextMenu = new ContextMenuStrip(this.components);
            this.menuItemViewInfo = new ToolStripMenuItem();
            this.lblFooter = new Label();
            this.linkLabelShowMore = new LinkLabel();
            this.panelFooter = new Panel();
            this.certContextMenu.SuspendLayout();
            this.panelFooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.Columns.AddRange(new ColumnHeader[] {
                this.columnSubject,
                this.columnIssuer,
                this.columnSerialNumber,
                this.columnValidTo});
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HideSelection = false;
            this.listView.Name = "listView";
            this.listView.ShowItemToolTips = true;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            this.listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);
            this.listView.DoubleClick += new EventHandler(this.btnOK_EnableChanged);
            this.listView.MouseUp += new MouseEventHandler(this.listView_MouseUp);
            // 
            // columnSubject
            // 
            resources.ApplyResources(this.columnSubject, "columnSubject");
            // 
            // columnIssuer
            // 
            resources.ApplyResources(this.columnIssuer, "columnIssuer");
            // 
            // columnSerialNumber
            // 
            resources.ApplyResources(this.columnSerialNumber, "columnSerialNumber");
            // 
            // columnValidTo
            // 
            resources.ApplyResources(this.columnValidTo, "columnValidTo");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_EnableChanged);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // certContextMenu
            // 
            this.certContextMenu.ImageScalingSize = new Size(20, 20);
            this.certContextMenu.Items.AddRange(new ToolStripItem[] {
                this.menuItemViewInfo});
            this.certContextMenu.Name = "certContextMenu";
            resources.ApplyResources(this.certContextMenu, "certContextMenu");
            this.certContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(this.certContextMenu_ItemClicked);
            // 
            // menuItemViewInfo
            // 
            this.menuItemViewInfo.Name = "menuItemViewInfo";
            resources.ApplyResources(this.menuItemViewInfo, "menuItemViewInfo");
            // 
            // lblFooter
            // 
            resources.ApplyResources(this.lblFooter, "lblFooter");
            this.lblFooter.Name = "lblFooter";
            // 
            // linkLabelShowMore
            // 
            this.linkLabelShowMore.ActiveLinkColor = Color.FromArgb(4, 39, 92);
            resources.ApplyResources(this.linkLabelShowMore, "linkLabelShowMore");
            this.linkLabelShowMore.Cursor = Cursors.Hand;
            this.linkLabelShowMore.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkLabelShowMore.LinkColor = Color.FromArgb(4, 39, 92);
            this.linkLabelShowMore.Name = "linkLabelShowMore";
            this.linkLabelShowMore.TabStop = true;
            this.linkLabelShowMore.VisitedLinkColor = Color.FromArgb(4, 39, 92);
            this.linkLabelShowMore.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelShowMore_LinkClicked);
            // 
            // panelFooter
            // 
            resources.ApplyResources(this.panelFooter, "panelFooter");
            this.panelFooter.Controls.Add(this.lblFooter);
            this.panelFooter.Controls.Add(this.linkLabelShowMore);
            this.panelFooter.Name = "panelFooter";
            // 
            // CertificateSelectionForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelFooter);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.listView);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertificateSelectionForm";
            this.ShowIcon = false;
            this.certContextMenu.ResumeLayout(false);
            this.panelFooter.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
