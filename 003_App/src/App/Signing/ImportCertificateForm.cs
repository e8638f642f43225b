/*
 * Shows a fixed dialog where the user picks a certificate file and imports it through an HSM web
 * service. Browse fills a read-only path box, and a non-blank path enables Import. Import loads
 * the file as an X509Certificate2 on a background task while a wait indicator shows, rejects
 * certificates outside their validity period, and sends the raw bytes to the service. A non-zero
 * service result is thrown as a WSException, and the click handler maps each failure kind to its
 * own message, closing with OK only on success.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Exceptions;
using QuameLor.Core.HSM;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;

namespace App.Signing
{
	public class ImportCertificateForm : FormWithWait
	{
		public ImportCertificateForm(HSMWebServiceEx hsmService)
		{
			InitializeComponent();
			// With no service passed in, one is built from Common.UserData, so hsmService is never
			// null after construction.
			this.hsmService = hsmService ?? new HSMWebServiceEx(Common.UserData);
			this.openFileDialog.Filter = Resources.FileDialog_CertificateFiles + "|*.cer;*.der;*.crt";
			// Clears the designer-set file name so the dialog opens with nothing preselected.
			this.openFileDialog.FileName = string.Empty;
		}

		private void BrowseButton_Click(object sender, EventArgs e)
		{
			// Cancelling the dialog leaves the current path unchanged.
			if (openFileDialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			filePathTextBox.Text = openFileDialog.FileName;
		}

		private void FilePathTextBox_TextChanged(object sender, EventArgs e)
		{
			// Whitespace-only text counts as empty, so Import stays disabled until a path is
			// chosen.
			importButton.Enabled = (filePathTextBox.Text.Trim().Length > 0);
		}

		private async void ImportButton_Click(object sender, EventArgs e)
		{
			Logger.Log("ImportButton_Click", Logger.Verbosity.Debug);
			Logger.Indent(1);
			try
			{
				base.BeginWaiting(null, false, null);
				// The load and service call run off the UI thread; any exception they throw
				// resurfaces at this await and reaches the catch blocks below.
				await IndentingTask.Run(ImportCertificate);
				base.EndWaiting();
				Util.ShowMessage(this, ErrorMessages2.Message_ManualRequestFinalizing_Success, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, true);
				base.DialogResult = DialogResult.OK;
				base.Close();
			}
			catch (WSException ex)
			{
				base.EndWaiting();
				// Service failures show the service's own error text as the detail.
				DialogResult dialogResult = Util.InvokeDetailedMessage(this, ErrorMessages2.Error_ManualRequestFinalizing_Import, ErrorMessages2.Error, ex.ErrorMessage, QuameLor.Core.DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand, false);
			}
			catch (Exception ex)
			{
				Logger.Log(string.Format("msg={0}", ex), Logger.Verbosity.Debug);
				base.EndWaiting();
				CryptographicException cryptoException;
				// CryptographicException gets the certificate-loading message; anything else,
				// including the validity errors, gets the general message with the exception text.
				if ((cryptoException = (ex as CryptographicException)) != null)
				{
					DialogResult dialogResult = Util.InvokeDetailedMessage(this, ErrorMessages2.Error_ManualRequestFinalizing_CertLoading, ErrorMessages2.Error, cryptoException.Message, QuameLor.Core.DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand, false);
				}
				else
				{
					DialogResult dialogResult = Util.ShowMessage(this, string.Format(ErrorMessages2.Error_ManualRequestFinalizing_General_Detail, ex.Message), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
				}
			}
			finally
			{
				// Balances the Indent at the start of the click on every path.
				Logger.Unindent(1);
			}
		}

		private void ImportCertificate()
		{
			Logger.Log("Loading certificate from: " + filePathTextBox.Text + "...", Logger.Verbosity.Debug);
			X509Certificate2 x509Certificate = new X509Certificate2(filePathTextBox.Text);
			int validity;
			// The sign of validity picks the error: negative throws the not-yet-valid message,
			// positive the expired one.
			if (!x509Certificate.IsValid(out validity))
			{
				if (validity < 0)
				{
					throw new Exception(Resources.Error_CertificateNotYetValid);
				}
				if (validity > 0)
				{
					throw new Exception(Resources.Error_CertificateHasExpired);
				}
			}
			string certificateId;
			string statusMessage;
			// Only the raw certificate bytes are sent; a zero result is success, and any other
			// value is thrown with statusMessage.
			int result = hsmService.ImportCertificate(x509Certificate.RawData, out certificateId, out statusMessage);
			Logger.Log(string.Format("ImportCertificate returned {0}, error msg={1}, dbg msg={2}.", result, statusMessage.StringValueOrNullStr(), certificateId.StringValueOrNullStr()), Logger.Verbosity.Debug);
			if (result != 0)
			{
				throw new WSException(ErrorMessages2.Error_ManualRequestFinalizing_Import, result, statusMessage);
			}
		}

		private void Form_Load(object sender, EventArgs e)
		{
			Logger.Log("Enter HSMAddCertificateForm frmLoaded", Logger.Verbosity.Debug);
			// Paired with the Unindent in Form_FormClosing.
			Logger.Indent(1);
		}

		private void Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			Logger.Unindent(1);
			Logger.Log(string.Format(Resources.CloseReason, e.CloseReason), Logger.Verbosity.Debug);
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ImportCertificateForm));
			this.fileLabel = new Label();
			this.browseButton = new Button();
			this.filePathTextBox = new TextBox();
			this.importButton = new Button();
			this.cancelButton = new Button();
			this.openFileDialog = new OpenFileDialog();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.fileLabel, "cb756a4d5e42688e07d7d2bf133207ef1");
			this.fileLabel.Name = "cb756a4d5e42688e07d7d2bf133207ef1";
			componentResourceManager.ApplyResources(this.browseButton, "cf9f46405ab0c21814c4f0b7fb0b7a284");
			this.browseButton.Name = "cf9f46405ab0c21814c4f0b7fb0b7a284";
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += this.BrowseButton_Click;
			componentResourceManager.ApplyResources(this.filePathTextBox, "c1cec166c6a8bb90763df9f9760669b5d");
			this.filePathTextBox.Name = "c1cec166c6a8bb90763df9f9760669b5d";
			this.filePathTextBox.ReadOnly = true;
			this.filePathTextBox.TextChanged += this.FilePathTextBox_TextChanged;
			componentResourceManager.ApplyResources(this.importButton, "c730f9d5ad703807c50959ee8ea5f0df0");
			this.importButton.Name = "c730f9d5ad703807c50959ee8ea5f0df0";
			this.importButton.UseVisualStyleBackColor = true;
			this.importButton.Click += this.ImportButton_Click;
			componentResourceManager.ApplyResources(this.cancelButton, "c84e5a4b5322ad6ec940dd1a3eab20373");
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Name = "c84e5a4b5322ad6ec940dd1a3eab20373";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.openFileDialog.FileName = "cc25453ccd4628b8ed3b2e6ac3cd2cac8";
			componentResourceManager.ApplyResources(this.openFileDialog, "cc25453ccd4628b8ed3b2e6ac3cd2cac8");
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.cancelButton;
			base.Controls.Add(this.cancelButton);
			base.Controls.Add(this.importButton);
			base.Controls.Add(this.filePathTextBox);
			base.Controls.Add(this.browseButton);
			base.Controls.Add(this.fileLabel);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ce1534a99cfab70ddf8c248ee1007c2ae";
			base.ShowIcon = false;
			base.FormClosing += this.Form_FormClosing;
			base.Load += this.Form_Load;
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private HSMWebServiceEx hsmService;

		private IContainer components;

		private Label fileLabel;

		private Button browseButton;

		private TextBox filePathTextBox;

		private Button importButton;

		private Button cancelButton;

		private OpenFileDialog openFileDialog;
	}
}
