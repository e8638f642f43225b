using System;
using System.Windows.Forms;
using QuameLor.Core.PS;

namespace DocumentSigning
{
	public class PendingRequestDetailsForm : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private TextBox textBox1;

		/// <summary>
		/// Lists a pending request's fields as read-only text, one "{title} = value" entry each. A
		/// null request leaves the box empty. The four HSM entries appear only when the request is
		/// marked for HSM, and the creation time uses a resource date format.
		/// </summary>
		public PendingRequestDetailsForm( PSPendingRequest req )
		{
			InitializeComponent();

			if (req == null)
				return;

			AddLine("ID",req.ID);
			AddLine("Type", req.PendingType.ToString());
			AddLine("Storage Type", req.StorageType.ToString());
			AddLine("Storage Name", req.StorageName);
			if (req.IsForHSM)
			{
				AddLine("URL", req.HSMPendingData.URL);
				AddLine("User", req.HSMPendingData.User);
				// Any of these values may be null, and concatenation then prints an empty value
				// after "=".
				AddLine("Cert PIN", req.HSMPendingData?.NewCertPIN);
				AddLine("Cert PUK", req.HSMPendingData?.NewCertPUK);
			}
			AddLine("Created", req.Created.ToString(QuameLor.Core.Properties.Resources.Format_DateTime_HMS));
			AddLine("CertInfo.CommonName", req.CertInfo?.CommonName);
			AddLine("CertInfo.SerialHEX", req.CertInfo?.SerialHEX);
			AddLine("CertInfo.CertType", req.CertInfo?.CertType.ToString());
			AddLine("EncryptedPKCS10", req.EncryptedPKCS10);
			AddLine("EncryptedPrivateKey", req.EncryptedPrivateKey);
			AddLine("EncryptionVersion", req.EncryptionVersion.ToString());
			AddLine("LegacyRequestFileName", req.LegacyRequestFileName);
			AddLine("RequestFileName", req.RequestFileName);
		}

		private void AddLine( string title, string text )
		{
			// Each call appends to the existing text, so entries appear in call order, each
			// followed by a blank line.
			textBox1.Text += "{" + title + "} = " + text + "\r\n\r\n";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.textBox1 = new TextBox();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.textBox1.Location = new System.Drawing.Point(12, 12);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.ScrollBars = ScrollBars.Vertical;
			this.textBox1.Size = new System.Drawing.Size(1085, 529);
			this.textBox1.TabIndex = 0;
			// 
			// PendingRequestDetailsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1109, 553);
			this.Controls.Add(this.textBox1);
			this.Name = "PendingRequestDetailsForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "PendingRequestDetailsForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}


}
