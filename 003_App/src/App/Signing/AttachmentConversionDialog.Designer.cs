namespace App.Signing {
    partial class AttachmentConversionDialog {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.GroupBox optionsGroupBox;
        private System.Windows.Forms.RadioButton ignoreAttachmentsRadioButton;
        private System.Windows.Forms.RadioButton attachWithoutConversionRadioButton;
        private System.Windows.Forms.RadioButton convertAndAttachOriginalRadioButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.LinkLabel showContentLinkLabel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentConversionDialog));
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.optionsGroupBox = new System.Windows.Forms.GroupBox();
            this.ignoreAttachmentsRadioButton = new System.Windows.Forms.RadioButton();
            this.attachWithoutConversionRadioButton = new System.Windows.Forms.RadioButton();
            this.convertAndAttachOriginalRadioButton = new System.Windows.Forms.RadioButton();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.showContentLinkLabel = new System.Windows.Forms.LinkLabel();
            this.optionsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // descriptionLabel
            // 
            resources.ApplyResources(this.descriptionLabel, StringTable.GetString2(68));
            this.descriptionLabel.Name = StringTable.GetString2(68);
            // 
            // optionsGroupBox
            // 
            resources.ApplyResources(this.optionsGroupBox, StringTable.GetString2(2626));
            this.optionsGroupBox.Controls.Add(this.ignoreAttachmentsRadioButton);
            this.optionsGroupBox.Controls.Add(this.attachWithoutConversionRadioButton);
            this.optionsGroupBox.Controls.Add(this.convertAndAttachOriginalRadioButton);
            this.optionsGroupBox.Name = StringTable.GetString2(2626);
            this.optionsGroupBox.TabStop = false;
            // 
            // ignoreAttachmentsRadioButton
            // 
            resources.ApplyResources(this.ignoreAttachmentsRadioButton, StringTable.GetString2(16081));
            this.ignoreAttachmentsRadioButton.Name = StringTable.GetString2(16081);
            this.ignoreAttachmentsRadioButton.UseVisualStyleBackColor = true;
            // 
            // attachWithoutConversionRadioButton
            // 
            resources.ApplyResources(this.attachWithoutConversionRadioButton, StringTable.GetString2(16098));
            this.attachWithoutConversionRadioButton.Name = StringTable.GetString2(16098);
            this.attachWithoutConversionRadioButton.UseVisualStyleBackColor = true;
            // 
            // convertAndAttachOriginalRadioButton
            // 
            resources.ApplyResources(this.convertAndAttachOriginalRadioButton, StringTable.GetString2(16111));
            this.convertAndAttachOriginalRadioButton.Checked = true;
            this.convertAndAttachOriginalRadioButton.Name = StringTable.GetString2(16111);
            this.convertAndAttachOriginalRadioButton.TabStop = true;
            this.convertAndAttachOriginalRadioButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, StringTable.GetString2(16130));
            this.okButton.Name = StringTable.GetString2(16130);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, StringTable.GetString2(16155));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = StringTable.GetString2(16155);
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // showContentLinkLabel
            // 
            this.showContentLinkLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(39)))), ((int)(((byte)(92)))));
            resources.ApplyResources(this.showContentLinkLabel, StringTable.GetString2(16188));
            this.showContentLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.showContentLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(39)))), ((int)(((byte)(92)))));
            this.showContentLinkLabel.Name = StringTable.GetString2(16188);
            this.showContentLinkLabel.TabStop = true;
            this.showContentLinkLabel.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(39)))), ((int)(((byte)(92)))));
            this.showContentLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.showContentLinkLabel_LinkClicked);
            // 
            // AttachmentConversionDialog
            // 
            resources.ApplyResources(this, StringTable.GetString2(274));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.showContentLinkLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.optionsGroupBox);
            this.Controls.Add(this.descriptionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = StringTable.GetString2(16211);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.optionsGroupBox.ResumeLayout(false);
            this.optionsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
