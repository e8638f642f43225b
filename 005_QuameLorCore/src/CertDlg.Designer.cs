namespace QuameLor.Core
{
    public partial class CertDlg
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertDlg));
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.certListView = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.optionCheckBox = new System.Windows.Forms.CheckBox();
            this.topButton1 = new System.Windows.Forms.Button();
            this.topButton2 = new System.Windows.Forms.Button();
            this.infoFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.linkPanel = new System.Windows.Forms.Panel();
            this.linkLabel = new System.Windows.Forms.Label();
            this.linkDescriptionLabel = new System.Windows.Forms.Label();
            this.hintPanel = new System.Windows.Forms.Panel();
            this.hintLabel = new System.Windows.Forms.Label();
            this.hintPictureBox = new System.Windows.Forms.PictureBox();
            this.okPanel = new System.Windows.Forms.Panel();
            this.okLabel = new System.Windows.Forms.Label();
            this.warningPanel = new System.Windows.Forms.Panel();
            this.warningLabel = new System.Windows.Forms.Label();
            this.optionPanel = new System.Windows.Forms.Panel();
            this.imagePanel = new System.Windows.Forms.Panel();
            this.imageOptionsFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.imageOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.imageOptionButton = new System.Windows.Forms.Button();
            this.imageCheckBox = new System.Windows.Forms.CheckBox();
            this.imagePictureBox = new System.Windows.Forms.PictureBox();
            this.selectionPanel = new System.Windows.Forms.Panel();
            this.textPanel = new System.Windows.Forms.Panel();
            this.inputTextBox = new System.Windows.Forms.TextBox();
            this.inputLabel = new System.Windows.Forms.Label();
            this.comboLabel = new System.Windows.Forms.Label();
            this.choiceComboBox = new System.Windows.Forms.ComboBox();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.confirmButton = new System.Windows.Forms.Button();
            this.alternateButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip();
            this.headerPictureBox = new System.Windows.Forms.PictureBox();
            this.headerLabel = new System.Windows.Forms.Label();
            this.listContextMenu = new System.Windows.Forms.ContextMenuStrip();
            this.listMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listSubMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.subMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.subMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.subMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.secondContextMenu = new System.Windows.Forms.ContextMenuStrip();
            this.secondMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.secondMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.headerFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.headerDetailLabel = new System.Windows.Forms.Label();
            this.topButtonFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.infoFlowPanel.SuspendLayout();
            this.linkPanel.SuspendLayout();
            this.hintPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).BeginInit();
            this.okPanel.SuspendLayout();
            this.warningPanel.SuspendLayout();
            this.optionPanel.SuspendLayout();
            this.imagePanel.SuspendLayout();
            this.imageOptionsFlowPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imagePictureBox)).BeginInit();
            this.selectionPanel.SuspendLayout();
            this.textPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.headerPictureBox)).BeginInit();
            this.listContextMenu.SuspendLayout();
            this.secondContextMenu.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.headerFlowPanel.SuspendLayout();
            this.topButtonFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10473)");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10500)");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10525)");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10552)");
            // 
            // certListView
            // 
            resources.ApplyResources(this.certListView, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10579)");
            this.certListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
            this.certListView.FullRowSelect = true;
            this.certListView.GridLines = true;
            this.certListView.HideSelection = false;
            this.certListView.MultiSelect = false;
            this.certListView.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10579)";
            this.certListView.ShowItemToolTips = true;
            this.certListView.UseCompatibleStateImageBehavior = false;
            this.certListView.View = System.Windows.Forms.View.Details;
            this.certListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.certListView_ColumnClick);
            this.certListView.SelectedIndexChanged += new System.EventHandler(this.certListView_SelectedIndexChanged);
            this.certListView.DoubleClick += new System.EventHandler(this.certListView_DoubleClick);
            this.certListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.certListView_MouseClick);
            this.certListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.certListView_MouseUp);
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10620)");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10651)");
            // 
            // optionCheckBox
            // 
            resources.ApplyResources(this.optionCheckBox, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10686)");
            this.optionCheckBox.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10686)";
            this.optionCheckBox.UseVisualStyleBackColor = true;
            this.optionCheckBox.CheckedChanged += new System.EventHandler(this.optionCheckBox_CheckedChanged);
            // 
            // topButton1
            // 
            resources.ApplyResources(this.topButton1, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10711)");
            this.topButton1.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10711)";
            this.toolTip.SetToolTip(this.topButton1, resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10740)"));
            this.topButton1.UseVisualStyleBackColor = true;
            this.topButton1.Click += new System.EventHandler(this.topButton1_Click);
            // 
            // topButton2
            // 
            resources.ApplyResources(this.topButton2, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10785)");
            this.topButton2.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10785)";
            this.toolTip.SetToolTip(this.topButton2, resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10812)"));
            this.topButton2.UseVisualStyleBackColor = true;
            this.topButton2.Click += new System.EventHandler(this.topButton2_Click);
            // 
            // infoFlowPanel
            // 
            resources.ApplyResources(this.infoFlowPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10855)");
            this.infoFlowPanel.BackColor = System.Drawing.SystemColors.Control;
            this.infoFlowPanel.Controls.Add(this.linkPanel);
            this.infoFlowPanel.Controls.Add(this.hintPanel);
            this.infoFlowPanel.Controls.Add(this.okPanel);
            this.infoFlowPanel.Controls.Add(this.warningPanel);
            this.infoFlowPanel.Controls.Add(this.optionPanel);
            this.infoFlowPanel.Controls.Add(this.imagePanel);
            this.infoFlowPanel.Controls.Add(this.selectionPanel);
            this.infoFlowPanel.Controls.Add(this.buttonPanel);
            this.infoFlowPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10855)";
            this.infoFlowPanel.Resize += new System.EventHandler(this.infoFlowPanel_Resize);
            // 
            // linkPanel
            // 
            this.linkPanel.Controls.Add(this.linkLabel);
            this.linkPanel.Controls.Add(this.linkDescriptionLabel);
            resources.ApplyResources(this.linkPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10888)");
            this.linkPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10888)";
            // 
            // linkLabel
            // 
            resources.ApplyResources(this.linkLabel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10901)");
            this.linkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(101)))), ((int)(((byte)(141)))));
            this.linkLabel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10901)";
            this.linkLabel.Click += new System.EventHandler(this.linkLabel_Click);
            // 
            // linkDescriptionLabel
            // 
            resources.ApplyResources(this.linkDescriptionLabel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10936)");
            this.linkDescriptionLabel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10936)";
            // 
            // hintPanel
            // 
            resources.ApplyResources(this.hintPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10949)");
            this.hintPanel.Controls.Add(this.hintLabel);
            this.hintPanel.Controls.Add(this.hintPictureBox);
            this.hintPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10949)";
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10976)");
            this.hintLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.hintLabel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(10976)";
            this.hintLabel.Click += new System.EventHandler(this.hintLabel_Click);
            // 
            // hintPictureBox
            // 
            resources.ApplyResources(this.hintPictureBox, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11003)");
            this.hintPictureBox.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11003)";
            this.hintPictureBox.TabStop = false;
            // 
            // okPanel
            // 
            this.okPanel.Controls.Add(this.okLabel);
            resources.ApplyResources(this.okPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11026)");
            this.okPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11026)";
            // 
            // okLabel
            // 
            resources.ApplyResources(this.okLabel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11045)");
            this.okLabel.ForeColor = System.Drawing.Color.Green;
            this.okLabel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11045)";
            // 
            // warningPanel
            // 
            this.warningPanel.Controls.Add(this.warningLabel);
            resources.ApplyResources(this.warningPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11058)");
            this.warningPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11058)";
            // 
            // warningLabel
            // 
            resources.ApplyResources(this.warningLabel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11087)");
            this.warningLabel.ForeColor = System.Drawing.Color.Chocolate;
            this.warningLabel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11087)";
            // 
            // optionPanel
            // 
            resources.ApplyResources(this.optionPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11100)");
            this.optionPanel.Controls.Add(this.optionCheckBox);
            this.optionPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11100)";
            // 
            // imagePanel
            // 
            resources.ApplyResources(this.imagePanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11113)");
            this.imagePanel.Controls.Add(this.imageOptionsFlowPanel);
            this.imagePanel.Controls.Add(this.imageCheckBox);
            this.imagePanel.Controls.Add(this.imagePictureBox);
            this.imagePanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11113)";
            // 
            // imageOptionsFlowPanel
            // 
            this.imageOptionsFlowPanel.Controls.Add(this.imageOptionCheckBox);
            this.imageOptionsFlowPanel.Controls.Add(this.imageOptionButton);
            resources.ApplyResources(this.imageOptionsFlowPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11142)");
            this.imageOptionsFlowPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11142)";
            // 
            // imageOptionCheckBox
            // 
            resources.ApplyResources(this.imageOptionCheckBox, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11175)");
            this.imageOptionCheckBox.Checked = true;
            this.imageOptionCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.imageOptionCheckBox.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11175)";
            this.imageOptionCheckBox.UseVisualStyleBackColor = true;
            this.imageOptionCheckBox.CheckedChanged += new System.EventHandler(this.imageOptionCheckBox_CheckedChanged);
            // 
            // imageOptionButton
            // 
            this.imageOptionButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.imageOptionButton, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11218)");
            this.imageOptionButton.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11218)";
            this.imageOptionButton.UseVisualStyleBackColor = true;
            this.imageOptionButton.Click += new System.EventHandler(this.imageOptionButton_Click);
            // 
            // imageCheckBox
            // 
            resources.ApplyResources(this.imageCheckBox, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11263)");
            this.imageCheckBox.Checked = true;
            this.imageCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.imageCheckBox.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11263)";
            this.imageCheckBox.UseVisualStyleBackColor = true;
            this.imageCheckBox.CheckedChanged += new System.EventHandler(this.imageCheckBox_CheckedChanged);
            // 
            // imagePictureBox
            // 
            resources.ApplyResources(this.imagePictureBox, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11296)");
            this.imagePictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imagePictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imagePictureBox.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11296)";
            this.imagePictureBox.TabStop = false;
            this.imagePictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.imagePictureBox_MouseClick);
            // 
            // selectionPanel
            // 
            resources.ApplyResources(this.selectionPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11339)");
            this.selectionPanel.Controls.Add(this.textPanel);
            this.selectionPanel.Controls.Add(this.comboLabel);
            this.selectionPanel.Controls.Add(this.choiceComboBox);
            this.selectionPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11339)";
            // 
            // textPanel
            // 
            this.textPanel.Controls.Add(this.inputTextBox);
            this.textPanel.Controls.Add(this.inputLabel);
            resources.ApplyResources(this.textPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11352)");
            this.textPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11352)";
            // 
            // inputTextBox
            // 
            resources.ApplyResources(this.inputTextBox, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11393)");
            this.inputTextBox.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11393)";
            this.toolTip.SetToolTip(this.inputTextBox, resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11424)"));
            // 
            // inputLabel
            // 
            resources.ApplyResources(this.inputLabel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11471)");
            this.inputLabel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11471)";
            // 
            // comboLabel
            // 
            resources.ApplyResources(this.comboLabel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11484)");
            this.comboLabel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11484)";
            // 
            // choiceComboBox
            // 
            resources.ApplyResources(this.choiceComboBox, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11497)");
            this.choiceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.choiceComboBox.FormattingEnabled = true;
            this.choiceComboBox.Items.AddRange(new object[] {
            resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11526)"),
            resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11567)"),
            resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11610)"),
            resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11653)"),
            resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11696)"),
            resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11739)"),
            resources.GetString("cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11782)")});
            this.choiceComboBox.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11497)";
            this.choiceComboBox.SelectedIndexChanged += new System.EventHandler(this.choiceComboBox_SelectedIndexChanged);
            this.choiceComboBox.EnabledChanged += new System.EventHandler(this.choiceComboBox_EnabledChanged);
            // 
            // buttonPanel
            // 
            resources.ApplyResources(this.buttonPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11825)");
            this.buttonPanel.Controls.Add(this.confirmButton);
            this.buttonPanel.Controls.Add(this.alternateButton);
            this.buttonPanel.Controls.Add(this.cancelButton);
            this.buttonPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11825)";
            // 
            // confirmButton
            // 
            resources.ApplyResources(this.confirmButton, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11838)");
            this.confirmButton.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11838)";
            this.confirmButton.UseVisualStyleBackColor = true;
            this.confirmButton.Click += new System.EventHandler(this.confirmButton_Click);
            // 
            // alternateButton
            // 
            resources.ApplyResources(this.alternateButton, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11865)");
            this.alternateButton.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11865)";
            this.alternateButton.UseVisualStyleBackColor = true;
            this.alternateButton.Click += new System.EventHandler(this.alternateButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11894)");
            this.cancelButton.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11894)";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // headerPictureBox
            // 
            resources.ApplyResources(this.headerPictureBox, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11921)");
            this.headerPictureBox.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11921)";
            this.headerPictureBox.TabStop = false;
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11944)");
            this.headerLabel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11944)";
            this.listContextMenu.ImageScalingSize = new global::System.Drawing.Size(20, 20);
            // 
            // listContextMenu
            // 
            this.listContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.listMenuItem,
            this.listSubMenuItem});
            this.listContextMenu.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11977)";
            resources.ApplyResources(this.listContextMenu, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12012)");
            this.listContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.listContextMenu_ItemClicked);
            // 
            // listMenuItem
            // 
            this.listMenuItem.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12057)";
            resources.ApplyResources(this.listMenuItem, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12057)");
            // 
            // listSubMenuItem
            // 
            this.listSubMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.subMenuItem1,
            this.subMenuItem2,
            this.subMenuItem3});
            this.listSubMenuItem.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12094)";
            resources.ApplyResources(this.listSubMenuItem, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12094)");
            // 
            // subMenuItem1
            // 
            this.subMenuItem1.Checked = true;
            this.subMenuItem1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.subMenuItem1.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12123)";
            resources.ApplyResources(this.subMenuItem1, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12123)");
            this.subMenuItem1.Click += new System.EventHandler(this.subMenuItem1_Click);
            // 
            // subMenuItem2
            // 
            this.subMenuItem2.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12154)";
            resources.ApplyResources(this.subMenuItem2, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12154)");
            this.subMenuItem2.Click += new System.EventHandler(this.subMenuItem2_Click);
            // 
            // subMenuItem3
            // 
            this.subMenuItem3.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12195)";
            resources.ApplyResources(this.subMenuItem3, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12195)");
            this.subMenuItem3.Click += new System.EventHandler(this.subMenuItem3_Click);
            this.secondContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            // 
            // secondContextMenu
            // 
            this.secondContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.secondMenuItem1,
            this.secondMenuItem2});
            this.secondContextMenu.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12230)";
            resources.ApplyResources(this.secondContextMenu, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12265)");
            // 
            // secondMenuItem1
            // 
            this.secondMenuItem1.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12298)";
            resources.ApplyResources(this.secondMenuItem1, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12298)");
            this.secondMenuItem1.Click += new System.EventHandler(this.secondMenuItem1_Click);
            // 
            // secondMenuItem2
            // 
            this.secondMenuItem2.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12343)";
            resources.ApplyResources(this.secondMenuItem2, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12343)");
            this.secondMenuItem2.Click += new System.EventHandler(this.secondMenuItem2_Click);
            // 
            // headerPanel
            // 
            this.headerPanel.Controls.Add(this.headerFlowPanel);
            resources.ApplyResources(this.headerPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12388)");
            this.headerPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12388)";
            // 
            // headerFlowPanel
            // 
            this.headerFlowPanel.Controls.Add(this.headerLabel);
            this.headerFlowPanel.Controls.Add(this.headerDetailLabel);
            resources.ApplyResources(this.headerFlowPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12401)");
            this.headerFlowPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12401)";
            this.headerFlowPanel.SizeChanged += new System.EventHandler(this.headerFlowPanel_SizeChanged);
            // 
            // headerDetailLabel
            // 
            this.headerDetailLabel.AutoEllipsis = true;
            resources.ApplyResources(this.headerDetailLabel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12434)");
            this.headerDetailLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.headerDetailLabel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12434)";
            // 
            // topButtonFlowPanel
            // 
            resources.ApplyResources(this.topButtonFlowPanel, "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12447)");
            this.topButtonFlowPanel.Controls.Add(this.topButton1);
            this.topButtonFlowPanel.Controls.Add(this.topButton2);
            this.topButtonFlowPanel.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12447)";
            // 
            // CertDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.topButtonFlowPanel);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.headerPictureBox);
            this.Controls.Add(this.infoFlowPanel);
            this.Controls.Add(this.certListView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12489)";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CertDlg_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CertDlg_FormClosed);
            this.Load += new System.EventHandler(this.CertDlg_Load);
            this.infoFlowPanel.ResumeLayout(false);
            this.linkPanel.ResumeLayout(false);
            this.linkPanel.PerformLayout();
            this.hintPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).EndInit();
            this.okPanel.ResumeLayout(false);
            this.okPanel.PerformLayout();
            this.warningPanel.ResumeLayout(false);
            this.warningPanel.PerformLayout();
            this.optionPanel.ResumeLayout(false);
            this.optionPanel.PerformLayout();
            this.imagePanel.ResumeLayout(false);
            this.imagePanel.PerformLayout();
            this.imageOptionsFlowPanel.ResumeLayout(false);
            this.imageOptionsFlowPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imagePictureBox)).EndInit();
            this.selectionPanel.ResumeLayout(false);
            this.selectionPanel.PerformLayout();
            this.textPanel.ResumeLayout(false);
            this.textPanel.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.headerPictureBox)).EndInit();
            this.listContextMenu.ResumeLayout(false);
            this.secondContextMenu.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.headerFlowPanel.ResumeLayout(false);
            this.topButtonFlowPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
