using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.HSM;
using QuameLor.Core.Logging;
using QuameLor.Core.PS;
using QuameLor.PKCS11.Tokens;

namespace App.Signing
{
    public partial class CertificateManagerForm
    {
        /// <summary>
        /// The tab the window opens on.
        /// </summary>
        public enum StartingTab
        {
            Certificates,
            PendingRequests
        }

        /// <summary>
        /// When set, a refresh reloads only the pending requests.
        /// </summary>
        private bool refreshRequestsOnly;

        /// <summary>
        /// Set after a successful renewal request, cleared when the request list is reloaded.
        /// </summary>
        private bool renewalRequested;

        /// <summary>
        /// The HSM service the certificates are listed from.
        /// </summary>
        private HSMWebServiceEx hsmService;

        /// <summary>
        /// The certificates shown: the user's store certificates and the HSM certificates.
        /// </summary>
        private List<CertificateProxy> certificates = new List<CertificateProxy>();

        /// <summary>
        /// The pending certificate requests shown.
        /// </summary>
        private List<PSPendingRequest> pendingRequests;

        /// <summary>
        /// The hardware tokens found; null until EnsureTokens ran.
        /// </summary>
        private List<PKCS11Token> tokens;

        /// <summary>
        /// Counters of the last listing: HSM, BankID, invalid and revoked certificates.
        /// </summary>
        private int hsmCertificateCount;
        private int bankIdCertificateCount;
        private int invalidCertificateCount;
        private int revokedCertificateCount;

        /// <summary>
        /// Runs after the certificates were fetched: shows them.
        /// </summary>
        private Action dp;

        private readonly StartingTab startingTab;

        private TabControl tabs;
        private TabPage certificatesTab;
        private TabPage requestsTab;
        private ListView certificatesListView;
        private ListView requestsListView;
        private Button refreshRequestsButton;
        private Button processRequestButton;
        private Button refreshCertificatesButton;
        private Button renewButton;
        private Button importCertificateButton;
        private BackgroundWorker fetchCertificatesWorker;
        private BackgroundWorker fetchPSRequestsWorker;
        private BackgroundWorker renewalWorker;

        public CertificateManagerForm(StartingTab tab)
        {
            startingTab = tab;
            // Opening on the pending requests makes refreshes reload only the requests.
            refreshRequestsOnly = tab == StartingTab.PendingRequests;
            InitializeComponent();
            tabs.SelectedTab = tab == StartingTab.PendingRequests ? requestsTab : certificatesTab;
            // Both lists load when the window is shown. Each refresh does nothing while its own
            // load is still running.
            Load += delegate { RefreshCertificates(); RefreshPSRequests(); };
        }

        /// <summary>
        /// Finds the hardware tokens once, or again when force is set.
        /// </summary>
        private void EnsureTokens(bool force)
        {
            // Tokens are enumerated once; later calls reuse that list unless force is set.
            if (tokens == null || force)
                tokens = PKCS11Token.EnumerateTokens();
        }

        /// <summary>
        /// Lists the user's store certificates, then fetches the HSM certificates in the
        /// background; the list is shown when the fetch ends.
        /// </summary>
        private void RefreshCertificates()
        {
            // A refresh while the fetch still runs is ignored, because starting a busy
            // BackgroundWorker again throws.
            if (fetchCertificatesWorker.IsBusy)
                return;
            certificates.Clear();
            // The counters restart at zero on every refresh, so they describe only this listing.
            hsmCertificateCount = bankIdCertificateCount = invalidCertificateCount = revokedCertificateCount = 0;
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                // Only certificates with a private key are listed. If the store cannot be opened
                // or read, the failure is logged and the listing goes on with whatever was added.
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    foreach (X509Certificate2 certificate in store.Certificates)
                    {
                        if (certificate.HasPrivateKey)
                            certificates.Add(new CertificateProxy(certificate, true));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("CertificateManagerForm: store: " + ex.Message, Logger.Verbosity.Normal);
                }
            }
            dp = ShowCertificates;
            // Without a logged-in account there is no HSM fetch, and only the store certificates
            // are shown, at once.
            if (Common.UserData == null)
            {
                ShowCertificates();
                return;
            }
            if (hsmService == null)
                hsmService = Common.HSMService ?? (Common.HSMService = new HSMWebServiceEx(Common.UserData));
            BeginWaiting(null, false, null);
            fetchCertificatesWorker.RunWorkerAsync();
        }

