using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Signing
{
    /// <summary>
    /// Asks where in SharePoint the signed file goes (the folder URL and the file name) and as
    /// whom (login and password). The caller fills the fields before showing it and reads them
    /// back after OK.
    /// </summary>
    public class SharePointUploadDialog : Form
    {
        public SharePointUploadDialog()
        {
            InitializeComponent();
            Text = ErrorMessages2.WebAPI_Uploading_Document;
            // Runs with all fields empty, so OK starts disabled. The caller's later setters raise
            // TextChanged, which re-evaluates it.
            UpdateOkButton();
        }

        /// <summary>The absolute URL of the library folder, ending with "/".</summary>
        public string FolderUrl
        {
            get
            {
                string url = folderTextBox.Text.Trim();
                return url.Length == 0 || url.EndsWith("/") ? url : url + "/";
            }
            // null is stored as empty, so the getters never return null.
            set { folderTextBox.Text = value ?? string.Empty; }
        }

        public string FileName
        {
            get { return fileNameTextBox.Text.Trim(); }
            set { fileNameTextBox.Text = value ?? string.Empty; }
        }

        public string UserName
        {
            get { return userTextBox.Text.Trim(); }
            set { userTextBox.Text = value ?? string.Empty; }
        }

        public string Password
        {
            // Not trimmed: leading and trailing spaces count as part of the password.
            get { return passwordTextBox.Text; }
            set { passwordTextBox.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// OK needs an absolute http(s) folder URL and a file name.
        /// </summary>
        private void UpdateOkButton()
        {
            Uri folder;
            // Relative text fails TryCreate, and absolute URIs with other schemes (file, ftp) are
            // refused.
            okButton.Enabled = Uri.TryCreate(FolderUrl, UriKind.Absolute, out folder)
                && (folder.Scheme == Uri.UriSchemeHttp || folder.Scheme == Uri.UriSchemeHttps)
                && FileName.Length > 0;
        }

        /// <summary>
        /// Wired only to the folder and file-name boxes; login and password never change whether OK
        /// is enabled.
        /// </summary>
        private void OnFieldChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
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
            folderLabel = new Label();
            folderTextBox = new TextBox();
            fileNameLabel = new Label();
            fileNameTextBox = new TextBox();
            userLabel = new Label();
            userTextBox = new TextBox();
            passwordLabel = new Label();
            passwordTextBox = new TextBox();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            folderLabel.AutoSize = true;
            folderLabel.Location = new Point(12, 15);
            folderLabel.Name = "folderLabel";
            folderLabel.Text = "URL";

            folderTextBox.Location = new Point(120, 12);
            folderTextBox.Size = new Size(340, 20);
            folderTextBox.Name = "folderTextBox";
            folderTextBox.TextChanged += OnFieldChanged;

            fileNameLabel.AutoSize = true;
            fileNameLabel.Location = new Point(12, 41);
            fileNameLabel.Name = "fileNameLabel";
            fileNameLabel.Text = ErrorMessages2.Default_FileName;

            fileNameTextBox.Location = new Point(120, 38);
            fileNameTextBox.Size = new Size(340, 20);
            fileNameTextBox.Name = "fileNameTextBox";
            fileNameTextBox.TextChanged += OnFieldChanged;

            userLabel.AutoSize = true;
            userLabel.Location = new Point(12, 75);
            userLabel.Name = "userLabel";
            userLabel.Text = QuameLor.Core.Properties.Resources.Username;

            userTextBox.Location = new Point(120, 72);
            userTextBox.Size = new Size(200, 20);
            userTextBox.Name = "userTextBox";

            passwordLabel.AutoSize = true;
            passwordLabel.Location = new Point(12, 101);
            passwordLabel.Name = "passwordLabel";
            passwordLabel.Text = QuameLor.Core.Properties.Resources.PasswordDlg_Label_Default;

            passwordTextBox.Location = new Point(120, 98);
            passwordTextBox.Size = new Size(200, 20);
            passwordTextBox.Name = "passwordTextBox";
            passwordTextBox.UseSystemPasswordChar = true;

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(304, 134);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(385, 134);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;
            cancelButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(472, 171);
            Controls.Add(folderLabel);
            Controls.Add(folderTextBox);
            Controls.Add(fileNameLabel);
            Controls.Add(fileNameTextBox);
            Controls.Add(userLabel);
            Controls.Add(userTextBox);
            Controls.Add(passwordLabel);
            Controls.Add(passwordTextBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SharePointUploadDialog";
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private Label folderLabel;
        private TextBox folderTextBox;
        private Label fileNameLabel;
        private TextBox fileNameTextBox;
        private Label userLabel;
        private TextBox userTextBox;
        private Label passwordLabel;
        private TextBox passwordTextBox;
        private Button okButton;
        private Button cancelButton;
    }
}
