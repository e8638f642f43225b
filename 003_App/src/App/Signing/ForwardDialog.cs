using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// Writes and sends a data message through the data box: a new message, a reply or the
    /// forward of a message (the composer fills the subject, the recipient of a reply and the
    /// attached files, e.g. the downloaded ZFO of a forwarded message). After the dialog closes,
    /// Success tells that the message was sent and ReloginRequired that the data box session had
    /// expired.
    /// </summary>
    public class ForwardDialog : Form
    {
        /// <summary>The ISDS status code of an accepted request.</summary>
        private const string StatusOk = "0000";

        /// <summary>
        /// Null for a new message; the constructor then leaves the recipient, the subject and the
        /// list empty.
        /// </summary>
        private readonly MessageComposer composer;
        /// <summary>
        /// When null, Send stays disabled for the life of the dialog, because UpdateSendButton
        /// checks it first; OnSendWork calls it without a null check.
        /// </summary>
        private readonly IsdsClient client;

        /// <summary>The message was sent.</summary>
        public bool Success { get; private set; }

        /// <summary>ISDS refused the session; the caller logs in again.</summary>
        public bool ReloginRequired { get; private set; }

        /// <summary>
        /// A dialog for the data box the message list is logged in to; composer null writes a new
        /// message.
        /// </summary>
        public ForwardDialog(MessageComposer composer) : this(composer, MessageListForm.DataBoxService)
        {
        }

        public ForwardDialog(MessageComposer composer, IsdsClient client)
        {
            this.composer = composer;
            this.client = client;
            InitializeComponent();
            Text = ErrorMessages.MessageDetail_Label;
            if (composer != null)
            {
                subjectTextBox.Text = composer.Subject ?? string.Empty;
                if (composer.IsReply() && composer.Reply != null)
                {
                    // Only a reply with a Reply entry fills the recipient; a forward leaves it for
                    // the user to type.
                    recipientTextBox.Text = composer.Reply.DbId ?? string.Empty;
                    // A reply goes to the sender of the message; it may not be redirected.
                    recipientTextBox.ReadOnly = !composer.IsReplyAllowed;
                }
                if (composer.Attachments != null)
                {
                    // Null or empty paths from the composer are dropped; the rest still go through
                    // the duplicate check in AddAttachment.
                    foreach (string path in composer.Attachments.Where(p => !string.IsNullOrEmpty(p)))
                        AddAttachment(path);
                }
            }
            UpdateSendButton();
        }

        private void AddAttachment(string path)
        {
            // Paths compare without regard to case, so the same file picked twice with different
            // capitalisation is listed once; a file reached through two different paths still
            // appears twice.
            if (attachmentsListBox.Items.Cast<string>().Any(p => string.Equals(p, path, StringComparison.OrdinalIgnoreCase)))
                return;
            attachmentsListBox.Items.Add(path);
        }

        /// <summary>
        /// Sending needs a recipient box id (7 characters in ISDS), a subject and a file.
        /// </summary>
        private void UpdateSendButton()
        {
            // The id must be exactly 7 characters after trimming, and MaxLength caps the raw text
            // at 7, so any leading or trailing space leaves Send disabled. The IsBusy check keeps
            // a second send from starting while one runs.
            sendButton.Enabled = client != null
                && recipientTextBox.Text.Trim().Length == 7
                && subjectTextBox.Text.Trim().Length > 0
                && attachmentsListBox.Items.Count > 0
                && !sendWorker.IsBusy;
            removeButton.Enabled = attachmentsListBox.SelectedIndex >= 0 && !sendWorker.IsBusy;
        }

        private void OnFieldChanged(object sender, EventArgs e)
        {
            UpdateSendButton();
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                // The filter is a list of description|pattern pairs; the resource supplies only
                // the description.
                dialog.Filter = ErrorMessages2.FileDialog_All + "|*.*";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (string path in dialog.FileNames)
                    AddAttachment(path);
            }
            UpdateSendButton();
        }

        private void OnRemoveClick(object sender, EventArgs e)
        {
            if (attachmentsListBox.SelectedIndex >= 0)
                attachmentsListBox.Items.RemoveAt(attachmentsListBox.SelectedIndex);
            UpdateSendButton();
        }

        private void OnSendClick(object sender, EventArgs e)
        {
            // The worker gets a copy of the paths and the trimmed texts because it must not read
            // the controls from its own thread.
            string[] files = attachmentsListBox.Items.Cast<string>().ToArray();
            // Existence is checked only here; a file removed after this point is left to
            // CreateMessage.
            string missing = files.FirstOrDefault(f => !File.Exists(f));
            if (missing != null)
            {
                Util.ShowMessage(this, ErrorMessages2.Error_OpenFile_NotFound + Environment.NewLine + missing, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Cursor = Cursors.WaitCursor;
            recipientTextBox.Enabled = subjectTextBox.Enabled = addButton.Enabled = false;
            sendWorker.RunWorkerAsync(new object[] { recipientTextBox.Text.Trim(), subjectTextBox.Text.Trim(), files });
            // Called after RunWorkerAsync so that IsBusy is already true, which turns off Send and
            // Remove.
            UpdateSendButton();
        }

        private void OnSendWork(object sender, DoWorkEventArgs e)
        {
            object[] args = (object[])e.Argument;
            e.Result = client.CreateMessage((string)args[0], (string)args[1], null, (string[])args[2]);
        }

        private void OnSendCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor = Cursors.Default;
            recipientTextBox.Enabled = subjectTextBox.Enabled = addButton.Enabled = true;
            UpdateSendButton();

            if (e.Error != null)
            {
                Logger.Log("ForwardDialog: sending failed: " + e.Error, Logger.Verbosity.Normal);
                Util.ShowMessage(this, e.Error.Message, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            IMessageResult result = e.Result as IMessageResult;
            // Success needs both status 0000 and no Response object; a 0000 status that comes with
            // a Response falls through to the branches below.
            if (result != null && StatusOk.Equals(result.Status?.StatusCode) && result.Response == null)
            {
                Logger.Log("ForwardDialog: message sent, id " + result.messageId, Logger.Verbosity.Normal);
                Success = true;
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            // A SOAP fault in place of the reply means the session expired.
            if (result != null && result.HasValidResponse())
            {
                ReloginRequired = true;
                DialogResult = DialogResult.Abort;
                Close();
                return;
            }
            // The text shown prefers the error parsed from the Response, then the ISDS status
            // message, then a generic text.
            string message = result == null ? ErrorMessages.Error_FailedToGetResponse
                : result.Response != null ? result.GetErrorMessage(true)
                : (result.Status?.StatusMessage ?? ErrorMessages.Error_Unknown);
            Logger.Log("ForwardDialog: ISDS refused the message: " + message, Logger.Verbosity.Normal);
            Util.ShowMessage(this, message, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The message is either sent or not: the dialog stays open while it is on its way.
            if (sendWorker.IsBusy)
                e.Cancel = true;
            base.OnFormClosing(e);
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
            components = new Container();
            recipientLabel = new Label();
            recipientTextBox = new TextBox();
            subjectLabel = new Label();
            subjectTextBox = new TextBox();
            attachmentsListBox = new ListBox();
            addButton = new Button();
            removeButton = new Button();
            sendButton = new Button();
            cancelButton = new Button();
            sendWorker = new BackgroundWorker();
            SuspendLayout();

            recipientLabel.AutoSize = true;
            recipientLabel.Location = new Point(12, 15);
            recipientLabel.Name = "recipientLabel";
            recipientLabel.Text = ErrorMessages.Filter_CB_Person_Recipient;

            recipientTextBox.Location = new Point(120, 12);
            recipientTextBox.Size = new Size(120, 20);
            recipientTextBox.MaxLength = 7;
            recipientTextBox.Name = "recipientTextBox";
            recipientTextBox.TextChanged += OnFieldChanged;

            subjectLabel.AutoSize = true;
            subjectLabel.Location = new Point(12, 41);
            subjectLabel.Name = "subjectLabel";
            subjectLabel.Text = ErrorMessages.MessageDetail_Label;

            subjectTextBox.Location = new Point(120, 38);
            subjectTextBox.Size = new Size(392, 20);
            subjectTextBox.MaxLength = 255;
            subjectTextBox.Name = "subjectTextBox";
            subjectTextBox.TextChanged += OnFieldChanged;

            attachmentsListBox.Location = new Point(12, 70);
            attachmentsListBox.Size = new Size(400, 134);
            attachmentsListBox.HorizontalScrollbar = true;
            attachmentsListBox.Name = "attachmentsListBox";
            attachmentsListBox.SelectedIndexChanged += OnFieldChanged;

            addButton.Location = new Point(418, 70);
            addButton.Size = new Size(94, 25);
            addButton.Name = "addButton";
            addButton.Text = "+";
            addButton.Click += OnAddClick;

            removeButton.Location = new Point(418, 101);
            removeButton.Size = new Size(94, 25);
            removeButton.Name = "removeButton";
            removeButton.Text = "-";
            removeButton.Click += OnRemoveClick;

            sendButton.Location = new Point(356, 216);
            sendButton.Size = new Size(75, 25);
            sendButton.Name = "sendButton";
            sendButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            sendButton.Click += OnSendClick;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(437, 216);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;

            sendWorker.DoWork += OnSendWork;
            sendWorker.RunWorkerCompleted += OnSendCompleted;

            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(524, 253);
            Controls.Add(recipientLabel);
            Controls.Add(recipientTextBox);
            Controls.Add(subjectLabel);
            Controls.Add(subjectTextBox);
            Controls.Add(attachmentsListBox);
            Controls.Add(addButton);
            Controls.Add(removeButton);
            Controls.Add(sendButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "ForwardDialog";
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private Label recipientLabel;
        private TextBox recipientTextBox;
        private Label subjectLabel;
        private TextBox subjectTextBox;
        private ListBox attachmentsListBox;
        private Button addButton;
        private Button removeButton;
        private Button sendButton;
        private Button cancelButton;
        private BackgroundWorker sendWorker;
    }
}
