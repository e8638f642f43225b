using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Signing
{
    /// <summary>
    /// Asks for one line of text under a label. Callers read Input after OK; with
    /// AllowEmptyInput false, OK stays disabled while the text is blank.
    /// </summary>
    public class TextInputDialog : Form
    {
        private bool allowEmptyInput = true;

        /// <param name="title">The window title.</param>
        /// <param name="label">The text above the input box.</param>
        /// <param name="password">True to hide the typed characters.</param>
        /// <param name="defaultInput">The text the box starts with.</param>
        public TextInputDialog(string title, string label, bool password, string defaultInput)
        {
            InitializeComponent();
            Text = title;
            promptLabel.Text = label;
            inputTextBox.UseSystemPasswordChar = password;
            inputTextBox.Text = defaultInput ?? string.Empty;
            UpdateOkButton();
        }

        /// <summary>
        /// False makes a blank (or whitespace-only) input unacceptable.
        /// </summary>
        public bool AllowEmptyInput
        {
            get { return allowEmptyInput; }
            set
            {
                allowEmptyInput = value;
                // Re-evaluated here because the constructor set OK's state while empty input was
                // still allowed.
                UpdateOkButton();
            }
        }

        /// <summary>
        /// The text entered, trimmed.
        /// </summary>
        public string Input
        {
            // Trimmed on every read, so whitespace-only input counts as empty and outer spaces
            // never reach callers, passwords included.
            get { return inputTextBox.Text.Trim(); }
        }

        private void UpdateOkButton()
        {
            // A disabled OK also ignores Enter through AcceptButton, so blank input cannot be
            // confirmed either way.
            okButton.Enabled = allowEmptyInput || Input.Length > 0;
        }

        private void OnInputChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Selecting the text lets typing replace the default. Focus only takes once the form
            // is visible, hence OnShown rather than the constructor.
            inputTextBox.SelectAll();
            inputTextBox.Focus();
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
            promptLabel = new Label();
            inputTextBox = new TextBox();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            promptLabel.AutoSize = true;
            promptLabel.Location = new Point(12, 12);
            promptLabel.MaximumSize = new Size(360, 0);
            promptLabel.Name = "promptLabel";

            inputTextBox.Location = new Point(12, 40);
            inputTextBox.Size = new Size(360, 20);
            inputTextBox.Name = "inputTextBox";
            inputTextBox.TextChanged += OnInputChanged;

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(216, 74);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(297, 74);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;
            cancelButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 111);
            Controls.Add(promptLabel);
            Controls.Add(inputTextBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "TextInputDialog";
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private Label promptLabel;
        private TextBox inputTextBox;
        private Button okButton;
        private Button cancelButton;
    }
}
