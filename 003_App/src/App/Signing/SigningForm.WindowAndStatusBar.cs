/*
 * Restores the form's saved position and size, shows informational status messages in the
 * secondary status label for 30 seconds, forwards rotation clicks to the active area tool, and
 * stores the visual signature awareness value. Each shown message is pushed onto a history stack
 * and makes the alert indicator visible. One shared timer clears the text when it fires.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using Logger = QuameLor.Core.Logging.Logger;

namespace App.Signing
{
	public partial class SigningForm : FormWithWait
	{
		private void RestoreWindowPosition()
		{
			if (AppSettings.LastPosition == null)
			{
				Logger.Log("Visual Signature Awareness ignores the last known position as it is stored in the server configuration.");
				return;
			}
			base.WindowState = FormWindowState.Normal;
			// Negative saved offsets are clamped to 0, so the window starts inside the saved
			// screen; with a screen left of 1920 and a rectangle left of -10, Left becomes 1920.
			base.Left = (AppSettings.LastPosition?.Screen?.Bounds.Left ?? 0) + Math.Max(0, AppSettings.LastPosition.Rectangle.Left);
			base.Top = (AppSettings.LastPosition?.Screen?.Bounds.Top ?? 0) + Math.Max(0, AppSettings.LastPosition.Rectangle.Top);
			// A width and height of -1 both mark a maximized window. Left and Top are set first so
			// that it maximizes on the saved screen.
			if (AppSettings.LastPosition.Rectangle.Width == -1 && AppSettings.LastPosition.Rectangle.Height == -1)
			{
				base.WindowState = FormWindowState.Maximized;
				return;
			}
			// The size is never restored below 800 by 600.
			base.Width = Math.Max(AppSettings.LastPosition?.Rectangle.Width ?? 0, 800);
			base.Height = Math.Max(AppSettings.LastPosition?.Rectangle.Height ?? 0, 600);
		}

		private bool TryShowStatusMessage(StatusMessageData message)
		{
			// Only an Asterisk icon with a lone OK button goes to the status bar; any other
			// message returns false.
			if (message.Icon == MessageBoxIcon.Asterisk && message.Buttons == MessageBoxButtons.OK)
			{
				statusMessageHistory.Push(message);
				alertIndicatorLabel.Visible = true;
				secondaryStatusLabel.Text = "Sent " + message.Date.ToString(Resources.Format_Time_HM) + " - " + message.Message.ToSingleLine();
				// The timer is created once, so the Tick handler is attached only once.
				if (messageTimer == null)
				{
					messageTimer = new Timer
					{
						Interval = 30000
					};
					messageTimer.Tick += (sender, e) => ClearStatusMessage();
				}
				else if (messageTimer.Enabled)
				{
					// Stopping before starting restarts the full 30-second countdown for each new
					// message.
					messageTimer.Stop();
				}
				messageTimer.Start();
				return true;
			}
			return false;
		}

		private void ClearStatusMessage()
		{
			object invokeResult = Invoke(new MethodInvoker(ClearStatusText));
			messageTimer?.Stop();
		}

		private void OnRotateCounterClockwiseClick(object sender, EventArgs e)
		{
			ActiveAreaTool?.RotateCounterClockwise();
		}

		private void OnRotateClockwiseClick(object sender, EventArgs e)
		{
			ActiveAreaTool?.RotateClockwise();
		}

		private void SetVisualSignatureAwareness(VisualSignatureAwareness awareness)
		{
			mVisSignAwareness = awareness;
		}

		private VisualSignatureAwareness GetVisualSignatureAwareness()
		{
			return mVisSignAwareness;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
