/*
 * Shows a modal choice of how attachments of a ZFO or PDF input are handled and stores the pick in
 * AttHandling when OK is pressed. The constructor sets captions for the input type, hides the
 * ignore option for PDF and shows the content link only for ZFO. Clicking the link reads signed
 * content from filePath and loads it into a PageRangeDialog. A DialogContext carries the viewer
 * and owner to the load callback, which shows the viewer or an error and resets the cursor.
 */
using System;
using System.Windows.Forms;
using QuameLor;

namespace App.Signing {
	public partial class AttachmentConversionDialog : Form {

		private string filePath;

        /// <summary>
        /// The default matches the button the designer checks, so after Cancel the caller reads
        /// this value unchanged.
        /// </summary>
        public QuameLor.LTDService.AttachmentConversionHandling AttHandling = QuameLor.LTDService.AttachmentConversionHandling.CONVERT_ALWAYS_ATTACH_ORIGINAL;

        public enum eInputType {
            Zfo = 1,
            PDF = 2
        };

        private eInputType mInputType = eInputType.Zfo;

		/// <summary>
		/// An inputType outside Zfo and PDF keeps the designer captions and hides the link.
		/// </summary>
		public AttachmentConversionDialog(string path, eInputType inputType) {
            InitializeComponent();
            filePath = path;
            mInputType = inputType;
            if (inputType == eInputType.Zfo) {
                Text = ErrorMessages2.AttachmentConversionDialog_Title_ZFO;
                descriptionLabel.Text = ErrorMessages2.AttachmentConversionDialog_Label_ZFO;
                optionsGroupBox.Text = ErrorMessages2.AttachmentConversionDialog_GroupBox_ZFO;
            }
            else if (inputType == eInputType.PDF) {
                Text = ErrorMessages2.AttachmentConversionDialog_Title_PDF;
                descriptionLabel.Text = ErrorMessages2.AttachmentConversionDialog_Label_PDF;
                optionsGroupBox.Text = ErrorMessages2.AttachmentConversionDialog_GroupBox_PDF;
                ignoreAttachmentsRadioButton.Visible = false;
            }

            // Přílohu PDF nelze převádět do ZFO. Odkaz je tedy v tomto případě skrytý
            showContentLinkLabel.Visible = (inputType == eInputType.Zfo);
		}

    /// <summary>
    /// The first checked button wins; if none is checked, AttHandling keeps its earlier value.
    /// </summary>
    private void okButton_Click(object sender, System.EventArgs e) {
            
            if (convertAndAttachOriginalRadioButton.Checked) {
                AttHandling = QuameLor.LTDService.AttachmentConversionHandling.CONVERT_ALWAYS_ATTACH_ORIGINAL;
            } else
            if (attachWithoutConversionRadioButton.Checked) {
                AttHandling = QuameLor.LTDService.AttachmentConversionHandling.ATTACH_WITHOUT_CONVERSION;
            } else
            if (ignoreAttachmentsRadioButton.Checked) { 
                AttHandling = QuameLor.LTDService.AttachmentConversionHandling.IGNORE_ATTACHMENTS;
            }
            // Setting DialogResult before Close makes the caller's ShowDialog return OK.
            DialogResult = DialogResult.OK;
            Close();
		}

    void showContentLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
            Cursor = Cursors.WaitCursor;

            // FileShare.ReadWrite lets the file open even while other handles hold it for writing.
            using (System.IO.FileStream fsZFO = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                DialogContext context = new DialogContext();
                context.owner = this;
                        System.IO.Stream csResult;
                  QuameLor.Core.ZFOSignatureVerificationResult verificationResult;
                 SignatureVerificationContext verificationContext;
                csResult = SignedContentReader.GetSignedContent(fsZFO, out verificationResult, out verificationContext);
                // A null stream is treated as failed verification, so the error is shown and the
                // wait cursor reset here, since no callback will run.
                if (csResult == null) {
                    DialogResult dlgResult = QuameLor.Core.Util.ShowMessage(this, ErrorMessages2.Error_LocalZFO_VerificationFailed, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    Cursor = Cursors.Default;
                    return;
                }
                context.viewer = new PageRangeDialog(filePath, verificationResult, verificationContext, null, false);
                context.viewer.StartPosition = FormStartPosition.CenterScreen;
                // The callback gets null on success to show the viewer, or the exception to report
                // it.
                context.viewer.LoadDocument(csResult, new PageRangeDialog.ProgressCallback(context.ShowViewerOrError));
            }
		}

        /// <summary>
        /// Bundles the viewer and owner so the load callback can reach both.
        /// </summary>
        private sealed class DialogContext {
            public PageRangeDialog viewer;
            public AttachmentConversionDialog owner;

            internal void ShowViewerOrError(Exception error) {
                if (error == null) {
                    viewer.ShowDialog(owner);
                } else {
                    QuameLor.Core.Util.ShowMessage(owner, error.Message, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                }
                owner.Cursor = Cursors.Default;
            }
        }
	}
}
