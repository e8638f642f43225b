/*
 * Shows an error dialog with a caller-supplied message, an optional button that opens a
 * registration link, and an OK button. The constructor fills in the message, title and button
 * texts, makes the form taller by however much the wrapped message label grew, puts a stock error
 * icon in the picture box and beeps. The register button opens the stored URL and returns
 * DialogResult.Yes, while OK returns Ignore. Closing the form releases the stock icon.
 */
namespace QuameLor.Core
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Media;
    using System.Drawing;
    using Properties;
    using QuameLor.Core.Logging;

    public class NotRegisteredDlg : Form
    {
        /// <summary>
        /// Set only when a non-empty regUrl is passed; otherwise the register button is hidden, so
        /// its click handler cannot run with this null.
        /// </summary>
        private string urlRegister;
        /// <summary>
        /// Created in the constructor and destroyed on FormClosing.
        /// </summary>
        private StockIcon icon = null;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox picture;
        private System.Windows.Forms.Label textMessage;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button buttonRegister;
        private System.Windows.Forms.Button buttonOk;

        public NotRegisteredDlg(string message, string title, string regUrl, string regButtonText, string okButtonText = null)
        {
            InitializeComponent();
            Logger.Log("NotRegisteredDlg starting", Logger.Verbosity.DEFAULT);

            // Capping the width and leaving the height at 0 (no limit) means the label can only
            // grow downward when text is set; the old height is kept to measure that growth.
            var oldTextMessageHeight = textMessage.Height;
            textMessage.MaximumSize = new Size(textMessage.Width, 0);
            textMessage.Text = message;

            if (string.IsNullOrEmpty(regUrl))
            {
                buttonRegister.Visible = false;
            }
            else
            {
                urlRegister = regUrl;
                buttonRegister.Text = regButtonText;
            }
            if (!string.IsNullOrEmpty(okButtonText))
                buttonOk.Text = okButtonText;
            if (!string.IsNullOrEmpty(title))
                Text = title;

            // E.g. a label growing from 20 to 60 pixels makes the form 40 pixels taller; if the
            // label shrinks, the form keeps its designed height.
            var textMessageHeightDiff = textMessage.Height - oldTextMessageHeight;

            if (textMessageHeightDiff > 0)
            {
                Height += textMessageHeightDiff;
            }

            icon = new StockIcon(MessageBoxIcon.Error, false);
            picture.Image = icon.GetImage();
            SystemSounds.Beep.Play();
        }

        private void buttonRegister_Click(object sender, EventArgs e)
        {
            Util.OpenLink(this, urlRegister, null);
        }

        private void flowLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
            // Re-centers the button panel on each paint, e.g. form width 400 and panel width 180
            // give Left = 110.
            flowLayoutPanel1.Left = (Width - flowLayoutPanel1.Width) / 2;
        }

        private void NotRegisteredDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            icon?.Destroy();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotRegisteredDlg));
            picture = new System.Windows.Forms.PictureBox();
            textMessage = new System.Windows.Forms.Label();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            buttonRegister = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)this.picture).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // picture
            // 
            resources.ApplyResources(picture, "picture");
            picture.Name = "picture";
            picture.TabStop = false;
            // 
            // textMessage
            // 
            resources.ApplyResources(textMessage, "textMessage");
            textMessage.Name = "textMessage";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
            flowLayoutPanel1.Controls.Add(buttonRegister);
            flowLayoutPanel1.Controls.Add(buttonOk);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Paint += new System.Windows.Forms.PaintEventHandler(flowLayoutPanel1_Paint);
            // 
            // buttonRegister
            // 
            resources.ApplyResources(buttonRegister, "buttonRegister");
            buttonRegister.DialogResult = System.Windows.Forms.DialogResult.Yes;
            buttonRegister.Name = "buttonRegister";
            buttonRegister.UseVisualStyleBackColor = true;
            buttonRegister.Click += new System.EventHandler(buttonRegister_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // NotRegisteredDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(flowLayoutPanel1);
            this.Controls.Add(textMessage);
            this.Controls.Add(picture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NotRegisteredDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(NotRegisteredDlg_FormClosing);
            ((System.ComponentModel.ISupportInitialize)this.picture).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
