/*
 * A modal Windows Forms dialog that asks for a password in one of four modes: an encrypted
 * document, a document with an owner password, a Bluetooth remote certificate, or a general prompt
 * with caller-supplied text. The constructor stores the mode and sorts its string arguments into
 * fields. The Load handler later turns those fields into the window title and message, so a caller
 * can still set DisplayName after construction and before showing the dialog. OK copies the typed
 * text into Password and closes with DialogResult.OK. Cancel closes with DialogResult.Cancel.
 */
using System;
using QuameLor.Core.Properties;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace QuameLor.Core
{
    public class PasswordDlg : Form
    {
        #region Private
        /// <summary>
        /// Set only in BluetoothRemoteCertificate mode; in the other modes it stays empty.
        /// </summary>
        private string m_RemoteCertHash = "";
        /// <summary>
        /// These three are set only in General mode, where a blank argument falls back to a
        /// resource default, so none of them is null when Load reads it.
        /// </summary>
        private string m_GeneralTitle;
        private string m_GeneralMessage;
        private string m_GeneralLabel;
        #endregion

        #region Public
        /// <summary>
        /// The entered password
        /// </summary>
        public string Password;

        /// <summary>
        /// The displayed document file name
        /// </summary>
        public string File;

        /// <summary>
        /// Explicit document/file name for display purposes only
        /// </summary>
        public string DisplayName;

        public enum PasswordDlgMode
        {
            Document,
            DocumentWithOwnerPassword,
            BluetoothRemoteCertificate,
            General
        };
        public PasswordDlgMode DialogMode;

        /// <summary>
        /// Constructor for password dialog
        /// </summary>
        /// <param name="mode">Dialog mode</param>
        /// <param name="param">Document modes: document file name; remote certificate mode: certificate thumbprint; general mode: title, message and label</param>
        public PasswordDlg(PasswordDlgMode mode, params string[] param)
        {
            InitializeComponent();

            Password = "";
            DialogMode = mode;
            // A missing or null argument list becomes empty strings. For example, General mode
            // with the single argument "Unlock" gets param1 and param2 as "", so the message and
            // label use their defaults.
            var param0 = param == null || param.Length == 0 ? String.Empty : param[0];
            var param1 = param == null || param.Length <= 1 ? String.Empty : param[1];
            var param2 = param == null || param.Length <= 2 ? String.Empty : param[2];

            switch (mode)
            {
                case PasswordDlgMode.Document:
                    File = param0;
                    break;
                case PasswordDlgMode.DocumentWithOwnerPassword:
                    File = param0;
                    break;
                case PasswordDlgMode.BluetoothRemoteCertificate:
                    m_RemoteCertHash = param0;
                    break;
                case PasswordDlgMode.General:
                    // IsNullOrWhiteSpace means an argument of only spaces also falls back to the
                    // default.
                    m_GeneralTitle = String.IsNullOrWhiteSpace(param0) ? Resources.PasswordDlg_Title_General : param0;
                    m_GeneralMessage = String.IsNullOrWhiteSpace(param1) ? Resources.PasswordDlg_Message_General : param1;
                    m_GeneralLabel = String.IsNullOrWhiteSpace(param2) ? Resources.PasswordDlg_Label_Default : param2;
                    break;
            }
        }
        #endregion

        #region Events
        private void okBtn_Click(object sender, EventArgs e)
        {
            // Password is written only here. Closing any other way leaves the "" set in the
            // constructor.
            Password = passwordTbx.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void PasswordDlg_Load(object sender, EventArgs e)
        {
            // Clears the box and moves focus to it. The Shown handler repeats these steps once the
            // window is visible.
            passwordTbx.Text = "";
            passwordTbx.SelectAll();
            var result = passwordTbx.Focus();

            switch (DialogMode)
            {
                case PasswordDlgMode.Document:
                    {
                        this.Text = Resources.PasswordDlg_Title_Document;
                        // DisplayName wins over File. If DisplayName is empty and File is a path,
                        // only the name from Util.ExtractFileName is shown, wrapped in curly
                        // quotes. If both are empty, the message is formatted with "".
                        string p = !string.IsNullOrEmpty(DisplayName)
                                        ? "“" + DisplayName + "”"
                                        : !string.IsNullOrEmpty(File)
                                            ? "“" + Util.ExtractFileName(File, true, "") + "”"
                                            : "";
                        messageLabel.Text = string.Format(Resources.Label_Protected, p);
                    }
                    break;
                case PasswordDlgMode.DocumentWithOwnerPassword:
                    this.Text = Resources.PasswordDlg_Title_Document;
                    messageLabel.Text = Resources.Label_Protected_Owner;
                    break;
                case PasswordDlgMode.BluetoothRemoteCertificate:
                    this.Text = Resources.PasswordDlg_Title_RemoteCertificate;
                    // The device name comes from the registered callback when one exists,
                    // otherwise it is "".
                    messageLabel.Text = string.Format(Resources.PasswordDlg_Message_RemoteCertificate, 
                            m_RemoteCertHash, 
                            Callbacks.OnBTGetDeviceName == null ? "" : Callbacks.OnBTGetDeviceName());
                    break;
                case PasswordDlgMode.General:
                    // Only General mode replaces the password label; the other modes keep the
                    // designer text.
                    this.Text = m_GeneralTitle;
                    messageLabel.Text = m_GeneralMessage;
                    passwordLabel.Text = m_GeneralLabel;
                    break;
            }
        }

        private void PasswordDlg_Shown(object sender, EventArgs e)
        {
            this.Activate();
            passwordTbx.Text = "";
            passwordTbx.SelectAll();
            passwordTbx.Focus();
            // The warning starts from the key state at the moment the dialog appears; after that,
            // KeyUp updates it.
            capsLockPanel.Visible = Control.IsKeyLocked(Keys.CapsLock);
        }

        private void PasswordDlg_KeyUp(object sender, KeyEventArgs e)
        {
            // This handler is attached to both the form and the text box. Only the Caps Lock key
            // refreshes the panel; other keys leave it as it is.
            if (e.KeyCode == Keys.CapsLock)
            {
                capsLockPanel.Visible = Control.IsKeyLocked(Keys.CapsLock);
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not when called from
            // a finalizer.
            if(disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordDlg));
			this.messageLabel = new System.Windows.Forms.Label();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTbx = new System.Windows.Forms.TextBox();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.capsLockPictureBox = new System.Windows.Forms.PictureBox();
			this.capsLockLabel = new System.Windows.Forms.Label();
			this.capsLockPanel = new System.Windows.Forms.FlowLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.capsLockPictureBox)).BeginInit();
			this.capsLockPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.messageLabel, "label1");
			this.messageLabel.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.passwordLabel, "label2");
			this.passwordLabel.Name = "label2";
			// 
			// passwordTbx
			// 
			resources.ApplyResources(this.passwordTbx, "passwordTbx");
			this.passwordTbx.Name = "passwordTbx";
			this.passwordTbx.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PasswordDlg_KeyUp);
			// 
			// okBtn
			// 
			resources.ApplyResources(this.okBtn, "okBtn");
			this.okBtn.Name = "okBtn";
			this.okBtn.UseVisualStyleBackColor = true;
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// cancelBtn
			// 
			resources.ApplyResources(this.cancelBtn, "cancelBtn");
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.UseVisualStyleBackColor = true;
			// 
			// capsLockPictureBox
			// 
			resources.ApplyResources(this.capsLockPictureBox, "message_15");
			this.capsLockPictureBox.Name = "message_15";
			this.capsLockPictureBox.TabStop = false;
			// 
			// capsLockLabel
			// 
			resources.ApplyResources(this.capsLockLabel, "message_16");
			this.capsLockLabel.Name = "message_16";
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.capsLockPanel, "flowLayoutPanel1");
			this.capsLockPanel.Controls.Add(this.capsLockLabel);
			this.capsLockPanel.Controls.Add(this.capsLockPictureBox);
			this.capsLockPanel.Name = "flowLayoutPanel1";
			// 
			// PasswordDlg
			// 
			this.AcceptButton = this.okBtn;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelBtn;
			this.Controls.Add(this.capsLockPanel);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.passwordTbx);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.messageLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PasswordDlg";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.PasswordDlg_Load);
			this.Shown += new System.EventHandler(this.PasswordDlg_Shown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PasswordDlg_KeyUp);
			((System.ComponentModel.ISupportInitialize)(this.capsLockPictureBox)).EndInit();
			this.capsLockPanel.ResumeLayout(false);
			this.capsLockPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox passwordTbx;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.PictureBox capsLockPictureBox;
		private System.Windows.Forms.Label capsLockLabel;
		private System.Windows.Forms.FlowLayoutPanel capsLockPanel;
		#endregion
    }
}
