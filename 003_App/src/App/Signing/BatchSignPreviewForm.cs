using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Visualization;

namespace App.Signing
{
    /// <summary>
    /// Where the visible signature of a batch goes: the user draws the area on a preview of one
    /// file of the batch (a PDF as it is, another document converted to PDF by the conversion
    /// service), or picks an empty signature field the preview already has. After OK the caller
    /// reads either the area (UsesAreaSelection, AreaPage, VisualizationArea) or the field
    /// (UsesExistingField, SelectedFieldName).
    /// </summary>
    public class BatchSignPreviewForm : Form
    {
        private readonly BatchSignForm.BatchFile previewFile;
        private string previewPath;

        public BatchSignPreviewForm(BatchSignForm.BatchFile previewFile)
        {
            // Both the title and the preparation read this file, so it is required.
            this.previewFile = previewFile ?? throw new ArgumentNullException(nameof(previewFile));
            InitializeComponent();
            Text = Path.GetFileName(previewFile.FilePath);
            // previewPath is still null here, so every option and OK stay disabled until the
            // preparation completes.
            UpdateControls();
        }

        /// <summary>An area was drawn and is used.</summary>
        public bool UsesAreaSelection => areaRadioButton.Checked && VisualizationArea != null;

        /// <summary>The page (1-based) of the drawn area.</summary>
        public int AreaPage { get; private set; } = 1;

        /// <summary>The drawn area.</summary>
        public VisualizationArea VisualizationArea { get; private set; }

        /// <summary>An existing empty signature field is used.</summary>
        public bool UsesExistingField => fieldRadioButton.Checked && SelectedFieldName != null;

        /// <summary>The name of the chosen empty signature field.</summary>
        public string SelectedFieldName => fieldComboBox.SelectedItem as string;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            statusLabel.Text = ErrorMessages2.Message_Wait_Batch_PreparingDocumentForPreview;
            UseWaitCursor = true;
            prepareWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Makes the PDF the preview shows and reads its empty signature fields.
        /// </summary>
        private void OnPrepareWork(object sender, DoWorkEventArgs e)
        {
            string path = previewFile.FilePath;
            // A missing path or file ends the preparation, and its message is shown to the user.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new Error(ErrorMessages2.Error_Batch_Visualization_NoPreviewPath);
            if (previewFile.BSFType != DocTypeGeneral.PDF)
            {
                LtdConverter converter = AppSettings.WebPdfConverter;
                if (converter == null || !converter.IsReachable())
                    throw new Error(ErrorMessages2.Error_Batch_Visualization_CannotConvertOfficeForPreview_ServiceNotAvailable);
                string converted, processOutput, message;
                int result = converter.ConvertDocument(path, Path.GetFileName(path), ConversionOptionsFactory.GetConverterOptions(), out converted, out processOutput, out message);
                // A non-zero result, no output, or an output equal to the input all count as
                // failure, so the unconverted document is never previewed as a PDF. The
                // converter's message, if any, follows on a new line.
                if (result != 0 || string.IsNullOrEmpty(converted) || converted == path)
                    throw new Error(ErrorMessages2.Error_Batch_Visualization_FailedToPrepareDocumentForPreview + (string.IsNullOrEmpty(message) ? string.Empty : Environment.NewLine + message));
                path = converted;
            }
            // Unnamed fields are dropped and each name is kept once, so the list shows no blank or
            // repeated entries.
            List<string> fields = Signer.FindEmptySignatureFields(File.ReadAllBytes(path), Common.DocSecurity?.OpenPass)
                .Select(f => f.FieldName).Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
            e.Result = new object[] { path, fields };
        }

