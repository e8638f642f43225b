/*
 * Shows a modal message box with a stock icon, a message and an optional read-only details box
 * that the user can show or hide. The constructor fills in the texts and the icon. Callers may
 * then change button captions and call ShowDialog, which picks the placement, stores the default
 * button and the details state, logs the message, shows the form and logs the result. The Load
 * handler makes the chosen buttons visible, centres them, focuses the default button and beeps.
 * Closing the form destroys the stock icon.
 */
using System;

using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace QuameLor.Core {
	public partial class DetailedMessageDlg : Form {
		/// <summary>
		/// Each value picks the visible buttons in Load; YesToAll and NoToAll return Retry and
		/// Ignore as their DialogResult.
		/// </summary>
		public enum DMButtons {
			OK,
			OKCancel,
			YesNo,
			YesNoAll,
			YesNoCancel
		};

		/// <summary>
		/// A default that names a button hidden by the chosen DMButtons set gives no focus at all.
		/// </summary>
		public enum DMDefaultButton {
			OK,
			Cancel,
			Yes,
			No
		}

		private DMButtons mButtons;
		private StockIcon mStockIcon;

		/// <summary>
		/// Null means OK; set in ShowDialog and read in Load.
		/// </summary>
		private DMDefaultButton? mDefaultButton;
		private bool mMakeSureToTop;
		/// <summary>
		/// Starts true so that ShowDialog's OpenDetails(false) really hides the box and sets the
		/// More caption.
		/// </summary>
		private bool mDetailsOpen = true;

		public DetailedMessageDlg(string msg, string title, string details, DMButtons buttons, MessageBoxIcon icon) {
			InitializeComponent();

			Text = title;
			messageLbl.Text = msg;
			// Null becomes empty, and bare newlines become CRLF so the multi-line TextBox breaks
			// lines.
			detailsTxt.Text = details == null ? string.Empty : details.Replace("\n", "\r\n");

			mButtons = buttons;
			// Destroyed in DetailedMessageDlg_FormClosing.
			mStockIcon = new StockIcon(icon, false);
			iconPctBox.Image = mStockIcon.GetImage();

			// With no details there is nothing to toggle.
			detailsBtn.Enabled = !string.IsNullOrEmpty(details);
		}

		/// <summary>
		/// Null or empty values are ignored, so the caption from resources stays.
		/// </summary>
		public string YesText {
			get { return yesBtn.Text; }
			set { if (!string.IsNullOrEmpty(value)) yesBtn.Text = value; }
		}

		public string YesToAllText {
			get { return yesToAllBtn.Text; }
			set { if (!string.IsNullOrEmpty(value)) yesToAllBtn.Text = value; }
		}

		public string NoText {
			get { return noBtn.Text; }
			set { if (!string.IsNullOrEmpty(value)) noBtn.Text = value; }
		}

		public string NoToAllText {
			get { return noToAllBtn.Text; }
			set { if (!string.IsNullOrEmpty(value)) noToAllBtn.Text = value; }
		}

		public string OKText {
			get { return OKBtn.Text; }
			set { if (!string.IsNullOrEmpty(value)) OKBtn.Text = value; }
		}

		public string CancelText {
			get { return cancelBtn.Text; }
			set { if (!string.IsNullOrEmpty(value)) cancelBtn.Text = value; }
		}

		private void detailsBtn_Click(object sender, EventArgs e) {
			OpenDetails(!mDetailsOpen);
		}

		/// <summary>
		/// Visibility and caption change only when the state flips, but the flag is always stored.
		/// </summary>
		private void OpenDetails(bool bOpen)
		{
		    if (bOpen)
		    {
		        if (!mDetailsOpen)
		        {
		            detailsTxt.Visible = true;
		            detailsBtn.Text = QuameLor.Core.Properties.Resources.DetailedMessage_Less;
		        }
		    }
		    else
		    {
		        if (mDetailsOpen)
		        {
		            detailsTxt.Visible = false;
                    detailsBtn.Text = QuameLor.Core.Properties.Resources.DetailedMessage_More;
                }
		    }
		    mDetailsOpen = bOpen;
		}

		private void DetailedMessageDlg_Load(object sender, EventArgs e) {
			if (mButtons == DMButtons.OK) {
				OKBtn.Visible = true;

				yesBtn.Visible = yesToAllBtn.Visible = false;
				noBtn.Visible = noToAllBtn.Visible = false;
				cancelBtn.Visible = false;
			} else if (mButtons == DMButtons.OKCancel) {
				OKBtn.Visible = cancelBtn.Visible = true;
				yesBtn.Visible = yesToAllBtn.Visible = noBtn.Visible = noToAllBtn.Visible = false;
			} else if (mButtons == DMButtons.YesNo) {
				OKBtn.Visible = cancelBtn.Visible = false;
				yesBtn.Visible = noBtn.Visible = true;
				yesToAllBtn.Visible = noToAllBtn.Visible = false;
			} else if (mButtons == DMButtons.YesNoAll) {
				OKBtn.Visible = cancelBtn.Visible = false;
				yesBtn.Visible = yesToAllBtn.Visible = true;
				noBtn.Visible = noToAllBtn.Visible = true;
			} else if (mButtons == DMButtons.YesNoCancel) {
				OKBtn.Visible = false;
				yesBtn.Visible = noBtn.Visible = cancelBtn.Visible = true;
				yesToAllBtn.Visible = noToAllBtn.Visible = false;
			}

			//center btns:
			buttonsPanel.Left = (bottomPanel.Width - buttonsPanel.Width) / 2;

			//default btn:
			if (!mDefaultButton.HasValue || mDefaultButton == DMDefaultButton.OK) {
				// Focus is set only on a visible button: with YesNo and no default, OK is hidden
				// and no button gets focus here.
				if (OKBtn.Visible) {
					OKBtn.Focus();
                    this.ActiveControl = OKBtn;
				}
			} else if (mDefaultButton == DMDefaultButton.Cancel) {
				if (cancelBtn.Visible) {
				    cancelBtn.Focus();
				    this.ActiveControl = cancelBtn;
				}
			} else if (mDefaultButton == DMDefaultButton.Yes) {
				if (yesBtn.Visible) {
				    yesBtn.Focus();
                    this.ActiveControl = yesBtn;
				}
			} else if (mDefaultButton == DMDefaultButton.No) {
				if (noBtn.Visible)
				{
				    noBtn.Focus();
				    this.ActiveControl = noBtn;
				}
			}

			// Set by ShowDialog when there is no usable owner.
			if (mMakeSureToTop)
				BringToFront();

			SystemSounds.Beep.Play();
		}

		private void DetailedMessageDlg_FormClosing(object sender, FormClosingEventArgs e) {
			if (mStockIcon != null) 
				mStockIcon.Destroy();
		}

		/// <summary>
		/// With no parent, or with a parent Form whose Left is negative, the dialog centres on
		/// screen, shows in the taskbar and is brought to front.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window parent, bool openDetails=false, DMDefaultButton? defaultButton = null) {
			var formParent = parent as Form;
			if (parent == null || (formParent != null && formParent.Left < 0)) {
				ShowInTaskbar = true;
				StartPosition = FormStartPosition.CenterScreen;
				mMakeSureToTop = true;
			}

			mDefaultButton = defaultButton;
			// Must run before the form is shown so the details box starts in the requested state.
			OpenDetails(openDetails);

			// The returned id pairs this entry with the result logged below.
			var logListId = Util.LogMessageStart(this.messageLbl.Text, this.Text, this.mButtons.ToString());

            //try to show the dlg, and if the driver app was closed - like closed by Windows - we might have problems showing a dlg...
		    if (parent == null || WindowUtils.IsWindow(parent.Handle))
		    {
                // Shown only while the parent handle is still a window.
                var result = base.ShowDialog(parent);
                Util.LogMessageResult(logListId, result);
                return result;
            }
		    else
		    {
                // The result is not logged on this path.
                return DialogResult.Cancel;
            }
		}

		#region Disposable
		/// <summary>
		/// The stock icon is freed in FormClosing, not here.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

        #endregion
    }
}
