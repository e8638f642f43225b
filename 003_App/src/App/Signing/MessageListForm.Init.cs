using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.ISDS.Model;

namespace App.Signing
{
    /// <summary>
    /// The data box window: the received, sent and archived messages of the data box the stored
    /// login opens, the detail of the selected message, and the actions on it (download the
    /// signed message, forward it, report it, write a new message, filter the list, delete
    /// archived messages).
    /// </summary>
    public partial class MessageListForm : FormWithWait
    {
        /// <summary>
        /// ISDS keeps a delivered message in the data box for 90 days; the lists start there.
        /// </summary>
        private const int MessageRetentionDays = 90;

        /// <summary>
        /// The data box client of the window (one for the program); null until a login is used.
        /// </summary>
        internal static IsdsClient DataBoxService;

        /// <summary>
        /// The data box client, released when the program ends.
        /// </summary>
        public static IsdsClient AppViewContext
        {
            // Returns the shared static client, so it stays set after this window closes.
            get { return DataBoxService; }
        }

        private TabControl MessageTabs;
        private TabPage InboxTab;
        private TabPage SentTab;
        private TabPage ArchiveTab;
        private FilterableListView ReceivedListView;
        private FilterableListView SentListView;
        private FilterableListView ArchiveListView;
        private SplitContainer splitter;
        private TextBox detailBox;
        private ToolStrip toolbar;
        private ToolStripButton refreshButton;
        private ToolStripButton newMessageButton;
        private ToolStripButton downloadButton;
        private ToolStripButton forwardButton;
        private ToolStripButton reportButton;
        private ToolStripButton filterButton;
        private ToolStripButton deleteButton;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel searchInfoLabel;
        private SaveFileDialog saveDialog;
        private BackgroundWorker workerArchive;

        private DataMessageList ReceivedMessages;
        private DataMessageList SentMessages;

        /// <summary>
        /// Archived messages already read from their files.
        /// </summary>
        private List<DeliveryRecord> ArchivedMessages = new List<DeliveryRecord>();
        private DeliveryRecord DisplayedArchiveMessage;

        /// <summary>
        /// The files of the archive folder as last listed; null until listed.
        /// </summary>
        private List<ZfoMessageReference> archiveEntries;

        /// <summary>
        /// The list UpdateSelectedTab shows again when it has been loaded.
        /// </summary>
        private DataBoxList RefreshTarget = DataBoxList.ARCHIVE;

        /// <summary>
        /// Set when a message was saved since the archive was listed, so the next visit of the
        /// archive lists its folder again.
        /// </summary>
        private bool IsArchiveLoaded;

        /// <summary>
        /// Null when nothing is selected or an archived message is shown. The message actions
        /// depend on it.
        /// </summary>
        private MessageListItem selectedItem;

        private FilterDialog filterDialog = new FilterDialog();
        /// <summary>
        /// Filter options per list, made on first use and kept for the life of the window.
        /// </summary>
        private readonly Dictionary<FilterableListView, FilterDialog.FilterOptions> filters = new Dictionary<FilterableListView, FilterDialog.FilterOptions>();

        public MessageListForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Where the lists start when they hold no message yet.
        /// </summary>
        private DateTime Account
        {
            // Read again on every use, so the start moves with the clock and is always 90 days
            // before now.
            get { return DateTime.Now.AddDays(-MessageRetentionDays); }
        }

        private int ReceivedIndex
        {
            get { return IndexOfSelected(ReceivedListView, ReceivedMessages); }
        }

        private int SentIndex
        {
            get { return IndexOfSelected(SentListView, SentMessages); }
        }

        /// <summary>
        /// -1 when nothing is selected, the list is not loaded, or the selected row's message is
        /// not in the list. MultiSelect is off, so the first selected row is the only one.
        /// </summary>
        private static int IndexOfSelected(ListView listView, DataMessageList list)
        {
            if (listView.SelectedItems.Count == 0 || list?.Items == null)
                return -1;
            return list.Items.IndexOf(listView.SelectedItems[0].Tag as MessageListItem);
        }

