using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core.Properties;

namespace App.Signing
{
    /// <summary>
    /// Tells the user that the open document cannot be changed: its permissions (an owner
    /// password the user did not give) forbid it, or a certifying signature allows no changes.
    /// </summary>
    public class ReadOnlyNoticeDialog : Form
    {
        /// <param name="certified">True when a certifying signature forbids the change, false when
        /// the document's permissions do.</param>
        public ReadOnlyNoticeDialog(bool certified)
        {
            InitializeComponent();
            Text = Resources.Warning;
            iconBox.Image = SystemIcons.Warning.ToBitmap();
            // certified selects the signature text; otherwise the message is about the owner
            // password.
            messageLabel.Text = certified ? ErrorMessages2.Signature_MDP : Resources.Label_Protected_Owner;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label wraps at 316 px (MaximumSize height 0 leaves height free). CancelButton is
        /// also okButton, so Esc closes the dialog and returns OK as well.
        /// </summary>
        private void InitializeComponent()
        {
            iconBox = new PictureBox();
            messageLabel = new Label();
            okButton = new Button();
            ((ISupportInitialize)(iconBox)).BeginInit();
            SuspendLayout();

            iconBox.Location = new Point(12, 12);
            iconBox.Size = new Size(32, 32);
            iconBox.Name = "iconBox";
            iconBox.TabStop = false;

            messageLabel.AutoSize = true;
            messageLabel.Location = new Point(56, 14);
            messageLabel.MaximumSize = new Size(316, 0);
            messageLabel.Name = "messageLabel";

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(297, 74);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = Resources.BtnOK;
            okButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = okButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 111);
            Controls.Add(iconBox);
            Controls.Add(messageLabel);
            Controls.Add(okButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "ReadOnlyNoticeDialog";
            ((ISupportInitialize)(iconBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private PictureBox iconBox;
        private Label messageLabel;
        private Button okButton;
    }
}
