/*
 * Previews a signature text and a header text in bordered labels, fitting each one to its label
 * through Signer helpers. Both handlers are wired to the text boxes' TextChanged events, despite
 * their names, so the preview updates as the user types. The constructor runs them once so the
 * preview matches the initial text.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public class VisualSignatureDesignDlg : Form
    {
        private IContainer components;
        private GroupBox groupBox1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label lb_sign_text;
        private Panel panel;
        private Label lb_sig_header;
        private PictureBox pictureBoxImgPreview;
        private TextBox tb_SignatureText;
        private TextBox tb_HeaderText;
        private Label label1;

        public VisualSignatureDesignDlg()
        {
            InitializeComponent();
            // Null sender and event arguments are fine here because neither handler reads them.
            LBSignature_SizeChanged(null, null);
            LBHeaderText_SizeChanged(null, null);
        }
        private void LBSignature_SizeChanged(object sender, System.EventArgs e)
        {
            // The label always shows the raw text, and only its font comes from the helper's
            // result. Unlike the header handler, this result is used without a null check.
            var amtext = Signer.AdjustOneLineTextToArea(tb_SignatureText.Text, null, lb_sign_text.Size, lb_sign_text.Size.Height, 6f);
            lb_sign_text.Font = amtext.FinalFont;
            lb_sign_text.Text = tb_SignatureText.Text;
        }
        private void LBHeaderText_SizeChanged(object sender, System.EventArgs e)
        {
            Size size = lb_sig_header.Size;
            // Shrinking the area by 8 on each axis leaves a margin inside the bordered label. For
            // example, 111x106 becomes 103x98.
            size.Width -= 8;
            size.Height -= 8;
            var amtext = Signer.AdjustMultiLineTextToArea(tb_HeaderText.Text, size, 16, 4);
            // When the helper returns null, the label shows the raw header text in its current
            // font.
            if (amtext != null)
            {
                lb_sig_header.Font = amtext.FinalFont;
                lb_sig_header.Text = amtext.Text;
            }
            else
            {
                lb_sig_header.Text = tb_HeaderText.Text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lb_sign_text = new System.Windows.Forms.Label();
            this.panel = new System.Windows.Forms.Panel();
            this.lb_sig_header = new System.Windows.Forms.Label();
            this.pictureBoxImgPreview = new System.Windows.Forms.PictureBox();
            this.tb_SignatureText = new System.Windows.Forms.TextBox();
            this.tb_HeaderText = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImgPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.flowLayoutPanel1);
            this.groupBox1.Location = new System.Drawing.Point(457, 90);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(305, 305);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lb_sign_text);
            this.flowLayoutPanel1.Controls.Add(this.panel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(28, 54);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(251, 166);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // lb_sign_text
            // 
            this.lb_sign_text.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lb_sign_text.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            this.lb_sign_text.Location = new System.Drawing.Point(3, 3);
            this.lb_sign_text.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lb_sign_text.Name = "lb_sign_text";
            this.lb_sign_text.Size = new System.Drawing.Size(235, 35);
            this.lb_sign_text.TabIndex = 0;
            this.lb_sign_text.Text = "label2";
            // 
            // panel
            // 
            this.panel.Controls.Add(this.lb_sig_header);
            this.panel.Controls.Add(this.pictureBoxImgPreview);
            this.panel.Location = new System.Drawing.Point(3, 41);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(235, 125);
            this.panel.TabIndex = 1;
            // 
            // lb_sig_header
            // 
            this.lb_sig_header.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lb_sig_header.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            this.lb_sig_header.Location = new System.Drawing.Point(121, 4);
            this.lb_sig_header.Name = "lb_sig_header";
            this.lb_sig_header.Size = new System.Drawing.Size(111, 106);
            this.lb_sig_header.TabIndex = 2;
            this.lb_sig_header.Text = "lb_sig_header";
            // 
            // pictureBoxImgPreview
            // 
            this.pictureBoxImgPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxImgPreview.Location = new System.Drawing.Point(5, 3);
            this.pictureBoxImgPreview.Name = "pictureBoxImgPreview";
            this.pictureBoxImgPreview.Size = new System.Drawing.Size(109, 107);
            this.pictureBoxImgPreview.TabIndex = 1;
            this.pictureBoxImgPreview.TabStop = false;
            // 
            // tb_SignatureText
            // 
            this.tb_SignatureText.Location = new System.Drawing.Point(40, 80);
            this.tb_SignatureText.Name = "tb_SignatureText";
            this.tb_SignatureText.Size = new System.Drawing.Size(195, 20);
            this.tb_SignatureText.TabIndex = 1;
            this.tb_SignatureText.Text = "Lorem ipsum signature text";
            this.tb_SignatureText.TextChanged += new System.EventHandler(this.LBSignature_SizeChanged);
            // 
            // tb_HeaderText
            // 
            this.tb_HeaderText.Location = new System.Drawing.Point(40, 123);
            this.tb_HeaderText.Name = "tb_HeaderText";
            this.tb_HeaderText.Size = new System.Drawing.Size(195, 20);
            this.tb_HeaderText.TabIndex = 2;
            this.tb_HeaderText.Text = "Lorem ipsum header text";
            this.tb_HeaderText.TextChanged += new System.EventHandler(this.LBHeaderText_SizeChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(28, 241);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(251, 49);
            this.label1.TabIndex = 1;
            this.label1.Text = "Displayed text will be shortened if the proposed size is not sufficient enough";
            // 
            // VisualSignatureDesignDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.tb_HeaderText);
            this.Controls.Add(this.tb_SignatureText);
            this.Controls.Add(this.groupBox1);
            this.Name = "VisualSignatureDesignDlg";
            this.Text = "VisualSignatureDesignDlg";
            this.groupBox1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImgPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