        private bool IsValidReceivedIndex(int index)
        {
            // The index is checked against the current count, so a reload between reading the
            // index and using it is caught here.
            return index >= 0 && HasItems(ReceivedMessages) && index < ReceivedMessages.Items.Count;
        }

        private bool IsValidSentIndex(int index)
        {
            return index >= 0 && HasItems(SentMessages) && index < SentMessages.Items.Count;
        }

        private static bool HasItems(DataMessageList list)
        {
            return IsdsClient.HasHeaders(list);
        }

        /// <summary>
        /// Folder the data box messages are archived in (a folder per data box below it).
        /// </summary>
        internal static string GetArchiveRootPath()
        {
            return Util.GetHomeFolder(IsdsClientServiceFolder);
        }

        private const string IsdsClientServiceFolder = "ISDS";

        private string GetAccountArchiveFolder()
        {
            // One folder per login user name. With no client or no name, the files go to the root
            // itself. CreateDirectory does nothing when the folder exists.
            string folder = Path.Combine(GetArchiveRootPath(), DataBoxService == null ? "" : DataBoxService.GetUserName() ?? "");
            Directory.CreateDirectory(folder);
            return folder;
        }

        private bool IsLoaded(DataBoxList list)
        {
            switch (list)
            {
                // The archive counts as loaded once listed, even with no file in it.
                case DataBoxList.ARCHIVE: return archiveEntries != null;
                case DataBoxList.SENT: return HasItems(SentMessages);
                default: return HasItems(ReceivedMessages);
            }
        }

        private FilterableListView SelectedListView
        {
            get
            {
                // Any tab other than sent and archive counts as the inbox.
                if (MessageTabs.SelectedTab == SentTab) return SentListView;
                if (MessageTabs.SelectedTab == ArchiveTab) return ArchiveListView;
                return ReceivedListView;
            }
        }

