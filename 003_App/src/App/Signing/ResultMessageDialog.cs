using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Signing
{
    /// <summary>
    /// Shows the summary of an operation (e.g. the result of sealing) as read-only text that can
    /// be scrolled and copied.
    /// </summary>
    public class ResultMessageDialog : Form
    {
        /// <param name="message">The summary; null shows an empty box.</param>
        public ResultMessageDialog(string message)
        {
            InitializeComponent();
            Text = ErrorMessages2.Information;
            // Lines may come with bare "\n"; the text box shows line breaks only for "\r\n".
            messageTextBox.Text = (message ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "\r\n");
            // Puts the caret at the start so the text is not shown selected when the box takes
            // focus.
            messageTextBox.Select(0, 0);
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
            messageTextBox = new TextBox();
            okButton = new Button();
            SuspendLayout();

            messageTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            messageTextBox.Location = new Point(12, 12);
            messageTextBox.Multiline = true;
            messageTextBox.ReadOnly = true;
            messageTextBox.ScrollBars = ScrollBars.Both;
            messageTextBox.WordWrap = false;
            messageTextBox.Size = new Size(460, 240);
            messageTextBox.Name = "messageTextBox";

            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(397, 264);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            okButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = okButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(484, 301);
            Controls.Add(messageTextBox);
            Controls.Add(okButton);
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "ResultMessageDialog";
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private TextBox messageTextBox;
        private Button okButton;
    }
}
