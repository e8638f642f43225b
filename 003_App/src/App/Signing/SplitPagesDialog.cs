using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.LTDService;

namespace App.Signing
{
    /// <summary>
    /// Picks the files that are attached to the open document before it is signed, and whether the
    /// document's source file goes with them. For a PDF/A document (which is signed as PDF/A-3)
    /// each file gets its relationship to the document (AttachmentType); a plain PDF takes them as
    /// ordinary attachments.
    /// </summary>
    public class SplitPagesDialog : Form
    {
        /// <summary>
        /// One file to attach and how it relates to the document.
        /// </summary>
        public class AttachmentItem
        {
            public string FilePath;
            public AttachmentType Type;
        }

        private readonly List<AttachmentItem> attachmentItems = new List<AttachmentItem>();
        private int pdfaPart;
        private bool showingSelection;

        public SplitPagesDialog()
        {
            InitializeComponent();
            Text = Common.APP_NAME_SHORT;
            foreach (AttachmentType type in Enum.GetValues(typeof(AttachmentType)))
            {
                // Attachment is the fixed type for plain PDFs, where the box is hidden. PDF/A
                // files choose among the other relationships only.
                if (type != AttachmentType.Attachment)
                    typeComboBox.Items.Add(type);
            }
        }

        /// <summary>
        /// The files chosen, in the order they are attached.
        /// </summary>
        public List<AttachmentItem> AttachmentItems
        {
            get { return attachmentItems; }
        }

        /// <summary>
        /// True when the document's source file is attached as well.
        /// </summary>
        public bool AddSource
        {
            get { return sourceCheckBox.Checked; }
        }

        /// <summary>
        /// Starts a new choice for a document of the given PDF/A part (0 for a plain PDF): the
        /// list is emptied and the relationship can be chosen only for PDF/A documents.
        /// </summary>
        public void init(int pdfaPart)
        {
            this.pdfaPart = pdfaPart;
            // The list and the view are emptied together, so a reused dialog starts in step.
            attachmentItems.Clear();
            fileListView.Items.Clear();
            sourceCheckBox.Checked = false;
            // For a plain PDF (part 0) the relationship cannot be chosen.
            typeComboBox.Visible = typeLabel.Visible = pdfaPart > 0;
            UpdateButtons();
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                dialog.Filter = ErrorMessages2.FileDialog_All + "|*.*";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (string file in dialog.FileNames)
                {
                    // Duplicates are matched on the path string, ignoring case; paths are not
                    // normalised first.
                    if (attachmentItems.Exists(item => string.Equals(item.FilePath, file, StringComparison.OrdinalIgnoreCase)))
                        continue;
                    AttachmentItem attachment = new AttachmentItem
                    {
                        FilePath = file,
                        Type = pdfaPart > 0 ? AttachmentType.Unspecified : AttachmentType.Attachment
                    };
                    attachmentItems.Add(attachment);
                    // The Tag links the row to its item; removing and retyping rows rely on it.
                    ListViewItem listItem = new ListViewItem(new[] { Path.GetFileName(file), attachment.Type.ToString() }) { Tag = attachment };
                    fileListView.Items.Add(listItem);
                }
            }
            UpdateButtons();
        }

        private void OnRemoveClick(object sender, EventArgs e)
        {
            // The selection is copied first, because removing rows changes SelectedItems while it
            // is being walked.
            foreach (ListViewItem listItem in new List<ListViewItem>(GetSelected()))
            {
                attachmentItems.Remove((AttachmentItem)listItem.Tag);
                fileListView.Items.Remove(listItem);
            }
            UpdateButtons();
        }

        private IEnumerable<ListViewItem> GetSelected()
        {
            foreach (ListViewItem listItem in fileListView.SelectedItems)
                yield return listItem;
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Showing the type of the first selected file must not hand it on to the others.
            showingSelection = true;
            if (fileListView.SelectedItems.Count > 0)
                typeComboBox.SelectedItem = ((AttachmentItem)fileListView.SelectedItems[0].Tag).Type;
            showingSelection = false;
            UpdateButtons();
        }

        private void OnTypeChanged(object sender, EventArgs e)
        {
            // Returns when the change comes from showing a selection, or when no type is chosen.
            if (showingSelection || !(typeComboBox.SelectedItem is AttachmentType type))
                return;
            foreach (ListViewItem listItem in GetSelected())
            {
                ((AttachmentItem)listItem.Tag).Type = type;
                // Keeps the type column in step with the item.
                listItem.SubItems[1].Text = type.ToString();
            }
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// OK needs something to attach: a file or the source.
        /// </summary>
        private void UpdateButtons()
        {
            removeButton.Enabled = fileListView.SelectedItems.Count > 0;
            typeComboBox.Enabled = fileListView.SelectedItems.Count > 0;
            okButton.Enabled = attachmentItems.Count > 0 || sourceCheckBox.Checked;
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
            fileListView = new ListView();
            fileColumn = new ColumnHeader();
            typeColumn = new ColumnHeader();
            addButton = new Button();
            removeButton = new Button();
            typeLabel = new Label();
            typeComboBox = new ComboBox();
            sourceCheckBox = new CheckBox();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            fileColumn.Width = 260;
            typeColumn.Width = 100;

            fileListView.Columns.AddRange(new[] { fileColumn, typeColumn });
            fileListView.FullRowSelect = true;
            fileListView.HideSelection = false;
            fileListView.Location = new Point(12, 12);
            fileListView.Size = new Size(380, 180);
            fileListView.View = View.Details;
            fileListView.Name = "fileListView";
            fileListView.SelectedIndexChanged += OnSelectionChanged;

            addButton.Location = new Point(400, 12);
            addButton.Size = new Size(75, 25);
            addButton.Name = "addButton";
            addButton.Text = "+";
            addButton.UseVisualStyleBackColor = true;
            addButton.Click += OnAddClick;

            removeButton.Location = new Point(400, 43);
            removeButton.Size = new Size(75, 25);
            removeButton.Name = "removeButton";
            removeButton.Text = "-";
            removeButton.UseVisualStyleBackColor = true;
            removeButton.Click += OnRemoveClick;

            typeLabel.AutoSize = true;
            typeLabel.Location = new Point(12, 205);
            typeLabel.Name = "typeLabel";
            typeLabel.Text = "AFRelationship";

            typeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            typeComboBox.Location = new Point(110, 202);
            typeComboBox.Size = new Size(150, 21);
            typeComboBox.Name = "typeComboBox";
            typeComboBox.SelectedIndexChanged += OnTypeChanged;

            sourceCheckBox.AutoSize = true;
            sourceCheckBox.Location = new Point(12, 232);
            sourceCheckBox.Name = "sourceCheckBox";
            sourceCheckBox.Text = AttachmentType.Source.ToString();
            sourceCheckBox.UseVisualStyleBackColor = true;
            sourceCheckBox.CheckedChanged += OnSourceChanged;

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(319, 262);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(400, 262);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;
            cancelButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(487, 299);
            Controls.Add(fileListView);
            Controls.Add(addButton);
            Controls.Add(removeButton);
            Controls.Add(typeLabel);
            Controls.Add(typeComboBox);
            Controls.Add(sourceCheckBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SplitPagesDialog";
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private ListView fileListView;
        private ColumnHeader fileColumn;
        private ColumnHeader typeColumn;
        private Button addButton;
        private Button removeButton;
        private Label typeLabel;
        private ComboBox typeComboBox;
        private CheckBox sourceCheckBox;
        private Button okButton;
        private Button cancelButton;
    }
}
