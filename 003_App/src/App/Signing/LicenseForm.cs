using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using QuameLor.Core;

namespace App.Signing
{
    /// <summary>
    /// Shows the licence state of the logged-in account: account status, subscription and trial
    /// validity. It only shows; the checks themselves are made where the commands run.
    /// </summary>
    public class LicenseForm : Form
    {
        private TextBox detailsTextBox;
        private Button okButton;

        public LicenseForm()
        {
            InitializeComponent();
            // The account data is read once, when the form is made, so later changes show only in
            // a new form.
            detailsTextBox.Text = BuildText(Common.UserData);
        }

        private static string BuildText(CurrentUserData user)
        {
            // With no account data, only the expired-trial text is shown.
            if (user == null)
                return ErrorMessages2.Status_Trial_Expired;
            var text = new StringBuilder();
            text.AppendLine(user.GetFullName(true));
            text.AppendLine(string.Format("{0}: {1}", user.Type, user.AccountStatus));
            if (user.SignerSubscriptionSet)
                text.AppendLine(string.Format("{0} ({1})", user.SignerSubscriptionMode, user.SignerSubscriptionDays));
            // MinValue stands for no trial date, so the trial line is left out.
            if (user.TrialValidTo != DateTime.MinValue)
                text.AppendLine(string.Format("{0}: {1}", ErrorMessages2.Status_Trial, user.TrialValidTo.ToString(QuameLor.Core.Properties.Resources.Format_Date)));
            if (user.HasExpired())
                text.AppendLine(ErrorMessages2.Status_Trial_Expired);
            return text.ToString();
        }

        private void InitializeComponent()
        {
            this.detailsTextBox = new TextBox();
            this.okButton = new Button();
            this.SuspendLayout();
            this.detailsTextBox.Multiline = true;
            this.detailsTextBox.ReadOnly = true;
            this.detailsTextBox.ScrollBars = ScrollBars.Vertical;
            this.detailsTextBox.Location = new Point(12, 12);
            this.detailsTextBox.Size = new Size(420, 180);
            this.detailsTextBox.Name = "detailsTextBox";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(357, 200);
            this.okButton.Size = new Size(75, 28);
            this.okButton.Name = "okButton";
            this.okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            this.AcceptButton = this.okButton;
            this.ClientSize = new Size(444, 240);
            this.Controls.Add(this.detailsTextBox);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "LicenseForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
