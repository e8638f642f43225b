/*
 * A fixed-size dialog asks for a user name and password, prefilled from Common.UserData, above an
 * optional title line. OK is enabled only while both boxes hold non-blank text. OK, or Enter in
 * the password box, copies the boxes into the public UserName and Password fields and closes with
 * DialogResult.OK, so those fields are set only on that path. Cancel closes through the button's
 * DialogResult of Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

using QuameLor.Core;

namespace DocumentSigning
{
    /// <summary>
    /// Заполнение формы для авторизации на Signserver
    /// </summary>
    public class LoginForm : Form
    {
        private string title;

        public string UserName;

        public string Password;

        /// <summary>
        /// Создание формы авторизации на SignServer
        /// </summary>
        public LoginForm(string title)
        {
            // Must run first: it creates the text boxes and wires the TextChanged handlers the
            // next lines rely on.
            InitializeComponent();

            this.title = title;

            // Assigning a different Text raises TextChanged, so non-empty prefills pass through
            // the handlers that set btnOk.Enabled; with both prefilled, the button starts enabled.
            txtUserName.Text = Common.UserData?.UserName ?? "";
            txtPassword.Text = Common.UserData?.Password?.ToString() ?? "";
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The untrimmed text is stored even though the enable check trims, so " admin " keeps
            // its spaces.
            UserName = txtUserName.Text;
            Password = txtPassword.Text;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void LoginForm_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(title))
            {
                txtTitle.Text = title;
            }
            else
            {
                // A null or empty title hides the label instead of showing its designer text.
                txtTitle.Visible = false;
            }
        }

        private void txtPassword_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter submits only while OK is enabled, so it follows the same non-blank rule as the
            // button.
            if (btnOk.Enabled)
            {
                if (e.KeyCode == Keys.Return)
                {
                    btnOk_Click(null, null);
                }
            }
        }

        private void txtUserName_TextChanged(object sender, EventArgs e)
        {
            // Each box needs some non-white-space text: "  " in either one keeps OK disabled.
            btnOk.Enabled = (txtUserName.Text.Trim().Length > 0 && txtPassword.Text.Trim().Length > 0);
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = (txtUserName.Text.Trim().Length > 0 && txtPassword.Text.Trim().Length > 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label txtTitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

        // The following methods are needed for the Windows Forms Designer
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtTitle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtUserName
            // 
            resources.ApplyResources(this.txtUserName, "txtUserName");
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.TextChanged += new System.EventHandler(this.txtUserName_TextChanged);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            this.txtPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyUp);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtTitle
            // 
            resources.ApplyResources(this.txtTitle, "txtTitle");
            this.txtTitle.Name = "txtTitle";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // LoginForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUserName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.LoginForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
