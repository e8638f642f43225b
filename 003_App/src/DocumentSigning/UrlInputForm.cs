/*
 * Dialog that asks for a URL, adds an http scheme when none is given, checks that the text parses
 * as a Uri, and exposes the result in Url after OK.
 */
using System;
using System.Windows.Forms;
using QuameLor.Core;

namespace App.Signing
{
	public class UrlInputForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set only when OK passes validation, so it stays null after Cancel.
		/// </summary>
		public string Url;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelChooseServer;
		private System.Windows.Forms.Label labelOrTypeIn;
		private System.Windows.Forms.TextBox textBoxURL;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public UrlInputForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			try {
				if( !QuameLor.Core.ClassExtensions.StringExtension.HasHttpScheme( textBoxURL.Text) &&
					!QuameLor.Core.ClassExtensions.StringExtension.HasHttpsScheme( textBoxURL.Text)) {
					textBoxURL.Text = @"http://" + textBoxURL.Text;
				}
				// Built only to validate the text. Text that cannot be parsed throws
				// UriFormatException, which shows an error and leaves the dialog open.
				System.Uri uriTemp = new Uri( textBoxURL.Text);

				Url = textBoxURL.Text;
				DialogResult = DialogResult.OK;
				Close();
			} catch( System.UriFormatException) {
				Util.ShowMessage( this,
					ErrorMessages2.Error_WebArchive_InvalidURL,
					ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
			}
		}

		private void UrlInputForm_Load(object sender, System.EventArgs e)
		{
			// Gives the text box focus so typing can start at once, and Enter triggers OK through
			// AcceptButton.
			textBoxURL.Select();
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			//
			// Resources
			//
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UrlInputForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelChooseServer = new System.Windows.Forms.Label();
			this.labelOrTypeIn = new System.Windows.Forms.Label();
			this.textBoxURL = new System.Windows.Forms.TextBox();
			this.SuspendLayout();

			//
			// buttonOK
			//
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			//
			// labelChooseServer
			//
			resources.ApplyResources(this.labelChooseServer, "labelChooseServer");
			this.labelChooseServer.Name = "labelChooseServer";
			//
			// labelOrTypeIn
			//
			resources.ApplyResources(this.labelOrTypeIn, "labelOrTypeIn");
			this.labelOrTypeIn.Name = "labelOrTypeIn";
			//
			// textBoxURL
			//
			resources.ApplyResources(this.textBoxURL, "textBoxURL");
			this.textBoxURL.Name = "textBoxURL";
			//
			// UrlInputForm
			//
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.textBoxURL);
			this.Controls.Add(this.labelOrTypeIn);
			this.Controls.Add(this.labelChooseServer);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LocationSelection";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.UrlInputForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
