/*
 * Shows a fixed dialog that tells the user which request ID lacks a public certificate and lets
 * them choose a single .pem file. The path box is read-only, so the browse button is the only way
 * to fill it. Filling it enables OK, and OK and Cancel close the dialog with their DialogResult.
 * The caller then reads SelectedFilePath.
 */
using System;
using System.Windows.Forms;

namespace DocumentSigning
{
	/// <summary>
	/// Lets the user pick a certificate file for a request whose certificate is not public
	/// </summary>
	public class CertificateFileSelectForm : Form
	{
		private string requestId;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Label filePathLabel;
		private TextBox filePathTextBox;
		private Button browseButton;
		private OpenFileDialog openFileDialog1;
		private Button okButton;
		private Button cancelButton;
		private Label infoLabel;

		public CertificateFileSelectForm(string requestId)
		{
			InitializeComponent();

			this.requestId = requestId;
			// The label is created inside InitializeComponent, so its text can only be set after
			// that call; the request ID fills the message's format placeholder.
			infoLabel.Text = string.Format(UiMessages.SolraLix_CertNotPublic_RequestID, this.requestId);
		}

		/// <summary>
		/// Path of the file chosen by the user
		/// </summary>
		public string SelectedFilePath
		{
			get { return filePathTextBox.Text; }
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			// Clears the designer's preset file name so the dialog opens with no name filled in.
			openFileDialog1.FileName = "";
			openFileDialog1.Multiselect = false;
			// The filter string takes the form "description|pattern", so only files ending in .pem
			// are listed.
			openFileDialog1.Filter = UiMessages.FileDialog_PEMs + "|*.pem";
			if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
			{
				filePathTextBox.Text = openFileDialog1.FileName;
			}
		}

		private void filePathTextBox_TextChanged(object sender, EventArgs e)
		{
			// OK is enabled only while the path holds some non-whitespace text.
			okButton.Enabled = filePathTextBox.Text.Trim().Length > 0;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateFileSelectForm));
			this.filePathLabel = new Label();
			this.filePathTextBox = new TextBox();
			this.browseButton = new Button();
			this.openFileDialog1 = new OpenFileDialog();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.infoLabel = new Label();
			this.SuspendLayout();
			// 
			// filePathLabel
			// 
			resources.ApplyResources(this.filePathLabel, "filePathLabel");
			this.filePathLabel.Name = "filePathLabel";
			// 
			// filePathTextBox
			// 
			resources.ApplyResources(this.filePathTextBox, "filePathTextBox");
			this.filePathTextBox.Name = "filePathTextBox";
			this.filePathTextBox.ReadOnly = true;
			this.filePathTextBox.TextChanged += new EventHandler(this.filePathTextBox_TextChanged);
			// 
			// browseButton
			// 
			resources.ApplyResources(this.browseButton, "browseButton");
			this.browseButton.Name = "browseButton";
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += new EventHandler(this.browseButton_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// infoLabel
			// 
			resources.ApplyResources(this.infoLabel, "infoLabel");
			this.infoLabel.Name = "infoLabel";
			// 
			// CertificateFileSelectForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.infoLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.browseButton);
			this.Controls.Add(this.filePathTextBox);
			this.Controls.Add(this.filePathLabel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CertificateFileSelectForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
