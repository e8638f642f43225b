using System;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core.Logging;
using QuameLor.PKCS11.Tokens;
using SBPKCS11CertStorage;

namespace App.Signing
{
    /// <summary>
    /// The card API test window (the card test switch, Common.SpecMode CardApiTest): lists the
    /// tokens a PKCS#11 module reports and the certificates on each. The module is the one given
    /// on the command line, or the configured modules without one.
    /// </summary>
    public class StartupForm : Form
    {
        private readonly string modulePath;
        private ListView tokenListView;
        private Button refreshButton;
        private Button closeButton;
        private Label statusLabel;

        public StartupForm(string modulePath)
        {
            this.modulePath = modulePath;
            InitializeComponent();
            // Listing waits for Load, so building the form never touches a PKCS#11 module, and a
            // module that fails to load only shows on the status line.
            Load += delegate { RefreshTokens(); };
        }

        /// <summary>
        /// Lists every token with its certificates (one row a certificate, or one row for a token
        /// without any); module errors go to the status line.
        /// </summary>
        private void RefreshTokens()
        {
            // EndUpdate in the finally closes this BeginUpdate, so a module error never leaves the
            // list frozen.
            tokenListView.BeginUpdate();
            tokenListView.Items.Clear();
            try
            {
                // A null or empty path lists the configured modules; otherwise only the slots of
                // that one library.
                var tokens = string.IsNullOrEmpty(modulePath) ? PKCS11Token.EnumerateTokens() : EnumerateModule(modulePath);
                foreach (PKCS11Token token in tokens)
                {
                    token.OpenStorage(true);
                    int count = token.Storage.Count;
                    // A token with no certificates still gets one row, with blank name and expiry
                    // columns.
                    if (count == 0)
                        tokenListView.Items.Add(new ListViewItem(new[] { token.GetTokenName(true), string.Empty, string.Empty }));
                    for (int i = 0; i < count; i++)
                    {
                        var certificate = token.Storage.get_Certificates(i);
                        tokenListView.Items.Add(new ListViewItem(new[] { token.GetTokenName(true), certificate.SubjectName.CommonName, certificate.ValidTo.ToString("d") }));
                    }
                }
                // The status reads "tokens / rows". For example, one token with 3 certificates and
                // one empty token give "2 / 4".
                statusLabel.Text = string.Format("{0} / {1}", tokens.Count, tokenListView.Items.Count);
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the list.
                Logger.Log("Card API test: " + ex, Logger.Verbosity.Normal);
                statusLabel.Text = ex.Message;
            }
            finally
            {
                tokenListView.EndUpdate();
            }
        }

        private static System.Collections.Generic.List<PKCS11Token> EnumerateModule(string path)
        {
            var tokens = new System.Collections.Generic.List<PKCS11Token>();
            var storage = new TElPKCS11CertStorage { DLLName = path };
            storage.Open();
            // Every slot from 0 below SlotCount becomes a token named after the library file and
            // the slot, e.g. "x 0" for x.dll.
            for (int slot = 0; slot < storage.SlotCount; slot++)
                tokens.Add(new PKCS11Token(storage, slot, slot.ToString(), System.IO.Path.GetFileNameWithoutExtension(path) + " " + slot, false));
            return tokens;
        }

        private void InitializeComponent()
        {
            this.tokenListView = new ListView();
            this.refreshButton = new Button();
            this.closeButton = new Button();
            this.statusLabel = new Label();
            this.SuspendLayout();
            this.tokenListView.View = View.Details;
            this.tokenListView.FullRowSelect = true;
            this.tokenListView.Columns.Add("", 220);
            this.tokenListView.Columns.Add("", 260);
            this.tokenListView.Columns.Add("", 100);
            this.tokenListView.Location = new Point(12, 12);
            this.tokenListView.Size = new Size(600, 300);
            this.tokenListView.Name = "tokenListView";
            this.statusLabel.Location = new Point(12, 322);
            this.statusLabel.Size = new Size(420, 22);
            this.statusLabel.Name = "statusLabel";
            this.refreshButton.Location = new Point(456, 318);
            this.refreshButton.Size = new Size(75, 28);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Text = "↻";
            this.refreshButton.Click += delegate { RefreshTokens(); };
            this.closeButton.Location = new Point(537, 318);
            this.closeButton.Size = new Size(75, 28);
            this.closeButton.Name = "closeButton";
            this.closeButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            this.closeButton.Click += delegate { Close(); };
            this.ClientSize = new Size(624, 356);
            this.Controls.Add(this.tokenListView);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.closeButton);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Name = "StartupForm";
            this.ResumeLayout(false);
        }
    }
}
