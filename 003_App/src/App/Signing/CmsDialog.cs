/*
 * Windows Forms dialog that CMS-encrypts or decrypts the input box's contents with a certificate
 * the user picks on each click. Each action opens a certificate picker built from the shared
 * options and stops if it is not confirmed. It then clears both output boxes, turns the input into
 * bytes and calls the Signer routine. On success it shows the result as Base64 or UTF-8; otherwise
 * it shows the error code or the exception text. The three buttons are enabled only while the
 * input box holds text.
 */
using QuameLor.Core;
using System;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace App.Signing
{
    public class CmsDialog : Form
    {
        /// <summary>
        /// Built once in the constructor and reused by every encrypt and decrypt picker.
        /// </summary>
        private CertDlg.CertDlgOptions certDlgOptions;
        private IContainer components;
        private TextBox textBoxInput;
        private TextBox textBoxResult;
        private Button buttonEncrypt;
        private Button buttonDecryptText;
        private TextBox textBoxError;
        private Button buttonDecryptBase64;

        public CmsDialog()
        {
            this.InitializeComponent();
            this.certDlgOptions = new CertDlg.CertDlgOptions(CertDlg.CertDlgOptions.DialogConfiguration.ChooseCert);
        }

        private void buttonEncrypt_Click(object sender, EventArgs e)
        {
            CertDlg certDlg = new CertDlg(this.certDlgOptions, null, null);
            if (certDlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            this.textBoxResult.Text = string.Empty;
            this.textBoxError.Text = string.Empty;
            byte[] inputBytes;
            try
            {
                // Input that parses as Base64 is encrypted as its decoded bytes, so "abcd" becomes
                // 3 bytes rather than 4 characters; anything else is encrypted as UTF-8 text.
                inputBytes = Convert.FromBase64String(this.textBoxInput.Text);
            }
            catch (Exception)
            {
                inputBytes = Encoding.UTF8.GetBytes(this.textBoxInput.Text);
            }
            try
            {
                // Passed by ref so the routine can hand back the ciphertext array.
                byte[] encrypted = new byte[0];
                int errorCode;
                // Zero means success; any other value is formatted into the error box.
                if ((errorCode = QuameLor.Core.Signer.EncryptCMS(inputBytes, ref encrypted, certDlg.selectedCert)) == 0)
                {
                    this.textBoxResult.Text = Convert.ToBase64String(encrypted);
                    this.textBoxError.Text = string.Empty;
                }
                else
                    this.textBoxError.Text = string.Format(StringTable.GetString2(14260), errorCode);
            }
            catch (Exception ex)
            {
                this.textBoxError.Text = ex.ToString();
            }
        }

        private void buttonDecryptText_Click(object sender, EventArgs e)
        {
            this.Decrypt(false);
        }

        private void buttonDecryptBase64_Click(object sender, EventArgs e)
        {
            this.Decrypt(true);
        }

        /// <summary>
        /// Input must be Base64; invalid text makes FromBase64String throw, and the catch shows the
        /// exception. base64Output only chooses how the plaintext is displayed.
        /// </summary>
        private void Decrypt(bool base64Output)
        {
            CertDlg certDlg = new CertDlg(this.certDlgOptions, null, null);
            if (certDlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            this.textBoxResult.Text = string.Empty;
            this.textBoxError.Text = string.Empty;
            try
            {
                byte[] decrypted = new byte[0];
                int outputLength = 0;
                int errorCode;
                if ((errorCode = QuameLor.Core.Signer.DecryptCMS(Convert.FromBase64String(this.textBoxInput.Text), ref decrypted, certDlg.selectedCert, ref outputLength)) == 0)
                {
                    if (base64Output)
                        this.textBoxResult.Text = Convert.ToBase64String(decrypted);
                    else
                        this.textBoxResult.Text = Encoding.UTF8.GetString(decrypted);
                    this.textBoxError.Text = string.Empty;
                }
                else
                    this.textBoxError.Text = string.Format(StringTable.GetString2(14303), errorCode);
            }
            catch (Exception ex)
            {
                this.textBoxError.Text = ex.ToString();
            }
        }

        private void textBoxInput_TextChanged(object sender, EventArgs e)
        {
            Button button = this.buttonEncrypt;
            bool enabled;
            // The chained assignment gives all three buttons the same state, which also undoes
            // their disabled start from InitializeComponent.
            this.buttonDecryptText.Enabled = enabled = this.buttonDecryptBase64.Enabled = !string.IsNullOrEmpty(this.textBoxInput.Text);
            button.Enabled = enabled;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout puts input on the left, the action buttons in the middle and the result on the
        /// right, with a read-only error box along the bottom. Control names and captions come from
        /// the string table.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxInput = new TextBox();
            this.textBoxResult = new TextBox();
            this.buttonEncrypt = new Button();
            this.buttonDecryptText = new Button();
            this.textBoxError = new TextBox();
            this.buttonDecryptBase64 = new Button();
            this.SuspendLayout();
            this.textBoxInput.Location = new System.Drawing.Point(24, 22);
            this.textBoxInput.Multiline = true;
            this.textBoxInput.Name = StringTable.GetString2(14346);
            this.textBoxInput.Size = new System.Drawing.Size(290, 155);
            this.textBoxInput.TabIndex = 0;
            this.textBoxInput.TextChanged += new EventHandler(this.textBoxInput_TextChanged);
            this.textBoxResult.Location = new System.Drawing.Point(451, 22);
            this.textBoxResult.Multiline = true;
            this.textBoxResult.Name = StringTable.GetString2(14361);
            this.textBoxResult.Size = new System.Drawing.Size(290, 155);
            this.textBoxResult.TabIndex = 1;
            this.buttonEncrypt.Enabled = false;
            this.buttonEncrypt.Location = new System.Drawing.Point(321, 22);
            this.buttonEncrypt.Name = StringTable.GetString2(14378);
            this.buttonEncrypt.Size = new System.Drawing.Size(124, 39);
            this.buttonEncrypt.TabIndex = 2;
            this.buttonEncrypt.Text = StringTable.GetString2(14399);
            this.buttonEncrypt.UseVisualStyleBackColor = true;
            this.buttonEncrypt.Click += new EventHandler(this.buttonEncrypt_Click);
            this.buttonDecryptText.Enabled = false;
            this.buttonDecryptText.Location = new System.Drawing.Point(320, 87);
            this.buttonDecryptText.Name = StringTable.GetString2(14422);
            this.buttonDecryptText.Size = new System.Drawing.Size(124, 37);
            this.buttonDecryptText.TabIndex = 3;
            this.buttonDecryptText.Text = StringTable.GetString2(14443);
            this.buttonDecryptText.UseVisualStyleBackColor = true;
            this.buttonDecryptText.Click += new EventHandler(this.buttonDecryptText_Click);
            this.textBoxError.Enabled = false;
            this.textBoxError.Location = new System.Drawing.Point(24, 201);
            this.textBoxError.Multiline = true;
            this.textBoxError.Name = StringTable.GetString2(14466);
            this.textBoxError.ReadOnly = true;
            this.textBoxError.Size = new System.Drawing.Size(717, 74);
            this.textBoxError.TabIndex = 4;
            this.buttonDecryptBase64.Enabled = false;
            this.buttonDecryptBase64.Location = new System.Drawing.Point(321, 130);
            this.buttonDecryptBase64.Name = StringTable.GetString2(14481);
            this.buttonDecryptBase64.Size = new System.Drawing.Size(124, 47);
            this.buttonDecryptBase64.TabIndex = 5;
            this.buttonDecryptBase64.Text = StringTable.GetString2(14516);
            this.buttonDecryptBase64.UseVisualStyleBackColor = true;
            this.buttonDecryptBase64.Click += new EventHandler(this.buttonDecryptBase64_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(766, 299);
            this.Controls.Add(buttonDecryptBase64);
            this.Controls.Add(textBoxError);
            this.Controls.Add(buttonDecryptText);
            this.Controls.Add(buttonEncrypt);
            this.Controls.Add(textBoxResult);
            this.Controls.Add(textBoxInput);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetString2(14559);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringTable.GetString2(14559);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
