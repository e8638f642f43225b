/*
 * Shows a modal Windows Forms dialog that asks for a password, with its title and message set by
 * one of four modes. The constructor stores mode-specific strings from its optional params, and
 * the Load handler later writes them into the form title and labels, so they must be set before
 * the form loads. On OK the text box value is copied into Password and the dialog closes with
 * DialogResult.OK; Cancel leaves Password as the empty string the constructor set. A caps-lock
 * warning panel is set when the dialog appears and refreshed on each CapsLock key release.
 */
using System.Windows.Forms;

namespace QuameLor.Core
{
    public class PasswordDlg : Form
    {
        /*Nested Types*/

        public enum PasswordDlgMode
        {
            Document,
            DocumentWithOwnerPassword,
            BluetoothRemoteCertificate,
            General
        }

        /*Fields*/

        public string Password;

        public string File;

        public PasswordDlgMode DialogMode;

        private string _generalDlgTitle;

        private string _generalDlgMessage;

        private string _generalDlgLabel;

        private string _bluetoothUrl = "";

        /*Constructor*/

        public PasswordDlg(PasswordDlgMode mode, params string[] param)
        {
            InitializeComponent();
            Password = "";
            DialogMode = mode;

            // A null or short params array falls back to "", so new
            // PasswordDlg(PasswordDlgMode.General) with no strings uses all three resource
            // defaults.
            var param0 = param != null && param.Length > 0 ? param[0] : "";
            var param1 = param != null && param.Length > 1 ? param[1] : "";
            var param2 = param != null && param.Length > 2 ? param[2] : "";

            switch (mode)
            {
                case PasswordDlgMode.Document:
                    File = param0;
                    break;
                case PasswordDlgMode.DocumentWithOwnerPassword:
                    File = param0;
                    break;
                case PasswordDlgMode.BluetoothRemoteCertificate:
                    _bluetoothUrl = param0;
                    break;
                case PasswordDlgMode.General:
                    // Whitespace-only values count as missing too: passing " " as the title gives
                    // the default general title.
                    _generalDlgTitle = string.IsNullOrWhiteSpace(param0) ? Properties.Resources.PasswordDlg_Title_General : param0;
                    _generalDlgMessage = string.IsNullOrWhiteSpace(param1) ? Properties.Resources.PasswordDlg_Message_General : param1;
                    _generalDlgLabel = string.IsNullOrWhiteSpace(param2) ? Properties.Resources.PasswordDlg_Label_Default : param2;
                    break;
            }
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // Password is only assigned here, so closing by Cancel, Escape or the title bar leaves
            // it "".
            Password = pwdTB.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void PasswordDlg_Load(object sender, System.EventArgs e)
        {
            // The box is cleared and focused here and again in the Shown handler.
            pwdTB.Text = "";
            pwdTB.SelectAll();
            pwdTB.Focus();

            if (DialogMode == PasswordDlgMode.Document)
            {
                Text = Properties.Resources.PasswordDlg_Title_Document;
                // When File is empty the format argument is ""; otherwise it is the name returned
                // by Util.ExtractFileName, placed between the results of two lookups.
                lblProtected.Text = string.Format(Properties.Resources.Label_Protected,
                    string.IsNullOrEmpty(File) ? "" :
                    A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(28956) + Util.ExtractFileName(File, true, "") +
                    A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(3375)
                );
            }
            else if (DialogMode == PasswordDlgMode.DocumentWithOwnerPassword)
            {
                Text = Properties.Resources.PasswordDlg_Title_Document;
                lblProtected.Text = Properties.Resources.Label_Protected_Owner;
            }
            else if (DialogMode == PasswordDlgMode.BluetoothRemoteCertificate)
            {
                Text = Properties.Resources.PasswordDlg_Title_RemoteCertificate;
                // The device name argument is "" when no OnBTGetDeviceName callback is registered.
                lblProtected.Text = string.Format(Properties.Resources.PasswordDlg_Message_RemoteCertificate, _bluetoothUrl,
                    Callbacks.OnBTGetDeviceName == null ? "" : Callbacks.OnBTGetDeviceName());
            }
            else if (DialogMode == PasswordDlgMode.General)
            {
                Text = _generalDlgTitle;
                lblProtected.Text = _generalDlgMessage;
                lblPwd.Text = _generalDlgLabel;
            }
        }

        private void PasswordDlg_Shown(object sender, System.EventArgs e)
        {
            // Activate brings the dialog to the front so the focus call that follows lands in the
            // password box.
            Activate();
            pwdTB.Text = "";
            pwdTB.SelectAll();
            var bcheck = pwdTB.Focus();

            // The caps-lock warning reflects the key state at the moment the dialog appears.
            flowLayoutPanel1.Visible = Control.IsKeyLocked(Keys.CapsLock);
        }

        private void PasswordDlg_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Only a CapsLock release re-checks the state; this handler is attached to both the
            // text box and the form.
            if (e.KeyCode == System.Windows.Forms.Keys.CapsLock)
            {
                flowLayoutPanel1.Visible = Control.IsKeyLocked(Keys.CapsLock);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies their layout and text from the form's resource file,
        /// keyed by each control's name. AcceptButton lets Enter run btnOk_Click, and CancelButton
        /// with btnCancel's DialogResult makes Escape close the dialog as Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordDlg));
            this.lblProtected = new System.Windows.Forms.Label();
            this.lblPwd = new System.Windows.Forms.Label();
            this.pwdTB = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.tblCapsLock = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();

            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();

            this.SuspendLayout();

            resources.ApplyResources(this.lblProtected, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(28961));

            this.lblProtected.Name = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(28961);
            resources.ApplyResources(this.lblPwd, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(28992));

            this.lblPwd.Name = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(28992);
            resources.ApplyResources(this.pwdTB, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(29019));

            this.pwdTB.Name = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(29019);
            this.pwdTB.KeyUp += new System.Windows.Forms.KeyEventHandler(PasswordDlg_KeyUp);
            resources.ApplyResources(this.btnOk, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(29036));

            this.btnOk.Name = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(29036);
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(btnOk_Click);
            resources.ApplyResources(this.btnCancel, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(29057));

            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(29057);
            this.btnCancel.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.pictureBox2, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11003));

            this.pictureBox2.Name = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11003);
            this.pictureBox2.TabStop = false;
            resources.ApplyResources(this.tblCapsLock, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11484));

            this.tblCapsLock.Name = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(11484);
            resources.ApplyResources(this.flowLayoutPanel1, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(29086));

            this.flowLayoutPanel1.Controls.Add(this.tblCapsLock);
            this.flowLayoutPanel1.Controls.Add(this.pictureBox2);
            this.flowLayoutPanel1.Name = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(29086);

            this.AcceptButton = this.btnOk;

            resources.ApplyResources(this, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(12478));

            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.pwdTB);
            this.Controls.Add(this.lblPwd);
            this.Controls.Add(this.lblProtected);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(29113);
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(PasswordDlg_Load);
            this.Shown += new System.EventHandler(PasswordDlg_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(PasswordDlg_KeyUp);

            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /*Fields*/

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblProtected;
        private System.Windows.Forms.Label lblPwd;
        private System.Windows.Forms.TextBox pwdTB;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label tblCapsLock;
        /// <summary>
        /// Holds the caps-lock label and picture, so toggling its Visible shows or hides the whole
        /// warning.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
