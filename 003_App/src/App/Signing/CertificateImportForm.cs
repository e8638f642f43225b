/*
 * Runs a modal dialog in which the user picks a .pfx certificate file, checks it with
 * CertRenewalProcessor.IsCertificateMatch and, on a match, loads it as the signing certificate.
 * The path reaches the read-only text box only through the file dialog. The text box's TextChanged
 * handler enables OK, and OkButton_Click does the check, the load and the close. Callers read
 * CertificatePath after the dialog returns OK.
 */
using QuameLor.Core.Logging;
using System;
using System.Windows.Forms;
using QuameLor.Core.PS;
using System.IO;
using QuameLor.Core.Properties;
using QuameLor.Core;

namespace App.Signing
{
    public class CertificateImportForm : Form
    {
        private byte[] requiredSkid;

        private string certificatePath;
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private Button cancelButton;
        private Button okButton;
        private TextBox p12FilePath;
        private Button openFileButton;
        private FlowLayoutPanel flowLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// The message is shown in label2, so InitializeComponent must run first because the labels
        /// are created there.
        /// </summary>
        public CertificateImportForm(string message, PSPendingRequest.CertificateSideLoadingData sideLoadingData)
        {
            InitializeComponent();
            label2.Text = message;
            requiredSkid = sideLoadingData.RequiredSKID;
        }

        public string CertificatePath
        {
            get => certificatePath;
            private set => certificatePath = value;
        }

        /// <summary>
        /// Shows a single-file .pfx picker. On cancel, or on a path that does not exist, the text
        /// box keeps its previous value, so the OK button's state does not change.
        /// </summary>
        private void OpenFileButton_Click(object sender, EventArgs e)
        {
            var openDialog = new OpenFileDialog
            {
                Filter = $@"{Resources.FileDialog_CertificateFiles} (*.pfx)|*.pfx",
                Multiselect = false
            };
            if (openDialog.ShowDialog(this) != DialogResult.OK) return;
            if (!File.Exists(openDialog.FileName))
            {
                Util.ShowMessage(this, string.Format(ErrorMessages2.Error_OpenFile_NotFound, openDialog.FileName), ErrorMessages2.Error, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                return;
            }
            p12FilePath.Text = openDialog.FileName;
        }

        /// <summary>
        /// A mismatch is signalled by throwing PendingRequestException, so the catch block can tell
        /// it apart from load errors and show the keys-do-not-match message instead of the generic
        /// load failure.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Log($"Testing sign to hash by external certificate {p12FilePath.Text} --> ");

                if (!CertRenewalProcessor.IsCertificateMatch(p12FilePath.Text))
                    throw new PendingRequestException();

                Logger.Log("   succeed.");

                // CertificatePath is set before loading, so if LoadSignerCertificate throws it
                // already holds this path while DialogResult is not OK.
                CertificatePath = p12FilePath.Text;
                CertRenewalProcessor.LoadSignerCertificate(p12FilePath.Text);

                Logger.Log(" --> External certificate for signing successfully loaded.");

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                if (ex is PendingRequestException)
                {
                    Logger.Log("   KeyIdentifiers do not match.");

                    Util.ShowMessage(this, ErrorMessages2.Error_SolraLix_Sideloading_KeysDoNotMatch, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    Logger.Log($"   failed: {ex}");

                    Util.ShowMessage(this, string.Format(ErrorMessages2.Error_SolraLix_CertNotPublic_ExternalCert_Load,
                                                                                                    ex.Message),
                        Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Empty or whitespace-only text keeps OK disabled.
        /// </summary>
        private void P12FilePath_TextChanged(object sender, EventArgs e)
        {
            okButton.Enabled = !string.IsNullOrWhiteSpace(p12FilePath.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var componentResource = new System.ComponentModel.ComponentResourceManager(typeof(CertificateImportForm));
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            cancelButton = new Button();
            okButton = new Button();
            p12FilePath = new TextBox();
            openFileButton = new Button();
            flowLayoutPanel1 = new FlowLayoutPanel();
            tableLayoutPanel1 = new TableLayoutPanel();
            flowLayoutPanel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            componentResource.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            componentResource.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            componentResource.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // cancelButton
            // 
            componentResource.ApplyResources(cancelButton, "cancelButton");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            componentResource.ApplyResources(okButton, "okButton");
            okButton.Name = "okButton";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new System.EventHandler(OkButton_Click);
            // 
            // p12FilePath
            // 
            componentResource.ApplyResources(p12FilePath, "p12FilePath");
            p12FilePath.Name = "p12FilePath";
            p12FilePath.ReadOnly = true;
            p12FilePath.TextChanged += new System.EventHandler(P12FilePath_TextChanged);
            // 
            // openFileButton
            // 
            componentResource.ApplyResources(openFileButton, "openFileButton");
            openFileButton.Name = "openFileButton";
            openFileButton.UseVisualStyleBackColor = true;
            openFileButton.Click += new System.EventHandler(OpenFileButton_Click);
            // 
            // flowLayoutPanel1
            // 
            componentResource.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Controls.Add(label1);
            flowLayoutPanel1.Controls.Add(label2);
            flowLayoutPanel1.Controls.Add(label3);
            flowLayoutPanel1.Controls.Add(tableLayoutPanel1);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // tableLayoutPanel1
            // 
            componentResource.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(p12FilePath, 1, 0);
            tableLayoutPanel1.Controls.Add(openFileButton, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ManualLoadCertificateFileForSignatureForm
            // 
            componentResource.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(flowLayoutPanel1);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ManualLoadCertificateFileForSignatureForm";
            ShowIcon = false;
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
