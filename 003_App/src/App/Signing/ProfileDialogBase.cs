using System;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core.SigningProfiles;

namespace App.Signing
{
    /// <summary>
    /// Base of the signing profile selection dialog: a combo box of profiles, an info line about
    /// the selected one, a note shown when no profile exists yet, and the Sign and Cancel buttons.
    /// Sign runs OnCheckAndSignAsync, whose base closes the dialog with OK.
    /// </summary>
    public class ProfileDialogBase : Form
    {
        /// <summary>
        /// Severity of the info line: its colour.
        /// </summary>
        public enum InfoType
        {
            Info,
            Warning,
            Error
        }

        protected Panel contentPanel;
        private ComboBox profileCombo;
        private Label lastSelectedLabel;
        private Label infoLabel;
        private Label firstRunLabel;
        private Button signButton;
        private Button cancelButton;

        public ProfileDialogBase()
        {
            InitializeBaseComponent();
        }

        /// <summary>
        /// Number of profiles offered.
        /// </summary>
        public int ProfileCount => profileCombo.Items.Count;

        /// <summary>
        /// Index of the selected profile, -1 when none is selected.
        /// </summary>
        public int SelectedIndex => profileCombo.SelectedIndex;

        /// <summary>
        /// The alias of the selected profile as shown, or null when none is selected.
        /// </summary>
        public string SelectedText => profileCombo.SelectedItem?.ToString();

        /// <summary>
        /// Fills the combo box with the profiles' aliases and selects the given index (none when
        /// it is out of range). Selection stays disabled until the user picks a profile.
        /// </summary>
        protected void SetSigningProfileComboItems(SigningProfile[] profiles, int selectIndex)
        {
            profileCombo.BeginUpdate();
            profileCombo.Items.Clear();
            foreach (SigningProfile profile in profiles)
            {
                profileCombo.Items.Add(profile.Alias);
            }
            profileCombo.EndUpdate();
            EnableSelection(false);
            if (selectIndex >= 0 && selectIndex < profileCombo.Items.Count)
            {
                profileCombo.SelectedIndex = selectIndex;
            }
        }

        /// <summary>
        /// Enables or disables the Sign button.
        /// </summary>
        protected void EnableSelection(bool enable)
        {
            signButton.Enabled = enable;
        }

        protected void ClearFirstRunLabel()
        {
            firstRunLabel.Visible = false;
        }

        /// <summary>
        /// Shows the first-run note when no profile is offered.
        /// </summary>
        protected void ShowFirstRunLabel(bool hasProfiles)
        {
            firstRunLabel.Visible = !hasProfiles;
            profileCombo.Enabled = hasProfiles;
        }

        protected void ShowLastSelectedProfile(string text)
        {
            lastSelectedLabel.Text = text ?? string.Empty;
        }

        /// <summary>
        /// Shows or hides the info line, coloured by its severity.
        /// </summary>
        protected void ShowSigningProfileInfo(bool show, string text, InfoType infoType)
        {
            infoLabel.Visible = show && !string.IsNullOrEmpty(text);
            infoLabel.Text = text ?? string.Empty;
            infoLabel.ForeColor = infoType == InfoType.Error ? Color.DarkRed : infoType == InfoType.Warning ? Color.Chocolate : SystemColors.ControlText;
        }

        /// <summary>
        /// A picked profile enables signing.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            EnableSelection(profileCombo.SelectedIndex >= 0);
        }

        /// <summary>
        /// Closes the dialog with OK; derived dialogs check the profile first.
        /// </summary>
        protected virtual async void OnCheckAndSignAsync(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeBaseComponent()
        {
            this.contentPanel = new Panel();
            this.profileCombo = new ComboBox();
            this.lastSelectedLabel = new Label();
            this.infoLabel = new Label();
            this.firstRunLabel = new Label();
            this.signButton = new Button();
            this.cancelButton = new Button();
            this.contentPanel.SuspendLayout();
            this.SuspendLayout();
            this.profileCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.profileCombo.Location = new Point(12, 34);
            this.profileCombo.Size = new Size(430, 24);
            this.profileCombo.Name = "profileCombo";
            this.profileCombo.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
            this.lastSelectedLabel.Location = new Point(12, 10);
            this.lastSelectedLabel.Size = new Size(430, 20);
            this.lastSelectedLabel.Name = "lastSelectedLabel";
            this.infoLabel.Location = new Point(12, 66);
            this.infoLabel.Size = new Size(430, 80);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Visible = false;
            this.firstRunLabel.Location = new Point(12, 66);
            this.firstRunLabel.Size = new Size(430, 40);
            this.firstRunLabel.Name = "firstRunLabel";
            this.firstRunLabel.Visible = false;
            this.contentPanel.Controls.Add(this.lastSelectedLabel);
            this.contentPanel.Controls.Add(this.profileCombo);
            this.contentPanel.Controls.Add(this.infoLabel);
            this.contentPanel.Controls.Add(this.firstRunLabel);
            this.contentPanel.Dock = DockStyle.Fill;
            this.contentPanel.Name = "contentPanel";
            this.signButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.signButton.Location = new Point(286, 180);
            this.signButton.Size = new Size(75, 28);
            this.signButton.Name = "signButton";
            this.signButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            this.signButton.Enabled = false;
            this.signButton.Click += new EventHandler(this.OnCheckAndSignAsync);
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.Location = new Point(367, 180);
            this.cancelButton.Size = new Size(75, 28);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.contentPanel.Controls.Add(this.signButton);
            this.contentPanel.Controls.Add(this.cancelButton);
            this.Controls.Add(this.contentPanel);
            this.AcceptButton = this.signButton;
            this.CancelButton = this.cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.contentPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