        /// <summary>
        /// Uses the stored data box login: with force (the session expired) the client is made
        /// again. False with a message when no login is stored.
        /// </summary>
        private bool Login(bool force)
        {
            // An existing client is kept unless force asks for a new one.
            if (DataBoxService != null && !force)
                return true;
            // Only the first stored Basic login is used. Logins of other types are ignored.
            LoginInfo login = IsdsClient.LoadStoredLogins().FirstOrDefault(l => l.Type == LoginInfo.LoginType.Basic);
            if (login == null)
            {
                // With no stored login, even a forced login keeps the old client.
                Util.ShowMessage(this, ErrorMessages2.Error_Login_Required, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The old client's components are released before it is replaced.
            DataBoxService?.ComponentsDispose();
            IsdsClient client = new IsdsClient();
            client.SetCredentials(login.UserName, login.Password);
            // Set only once the credentials are in, so the field never holds a client without
            // them.
            DataBoxService = client;
            Logger.Log("Data box login: " + login.BoxName, Logger.Verbosity.Basic);
            return true;
        }

        /// <summary>
        /// Logs in to the data box again (force: the service ended the session) and reloads the
        /// list of the selected tab.
        /// </summary>
        internal async void Relogin(bool force)
        {
            // As async void, an exception from RefreshMessages surfaces on the UI context, not
            // with the caller.
            if (!Login(force))
                return;
            await RefreshMessages(DataBoxList.AUTO);
        }

        /// <summary>
        /// Shows the message in the detail pane; null clears it.
        /// </summary>
        private void ShowMessageDetail(MessageListItem item)
        {
            // Set before the detail is filled, because UpdateActions there reads it.
            selectedItem = item;
            ShowRecordDetail(item?.Envelope);
        }

        private void ShowRecordDetail(MessageRecord record)
        {
            if (record == null)
            {
                detailBox.Clear();
            }
            else
            {
                // The line order is fixed. A time still at MinValue gives an empty line. "g" is
                // the short date and time in LocaleSettings.Culture.
                detailBox.Lines = new string[]
                {
                    record.DmID,
                    record.DmSender,
                    record.dmSenderAddress,
                    record.DmRecipient,
                    record.dmRecipientAddress,
                    record.DmAnnotation,
                    record.dmDeliveryTime == DateTime.MinValue ? "" : record.dmDeliveryTime.ToString("g", LocaleSettings.Culture),
                    record.dmAcceptanceTime == DateTime.MinValue ? "" : record.dmAcceptanceTime.ToString("g", LocaleSettings.Culture),
                    record.Author?.ToString() ?? ""
                };
            }
            UpdateActions();
        }

        private void ResetDetail()
        {
            ShowMessageDetail(null);
        }

        private void ShowArchivedMessage()
        {
            // Cleared so that download, forward and report stay off for an archived message.
            selectedItem = null;
            ShowRecordDetail(DisplayedArchiveMessage?.Message?.Message);
        }

        /// <summary>
        /// Lists the archive files last read into the archive tab.
        /// </summary>
        private void ShowArchive()
        {
            ArchiveListView.BeginUpdate();
            ArchiveListView.MessageItems.ClearAll();
            // With the archive not listed yet, the tab is emptied.
            foreach (ZfoMessageReference reference in archiveEntries ?? new List<ZfoMessageReference>())
            {
                ArchiveListView.MessageItems.AddItem(new ListViewItem(new string[]
                {
                    reference.MessageID,
                    Path.GetFileName(reference.ZFOFilePath),
                    File.GetLastWriteTime(reference.ZFOFilePath).ToString("g", LocaleSettings.Culture)
                }) { Tag = reference });
            }
            ArchiveListView.EndUpdate();
            // Works on the list of the selected tab, which need not be the archive.
            ResizeLastColumn();
            DisplaySearchInfo();
        }

        /// <summary>
        /// Shows how many messages the list of the selected tab holds and the period it covers.
        /// </summary>
        private void DisplaySearchInfo()
        {
            FilterableListView listView = SelectedListView;
            string count = listView.Items.Count.ToString();
            // The count is of the rows the list holds as filtered. The archive shows it alone; the
            // other lists add the period, e.g. "12 (start - today)" with the start 90 days back.
            searchInfoLabel.Text = listView == ArchiveListView
                ? count
                : string.Format("{0} ({1:d} - {2:d})", count, Account, DateTime.Now);
        }

        private void ResizeLastColumn()
        {
            FilterableListView listView = SelectedListView;
            if (listView.Columns.Count > 0)
                listView.Columns[listView.Columns.Count - 1].Width = -2;
        }

        private void UpdateActions()
        {
            // Download and forward need a selected message and a client; report needs a received
            // one. Delete depends on the tab alone, and the click checks for ticked rows.
            bool message = selectedItem != null && DataBoxService != null;
            downloadButton.Enabled = message;
            forwardButton.Enabled = message;
            reportButton.Enabled = message && selectedItem.Type == DataMessageType.RECEIVED;
            deleteButton.Enabled = MessageTabs.SelectedTab == ArchiveTab;
        }

        private void MessageListForm_Load(object sender, EventArgs e)
        {
            // Actions are updated even after a failed login, so they show that no client is there.
            if (Login(false))
                InitialLoad();
            UpdateActions();
        }

        private void MessageTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSelectedTab();
            UpdateActions();
        }

        private void MessageList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView listView = (ListView)sender;
            ShowMessageDetail(listView.SelectedItems.Count > 0 ? listView.SelectedItems[0].Tag as MessageListItem : null);
        }

        private async void RefreshButton_Click(object sender, EventArgs e)
        {
            if (Login(false))
                await RefreshMessages(DataBoxList.AUTO);
        }

        private void NewMessageButton_Click(object sender, EventArgs e)
        {
            ShowLoginDialog();
        }

