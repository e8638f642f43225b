using System;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core.Properties;

namespace QuameLor.Core
{
    /// <summary>
    /// Asks for the timestamp authority's user name and password after the authority refused the
    /// stored ones (HTTP 401/402). OK stores them in Common.DefaultTSA, where the signer reads them
    /// for its retry; the URL stays as it was (the default TSA URL when none was set).
    /// </summary>
    public class TSALoginDlg : Form
    {
        private readonly Label lblInfo;
        private readonly Label lblUser;
        private readonly Label lblPassword;
        private readonly TextBox tbUser;
        private readonly TextBox tbPassword;
        private readonly Button btnOK;
        private readonly Button btnCancel;

        /// <param name="afterRefusal">true when the authority has just refused the credentials: the
        /// refusal is shown above the fields.</param>
        public TSALoginDlg(bool afterRefusal)
        {
            Text = Resources.Error_Title_Unauthorized;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 150);

            lblInfo = new Label { Location = new Point(12, 9), Size = new Size(336, 32), Text = afterRefusal ? Resources.Error_Sign_TSAUnauthorized : string.Empty };
            lblUser = new Label { Location = new Point(12, 48), Size = new Size(110, 20), Text = Resources.Username };
            tbUser = new TextBox { Location = new Point(128, 45), Size = new Size(220, 20) };
            lblPassword = new Label { Location = new Point(12, 78), Size = new Size(110, 20), Text = "Password" };
            tbPassword = new TextBox { Location = new Point(128, 75), Size = new Size(220, 20), UseSystemPasswordChar = true };
            btnOK = new Button { Location = new Point(192, 112), Size = new Size(75, 25), Text = "OK", DialogResult = DialogResult.OK };
            btnCancel = new Button { Location = new Point(273, 112), Size = new Size(75, 25), Text = "Cancel", DialogResult = DialogResult.Cancel };

            Controls.AddRange(new Control[] { lblInfo, lblUser, tbUser, lblPassword, tbPassword, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            btnOK.Click += OnOKClick;
        }

        /// <summary>
        /// The fields start with the current credentials each time the dialog is shown, so a reused
        /// instance never shows stale input.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            tbUser.Text = Common.DefaultTSA?.User ?? string.Empty;
            tbPassword.Text = Common.DefaultTSA?.Password ?? string.Empty;
            (string.IsNullOrEmpty(tbUser.Text) ? tbUser : tbPassword).Focus();
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            if (Common.DefaultTSA == null)
                Common.DefaultTSA = new TSAParams(Util.GetDefaultTSAURL(), null, null);
            Common.DefaultTSA.User = tbUser.Text;
            Common.DefaultTSA.Password = tbPassword.Text;
        }
    }
}
