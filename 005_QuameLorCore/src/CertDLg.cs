/*
 * Sets up a WinForms dialog for picking a certificate from a sortable list, along with signing
 * options: a timestamp checkbox, a reason combo, a locality box and a visual-signature panel. Each
 * constructor fills Options, either from the caller, from a WebAPI certificate filter or from a
 * signing profile, and then calls InitializeDialog. That step adds the custom reason entry,
 * attaches the list sorter and replaces the shared static validator. Options are not applied to
 * the controls until the Shown event, which runs InitializeComponentsState, resizes the list and
 * then calls the Refresh click handler. Selecting exactly one certificate enables the Select
 * button and applies any pending one-shot overrides.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using SBWinCertStorage;
using SBCustomCertStorage;
using System.Threading;
using SBX509;
using Ini;
using Microsoft.Win32;
using SBPKCS11;
using QuameLor.Core;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.LDAP;
using QuameLor.Core.SigningProfiles;
using QuameLor.Core.eToken;


namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        /// <summary>
        /// Equals the position where InitializeReasonCombo inserts the custom-reason entry in
        /// cboReason.
        /// </summary>
        private const int CustomReasonIndex = 1;

        private TElWinCertStorage winCertStorage;
        public bool UseTimeStamp;
        public TElX509Certificate selectedCert;
        public TElMemoryCertStorage chainStorage;
        public string Reason;
        private int sortColumn;
        public string Locality;
        public CertDlgOptions Options;
        public BTCertificateInfo BluetoothCertInfo;
        private byte[] _previewData;
        private bool disableReasonComboFromCode;
        private ListViewAscendingComparer compareListViewItems;
        private readonly PELDERIA.CertificateFilter.PELDERIACertificateFilter pelderiaCertFilter;
        private readonly WebAPICertificateFilter wapiCertFilter;
        private int certsCount;
        private int hsmCertsCount;
        private int tokenCertsCount;
        private bool certsLoaded;
        private BackgroundWorker certLoader;
        /// <summary>
        /// Stays null unless a signing profile was applied. While it is null,
        /// InitializeComponentsState takes locality, reason index and visualization state from
        /// Options and the registry settings instead.
        /// </summary>
        private SigningProfile ProfileFromRegistry;
        private string visualSignatureTextTemplate;
        public string VisualSignatureImage;
        private CertDlgOptions.CertDlgCheckBoxOptions chkVisualizeChange;
        private bool? changeEnableReasonCombo;
        private bool? changeEnableLocality;
        private bool isLoading;
        private eTokenPipeServer eTokenServer;
        private OpenFileDialog openImageDialog;
        private VisualSignatureTextEditDlg textEditDlg;
        private System.Windows.Forms.Timer hardwareCheckTimer;
        private bool refreshPending;
        private bool addedReasonCustom;
        public RevocationCheckSettingsOverride RevocationCheckSettingsOverride;

        private IContainer components;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ListView lstCerts;
        private CheckBox chkTimeStamp;
        private Button btnRefresh;
        private Button btnImport;
        private FlowLayoutPanel flowPanelIssuerCert;
        private CheckBox chkVisualize;
        private Panel panel11;
        private Label lblReason;
        private ComboBox cboReason;
        private Panel panel5;
        private Button btnSelect;
        private Button btnPreview;
        private Button btnCancel;
        private Panel panelOptions3;
        private ColumnHeader columnHeader5;
        private Panel panel1;
        private Label label1;
        private PictureBox pictureBox1;
        private ToolTip toolTip1;
        private PictureBox pictureBox2;
        private ColumnHeader columnHeader6;
        private PictureBox pctImage;
        private Panel panel4;
        private TextBox txtLocality;
        private Label lblLocality;
        private Label label2;
        private Label lblShowAll;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private Panel panel6;
        private Label label3;
        private Panel panel3;
        private Label lblCSPCertsType;
        private CheckBox chkVisualizeAddText;
        private Panel panel7;
        private Label label4;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private Panel panel8;
        private Label label5;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panelVisualization;
        private ToolStripMenuItem cmnuShowNonQSCertificates;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private FlowLayoutPanel panelSelectImport;
        private Button btnEditText;
        private FlowLayoutPanel flowLayoutPanel2;

        /// <summary>
        /// Starts out true.
        /// </summary>
        private bool WasQuameLorPluginOnDialog = true;

        public CertDlg()
        {
            Util.CheckInitialized();
            InitializeComponent();
            Options = new CertDlgOptions(CertDlgOptions.DialogConfiguration.Default);
            InitializeDialog();
        }

        public CertDlg(CertDlgOptions InputOptions, string pelderiaCertFilterStr = null, byte[] previewData = null)
        {
            Util.CheckInitialized();
            InitializeComponent();
            // A null InputOptions is replaced by the Default configuration, so Options is never
            // null after construction. An empty filter string (the task's attribute left out)
            // filters nothing.
            Options = InputOptions ?? new CertDlgOptions(CertDlgOptions.DialogConfiguration.Default);
            // The string is parsed once here. Later code reads pelderiaCertFilter without parsing
            // again, and a null field stands for no filtering.
            pelderiaCertFilter = string.IsNullOrEmpty(pelderiaCertFilterStr) ? null : new PELDERIA.CertificateFilter.PELDERIACertificateFilter(pelderiaCertFilterStr);
            _previewData = previewData;
            InitializeDialog();
        }

        public CertDlg(CertDlgOptions InputOptions, WebAPICertificateFilter wapiCertFilter)
        {
            Util.CheckInitialized();
            InitializeComponent();
            Options = InputOptions ?? new CertDlgOptions(CertDlgOptions.DialogConfiguration.Default);
            this.wapiCertFilter = wapiCertFilter;
            // A filter overrides the caller's certificate type and HSM flags. Any restriction,
            // meaning a type other than All or HSM disallowed, also turns off Show All so the user
            // cannot widen the list the filter narrowed.
            if (wapiCertFilter != null)
            {
                Options.CertType = wapiCertFilter.CertificateType;
                Options.AllowNativeHSMCertificatesListing = Options.AllowETokenCertificatesListing = wapiCertFilter.HSMAllowed;
                if (wapiCertFilter.CertificateType != CertDlgOptions.CertificateType.All || !wapiCertFilter.HSMAllowed)
                {
                    Logger.Log("Certificate filter restricts listing, showing all certificates is disabled", Logger.Verbosity.DEFAULT);
                    Options.AllowShowAll = false;
                }
            }
            InitializeDialog();
        }

        public CertDlg(CertDlgOptions.DialogConfiguration Config, object obj = null)
        {
            Util.CheckInitialized();
            InitializeComponent();
            Options = new CertDlgOptions(Config);
            // InitializeDialog runs before the filter or profile is applied. This still works
            // because Options only reaches the controls later, in InitializeComponentsState during
            // Shown.
            InitializeDialog();

            // A filter object takes precedence. A profile is applied only in the SigningProfile
            // configuration, and there obj is passed with 'as', so a non-profile object arrives at
            // SetFromProfile as null.
            if (obj is WebAPICertificateFilter filter)
            {
                wapiCertFilter = filter;
                Options.CertType = filter.CertificateType;
                Options.AllowNativeHSMCertificatesListing = Options.AllowETokenCertificatesListing = filter.HSMAllowed;
                if (filter.CertificateType != CertDlgOptions.CertificateType.All || !filter.HSMAllowed)
                    Options.AllowShowAll = false;
            }
            else if (Config == CertDlgOptions.DialogConfiguration.SigningProfile)
            {
                SetFromProfile(obj as SigningProfile);
            }
        }

        /// <summary>
        /// Declared readonly and set to true, so its term in the timestamp Checked expression never
        /// changes the result.
        /// </summary>
        private static readonly Boolean SettingElipticCurveDefault = true;

        public static string CustomReason = null;                      //Custom reason for signing

        /// <summary>
        /// Static, so every dialog instance shares one validator, and each new instance replaces it
        /// through SetCertValidator.
        /// </summary>
        private static SBCertValidator.TElX509CertificateValidator m_validator = null;
        private static SBX509.TSBCertificateValidity m_expectedValidityFlags = 0;
        private static int cnt = 0;
        public bool WasClosedPrematurely { get; private set; } = false;

        public bool UseVisualization
        {
            // Reads the pending options object, not chkVisualize itself, so it returns false
            // whenever no such object is held.
            get { return chkVisualizeChange != null && chkVisualizeChange.Visible && chkVisualizeChange.Checked; }
        }

        public string VisualizationText { get; private set; } = null;

        public bool AddTextToVisualization { get { return chkVisualizeAddText.Checked; } }

        private void InitializeDialog()
        {
            InitializeReasonCombo();

            if (Options.MakeTopMost)
            {
                TopMost = true;
                ShowInTaskbar = true;
            }

            compareListViewItems = new ListViewAscendingComparer();
            lstCerts.ListViewItemSorter = compareListViewItems;


            SetCertValidator();

            if (!string.IsNullOrWhiteSpace(Options.SelectButtonText))
            {
                btnSelect.Text = Options.SelectButtonText;
            }
        }

        private void InitializeReasonCombo()
        {
            cboReason.Items.Insert(1, Properties.Resources.CertDlg_Reason_Custom);
            addedReasonCustom = true;
        }

        private void SetCertValidator()
        {
            // Offline with CRL and OCSP turned off, so only the certificate and the chain in
            // system storages are checked. ValidateInvalidCertificates lets certificates that are
            // already invalid still be evaluated rather than skipped.
            m_validator = new SBCertValidator.TElX509CertificateValidator
            {
                CheckCRL = false,
                CheckOCSP = false,
                CheckValidityPeriodForTrusted = true,
                ForceCompleteChainValidationForTrusted = false,
                IgnoreCAKeyUsage = true,
                IgnoreSystemTrust = true,
                ImplicitlyTrustSelfSignedCertificates = false,
                MandatoryCRLCheck = false,
                MandatoryOCSPCheck = false,
                MandatoryRevocationCheck = false,
                OfflineMode = true,
                UseSystemStorages = true,
                ValidateInvalidCertificates = true
            };
        }

        private void InitializeComponentsState()
        {
            Logger.DebugLog("In InitializeComponentsState");

            chkTimeStamp.Visible = Options.TimeStampCheckbox.Visible;
            // Enabled requires the registry switch and the options flag, plus either a default TSA
            // URL or a login-free user, who can be offered timestamping without a configured TSA.
            chkTimeStamp.Enabled = Common.RegSettings.AddTimeStampsEnabled && Options.TimeStampCheckbox.Enabled &&
                                   (!string.IsNullOrEmpty(Common.DefaultTSA?.Url) || Common.UserData.Type == CurrentUserData.LoginType.LoginFree);

            // The checked state is set only when no subscription callback is registered or the
            // callback approves. Otherwise the checkbox keeps its designer value.
            if (Callbacks.OnCheckValidSubscription == null ||
                Callbacks.OnCheckValidSubscription(Common.UserData.GetSignerSubscriptionMode(), false, null))
            {
                if (Util.IsWSEnabledForCurrentAccount())
                {
                    // Pre-checked only when the profile, if one exists, asks for timestamps, the
                    // registry default is on, a TSA URL exists and the options request it. Any
                    // single false leaves it unchecked.
                    chkTimeStamp.Checked = ((ProfileFromRegistry == null || ProfileFromRegistry.AddTimeStamp) && Common.RegSettings.AddTimeStamps &&
                                            SettingElipticCurveDefault) && !string.IsNullOrEmpty(Common.DefaultTSA?.Url) && Options.TimeStampCheckbox.Checked;
                }
            }

            if (!Options.TimeStampCheckbox.Enabled)
                Logger.Log("Control chkTimeStamp not visile", Logger.Verbosity.DEFAULT);
            else if (string.IsNullOrEmpty(Common.DefaultTSA?.Url))
                Logger.Log("Control chkTimeStamp not enabled, because user have no default TSA configured ", Logger.Verbosity.DEFAULT);

            btnImport.Visible = Options.ShowImportButton;
            btnRefresh.Visible = Options.ShowRefreshButton;
            panelOptions3.Visible = chkTimeStamp.Visible;
            panelSelectImport.Visible = btnImport.Visible || btnRefresh.Visible;

            // Hidden buttons give their width back to panel3. For example, a 75-pixel button with
            // 3-pixel left and right margins widens panel3 by 81.
            if (!Options.ShowImportButton)
                panel3.Width += btnImport.Width + btnImport.Margin.Left + btnImport.Margin.Right;

            if (!Options.ShowRefreshButton)
                panel3.Width += btnRefresh.Width + btnRefresh.Margin.Left + btnRefresh.Margin.Right;

            // Only the three restricted types set a label. For All, panel3 is hidden below and the
            // non-QS context menu item is shown instead.
            if (Options.CertType == CertDlgOptions.CertificateType.Public)
            {
                if (!Options.AllowETokenCertificatesListing && !Options.AllowNativeHSMCertificatesListing)
                    lblCSPCertsType.Text = Properties.Resources.CertDlg_PublicOnly_NoHSM;
                else
                    lblCSPCertsType.Text = Properties.Resources.CertDlg_PublicOnly;
            }
            else if (Options.CertType == CertDlgOptions.CertificateType.QualifiedSigning)
            {
                if (!Options.AllowETokenCertificatesListing && !Options.AllowNativeHSMCertificatesListing)
                    lblCSPCertsType.Text = Properties.Resources.CertDlg_QualifiedSigningOnly_NoHSM;
                else
                    lblCSPCertsType.Text = Properties.Resources.CertDlg_QualifiedSigningOnly;
            }
            else if (Options.CertType == CertDlgOptions.CertificateType.QualifiedSeal)
            {
                if (!Options.AllowETokenCertificatesListing && !Options.AllowNativeHSMCertificatesListing)
                    lblCSPCertsType.Text = Properties.Resources.CertDlg_QualifiedSealsOnly_NoHSM;
                else
                    lblCSPCertsType.Text = Properties.Resources.CertDlg_QualifiedSealsOnly;
            }

            // Placed 5 pixels past the label's right edge, so it follows whatever resource text
            // was just set.
            lblShowAll.Left = lblCSPCertsType.Left + lblCSPCertsType.Width + 5;
            panel3.Visible = (Options.CertType != CertDlgOptions.CertificateType.All);
            cmnuShowNonQSCertificates.Visible = Options.CertType == CertDlgOptions.CertificateType.All;

            // A profile supplies its own locality, so the options text is used only when no
            // profile is loaded.
            if (ProfileFromRegistry == null)
                txtLocality.Text = Options.Locality.Text;

            panel4.Visible = Options.Locality.Visible;
            panel4.Enabled = Options.Locality.Enabled;
            cboReason.Enabled = Options.ReasonCombo.Enabled;
            lblReason.Visible = cboReason.Visible = Options.ReasonCombo.Visible;
            panel11.Visible = Options.ReasonCombo.Visible || Options.Locality.Visible;
            btnSelect.Visible = Options.ShowSelectButton;

            // Visualization options
            if (Options.VisualSignatureMode)
            {
                panelVisualization.Visible = true;
                LoadTextFromRegistry();
                chkVisualize.Enabled = (Options.Configuration == CertDlgOptions.DialogConfiguration.CerEnrollment && Common.RegSettings.VisualCheckBoxEnabled) ||
                    Options.Configuration == CertDlgOptions.DialogConfiguration.SigningProfile;
                chkVisualizeAddText.Visible = Options.ShowAddTextCheckbox;

                btnEditText.Visible = Options.ShowEditTextCheckbox;

                if (ProfileFromRegistry != null)
                {
                    chkVisualize.Checked = ProfileFromRegistry.Visualize;
                    chkVisualizeAddText.Checked = ProfileFromRegistry.UseText;
                }
                else
                {
                    pctImage.Enabled = Options.AllowImageChange;
                    if (Options.Configuration == CertDlgOptions.DialogConfiguration.CerEnrollment)
                    {
                        chkVisualize.Checked = Common.RegSettings.VisualCheckBoxChecked;
                    }
                }
                if (!Options.AllowImageChange)
                {
                    pctImage.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
            else
            {
                panelVisualization.Visible = false;
            }

            // A preset reason switches the combo to the editable DropDown style so the text shows
            // even when it is not one of the items.
            if (Options.ReasonCombo.PresetText != null)
            {
                cboReason.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
                cboReason.Text = Options.ReasonCombo.PresetText;
            }
            else
            {
                if (ProfileFromRegistry == null)
                {
                    // The flag is set before the assignment, so it is already in place when
                    // SelectedIndex changes to the first entry.
                    disableReasonComboFromCode = true;
                    cboReason.SelectedIndex = 0;
                }
            }

            if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCert)
            {
                btnSelect.Text = Properties.Resources.BtnOK;
                btnCancel.Text = Properties.Resources.BtnDismiss;
            }

            // An empty array counts as no preview. For a non-empty array, its base64 form goes to
            // the debug log and the Preview button appears.
            if (_previewData != null && _previewData.Length > 0)
            {
                Logger.DebugLog("Document's hash to sign (base64): " + Convert.ToBase64String(_previewData));
                btnPreview.Visible = true;
            }

            // Runs last because it measures the visibility that the steps above just set.
            Func_AdjustCertificatesListHeight();

            Logger.DebugLog("Finish InitializeComponentsState");
        }

        private void Func_AdjustCertificatesListHeight()
        {
            // Only the first visible panel among visualization, reason/locality and buttons is
            // checked. If its top sits above the bottom of the Select/Import strip, its top margin
            // grows by the overlap. For example, a strip bottom of 300 and a panel top of 280 add
            // 20.
            if (panelSelectImport.Visible)
            {
                foreach (Panel panel in new Panel[] { panelVisualization, panel11, panel5 })
                {
                    if (panel.Visible)
                    {
                        int top = flowPanelIssuerCert.Top + panel.Top;
                        int margin = panelSelectImport.Top + panelSelectImport.Height - top;
                        if (margin <= 0) break;

                        panel.Margin = new Padding(panel.Margin.Left, panel.Margin.Top + margin, panel.Margin.Right, panel.Margin.Bottom);
                        break;
                    }
                }
            }

            // Adds up the height and vertical margins of visible children only. If the panel was
            // 200 high and the visible parts need 150, the list grows by 50 and the panel shrinks
            // to 150.
            int newPlacement = 0;
            foreach (Control control in flowPanelIssuerCert.Controls)
                newPlacement += control.Visible ? control.Height + control.Margin.Top + control.Margin.Bottom : 0;
            lstCerts.Height += flowPanelIssuerCert.Height - newPlacement;

            flowPanelIssuerCert.Height = newPlacement;

            // Keeps the button strip 5 pixels below the resized list.
            if (panelSelectImport.Visible)
                panelSelectImport.Top = lstCerts.Top + lstCerts.Height + 5;
        }

        private void CertDlg_Shown(object sender, EventArgs e)
        {
            if (Options != null)
                Logger.Log($"CertDlg shown, {Options.Configuration} options are applied", Logger.Verbosity.DEFAULT);
            InitializeComponentsState();

            //Align combo box
            int newWidth = btnCancel.Right;
            cboReason.Left = lblReason.Left + lblReason.Width + 20;
            cboReason.Width = newWidth - cboReason.Left + 2;
            txtLocality.Left = cboReason.Left - 3;

            // The list is filled only after options and layout are applied, by calling the Refresh
            // button's handler directly.
            btnRefresh_Click(sender, e);
        }

        private void SelectedCert_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Select is enabled only when exactly one item is chosen.
            btnSelect.Enabled = lstCerts.SelectedIndices?.Count == 1;
            if (lstCerts.SelectedItems.Count > 0)
            {
                System.Windows.Forms.ListViewItem lvi = lstCerts.SelectedItems[0];
                // Items without a Tag are ignored before the pending overrides are touched, so the
                // overrides wait for a tagged item.
                if (lvi == null || lvi.Tag == null)
                    return;

                // Each pending override is applied once, on the first tagged selection, and then
                // set back to null so later selections leave the controls unchanged.
                if (chkVisualizeChange != null)
                {
                    chkVisualize.SetConf(chkVisualizeChange);
                    chkVisualizeChange = null;
                }

                if (changeEnableReasonCombo != null)
                {
                    cboReason.Enabled = changeEnableReasonCombo.Value;
                    changeEnableReasonCombo = null;
                }

                if (changeEnableLocality != null)
                {
                    panel4.Enabled = changeEnableLocality.Value;
                    changeEnableLocality = null;
                }
            }
        }
    }
}
