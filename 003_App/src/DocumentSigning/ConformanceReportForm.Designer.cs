namespace DocumentSigning
{
    public partial class ConformanceReportForm : System.Windows.Forms.Form
    {
            private QuameLor.LTDService.PDFAConformanceReport report;
            private System.Windows.Forms.WebBrowser webBrowser;
            private string issuesTemplate = MessageStrings.GetString(71927) + UiMessages.Verify_FoundIssues + MessageStrings.GetString(72034);
            private string errorTemplate = MessageStrings.GetString(72121) + UiMessages.Verify_ErrorDescription + MessageStrings.GetString(72128);
            private string reportTitle = UiMessages.Verify_Title_Conformance;
            private const string ReportTitlePlaceholder = "$REPORT_TITLE$";
            private const string ConformancePlaceholder = "$CONFORMANCE$";
            private const string IssueCountPlaceholder = "$ISSUE_COUNT$";
            private const string IssuesPlaceholder = "$ISSUES$";
            private const string IssueDescriptionPlaceholder = "$ISSUE_DESCRIPTION$";
            private const string ResultPlaceholder = "$RESULT";
            private const string HtmlHeader = "<html>\n<body style='font-family:Arial; font-size:10pt'>\n<h3 style='text-align:center'>$REPORT_TITLE$</h3>\n";
            private const string HtmlFooter = "</body>\n</html>";
            private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConformanceReportForm));
            webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            resources.ApplyResources(webBrowser, MessageStrings.GetString(29027));
            webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            webBrowser.Name = MessageStrings.GetString(29027);
            resources.ApplyResources(this, MessageStrings.GetString(274));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(webBrowser);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = MessageStrings.GetString(71896);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
