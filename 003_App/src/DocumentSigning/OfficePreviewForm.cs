/*
 * Shows a preview of an office document and lets the user start signing it through the owning
 * SigningForm. The constructor copies the input file to a temp file and hosts a preview of that
 * copy in a panel through PreviewHost. If the preview cannot be shown, a centered error label
 * appears instead. Closing the form releases the preview, deletes the temp copy and passes the
 * last signing result to the callback set by SetResultCallback.
 */
using System;
using System.IO;
using System.Media;
using System.Windows.Forms;

using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme.WebAPI;

using QuameLor.Core.Properties;

namespace DocumentSigning
{
	/// This form is intended only for preview of office documents.
	public class OfficePreviewForm : Form
	{
		/// <summary>
		/// When null, the sign button only shows an error message, because profile loading and
		/// signing both go through this form.
		/// </summary>
		private SigningForm signingForm = null;
		private QuameLor.Core.DocumentSigningParams signingParams = null;
		private string previewFile;
		private string inputFile;
		/// <summary>
		/// Path of the copy that is previewed; FormClosing deletes it.
		/// </summary>
		private string tempFile = null;
		/// <summary>
		/// Starts as Ok and is only overwritten by OnSigningFinished, so closing without signing
		/// reports Ok.
		/// </summary>
		private WebAPIDetailedResult mResult = WebAPIDetailedResult.Ok;
		private System.Action<WebAPIDetailedResult> resultCallback;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel previewPanel;
		private System.Windows.Forms.Label previewErrorLabel;
		private System.Windows.Forms.Button signButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label warningLabel;
		private System.Windows.Forms.FlowLayoutPanel warningPanel;
		private System.Windows.Forms.PictureBox warningPictureBox;
		public OfficePreviewForm(
			SigningForm owner,
			QuameLor.Core.DocumentSigningParams parameters
		)
		{
			Logger.Log(MessageStrings.Get(66402), Logger.Verbosity.Full);
			// The finally block below unindents again, so the log indent stays balanced even when
			// the constructor throws or returns early.
			Logger.Indent(1);
			InitializeComponent();
			try
			{
				signingForm = owner;
				if (parameters != null)
				{
					signingParams = parameters;
					inputFile = parameters.InputFile;
					// The preview shows a temp copy with the same extension rather than the input
					// file. A failing File.Copy is not caught here, so it leaves the constructor
					// after the finally block runs.
					tempFile = QuameLor.Core.Util.GetTempFile_Display(true, QuameLor.Core.Util.ExtractExtension(parameters.InputFile, false));
					File.Copy(parameters.InputFile, tempFile, true);
					previewFile = tempFile;

					// For legacy formats the preview is still attempted, but signing is blocked
					// and the warning panel is shown.
					if (QuameLor.Core.Util.IsLegacyOffice(parameters.InputFile))
					{
						signButton.Enabled = false;
						warningLabel.Text = Resources.Error_InputDocument_LegacyOffice;
						warningPanel.Visible = true;
					}
				}

				previewErrorLabel.Text = UiMessages.Error_OfficePreview;
				// Centers the label in the panel: a panel 400 wide and a label 120 wide give Left
				// = (400 - 120) / 2 = 140.
				previewErrorLabel.Left = (previewPanel.Width - previewErrorLabel.Width) / 2;
				previewErrorLabel.Top = (previewPanel.Height - previewErrorLabel.Height) / 2;

				// previewFile stays null only when parameters was null; then the title is not set
				// and PreviewHost is not called.
				if (previewFile != null)
				{
					if (!String.IsNullOrEmpty(inputFile))
						this.Text = String.Format(UiMessages.OfficePreview_Title_FileName, inputFile);
					else
						this.Text = UiMessages.OfficePreview_Title;

					try
					{
						PreviewHost.Initialize();
						System.Windows.Rect offRect = new System.Windows.Rect(previewPanel.Left, previewPanel.Top, previewPanel.Width, previewPanel.Height);
						PreviewHost.ShowPreview(previewPanel.Handle, previewFile, offRect);
						previewErrorLabel.Visible = false;
						Logger.Log(MessageStrings.Get(66485), Logger.Verbosity.Full);
						// On success the error label stays hidden, and the return still runs the
						// finally block.
						return;
					}
					catch (Exception ex)
					{
						Logger.Log(MessageStrings.Get(9786) + ex.ToString(), Logger.Verbosity.Full);
						previewErrorLabel.Visible = true;
					}
				}
			}
			finally
			{
				Logger.Unindent(1);
				Logger.Log(MessageStrings.Get(66520), Logger.Verbosity.Full);
			}
		}

		private void OfficePreviewForm_ResizeEnd(object sender, EventArgs e)
		{
		}

		private void OfficePreviewForm_SizeChanged(object sender, EventArgs e)
		{
			// Whether the error label is visible decides the branch: a visible label is
			// recentered, otherwise the hosted preview is resized to the panel.
			if (previewErrorLabel.Visible)
			{
				previewErrorLabel.Left = (previewPanel.Width - previewErrorLabel.Width) / 2;
				previewErrorLabel.Top = (previewPanel.Height - previewErrorLabel.Height) / 2;
			}
			else
			{
				System.Windows.Rect bounds = new System.Windows.Rect(previewPanel.Left, previewPanel.Top, previewPanel.Width, previewPanel.Height);
				PreviewHost.ResizePreview(previewPanel.Handle, bounds);
			}
		}
		/// <summary>
		/// The callback runs once, from FormClosing, with mResult.
		/// </summary>
		public void SetResultCallback(System.Action<WebAPIDetailedResult> callback)
		{
			resultCallback = callback;
		}