        /// <summary>
        /// Downloads the signed message (ZFO) of the selected message and offers to save it.
        /// </summary>
        private void DownloadButton_Click(object sender, EventArgs e)
        {
            if (selectedItem == null || DataBoxService == null)
                return;
            DownloadSaveContext context = new DownloadSaveContext { form = this, cancelSource = new CancellationTokenSource() };
            // Also makes the account folder when it is missing, so the dialog starts in an
            // existing folder.
            saveDialog.InitialDirectory = GetAccountArchiveFolder();
            BeginWaiting(null, true, context.CancelDownload);
            // The result is handed to the UI thread with BeginInvoke before the context touches
            // the form.
            DataBoxService.DownloadSignedMessage(selectedItem.Envelope, selectedItem.Type == DataMessageType.SENT, context.cancelSource.Token,
                result => BeginInvoke(new Action(() =>
                {
                    context.OnDownloadCompleted(result);
                    // Set whatever the result, so the next visit of the archive lists its folder
                    // again.
                    IsArchiveLoaded = true;
                })));
        }

        /// <summary>
        /// Downloads the signed message and attaches it to a new message.
        /// </summary>
        private void ForwardButton_Click(object sender, EventArgs e)
        {
            if (selectedItem == null || DataBoxService == null)
                return;
            ForwardMessageContext context = new ForwardMessageContext { Owner = this, CancellationSource = new CancellationTokenSource() };
            BeginWaiting(null, true, context.CancelForward);
            DataBoxService.DownloadSignedMessage(selectedItem.Envelope, selectedItem.Type == DataMessageType.SENT, context.CancellationSource.Token,
                result => BeginInvoke(new Action(() => context.HandleForwardResult(result))));
        }

        private void ReportButton_Click(object sender, EventArgs e)
        {
            if (selectedItem == null || DataBoxService == null)
                return;
            // The report form is disposed once closed.
            using (SuspiciousMessageReportForm form = new SuspiciousMessageReportForm(selectedItem.Envelope, DataBoxService))
                form.ShowDialog(this);
        }

        /// <summary>
        /// Filters the list of the selected tab: the text is looked for in the columns ticked in
        /// the dialog (all when none is), and messages kept in the data vault are shown only when
        /// asked for.
        /// </summary>
        private void FilterButton_Click(object sender, EventArgs e)
        {
            FilterableListView listView = SelectedListView;
            FilterDialog.FilterDialogMode mode = listView == SentListView ? FilterDialog.FilterDialogMode.Sent
                : listView == ArchiveListView ? FilterDialog.FilterDialogMode.Archived : FilterDialog.FilterDialogMode.Received;
            FilterDialog.FilterOptions options;
            // A list filtered for the first time starts with no text, all messages included and no
            // column ticked.
            if (!filters.TryGetValue(listView, out options))
            {
                options = new FilterDialog.FilterOptions("", true, mode, new List<int>());
                filters[listView] = options;
            }
            // Cancelling leaves the list and its stored options as they were.
            if (filterDialog.ShowDialog(this, options) != DialogResult.OK)
                return;
            options.Text = filterDialog.SearchText;
            options.IncludeAll = filterDialog.IncludeAll;
            // The dialog's codes count the list's columns from 1.
            listView.ApplyFilter(options.Text, options.Filters.Select(code => code - 1).ToList(), options.IncludeAll);
            DisplaySearchInfo();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (ArchiveListView.CheckedItems.Count > 0)
                DeleteCheckedArchivedMessages();
        }

        /// <summary>
        /// Reads the archived message (a message read before is shown again at once).
        /// </summary>
        private void ArchiveListView_ItemActivate(object sender, EventArgs e)
        {
            if (ArchiveListView.SelectedItems.Count == 0)
                return;
            ZfoMessageReference reference = ArchiveListView.SelectedItems[0].Tag as ZfoMessageReference;
            if (reference == null)
                return;
            ZfoLoadContext context = new ZfoLoadContext { Owner = this, MessageId = reference.MessageID };
            // The cache is looked up only for a reference with an id. One without an id is read
            // from its file every time.
            DeliveryRecord known = reference.MessageID == null ? null : ArchivedMessages.Find(context.MatchesArchiveId);
            if (known != null)
            {
                DisplayedArchiveMessage = known;
                ShowArchivedMessage();
                return;
            }
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += context.LoadZfoInBackground;
            worker.RunWorkerCompleted += context.OnZfoLoaded;
            // No cancel handler is given, so reading the file cannot be cancelled.
            BeginWaiting(null, false, null);
            worker.RunWorkerAsync(reference);
        }