        private void ShowCertificates()
        {
            // BeginUpdate and EndUpdate keep the list from redrawing after each added row.
            certificatesListView.BeginUpdate();
            certificatesListView.Items.Clear();
            foreach (CertificateProxy certificate in certificates)
            {
                certificatesListView.Items.Add(CreateCertificateListViewItem(certificate));
            }
            certificatesListView.EndUpdate();
        }

        /// <summary>
        /// Reloads the pending certificate requests in the background.
        /// </summary>
        private void RefreshPSRequests()
        {
            if (fetchPSRequestsWorker.IsBusy)
                return;
            refreshRequestsButton.Enabled = false;
            // The refresh and renew buttons of the certificates page are also disabled while the
            // requests load.
            refreshCertificatesButton.Enabled = renewButton.Enabled = false;
            Cursor = Cursors.WaitCursor;
            BeginWaiting(null, false, null);
            fetchPSRequestsWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Sends the renewal of an expiring certificate in the background.
        /// </summary>
        private void SendRenewalRequest(PSRenewalData data)
        {
            if (renewalWorker.IsBusy)
                return;
            BeginWaiting(null, false, null);
            renewalWorker.RunWorkerAsync(data);
        }

        private void RenewalWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var data = (PSRenewalData)e.Argument;
            // Any failure is caught and stored in Result, so the completion handler finds either
            // the data or the exception there, and Error stays null.
            try
            {
                CertRenewalProcessor.ProcessRenewal(data);
                e.Result = data;
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }
        }

        /// <summary>
        /// Renews the certificate of the selected row.
        /// </summary>
        private void OnRenewClick(object sender, EventArgs e)
        {
            if (certificatesListView.SelectedItems.Count == 0)
                return;
            var proxy = certificatesListView.SelectedItems[0].Tag as CertificateProxy;
            // Only a proxy whose certificate is a TElX509Certificate can be renewed; any other
            // selection does nothing.
            var certificate = proxy?.GetCertificate() as SBX509.TElX509Certificate;
            if (certificate == null)
                return;
            SendRenewalRequest(new PSRenewalData { ExpiringCertificate = certificate, SubjectCN = proxy.SubjectCN, SerialNoHex = proxy.SerialHEX });
        }

        /// <summary>
        /// Imports into the HSM the certificate issued for one of its keys (a manual request
        /// finalized); the list is reloaded when it was imported.
        /// </summary>
        private void OnImportCertificateClick(object sender, EventArgs e)
        {
            if (Common.UserData == null)
                return;
            using (var import = new ImportCertificateForm(hsmService))
                if (import.ShowDialog(this) == DialogResult.OK)
                    RefreshCertificates();
        }

        /// <summary>
        /// Processes the selected pending request (downloads its certificate when issued).
        /// </summary>
        private void OnProcessRequestClick(object sender, EventArgs e)
        {
            if (requestsListView.SelectedItems.Count == 0)
                return;
            var request = requestsListView.SelectedItems[0].Tag as PSPendingRequest;
            // A request not marked as available for processing is ignored.
            if (request == null || !request.IsAvailableForProcessing)
                return;
            // The request is processed on the UI thread, and the view is refreshed after it
            // finishes.
            CertRenewalProcessor.ProcessPendingRequest(request, request.IsForHSM);
            RefreshView();
        }