        private void OnPrepareCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UseWaitCursor = false;
            if (e.Error != null)
            {
                Logger.Log("BatchSignPreviewForm: preparing the preview failed: " + e.Error, Logger.Verbosity.Normal);
                // An Error carries a message meant for the user and is shown as is; any other
                // exception gets a generic line before its own message. In both cases the dialog
                // then closes as Cancel.
                Util.ShowMessage(this, e.Error is Error ? e.Error.Message : ErrorMessages2.Error_Batch_Visualization_FailedToLoadDocumentForPreview + Environment.NewLine + e.Error.Message,
                    ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            // Result is read only after the error check, because reading it when the worker threw
            // raises an exception instead. Its order, path then field list, is the one
            // OnPrepareWork writes.
            object[] result = (object[])e.Result;
            previewPath = (string)result[0];
            fieldComboBox.Items.Clear();
            foreach (string field in (List<string>)result[1])
                fieldComboBox.Items.Add(field);
            // The first field is preselected so that SelectedFieldName is not null once the field
            // option is chosen.
            if (fieldComboBox.Items.Count > 0)
                fieldComboBox.SelectedIndex = 0;
            statusLabel.Text = fieldComboBox.Items.Count > 0 ? ErrorMessages2.Message_EmptySignatureFieldFound : ErrorMessages2.AcceptPanel_BatchVisualSign;
            UpdateControls();
        }

        private void UpdateControls()
        {
            bool ready = previewPath != null;
            areaRadioButton.Enabled = designButton.Enabled = ready;
            fieldRadioButton.Enabled = ready && fieldComboBox.Items.Count > 0;
            fieldComboBox.Enabled = fieldRadioButton.Enabled && fieldRadioButton.Checked;
            designButton.Enabled = ready && areaRadioButton.Checked;
            // With the area option chosen but nothing drawn yet, OK stays disabled. With the field
            // option chosen, OK needs a selected field.
            okButton.Enabled = ready && (UsesAreaSelection || UsesExistingField);
        }

        private void OnOptionChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Opens the area designer on the preview.
        /// </summary>
        private void OnDesignClick(object sender, EventArgs e)
        {
            using (AreaDesignerForm designer = new AreaDesignerForm(previewPath, null))
            {
                // If the designer is cancelled or returns no area, the earlier area and page stay
                // as they were.
                if (designer.ShowDialog(this) == DialogResult.OK && designer.VisualizationArea != null)
                {
                    VisualizationArea = designer.VisualizationArea;
                    AreaPage = designer.AreaPageNum;
                    areaLabel.Text = string.Format(ErrorMessages2.AreaDesigner_PageInfo, AreaPage, string.Empty).Trim();
                }
            }
            UpdateControls();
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
            components = new Container();
            statusLabel = new Label();
            areaRadioButton = new RadioButton();
            designButton = new Button();
            areaLabel = new Label();
            fieldRadioButton = new RadioButton();
            fieldComboBox = new ComboBox();
            okButton = new Button();
            cancelButton = new Button();
            prepareWorker = new BackgroundWorker();
            SuspendLayout();

            statusLabel.Location = new Point(12, 9);
            statusLabel.Size = new Size(440, 36);
            statusLabel.Name = "statusLabel";

            areaRadioButton.AutoSize = true;
            areaRadioButton.Checked = true;
            areaRadioButton.Location = new Point(12, 52);
            areaRadioButton.Name = "areaRadioButton";
            areaRadioButton.Text = ErrorMessages2.AcceptPanel_BatchVisualSign;
            areaRadioButton.CheckedChanged += OnOptionChanged;

            designButton.Location = new Point(32, 76);
            designButton.Size = new Size(120, 25);
            designButton.Name = "designButton";
            designButton.Text = ErrorMessages2.AcceptPanel_Button_Edit;
            designButton.Click += OnDesignClick;

            areaLabel.AutoSize = true;
            areaLabel.Location = new Point(160, 81);
            areaLabel.Name = "areaLabel";

            fieldRadioButton.AutoSize = true;
            fieldRadioButton.Location = new Point(12, 112);
            fieldRadioButton.Name = "fieldRadioButton";
            fieldRadioButton.Text = ErrorMessages2.AcceptPanel_SignatureField;
            fieldRadioButton.CheckedChanged += OnOptionChanged;

            fieldComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            fieldComboBox.Location = new Point(32, 136);
            fieldComboBox.Size = new Size(260, 21);
            fieldComboBox.Name = "fieldComboBox";
            fieldComboBox.SelectedIndexChanged += OnOptionChanged;

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(296, 176);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(377, 176);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;

            prepareWorker.DoWork += OnPrepareWork;
            prepareWorker.RunWorkerCompleted += OnPrepareCompleted;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(464, 213);
            Controls.Add(statusLabel);
            Controls.Add(areaRadioButton);
            Controls.Add(designButton);
            Controls.Add(areaLabel);
            Controls.Add(fieldRadioButton);
            Controls.Add(fieldComboBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "BatchSignPreviewForm";
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private Label statusLabel;
        private RadioButton areaRadioButton;
        private Button designButton;
        private Label areaLabel;
        private RadioButton fieldRadioButton;
        private ComboBox fieldComboBox;
        private Button okButton;
        private Button cancelButton;
        private BackgroundWorker prepareWorker;
    }
}
