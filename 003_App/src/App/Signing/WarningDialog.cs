/*
 * Warning dialog that shows a caller-supplied name in a read-only borderless text box. Clicking
 * the framed link label opens a contract-warning link, and the OK button closes the dialog with
 * DialogResult.OK.
 */
using QuameLor.Core;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Signing {
    public class WarningDialog : System.Windows.Forms.Form {
        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label label1;
        private Label label2;
        private Button btnOK;
        private TextBox lblName;
        private FlowLayoutPanel flowLayoutPanel2;
        private PictureBox pictureBox1;
        private Label lblLink;
        private Label label3;

        public WarningDialog(string label) {
            InitializeComponent();
            lblName.Text = label;
        }

        /// <summary>
        /// Attached to the Click event of lblLink in InitializeComponent; btnOK has no handler and
        /// only sets the dialog result.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e) {
            Util.OpenLink(this, ErrorMessages2.Link_NewCertificate_ContractWarning, null);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WarningDialog));
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.label1 = new Label();
            this.lblName = new TextBox();
            this.label2 = new Label();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.lblLink = new Label();
            this.label3 = new Label();
            this.btnOK = new Button();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.lblName);
            this.flowLayoutPanel1.Controls.Add(this.label2);
            this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel2);
            this.flowLayoutPanel1.Controls.Add(this.label3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.BorderStyle = BorderStyle.None;
            this.lblName.Name = "lblName";
            this.lblName.ReadOnly = true;
            this.lblName.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.BorderStyle = BorderStyle.FixedSingle;
            this.flowLayoutPanel2.Controls.Add(this.pictureBox1);
            this.flowLayoutPanel2.Controls.Add(this.lblLink);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = ErrorMessages2.icon_warning16;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // lblLink
            // 
            resources.ApplyResources(this.lblLink, "lblLink");
            this.lblLink.Cursor = Cursors.Hand;
            this.lblLink.Name = "lblLink";
            this.lblLink.Click += new System.EventHandler(this.button1_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // WarningDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WarningDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
