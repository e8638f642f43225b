/*
 * Lets the user confirm a detached signature file and choose the content file it signs, before
 * verification. Both text boxes raise OnPathChanged on every edit, and picking a file with a
 * browse button sets a box's text, which runs the same check. OK is enabled only while both
 * trimmed paths name existing files. The two browse handlers share one OpenFileDialog and
 * overwrite its title, filter and file name each time it is shown. OK and Cancel close the dialog
 * through their DialogResult values, with no check on closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace App.Signing
{
    /// <summary>
    /// Shown when a signature to verify is detached (a CMS or XML signature without its content):
    /// the user confirms the signature file and locates the signed content file. Callers read
    /// InputFilePath and ContentFilePath after the dialog closes with OK.
    /// </summary>
    public class SignedFileDialog : Form
    {
        /// <summary>
        /// The kind of detached signature; it picks the texts and the file filter.
        /// </summary>
        public enum FileType
        {
            NotSpecified,
            CMS,
            XML
        }

        private readonly FileType fileType;
        private readonly OpenFileDialog fileDialog;

        /// <param name="signatureFilePath">The detached signature that was opened.</param>
        /// <param name="type">CMS or XML.</param>
        /// <param name="openFileDialog">The program's open dialog, reused for both browse buttons
        /// so that it keeps its folder.</param>
        public SignedFileDialog(string signatureFilePath, FileType type, OpenFileDialog openFileDialog)
        {
            fileType = type;
            // A null dialog is replaced here, so the browse handlers never meet a null dialog.
            fileDialog = openFileDialog ?? new OpenFileDialog();
            InitializeComponent();

            Text = ErrorMessages2.FileDialog_Title_Open_Verify_Original;
            infoLabel.Text = type == FileType.XML ? ErrorMessages2.ExternalSignatureDialog_Label_XML : ErrorMessages2.ExternalSignatureDialog_Label_CMS;
            signatureTextBox.Text = signatureFilePath ?? string.Empty;
            // Setting the signature text above raises TextChanged only when the path is not empty,
            // so this call sets the starting state in every case. OK starts disabled because the
            // content box starts empty.
            UpdateOkButton();
        }

        /// <summary>
        /// The signature file; the user may have picked another one.
        /// </summary>
        public string InputFilePath
        {
            get { return signatureTextBox.Text.Trim(); }
        }

        /// <summary>
        /// The file with the signed content.
        /// </summary>
        public string ContentFilePath
        {
            get { return contentTextBox.Text.Trim(); }
        }

        /// <summary>
        /// OK needs both files to exist.
        /// </summary>
        private void UpdateOkButton()
        {
            // File.Exists is false for an empty or malformed path, so an empty box keeps OK
            // disabled.
            okButton.Enabled = File.Exists(InputFilePath) && File.Exists(ContentFilePath);
        }

        private void OnPathChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
        }

        private void OnBrowseSignatureClick(object sender, EventArgs e)
        {
            fileDialog.Title = Text;
            // Builds a filter with the signature type first, then all files. NotSpecified takes
            // the CMS branch and offers *.p7s.
            fileDialog.Filter = (fileType == FileType.XML ? ErrorMessages2.FileDialog_XMLs + "|*.xml" : ErrorMessages2.FileDialog_P7S + "|*.p7s")
                + "|" + ErrorMessages2.FileDialog_All + "|*.*";
            // Presets the name of the current signature file, so the dialog opens on it.
            fileDialog.FileName = Path.GetFileName(InputFilePath);
            if (fileDialog.ShowDialog(this) == DialogResult.OK)
                signatureTextBox.Text = fileDialog.FileName;
        }

        private void OnBrowseContentClick(object sender, EventArgs e)
        {
            fileDialog.Title = Text;
            fileDialog.Filter = ErrorMessages2.FileDialog_All + "|*.*";
            // A detached signature is usually saved next to its content under the content's name
            // plus the signature extension, e.g. "contract.pdf.p7s" for "contract.pdf".
            string guess = Path.Combine(Path.GetDirectoryName(InputFilePath) ?? string.Empty, Path.GetFileNameWithoutExtension(InputFilePath));
            // Only a guess that exists is offered. For example, "C:\docs\contract.pdf.p7s" gives
            // "C:\docs\contract.pdf", and if that file exists "contract.pdf" is preset. An empty
            // signature path gives an empty guess, and the name field is cleared.
            fileDialog.FileName = File.Exists(guess) ? Path.GetFileName(guess) : string.Empty;
            if (fileDialog.ShowDialog(this) == DialogResult.OK)
                contentTextBox.Text = fileDialog.FileName;
        }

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
            infoLabel = new Label();
            signatureTextBox = new TextBox();
            signatureBrowseButton = new Button();
            contentTextBox = new TextBox();
            contentBrowseButton = new Button();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            infoLabel.Location = new Point(12, 9);
            infoLabel.Size = new Size(440, 40);
            infoLabel.Name = "infoLabel";

            signatureTextBox.Location = new Point(12, 56);
            signatureTextBox.Size = new Size(400, 20);
            signatureTextBox.Name = "signatureTextBox";
            signatureTextBox.TextChanged += OnPathChanged;

            signatureBrowseButton.Location = new Point(418, 54);
            signatureBrowseButton.Size = new Size(34, 23);
            signatureBrowseButton.Name = "signatureBrowseButton";
            signatureBrowseButton.Text = "...";
            signatureBrowseButton.UseVisualStyleBackColor = true;
            signatureBrowseButton.Click += OnBrowseSignatureClick;

            contentTextBox.Location = new Point(12, 88);
            contentTextBox.Size = new Size(400, 20);
            contentTextBox.Name = "contentTextBox";
            contentTextBox.TextChanged += OnPathChanged;

            contentBrowseButton.Location = new Point(418, 86);
            contentBrowseButton.Size = new Size(34, 23);
            contentBrowseButton.Name = "contentBrowseButton";
            contentBrowseButton.Text = "...";
            contentBrowseButton.UseVisualStyleBackColor = true;
            contentBrowseButton.Click += OnBrowseContentClick;

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(296, 124);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(377, 124);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;
            cancelButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(464, 161);
            Controls.Add(infoLabel);
            Controls.Add(signatureTextBox);
            Controls.Add(signatureBrowseButton);
            Controls.Add(contentTextBox);
            Controls.Add(contentBrowseButton);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SignedFileDialog";
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private Label infoLabel;
        private TextBox signatureTextBox;
        private Button signatureBrowseButton;
        private TextBox contentTextBox;
        private Button contentBrowseButton;
        private Button okButton;
        private Button cancelButton;
    }
}
