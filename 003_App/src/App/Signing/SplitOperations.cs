using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QuameLor.Core;

namespace App.Signing
{
    /// <summary>
    /// Splitting the open document into two files at the current page: the first part keeps the
    /// pages up to and including it, the second part the rest. The request is filled in the split
    /// dialog and carried out by SigningForm's split worker.
    /// </summary>
    public static class SplitOperations
    {
        /// <summary>
        /// Which part, if any, is opened once the split is done.
        /// </summary>
        public enum OpenMode
        {
            None,
            OpenFirst,
            OpenSecond
        }

        /// <summary>
        /// Where the two parts go and what happens to them.
        /// </summary>
        public class SplitRequest
        {
            public string FirstPartPath;
            public string SecondPartPath;

            /// <summary>
            /// The first part is saved without the document's signatures (they no longer cover
            /// the shortened document).
            /// </summary>
            public bool RemoveFirstPartSignatures;

            public OpenMode Mode = OpenMode.None;

            /// <summary>
            /// The error text when the two outputs clash with each other or with the source,
            /// null when they are fine.
            /// </summary>
            public string Validate(string sourcePath)
            {
                // Blank paths never count as a clash, so an empty box passes these checks.
                bool firstIsSource = SamePath(FirstPartPath, sourcePath);
                bool secondIsSource = SamePath(SecondPartPath, sourcePath);
                // One shared output, or both outputs on the source, is reported as the two-sided
                // clash. Only one output on the source gets the one-sided message.
                if (SamePath(FirstPartPath, SecondPartPath) || (firstIsSource && secondIsSource))
                    return ErrorMessages2.Error_Split_ConflictingOutput_Both;
                if (firstIsSource || secondIsSource)
                    return ErrorMessages2.Error_Split_ConflictingOutput_One;
                return null;
            }