        /// <summary>
        /// Lists the signed messages (*.zfo) of the archive folder, newest first. The message id
        /// is the part of the name before "-@-" (MessageRecord.GetFilePath), else the name.
        /// </summary>
        private void WorkerArchive_DoWork(object sender, DoWorkEventArgs e)
        {
            // No folder, an empty path or a missing folder gives an empty list, not an error.
            string folder = e.Argument as string;
            List<ZfoMessageReference> entries = new List<ZfoMessageReference>();
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                foreach (FileInfo file in new DirectoryInfo(folder).GetFiles("*.zfo").OrderByDescending(f => f.LastWriteTime))
                {
                    string name = Path.GetFileNameWithoutExtension(file.Name);
                    // separator > 0: "123-@-report" gives "123", while "report" and "-@-x" keep
                    // the whole name as the id.
                    int separator = name.IndexOf("-@-", StringComparison.Ordinal);
                    entries.Add(new ZfoMessageReference(file.FullName, separator > 0 ? name.Substring(0, separator) : name));
                }
            }
            // Always a list, possibly empty.
            e.Result = entries;
        }

        private void WorkerArchive_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Waiting ends first, whether the listing failed or not.
            EndWaiting();
            if (e.Error != null)
            {
                Logger.Log("Listing the data box archive failed: " + e.Error, Logger.Verbosity.Basic);
                Util.ShowMessage(this, string.Format(ErrorMessages.Error_ArchivedMessage_Display, e.Error.Message), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On failure, the entries listed before stay as they were.
                return;
            }
            archiveEntries = e.Result as List<ZfoMessageReference>;
            // Cleared only after a successful listing.
            IsArchiveLoaded = false;
            ShowArchive();
        }

