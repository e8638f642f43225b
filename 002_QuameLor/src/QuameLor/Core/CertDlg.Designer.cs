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
            this.validFromColumn = new System.Windows.Forms.ColumnHeader();
            this.validToColumn = new System.Windows.Forms.ColumnHeader();
            this.certListView = new System.Windows.Forms.ListView();
            this.thumbprintColumn = new System.Windows.Forms.ColumnHeader();
            this.serialNumberColumn = new System.Windows.Forms.ColumnHeader();
            this.timeStampCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.buttonFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.hintLabel = new System.Windows.Forms.Label();
            this.certTypeInfoLabel = new System.Windows.Forms.Label();
            this.filePanel = new System.Windows.Forms.Panel();
            this.fileLabel = new System.Windows.Forms.Label();
            this.previewPictureBox = new System.Windows.Forms.PictureBox();
            this.resultPanel = new System.Windows.Forms.Panel();
            this.resultLabel = new System.Windows.Forms.Label();
            this.footerPanel = new System.Windows.Forms.Panel();
            this.footerLabel = new System.Windows.Forms.Label();
            this.certDetailsPanel = new System.Windows.Forms.Panel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.actionPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.addTextCheckBox = new System.Windows.Forms.CheckBox();
            this.editTextButton = new System.Windows.Forms.Button();
            this.visualizationCheckBox = new System.Windows.Forms.CheckBox();
            this.iconPictureBox = new System.Windows.Forms.PictureBox();
            this.reasonPanel = new System.Windows.Forms.Panel();
            this.localityPanel = new System.Windows.Forms.Panel();
            this.localityTextBox = new System.Windows.Forms.TextBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.reasonLabel = new System.Windows.Forms.Label();
            this.reasonComboBox = new System.Windows.Forms.ComboBox();
            this.sidePanel = new System.Windows.Forms.Panel();
            this.selectButton = new System.Windows.Forms.Button();
            this.browseButton = new System.Windows.Forms.Button();
            this.dismissButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.subtitleLabel = new System.Windows.Forms.Label();
            this.listContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewCertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allCertsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allTypesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.qualifiedSigningMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.publicMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.userImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defaultImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonsPanel2 = new System.Windows.Forms.Panel();
            this.mainPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonsLabel = new System.Windows.Forms.Label();
            this.bottomFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonFlowPanel.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            this.filePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).BeginInit();
            this.resultPanel.SuspendLayout();
            this.footerPanel.SuspendLayout();
            this.certDetailsPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.actionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
            this.reasonPanel.SuspendLayout();
            this.localityPanel.SuspendLayout();
            this.sidePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.listContextMenu.SuspendLayout();
            this.imageContextMenu.SuspendLayout();
            this.buttonsPanel2.SuspendLayout();
            this.mainPanel.SuspendLayout();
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
            // validFromColumn
            // 
            resources.ApplyResources(this.validFromColumn, "emailColumn");
            // 
            // validToColumn
            // 
            resources.ApplyResources(this.validToColumn, "validToColumn");
            // 
            // certListView
            // 
            resources.ApplyResources(this.certListView, "certListView");
            this.certListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.subjectColumn,
            this.issuerColumn,
            this.thumbprintColumn,
            this.validFromColumn,
            this.serialNumberColumn,
            this.validToColumn});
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
            this.certListView.DoubleClick += new System.EventHandler(this.OnDialogShown);
            this.certListView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.certListView_KeyUp);
            this.certListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.certListView_MouseClick);
            this.certListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.certListView_MouseUp);
            // 
            // thumbprintColumn
            // 
            resources.ApplyResources(this.thumbprintColumn, "serialNumberColumn");
            // 
            // serialNumberColumn
            // 
            resources.ApplyResources(this.serialNumberColumn, "validFromColumn");
            // 
            // timeStampCheckBox
            // 
            resources.ApplyResources(this.timeStampCheckBox, "showAllCheckBox");
            this.timeStampCheckBox.Name = "showAllCheckBox";
            this.timeStampCheckBox.UseVisualStyleBackColor = true;
            this.timeStampCheckBox.CheckedChanged += new System.EventHandler(this.OnSigningCheckChanged);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okBtn");
            this.okButton.Name = "okBtn";
            this.toolTip.SetToolTip(this.okButton, resources.GetString("okBtn.ToolTip"));
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelBtn");
            this.cancelButton.Name = "cancelBtn";
            this.toolTip.SetToolTip(this.cancelButton, resources.GetString("cancelBtn.ToolTip"));
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.OnImportCertClick);
            // 
            // buttonFlowPanel
            // 
            resources.ApplyResources(this.buttonFlowPanel, "errorPanel");
            this.buttonFlowPanel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonFlowPanel.Controls.Add(this.buttonsPanel);
            this.buttonFlowPanel.Controls.Add(this.filePanel);
            this.buttonFlowPanel.Controls.Add(this.resultPanel);
            this.buttonFlowPanel.Controls.Add(this.footerPanel);
            this.buttonFlowPanel.Controls.Add(this.certDetailsPanel);
            this.buttonFlowPanel.Controls.Add(this.bottomPanel);
            this.buttonFlowPanel.Controls.Add(this.reasonPanel);
            this.buttonFlowPanel.Controls.Add(this.sidePanel);
            this.buttonFlowPanel.Name = "errorPanel";
            this.buttonFlowPanel.Resize += new System.EventHandler(this.LayoutPanels);
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Controls.Add(this.hintLabel);
            this.buttonsPanel.Controls.Add(this.certTypeInfoLabel);
            resources.ApplyResources(this.buttonsPanel, "warningPanel");
            this.buttonsPanel.Name = "warningPanel";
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
            // filePanel
            // 
            resources.ApplyResources(this.filePanel, CertificateFilters.StringTable.Get(18091));
            this.filePanel.Controls.Add(this.fileLabel);
            this.filePanel.Controls.Add(this.previewPictureBox);
            this.filePanel.Name = CertificateFilters.StringTable.Get(18091);
            // 
            // fileLabel
            // 
            resources.ApplyResources(this.fileLabel, CertificateFilters.StringTable.Get(18118));
            this.fileLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fileLabel.Name = CertificateFilters.StringTable.Get(18118);
            this.fileLabel.Click += new System.EventHandler(this.OnFileLabelClick);
            // 
            // previewPictureBox
            // 
            resources.ApplyResources(this.previewPictureBox, "pkcs11IconPb");
            this.previewPictureBox.Name = "pkcs11IconPb";
            this.previewPictureBox.TabStop = false;
            // 
            // resultPanel
            // 
            this.resultPanel.Controls.Add(this.resultLabel);
            resources.ApplyResources(this.resultPanel, "pkcs11Panel");
            this.resultPanel.Name = "pkcs11Panel";
            // 
            // resultLabel
            // 
            resources.ApplyResources(this.resultLabel, "pkcs11NameLbl");
            this.resultLabel.ForeColor = System.Drawing.Color.Green;
            this.resultLabel.Name = "pkcs11NameLbl";
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.footerLabel);
            resources.ApplyResources(this.footerPanel, "pkcs11ModeLbl");
            this.footerPanel.Name = "pkcs11ModeLbl";
            // 
            // footerLabel
            // 
            resources.ApplyResources(this.footerLabel, "pkcs11ModeText");
            this.footerLabel.ForeColor = System.Drawing.Color.Chocolate;
            this.footerLabel.Name = "pkcs11ModeText";
            // 
            // certDetailsPanel
            // 
            resources.ApplyResources(this.certDetailsPanel, "signingTypePanel");
            this.certDetailsPanel.Controls.Add(this.timeStampCheckBox);
            this.certDetailsPanel.Name = "signingTypePanel";
            // 
            // bottomPanel
            // 
            resources.ApplyResources(this.bottomPanel, "showOnlySigningPanel");
            this.bottomPanel.Controls.Add(this.actionPanel);
            this.bottomPanel.Controls.Add(this.visualizationCheckBox);
            this.bottomPanel.Controls.Add(this.iconPictureBox);
            this.bottomPanel.Name = "showOnlySigningPanel";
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
            this.addTextCheckBox.CheckedChanged += new System.EventHandler(this.exportCertCB_CheckedChanged);
            // 
            // editTextButton
            // 
            this.editTextButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.editTextButton, "addRegisterBtn");
            this.editTextButton.Name = "addRegisterBtn";
            this.editTextButton.UseVisualStyleBackColor = true;
            this.editTextButton.Click += new System.EventHandler(this.addRegisterBtn_Click);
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
            this.iconPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.button1_Click);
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
            this.localityPanel.Controls.Add(this.titleLabel);
            resources.ApplyResources(this.localityPanel, "pkcs11DetailsPanel");
            this.localityPanel.Name = "pkcs11DetailsPanel";
            // 
            // localityTextBox
            // 
            resources.ApplyResources(this.localityTextBox, "exportCertName");
            this.localityTextBox.Name = "exportCertName";
            this.toolTip.SetToolTip(this.localityTextBox, resources.GetString("exportCertName.ToolTip"));
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "showOnlyRSALbl");
            this.titleLabel.Name = "showOnlyRSALbl";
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
            // sidePanel
            // 
            resources.ApplyResources(this.sidePanel, "okCancelPanel");
            this.sidePanel.Controls.Add(this.selectButton);
            this.sidePanel.Controls.Add(this.browseButton);
            this.sidePanel.Controls.Add(this.dismissButton);
            this.sidePanel.Name = "okCancelPanel";
            // 
            // selectButton
            // 
            resources.ApplyResources(this.selectButton, "openFileBtn");
            this.selectButton.Name = "openFileBtn";
            this.selectButton.UseVisualStyleBackColor = true;
            this.selectButton.Click += new System.EventHandler(this.ConfirmSelection);
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "viewCertBtn");
            this.browseButton.Name = "viewCertBtn";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.OnPreviewDataClick);
            // 
            // dismissButton
            // 
            resources.ApplyResources(this.dismissButton, "testLoginBtn");
            this.dismissButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.dismissButton.Name = "testLoginBtn";
            this.dismissButton.UseVisualStyleBackColor = true;
            this.dismissButton.Click += new System.EventHandler(this.testLoginBtn_Click);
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
            this.allCertsMenuItem});
            this.listContextMenu.Name = "menuStrip2";
            resources.ApplyResources(this.listContextMenu, "openFileMenu");
            this.listContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.openFileMenu_ItemClicked);
            // 
            // viewCertMenuItem
            // 
            this.viewCertMenuItem.Name = "openKeystoreMenuItem";
            resources.ApplyResources(this.viewCertMenuItem, "openKeystoreMenuItem");
            // 
            // allCertsMenuItem
            // 
            this.allCertsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.allTypesMenuItem,
            this.qualifiedSigningMenuItem,
            this.publicMenuItem});
            this.allCertsMenuItem.Name = CertificateFilters.StringTable.Get(19236);
            resources.ApplyResources(this.allCertsMenuItem, CertificateFilters.StringTable.Get(19236));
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
            this.userImageMenuItem.Click += new System.EventHandler(this.fileCertMenu_Click);
            // 
            // defaultImageMenuItem
            // 
            this.defaultImageMenuItem.Name = "pkcs11CertMenu";
            resources.ApplyResources(this.defaultImageMenuItem, "pkcs11CertMenu");
            this.defaultImageMenuItem.Click += new System.EventHandler(this.pkcs11CertMenu_Click);
            // 
            // buttonsPanel2
            // 
            this.buttonsPanel2.Controls.Add(this.mainPanel);
            resources.ApplyResources(this.buttonsPanel2, "pdfFilePanel");
            this.buttonsPanel2.Name = "pdfFilePanel";
            // 
            // mainPanel
            // 
            resources.ApplyResources(this.mainPanel, "pdfFilePathLabel");
            this.mainPanel.Controls.Add(this.subtitleLabel);
            this.mainPanel.Controls.Add(this.buttonsLabel);
            this.mainPanel.Name = "pdfFilePathLabel";
            this.mainPanel.SizeChanged += new System.EventHandler(this.OnMainPanelSizeChanged);
            // 
            // buttonsLabel
            // 
            this.buttonsLabel.AutoEllipsis = true;
            resources.ApplyResources(this.buttonsLabel, "pdfLabel");
            this.buttonsLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.buttonsLabel.Name = "pdfLabel";
            // 
            // bottomFlowPanel
            // 
            resources.ApplyResources(this.bottomFlowPanel, "buttonPanel");
            this.bottomFlowPanel.Controls.Add(this.okButton);
            this.bottomFlowPanel.Controls.Add(this.cancelButton);
            this.bottomFlowPanel.Name = "buttonPanel";
            // 
            // CertDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.dismissButton;
            this.Controls.Add(this.bottomFlowPanel);
            this.Controls.Add(this.buttonsPanel2);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.buttonFlowPanel);
            this.Controls.Add(this.certListView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CertDlg_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CertDlg_FormClosed);
            this.Load += new System.EventHandler(this.AlignReasonControls);
            this.buttonFlowPanel.ResumeLayout(false);
            this.buttonsPanel.ResumeLayout(false);
            this.buttonsPanel.PerformLayout();
            this.filePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).EndInit();
            this.resultPanel.ResumeLayout(false);
            this.resultPanel.PerformLayout();
            this.footerPanel.ResumeLayout(false);
            this.footerPanel.PerformLayout();
            this.certDetailsPanel.ResumeLayout(false);
            this.certDetailsPanel.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.actionPanel.ResumeLayout(false);
            this.actionPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
            this.reasonPanel.ResumeLayout(false);
            this.reasonPanel.PerformLayout();
            this.localityPanel.ResumeLayout(false);
            this.localityPanel.PerformLayout();
            this.sidePanel.ResumeLayout(false);
            this.sidePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.listContextMenu.ResumeLayout(false);
            this.imageContextMenu.ResumeLayout(false);
            this.buttonsPanel2.ResumeLayout(false);
            this.buttonsPanel2.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.bottomFlowPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
