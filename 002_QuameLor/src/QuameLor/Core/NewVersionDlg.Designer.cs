using CertificateFilters;

namespace QuameLor.Core
{
    partial class NewVersionDlg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewVersionDlg));
            this.wTbChanges = new System.Windows.Forms.RichTextBox();
            this.wLblNewVersion = new System.Windows.Forms.Label();
            this.wLblCurrentVersion = new System.Windows.Forms.Label();
            this.wLblChanges = new System.Windows.Forms.Label();
            this.wBtnClose = new System.Windows.Forms.Button();
            this.wProgressBar = new System.Windows.Forms.ProgressBar();
            this.wLblProgress = new System.Windows.Forms.Label();
            this.wCMenuAction = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.wCMenuInBatch = new System.Windows.Forms.ToolStripMenuItem();
            this.cSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.wLblDownloadSize = new System.Windows.Forms.Label();
            this.wBtnAction = new QuameLor.Core.Widgets.MenuButton();
            this.wCheckOnStartup = new System.Windows.Forms.CheckBox();
            this.wCMenuAction.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.wTbChanges, StringTable.Get(24516));
            this.wTbChanges.Name = StringTable.Get(24516);
            this.wTbChanges.ReadOnly = true;

            resources.ApplyResources(this.wLblNewVersion, StringTable.Get(24531));
            this.wLblNewVersion.Name = StringTable.Get(24531);

            resources.ApplyResources(this.wLblCurrentVersion, StringTable.Get(24552));
            this.wLblCurrentVersion.Name = StringTable.Get(24552);

            resources.ApplyResources(this.wLblChanges, StringTable.Get(18229));
            this.wLblChanges.Name = StringTable.Get(18229);

            resources.ApplyResources(this.wBtnClose, StringTable.Get(24581));
            this.wBtnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.wBtnClose.Name = StringTable.Get(24581);
            this.wBtnClose.UseVisualStyleBackColor = true;
            this.wBtnClose.Click += new System.EventHandler(this.wBtnClose_Click);

            resources.ApplyResources(this.wProgressBar, StringTable.Get(24606));
            this.wProgressBar.Name = StringTable.Get(24606);
            this.wProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;

            resources.ApplyResources(this.wLblProgress, StringTable.Get(24635));
            this.wLblProgress.BackColor = System.Drawing.Color.Transparent;
            this.wLblProgress.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.wLblProgress.Name = StringTable.Get(24635);

            resources.ApplyResources(this.wCMenuAction, StringTable.Get(24658));
            this.wCMenuAction.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wCMenuInBatch});
            this.wCMenuAction.Name = StringTable.Get(19119);

            resources.ApplyResources(this.wCMenuInBatch, StringTable.Get(24679));
            this.wCMenuInBatch.Name = StringTable.Get(24679);
            this.wCMenuInBatch.Click += new System.EventHandler(this.wCMenuInBatch_Click);

            this.cSaveFileDialog.DefaultExt = ".msi";
            resources.ApplyResources(this.cSaveFileDialog, StringTable.Get(24734));
            this.cSaveFileDialog.SupportMultiDottedExtensions = true;

            resources.ApplyResources(this.wLblDownloadSize, StringTable.Get(24765));
            this.wLblDownloadSize.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.wLblDownloadSize.Name = StringTable.Get(24765);

            resources.ApplyResources(this.wBtnAction, StringTable.Get(24792));
            this.wBtnAction.Menu = this.wCMenuAction;
            this.wBtnAction.Name = StringTable.Get(24792);
            this.wBtnAction.UseVisualStyleBackColor = true;
            this.wBtnAction.Click += new System.EventHandler(this.wBtnAction_Click);

            resources.ApplyResources(this.wCheckOnStartup, StringTable.Get(24821));
            this.wCheckOnStartup.Checked = true;
            this.wCheckOnStartup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.wCheckOnStartup.Name = StringTable.Get(24821);
            this.wCheckOnStartup.UseVisualStyleBackColor = true;

            resources.ApplyResources(this, StringTable.Get(19620));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wCheckOnStartup);
            this.Controls.Add(this.wLblProgress);
            this.Controls.Add(this.wLblDownloadSize);
            this.Controls.Add(this.wProgressBar);
            this.Controls.Add(this.wBtnClose);
            this.Controls.Add(this.wBtnAction);
            this.Controls.Add(this.wLblChanges);
            this.Controls.Add(this.wLblCurrentVersion);
            this.Controls.Add(this.wLblNewVersion);
            this.Controls.Add(this.wTbChanges);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = StringTable.Get(24858);
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.NewVersionDlg_Load);
            this.wCMenuAction.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RichTextBox wTbChanges;
        private System.Windows.Forms.Label wLblNewVersion;
        private System.Windows.Forms.Label wLblCurrentVersion;
        private System.Windows.Forms.Label wLblChanges;
        private QuameLor.Core.Widgets.MenuButton wBtnAction;
        private System.Windows.Forms.Button wBtnClose;
        private System.Windows.Forms.ProgressBar wProgressBar;
        private System.Windows.Forms.Label wLblProgress;
        private System.Windows.Forms.ContextMenuStrip wCMenuAction;
        private System.Windows.Forms.ToolStripMenuItem wCMenuInBatch;
        private System.Windows.Forms.SaveFileDialog cSaveFileDialog;
        private System.Windows.Forms.Label wLblDownloadSize;
        private System.Windows.Forms.CheckBox wCheckOnStartup;
    }
}
