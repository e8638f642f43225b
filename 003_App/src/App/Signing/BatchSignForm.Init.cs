using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.SigningProfiles;
using QuameLor.Visualization;
using SBX509;

namespace App.Signing
{
    /// <summary>
    /// The batch signing window: a list of files, an output folder and options; Start signs
    /// (converting first where needed) every file into the output folder in the background.
    /// </summary>
    public partial class BatchSignForm
    {
        /// <summary>
        /// A file of the batch: its path, its kind and whether it is converted to PDF first.
        /// </summary>
        public class BatchFile
        {
            public string FilePath;
            public DocTypeGeneral BSFType;
            public bool NeedsConversion;
            public Common.PreviewPathLocation Location;

            public BatchFile(string filePath)
            {
                FilePath = filePath;
                BSFType = Util.GetDocType_General(filePath);
                // PDF is signed as it is and Office documents are signed in their own format;
                // everything else goes through the conversion service first.
                NeedsConversion = BSFType != DocTypeGeneral.PDF && BSFType != DocTypeGeneral.OFFICE;
                // Only PDF files get R_ESignature as their location; every other kind gets
                // R_Desktop.
                Location = BSFType == DocTypeGeneral.PDF ? Common.PreviewPathLocation.R_ESignature : Common.PreviewPathLocation.R_Desktop;
            }

            /// <summary>
            /// A copy, changed per run without touching the list's entry.
            /// </summary>
            public BatchFile(BatchFile other)
            {
                FilePath = other.FilePath;
                BSFType = other.BSFType;
                NeedsConversion = other.NeedsConversion;
                Location = other.Location;
            }
        }

        /// <summary>
        /// The state of one file while it is converted and signed.
        /// </summary>
        private sealed class SignJobState
        {
            public BatchSignState owner;
            public bool IsSuccessful;
            public BatchFile CurrentFile;
            public DialogResult SignWithoutConversion;
            public string OutputFileName;
            public QuameLor.Core.WSSignatureLogInfo SignLogInfo;
        }

        private sealed partial class BatchSignState
        {
            public BatchSignForm owner;
            public int processedCount;
            public int signedCount;
            public QuameLor.Core.SignatureProperties signatureProperties;
            public TElX509Certificate certificate;
            public SigningProfile selectedProfile;

            /// <summary>
            /// The profile the batch signs with; null when the certificate dialog was used.
            /// </summary>
            private SigningProfile signingProfile => selectedProfile;

            /// <summary>
            /// The worker finished: the controls are unlocked, failures are reported as chosen,
            /// and the output folder is opened when asked.
            /// </summary>
            internal void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                BatchSignForm form = owner;
                form.Running = false;
                // Result is read only when Error is null, because
                // RunWorkerCompletedEventArgs.Result throws when the worker failed.
                form.resultInfo = e.Error == null ? e.Result as QuameLor.Core.SignatureProperties : null;
                form.Cursor = Cursors.Default;
                // This restores the caption saved in the constructor, since Start served as cancel
                // during the run.
                form.startButton.Text = form.startButtonText;
                form.addButton.Enabled = form.removeButton.Enabled = form.browseLinkLabel.Enabled = form.clearLinkLabel.Enabled = true;
                form.browseButton.Enabled = form.openFolderCheckBox.Enabled = true;
                form.showErrorsCheckBox.Enabled = form.stopOnErrorCheckBox.Enabled = form.showErrorReportCheckBox.Enabled = true;
                // The bar is filled to the end whatever the outcome, cancellation included.
                form.progressBar.Value = form.progressBar.Maximum;
                foreach (AttachmentFailure failure in form.failures)
                {
                    // Rows are matched ignoring case, like the duplicate test in AddFiles, which
                    // keeps one row per path.
                    ListViewItem row = form.fileListView.Items.Cast<ListViewItem>().FirstOrDefault(item => string.Equals(item.Text, failure.OriginalFile, StringComparison.OrdinalIgnoreCase));
                    if (row != null)
                        row.BackColor = Color.MistyRose;
                }
                Logger.Log(string.Format("Batch {0}: {1} signed, {2} failed", form.mTermination, signedCount, form.failures.Count), Logger.Verbosity.Normal);
                // A worker error is shown on its own; the per-file report appears only when the
                // worker ended without one.
                if (e.Error != null)
                {
                    Util.ShowMessage(form, e.Error.Message, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (form.failures.Count > 0 && form.showErrorReportCheckBox.Checked)
                {
                    string report = string.Join(Environment.NewLine, form.failures.Select(failure => failure.OriginalFile + ": " + failure.ErrorMessage));
                    new DetailedMessageDlg(ErrorMessages2.Error, ErrorMessages2.Error, report, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Warning).ShowDialog(form);
                }
                // The folder is opened only when something was signed and the folder still exists.
                if (signedCount > 0 && form.openFolderCheckBox.Checked && Directory.Exists(form.outputFolderTextBox.Text))
                {
                    Process.Start(form.outputFolderTextBox.Text);
                }
            }
        }