		private void signButton_Click(object sender, EventArgs e)
		{
			// If validation fails, signing does not start.
			if (!PathValidator.Validate(true, this))
				return;

			// Signing runs asynchronously: the profiles load, then OnSigningProfilesLoaded calls
			// SignDocument, and OnSigningFinished stores the result.
			if (signingForm != null)
				QuameLor.Core.SigningProfiles.SigningProfilesManager.GetSigningProfilesAsync(signingForm, false, false, false, null, OnSigningProfilesLoaded);
			else
			{
				DialogResult ignored = QuameLor.Core.Util.ShowMessage(
					this,
					UiMessages.Error_OfficePreview,
					UiMessages.Error,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				Logger.Log(MessageStrings.Get(66151), Logger.Verbosity.Full);
			}
		}

		private void OfficePreviewForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The preview is closed before the temp file it shows is deleted.
			if (previewPanel != null)
				PreviewHost.ClosePreview(previewPanel.Handle);

			// tempFile is null when no parameters were given.
			bool ignore = QuameLor.Core.Util.Delete(tempFile, false, false);

			Logger.Log(MessageStrings.Get(66218), Logger.Verbosity.Full);
			resultCallback?.Invoke(mResult);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OfficePreviewForm));
			previewPanel = new System.Windows.Forms.Panel();
			previewErrorLabel = new System.Windows.Forms.Label();
			signButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			warningLabel = new System.Windows.Forms.Label();
			warningPanel = new System.Windows.Forms.FlowLayoutPanel();
			warningPictureBox = new System.Windows.Forms.PictureBox();
			previewPanel.SuspendLayout();
			warningPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(warningPictureBox)).BeginInit();
			SuspendLayout();
			// 
			// previewPanel
			// 
			resources.ApplyResources(previewPanel, "c241acd1ffed2bdcacdd647aded89fbe5");
			previewPanel.Controls.Add(previewErrorLabel);
			previewPanel.Name = "c241acd1ffed2bdcacdd647aded89fbe5";
			// 
			// previewErrorLabel
			// 
			resources.ApplyResources(previewErrorLabel, "c8f4f0a3a5acbc54cdb94ccf06c28abb3");
			previewErrorLabel.Name = "c8f4f0a3a5acbc54cdb94ccf06c28abb3";
			// 
			// signButton
			// 
			resources.ApplyResources(signButton, "c0ce1d04c073d1fdbda8f53a51fb92dae");
			signButton.Name = "c0ce1d04c073d1fdbda8f53a51fb92dae";
			signButton.UseVisualStyleBackColor = true;
			signButton.Click += new EventHandler(signButton_Click);
			// 
			// cancelButton
			// 
			resources.ApplyResources(cancelButton, "c5b4c55530cfa69a7228848af0689ef4a");
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Name = "c5b4c55530cfa69a7228848af0689ef4a";
			cancelButton.UseVisualStyleBackColor = true;
			// 
			// warningLabel
			// 
			resources.ApplyResources(warningLabel, "cb756a4d5e42688e07d7d2bf133207ef1");
			warningLabel.Name = "cb756a4d5e42688e07d7d2bf133207ef1";
			// 
			// warningPanel
			// 
			warningPanel.Controls.Add(warningPictureBox);
			warningPanel.Controls.Add(warningLabel);
			resources.ApplyResources(warningPanel, "cfa6d36085f75b831f78869a25298ccea");
			warningPanel.Name = "cfa6d36085f75b831f78869a25298ccea";
			// 
			// warningPictureBox
			// 
			resources.ApplyResources(warningPictureBox, "c181b4369049a2cc8feb6033c9f43cf02");
			warningPictureBox.Name = "c181b4369049a2cc8feb6033c9f43cf02";
			warningPictureBox.TabStop = false;
			// 
			// OfficePreviewForm
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(warningPanel);
			Controls.Add(cancelButton);
			Controls.Add(signButton);
			Controls.Add(previewPanel);
			Name = "c81ab532eeea6d0153c3614c497581d2e";
			ShowIcon = false;
			FormClosing += new FormClosingEventHandler(OfficePreviewForm_FormClosing);
			ResizeEnd += new EventHandler(OfficePreviewForm_ResizeEnd);
			SizeChanged += new EventHandler(OfficePreviewForm_SizeChanged);
			previewPanel.ResumeLayout(false);
			previewPanel.PerformLayout();
			warningPanel.ResumeLayout(false);
			warningPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(warningPictureBox)).EndInit();
			ResumeLayout(false);
		}
		/// <summary>
		/// The loaded profiles are not read; signing uses the parameters given to the constructor.
		/// </summary>
		void OnSigningProfilesLoaded(System.Collections.Generic.List<QuameLor.Core.SigningProfiles.SigningProfile> profiles)
		{
			signingForm.SignDocument(signingParams, OnSigningFinished);
		}
		/// <summary>
		/// Kept so that FormClosing can pass it to the result callback.
		/// </summary>
		void OnSigningFinished(QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult res)
		{
			mResult = res;
		}
	}
}
