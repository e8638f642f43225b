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
        private bool c3d5659d5bfc115578afce4eaa689a155;

        /// <summary>
        /// Set after a successful renewal request, cleared when the request list is reloaded.
        /// </summary>
        private bool c045605b9b3e6b9aec9fadbe343be5c12;

        /// <summary>
        /// The HSM service the certificates are listed from.
        /// </summary>
        private HSMWebServiceEx c37509827648835e4abd766d85b5ff16d;

        /// <summary>
        /// The certificates shown: the user's store certificates and the HSM certificates.
        /// </summary>
        private List<CertificateProxy> cb213788174aef86b19630ff81c0efba5 = new List<CertificateProxy>();

        /// <summary>
        /// The pending certificate requests shown.
        /// </summary>
        private List<PSPendingRequest> c54a2095adb6c8e2cb8b10b383115e54e;

        /// <summary>
        /// The hardware tokens found; null until EnsureTokens ran.
        /// </summary>
        private List<PKCS11Token> cb5bc750bec79ecd39db50c9e35147f05;

        /// <summary>
        /// Counters of the last listing: HSM, BankID, invalid and revoked certificates.
        /// </summary>
        private int cc94541a66aa1619910efd9efa6af4fbc;
        private int c8aa5ec87d013828a170742291dad8b95;
        private int c4d13a3b1fb278fc47ecead4759af6954;
        private int c83692b82cd7041a0135f0cdea2d3c5bb;

        /// <summary>
        /// Runs after the certificates were fetched: shows them.
        /// </summary>
        private Action dp;

        private readonly StartingTab startingTab;

        private TabControl tabs;
        private TabPage certificatesTab;
        private TabPage requestsTab;
        private ListView certificatesListView;
        private ListView c6bfdecc9d424811a6730e67ccac1d85c;
        private Button c97f875fa66fb2c06301b2a944760e616;
        private Button cf512f5a5e89fd96f073dda251dc32df3;
        private Button c582bf8654dec6ff0a546e5004721af9c;
        private Button cfa06af21cbbe40ed72bd0bf0b00ef4ac;
        private Button importCertificateButton;
        private BackgroundWorker fetchCertificatesWorker;
        private BackgroundWorker fetchPSRequestsWorker;
        private BackgroundWorker renewalWorker;

        public CertificateManagerForm(StartingTab tab)
        {
            startingTab = tab;
            c3d5659d5bfc115578afce4eaa689a155 = tab == StartingTab.PendingRequests;
            InitializeComponent();
            tabs.SelectedTab = tab == StartingTab.PendingRequests ? requestsTab : certificatesTab;
            Load += delegate { RefreshCertificates(); RefreshPSRequests(); };
        }

        /// <summary>
        /// Finds the hardware tokens once, or again when force is set.
        /// </summary>
        private void EnsureTokens(bool force)
        {
            if (cb5bc750bec79ecd39db50c9e35147f05 == null || force)
                cb5bc750bec79ecd39db50c9e35147f05 = PKCS11Token.EnumerateTokens();
        }

        /// <summary>
        /// Lists the user's store certificates, then fetches the HSM certificates in the
        /// background; the list is shown when the fetch ends.
        /// </summary>
        private void RefreshCertificates()
        {
            if (fetchCertificatesWorker.IsBusy)
                return;
            cb213788174aef86b19630ff81c0efba5.Clear();
            cc94541a66aa1619910efd9efa6af4fbc = c8aa5ec87d013828a170742291dad8b95 = c4d13a3b1fb278fc47ecead4759af6954 = c83692b82cd7041a0135f0cdea2d3c5bb = 0;
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    foreach (X509Certificate2 certificate in store.Certificates)
                    {
                        if (certificate.HasPrivateKey)
                            cb213788174aef86b19630ff81c0efba5.Add(new CertificateProxy(certificate, true));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("CertificateManagerForm: store: " + ex.Message, Logger.Verbosity.Normal);
                }
            }
            dp = ShowCertificates;
            if (Common.UserData == null)
            {
                ShowCertificates();
                return;
            }
            if (c37509827648835e4abd766d85b5ff16d == null)
                c37509827648835e4abd766d85b5ff16d = Common.HSMService ?? (Common.HSMService = new HSMWebServiceEx(Common.UserData));
            BeginWaiting(null, false, null);
            fetchCertificatesWorker.RunWorkerAsync();
        }

        private void ShowCertificates()
        {
            certificatesListView.BeginUpdate();
            certificatesListView.Items.Clear();
            foreach (CertificateProxy certificate in cb213788174aef86b19630ff81c0efba5)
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
            c97f875fa66fb2c06301b2a944760e616.Enabled = false;
            c582bf8654dec6ff0a546e5004721af9c.Enabled = cfa06af21cbbe40ed72bd0bf0b00ef4ac.Enabled = false;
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
            using (var import = new ImportCertificateForm(c37509827648835e4abd766d85b5ff16d))
                if (import.ShowDialog(this) == DialogResult.OK)
                    RefreshCertificates();
        }

        /// <summary>
        /// Processes the selected pending request (downloads its certificate when issued).
        /// </summary>
        private void OnProcessRequestClick(object sender, EventArgs e)
        {
            if (c6bfdecc9d424811a6730e67ccac1d85c.SelectedItems.Count == 0)
                return;
            var request = c6bfdecc9d424811a6730e67ccac1d85c.SelectedItems[0].Tag as PSPendingRequest;
            if (request == null || !request.IsAvailableForProcessing)
                return;
            CertRenewalProcessor.ProcessPendingRequest(request, request.IsForHSM);
            RefreshView();
        }

        private void InitializeComponent()
        {
            this.tabs = new TabControl();
            this.certificatesTab = new TabPage();
            this.requestsTab = new TabPage();
            this.certificatesListView = new ListView();
            this.c6bfdecc9d424811a6730e67ccac1d85c = new ListView();
            this.c97f875fa66fb2c06301b2a944760e616 = new Button();
            this.cf512f5a5e89fd96f073dda251dc32df3 = new Button();
            this.c582bf8654dec6ff0a546e5004721af9c = new Button();
            this.cfa06af21cbbe40ed72bd0bf0b00ef4ac = new Button();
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
            this.c582bf8654dec6ff0a546e5004721af9c.Location = new Point(6, 372);
            this.c582bf8654dec6ff0a546e5004721af9c.Size = new Size(120, 28);
            this.c582bf8654dec6ff0a546e5004721af9c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.c582bf8654dec6ff0a546e5004721af9c.Name = "refreshCertificatesButton";
            this.c582bf8654dec6ff0a546e5004721af9c.Click += delegate { RefreshCertificatesView(); };
            this.cfa06af21cbbe40ed72bd0bf0b00ef4ac.Location = new Point(132, 372);
            this.cfa06af21cbbe40ed72bd0bf0b00ef4ac.Size = new Size(120, 28);
            this.cfa06af21cbbe40ed72bd0bf0b00ef4ac.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cfa06af21cbbe40ed72bd0bf0b00ef4ac.Name = "renewButton";
            this.cfa06af21cbbe40ed72bd0bf0b00ef4ac.Click += new EventHandler(this.OnRenewClick);
            this.importCertificateButton.Location = new Point(258, 372);
            this.importCertificateButton.Size = new Size(120, 28);
            this.importCertificateButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.importCertificateButton.Name = "importCertificateButton";
            this.importCertificateButton.Click += new EventHandler(this.OnImportCertificateClick);
            this.certificatesTab.Controls.Add(this.certificatesListView);
            this.certificatesTab.Controls.Add(this.c582bf8654dec6ff0a546e5004721af9c);
            this.certificatesTab.Controls.Add(this.cfa06af21cbbe40ed72bd0bf0b00ef4ac);
            this.certificatesTab.Controls.Add(this.importCertificateButton);
            this.certificatesTab.Name = "certificatesTab";
            // pending requests: type, id, created, certificate type, status, storage
            this.c6bfdecc9d424811a6730e67ccac1d85c.View = View.Details;
            this.c6bfdecc9d424811a6730e67ccac1d85c.FullRowSelect = true;
            this.c6bfdecc9d424811a6730e67ccac1d85c.MultiSelect = false;
            for (int i = 0; i < 6; i++)
                this.c6bfdecc9d424811a6730e67ccac1d85c.Columns.Add("", 120);
            this.c6bfdecc9d424811a6730e67ccac1d85c.Location = new Point(6, 6);
            this.c6bfdecc9d424811a6730e67ccac1d85c.Size = new Size(760, 360);
            this.c6bfdecc9d424811a6730e67ccac1d85c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.c6bfdecc9d424811a6730e67ccac1d85c.Name = "requestsListView";
            this.c97f875fa66fb2c06301b2a944760e616.Location = new Point(6, 372);
            this.c97f875fa66fb2c06301b2a944760e616.Size = new Size(120, 28);
            this.c97f875fa66fb2c06301b2a944760e616.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.c97f875fa66fb2c06301b2a944760e616.Name = "refreshRequestsButton";
            this.c97f875fa66fb2c06301b2a944760e616.Click += delegate { RefreshPSRequests(); };
            this.cf512f5a5e89fd96f073dda251dc32df3.Location = new Point(132, 372);
            this.cf512f5a5e89fd96f073dda251dc32df3.Size = new Size(120, 28);
            this.cf512f5a5e89fd96f073dda251dc32df3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cf512f5a5e89fd96f073dda251dc32df3.Name = "processRequestButton";
            this.cf512f5a5e89fd96f073dda251dc32df3.Click += new EventHandler(this.OnProcessRequestClick);
            this.requestsTab.Controls.Add(this.c6bfdecc9d424811a6730e67ccac1d85c);
            this.requestsTab.Controls.Add(this.c97f875fa66fb2c06301b2a944760e616);
            this.requestsTab.Controls.Add(this.cf512f5a5e89fd96f073dda251dc32df3);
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