        private void InitializeComponent()
        {
            this.tabs = new TabControl();
            this.certificatesTab = new TabPage();
            this.requestsTab = new TabPage();
            this.certificatesListView = new ListView();
            this.requestsListView = new ListView();
            this.refreshRequestsButton = new Button();
            this.processRequestButton = new Button();
            this.refreshCertificatesButton = new Button();
            this.renewButton = new Button();
            this.importCertificateButton = new Button();
            this.fetchCertificatesWorker = new BackgroundWorker();
            this.fetchPSRequestsWorker = new BackgroundWorker();
            this.renewalWorker = new BackgroundWorker();
            this.tabs.SuspendLayout();
            this.certificatesTab.SuspendLayout();
            this.requestsTab.SuspendLayout();
            this.SuspendLayout();
            // certificates: subject, issuer, serial, valid to, storage, auth mode, in store, device, status
            this.certificatesListView.View = View.Details;
            this.certificatesListView.FullRowSelect = true;
            this.certificatesListView.MultiSelect = false;
            for (int i = 0; i < 9; i++)
                this.certificatesListView.Columns.Add("", 100);
            this.certificatesListView.Location = new Point(6, 6);
            this.certificatesListView.Size = new Size(760, 360);
            this.certificatesListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.certificatesListView.Name = "certificatesListView";
            this.refreshCertificatesButton.Location = new Point(6, 372);
            this.refreshCertificatesButton.Size = new Size(120, 28);
            this.refreshCertificatesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.refreshCertificatesButton.Name = "refreshCertificatesButton";
            this.refreshCertificatesButton.Click += delegate { RefreshCertificatesView(); };
            this.renewButton.Location = new Point(132, 372);
            this.renewButton.Size = new Size(120, 28);
            this.renewButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.renewButton.Name = "renewButton";
            this.renewButton.Click += new EventHandler(this.OnRenewClick);
            this.importCertificateButton.Location = new Point(258, 372);
            this.importCertificateButton.Size = new Size(120, 28);
            this.importCertificateButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.importCertificateButton.Name = "importCertificateButton";
            this.importCertificateButton.Click += new EventHandler(this.OnImportCertificateClick);
            this.certificatesTab.Controls.Add(this.certificatesListView);
            this.certificatesTab.Controls.Add(this.refreshCertificatesButton);
            this.certificatesTab.Controls.Add(this.renewButton);
            this.certificatesTab.Controls.Add(this.importCertificateButton);
            this.certificatesTab.Name = "certificatesTab";
            // pending requests: type, id, created, certificate type, status, storage
            this.requestsListView.View = View.Details;
            this.requestsListView.FullRowSelect = true;
            this.requestsListView.MultiSelect = false;
            for (int i = 0; i < 6; i++)
                this.requestsListView.Columns.Add("", 120);
            this.requestsListView.Location = new Point(6, 6);
            this.requestsListView.Size = new Size(760, 360);
            this.requestsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.requestsListView.Name = "requestsListView";
            this.refreshRequestsButton.Location = new Point(6, 372);
            this.refreshRequestsButton.Size = new Size(120, 28);
            this.refreshRequestsButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.refreshRequestsButton.Name = "refreshRequestsButton";
            this.refreshRequestsButton.Click += delegate { RefreshPSRequests(); };
            this.processRequestButton.Location = new Point(132, 372);
            this.processRequestButton.Size = new Size(120, 28);
            this.processRequestButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.processRequestButton.Name = "processRequestButton";
            this.processRequestButton.Click += new EventHandler(this.OnProcessRequestClick);
            this.requestsTab.Controls.Add(this.requestsListView);
            this.requestsTab.Controls.Add(this.refreshRequestsButton);
            this.requestsTab.Controls.Add(this.processRequestButton);
            this.requestsTab.Name = "requestsTab";
            this.tabs.Controls.Add(this.certificatesTab);
            this.tabs.Controls.Add(this.requestsTab);
            this.tabs.Dock = DockStyle.Fill;
            this.tabs.Name = "tabs";
            this.fetchCertificatesWorker.DoWork += new DoWorkEventHandler(this.FetchCertificatesWorker_DoWork);
            this.fetchCertificatesWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.FetchCertificatesWorker_RunWorkerCompleted);
            this.fetchPSRequestsWorker.DoWork += new DoWorkEventHandler(this.FetchPSRequestsWorker_DoWork);
            this.fetchPSRequestsWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.FetchPSRequestsWorker_RunWorkerCompleted);
            this.renewalWorker.DoWork += new DoWorkEventHandler(this.RenewalWorker_DoWork);
            this.renewalWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.RenewalWorker_RunWorkerCompleted);
            this.ClientSize = new Size(784, 440);
            this.Controls.Add(this.tabs);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "CertificateManagerForm";
            this.requestsTab.ResumeLayout(false);
            this.certificatesTab.ResumeLayout(false);
            this.tabs.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
