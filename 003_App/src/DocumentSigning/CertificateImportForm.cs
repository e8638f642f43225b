/*
 * Shows a dialog that displays an X.509 certificate's subject and issuer common names, serial
 * number and expiry date, then asks for a password twice and stores the certificate with that
 * password and two option flags. The constructor fills the labels from the certificate passed in.
 * The import button checks that both password boxes match, calls Signer.AddPEMCertificateToStore
 * and records its result code in a shared field. The closing handler reads that code and, while it
 * is nonzero, asks the user to confirm closing without a completed import.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace DocumentSigning
{
    public class CertificateImportForm : Form
    {
        private SBX509.TElX509Certificate certificate;

        private IContainer components;

        private Label descriptionLabel;

        private Label passwordLabel;

        private TextBox passwordTextBox;

        private CheckBox exportableCheckBox;

        private Button importButton;

        private CheckBox protectedKeyCheckBox;

        private Label subjectCaptionLabel;

        private Label subjectLabel;

        private Label issuerCaptionLabel;

        private Label issuerLabel;

        private Label confirmPasswordLabel;

        private TextBox confirmPasswordTextBox;

        private Label serialCaptionLabel;

        private Label serialLabel;

        private Label validToCaptionLabel;

        private Label validToLabel;

        /// <summary>
        /// Starts nonzero so that closing the dialog before any successful import triggers the
        /// confirmation in the closing handler. Only a zero result from the store call counts as
        /// success.
        /// </summary>
        private int importResult = 23;

        public CertificateImportForm(SBX509.TElX509Certificate certificate)
        {
            this.InitializeComponent();
            this.certificate = certificate;
            Label label = this.subjectLabel;
            SBX509.TName subjectName = certificate.SubjectName;
            label.Text = subjectName.CommonName;
            this.issuerLabel.Text = certificate.IssuerName.CommonName;
            if (certificate.SerialNumber != null)
            {
                // BitConverter yields hex byte pairs joined by separators, and every occurrence of
                // the looked-up string is stripped from that text.
                this.serialLabel.Text = BitConverter.ToString(certificate.SerialNumber).Replace(MessageStrings.GetString(1622), "");
            }
            else
            {
                this.serialLabel.Text = MessageStrings.GetString(23847);
            }
            this.validToLabel.Text = certificate.ValidTo.ToShortDateString();
        }

        private void ImportButton_Click(object sender, EventArgs e)
        {
            // A mismatch leaves importResult unchanged and the dialog open, so the store is never
            // called with unconfirmed input.
            if (this.passwordTextBox.Text.CompareTo(this.confirmPasswordTextBox.Text) != 0)
            {
                MessageBox.Show(MessageStrings.GetString(22179), MessageStrings.GetString(22272), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            this.importResult = QuameLor.Core.Common.Signer.AddPEMCertificateToStore(this.certificate, this.passwordTextBox.Text, this.exportableCheckBox.Checked, this.protectedKeyCheckBox.Checked);
            if (this.importResult != 0)
            {
                MessageBox.Show(MessageStrings.GetString(22283), MessageStrings.GetString(22362), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            MessageBox.Show(MessageStrings.GetString(22389), MessageStrings.GetString(22567), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            // DialogResult is set before Close so the caller sees OK. The closing handler does not
            // prompt, because importResult is now zero.
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        private void CertificateImportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Answering No cancels the close and keeps the dialog open for another attempt.
            if (this.importResult != 0 && MessageBox.Show(MessageStrings.GetString(22580), MessageStrings.GetString(22824), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.descriptionLabel = new Label();
            this.passwordLabel = new Label();
            this.passwordTextBox = new TextBox();
            this.exportableCheckBox = new CheckBox();
            this.importButton = new Button();
            this.protectedKeyCheckBox = new CheckBox();
            this.subjectCaptionLabel = new Label();
            this.subjectLabel = new Label();
            this.issuerCaptionLabel = new Label();
            this.issuerLabel = new Label();
            this.confirmPasswordLabel = new Label();
            this.confirmPasswordTextBox = new TextBox();
            this.serialCaptionLabel = new Label();
            this.serialLabel = new Label();
            this.validToCaptionLabel = new Label();
            this.validToLabel = new Label();
            base.SuspendLayout();
            this.descriptionLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.descriptionLabel.Location = new Point(13, 13);
            this.descriptionLabel.Name = MessageStrings.GetString(68);
            this.descriptionLabel.Size = new Size(348, 34);
            this.descriptionLabel.TabIndex = 0;
            this.descriptionLabel.Text = MessageStrings.GetString(22845);
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new Point(13, 141);
            this.passwordLabel.Name = MessageStrings.GetString(1229);
            this.passwordLabel.Size = new Size(80, 13);
            this.passwordLabel.TabIndex = 9;
            this.passwordLabel.Text = MessageStrings.GetString(23003);
            this.passwordTextBox.Location = new Point(99, 138);
            this.passwordTextBox.Name = MessageStrings.GetString(23036);
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new Size(240, 20);
            this.passwordTextBox.TabIndex = 10;
            this.exportableCheckBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.exportableCheckBox.Location = new Point(16, 226);
            this.exportableCheckBox.Name = MessageStrings.GetString(23063);
            this.exportableCheckBox.Size = new Size(345, 42);
            this.exportableCheckBox.TabIndex = 14;
            this.exportableCheckBox.Text = MessageStrings.GetString(23102);
            this.exportableCheckBox.UseVisualStyleBackColor = true;
            this.importButton.Anchor = AnchorStyles.Bottom;
            this.importButton.Location = new Point(147, 288);
            this.importButton.Name = MessageStrings.GetString(23276);
            this.importButton.Size = new Size(75, 23);
            this.importButton.TabIndex = 15;
            this.importButton.Text = MessageStrings.GetString(23303);
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += this.ImportButton_Click;
            this.protectedKeyCheckBox.AutoSize = true;
            this.protectedKeyCheckBox.Location = new Point(16, 203);
            this.protectedKeyCheckBox.Name = MessageStrings.GetString(23316);
            this.protectedKeyCheckBox.Size = new Size(208, 17);
            this.protectedKeyCheckBox.TabIndex = 13;
            this.protectedKeyCheckBox.Text = MessageStrings.GetString(23349);
            this.protectedKeyCheckBox.UseVisualStyleBackColor = true;
            this.subjectCaptionLabel.Location = new Point(25, 51);
            this.subjectCaptionLabel.Name = MessageStrings.GetString(1201);
            this.subjectCaptionLabel.Size = new Size(68, 17);
            this.subjectCaptionLabel.TabIndex = 1;
            this.subjectCaptionLabel.Text = MessageStrings.GetString(23428);
            this.subjectLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.subjectLabel.Location = new Point(96, 51);
            this.subjectLabel.Name = MessageStrings.GetString(23451);
            this.subjectLabel.Size = new Size(243, 13);
            this.subjectLabel.TabIndex = 2;
            this.subjectLabel.Text = MessageStrings.GetString(23488);
            this.issuerCaptionLabel.AutoSize = true;
            this.issuerCaptionLabel.Location = new Point(25, 68);
            this.issuerCaptionLabel.Name = MessageStrings.GetString(1263);
            this.issuerCaptionLabel.Size = new Size(55, 13);
            this.issuerCaptionLabel.TabIndex = 3;
            this.issuerCaptionLabel.Text = MessageStrings.GetString(23499);
            this.issuerLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.issuerLabel.Location = new Point(96, 68);
            this.issuerLabel.Name = MessageStrings.GetString(23522);
            this.issuerLabel.Size = new Size(243, 13);
            this.issuerLabel.TabIndex = 4;
            this.issuerLabel.Text = MessageStrings.GetString(23488);
            this.confirmPasswordLabel.AutoSize = true;
            this.confirmPasswordLabel.Location = new Point(13, 167);
            this.confirmPasswordLabel.Name = MessageStrings.GetString(654);
            this.confirmPasswordLabel.Size = new Size(77, 13);
            this.confirmPasswordLabel.TabIndex = 11;
            this.confirmPasswordLabel.Text = MessageStrings.GetString(23557);
            this.confirmPasswordTextBox.Location = new Point(99, 164);
            this.confirmPasswordTextBox.Name = MessageStrings.GetString(23588);
            this.confirmPasswordTextBox.PasswordChar = '*';
            this.confirmPasswordTextBox.Size = new Size(240, 20);
            this.confirmPasswordTextBox.TabIndex = 12;
            this.serialCaptionLabel.AutoSize = true;
            this.serialCaptionLabel.Location = new Point(25, 85);
            this.serialCaptionLabel.Name = MessageStrings.GetString(23625);
            this.serialCaptionLabel.Size = new Size(72, 13);
            this.serialCaptionLabel.TabIndex = 5;
            this.serialCaptionLabel.Text = MessageStrings.GetString(23638);
            this.serialLabel.Location = new Point(96, 85);
            this.serialLabel.Name = MessageStrings.GetString(23667);
            this.serialLabel.Size = new Size(243, 13);
            this.serialLabel.TabIndex = 6;
            this.serialLabel.Text = MessageStrings.GetString(23488);
            this.validToCaptionLabel.AutoSize = true;
            this.validToCaptionLabel.Location = new Point(25, 102);
            this.validToCaptionLabel.Name = MessageStrings.GetString(23690);
            this.validToCaptionLabel.Size = new Size(63, 13);
            this.validToCaptionLabel.TabIndex = 7;
            this.validToCaptionLabel.Text = MessageStrings.GetString(23703);
            this.validToLabel.Location = new Point(96, 102);
            this.validToLabel.Name = MessageStrings.GetString(23728);
            this.validToLabel.Size = new Size(243, 13);
            this.validToLabel.TabIndex = 8;
            this.validToLabel.Text = MessageStrings.GetString(23488);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(373, 323);
            base.Controls.Add(this.validToLabel);
            base.Controls.Add(this.validToCaptionLabel);
            base.Controls.Add(this.serialLabel);
            base.Controls.Add(this.serialCaptionLabel);
            base.Controls.Add(this.confirmPasswordTextBox);
            base.Controls.Add(this.confirmPasswordLabel);
            base.Controls.Add(this.issuerLabel);
            base.Controls.Add(this.issuerCaptionLabel);
            base.Controls.Add(this.subjectLabel);
            base.Controls.Add(this.subjectCaptionLabel);
            base.Controls.Add(this.protectedKeyCheckBox);
            base.Controls.Add(this.importButton);
            base.Controls.Add(this.exportableCheckBox);
            base.Controls.Add(this.passwordTextBox);
            base.Controls.Add(this.passwordLabel);
            base.Controls.Add(this.descriptionLabel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = MessageStrings.GetString(23761);
            base.ShowInTaskbar = false;
            this.Text = MessageStrings.GetString(23794);
            base.FormClosing += this.CertificateImportForm_FormClosing;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