        /// <summary>
        /// Buttons show their names as text. The archive list has three columns, one for each value
        /// ShowArchive adds per file, and check boxes that pick the files to delete.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolbar = new ToolStrip();
            this.refreshButton = new ToolStripButton();
            this.newMessageButton = new ToolStripButton();
            this.downloadButton = new ToolStripButton();
            this.forwardButton = new ToolStripButton();
            this.reportButton = new ToolStripButton();
            this.filterButton = new ToolStripButton();
            this.deleteButton = new ToolStripButton();
            this.splitter = new SplitContainer();
            this.MessageTabs = new TabControl();
            this.InboxTab = new TabPage();
            this.SentTab = new TabPage();
            this.ArchiveTab = new TabPage();
            this.ReceivedListView = new FilterableListView();
            this.SentListView = new FilterableListView();
            this.ArchiveListView = new FilterableListView();
            this.detailBox = new TextBox();
            this.statusStrip = new StatusStrip();
            this.searchInfoLabel = new ToolStripStatusLabel();
            this.saveDialog = new SaveFileDialog();
            this.workerArchive = new BackgroundWorker();
            this.toolbar.SuspendLayout();
            this.splitter.Panel1.SuspendLayout();
            this.splitter.Panel2.SuspendLayout();
            this.splitter.SuspendLayout();
            this.MessageTabs.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // toolbar: the actions of the window
            ToolStripButton[] buttons = { refreshButton, newMessageButton, downloadButton, forwardButton, reportButton, filterButton, deleteButton };
            string[] names = { "refreshButton", "newMessageButton", "downloadButton", "forwardButton", "reportButton", "filterButton", "deleteButton" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Name = names[i];
                buttons[i].Text = names[i];
                buttons[i].DisplayStyle = ToolStripItemDisplayStyle.Text;
            }
            this.refreshButton.Click += new EventHandler(this.RefreshButton_Click);
            this.newMessageButton.Click += new EventHandler(this.NewMessageButton_Click);
            this.downloadButton.Click += new EventHandler(this.DownloadButton_Click);
            this.forwardButton.Click += new EventHandler(this.ForwardButton_Click);
            this.reportButton.Click += new EventHandler(this.ReportButton_Click);
            this.filterButton.Click += new EventHandler(this.FilterButton_Click);
            this.deleteButton.Click += new EventHandler(this.DeleteButton_Click);
            this.toolbar.Items.AddRange(buttons);
            this.toolbar.Name = "toolbar";
            // lists: id, other party, subject, delivery time (archive: id, file, saved)
            FilterableListView[] lists = { ReceivedListView, SentListView, ArchiveListView };
            string[] listNames = { "ReceivedListView", "SentListView", "ArchiveListView" };
            for (int i = 0; i < lists.Length; i++)
            {
                lists[i].Name = listNames[i];
                lists[i].View = View.Details;
                lists[i].FullRowSelect = true;
                lists[i].HideSelection = false;
                lists[i].MultiSelect = false;
                lists[i].Dock = DockStyle.Fill;
                for (int c = 0; c < (lists[i] == ArchiveListView ? 3 : 4); c++)
                    lists[i].Columns.Add("", 150);
            }
            this.ReceivedListView.SelectedIndexChanged += new EventHandler(this.MessageList_SelectedIndexChanged);
            this.SentListView.SelectedIndexChanged += new EventHandler(this.MessageList_SelectedIndexChanged);
            this.ArchiveListView.CheckBoxes = true;
            this.ArchiveListView.ItemActivate += new EventHandler(this.ArchiveListView_ItemActivate);
            // tabs
            this.InboxTab.Name = "InboxTab";
            this.InboxTab.Text = "InboxTab";
            this.InboxTab.Controls.Add(this.ReceivedListView);
            this.SentTab.Name = "SentTab";
            this.SentTab.Text = "SentTab";
            this.SentTab.Controls.Add(this.SentListView);
            this.ArchiveTab.Name = "ArchiveTab";
            this.ArchiveTab.Text = "ArchiveTab";
            this.ArchiveTab.Controls.Add(this.ArchiveListView);
            this.MessageTabs.Controls.Add(this.InboxTab);
            this.MessageTabs.Controls.Add(this.SentTab);
            this.MessageTabs.Controls.Add(this.ArchiveTab);
            this.MessageTabs.Dock = DockStyle.Fill;
            this.MessageTabs.Name = "MessageTabs";
            this.MessageTabs.SelectedIndexChanged += new EventHandler(this.MessageTabs_SelectedIndexChanged);
            // detail of the selected message
            this.detailBox.Dock = DockStyle.Fill;
            this.detailBox.Multiline = true;
            this.detailBox.ReadOnly = true;
            this.detailBox.ScrollBars = ScrollBars.Vertical;
            this.detailBox.Name = "detailBox";
            this.splitter.Dock = DockStyle.Fill;
            this.splitter.Orientation = Orientation.Horizontal;
            this.splitter.Name = "splitter";
            this.splitter.Panel1.Controls.Add(this.MessageTabs);
            this.splitter.Panel2.Controls.Add(this.detailBox);
            // status
            this.searchInfoLabel.Name = "searchInfoLabel";
            this.statusStrip.Items.Add(this.searchInfoLabel);
            this.statusStrip.Name = "statusStrip";
            // dialogs and workers
            this.saveDialog.DefaultExt = "zfo";
            this.saveDialog.Filter = "*.zfo|*.zfo";
            this.saveDialog.OverwritePrompt = true;
            this.workerArchive.DoWork += new DoWorkEventHandler(this.WorkerArchive_DoWork);
            this.workerArchive.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.WorkerArchive_RunWorkerCompleted);
            // form
            this.ClientSize = new Size(900, 600);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolbar);
            this.Name = "MessageListForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.MessageListForm_Load);
            this.toolbar.ResumeLayout(false);
            this.toolbar.PerformLayout();
            this.splitter.Panel1.ResumeLayout(false);
            this.splitter.Panel2.ResumeLayout(false);
            this.splitter.Panel2.PerformLayout();
            this.splitter.ResumeLayout(false);
            this.MessageTabs.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
