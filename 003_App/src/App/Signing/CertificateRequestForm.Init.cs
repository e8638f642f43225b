using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.PS;
using QuameLor.Core.SigningProfiles;

namespace App.Signing
{
    public partial class CertificateRequestForm
    {
        private Button signMasterRequestButton;
        private Button signMasterStatusButton;

        /// <summary>
        /// The settings window opened on the given page; it becomes CertificateRequestForm.Instance
        /// while it exists.
        /// </summary>
        public CertificateRequestForm(Pages pageToDisplay = Pages.Default)
        {
            mPageToDisplay = pageToDisplay;
            wizardState = new FeatureSet(false);
            InitializeComponent();
            // SignMaster opens on profileTab, SigningProfiles on finishTab, and every other page
            // on certificateTab.
            wizardTabs.SelectedTab = pageToDisplay == Pages.SignMaster ? profileTab : pageToDisplay == Pages.SigningProfiles ? finishTab : certificateTab;
            Instance = this;
            // Instance is cleared only if it still points at this window, so closing an older
            // window does not clear a newer one.
            FormClosed += delegate { if (Instance == this) Instance = null; };
            Load += delegate
            {
                ReloadUserData();
                RefreshRequests();
                SigningProfilesManager.GetSigningProfilesAsync(this, false, false, false, this, new SigningProfileListUpdater { Form = this, ShowWarnings = true }.RefreshSigningProfiles);
            };
        }

        /// <summary>
        /// Loads the account's counters and details from the service in the background; the
        /// count label shows the result.
        /// </summary>
        private void ReloadUserData()
        {
            // Nothing is started without a logged-in account or while a load is already running.
            if (Common.UserData == null || loadWorker.IsBusy)
                return;
            CountLabel.Visible = false;
            LoadingBar.Visible = true;
            loadWorker.RunWorkerAsync();
        }

        /// <summary>
        /// While busy the form takes no input and shows the wait cursor and progress bar.
        /// </summary>
        private void SetBusyState(bool busy)
        {
            isBusy = busy;
            // Disabling the form disables all of its controls until the busy state ends.
            Enabled = !busy;
            Cursor = busy ? Cursors.WaitCursor : Cursors.Default;
            RequestProgressBar.Visible = busy;
        }

