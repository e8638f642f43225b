using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.LTDService;

namespace App.Signing
{
    /// <summary>
    /// Asks how a document is converted by the conversion service: the PDF format of the result
    /// and whether the output is forced to PDF version 1.7. Starts with the program's default
    /// PDF/A version and the OutputPDF17 setting.
    /// </summary>
    public class ConvertOptionsDialog : Form
    {
        public ConvertOptionsDialog()
        {
            InitializeComponent();
            Text = ErrorMessages2.MsgBoxTitle_Conversion;
            // Enum.GetValues lists the values ordered by their underlying number, so the drop-down
            // follows the enum's numeric order, not its declaration order.
            foreach (PdfFormat format in Enum.GetValues(typeof(PdfFormat)))
            {
                formatComboBox.Items.Add(format);
            }
            // If this value is not among the items, nothing is selected; Format then still reports
            // the default.
            formatComboBox.SelectedItem = AppSettings.DefaultPDFAVersion;
            // Read once when the dialog opens. The choice is only reported through OutputPDF17;
            // nothing here writes it back to the settings.
            pdf17CheckBox.Checked = RegistrySettings.DocumentProcessing.OutputPDF17;
        }

        /// <summary>
        /// The PDF format chosen for the result.
        /// </summary>
        public PdfFormat Format
        {
            // Falls back to the program default when nothing is selected, so callers always get a
            // PdfFormat.
            get { return formatComboBox.SelectedItem is PdfFormat format ? format : AppSettings.DefaultPDFAVersion; }
        }

        /// <summary>
        /// True when the result is to be written as PDF 1.7.
        /// </summary>
        public bool OutputPDF17
        {
            get { return pdf17CheckBox.Checked; }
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
            formatLabel = new Label();
            formatComboBox = new ComboBox();
            pdf17CheckBox = new CheckBox();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            formatLabel.AutoSize = true;
            formatLabel.Location = new Point(12, 15);
            formatLabel.Name = "formatLabel";
            formatLabel.Text = "PDF";

            formatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            formatComboBox.Location = new Point(80, 12);
            formatComboBox.Size = new Size(200, 21);
            formatComboBox.Name = "formatComboBox";

            pdf17CheckBox.AutoSize = true;
            pdf17CheckBox.Location = new Point(80, 42);
            pdf17CheckBox.Name = "pdf17CheckBox";
            pdf17CheckBox.Text = "PDF 1.7";
            pdf17CheckBox.UseVisualStyleBackColor = true;

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(124, 76);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(205, 76);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;
            cancelButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(292, 113);
            Controls.Add(formatLabel);
            Controls.Add(formatComboBox);
            Controls.Add(pdf17CheckBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "ConvertOptionsDialog";
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private Label formatLabel;
        private ComboBox formatComboBox;
        private CheckBox pdf17CheckBox;
        private Button okButton;
        private Button cancelButton;
    }
}
