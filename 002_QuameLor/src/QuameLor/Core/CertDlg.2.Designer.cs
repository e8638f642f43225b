namespace QuameLor.Core
{
	partial class CertDlg
	{
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertDlg));
            this.m_columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
            this.m_columnHeaderSubject = new System.Windows.Forms.ColumnHeader();
            this.m_columnHeaderValidTo = new System.Windows.Forms.ColumnHeader();
            this.m_columnHeaderIssuer = new System.Windows.Forms.ColumnHeader();
            this.m_listViewCerts = new System.Windows.Forms.ListView();
            this.m_columnHeaderFriendlyName = new System.Windows.Forms.ColumnHeader();
            this.m_columnHeaderValidFrom = new System.Windows.Forms.ColumnHeader();
            this.m_checkBoxMyStore = new System.Windows.Forms.CheckBox();
            this.m_buttonFavorites = new System.Windows.Forms.Button();
            this.m_buttonSearch = new System.Windows.Forms.Button();
            this.m_tableLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_panelCard = new System.Windows.Forms.Panel();
            this.l1 = new System.Windows.Forms.Label();
            this.l2 = new System.Windows.Forms.Label();
            this.m_panelCardInfo = new System.Windows.Forms.Panel();
            this.m_labelCardInfo = new System.Windows.Forms.Label();
            this.m_pictureBoxCardInfo = new System.Windows.Forms.PictureBox();
            this.m_panelCardSuccess = new System.Windows.Forms.Panel();
            this.m_labelCardSuccess = new System.Windows.Forms.Label();
            this.m_panelCardError = new System.Windows.Forms.Panel();
            this.m_labelCardError = new System.Windows.Forms.Label();
            this.m_panelCardCert_Separator = new System.Windows.Forms.Panel();
            this.m_panelSave = new System.Windows.Forms.Panel();
            this.m_flowLayoutPanelSave = new System.Windows.Forms.FlowLayoutPanel();
            this.m_cbSaveOption = new System.Windows.Forms.CheckBox();
            this.m_buttonSaveOptionInfo = new System.Windows.Forms.Button();
            this.m_cbPrivateKeySave = new System.Windows.Forms.CheckBox();
            this.m_pbModuleDetails = new System.Windows.Forms.PictureBox();
            this.m_panelModule = new System.Windows.Forms.Panel();
            this.m_panelModuleFile = new System.Windows.Forms.Panel();
            this.m_tb_moduleFile = new System.Windows.Forms.TextBox();
            this.m_tb_moduleFile_Label = new System.Windows.Forms.Label();
            this.m_tb_industry_Label = new System.Windows.Forms.Label();
            this.m_cb_crypto_device = new System.Windows.Forms.ComboBox();
            this.m_tableLayoutManagePanel = new System.Windows.Forms.Panel();
            this.m_buttonRemoveCert = new System.Windows.Forms.Button();
            this.m_buttonManageCerts = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_buttonToolTipHint = new System.Windows.Forms.ToolTip(this.components);
            this.m_buttonFavorite = new System.Windows.Forms.PictureBox();
            this.l3 = new System.Windows.Forms.Label();
            this.m_FavoritesPanel = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_toggleFavorites = new System.Windows.Forms.ToolStripMenuItem();
            this.m_signConfiguration = new System.Windows.Forms.ToolStripMenuItem();
            this.m_generateSignature = new System.Windows.Forms.ToolStripMenuItem();
            this.manageCertificatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importCertificateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_contextMenuCert = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exportCertificateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.certificatePropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel5 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.m_tableLayoutPanel.SuspendLayout();
            this.m_panelCard.SuspendLayout();
            this.m_panelCardInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxCardInfo)).BeginInit();
            this.m_panelCardSuccess.SuspendLayout();
            this.m_panelCardError.SuspendLayout();
            this.m_panelCardCert_Separator.SuspendLayout();
            this.m_panelSave.SuspendLayout();
            this.m_flowLayoutPanelSave.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbModuleDetails)).BeginInit();
            this.m_panelModule.SuspendLayout();
            this.m_panelModuleFile.SuspendLayout();
            this.m_tableLayoutManagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonFavorite)).BeginInit();
            this.m_FavoritesPanel.SuspendLayout();
            this.m_contextMenuCert.SuspendLayout();
            this.panel5.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            SuspendLayout();
            // 
            // m_columnHeaderStatus
            // 
            resources.ApplyResources(this.m_columnHeaderStatus, "m_columnHeaderStatus");
            // 
            // m_columnHeaderSubject
            // 
            resources.ApplyResources(this.m_columnHeaderSubject, "m_columnHeaderSubject");
            // 
            // m_columnHeaderValidTo
            // 
            resources.ApplyResources(this.m_columnHeaderValidTo, "m_columnHeaderValidTo");
            // 
            // m_columnHeaderIssuer
            // 
            resources.ApplyResources(this.m_columnHeaderIssuer, "m_columnHeaderIssuer");
            // 
            // m_listViewCerts
            // 
            resources.ApplyResources(this.m_listViewCerts, "m_listViewCerts");
            this.m_listViewCerts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {this.m_columnHeaderStatus,this.m_columnHeaderSubject,this.m_columnHeaderFriendlyName,this.m_columnHeaderValidTo,this.m_columnHeaderValidFrom,this.m_columnHeaderIssuer});
            this.m_listViewCerts.FullRowSelect = true;
            this.m_listViewCerts.GridLines = true;
            this.m_listViewCerts.HideSelection = false;
            this.m_listViewCerts.MultiSelect = false;
            this.m_listViewCerts.Name = "m_listViewCerts";
            this.m_listViewCerts.ShowItemToolTips = true;
            this.m_listViewCerts.UseCompatibleStateImageBehavior = false;
            this.m_listViewCerts.View = System.Windows.Forms.View.Details;
            this.m_listViewCerts.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
            this.m_listViewCerts.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndex);
            this.m_listViewCerts.DoubleClick += new System.EventHandler(this.OnDoubleClick);
            this.m_listViewCerts.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClick_ListViewCerts);
            this.m_listViewCerts.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            // 
            // m_columnHeaderFriendlyName
            // 
            resources.ApplyResources(this.m_columnHeaderFriendlyName, "m_columnHeaderFriendlyName");
            // 
            // m_columnHeaderValidFrom
            // 
            resources.ApplyResources(this.m_columnHeaderValidFrom, "m_columnHeaderValidFrom");
            // 
            // m_checkBoxMyStore
            // 
            resources.ApplyResources(this.m_checkBoxMyStore, "m_checkBoxMyStore");
            this.m_checkBoxMyStore.Name = "m_checkBoxMyStore";
            this.m_checkBoxMyStore.UseVisualStyleBackColor = true;
            this.m_checkBoxMyStore.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_MyStore);
            // 
            // m_buttonFavorites
            // 
            resources.ApplyResources(this.m_buttonFavorites, "m_buttonFavorites");
            this.m_buttonFavorites.Name = "m_buttonFavorites";
            this.m_buttonToolTipHint.SetToolTip(this.m_buttonFavorites, resources.GetString("m_buttonFavorites.ToolTip"));
            this.m_buttonFavorites.UseVisualStyleBackColor = true;
            this.m_buttonFavorites.Click += new System.EventHandler(this.OnClick_ShowFavorites);
            // 
            // m_buttonSearch
            // 
            resources.ApplyResources(this.m_buttonSearch, "m_buttonSearch");
            this.m_buttonSearch.Name = "m_buttonSearch";
            this.m_buttonToolTipHint.SetToolTip(this.m_buttonSearch, resources.GetString("m_buttonSearch.ToolTip"));
            this.m_buttonSearch.UseVisualStyleBackColor = true;
            this.m_buttonSearch.Click += new System.EventHandler(this.OnClick_Search);
            // 
            // m_tableLayoutPanel
            // 
            resources.ApplyResources(this.m_tableLayoutPanel, "m_tableLayoutPanel");
            this.m_tableLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_tableLayoutPanel.Controls.Add(this.m_panelCard);
            this.m_tableLayoutPanel.Controls.Add(this.m_panelCardInfo);
            this.m_tableLayoutPanel.Controls.Add(this.m_panelCardSuccess);
            this.m_tableLayoutPanel.Controls.Add(this.m_panelCardError);
            this.m_tableLayoutPanel.Controls.Add(this.m_panelCardCert_Separator);
            this.m_tableLayoutPanel.Controls.Add(this.m_panelSave);
            this.m_tableLayoutPanel.Controls.Add(this.m_panelModule);
            this.m_tableLayoutPanel.Controls.Add(this.m_tableLayoutManagePanel);
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            this.m_tableLayoutPanel.Resize += new System.EventHandler(this.OnResize_TableLayoutPanel);
            // 
            // m_panelCard
            // 
            this.m_panelCard.Controls.Add(this.l1);
            this.m_panelCard.Controls.Add(this.l2);
            resources.ApplyResources(this.m_panelCard, "m_panelCard");
            this.m_panelCard.Name = "m_panelCard";
            // 
            // l1
            // 
            resources.ApplyResources(this.l1, "l1");
            this.l1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.l1.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(101))), ((int)((byte)(141))));
            this.l1.Name = "l1";
            this.l1.Click += new System.EventHandler(this.OnLogin);
            // 
            // l2
            // 
            resources.ApplyResources(this.l2, "l2");
            this.l2.Name = "l2";
            // 
            // m_panelCardInfo
            // 
            resources.ApplyResources(this.m_panelCardInfo, "m_panelCardInfo");
            this.m_panelCardInfo.Controls.Add(this.m_labelCardInfo);
            this.m_panelCardInfo.Controls.Add(this.m_pictureBoxCardInfo);
            this.m_panelCardInfo.Name = "m_panelCardInfo";
            // 
            // m_labelCardInfo
            // 
            resources.ApplyResources(this.m_labelCardInfo, "m_labelCardInfo");
            this.m_labelCardInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_labelCardInfo.Name = "m_labelCardInfo";
            this.m_labelCardInfo.Click += new System.EventHandler(this.OnClick_CardInfo);
            // 
            // m_pictureBoxCardInfo
            // 
            resources.ApplyResources(this.m_pictureBoxCardInfo, "m_pictureBoxCardInfo");
            this.m_pictureBoxCardInfo.Name = "m_pictureBoxCardInfo";
            this.m_pictureBoxCardInfo.TabStop = false;
            // 
            // m_panelCardSuccess
            // 
            this.m_panelCardSuccess.Controls.Add(this.m_labelCardSuccess);
            resources.ApplyResources(this.m_panelCardSuccess, "m_panelCardSuccess");
            this.m_panelCardSuccess.Name = "m_panelCardSuccess";
            // 
            // m_labelCardSuccess
            // 
            resources.ApplyResources(this.m_labelCardSuccess, "m_labelCardSuccess");
            this.m_labelCardSuccess.ForeColor = System.Drawing.Color.Green;
            this.m_labelCardSuccess.Name = "m_labelCardSuccess";
            // 
            // m_panelCardError
            // 
            this.m_panelCardError.Controls.Add(this.m_labelCardError);
            resources.ApplyResources(this.m_panelCardError, "m_panelCardError");
            this.m_panelCardError.Name = "m_panelCardError";
            // 
            // m_labelCardError
            // 
            resources.ApplyResources(this.m_labelCardError, "m_labelCardError");
            this.m_labelCardError.ForeColor = System.Drawing.Color.Chocolate;
            this.m_labelCardError.Name = "m_labelCardError";
            // 
            // m_panelCardCert_Separator
            // 
            resources.ApplyResources(this.m_panelCardCert_Separator, "m_panelCardCert_Separator");
            this.m_panelCardCert_Separator.Controls.Add(this.m_checkBoxMyStore);
            this.m_panelCardCert_Separator.Name = "m_panelCardCert_Separator";
            // 
            // m_panelSave
            // 
            resources.ApplyResources(this.m_panelSave, "m_panelSave");
            this.m_panelSave.Controls.Add(this.m_flowLayoutPanelSave);
            this.m_panelSave.Controls.Add(this.m_cbPrivateKeySave);
            this.m_panelSave.Controls.Add(this.m_pbModuleDetails);
            this.m_panelSave.Name = "m_panelSave";
            // 
            // m_flowLayoutPanelSave
            // 
            this.m_flowLayoutPanelSave.Controls.Add(this.m_cbSaveOption);
            this.m_flowLayoutPanelSave.Controls.Add(this.m_buttonSaveOptionInfo);
            resources.ApplyResources(this.m_flowLayoutPanelSave, "m_flowLayoutPanelSave");
            this.m_flowLayoutPanelSave.Name = "m_flowLayoutPanelSave";
            // 
            // m_cbSaveOption
            // 
            resources.ApplyResources(this.m_cbSaveOption, "m_cbSaveOption");
            this.m_cbSaveOption.Checked = true;
            this.m_cbSaveOption.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbSaveOption.Name = "m_cbSaveOption";
            this.m_cbSaveOption.UseVisualStyleBackColor = true;
            this.m_cbSaveOption.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_SaveOption);
            // 
            // m_buttonSaveOptionInfo
            // 
            this.m_buttonSaveOptionInfo.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.m_buttonSaveOptionInfo, "m_buttonSaveOptionInfo");
            this.m_buttonSaveOptionInfo.Name = "m_buttonSaveOptionInfo";
            this.m_buttonSaveOptionInfo.UseVisualStyleBackColor = true;
            this.m_buttonSaveOptionInfo.Click += new System.EventHandler(this.OnClick_SaveOptionInfo);
            // 
            // m_cbPrivateKeySave
            // 
            resources.ApplyResources(this.m_cbPrivateKeySave, "m_cbPrivateKeySave");
            this.m_cbPrivateKeySave.Checked = true;
            this.m_cbPrivateKeySave.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbPrivateKeySave.Name = "m_cbPrivateKeySave";
            this.m_cbPrivateKeySave.UseVisualStyleBackColor = true;
            this.m_cbPrivateKeySave.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_PrivateKeySave);
            // 
            // m_pbModuleDetails
            // 
            resources.ApplyResources(this.m_pbModuleDetails, "m_pbModuleDetails");
            this.m_pbModuleDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pbModuleDetails.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_pbModuleDetails.Name = "m_pbModuleDetails";
            this.m_pbModuleDetails.TabStop = false;
            this.m_pbModuleDetails.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_pbModuleDetails_MouseClick);
            // 
            // m_panelModule
            // 
            resources.ApplyResources(this.m_panelModule, "m_panelModule");
            this.m_panelModule.Controls.Add(this.m_panelModuleFile);
            this.m_panelModule.Controls.Add(this.m_tb_industry_Label);
            this.m_panelModule.Controls.Add(this.m_cb_crypto_device);
            this.m_panelModule.Name = "m_panelModule";
            // 
            // m_panelModuleFile
            // 
            this.m_panelModuleFile.Controls.Add(this.m_tb_moduleFile);
            this.m_panelModuleFile.Controls.Add(this.m_tb_moduleFile_Label);
            resources.ApplyResources(this.m_panelModuleFile, "m_panelModuleFile");
            this.m_panelModuleFile.Name = "m_panelModuleFile";
            // 
            // m_tb_moduleFile
            // 
            resources.ApplyResources(this.m_tb_moduleFile, "m_tb_moduleFile");
            this.m_tb_moduleFile.Name = "m_tb_moduleFile";
            this.m_buttonToolTipHint.SetToolTip(this.m_tb_moduleFile, resources.GetString("m_tb_moduleFile.ToolTip"));
            // 
            // m_tb_moduleFile_Label
            // 
            resources.ApplyResources(this.m_tb_moduleFile_Label, "m_tb_moduleFile_Label");
            this.m_tb_moduleFile_Label.Name = "m_tb_moduleFile_Label";
            // 
            // m_tb_industry_Label
            // 
            resources.ApplyResources(this.m_tb_industry_Label, "m_tb_industry_Label");
            this.m_tb_industry_Label.Name = "m_tb_industry_Label";
            // 
            // m_cb_crypto_device
            // 
            resources.ApplyResources(this.m_cb_crypto_device, "m_cb_crypto_device");
            this.m_cb_crypto_device.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cb_crypto_device.FormattingEnabled = true;
            this.m_cb_crypto_device.Items.AddRange(new object[] {
            resources.GetString("m_cb_crypto_device.Items"),
            resources.GetString("m_cb_crypto_device.Items1"),
            resources.GetString("m_cb_crypto_device.Items2"),
            resources.GetString("m_cb_crypto_device.Items3"),
            resources.GetString("m_cb_crypto_device.Items4"),
            resources.GetString("m_cb_crypto_device.Items5"),
            resources.GetString("m_cb_crypto_device.Items6")});
            this.m_cb_crypto_device.Name = "m_cb_crypto_device";
            this.m_cb_crypto_device.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged_ix509ModuleFile);
            this.m_cb_crypto_device.EnabledChanged += new System.EventHandler(this.OnEnabledChanged_CertList);
            // 
            // m_tableLayoutManagePanel
            // 
            resources.ApplyResources(this.m_tableLayoutManagePanel, "m_tableLayoutManagePanel");
            this.m_tableLayoutManagePanel.Controls.Add(this.m_buttonRemoveCert);
            this.m_tableLayoutManagePanel.Controls.Add(this.m_buttonManageCerts);
            this.m_tableLayoutManagePanel.Controls.Add(this.m_buttonCancel);
            this.m_tableLayoutManagePanel.Name = "m_tableLayoutManagePanel";
            // 
            // m_buttonRemoveCert
            // 
            resources.ApplyResources(this.m_buttonRemoveCert, "m_buttonRemoveCert");
            this.m_buttonRemoveCert.Name = "m_buttonRemoveCert";
            this.m_buttonRemoveCert.UseVisualStyleBackColor = true;
            this.m_buttonRemoveCert.Click += new System.EventHandler(this.OnClick_RemoveCert);
            // 
            // m_buttonManageCerts
            // 
            resources.ApplyResources(this.m_buttonManageCerts, "m_buttonManageCerts");
            this.m_buttonManageCerts.Name = "m_buttonManageCerts";
            this.m_buttonManageCerts.UseVisualStyleBackColor = true;
            this.m_buttonManageCerts.Click += new System.EventHandler(this.OnClick_ManageCerts);
            // 
            // m_buttonCancel
            // 
            resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
            this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.UseVisualStyleBackColor = true;
            this.m_buttonCancel.Click += new System.EventHandler(this.OnClick_Cancel);
            // 
            // m_buttonFavorite
            // 
            resources.ApplyResources(this.m_buttonFavorite, "m_buttonFavorite");
            this.m_buttonFavorite.Name = "m_buttonFavorite";
            this.m_buttonFavorite.TabStop = false;
            // 
            // l3
            // 
            resources.ApplyResources(this.l3, "l3");
            this.l3.Name = "l3";
            // 
            // m_FavoritesPanel
            // 
            this.m_FavoritesPanel.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.m_FavoritesPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.m_toggleFavorites,this.m_signConfiguration});
            this.m_FavoritesPanel.Name = "m_FavoritesPanel";
            resources.ApplyResources(this.m_FavoritesPanel, "m_FavoritesPanel");
            this.m_FavoritesPanel.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_FavoritesPanel_ItemClicked);
            // 
            // m_toggleFavorites
            // 
            this.m_toggleFavorites.Name = "m_toggleFavorites";
            resources.ApplyResources(this.m_toggleFavorites, "m_toggleFavorites");
            // 
            // m_signConfiguration
            // 
            this.m_signConfiguration.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {this.m_generateSignature,this.manageCertificatesToolStripMenuItem,this.importCertificateToolStripMenuItem});
            this.m_signConfiguration.Name = "m_signConfiguration";
            resources.ApplyResources(this.m_signConfiguration, "m_signConfiguration");
            // 
            // m_generateSignature
            // 
            this.m_generateSignature.Checked = true;
            this.m_generateSignature.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_generateSignature.Name = "m_generateSignature";
            resources.ApplyResources(this.m_generateSignature, "m_generateSignature");
            this.m_generateSignature.Click += new System.EventHandler(this.m_generateSignature_Click);
            // 
            // manageCertificatesToolStripMenuItem
            // 
            this.manageCertificatesToolStripMenuItem.Name = "manageCertificatesToolStripMenuItem";
            resources.ApplyResources(this.manageCertificatesToolStripMenuItem, "manageCertificatesToolStripMenuItem");
            this.manageCertificatesToolStripMenuItem.Click += new System.EventHandler(this.manageCertificatesToolStripMenuItem_Click);
            // 
            // importCertificateToolStripMenuItem
            // 
            this.importCertificateToolStripMenuItem.Name = "importCertificateToolStripMenuItem";
            resources.ApplyResources(this.importCertificateToolStripMenuItem, "importCertificateToolStripMenuItem");
            this.importCertificateToolStripMenuItem.Click += new System.EventHandler(this.importCertificateToolStripMenuItem_Click);
            // 
            // m_contextMenuCert
            // 
            this.m_contextMenuCert.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.m_contextMenuCert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.exportCertificateToolStripMenuItem,this.certificatePropertiesToolStripMenuItem});
            this.m_contextMenuCert.Name = "m_contextMenuCert";
            resources.ApplyResources(this.m_contextMenuCert, "m_contextMenuCert");
            // 
            // exportCertificateToolStripMenuItem
            // 
            this.exportCertificateToolStripMenuItem.Name = "exportCertificateToolStripMenuItem";
            resources.ApplyResources(this.exportCertificateToolStripMenuItem, "exportCertificateToolStripMenuItem");
            this.exportCertificateToolStripMenuItem.Click += new System.EventHandler(this.exportCertificateToolStripMenuItem_Click);
            // 
            // certificatePropertiesToolStripMenuItem
            // 
            this.certificatePropertiesToolStripMenuItem.Name = "certificatePropertiesToolStripMenuItem";
            resources.ApplyResources(this.certificatePropertiesToolStripMenuItem, "certificatePropertiesToolStripMenuItem");
            this.certificatePropertiesToolStripMenuItem.Click += new System.EventHandler(this.certificatePropertiesToolStripMenuItem_Click);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.flowLayoutPanel2);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this.l3);
            this.flowLayoutPanel2.Controls.Add(this.label1);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.SizeChanged += new System.EventHandler(this.flowLayoutPanel2_SizeChanged);
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label1.Name = "label1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.m_buttonFavorites);
            this.panel1.Controls.Add(this.m_buttonSearch);
            this.panel1.Name = "panel1";
            // 
            // CertDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_buttonCancel;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.m_buttonFavorite);
            this.Controls.Add(this.m_tableLayoutPanel);
            this.Controls.Add(this.m_listViewCerts);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CertDlg_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CertDlg_FormClosed);
            this.Load += new System.EventHandler(this.CertDlg_Load);
            this.m_tableLayoutPanel.ResumeLayout(false);
            this.m_panelCard.ResumeLayout(false);
            this.m_panelCard.PerformLayout();
            this.m_panelCardInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxCardInfo)).EndInit();
            this.m_panelCardSuccess.ResumeLayout(false);
            this.m_panelCardSuccess.PerformLayout();
            this.m_panelCardError.ResumeLayout(false);
            this.m_panelCardError.PerformLayout();
            this.m_panelCardCert_Separator.ResumeLayout(false);
            this.m_panelCardCert_Separator.PerformLayout();
            this.m_panelSave.ResumeLayout(false);
            this.m_panelSave.PerformLayout();
            this.m_flowLayoutPanelSave.ResumeLayout(false);
            this.m_flowLayoutPanelSave.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbModuleDetails)).EndInit();
            this.m_panelModule.ResumeLayout(false);
            this.m_panelModule.PerformLayout();
            this.m_panelModuleFile.ResumeLayout(false);
            this.m_panelModuleFile.PerformLayout();
            this.m_tableLayoutManagePanel.ResumeLayout(false);
            this.m_tableLayoutManagePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonFavorite)).EndInit();
            this.m_FavoritesPanel.ResumeLayout(false);
            this.m_contextMenuCert.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