        private partial struct ConversionAsyncState
        {
            /// <summary>
            /// The value is -1 before the first step runs.
            /// </summary>
            public int State;
            public BatchSignForm Owner;
            public AsyncTaskMethodBuilder Builder;
            private TaskAwaiter<ProfileSelectionResult> awaiter;
            private BatchSignState context;
            private CertDlg certDialog;
            private bool useVisualization;

            /// <summary>
            /// This hands the boxed copy of the struct to the builder, so later steps run on that
            /// copy.
            /// </summary>
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                Builder.SetStateMachine(stateMachine);
            }
        }

        /// <summary>
        /// Job numbers rise across runs within the process.
        /// </summary>
        private static int jobCounter;

        private readonly bool isLongTermDocsMode;
        private readonly List<BatchFile> files = new List<BatchFile>();
        private List<AttachmentFailure> failures = new List<AttachmentFailure>();
        private eTerminationReason mTermination;
        private BackgroundWorker signWorker;
        private QuameLor.Core.SignatureProperties resultInfo;
        private QuameLor.LTDService.PdfFormat? selectedPdfFormat;
        private bool forcePdfVersion;
        private string hsmPassword;
        private string startButtonText;

        /// <summary>
        /// Where a visible signature goes on each PDF; null for none.
        /// </summary>
        private VisualizationArea VisualizationArea;

        private ListView fileListView;
        private ColumnHeader fileColumn;
        private Button addButton;
        private Button removeButton;
        private LinkLabel browseLinkLabel;
        private LinkLabel clearLinkLabel;
        private TextBox outputFolderTextBox;
        private Button browseButton;
        private CheckBox openFolderCheckBox;
        private CheckBox showErrorsCheckBox;
        private CheckBox stopOnErrorCheckBox;
        private CheckBox showErrorReportCheckBox;
        private Panel progressPanel;
        private ProgressBar progressBar;
        private Button startButton;

        /// <summary>
        /// A batch window signing long-term documents (PAdES with archive timestamps) or, without
        /// longTermDocsMode, long-term archive documents.
        /// </summary>
        public BatchSignForm(bool longTermDocsMode)
        {
            isLongTermDocsMode = longTermDocsMode;
            InitializeComponent();
            // The caption is saved so OnRunWorkerCompleted can put it back after the run.
            startButtonText = startButton.Text;
            // The saved settings are applied after InitializeComponent, which creates the controls
            // they go into.
            outputFolderTextBox.Text = QuameLor.Properties.Settings.Default.BatchOutputFolder;
            openFolderCheckBox.Checked = QuameLor.Properties.Settings.Default.BatchOpenFolder;
            showErrorsCheckBox.Checked = QuameLor.Properties.Settings.Default.BatchShowErrors;
            stopOnErrorCheckBox.Checked = QuameLor.Properties.Settings.Default.BatchStopOnError;
            showErrorReportCheckBox.Checked = QuameLor.Properties.Settings.Default.BatchShowErrorReport;
        }

        /// <summary>
        /// True while the worker signs.
        /// </summary>
        private bool Running { get; set; }

