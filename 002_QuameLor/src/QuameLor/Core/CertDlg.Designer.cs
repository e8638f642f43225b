namespace QuameLor.Core
{
    partial class CertDlg
    {
        /// <summary>
        /// Initializes form component
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertDlg));
            this.subjectColumn = new System.Windows.Forms.ColumnHeader();
            this.issuerColumn = new System.Windows.Forms.ColumnHeader();
            this.validToColumn = new System.Windows.Forms.ColumnHeader();
            this.storageColumn = new System.Windows.Forms.ColumnHeader();
            this.certListView = new System.Windows.Forms.ListView();
            this.validFromColumn = new System.Windows.Forms.ColumnHeader();
            this.friendlyNameColumn = new System.Windows.Forms.ColumnHeader();
            this.timeStampCheckBox = new System.Windows.Forms.CheckBox();
            this.refreshButton = new System.Windows.Forms.Button();
            this.importButton = new System.Windows.Forms.Button();
            this.optionsFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.certTypeInfoPanel = new System.Windows.Forms.Panel();
            this.hintLabel = new System.Windows.Forms.Label();
            this.certTypeInfoLabel = new System.Windows.Forms.Label();
            this.filterPanel = new System.Windows.Forms.Panel();
            this.filterLabel = new System.Windows.Forms.Label();
            this.previewPictureBox = new System.Windows.Forms.PictureBox();
            this.qscdPanel = new System.Windows.Forms.Panel();
            this.qscdLabel = new System.Windows.Forms.Label();
            this.nonQscdPanel = new System.Windows.Forms.Panel();
            this.nonQscdLabel = new System.Windows.Forms.Label();
            this.timeStampPanel = new System.Windows.Forms.Panel();
            this.visualSignaturePanel = new System.Windows.Forms.Panel();
            this.actionPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.addTextCheckBox = new System.Windows.Forms.CheckBox();
            this.editTextButton = new System.Windows.Forms.Button();
            this.visualizationCheckBox = new System.Windows.Forms.CheckBox();
            this.iconPictureBox = new System.Windows.Forms.PictureBox();
            this.reasonPanel = new System.Windows.Forms.Panel();
            this.localityPanel = new System.Windows.Forms.Panel();
            this.localityTextBox = new System.Windows.Forms.TextBox();
            this.localityLabel = new System.Windows.Forms.Label();
            this.reasonLabel = new System.Windows.Forms.Label();
            this.reasonComboBox = new System.Windows.Forms.ComboBox();
            this.dialogButtonsPanel = new System.Windows.Forms.Panel();
            this.selectButton = new System.Windows.Forms.Button();
            this.previewButton = new System.Windows.Forms.Button();
            this.dismissButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.subtitleLabel = new System.Windows.Forms.Label();
            this.listContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewCertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.certTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allTypesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.qualifiedSigningMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.publicMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.userImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defaultImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.headerFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.headerDetailLabel = new System.Windows.Forms.Label();
            this.bottomFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.optionsFlowPanel.SuspendLayout();
            this.certTypeInfoPanel.SuspendLayout();
            this.filterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).BeginInit();
            this.qscdPanel.SuspendLayout();
            this.nonQscdPanel.SuspendLayout();
            this.timeStampPanel.SuspendLayout();
            this.visualSignaturePanel.SuspendLayout();
            this.actionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
            this.reasonPanel.SuspendLayout();
            this.localityPanel.SuspendLayout();
            this.dialogButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.listContextMenu.SuspendLayout();
            this.imageContextMenu.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.headerFlowPanel.SuspendLayout();
            this.bottomFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // subjectColumn
            // 
            resources.ApplyResources(this.subjectColumn, "thumbColumn");
            // 
            // issuerColumn
            // 
            resources.ApplyResources(this.issuerColumn, "nameColumn");
            // 
            // validToColumn
            // 
            resources.ApplyResources(this.validToColumn, "emailColumn");
            // 
            // storageColumn
            // 
            resources.ApplyResources(this.storageColumn, "validToColumn");
            // 
            // certListView
            // 
            resources.ApplyResources(this.certListView, "certListView");
            this.certListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.subjectColumn,
            this.issuerColumn,
            this.validFromColumn,
            this.validToColumn,
            this.friendlyNameColumn,
            this.storageColumn});
            this.certListView.FullRowSelect = true;
            this.certListView.GridLines = true;
            this.certListView.HideSelection = false;
            this.certListView.MultiSelect = false;
            this.certListView.Name = "certListView";
            this.certListView.ShowItemToolTips = true;
            this.certListView.UseCompatibleStateImageBehavior = false;
            this.certListView.View = System.Windows.Forms.View.Details;
            this.certListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnCertColumnClick);
            this.certListView.SelectedIndexChanged += new System.EventHandler(this.OnCertificateSelectionChanged);
            this.certListView.DoubleClick += new System.EventHandler(this.OnCertListDoubleClick);
            this.certListView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.certListView_KeyUp);
            this.certListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.certListView_MouseClick);
            this.certListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.certListView_MouseUp);
            // 
            // validFromColumn
            // 
            resources.ApplyResources(this.validFromColumn, "serialNumberColumn");
            // 
            // friendlyNameColumn
            // 
            resources.ApplyResources(this.friendlyNameColumn, "validFromColumn");
            // 
            // timeStampCheckBox
            // 
            resources.ApplyResources(this.timeStampCheckBox, "showAllCheckBox");
            this.timeStampCheckBox.Name = "showAllCheckBox";
            this.timeStampCheckBox.UseVisualStyleBackColor = true;
            this.timeStampCheckBox.CheckedChanged += new System.EventHandler(this.OnTimeStampCheckChanged);
            // 
            // refreshButton
            // 
            resources.ApplyResources(this.refreshButton, "okBtn");
            this.refreshButton.Name = "okBtn";
            this.toolTip.SetToolTip(this.refreshButton, resources.GetString("okBtn.ToolTip"));
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.OnRefreshButtonClick);
            // 
            // importButton
            // 
            resources.ApplyResources(this.importButton, "cancelBtn");
            this.importButton.Name = "cancelBtn";
            this.toolTip.SetToolTip(this.importButton, resources.GetString("cancelBtn.ToolTip"));
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new System.EventHandler(this.OnImportCertClick);
            // 
            // optionsFlowPanel
            // 
            resources.ApplyResources(this.optionsFlowPanel, "errorPanel");
            this.optionsFlowPanel.BackColor = System.Drawing.SystemColors.Control;
            this.optionsFlowPanel.Controls.Add(this.certTypeInfoPanel);
            this.optionsFlowPanel.Controls.Add(this.filterPanel);
            this.optionsFlowPanel.Controls.Add(this.qscdPanel);
            this.optionsFlowPanel.Controls.Add(this.nonQscdPanel);
            this.optionsFlowPanel.Controls.Add(this.timeStampPanel);
            this.optionsFlowPanel.Controls.Add(this.visualSignaturePanel);
            this.optionsFlowPanel.Controls.Add(this.reasonPanel);
            this.optionsFlowPanel.Controls.Add(this.dialogButtonsPanel);
            this.optionsFlowPanel.Name = "errorPanel";
            this.optionsFlowPanel.Resize += new System.EventHandler(this.LayoutPanels);
            // 
            // certTypeInfoPanel
            // 
            this.certTypeInfoPanel.Controls.Add(this.hintLabel);
            this.certTypeInfoPanel.Controls.Add(this.certTypeInfoLabel);
            resources.ApplyResources(this.certTypeInfoPanel, "warningPanel");
            this.certTypeInfoPanel.Name = "warningPanel";
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "warningLabel");
            this.hintLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.hintLabel.ForeColor = System.Drawing.Color.FromArgb(0, 101, 141);
            this.hintLabel.Name = "warningLabel";
            this.hintLabel.Click += new System.EventHandler(this.OnHintLabelClick);
            // 
            // certTypeInfoLabel
            // 
            resources.ApplyResources(this.certTypeInfoLabel, CertificateFilters.StringTable.Get(18078));
            this.certTypeInfoLabel.Name = CertificateFilters.StringTable.Get(18078);
            // 
            // filterPanel
            // 
            resources.ApplyResources(this.filterPanel, CertificateFilters.StringTable.Get(18091));
            this.filterPanel.Controls.Add(this.filterLabel);
            this.filterPanel.Controls.Add(this.previewPictureBox);
            this.filterPanel.Name = CertificateFilters.StringTable.Get(18091);
            // 
            // filterLabel
            // 
            resources.ApplyResources(this.filterLabel, CertificateFilters.StringTable.Get(18118));
            this.filterLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.filterLabel.Name = CertificateFilters.StringTable.Get(18118);
            this.filterLabel.Click += new System.EventHandler(this.OnFilterLabelClick);
            // 
            // previewPictureBox
            // 
            resources.ApplyResources(this.previewPictureBox, "pkcs11IconPb");
            this.previewPictureBox.Name = "pkcs11IconPb";
            this.previewPictureBox.TabStop = false;
            // 
            // qscdPanel
            // 
            this.qscdPanel.Controls.Add(this.qscdLabel);
            resources.ApplyResources(this.qscdPanel, "pkcs11Panel");
            this.qscdPanel.Name = "pkcs11Panel";
            // 
            // qscdLabel
            // 
            resources.ApplyResources(this.qscdLabel, "pkcs11NameLbl");
            this.qscdLabel.ForeColor = System.Drawing.Color.Green;
            this.qscdLabel.Name = "pkcs11NameLbl";
            // 
            // nonQscdPanel
            // 
            this.nonQscdPanel.Controls.Add(this.nonQscdLabel);
            resources.ApplyResources(this.nonQscdPanel, "pkcs11ModeLbl");
            this.nonQscdPanel.Name = "pkcs11ModeLbl";
            // 
            // nonQscdLabel
            // 
            resources.ApplyResources(this.nonQscdLabel, "pkcs11ModeText");
            this.nonQscdLabel.ForeColor = System.Drawing.Color.Chocolate;
            this.nonQscdLabel.Name = "pkcs11ModeText";
            // 
            // timeStampPanel
            // 
            resources.ApplyResources(this.timeStampPanel, "signingTypePanel");
            this.timeStampPanel.Controls.Add(this.timeStampCheckBox);
            this.timeStampPanel.Name = "signingTypePanel";
            // 
            // visualSignaturePanel
            // 
            resources.ApplyResources(this.visualSignaturePanel, "showOnlySigningPanel");
            this.visualSignaturePanel.Controls.Add(this.actionPanel);
            this.visualSignaturePanel.Controls.Add(this.visualizationCheckBox);
            this.visualSignaturePanel.Controls.Add(this.iconPictureBox);
            this.visualSignaturePanel.Name = "showOnlySigningPanel";
            // 
            // actionPanel
            // 
            this.actionPanel.Controls.Add(this.addTextCheckBox);
            this.actionPanel.Controls.Add(this.editTextButton);
            resources.ApplyResources(this.actionPanel, "keyListPanel");
            this.actionPanel.Name = "keyListPanel";
            // 
            // addTextCheckBox
            // 
            resources.ApplyResources(this.addTextCheckBox, "exportCertCB");
            this.addTextCheckBox.Checked = true;
            this.addTextCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.addTextCheckBox.Name = "exportCertCB";
            this.addTextCheckBox.UseVisualStyleBackColor = true;
            this.addTextCheckBox.CheckedChanged += new System.EventHandler(this.OnAddTextCheckChanged);
            // 
            // editTextButton
            // 
            this.editTextButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.editTextButton, "addRegisterBtn");
            this.editTextButton.Name = "addRegisterBtn";
            this.editTextButton.UseVisualStyleBackColor = true;
            this.editTextButton.Click += new System.EventHandler(this.OnEditTextButtonClick);
            // 
            // visualizationCheckBox
            // 
            resources.ApplyResources(this.visualizationCheckBox, "showOnlyRSACB");
            this.visualizationCheckBox.Checked = true;
            this.visualizationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.visualizationCheckBox.Name = "showOnlyRSACB";
            this.visualizationCheckBox.UseVisualStyleBackColor = true;
            this.visualizationCheckBox.CheckedChanged += new System.EventHandler(this.OnVisualImageCheckChanged);
            // 
            // iconPictureBox
            // 
            resources.ApplyResources(this.iconPictureBox, "pkcs11IconPb1");
            this.iconPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.iconPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.iconPictureBox.Name = "pkcs11IconPb1";
            this.iconPictureBox.TabStop = false;
            this.iconPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnSignatureImageMouseClick);
            // 
            // reasonPanel
            // 
            resources.ApplyResources(this.reasonPanel, CertificateFilters.StringTable.Get(18481));
            this.reasonPanel.Controls.Add(this.localityPanel);
            this.reasonPanel.Controls.Add(this.reasonLabel);
            this.reasonPanel.Controls.Add(this.reasonComboBox);
            this.reasonPanel.Name = CertificateFilters.StringTable.Get(18481);
            // 
            // localityPanel
            // 
            this.localityPanel.Controls.Add(this.localityTextBox);
            this.localityPanel.Controls.Add(this.localityLabel);
            resources.ApplyResources(this.localityPanel, "pkcs11DetailsPanel");
            this.localityPanel.Name = "pkcs11DetailsPanel";
            // 
            // localityTextBox
            // 
            resources.ApplyResources(this.localityTextBox, "exportCertName");
            this.localityTextBox.Name = "exportCertName";
            this.toolTip.SetToolTip(this.localityTextBox, resources.GetString("exportCertName.ToolTip"));
            // 
            // localityLabel
            // 
            resources.ApplyResources(this.localityLabel, "showOnlyRSALbl");
            this.localityLabel.Name = "showOnlyRSALbl";
            // 
            // reasonLabel
            // 
            resources.ApplyResources(this.reasonLabel, "exportCertLbl");
            this.reasonLabel.Name = "exportCertLbl";
            // 
            // reasonComboBox
            // 
            resources.ApplyResources(this.reasonComboBox, "signingTypeCB");
            this.reasonComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.reasonComboBox.FormattingEnabled = true;
            this.reasonComboBox.Items.AddRange(new object[] {
            resources.GetString("signingTypeCB.Items"),
            resources.GetString("signingTypeCB.Items1"),
            resources.GetString("signingTypeCB.Items2"),
            resources.GetString("signingTypeCB.Items3"),
            resources.GetString("signingTypeCB.Items4"),
            resources.GetString("signingTypeCB.Items5"),
            resources.GetString("signingTypeCB.Items6")});
            this.reasonComboBox.Name = "signingTypeCB";
            this.reasonComboBox.SelectedIndexChanged += new System.EventHandler(this.OnReasonSelectionChanged);
            this.reasonComboBox.EnabledChanged += new System.EventHandler(this.OnReasonComboEnabledChanged);
            // 
            // dialogButtonsPanel
            // 
            resources.ApplyResources(this.dialogButtonsPanel, "okCancelPanel");
            this.dialogButtonsPanel.Controls.Add(this.selectButton);
            this.dialogButtonsPanel.Controls.Add(this.previewButton);
            this.dialogButtonsPanel.Controls.Add(this.dismissButton);
            this.dialogButtonsPanel.Name = "okCancelPanel";
            // 
            // selectButton
            // 
            resources.ApplyResources(this.selectButton, "openFileBtn");
            this.selectButton.Name = "openFileBtn";
            this.selectButton.UseVisualStyleBackColor = true;
            this.selectButton.Click += new System.EventHandler(this.ConfirmSelection);
            // 
            // previewButton
            // 
            resources.ApplyResources(this.previewButton, "viewCertBtn");
            this.previewButton.Name = "viewCertBtn";
            this.previewButton.UseVisualStyleBackColor = true;
            this.previewButton.Click += new System.EventHandler(this.OnPreviewDataClick);
            // 
            // dismissButton
            // 
            resources.ApplyResources(this.dismissButton, "testLoginBtn");
            this.dismissButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.dismissButton.Name = "testLoginBtn";
            this.dismissButton.UseVisualStyleBackColor = true;
            this.dismissButton.Click += new System.EventHandler(this.OnDismissButtonClick);
            // 
            // logoPictureBox
            // 
            resources.ApplyResources(this.logoPictureBox, "errorInfoIcon");
            this.logoPictureBox.Name = "errorInfoIcon";
            this.logoPictureBox.TabStop = false;
            // 
            // subtitleLabel
            // 
            resources.ApplyResources(this.subtitleLabel, "errorInfoLabel");
            this.subtitleLabel.Name = "errorInfoLabel";
            // 
            // listContextMenu
            // 
            this.listContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.listContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewCertMenuItem,
            this.certTypeMenuItem});
            this.listContextMenu.Name = "menuStrip2";
            resources.ApplyResources(this.listContextMenu, "openFileMenu");
            this.listContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnListContextMenuItemClicked);
            // 
            // viewCertMenuItem
            // 
            this.viewCertMenuItem.Name = "openKeystoreMenuItem";
            resources.ApplyResources(this.viewCertMenuItem, "openKeystoreMenuItem");
            // 
            // certTypeMenuItem
            // 
            this.certTypeMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.allTypesMenuItem,
            this.qualifiedSigningMenuItem,
            this.publicMenuItem});
            this.certTypeMenuItem.Name = CertificateFilters.StringTable.Get(19236);
            resources.ApplyResources(this.certTypeMenuItem, CertificateFilters.StringTable.Get(19236));
            // 
            // allTypesMenuItem
            // 
            this.allTypesMenuItem.Checked = true;
            this.allTypesMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.allTypesMenuItem.Name = CertificateFilters.StringTable.Get(19265);
            resources.ApplyResources(this.allTypesMenuItem, CertificateFilters.StringTable.Get(19265));
            this.allTypesMenuItem.Click += new System.EventHandler(this.OnAllTypesMenuItemClick);
            // 
            // qualifiedSigningMenuItem
            // 
            this.qualifiedSigningMenuItem.Name = CertificateFilters.StringTable.Get(19296);
            resources.ApplyResources(this.qualifiedSigningMenuItem, CertificateFilters.StringTable.Get(19296));
            this.qualifiedSigningMenuItem.Click += new System.EventHandler(this.OnQualifiedSigningMenuItemClick);
            // 
            // publicMenuItem
            // 
            this.publicMenuItem.Name = CertificateFilters.StringTable.Get(19337);
            resources.ApplyResources(this.publicMenuItem, CertificateFilters.StringTable.Get(19337));
            this.publicMenuItem.Click += new System.EventHandler(this.OnPublicMenuItemClick);
            // 
            // imageContextMenu
            // 
            this.imageContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.imageContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userImageMenuItem,
            this.defaultImageMenuItem});
            this.imageContextMenu.Name = "newCertMenu";
            resources.ApplyResources(this.imageContextMenu, "newCertMenu");
            // 
            // userImageMenuItem
            // 
            this.userImageMenuItem.Name = "fileCertMenu";
            resources.ApplyResources(this.userImageMenuItem, "fileCertMenu");
            this.userImageMenuItem.Click += new System.EventHandler(this.OnUserImageMenuItemClick);
            // 
            // defaultImageMenuItem
            // 
            this.defaultImageMenuItem.Name = "pkcs11CertMenu";
            resources.ApplyResources(this.defaultImageMenuItem, "pkcs11CertMenu");
            this.defaultImageMenuItem.Click += new System.EventHandler(this.OnDefaultImageMenuItemClick);
            // 
            // headerPanel
            // 
            this.headerPanel.Controls.Add(this.headerFlowPanel);
            resources.ApplyResources(this.headerPanel, "pdfFilePanel");
            this.headerPanel.Name = "pdfFilePanel";
            // 
            // headerFlowPanel
            // 
            resources.ApplyResources(this.headerFlowPanel, "pdfFilePathLabel");
            this.headerFlowPanel.Controls.Add(this.subtitleLabel);
            this.headerFlowPanel.Controls.Add(this.headerDetailLabel);
            this.headerFlowPanel.Name = "pdfFilePathLabel";
            this.headerFlowPanel.SizeChanged += new System.EventHandler(this.OnHeaderFlowPanelSizeChanged);
            // 
            // headerDetailLabel
            // 
            this.headerDetailLabel.AutoEllipsis = true;
            resources.ApplyResources(this.headerDetailLabel, "pdfLabel");
            this.headerDetailLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.headerDetailLabel.Name = "pdfLabel";
            // 
            // bottomFlowPanel
            // 
            resources.ApplyResources(this.bottomFlowPanel, "buttonPanel");
            this.bottomFlowPanel.Controls.Add(this.refreshButton);
            this.bottomFlowPanel.Controls.Add(this.importButton);
            this.bottomFlowPanel.Name = "buttonPanel";
            // 
            // CertDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.dismissButton;
            this.Controls.Add(this.bottomFlowPanel);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.optionsFlowPanel);
            this.Controls.Add(this.certListView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CertDlg_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CertDlg_FormClosed);
            this.Load += new System.EventHandler(this.AlignReasonControls);
            this.optionsFlowPanel.ResumeLayout(false);
            this.certTypeInfoPanel.ResumeLayout(false);
            this.certTypeInfoPanel.PerformLayout();
            this.filterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).EndInit();
            this.qscdPanel.ResumeLayout(false);
            this.qscdPanel.PerformLayout();
            this.nonQscdPanel.ResumeLayout(false);
            this.nonQscdPanel.PerformLayout();
            this.timeStampPanel.ResumeLayout(false);
            this.timeStampPanel.PerformLayout();
            this.visualSignaturePanel.ResumeLayout(false);
            this.visualSignaturePanel.PerformLayout();
            this.actionPanel.ResumeLayout(false);
            this.actionPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
            this.reasonPanel.ResumeLayout(false);
            this.reasonPanel.PerformLayout();
            this.localityPanel.ResumeLayout(false);
            this.localityPanel.PerformLayout();
            this.dialogButtonsPanel.ResumeLayout(false);
            this.dialogButtonsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.listContextMenu.ResumeLayout(false);
            this.imageContextMenu.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.headerFlowPanel.ResumeLayout(false);
            this.bottomFlowPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
