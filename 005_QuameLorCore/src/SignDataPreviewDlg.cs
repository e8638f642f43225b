/*
 * Shows the given bytes, decoded as UTF-8, in a read-only textbox with a single close button.
 * Decoding happens once, in the constructor. If it throws, the error details appear in a
 * DetailedMessage owned by this form and the textbox stays empty; a null array also leaves it
 * empty.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using QuameLor.Core.Properties;

namespace QuameLor.Core
{
    /// <summary>
    /// A read-only dialog that shows the data about to be signed as text.
    /// </summary>
    public class SignDataPreviewDlg : Form
    {
        /// <summary>
        /// Constructor with the data to preview.
        /// </summary>
        /// <param name="data">The data to display, decoded as UTF-8.</param>
        public SignDataPreviewDlg(byte[] data)
        {
            InitializeComponent();

            if (data != null)
            {
                try
                {
                    this.dataTextBox.Text = System.Text.Encoding.UTF8.GetString(data);
                }
                catch (Exception err)
                {
                    DetailedMessage message = new DetailedMessage(
                        Resources.Error_SignDataPreview,
                        Resources.Error, 
                        err.ToString(),
                        DetailedMessage.DMButtons.OK,
                        MessageBoxIcon.Error);

                    // The constructor runs before the form is shown, so this message appears ahead
                    // of the preview itself.
                    message.ShowDialog(this);
                }
            }

            // Focuses the close button so that a key press dismisses the dialog; the button's
            // DialogResult is Cancel.
            this.closeButton.Select();
            this.closeButton.Focus();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SignDataPreviewDlg));
            this.dataTextBox = new TextBox();
            this.closeButton = new Button();
            this.infoLabel = new Label();
            this.SuspendLayout();
            // 
            // dataTextBox
            // 
            resources.ApplyResources(this.dataTextBox, "dataTextBox");
            this.dataTextBox.Name = "dataTextBox";
            this.dataTextBox.ReadOnly = true;
            // 
            // closeButton
            // 
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // infoLabel
            // 
            resources.ApplyResources(this.infoLabel, "infoLabel");
            this.infoLabel.Name = "infoLabel";
            // 
            // SignDataPreviewDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.dataTextBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SignDataPreviewDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private TextBox dataTextBox;
        private Button closeButton;
        private Label infoLabel;
    }
}
