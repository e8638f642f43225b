/*
 * Turns a PDF/A conformance report into an HTML page and shows it in the form's web browser
 * control. The report constructor stores the report, builds the page with BuildReportHtml and
 * assigns it as document text. The parameterless constructor only sets up controls and leaves the
 * report unset.
 */
using System;
using System.Net;

namespace DocumentSigning
{
    public partial class ConformanceReportForm
    {
        public ConformanceReportForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The report must be non-null, because BuildReportHtml reads its fields without checks.
        /// </summary>
        public ConformanceReportForm(QuameLor.LTDService.PDFAConformanceReport conformanceReport)
        {
            InitializeComponent();
            report = conformanceReport;
            string html = BuildReportHtml();
            webBrowser.DocumentText = html;
        }

        private string BuildReportHtml()
        {
            string html = MessageStrings.GetString(71197).Replace(MessageStrings.GetString(71411), reportTitle);
            // Failure is reported if either test fails, so a success result with error code 5
            // still takes this branch.
            if ((report.Result != (int)QuameLor.LTDService.ConvertPdfResult.PRN_CR_SUCCESS) ||
                (report.ErrorCode != 0))
            {
                // A null Issues array counts as zero, so the issue list is skipped.
                int issueCount = report.Issues == null ? 0 : report.Issues.Length;
                if (issueCount > 0)
                {
                    string issues = "";
                    foreach (QuameLor.LTDService.PDFAIssue issue in report.Issues)
                    {
                        // Encoding makes characters such as < in descriptions show as text rather
                        // than markup.
                        issues += MessageStrings.GetString(71440) + WebUtility.HtmlEncode(issue.Description) + MessageStrings.GetString(71495);
                    }
                    html += issuesTemplate.Replace(MessageStrings.GetString(71508), issueCount + "").Replace(MessageStrings.GetString(71535), issues);
                }
                html += MessageStrings.GetString(71552) + 
                    string.Format(UiMessages.Verify_Conformance_Error, report.ConformanceLevel) + 
                    MessageStrings.GetString(71700);
            }
            else
            {
                html += MessageStrings.GetString(71729) + 
                    string.Format(UiMessages.Verify_Conformance_OK, report.ConformanceLevel) + 
                    MessageStrings.GetString(71700);
            }
            // The error message section is added in both branches whenever a message is present.
            if (!string.IsNullOrEmpty(report.ErrorMessage))
            {
                html += errorTemplate.Replace(MessageStrings.GetString(71881), WebUtility.HtmlEncode(report.ErrorMessage));
            }
            html += MessageStrings.GetString(18617);
            return html;
        }
    }
}
