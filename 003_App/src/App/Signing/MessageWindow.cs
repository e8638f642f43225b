using System.Drawing;
using System.Windows.Forms;

namespace App.Signing
{
    /// <summary>
    /// A small borderless status window that shows one line of text while the program works
    /// (Program.ShowStatusWindow).
    /// </summary>
    public class MessageWindow : Form
    {
        private Label messageLabel;

        public MessageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the text; null shows an empty line.
        /// </summary>
        public void SetMessage(string text)
        {
            messageLabel.Text = text ?? string.Empty;
        }

        private void InitializeComponent()
        {
            this.messageLabel = new Label();
            this.SuspendLayout();
            this.messageLabel.Dock = DockStyle.Fill;
            this.messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.messageLabel.Name = "messageLabel";
            this.ClientSize = new Size(360, 80);
            this.Controls.Add(this.messageLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Name = "MessageWindow";
            this.ResumeLayout(false);
        }
    }
}
