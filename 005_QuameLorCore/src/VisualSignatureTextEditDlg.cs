/*
 * Lets the user edit a signing profile's visual signature text. The constructor copies the profile
 * text into VisualizationText, using an empty string if the profile or its text is null. On Load
 * the text is normalized to CRLF line endings and shown. OK copies the box back and closes with
 * DialogResult.OK, while Cancel leaves the property at its original value; the profile object
 * itself is never changed.
 */
namespace QuameLor.Core
{
    using QuameLor.Core.SigningProfiles;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    public class VisualSignatureTextEditDlg : Form
    {
        private string visualizationText;
        private System.ComponentModel.IContainer components = null;
        private TextBox textText;
        private Button okButton;
        private Button cancelButton;
        private Label labelText;

        public VisualSignatureTextEditDlg(SigningProfile profile)
        {
            InitializeComponent();
            VisualizationText = profile?.Text ?? String.Empty;
        }

        public string VisualizationText
        {
            get { return visualizationText; }
            private set { visualizationText = value; }
        }

        private void VisualSignatureTextDlg_Load(object sender, EventArgs e)
        {
            StringBuilder vsbText = new StringBuilder();
            // Splitting on '\n' with RemoveEmptyEntries drops blank lines and ends every line with
            // a break, e.g. "a\n\nb" becomes "a\r\nb\r\n".
            foreach (var s in VisualizationText.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (s.EndsWith("\r"))
                    vsbText.Append(s).Append("\n");
                else
                    vsbText.Append(s).Append("\r\n");
            }
            textText.Text = vsbText.ToString();

            if (textText.Text.Length > 0)
            {
                // Places the caret just before the final character, with nothing selected.
                textText.SelectionStart = textText.Text.Length - 1;
                textText.SelectionLength = 0;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Written only here, so callers should read it after DialogResult.OK.
            VisualizationText = textText.Text;
            DialogResult = DialogResult.OK;
            Close();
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

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualSignatureTextEditDlg));
            textText = new TextBox();
            okButton = new Button();
            cancelButton = new Button();
            labelText = new Label();
            SuspendLayout();
            // 
            // textText
            // 
            textText.AcceptsReturn = true;
            resources.ApplyResources(textText, "textVisSigBox");
            textText.Name = "textVisSigBox";
            // 
            // buttonOK
            // 
            resources.ApplyResources(okButton, "buttonOK");
            okButton.Name = "buttonOK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(cancelButton, "buttonCancel");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "buttonCancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // labelText
            // 
            resources.ApplyResources(labelText, "labelText");
            labelText.Name = "labelText";
            // 
            // VisualSignatureTextEditDlg
            // 
            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            Controls.Add(labelText);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(textText);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "VisualSignatureTextEditDlg";
            Load += new EventHandler(VisualSignatureTextDlg_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
