using System;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// A simple dialog for entering a "seal PIN". Returns the PIN in the public PIN property after
    /// a successful OK result.
    /// </summary>
    public partial class SealDlg : Form
    {
        private const bool LABELS_RIGHT_ALIGNED = true;

        #region Enums
        /// <summary>
        /// Options to control dialog appearance and behavior
        /// </summary>
        [Flags]
        public enum Options
        {
            /// <summary>
            /// Show the hash output hash-only checkbox?
            /// </summary>
            DisplayHashCheckbox = 1,

            /// <summary>
            /// Allow an empty PIN?
            /// </summary>
            AllowEmptyPIN = 2,
        }
        #endregion

        #region Private members
        string _PIN;
        bool _HashOnly;
        Options _Options;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="options">Dialog behavior options (defaults to DisplayHashCheckbox)</param>
        /// <param name="title">Optional title text for the dialog - if included this option overrides the default label</param>
        public SealDlg(Options options = Options.DisplayHashCheckbox, string title = null)
        {
            InitializeComponent();

            _Options = options;

            // DisplayHashCheckbox shows the hash-only panel and hides pinPanel instead.
            bool IsSigningDialogShown = (_Options & Options.DisplayHashCheckbox) != 0;
            panel3.Visible = IsSigningDialogShown;
            pinPanel.Visible = !IsSigningDialogShown;

            // OK starts disabled unless empty PINs are allowed. textPassword_TextChanged enables
            // it once text is entered.
            this.enterButton.Enabled = (_Options & Options.AllowEmptyPIN) != 0;

            if (!String.IsNullOrWhiteSpace(title))
                this.Text = title;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The PIN. Only valid after a successful OK return from ShowDialog()
        /// </summary>
        public string PIN
        {
            get { return _PIN; }
        }

        /// <summary>
        /// Is hash-only output selected?
        /// </summary>
        public bool HashOnly
        {
            get { return _HashOnly; }
        }
        #endregion

        #region Private event handlers
        private void OKButton_Click(object sender, EventArgs e)
        {
            // If the box is disabled, _PIN keeps its previous value, which is null on a fresh
            // dialog.
            if (textPassword.Enabled)
                _PIN = textPassword.Text;

            // The checkbox is read even when its panel is hidden, in which case it returns its
            // designer state.
            _HashOnly = hashOnly.Checked;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void textPassword_TextChanged(object sender, EventArgs e)
        {
            // Whitespace-only input does not enable OK, but the stored PIN is the untrimmed text.
            this.enterButton.Enabled = ((_Options & Options.AllowEmptyPIN) != 0) || (textPassword.Text.Trim().Length > 0);
        }

        private void textPassword_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Checks Enabled so Enter cannot get past the empty-PIN rule that the button
                // enforces.
                if (this.enterButton.Enabled)
                    this.OKButton_Click(null, EventArgs.Empty);
            }
        }

        private void SealDlg_Load(object sender, EventArgs e)
        {
            // Puts the focus in the PIN box so the user can type at once.
            this.ActiveControl = this.textPassword;
        }
        #endregion
    }
}
