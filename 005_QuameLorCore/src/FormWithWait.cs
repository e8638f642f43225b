#nullable enable

using System;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core.Properties;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    /// <summary>
    /// Represents a form with a panel to block the UI while a background operation is running.
    /// </summary>
    public class FormWithWait : Form
    {
        protected WaitDlg? mWaitDlg;
        private bool isCanceled;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FormWithWait() { }

        /// <summary>
        /// Begins the "wait" state. Shows the "wait" cursor and wait panel.
        /// </summary>
        /// <param name="msg">Optional. The message to display on the wait panel. Default: "In progress, please wait...".</param>
        /// <param name="bShowCancel">True to show the cancel waiting button; otherwise, false.</param>
        /// <param name="onCancel">Optional. Action to perform when user interrupts wait panel. A result of true = OK to cancel the wait operation.</param>
        public virtual void BeginWaiting(string? msg = null, bool bShowCancel = true, Func<bool>? onCancel = null)
        {
            Cursor = Cursors.WaitCursor;

            ShowWaitPanel(bShowCancel, msg, onCancel);
        }

        /// <summary>
        /// Ends the "wait" state. Hides the cursor and wait panel.
        /// </summary>
        public virtual void EndWaiting()
        {
            HideWaitPanel();

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Shows the wait panel. Should be called from the MAIN thread.
        /// </summary>
        /// <param name="bShowCancel">True to show the cancel waiting button; otherwise, false.</param>
        /// <param name="text">Friendly messages</param>
        /// <param name="onCancel">Optional. Action to invoke when Cancel button is clicked.</param>
        protected void ShowWaitPanel(bool bShowCancel, string? text, Func<bool>? onCancel = null)
        {
            // Make sure only 1 wait dialog exists.

            if (mWaitDlg != null)
            {
                // Closing a previous dialog with Cancel keeps a second BeginWaiting from leaving
                // an orphaned dialog on screen; only one instance is tracked in mWaitDlg.
                mWaitDlg.DialogResult = DialogResult.Cancel;
                mWaitDlg.Close();
            }

            var txt = string.IsNullOrEmpty(text) ? Resources.PanelWait_InProgress : text;

            mWaitDlg = new WaitDlg(txt, bShowCancel, 0);

            // The handler runs when the user cancels. With no onCancel, or when it returns false,
            // the wait state stays as it is.
            mWaitDlg.onCanceledHandler = () =>
            {
                if (onCancel != null)
                {
                    if (onCancel() == true)
                    {
                        // Set before EndWaiting so that HideWaitPanel closes the dialog with
                        // DialogResult.Cancel instead of OK.
                        isCanceled = true;
                        EndWaiting();
                    }
                }
            };
            // Passing this as owner keeps the dialog above the form. It is shown modeless so the
            // caller's background work can go on.
            mWaitDlg.Show(this);
            // Centering only takes effect after Show, because CenterWaitDialog skips a dialog that
            // is not yet visible.
            CenterWaitDialog();
        }

        /// <summary>
        /// Hides the wait panel from view.
        /// </summary>
        protected void HideWaitPanel()
        {
            if (mWaitDlg != null)
            {
                // The result records whether the wait ended by a user cancel or by normal
                // completion.
                mWaitDlg.DialogResult = isCanceled ? DialogResult.Cancel : DialogResult.OK;
                mWaitDlg.Close();
                mWaitDlg = null;
            }
            else
            {
                Logger.Log("HideWaitPanel - _WaitDlg==null", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Centers the wait dialog on this form, or on its monitor when the form is minimized.
        /// </summary>
        protected void CenterWaitDialog()
        {
            if (mWaitDlg != null && mWaitDlg.Visible)
            {
                if (WindowState == FormWindowState.Minimized)
                {
                    // Center it in the monitor holding the wait dialog.
                    Rectangle monitorBounds = Screen.GetBounds(mWaitDlg);
                    // Left and Top are taken relative to the monitor's origin, so on a secondary
                    // monitor the dialog may not land on that monitor.
                    mWaitDlg.Left = (monitorBounds.Width - mWaitDlg.Width) / 2;
                    mWaitDlg.Top = (monitorBounds.Height - mWaitDlg.Height) / 2;
                }
                else
                {
                    // Center it in this form
                    mWaitDlg.Left = Left + (Width - mWaitDlg.Width) / 2;
                    mWaitDlg.Top = Top + (Height - mWaitDlg.Height) / 2;
                }
            }
        }

        /// <summary>
        /// Updates the message on the wait dialog. 
        /// </summary>
        public void UpdateWaitMessage(string msg)
        {
            if (mWaitDlg != null)
            {
                if (mWaitDlg.InvokeRequired)
                {
                    // Marshals to the dialog's UI thread so that worker threads can update the
                    // message. An empty msg falls back to the default text.
                    mWaitDlg.Invoke(new MethodInvoker(() => mWaitDlg!.UpdateWaitMsg(string.IsNullOrEmpty(msg) ? Resources.PanelWait_InProgress : msg)));
                }
                else
                {
                    // Wait panel called from main-thread has exclusive access to the UI thread.
                    mWaitDlg.UpdateWaitMsg(string.IsNullOrEmpty(msg) ? Resources.PanelWait_InProgress : msg);
                }
            }
        }

        /// <summary>
        /// Gets a Boolean indicating whether the app is performing a wait operation.
        /// </summary>
        /// <returns>True if a wait operation in progress; otherwise, false.</returns>
        public bool IsWaiting()
        {
            // A dialog that exists but is hidden does not count as waiting.
            return mWaitDlg == null ? false : mWaitDlg.Visible;
        }

        /// <summary>
        /// Cancels the "wait" state from an external source.
        /// </summary>
        public void CancelWaiting()
        {
            if (mWaitDlg == null)
                return;

            // Runs the same path as the cancel button, so onCancel still decides whether the wait
            // actually ends.
            mWaitDlg?.onCanceledHandler();
        }
    }
}
