/*
 * Dialog that collects a report on one message and submits it through
 * IsdsClient.SendInfoRequestAsync. Submitting disables the inputs and starts the wait display.
 * SuspMessageSubmited, passed as the callback, re-enables them, ends waiting and shows the
 * outcome, and one of its branches closes the dialog with DialogResult.OK. The public properties
 * read the controls directly, so they return whatever the form holds at that moment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace App.Signing {
    public class SuspiciousMessageReportForm : QuameLor.Core.FormWithWait {
        /// <summary>
        /// With no client, Submit does nothing and the dialog stays open.
        /// </summary>
        private IsdsClient signer = null;

        public SuspiciousMessageReportForm(MessageRecord message, IsdsClient signer) {
            InitializeComponent();
            string environmentHost = IsdsClient.GetEnvironmentHost();
            if (!String.IsNullOrEmpty(environmentHost))
                this.Text = this.Text + " - " + environmentHost + StringTable.GetString2(6914);

            this.signer = signer;

            // message must not be null, since DmID is read without a null check.
            this.MessageID = message.DmID;
            this.labelObject.Text = QuameLor.Core.Util.StringOrEmpty(message?.DmAnnotation);

            this.textBoxFullName.Text = QuameLor.Core.Util.StringOrEmpty(signer?.PendingOperation?.GetDescription());
        }

        public string MessageID { get; private set; }
        /// <summary>
        /// Property names differ from control names: Details reads textBoxFullName, Contact
        /// textBoxPosition, Sender textBoxPersonnelNumber, Notes textBoxSubdivision, and
        /// AllowContact checkBoxSendProtocol, which starts checked.
        /// </summary>
        public string Details { get { return this.textBoxFullName.Text; } }
        public string Contact { get { return this.textBoxPosition.Text; } }
        public string Sender { get { return this.textBoxPersonnelNumber.Text; } }
        public string Notes { get { return this.textBoxSubdivision.Text; } }
        public bool AllowContact { get { return this.checkBoxSendProtocol.Checked; } }

        private void buttonSubmit_Click(object sender, EventArgs e) {
            if (this.signer == null)
                return;
            // Cancel is disabled as well until the callback re-enables everything.
            SetControlEnabled(false);
            this.BeginWaiting();
            this.signer.SendInfoRequestAsync(
                this.MessageID, this.AllowContact,
                this.Details, this.Contact, this.Sender, this.Notes,
                this.SuspMessageSubmited);
        }

        /// <summary>
        /// Toggles only controls directly in this.Controls, not nested ones; here that covers every
        /// text box, the check box and both buttons.
        /// </summary>
        private void SetControlEnabled(bool enabled) {
            foreach (System.Windows.Forms.Control control in this.Controls) {
                if (control is TextBox || control is CheckBox || control is Button)
                    control.Enabled = enabled;
            }
        }

        /// <summary>
        /// Clears the selection in the prefilled box so its text is not shown highlighted, and
        /// moves focus to textBoxSubdivision (Notes).
        /// </summary>
        private void SuspMessageConfirmDialog_Load(object sender, EventArgs e) {
            this.textBoxFullName.SelectionStart = 0;
            this.textBoxFullName.SelectionLength = 0;

            this.textBoxSubdivision.Select();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuspiciousMessageReportForm));
            this.labelMessage = new System.Windows.Forms.Label();
            this.labelObjectTitle = new System.Windows.Forms.Label();
            this.labelObject = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxFullName = new System.Windows.Forms.TextBox();
            this.labelFullName = new System.Windows.Forms.Label();
            this.textBoxPosition = new System.Windows.Forms.TextBox();
            this.labelPosition = new System.Windows.Forms.Label();
            this.textBoxPersonnelNumber = new System.Windows.Forms.TextBox();
            this.labelPersonnelNumber = new System.Windows.Forms.Label();
            this.textBoxSubdivision = new System.Windows.Forms.TextBox();
            this.labelSubdivision = new System.Windows.Forms.Label();
            this.buttonSubmit = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxSendProtocol = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // labelObjectTitle
            // 
            resources.ApplyResources(this.labelObjectTitle, "labelObjectTitle");
            this.labelObjectTitle.Name = "labelObjectTitle";
            // 
            // labelObject
            // 
            resources.ApplyResources(this.labelObject, "labelObject");
            this.labelObject.AutoEllipsis = true;
            this.labelObject.Name = "labelObject";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // textBoxFullName
            // 
            resources.ApplyResources(this.textBoxFullName, "textBoxFullName");
            this.textBoxFullName.Name = "textBoxFullName";
            // 
            // labelFullName
            // 
            resources.ApplyResources(this.labelFullName, "labelFullName");
            this.labelFullName.Name = "labelFullName";
            // 
            // textBoxPosition
            // 
            resources.ApplyResources(this.textBoxPosition, "textBoxPosition");
            this.textBoxPosition.Name = "textBoxPosition";
            // 
            // labelPosition
            // 
            resources.ApplyResources(this.labelPosition, "labelPosition");
            this.labelPosition.Name = "labelPosition";
            // 
            // textBoxPersonnelNumber
            // 
            resources.ApplyResources(this.textBoxPersonnelNumber, "textBoxPersonnelNumber");
            this.textBoxPersonnelNumber.Name = "textBoxPersonnelNumber";
            // 
            // labelPersonnelNumber
            // 
            resources.ApplyResources(this.labelPersonnelNumber, "labelPersonnelNumber");
            this.labelPersonnelNumber.Name = "labelPersonnelNumber";
            // 
            // textBoxSubdivision
            // 
            resources.ApplyResources(this.textBoxSubdivision, "textBoxSubdivision");
            this.textBoxSubdivision.Name = "textBoxSubdivision";
            // 
            // labelSubdivision
            // 
            resources.ApplyResources(this.labelSubdivision, "labelSubdivision");
            this.labelSubdivision.Name = "labelSubdivision";
            // 
            // buttonSubmit
            // 
            resources.ApplyResources(this.buttonSubmit, "buttonSubmit");
            this.buttonSubmit.Name = "buttonSubmit";
            this.buttonSubmit.UseVisualStyleBackColor = true;
            this.buttonSubmit.Click += new System.EventHandler(this.buttonSubmit_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxSendProtocol
            // 
            resources.ApplyResources(this.checkBoxSendProtocol, "checkBoxSendProtocol");
            this.checkBoxSendProtocol.Checked = true;
            this.checkBoxSendProtocol.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSendProtocol.Name = "checkBoxSendProtocol";
            this.checkBoxSendProtocol.UseVisualStyleBackColor = true;
            // 
            // SuspMessageConfirmDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxSendProtocol);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSubmit);
            this.Controls.Add(this.labelSubdivision);
            this.Controls.Add(this.textBoxSubdivision);
            this.Controls.Add(this.labelPersonnelNumber);
            this.Controls.Add(this.textBoxPersonnelNumber);
            this.Controls.Add(this.labelPosition);
            this.Controls.Add(this.textBoxPosition);
            this.Controls.Add(this.labelFullName);
            this.Controls.Add(this.textBoxFullName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelObject);
            this.Controls.Add(this.labelObjectTitle);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SuspMessageConfirmDialog";
            this.Load += new System.EventHandler(this.SuspMessageConfirmDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private Label labelMessage;
        private Label labelObjectTitle;
        private Label labelObject;
        private Label label3;
        /// <summary>
        /// Filled in the constructor from the pending operation's description and read back as
        /// Details.
        /// </summary>
        private TextBox textBoxFullName;
        private Label labelFullName;
        private TextBox textBoxPosition;
        private Label labelPosition;
        private TextBox textBoxPersonnelNumber;
        private Label labelPersonnelNumber;
        private TextBox textBoxSubdivision;
        private Label labelSubdivision;
        private Button buttonSubmit;
        private Button buttonCancel;
        private CheckBox checkBoxSendProtocol;

        /// <summary>
        /// Controls are re-enabled and waiting ends before any message appears, so the form is
        /// usable after every outcome; a null result shows the no-response error and keeps the
        /// dialog open.
        /// </summary>
        private void SuspMessageSubmited(SimpleResponse result) {
            SetControlEnabled(true);
            this.EndWaiting();
            if (result == null) {
                QuameLor.Core.Util.ShowMessage(this, ErrorMessages.Error_SuspMessageReport_NoResponse, ErrorMessages2.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error, true);
            }
            else if (result.IsErrorStatus()) {
                QuameLor.Core.Util.ShowMessage(this, ErrorMessages.Msg_SuspMessageReport_Success, ErrorMessages2.Message, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk, true);
                this.DialogResult = DialogResult.OK;
                this.Close();
            } else {
                // The status code and message, joined with ': ', go into the error text, and the
                // dialog stays open for another try or Cancel.
                QuameLor.Core.Util.ShowMessage(this, 
                    String.Format(ErrorMessages.Error_SuspMessageReport_Error, result.Status.StatusCode + ": " + result.Status.StatusMessage),
                    ErrorMessages2.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error, true);
            }
        }
    }
}