            private static bool SamePath(string a, string b)
            {
                // Path.GetFullPath throws on empty or whitespace input, so blanks are filtered out
                // before it is called.
                if (string.IsNullOrWhiteSpace(a) || string.IsNullOrWhiteSpace(b))
                    return false;
                // Relative paths resolve against the process's current directory, and case is
                // ignored. So "a.pdf" and ".\A.PDF" are the same file.
                return string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Asks for the two output files of a split after page splitPage (1-based) of pageCount
        /// pages. The outputs default to the source name with "_1" and "_2". Returns null when
        /// the user cancels.
        /// </summary>
        public static SplitRequest AskForSplit(IWin32Window owner, string sourcePath, int splitPage, int pageCount, bool isSigned)
        {
            using (SplitDialog dialog = new SplitDialog(sourcePath, splitPage, pageCount, isSigned))
            {
                // The dialog is disposed either way. A cancelled dialog yields null, never a
                // half-filled request.
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.Request : null;
            }
        }

        private sealed class SplitDialog : Form
        {
            private readonly string sourcePath;
            /// <summary>
            /// Stays null unless OK passed validation.
            /// </summary>
            public SplitRequest Request;

            public SplitDialog(string sourcePath, int splitPage, int pageCount, bool isSigned)
            {
                this.sourcePath = sourcePath;
                InitializeComponent();
                // GetDirectoryName gives null for a root path, and Path.Combine throws on null.
                // The empty string keeps the names bare instead.
                string folder = Path.GetDirectoryName(sourcePath) ?? string.Empty;
                string name = Path.GetFileNameWithoutExtension(sourcePath);
                // Always ".pdf", whatever the source extension. "C:\docs\a.pdf" gives
                // "C:\docs\a_1.pdf" and "C:\docs\a_2.pdf".
                firstTextBox.Text = Path.Combine(folder, name + "_1.pdf");
                secondTextBox.Text = Path.Combine(folder, name + "_2.pdf");
                firstLabel.Text = splitPage == 1 ? string.Format(ErrorMessages2.Split_One, 1) : string.Format(ErrorMessages2.Split_Range, 1, splitPage);
                // With 10 pages and split page 3, the labels read pages 1–3 and 4–10. With 10
                // pages and split page 9, the second label names the single page 10.
                secondLabel.Text = splitPage + 1 == pageCount ? string.Format(ErrorMessages2.Split_One, pageCount) : string.Format(ErrorMessages2.Split_Range, splitPage + 1, pageCount);
                // An unsigned source leaves the box unchecked and disabled, so
                // RemoveFirstPartSignatures is then always false.
                removeSignaturesCheckBox.Checked = removeSignaturesCheckBox.Enabled = isSigned;
                removeSignaturesCheckBox.Text = ErrorMessages2.Message_Wait_RemovingSignatures;
            }

            private void OnBrowseClick(object sender, EventArgs e)
            {
                // One handler serves both buttons. Any sender other than the first button targets
                // the second box.
                TextBox target = sender == firstBrowseButton ? firstTextBox : secondTextBox;
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Title = ErrorMessages2.FileDialog_Title_SaveAs;
                    dialog.Filter = ErrorMessages2.FileDialog_PDFs + "|*.pdf";
                    dialog.FileName = target.Text;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        target.Text = dialog.FileName;
                }
            }

            /// <summary>
            /// The OK button has no DialogResult of its own, so a failed check leaves the dialog
            /// open with the user's input.
            /// </summary>
            private void OnOkClick(object sender, EventArgs e)
            {
                // Surrounding spaces are trimmed so they cannot hide a clash from Validate.
                SplitRequest request = new SplitRequest
                {
                    FirstPartPath = firstTextBox.Text.Trim(),
                    SecondPartPath = secondTextBox.Text.Trim(),
                    RemoveFirstPartSignatures = removeSignaturesCheckBox.Checked,
                    Mode = openFirstRadioButton.Checked ? OpenMode.OpenFirst : openSecondRadioButton.Checked ? OpenMode.OpenSecond : OpenMode.None
                };
                string error = request.Validate(sourcePath);
                if (error != null)
                {
                    Util.ShowMessage(this, error, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Request = request;
                DialogResult = DialogResult.OK;
                Close();
            }

            private void InitializeComponent()
            {
                firstLabel = new Label();
                firstTextBox = new TextBox();
                firstBrowseButton = new Button();
                secondLabel = new Label();
                secondTextBox = new TextBox();
                secondBrowseButton = new Button();
                removeSignaturesCheckBox = new CheckBox();
                openNoneRadioButton = new RadioButton();
                openFirstRadioButton = new RadioButton();
                openSecondRadioButton = new RadioButton();
                okButton = new Button();
                cancelButton = new Button();
                SuspendLayout();

                firstLabel.AutoSize = true;
                firstLabel.Location = new Point(12, 12);
                firstTextBox.Location = new Point(12, 30);
                firstTextBox.Size = new Size(400, 20);
                firstBrowseButton.Location = new Point(418, 28);
                firstBrowseButton.Size = new Size(34, 23);
                firstBrowseButton.Text = "...";
                firstBrowseButton.Click += OnBrowseClick;

                secondLabel.AutoSize = true;
                secondLabel.Location = new Point(12, 60);
                secondTextBox.Location = new Point(12, 78);
                secondTextBox.Size = new Size(400, 20);
                secondBrowseButton.Location = new Point(418, 76);
                secondBrowseButton.Size = new Size(34, 23);
                secondBrowseButton.Text = "...";
                secondBrowseButton.Click += OnBrowseClick;

                removeSignaturesCheckBox.AutoSize = true;
                removeSignaturesCheckBox.Location = new Point(12, 110);

                openNoneRadioButton.AutoSize = true;
                openNoneRadioButton.Checked = true;
                openNoneRadioButton.Location = new Point(12, 136);
                openNoneRadioButton.Text = QuameLor.Core.Properties.Resources.BtnClose;
                openFirstRadioButton.AutoSize = true;
                openFirstRadioButton.Location = new Point(150, 136);
                openFirstRadioButton.Text = QuameLor.Core.Properties.Resources.BtnOpen + " 1";
                openSecondRadioButton.AutoSize = true;
                openSecondRadioButton.Location = new Point(290, 136);
                openSecondRadioButton.Text = QuameLor.Core.Properties.Resources.BtnOpen + " 2";

                okButton.Location = new Point(296, 168);
                okButton.Size = new Size(75, 25);
                okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
                okButton.Click += OnOkClick;
                cancelButton.DialogResult = DialogResult.Cancel;
                cancelButton.Location = new Point(377, 168);
                cancelButton.Size = new Size(75, 25);
                cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;

                AcceptButton = okButton;
                CancelButton = cancelButton;
                ClientSize = new Size(464, 205);
                Controls.AddRange(new Control[] { firstLabel, firstTextBox, firstBrowseButton, secondLabel, secondTextBox, secondBrowseButton,
                    removeSignaturesCheckBox, openNoneRadioButton, openFirstRadioButton, openSecondRadioButton, okButton, cancelButton });
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = false;
                MinimizeBox = false;
                ShowIcon = false;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterParent;
                Text = ErrorMessages2.FileDialog_Title_SaveAs;
                Name = "SplitDialog";
                ResumeLayout(false);
                PerformLayout();
            }

            private Label firstLabel;
            private TextBox firstTextBox;
            private Button firstBrowseButton;
            private Label secondLabel;
            private TextBox secondTextBox;
            private Button secondBrowseButton;
            private CheckBox removeSignaturesCheckBox;
            private RadioButton openNoneRadioButton;
            private RadioButton openFirstRadioButton;
            private RadioButton openSecondRadioButton;
            private Button okButton;
            private Button cancelButton;
        }
    }
}