        private List<BatchFile> batchFiles => files;

        private TextBox txtOutputFolder => outputFolderTextBox;

        /// <summary>
        /// True when a file of the list is an Office document signed in its own format.
        /// </summary>
        private bool ContainsRawOfficeFiles()
        {
            // The constructor leaves NeedsConversion false for every Office file; the second test
            // matters only for an entry changed afterwards.
            return files.Any(file => file.BSFType == DocTypeGeneral.OFFICE && !file.NeedsConversion);
        }

        private void AddFiles(IEnumerable<string> paths)
        {
            foreach (string path in paths)
            {
                // Paths are compared ignoring case, so a file enters the list once and each entry
                // has exactly one row.
                if (files.Any(file => string.Equals(file.FilePath, path, StringComparison.OrdinalIgnoreCase)))
                    continue;
                files.Add(new BatchFile(path));
                // The row's text is the path; removal and failure marking find rows by it.
                fileListView.Items.Add(new ListViewItem(path));
            }
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Multiselect = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    AddFiles(dialog.FileNames);
            }
        }

        private void OnRemoveClick(object sender, EventArgs e)
        {
            // The selection is copied first, because removing an item from the list view changes
            // SelectedItems while it is being walked.
            foreach (ListViewItem item in fileListView.SelectedItems.Cast<ListViewItem>().ToList())
            {
                // The row text is the same string stored in the BatchFile, so an exact comparison
                // finds it.
                files.RemoveAll(file => file.FilePath == item.Text);
                fileListView.Items.Remove(item);
            }
        }

