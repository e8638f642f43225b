using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core.Properties;

namespace App.Signing
{
    /// <summary>
    /// Warns that the change about to be made breaks the document's PDF/A conformance; OK goes on
    /// with it, Cancel leaves the document as it is.
    /// </summary>
    public class ConformanceWarningDialog : Form
    {
        /// <summary>
        /// OK and Cancel close the dialog through their DialogResult, and Enter and Esc act as
        /// them. A caller should go on with the change only when ShowDialog returns OK.
        /// </summary>
        public ConformanceWarningDialog()
        {
            InitializeComponent();
            Text = Resources.Warning;
            iconBox.Image = SystemIcons.Warning.ToBitmap();
            messageLabel.Text = Resources.Warning_ActionWillBreachPDFA;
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
            iconBox = new PictureBox();
            messageLabel = new Label();
            okButton = new Button();
            cancelButton = new Button();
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
            okButton.Location = new Point(216, 74);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = Resources.BtnContinue;
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(297, 74);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = Resources.BtnCancel;
            cancelButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 111);
            Controls.Add(iconBox);
            Controls.Add(messageLabel);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "ConformanceWarningDialog";
            ((ISupportInitialize)(iconBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private PictureBox iconBox;
        private Label messageLabel;
        private Button okButton;
        private Button cancelButton;
    }
}
