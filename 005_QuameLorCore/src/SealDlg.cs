/*
 * Asks the user for a PIN in a modal form. After the form closes, the caller reads the entered
 * text and the state of a hash-only checkbox. The constructor reads an Options bit mask to choose
 * between the checkbox panel and an empty spacer panel, and to decide whether OK may start enabled
 * with no text. The OK button and Return in the textbox both go through one click handler, which
 * copies the values into fields, sets DialogResult.OK and closes the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuameLor.Core.Properties;

namespace QuameLor.Core
{
    /// <summary>
    /// A dialog used whenever the application needs to ask a PIN code from the
    /// user e.g. for G&D SMCOS/STARCOS devices. This dialog can obviously be
    /// replaced by some more sophisticated one when proper OEM support is
    /// added.
    /// </summary>
    public class SealDlg : Form
    {
        /// <summary>
        /// Constructor with an options argument.
        /// </summary>
        /// <param name="options">A bit mask instructing the form how to display itself.</param>
        public SealDlg(Options options = Options.DisplayHashCheckbox, string title = null)
        {
            InitializeComponent();

            this.options = options;
            // Exactly one of the hash panel and the spacer panel is shown, chosen by the
            // DisplayHashCheckbox bit.
            bool hashbox = (this.options & Options.DisplayHashCheckbox) != 0;
            this.hashPanel.Visible = hashbox;
            this.spacerPanel.Visible = !hashbox;
            // Before any typing, OK is enabled only when AllowEmptyPIN is set; PINTB_TextChanged
            // applies the same rule on every edit afterwards.
            this.okButton.Enabled = (this.options & Options.AllowEmptyPIN) != 0;

            if (!String.IsNullOrWhiteSpace(title))
                Text = title;
        }

        /// <summary>
        /// Options used to instruct the user about the desired appearance of
        /// this form.
        /// </summary>
        [Flags]
        public enum Options
        {
            /// <summary>
            /// The values are distinct bits so they can be combined; for example, 3 both shows the
            /// checkbox and allows an empty PIN.
            /// </summary>
            DisplayHashCheckbox = 1,
            AllowEmptyPIN = 2,
        }

        /// <summary>
        /// Read-only access for the PIN text (even if the textbox was
        /// disabled).
        /// </summary>
        public string PIN
        {
            get { return pin; }
        }

        /// <summary>
        /// Read-only access to determine whether the user requested a
        /// hash-only signature.
        /// </summary>
        public bool HashOnly
        {
            get { return hashOnly; }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // With a disabled textbox, pin keeps its previous value, which is null unless it was
            // set before.
            if (textbox.Enabled)
                pin = textbox.Text;
            hashOnly = hashCheckBox.Checked;
            // Setting DialogResult before Close makes ShowDialog return OK; cancelling goes
            // through the cancel button's own DialogResult instead.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void PINTB_TextChanged(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty: "  " trims to length 0, so OK stays disabled
            // unless AllowEmptyPIN is set. The stored PIN itself is never trimmed.
            okButton.Enabled =
                (options & Options.AllowEmptyPIN) != 0 ||
                textbox.Text.Trim().Length > 0;
        }

        private void PINTB_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return submits only when OK could be clicked, so the keyboard path follows the
                // same enable rule as the button.
                if (okButton.Enabled)
                    OKButton_Click(null, null);
            }
        }

        private void SealDlg_Load(object sender, EventArgs e)
        {
            // Puts the caret in the PIN textbox as soon as the form loads.
            ActiveControl = textbox;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SealDlg));
            this.pinLabel = new Label();
            this.textbox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.hashCheckBox = new CheckBox();
            this.flowPanel = new FlowLayoutPanel();
            this.spacerPanel = new Panel();
            this.pinPanel = new Panel();
            this.hashPanel = new Panel();
            this.flowPanel.SuspendLayout();
            this.pinPanel.SuspendLayout();
            this.hashPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pinLabel
            // 
            resources.ApplyResources(this.pinLabel, "pinLabel");
            this.pinLabel.Name = "pinLabel";
            // 
            // textbox
            // 
            resources.ApplyResources(this.textbox, "textbox");
            this.textbox.Name = "textbox";
            this.textbox.UseSystemPasswordChar = true;
            this.textbox.TextChanged += new EventHandler(this.PINTB_TextChanged);
            this.textbox.KeyUp += new KeyEventHandler(this.PINTB_KeyUp);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.OKButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // hashCheckBox
            // 
            resources.ApplyResources(this.hashCheckBox, "hashCheckBox");
            this.hashCheckBox.Name = "hashCheckBox";
            this.hashCheckBox.UseVisualStyleBackColor = true;
            // 
            // flowPanel
            // 
            resources.ApplyResources(this.flowPanel, "flowPanel");
            this.flowPanel.Controls.Add(this.spacerPanel);
            this.flowPanel.Controls.Add(this.pinPanel);
            this.flowPanel.Controls.Add(this.hashPanel);
            this.flowPanel.Name = "flowPanel";
            // 
            // spacerPanel
            // 
            resources.ApplyResources(this.spacerPanel, "spacerPanel");
            this.spacerPanel.Name = "spacerPanel";
            // 
            // pinPanel
            // 
            this.pinPanel.Controls.Add(this.pinLabel);
            this.pinPanel.Controls.Add(this.textbox);
            resources.ApplyResources(this.pinPanel, "pinPanel");
            this.pinPanel.Name = "pinPanel";
            // 
            // hashPanel
            // 
            this.hashPanel.Controls.Add(this.hashCheckBox);
            resources.ApplyResources(this.hashPanel, "hashPanel");
            this.hashPanel.Name = "hashPanel";
            // 
            // SealDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.flowPanel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SealDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.SealDlg_Load);
            this.flowPanel.ResumeLayout(false);
            this.pinPanel.ResumeLayout(false);
            this.pinPanel.PerformLayout();
            this.hashPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Private fields
        /// <summary>
        /// Assigned only in OKButton_Click, so it stays null when the dialog is cancelled.
        /// </summary>
        private string pin;
        private bool hashOnly;
        private Options options;
        #endregion

        #region Controls
        private IContainer components = null;
        private Label pinLabel;
        private TextBox textbox;
        private Button okButton;
        private Button cancelButton;
        private OpenFileDialog openFileDialog;
        private CheckBox hashCheckBox;
        private FlowLayoutPanel flowPanel;
        private Panel pinPanel;
        private Panel hashPanel;
        private Panel spacerPanel;
        #endregion
    }
}