        private void OnClearClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            files.Clear();
            fileListView.Items.Clear();
        }

        /// <summary>
        /// Adds every file of a chosen folder.
        /// </summary>
        private void OnBrowseFolderClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    AddFiles(Directory.GetFiles(dialog.SelectedPath));
            }
        }

        private void OnBrowseOutputClick(object sender, EventArgs e)
        {
            // The dialog opens at the current output folder.
            using (var dialog = new FolderBrowserDialog { SelectedPath = outputFolderTextBox.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    outputFolderTextBox.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Start begins a batch; while one runs the button cancels it.
        /// </summary>
        private void OnStartClick(object sender, EventArgs e)
        {
            if (Running)
            {
                // Only the reason is recorded here; nothing in this handler stops the running
                // worker.
                mTermination = eTerminationReason.Cancel;
                return;
            }
            // Nothing starts when the list is empty or the output folder does not exist.
            if (files.Count == 0 || !Directory.Exists(outputFolderTextBox.Text))
            {
                Util.ShowMessage(this, ErrorMessages2.Error_InvalidInputFile, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The returned Task is not awaited, so the click handler returns once the start step
            // first waits.
            StartBatchAsync();
        }

        /// <summary>
        /// Runs the start step (ConversionAsyncState): options, profile or certificate, visible
        /// signature, then the worker.
        /// </summary>
        private Task StartBatchAsync()
        {
            // State -1 marks the start; Owner and Builder must be set before Start.
            var stateMachine = new ConversionAsyncState
            {
                Owner = this,
                Builder = AsyncTaskMethodBuilder.Create(),
                State = -1
            };
            // Start runs the first part at once on this thread, up to the first wait that is not
            // yet complete; the struct goes by ref so that run works on this copy.
            stateMachine.Builder.Start(ref stateMachine);
            // The Task completes when the last step finishes.
            return stateMachine.Builder.Task;
        }

        /// <summary>
        /// The progress panel starts hidden. Controls sit at fixed pixel positions in a 712 by 386
        /// client area.
        /// </summary>
        private void InitializeComponent()
        {
            this.fileListView = new ListView();
            this.fileColumn = new ColumnHeader();
            this.addButton = new Button();
            this.removeButton = new Button();
            this.browseLinkLabel = new LinkLabel();
            this.clearLinkLabel = new LinkLabel();
            this.outputFolderTextBox = new TextBox();
            this.browseButton = new Button();
            this.openFolderCheckBox = new CheckBox();
            this.showErrorsCheckBox = new CheckBox();
            this.stopOnErrorCheckBox = new CheckBox();
            this.showErrorReportCheckBox = new CheckBox();
            this.progressPanel = new Panel();
            this.progressBar = new ProgressBar();
            this.startButton = new Button();
            this.progressPanel.SuspendLayout();
            this.SuspendLayout();
            this.fileColumn.Width = 560;
            this.fileListView.Columns.Add(this.fileColumn);
            this.fileListView.View = View.Details;
            this.fileListView.FullRowSelect = true;
            this.fileListView.Location = new Point(12, 12);
            this.fileListView.Size = new Size(580, 240);
            this.fileListView.Name = "fileListView";
            this.addButton.Location = new Point(600, 12);
            this.addButton.Size = new Size(100, 28);
            this.addButton.Name = "addButton";
            this.addButton.Click += new EventHandler(this.OnAddClick);
            this.removeButton.Location = new Point(600, 46);
            this.removeButton.Size = new Size(100, 28);
            this.removeButton.Name = "removeButton";
            this.removeButton.Click += new EventHandler(this.OnRemoveClick);
            this.browseLinkLabel.Location = new Point(600, 84);
            this.browseLinkLabel.Size = new Size(100, 20);
            this.browseLinkLabel.Name = "browseLinkLabel";
            this.browseLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnBrowseFolderClick);
            this.clearLinkLabel.Location = new Point(600, 108);
            this.clearLinkLabel.Size = new Size(100, 20);
            this.clearLinkLabel.Name = "clearLinkLabel";
            this.clearLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnClearClick);
            this.outputFolderTextBox.Location = new Point(12, 262);
            this.outputFolderTextBox.Size = new Size(580, 22);
            this.outputFolderTextBox.Name = "outputFolderTextBox";
            this.browseButton.Location = new Point(600, 260);
            this.browseButton.Size = new Size(100, 26);
            this.browseButton.Name = "browseButton";
            this.browseButton.Click += new EventHandler(this.OnBrowseOutputClick);
            this.openFolderCheckBox.Location = new Point(12, 292);
            this.openFolderCheckBox.Size = new Size(280, 22);
            this.openFolderCheckBox.Name = "openFolderCheckBox";
            this.showErrorsCheckBox.Location = new Point(12, 316);
            this.showErrorsCheckBox.Size = new Size(280, 22);
            this.showErrorsCheckBox.Name = "showErrorsCheckBox";
            this.stopOnErrorCheckBox.Location = new Point(300, 292);
            this.stopOnErrorCheckBox.Size = new Size(280, 22);
            this.stopOnErrorCheckBox.Name = "stopOnErrorCheckBox";
            this.showErrorReportCheckBox.Location = new Point(300, 316);
            this.showErrorReportCheckBox.Size = new Size(280, 22);
            this.showErrorReportCheckBox.Name = "showErrorReportCheckBox";
            this.progressBar.Dock = DockStyle.Fill;
            this.progressBar.Name = "progressBar";
            this.progressPanel.Controls.Add(this.progressBar);
            this.progressPanel.Location = new Point(12, 348);
            this.progressPanel.Size = new Size(580, 24);
            this.progressPanel.Visible = false;
            this.progressPanel.Name = "progressPanel";
            this.startButton.Location = new Point(600, 346);
            this.startButton.Size = new Size(100, 28);
            this.startButton.Name = "startButton";
            this.startButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            this.startButton.Click += new EventHandler(this.OnStartClick);
            this.ClientSize = new Size(712, 386);
            this.Controls.Add(this.fileListView);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.browseLinkLabel);
            this.Controls.Add(this.clearLinkLabel);
            this.Controls.Add(this.outputFolderTextBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.openFolderCheckBox);
            this.Controls.Add(this.showErrorsCheckBox);
            this.Controls.Add(this.stopOnErrorCheckBox);
            this.Controls.Add(this.showErrorReportCheckBox);
            this.Controls.Add(this.progressPanel);
            this.Controls.Add(this.startButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "BatchSignForm";
            this.progressPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
