/*
 * Lets the user delete the trailing signature pages or a chosen page range from the shared
 * SigningForm.CurrentDocument. On OK, Remove strips signatures via Common.Signer.RemoveSignatures,
 * swaps in any returned document, works out the interval and calls RemovePages on the current
 * document. Only success sets DialogResult.OK and closes the form; errors show a message and keep
 * it open.
 */
using System;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace App.Signing
{
    public partial class RemovePagesDialog : Form
    {
        /// <summary>
        /// Number of trailing pages treated as signature pages, fixed in the constructor.
        /// </summary>
        int m_sigPageCount;

        public RemovePagesDialog(int sigPageCount)
        {
            InitializeComponent();

            // The chained assignment runs right to left, so both Maximum values get the page count
            // before m_numeric_end.Value does, since a Value above the current Maximum would
            // throw.
            if (SigningForm.CurrentDocument != null)
                this.m_numeric_end.Value = this.m_numeric_end.Maximum = this.m_numeric_start.Maximum = SigningForm.CurrentDocument.GetPageCount();

            m_sigPageCount = sigPageCount;

            if (m_sigPageCount > 0)
                m_radio_sig_page.Text += string.Format(ErrorMessages2.RemovePagesDlg_Label_4, m_sigPageCount);
        }

        void m_btn_ok_Click(object sender, EventArgs e)
        {
            if (Remove())
            {
                //  closing the dialog
                Util.ShowMessage(this, ErrorMessages2.Message_Remove_OK, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        private bool Remove()
        {
            bool ret = false;

            Logger.Log("[Remove OLD signatures] START", Logger.Verbosity.EXTENSIVE);

            if (SigningForm.CurrentDocument == null)
            {
                Logger.Log("[Remove OLD signatures] doc == null", Logger.Verbosity.EXTENSIVE);
                Util.ShowMessage(this, ErrorMessages2.Error_Remove_NullDocument, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                return ret;
            }

            try
            {
                PDFDocEx tmp_doc = Common.Signer.RemoveSignatures(SigningForm.CurrentDocument, Util.StringOrEmpty(Common.DocSecurity?.OpenPass), false);
                if (tmp_doc != null)
                {
                    // Later steps, including page counting, use this replacement document.
                    SigningForm.CurrentDocument = tmp_doc;
                    Logger.Log("[Remove OLD signatures] Reopening temporary PDF", Logger.Verbosity.IMPORTANT);
                }

                int startPage = 0;
                int endPage = 0;

                if (this.m_radio_sig_page.Checked)
                {
                    // The trailing m_sigPageCount pages of the document.
                    endPage = SigningForm.CurrentDocument.GetPageCount();
                    // Example: 10 pages and m_sigPageCount 2 give startPage 10 - 2 + 1 = 9 and
                    // endPage 10. The count comes from the document possibly replaced above.
                    startPage = endPage - m_sigPageCount + 1;
                }
                else
                {
                    startPage = (int)this.m_numeric_start.Value;
                    endPage = (int)this.m_numeric_end.Value;

                    // Both spinners have Minimum 1; equal values remove a single page, and only a
                    // start greater than the end is rejected.
                    if (startPage > endPage)
                    {
                        Logger.Log("[Remove OLD signatures] Wrong interval <" + startPage + "; " + endPage + ">", Logger.Verbosity.EXTENSIVE);
                        Util.ShowMessage(this, ErrorMessages2.Error_Remove_BadInterval, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                        return ret;
                    }

                }

                Logger.Log("[Remove OLD signatures] Removing pages <" + startPage + "; " + endPage + ">", Logger.Verbosity.EXTENSIVE);
                bool page_removed = SigningForm.CurrentDocument.RemovePages(startPage, endPage);
                Logger.Log("[Remove OLD signatures] Page remove result: " + page_removed, Logger.Verbosity.IMPORTANT);

                // ret becomes true whatever RemovePages returned; that result is only logged.
                ret = true;
            }
            catch (Exception e)
            {
                Logger.Log("[Remove OLD signatures] EXC: " + e.ToString(), Logger.Verbosity.EXTENSIVE);
                Util.ShowMessage(this, ErrorMessages2.Error_Remove, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
            }

            Logger.Log("[Remove OLD signatures] END, ret = <" + ret + ">", Logger.Verbosity.EXTENSIVE);

            return ret;
        }

        private void m_radio_custom_pages_CheckedChanged(object sender, EventArgs e)
        {
            // The range spinners are editable only while the custom option is chosen.
            m_numeric_start.Enabled = m_numeric_end.Enabled = m_radio_custom_pages.Checked;
        }
    }
}
