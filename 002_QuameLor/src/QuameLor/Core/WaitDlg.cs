using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// Small modeless "please wait" window shown over a form while background work runs
    /// (FormWithWait.ShowWaitPanel, Util.DisplayWaitDialog): a message, a progress bar and an
    /// optional Cancel button that calls <see cref="onCanceledHandler"/>.
    /// </summary>
    public class WaitDlg : Form
    {
        /// <summary>
        /// Called when the user presses Cancel (or FormWithWait.CancelWaiting calls it). The owner
        /// decides there whether the wait really ends.
        /// </summary>
        public Action onCanceledHandler;

        private readonly Label messageLabel;
        private readonly ProgressBar progressBar;
        private readonly Button cancelButton;

        /// <summary>
        /// Creates the dialog.
        /// </summary>
        /// <param name="msg">Message shown to the user.</param>
        /// <param name="showCancel">True to show the Cancel button.</param>
        /// <param name="progress">Progress in percent; 0 shows an indeterminate (marquee) bar.</param>
        public WaitDlg(string msg, bool showCancel, int progress = 0)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(360, showCancel ? 118 : 84);
            Text = string.Empty;

            messageLabel = new Label
            {
                AutoEllipsis = true,
                Location = new Point(12, 12),
                Size = new Size(336, 32),
                TextAlign = ContentAlignment.MiddleLeft,
                Text = msg ?? string.Empty
            };

            progressBar = new ProgressBar
            {
                Location = new Point(12, 50),
                Size = new Size(336, 20),
                Minimum = 0,
                Maximum = 100
            };
            if (progress > 0)
            {
                progressBar.Style = ProgressBarStyle.Continuous;
                progressBar.Value = Math.Min(progress, 100);
            }
            else
            {
                progressBar.Style = ProgressBarStyle.Marquee;
                progressBar.MarqueeAnimationSpeed = 30;
            }

            cancelButton = new Button
            {
                Location = new Point(273, 80),
                Size = new Size(75, 27),
                Text = Properties.Resources.BtnCancel,
                Visible = showCancel,
                UseVisualStyleBackColor = true
            };
            cancelButton.Click += OnCancelClick;

            Controls.Add(messageLabel);
            Controls.Add(progressBar);
            Controls.Add(cancelButton);
        }

        /// <summary>
        /// Replaces the shown message; must run on the dialog's UI thread.
        /// </summary>
        public void UpdateWaitMsg(string msg)
        {
            messageLabel.Text = msg ?? string.Empty;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            onCanceledHandler?.Invoke();
        }
    }
}
