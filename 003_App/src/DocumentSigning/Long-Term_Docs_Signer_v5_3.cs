/*
 * A modal filter dialog: ShowDialog loads a FilterOptions bundle into the text box and checkboxes,
 * adjusting labels and visibility to the mode. The OK or Clear handler then reads the controls
 * back into the public FilterText and SelectedFilters fields. Filters are integer codes whose
 * meaning depends on the mode, so loading and collecting must use the same mapping.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameLor.Core;
namespace DocumentSigning {
 public class FilterDialog : Form {
 /// <summary>
 /// Outside Archived mode the codes are 1 body, 2 person, 3 folder and 4 time; Archived mode has no
 /// person box, so folder is 2 and time is 3.
 /// </summary>
 public List<int> SelectedFilters;
 private FilterDialogMode mMode;
 private System.ComponentModel.IContainer components = null;
 private TextBox textBoxSubject;
 private Button buttonOk;
 private Button buttonCancel;
 private Label label1;
 private CheckBox checkBoxBody;
 private CheckBox checkBoxPerson;
 private CheckBox checkBoxFolder;
 private CheckBox checkBoxTime;
 private GroupBox groupBoxAll;
 private Button buttonClear;
 public string FilterText = "";
 private CheckBox checkBoxShowResultsOnly;

 public FilterDialog() {
 InitializeComponent();
 }

 public bool IncludeAll {
 get {
 return checkBoxShowResultsOnly.Checked;
 }
 }public DialogResult ShowDialog(IWin32Window owner, FilterOptions options) {
 // With null options, the values left from the previous showing are kept.
 if (options != null) {
 FilterText = options.FilterText;
 mMode = options.Mode;
 SelectedFilters = options.SelectedFilters;
 }
 textBoxSubject.Text = Util.StringOrEmpty(FilterText);
 if (SelectedFilters != null) {
   checkBoxBody.Checked = SelectedFilters.Contains(1);
   checkBoxPerson.Checked = mMode != FilterDialogMode.Archived && SelectedFilters.Contains(2);
   checkBoxFolder.Checked = mMode == FilterDialogMode.Archived ? SelectedFilters.Contains(2) : SelectedFilters.Contains(3);
   // Time is checked when the list holds 4, or holds 3 in Archived mode; for Archived with {2, 3},
   // folder and time are checked.
   checkBoxTime.Checked = mMode == FilterDialogMode.Archived && SelectedFilters.Contains(3) || SelectedFilters.Contains(4);
 }
 // In Archived mode the person box is hidden and disabled, which also keeps CollectSelectedFilters
 // from adding code 2 for it.
 checkBoxPerson.Enabled = checkBoxPerson.Visible = mMode != FilterDialogMode.Archived;
 checkBoxTime.Text = mMode == FilterDialogMode.Archived ? ErrorMessages.Filter_CB_Time_Archiving : ErrorMessages.Filter_CB_Time_Delivery;
 if (mMode == FilterDialogMode.Received)
   checkBoxPerson.Text = ErrorMessages.Filter_CB_Person_Sender;
 else if (mMode == FilterDialogMode.Sent)
   checkBoxPerson.Text = ErrorMessages.Filter_CB_Person_Recipient;
 if (options != null)
   checkBoxShowResultsOnly.Checked = options.IncludeAll;
 checkBoxShowResultsOnly.Visible = mMode != FilterDialogMode.Archived;
 return base.ShowDialog(owner);
 }
 public enum FilterDialogMode {
 Received,
 Sent,
 Archived
 }
 /// <summary>
 /// Clears and refills the same list object received through options, so the caller's list sees the
 /// new codes; with no box checked the list ends up empty.
 /// </summary>
 private void CollectSelectedFilters() {
 if (SelectedFilters == null)
   SelectedFilters = new List<int>();
 else
   SelectedFilters.Clear();
 if (checkBoxBody.Enabled) {
   if (checkBoxBody.Checked) SelectedFilters.Add(1);
 }
 if (checkBoxPerson.Enabled) {
   if (checkBoxPerson.Checked) SelectedFilters.Add(2);
 }
 if (checkBoxFolder.Enabled && checkBoxFolder.Checked) {
   SelectedFilters.Add(mMode == FilterDialogMode.Archived ? 2 : 3);
 }
 if (checkBoxTime.Enabled && checkBoxTime.Checked) {
   SelectedFilters.Add(mMode == FilterDialogMode.Archived ? 3 : 4);
 }
 }
 private void buttonOk_Click(object sender, EventArgs e) {
 FilterText = textBoxSubject.Text;
 CollectSelectedFilters();
 DialogResult = DialogResult.OK;
 Close();
 }
 /// <summary>
 /// Drops the text but keeps the current checkbox choices, turns show-results-only back on and
 /// closes with OK.
 /// </summary>
 private void buttonClear_Click(object sender, EventArgs e) {
 FilterText = "";
 CollectSelectedFilters();
 checkBoxShowResultsOnly.Checked = true;
 DialogResult = DialogResult.OK;
 Close();
 }
 private void FilterDialog_Load(object sender, EventArgs e) {
 textBoxSubject.Focus();
 }
 protected override void Dispose(bool disposing) {
 if( disposing ) {
 if (components != null) components.Dispose();
 }
 base.Dispose( disposing );
 }
 private void InitializeComponent() {
 System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterDialog));
 this.textBoxSubject = new TextBox();
 this.buttonOk = new Button();
 this.buttonCancel = new Button();
 this.label1 = new Label();
 this.checkBoxBody = new CheckBox();
 this.checkBoxPerson = new CheckBox();
 this.checkBoxFolder = new CheckBox();
 this.checkBoxTime = new CheckBox();
 this.groupBoxAll = new GroupBox();
 this.buttonClear = new Button();
 this.checkBoxShowResultsOnly = new CheckBox();
 this.groupBoxAll.SuspendLayout();
 this.SuspendLayout();
 resources.ApplyResources(this.textBoxSubject, "TextBoxOnlySubject");
 this.textBoxSubject.Name = "TextBoxOnlySubject";
 resources.ApplyResources(this.buttonOk, "Ok");
 this.buttonOk.Name = "Ok";
 this.buttonOk.UseVisualStyleBackColor = true;
 this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
 resources.ApplyResources(this.buttonCancel, "Cancel");
 this.buttonCancel.DialogResult = DialogResult.Cancel;
 this.buttonCancel.Name = "Cancel";
 this.buttonCancel.UseVisualStyleBackColor = true;
 resources.ApplyResources(this.label1, "Label1");
 this.label1.Name = "Label1";
 resources.ApplyResources(this.checkBoxBody, "Filter_CB_Body");
 this.checkBoxBody.Name = "Filter_CB_Body";
 this.checkBoxBody.Tag = "body";
 this.checkBoxBody.UseVisualStyleBackColor = true;
 resources.ApplyResources(this.checkBoxPerson, "Filter_CB_Subject");
 this.checkBoxPerson.Name = "Filter_CB_Subject";
 this.checkBoxPerson.Tag = "subject";
 this.checkBoxPerson.UseVisualStyleBackColor = true;
 resources.ApplyResources(this.checkBoxFolder, "Filter_CB_Folder");
 this.checkBoxFolder.Checked = true;
 this.checkBoxFolder.CheckState = System.Windows.Forms.CheckState.Checked;
 this.checkBoxFolder.Name = "Filter_CB_Folder";
 this.checkBoxFolder.Tag = "folder";
 this.checkBoxFolder.UseVisualStyleBackColor = true;
 resources.ApplyResources(this.checkBoxTime, "Filter_CB_Delivery_Time");
 this.checkBoxTime.Name = "Filter_CB_Delivery_Time";
 this.checkBoxTime.Tag = "delivery_time";
 this.checkBoxTime.UseVisualStyleBackColor = true;
 resources.ApplyResources(this.groupBoxAll, "Filter_GB_All");
 this.groupBoxAll.Controls.Add(this.checkBoxBody);
 this.groupBoxAll.Controls.Add(this.checkBoxTime);
 this.groupBoxAll.Controls.Add(this.checkBoxPerson);
 this.groupBoxAll.Controls.Add(this.checkBoxFolder);
 this.groupBoxAll.Name = "Filter_GB_All";
 this.groupBoxAll.TabStop = false;
 resources.ApplyResources(this.buttonClear, "Clear");
 this.buttonClear.Name = "Clear";
 this.buttonClear.UseVisualStyleBackColor = true;
 this.buttonClear.Click += new EventHandler(this.buttonClear_Click);
 resources.ApplyResources(this.checkBoxShowResultsOnly, "ShowResultsOnly");
 this.checkBoxShowResultsOnly.Checked = true;
 this.checkBoxShowResultsOnly.CheckState = System.Windows.Forms.CheckState.Checked;
 this.checkBoxShowResultsOnly.Name = "ShowResultsOnly";
 this.checkBoxShowResultsOnly.UseVisualStyleBackColor = true;
 this.AcceptButton = this.buttonOk;
 resources.ApplyResources(this, "$this");
 this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
 this.CancelButton = this.buttonCancel;
 this.Controls.Add(this.checkBoxShowResultsOnly);
 this.Controls.Add(this.buttonClear);
 this.Controls.Add(this.groupBoxAll);
 this.Controls.Add(this.label1);
 this.Controls.Add(this.buttonCancel);
 this.Controls.Add(this.buttonOk);
 this.Controls.Add(this.textBoxSubject);
 this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
 this.MaximizeBox = false;
 this.MinimizeBox = false;
 this.Name = "FormFilterLite";
 this.ShowIcon = false;
 this.ShowInTaskbar = false;
 this.Load += new EventHandler(this.FilterDialog_Load);
 this.groupBoxAll.ResumeLayout(false);
 this.ResumeLayout(false);
 this.PerformLayout();
 }
 /// <summary>
 /// Carries the dialog's state in; ShowDialog copies each field onto the form when given a non-null
 /// instance.
 /// </summary>
 public class FilterOptions {
 public string FilterText;
 public FilterDialogMode Mode;
 public List<int> SelectedFilters;
 public bool IncludeAll;
 public FilterOptions(string filterText, bool includeAll, FilterDialogMode mode, List<int> selectedFilters) {
 FilterText = filterText;
 IncludeAll = includeAll;
 Mode = mode;
 SelectedFilters = selectedFilters;
 }
 }
 }
}