        /// <summary>
        /// The name this computer gives the signing device with its requests.
        /// </summary>
        private string GetClientName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Asks the Bluetooth signing device for a new key pair and its certificate request
        /// (SignMaster), for the logged-in account.
        /// </summary>
        private void OnSignMasterRequestClick(object sender, EventArgs e)
        {
            if (Common.UserData == null || signWorker.IsBusy)
                return;
            SetBusyState(true);
            signWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Asks the device for the state of the listed SignMaster request (the first row).
        /// </summary>
        private void OnSignMasterStatusClick(object sender, EventArgs e)
        {
            if (RequestListView.Items.Count == 0 || statusWorker.IsBusy)
                return;
            SetBusyState(true);
            // The first column of a row holds the request ID, as RefreshRequests fills it. Only
            // the first row is asked about.
            statusWorker.RunWorkerAsync(RequestListView.Items[0].SubItems[0].Text);
        }

        private void HideProgress()
        {
            RequestProgressBar.Visible = false;
            LoadingBar.Visible = false;
        }

        /// <summary>
        /// Lists the pending certificate requests: request id, creation time and state.
        /// </summary>
        private void RefreshRequests()
        {
            RequestListView.BeginUpdate();
            RequestListView.Items.Clear();
            foreach (PSPendingRequest request in CertRenewalProcessor.GetPendingRequests(CertRenewalProcessor.PSPendingRequestType.All))
            {
                RequestListView.Items.Add(new ListViewItem(new string[] {
                    Util.StringOrEmpty(request.ID),
                    request.Created.ToString(QuameLor.Core.Properties.Resources.Format_DateTime),
                    request.GetLocalizedStatusString() }) { Tag = request });
            }
            RequestListView.EndUpdate();
        }

        /// <summary>
        /// An accepted SignMaster request waits for its certificate: the list is reloaded so the
        /// row shows the new state.
        /// </summary>
        private void OnSignMasterRequestAccepted(string signMasterName)
        {
            Logger.Log("SignMaster request accepted: " + signMasterName);
            RefreshRequests();
        }

        /// <summary>
        /// The profile buttons act on the selected row and need the option checked.
        /// </summary>
        private void finishListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool enabled = finishCheck.Checked && finishListView.SelectedItems.Count > 0;
            finishButton2.Enabled = enabled;
            finishButton3.Enabled = enabled;
            finishButton4.Enabled = enabled;
            // Buttons 2 to 4 need both the option checked and a selected row; button 1 needs only
            // the option. A change of the check box runs this too.
            finishButton1.Enabled = finishCheck.Checked;
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.wizardTabs = new TabControl();
            this.certificateTab = new TabPage();
            this.profileTab = new TabPage();
            this.finishTab = new TabPage();
            this.CountLabel = new Label();
            this.LoadingBar = new ProgressBar();
            this.finishHelpLink = new LinkLabel();
            this.RequestListView = new ListView();
            this.signMasterRequestButton = new Button();
            this.signMasterStatusButton = new Button();
            this.RequestButton = new Button();
            this.RequestProgressBar = new ProgressBar();
            this.SuccessPicture = new PictureBox();
            this.summaryConfirmCheck = new CheckBox();
            this.finishGroup = new GroupBox();
            this.finishListView = new ListView();
            this.finishCheck = new CheckBox();
            this.finishButton1 = new Button();
            this.finishButton2 = new Button();
            this.finishButton3 = new Button();
            this.finishButton4 = new Button();
            this.infoLabel4 = new Label();
            this.sealProgressBar = new ProgressBar();
            this.loadWorker = new BackgroundWorker();
            this.connectWorker = new BackgroundWorker();
            this.signWorker = new BackgroundWorker();
            this.statusWorker = new BackgroundWorker();
            this.wizardTabs.SuspendLayout();
            this.certificateTab.SuspendLayout();
            this.profileTab.SuspendLayout();
            this.finishTab.SuspendLayout();
            this.finishGroup.SuspendLayout();
            this.SuspendLayout();
            // account page: counters, purchase link, proxy test, data box login option
            this.CountLabel.Location = new Point(12, 12);
            this.CountLabel.Size = new Size(200, 20);
            this.CountLabel.Name = "CountLabel";
            this.LoadingBar.Location = new Point(12, 12);
            this.LoadingBar.Size = new Size(200, 16);
            this.LoadingBar.Style = ProgressBarStyle.Marquee;
            this.LoadingBar.Visible = false;
            this.LoadingBar.Name = "LoadingBar";
            this.finishHelpLink.Location = new Point(12, 40);
            this.finishHelpLink.Size = new Size(300, 20);
            this.finishHelpLink.Name = "finishHelpLink";
            this.finishHelpLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenPurchaseLink);
            this.RequestButton.Location = new Point(12, 72);
            this.RequestButton.Size = new Size(120, 28);
            this.RequestButton.Name = "RequestButton";
            this.RequestButton.Click += delegate
            {
                if (connectWorker.IsBusy)
                    return;
                RequestButton.Enabled = false;
                RequestProgressBar.Visible = true;
                connectWorker.RunWorkerAsync(null);
            };
            this.RequestProgressBar.Location = new Point(140, 78);
            this.RequestProgressBar.Size = new Size(120, 16);
            this.RequestProgressBar.Style = ProgressBarStyle.Marquee;
            this.RequestProgressBar.Visible = false;
            this.RequestProgressBar.Name = "RequestProgressBar";
            this.SuccessPicture.Location = new Point(268, 72);
            this.SuccessPicture.Size = new Size(28, 28);
            this.SuccessPicture.Visible = false;
            this.SuccessPicture.Name = "SuccessPicture";
            this.summaryConfirmCheck.Location = new Point(12, 110);
            this.summaryConfirmCheck.Size = new Size(300, 24);
            this.summaryConfirmCheck.Name = "summaryConfirmCheck";
            this.certificateTab.Controls.Add(this.CountLabel);
            this.certificateTab.Controls.Add(this.LoadingBar);
            this.certificateTab.Controls.Add(this.finishHelpLink);
            this.certificateTab.Controls.Add(this.RequestButton);
            this.certificateTab.Controls.Add(this.RequestProgressBar);
            this.certificateTab.Controls.Add(this.SuccessPicture);
            this.certificateTab.Controls.Add(this.summaryConfirmCheck);
            this.certificateTab.Name = "certificateTab";
            // SignMaster page: the pending requests
            this.RequestListView.View = View.Details;
            this.RequestListView.FullRowSelect = true;
            this.RequestListView.Columns.Add("", 160);
            this.RequestListView.Columns.Add("", 140);
            this.RequestListView.Columns.Add("", 160);
            this.RequestListView.Dock = DockStyle.Fill;
            this.RequestListView.Name = "RequestListView";
            this.signMasterRequestButton.Dock = DockStyle.Bottom;
            this.signMasterRequestButton.Height = 28;
            this.signMasterRequestButton.Name = "signMasterRequestButton";
            this.signMasterRequestButton.Click += new EventHandler(this.OnSignMasterRequestClick);
            this.signMasterStatusButton.Dock = DockStyle.Bottom;
            this.signMasterStatusButton.Height = 28;
            this.signMasterStatusButton.Name = "signMasterStatusButton";
            this.signMasterStatusButton.Click += new EventHandler(this.OnSignMasterStatusClick);
            this.profileTab.Controls.Add(this.RequestListView);
            this.profileTab.Controls.Add(this.signMasterRequestButton);
            this.profileTab.Controls.Add(this.signMasterStatusButton);
            this.profileTab.Name = "profileTab";
            // signing profiles page
            this.finishListView.View = View.Details;
            this.finishListView.FullRowSelect = true;
            this.finishListView.MultiSelect = false;
            for (int i = 0; i < 6; i++)
                this.finishListView.Columns.Add("", 100);
            this.finishListView.Location = new Point(6, 20);
            this.finishListView.Size = new Size(600, 240);
            this.finishListView.Name = "finishListView";
            this.finishListView.SelectedIndexChanged += new EventHandler(this.finishListView_SelectedIndexChanged);
            this.finishCheck.Location = new Point(6, 268);
            this.finishCheck.Size = new Size(300, 24);
            this.finishCheck.Name = "finishCheck";
            this.finishCheck.CheckedChanged += new EventHandler(this.finishListView_SelectedIndexChanged);
            this.finishButton1.Location = new Point(6, 298);
            this.finishButton2.Location = new Point(112, 298);
            this.finishButton3.Location = new Point(218, 298);
            this.finishButton4.Location = new Point(324, 298);
            foreach (Button button in new[] { this.finishButton1, this.finishButton2, this.finishButton3, this.finishButton4 })
                button.Size = new Size(100, 28);
            this.finishButton1.Name = "finishButton1";
            this.finishButton2.Name = "finishButton2";
            this.finishButton3.Name = "finishButton3";
            this.finishButton4.Name = "finishButton4";
            this.finishGroup.Controls.Add(this.finishListView);
            this.finishGroup.Controls.Add(this.finishCheck);
            this.finishGroup.Controls.Add(this.finishButton1);
            this.finishGroup.Controls.Add(this.finishButton2);
            this.finishGroup.Controls.Add(this.finishButton3);
            this.finishGroup.Controls.Add(this.finishButton4);
            this.finishGroup.Location = new Point(6, 6);
            this.finishGroup.Size = new Size(616, 336);
            this.finishGroup.Name = "finishGroup";
            this.infoLabel4.Location = new Point(6, 346);
            this.infoLabel4.Size = new Size(616, 20);
            this.infoLabel4.ForeColor = Color.DarkRed;
            this.infoLabel4.Visible = false;
            this.infoLabel4.Name = "infoLabel4";
            this.sealProgressBar.Location = new Point(6, 370);
            this.sealProgressBar.Size = new Size(200, 16);
            this.sealProgressBar.Style = ProgressBarStyle.Marquee;
            this.sealProgressBar.Name = "sealProgressBar";
            this.finishTab.Controls.Add(this.finishGroup);
            this.finishTab.Controls.Add(this.infoLabel4);
            this.finishTab.Controls.Add(this.sealProgressBar);
            this.finishTab.Name = "finishTab";
            this.wizardTabs.Controls.Add(this.certificateTab);
            this.wizardTabs.Controls.Add(this.profileTab);
            this.wizardTabs.Controls.Add(this.finishTab);
            this.wizardTabs.Dock = DockStyle.Fill;
            this.wizardTabs.Name = "wizardTabs";
            // background work
            this.loadWorker.DoWork += new DoWorkEventHandler(DelegateCache.Instance.LoadAccountInfo);
            this.loadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnUserDataLoaded);
            this.connectWorker.DoWork += new DoWorkEventHandler(DelegateCache.Instance.FetchProxyTestResponse);
            this.connectWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnProxyTestCompleted);
            this.signWorker.DoWork += new DoWorkEventHandler(this.RequestCertificateWork);
            this.signWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnCertificateRequestCompleted);
            this.statusWorker.DoWork += new DoWorkEventHandler(this.QuerySignMasterWork);
            this.statusWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnQuerySignMasterCompleted);
            this.ClientSize = new Size(640, 420);
            this.Controls.Add(this.wizardTabs);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "CertificateRequestForm";
            this.finishGroup.ResumeLayout(false);
            this.finishTab.ResumeLayout(false);
            this.profileTab.ResumeLayout(false);
            this.certificateTab.ResumeLayout(false);
            this.wizardTabs.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// The settings window as the signing profile dialog opens it: on the signing profiles page.
    /// ConfigProcessedSuccessfully tells whether the user closed it with OK.
    /// </summary>
    public class ConfigDialog : CertificateRequestForm
    {
        /// <summary>
        /// A null page opens the signing profiles page.
        /// </summary>
        public ConfigDialog(Pages? pageToDisplay)
            : base(pageToDisplay ?? Pages.SigningProfiles)
        {
        }

        public bool ConfigProcessedSuccessfully { get; private set; }

        /// <summary>
        /// Shows the window; with reloadProfiles the signing profiles are read from their file
        /// again first.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, bool reloadProfiles)
        {
            // The profiles are read again before the window shows them.
            if (reloadProfiles)
                SigningProfilesManager.GetSigningProfilesForCurrentUser(true, false, false, owner, null);
            DialogResult result = ShowDialog(owner);
            // Only OK counts as processed; closing the window any other way gives false.
            ConfigProcessedSuccessfully = result == DialogResult.OK;
            return result;
        }

        /// <summary>
        /// The window stores its changes at once, not only for the next run.
        /// </summary>
        public bool SaveFileOnlyForNextRun()
        {
            // This always returns false.
            return false;
        }
    }
}
