/*
 * Shows a modal filter dialog for received, sent or archived items. ShowDialog loads a
 * FilterOptions into the search box and four status check boxes, whose integer codes depend on the
 * mode. The OK or Clear handler then writes them back through ReadSelection into SearchText and
 * SelectedFilters. In Archived mode the second box is hidden, so codes 2 and 3 belong to the third
 * and fourth boxes instead of 3 and 4. The results stay in the public fields and the IncludeAll
 * property after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using QuameLor.Core;

namespace App.Signing
{
    public class FilterDialog : Form
    {
        /// <summary>
        /// Reads the check box directly, so it reflects the live control state rather than a value
        /// saved on OK.
        /// </summary>
        public Boolean IncludeAll
        {
            get { return _displayOnlyInactiveUserCheckBox.Checked; }
        }

        public FilterDialog()
        {
            InitializeComponent();
        }

        public class FilterOptions
        {
            public string Text;
            public Boolean IncludeAll;
            public FilterDialogMode Mode;
            public List<int> Filters;

            public FilterOptions(string searchString, Boolean displayOnlyInactiveUserChecked, FilterDialogMode mode, List<int> states)
            {
                this.Text = searchString;
                this.IncludeAll = displayOnlyInactiveUserChecked;
                this.Mode = mode;
                this.Filters = states;
            }
        }

        public string SearchText = "";
        private FilterDialogMode _mode = FilterDialogMode.Received;
        /// <summary>
        /// Holds the very list passed in FilterOptions.Filters, not a copy, so ReadSelection clears
        /// and refills the caller's list.
        /// </summary>
        public List<int> SelectedFilters;

        public enum FilterDialogMode
        {
            Received = 0,
            Sent,
            Archived
        }

        /// <summary>
        /// Use this overload to get the mode-dependent labels and check states; with null options
        /// the fields and check boxes keep whatever the previous showing left.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, FilterOptions options)
        {
            if (options != null)
            {
                this.SearchText = options.Text;
                this._mode = options.Mode;
                this.SelectedFilters = options.Filters;
            }

            _searchStringTextBox.Text = Util.StringOrEmpty(this.SearchText);
            if (this.SelectedFilters != null)
            {
                // Example: Sent mode with filters {1, 3} checks the first and third boxes;
                // Archived with {2} checks only the third box.
                this._requestDelivery.Checked = this.SelectedFilters.Contains(1);
                this._delivered.Checked = this._mode != FilterDialogMode.Archived && this.SelectedFilters.Contains(2);
                this._revoked.Checked = this._mode == FilterDialogMode.Archived ? this.SelectedFilters.Contains(2) : this.SelectedFilters.Contains(3);
                // In Archived mode code 3 or 4 checks this box; in other modes only code 4 does.
                this._canceled.Checked = this._mode == FilterDialogMode.Archived && this.SelectedFilters.Contains(3) || this.SelectedFilters.Contains(4);
            }

            // Hiding and disabling the second box in Archived mode also keeps ReadSelection from
            // adding its code 2, which the third box uses there.
            this._delivered.Enabled = this._delivered.Visible = this._mode != FilterDialogMode.Archived;
            _canceled.Text = this._mode == FilterDialogMode.Archived ? ErrorMessages.Filter_CB_Time_Archiving : ErrorMessages.Filter_CB_Time_Delivery;

            // Archived leaves the second box's text unchanged since the box is hidden.
            if (this._mode == FilterDialogMode.Received)
            {
                this._delivered.Text = ErrorMessages.Filter_CB_Person_Sender;
            }
            else if (this._mode == FilterDialogMode.Sent)
            {
                this._delivered.Text = ErrorMessages.Filter_CB_Person_Recipient;
            }
            // Without options the box keeps its previous state, checked by default from the
            // designer.
            if (options != null)
            {
                _displayOnlyInactiveUserCheckBox.Checked = options.IncludeAll;
            }
            _displayOnlyInactiveUserCheckBox.Visible = this._mode != FilterDialogMode.Archived;

            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Inverse of the mapping in ShowDialog: adds codes in ascending order for enabled, checked
        /// boxes, e.g. Archived with the third and fourth boxes checked gives [2, 3].
        /// </summary>
        private void ReadSelection()
        {
            if (SelectedFilters == null)
            {
                SelectedFilters = new List<int>();
            }
            else
            {
                SelectedFilters.Clear();
            }

            if (_requestDelivery.Enabled)
            {
                if (_requestDelivery.Checked)
                {
                    SelectedFilters.Add(1);
                }
            }

            if (_delivered.Enabled && _delivered.Checked)
            {
                SelectedFilters.Add(2);
            }

            if (_revoked.Enabled && _revoked.Checked)
            {
                SelectedFilters.Add(this._mode == FilterDialogMode.Archived ? 2 : 3);
            }

            if (_canceled.Enabled)
            {
                if (_canceled.Checked)
                {
                    SelectedFilters.Add(this._mode == FilterDialogMode.Archived ? 3 : 4);
                }
            }
        }

        #region Events

        private void _btnOK_Click(object sender, EventArgs e)
        {
            this.SearchText = _searchStringTextBox.Text;
            this.ReadSelection();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Wired to the Clear button, not Cancel: it empties the search text and re-checks the
        /// inactive-user box but keeps the status boxes as they are, and still returns OK. The
        /// Cancel button closes with DialogResult.Cancel through its designer property.
        /// </summary>
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            this.SearchText = "";
            this.ReadSelection();
            _displayOnlyInactiveUserCheckBox.Checked = true;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Runs on Load, so the search box has focus as the dialog opens.
        /// </summary>
        private void FormFilter_Load(object sender, EventArgs e)
        {
            this._searchStringTextBox.Focus();
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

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

        /// <summary>
        /// Designer defaults start the third status box and the inactive-user box checked until
        /// ShowDialog overrides them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterDialog));
            _searchStringTextBox = new System.Windows.Forms.TextBox();
            _btnOK = new System.Windows.Forms.Button();
            _btnCancel = new System.Windows.Forms.Button();
            _lblFilter = new System.Windows.Forms.Label();
            _requestDelivery = new System.Windows.Forms.CheckBox();
            _delivered = new System.Windows.Forms.CheckBox();
            _revoked = new System.Windows.Forms.CheckBox();
            _canceled = new System.Windows.Forms.CheckBox();
            _timeFilter = new System.Windows.Forms.GroupBox();
            _btnClear = new System.Windows.Forms.Button();
            _displayOnlyInactiveUserCheckBox = new System.Windows.Forms.CheckBox();
            _timeFilter.SuspendLayout();
            SuspendLayout();
            // 
            // _searchStringTextBox
            // 
            resources.ApplyResources(_searchStringTextBox, "_searchTextBox");
            _searchStringTextBox.Name = "_searchTextBox";
            // 
            // _btnOK
            // 
            resources.ApplyResources(_btnOK, "_btnOK");
            _btnOK.Name = "_btnOK";
            _btnOK.UseVisualStyleBackColor = true;
            _btnOK.Click += new System.EventHandler(_btnOK_Click);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(_btnCancel, "_btnCancel");
            _btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _btnCancel.Name = "_btnCancel";
            _btnCancel.UseVisualStyleBackColor = true;
            // 
            // _lblFilter
            // 
            resources.ApplyResources(_lblFilter, "_lblFilter");
            _lblFilter.Name = "_lblFilter";
            // 
            // _requestDelivery
            // 
            resources.ApplyResources(_requestDelivery, "_requestDelivery");
            _requestDelivery.Name = "_requestDelivery";
            _requestDelivery.Tag = "rr";
            _requestDelivery.UseVisualStyleBackColor = true;
            // 
            // _delivered
            // 
            resources.ApplyResources(_delivered, "_delivered");
            _delivered.Name = "_delivered";
            _delivered.Tag = "del";
            _delivered.UseVisualStyleBackColor = true;
            // 
            // _revoked
            // 
            _revoked.Checked = true;
            _revoked.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(_revoked, "_revoked");
            _revoked.Name = "_revoked";
            _revoked.Tag = "und";
            _revoked.UseVisualStyleBackColor = true;
            // 
            // _canceled
            // 
            resources.ApplyResources(_canceled, "_canceled");
            _canceled.Name = "_canceled";
            _canceled.Tag = "m";
            _canceled.UseVisualStyleBackColor = true;
            // 
            // _timeFilter
            // 
            resources.ApplyResources(_timeFilter, "_timeFilter");
            _timeFilter.Controls.Add(_requestDelivery);
            _timeFilter.Controls.Add(_canceled);
            _timeFilter.Controls.Add(_delivered);
            _timeFilter.Controls.Add(_revoked);
            _timeFilter.Name = "_timeFilter";
            _timeFilter.TabStop = false;
            // 
            // _btnClear
            // 
            resources.ApplyResources(_btnClear, "_btnClear");
            _btnClear.Name = "_btnClear";
            _btnClear.UseVisualStyleBackColor = true;
            _btnClear.Click += new System.EventHandler(_btnCancel_Click);
            // 
            // _displayOnlyInactiveUserCheckBox
            // 
            resources.ApplyResources(_displayOnlyInactiveUserCheckBox, "_displayOnlyInactiveUserCheckBox");
            _displayOnlyInactiveUserCheckBox.Checked = true;
            _displayOnlyInactiveUserCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            _displayOnlyInactiveUserCheckBox.Name = "_displayOnlyInactiveUserCheckBox";
            _displayOnlyInactiveUserCheckBox.UseVisualStyleBackColor = true;
            // 
            // FormFilter
            // 
            resources.ApplyResources(this, "$this");
            AcceptButton = _btnOK;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = _btnCancel;
            Controls.Add(_displayOnlyInactiveUserCheckBox);
            Controls.Add(_btnClear);
            Controls.Add(_timeFilter);
            Controls.Add(_lblFilter);
            Controls.Add(_btnCancel);
            Controls.Add(_btnOK);
            Controls.Add(_searchStringTextBox);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormFilter";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += new System.EventHandler(FormFilter_Load);
            _timeFilter.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.TextBox _searchStringTextBox;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Label _lblFilter;
        private System.Windows.Forms.CheckBox _requestDelivery;
        private System.Windows.Forms.CheckBox _delivered;
        private System.Windows.Forms.CheckBox _revoked;
        private System.Windows.Forms.CheckBox _canceled;
        private System.Windows.Forms.GroupBox _timeFilter;
        private System.Windows.Forms.Button _btnClear;
        private System.Windows.Forms.CheckBox _displayOnlyInactiveUserCheckBox;

        #endregion

    }
}
