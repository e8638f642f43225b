/*
 * Lists organization names in a drop-down and records which one the user confirms. The constructor
 * fills the combo box in list order and preselects the first entry, so combo indices match list
 * indices. The OK button is enabled only while an entry is selected. On OK, an entry with an empty
 * ID first asks a yes/no question, and answering No keeps the dialog open. Otherwise the index is
 * stored and the dialog closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuameLor.Core.FormFlow
{
    /// <summary>
    /// Represents a dialog asking which FFOrganization to use.
    /// FT-3577, FT-3580.
    /// </summary>
    public class FFOrganizationDlg : Form
    {
        private List<FFOrganization> list;
        /// <summary>
        /// Stays 0 when the dialog is cancelled, so callers must check DialogResult before using
        /// SelectedIndex.
        /// </summary>
        private int selectedIndex = 0;

        /// <summary>
        /// Creates a new instance of FFOrganizationDlg.
        /// </summary>
        /// <param name="list">The FFOrganizations.</param>
        public FFOrganizationDlg(List<FFOrganization> list)
        {
            InitializeComponent();
            this.list = list;
            if (this.comboBoxOrganization != null && list != null)
            {
                foreach (FFOrganization o in list)
                    this.comboBoxOrganization.Items.Add(o.Name);
                if (this.comboBoxOrganization.Items.Count > 0)
                    this.comboBoxOrganization.SelectedIndex = 0;
            }
            // With a null or empty list nothing is selected (index -1), so OK stays disabled.
            buttonOK.Enabled = (comboBoxOrganization.SelectedIndex >= 0);
        }

        /// <summary>
        /// The selected FFOrganization index.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            private set { selectedIndex = value; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The index is within range here because OK is only enabled while SelectedIndex >= 0.
            if (string.IsNullOrEmpty(list[comboBoxOrganization.SelectedIndex].ID))
                if (Util.ShowMessage(this, string.Format(Properties.Resources.Warning_FormFlow_OrganizationHasNoRmsId, list[comboBoxOrganization.SelectedIndex].Name), Properties.Resources.Warning, MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.No)
                    return;
            // Stored only after the empty-ID check passes or the user answers Yes.
            SelectedIndex = comboBoxOrganization.SelectedIndex;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void comboBoxOrganization_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps OK disabled whenever the selection is cleared.
            buttonOK.Enabled = (comboBoxOrganization.SelectedIndex >= 0);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FFOrganizationDlg));
            this.labelDescription = new System.Windows.Forms.Label();
            this.comboBoxOrganization = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // comboBoxOrganization
            // 
            resources.ApplyResources(this.comboBoxOrganization, "comboBoxOrganization");
            this.comboBoxOrganization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOrganization.FormattingEnabled = true;
            this.comboBoxOrganization.Name = "comboBoxOrganization";
            this.comboBoxOrganization.SelectedIndexChanged += new System.EventHandler(this.comboBoxOrganization_SelectedIndexChanged);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FormFlowOrganization
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.comboBoxOrganization);
            this.Controls.Add(this.labelDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFlowOrganization";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.ComboBox comboBoxOrganization;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
