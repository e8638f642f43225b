/*
 * Shows a modal dialog that lists organization names in a drop-down list and preselects the first
 * one. The OK button is enabled only while an item is selected. On OK, an organization with an
 * empty ID triggers a Yes/No warning, and answering No keeps the dialog open. Otherwise the chosen
 * index is stored in SelectedIndex and the dialog closes with DialogResult.OK, while Cancel closes
 * through the button's own DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuameLor.Core.FormFlow
{
    /// <summary>
    /// Organization select dialog window.
    /// </summary>
    public class FFOrganizationDlg : Form
    {
        private List<FFOrganization> _list;
        /// <summary>
        /// Starts at 0, so SelectedIndex reads 0 even after Cancel; callers should check
        /// DialogResult first.
        /// </summary>
        private int _selected = 0;
        private IContainer components;
        private Label label_selectOrg;
        private ComboBox combo_selectOrg;
        private Button btn_OK;
        private Button btn_cancel;


        /// <summary>
        /// Create function.
        /// </summary>
        /// <param name="list">Default list of select components.</param>
        public FFOrganizationDlg(List<FFOrganization> list)
        {
            // Must run first, because it creates the combo box and buttons used below.
            InitializeComponent();

            _list = list;

            if (combo_selectOrg != null)
            {
                // populate list
                if (list != null)
                {
                    foreach (FFOrganization o in list)
                    {
                        int i = combo_selectOrg.Items.Add(o.Name);
                    }

                    if (combo_selectOrg.Items.Count > 0)
                        combo_selectOrg.SelectedIndex = 0;
                }

                // With a null or empty list the index stays -1, so OK starts disabled.
                btn_OK.Enabled = combo_selectOrg.SelectedIndex >= 0;
            }
        }

        /// <summary>
        /// Currently selected index.
        /// </summary>
        public int SelectedIndex
        {
            get { return this._selected; }
            private set { this._selected = value; }
        }

        private void btn_OK_Click(object sender, EventArgs e)
        {
            // Combo indices match list positions because one item was added per organization, in
            // list order.
            if (string.IsNullOrEmpty(_list[combo_selectOrg.SelectedIndex].ID))
            {
                // ID is null, warn the user about it
                if (Util.ShowMessage(this, string.Format(QuameLor.Core.Properties.Resources.Warning_FormFlow_OrganizationHasNoRmsId, _list[combo_selectOrg.SelectedIndex].Name), QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Question, false) == DialogResult.No)
                    return;
            }

            this.SelectedIndex = this.combo_selectOrg.SelectedIndex;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void combo_selectOrg_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btn_OK.Enabled = this.combo_selectOrg.SelectedIndex >= 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FFOrganizationDlg));
            this.label_selectOrg = new System.Windows.Forms.Label();
            this.combo_selectOrg = new System.Windows.Forms.ComboBox();
            this.btn_OK = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_selectOrg
            // 
            resources.ApplyResources(this.label_selectOrg, "label_selectOrg");
            this.label_selectOrg.Name = "label_selectOrg";
            // 
            // combo_selectOrg
            // 
            resources.ApplyResources(this.combo_selectOrg, "combo_selectOrg");
            this.combo_selectOrg.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combo_selectOrg.FormattingEnabled = true;
            this.combo_selectOrg.Name = "combo_selectOrg";
            this.combo_selectOrg.SelectedIndexChanged += new System.EventHandler(this.combo_selectOrg_SelectedIndexChanged);
            // 
            // btn_OK
            // 
            resources.ApplyResources(this.btn_OK, "btn_OK");
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // btn_cancel
            // 
            resources.ApplyResources(this.btn_cancel, "btn_cancel");
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.UseVisualStyleBackColor = true;
            // 
            // FFOrganizationDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.combo_selectOrg);
            this.Controls.Add(this.label_selectOrg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FFOrganizationDlg";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }
    }
}
