/*
 * Fills a read-only, resizable text box with one line per field of a pending request, for
 * inspection. The constructor builds the whole text once through AddLine. It adds the HSM URL,
 * user, PIN and PUK only when the request is for an HSM. A null request leaves the box empty.
 */
using QuameLor.Core.Properties;
using QuameLor.Core.PS;
using System;
using System.Windows.Forms;

namespace App.Signing
{
    public class PendingRequestDetailsForm : Form
    {
        private System.ComponentModel.IContainer components;
        private TextBox txtDebugInfo;

        public PendingRequestDetailsForm(PSPendingRequest request)
        {
            InitializeComponent();
            if (request == null) return;
            AddLine(Resources.Label_PSRequest_ID, request.ID);
            AddLine("Pending type", request.PendingType.ToString());
            AddLine("Storage type", request.StorageType.ToString());
            AddLine("Storage name", request.StorageName);
            if (request.IsForHSM)
            {
                AddLine("HSM URL", request.HSMPendingData.URL);
                AddLine("HSM User", request.HSMPendingData.User);
                AddLine("HSM PIN", request.HSMPendingData?.NewCertPIN);
                AddLine("HSM PUK", request.HSMPendingData?.NewCertPUK);
            }
            AddLine("Created", request.Created.ToString(Resources.Format_DateTime_HMS));
            AddLine("Common name", request.CertInfo?.CommonName);
            AddLine("Serial HEX", request.CertInfo?.SerialHEX);
            AddLine("Type", request.CertInfo?.CertType.ToString());
            AddLine("Encrypted request (PKCS#10)", request.EncryptedPKCS10);
            AddLine("Encrypted private key", request.EncryptedPrivateKey);
            AddLine("Encryption version", request.EncryptionVersion.ToString());
            AddLine("Legacy request filename", request.LegacyRequestFileName);
            AddLine("Request filename", request.RequestFileName);
        }

        /// <summary>
        /// Appends a line such as " * Storage name: X". A null value concatenates as an empty
        /// string, leaving nothing after the colon.
        /// </summary>
        private void AddLine(string name, string value)
        {
            txtDebugInfo.Text += @" * " + name + @": " + value + @"" + Environment.NewLine;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Anchoring on all four sides makes the text box grow with the form. The form's title and
        /// name come from fixed strings rather than resources.
        /// </summary>
        private void InitializeComponent()
        {
            txtDebugInfo = new TextBox();
            SuspendLayout();

            txtDebugInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtDebugInfo.Location = new System.Drawing.Point(12, 12);
            txtDebugInfo.Multiline = true;
            txtDebugInfo.Name = "txtDebugInfo";
            txtDebugInfo.ReadOnly = true;
            txtDebugInfo.ScrollBars = ScrollBars.Vertical;
            txtDebugInfo.Size = new System.Drawing.Size(1085, 529);
            txtDebugInfo.TabIndex = 0;

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1109, 553);
            Controls.Add(txtDebugInfo);
            Name = "PSPendingDetailInfoFormDev";
            StartPosition = FormStartPosition.CenterParent;
            Text = "PSPendingDetailInfoFormDev";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
