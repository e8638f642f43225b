namespace QuameLor.Core
{
    partial class CertDetailsDlg
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _lblTitle;
        private System.Windows.Forms.TextBox _txtInfo;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertDetailsDlg));
            this._lblTitle = new System.Windows.Forms.Label();
            this._txtInfo = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            resources.ApplyResources(this._lblTitle, "_lblTitle");
            this._lblTitle.Name = "_lblTitle";
            resources.ApplyResources(this._txtInfo, "_txtInfo");
            this._txtInfo.Name = "_txtInfo";
            this._txtInfo.ReadOnly = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._txtInfo);
            this.Controls.Add(this._lblTitle);
            this.Name = "CertDetailsDlg";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.CertDetailsDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
