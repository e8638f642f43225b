/*
 * Implements a certificate-selection dialog for signing, built on a wait-capable form. Each
 * constructor checks initialization, builds the controls, sets Options (from defaults, caller
 * options, a WAPI filter or a configuration with an extra object) and calls Initialize. Initialize
 * fills the reason combo from a local reasons.txt or the shared Common.ReasonsAPI, installs the
 * list sorter and rebuilds the static certificate validator. InitializeControls then maps Options,
 * registry settings, WAPI sign data and the signing profile onto the controls, and finishes with
 * AdjustCertFlagsLayout, which reads the final visibility of the panels to resize the certificate
 * list.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

#pragma warning disable CS1587 // XML comment is not placed on a valid language element
#pragma warning disable CS1570 // XML comment has badly formed XML

#pragma warning disable CS1591

namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        private const int __DEPLOY_CONTEXT_VERSIONCODE_ = 1;

        #region Vars
        /// <summary>
        /// Declaration file for downloading Standard certificates.
        /// </summary>
        private SBWinCertStorage.TElWinCertStorage mCertStorage = null;
        #endregion

        #region Global
        /// <summary>
        /// Default constructor. The order matters: InitializeComponent must run before Initialize
        /// fills ReasonBox and sets up listView1, and Options must be assigned first because
        /// Initialize reads ReasonCombo, MakeTopMost and SelectButtonText from it.
        /// </summary>
        public CertDlg()
        {
            #pragma warning disable IDE0017 // Simplify object initialization
            Util.CheckInitialized();

            InitializeComponent();

            this.Options = new CertDlgOptions(CertDlgOptions.DialogConfiguration.Default);

            Initialize();
            #pragma warning restore IDE0017 // Simplify object initialization
        }

        /// <summary>
        /// A null InputOptions falls back to the Default configuration. The preview bytes are only
        /// stored here; InitializeControls later shows viewDocumentButton when they are non-empty.
        /// </summary>
        public CertDlg(CertDlgOptions InputOptions, string pelderiaCertFilterStr = null,
                       byte[] previewData = null)
        {
            #pragma warning disable IDE0017 // Simplify object initialization
            Util.CheckInitialized();

            InitializeComponent();

            Options = InputOptions ?? new CertDlgOptions(CertDlgOptions.DialogConfiguration.Default);

            mPreviewData = previewData;
            // An empty filter string (the task's attribute left out) filters nothing.
            mPELDERIACertFilter = string.IsNullOrEmpty(pelderiaCertFilterStr) ? null : new PELDERIA.CertificateFilter.PELDERIACertificateFilter(pelderiaCertFilterStr);
            Initialize();
            #pragma warning restore IDE0017 // Simplify object initialization
        }

        /// <summary>
        /// The WAPI filter overrides the certificate type and sets both HSM listing flags to its
        /// HSMAllowed value. The show-all option stays available only when the type is All and HSM
        /// is allowed. For example, type Public with HSMAllowed true still sets AllowShowAll to
        /// false. These overrides run before Initialize.
        /// </summary>
        public CertDlg(CertDlgOptions InputOptions, Core.CustomUrlScheme.WebAPI.WebAPICertificateFilter wapiCertFilter)
        {
            #pragma warning disable IDE0017 // Simplify object initialization
            Util.CheckInitialized();

            InitializeComponent();

            Options = InputOptions ?? new CertDlgOptions(CertDlgOptions.DialogConfiguration.Default);

            mWAPICertFilter = wapiCertFilter;

            if (wapiCertFilter != null)
            {
                this.Options.CertType = wapiCertFilter.CertificateType;
                this.Options.AllowNativeHSMCertificatesListing = this.Options.AllowETokenCertificatesListing = wapiCertFilter.HSMAllowed;
                if (wapiCertFilter.CertificateType != CertDlgOptions.CertificateType.All || !wapiCertFilter.HSMAllowed)
                {
                    Logger.Log("WAPI: Hiding cert store because HSM certificates are not allowed by default or certificate type its not public one", 
                        Logger.Verbosity.DEFAULT);
                    this.Options.AllowShowAll = false;
                }
            }

            Initialize();
            #pragma warning restore IDE0017 // Simplify object initialization
        }

        /// <summary>
        /// Unlike the other constructors, Initialize runs before obj is inspected, so the WAPI
        /// overrides are applied afterwards. This works because Initialize does not read CertType,
        /// the HSM flags or AllowShowAll.
        /// </summary>
        public CertDlg(CertDlgOptions.DialogConfiguration Config, object obj = null)
        {
            #pragma warning disable IDE0017 // Simplify object initialization
            Util.CheckInitialized();

            InitializeComponent();

            Options = new CertDlgOptions(Config);

            Initialize();
            #pragma warning restore IDE0017 // Simplify object initialization

            // The type pattern matches only a non-null WebAPICertificateFilter. A null obj or any
            // other type falls to the default branch.
            switch (obj)
            {
                case CustomUrlScheme.WebAPI.WebAPICertificateFilter filter:
                    mWAPICertFilter = filter;
                    if (filter != null)
                    {
                        this.Options.CertType = filter.CertificateType;
                        this.Options.AllowNativeHSMCertificatesListing = this.Options.AllowETokenCertificatesListing = filter.HSMAllowed;
                        if (filter.CertificateType != CertDlgOptions.CertificateType.All || !filter.HSMAllowed)
                        {
                            this.Options.AllowShowAll = false;
                        }
                    }
                    break;
                default:
                    // For a SigningProfile configuration, the "as" cast passes null to
                    // SetFromProfile when obj is not a SigningProfile.
                    if (Config == CertDlgOptions.DialogConfiguration.SigningProfile)
                    {
                        SetFromProfile(obj as SigningProfiles.SigningProfile);
                    }
                    break;
            }
        }
        #endregion

        #region Declarations
        /// <summary>
        /// This can be changed from outside.
        /// </summary>
        public static string CustomReason = null;
        #endregion

        #region Vars
        /// <summary>
        /// Acts as a gate on the initial checked state of the timestamp checkbox in
        /// InitializeControls. Because it is true, that state depends on the other conditions
        /// alone.
        /// </summary>
        private static readonly bool cbADD_TIME_STAMP_FROM_START_ENABLED = true;

        /// <summary>
        /// Static, so all dialog instances share one validator. Each new dialog replaces it through
        /// CertValidatorInitialize.
        /// </summary>
        private static SBCertValidator.TElX509CertificateValidator mCertificateValidator = null;

        private static SBX509.TSBCertificateValidity mValidity;

        private static int mDialogCounter = 0;
        #endregion

        #region Consts
        public bool UseTimeStamp;

        /// <summary>
        /// Declaration for storing user selected signer certificate.
        /// </summary>
        public SBX509.TElX509Certificate selectedCert;

        public SBCustomCertStorage.TElMemoryCertStorage chainStorage;

        /// <summary>
        /// Some text from a form.
        /// </summary>
        public string Reason;

        private int mTimeOfUse = 0;

        public string Locality;

        public CertDlgOptions Options;

        public Core.Bluetooth.Model.BTCertificateInfo BluetoothCertInfo;

        private byte[] mPreviewData;

        /// <summary>
        /// Set to true in InitializeControls just before ReasonBox.SelectedIndex is set to 0, when
        /// there is no preset reason and no profile.
        /// </summary>
        private bool isToInitiateUserCert_resonBox;

        private bool mWasClosedPrematurely = false;

        /// <summary>
        /// Gets whether dialog was closed prematurely.
        /// </summary>
        public bool WasClosedPrematurely
        {
            get
            {
                return mWasClosedPrematurely;
            }
            private set
            {
                mWasClosedPrematurely = value;
            }
        }

        private CertListViewItemComparer mLvColumnSorter;

        /// <summary>
        /// Readonly. It is assigned only by the constructor that takes a filter string and stays
        /// null when that string is null or empty.
        /// </summary>
        private readonly PELDERIA.CertificateFilter.PELDERIACertificateFilter mPELDERIACertFilter;

        /// <summary>
        /// Readonly. It is assigned by the WAPI-filter constructor, or by the configuration
        /// constructor when obj is a filter.
        /// </summary>
        private readonly Core.CustomUrlScheme.WebAPI.WebAPICertificateFilter mWAPICertFilter;

        private int mSortColumn;

        private int mCertificatesCount;

        private int mSelectedIndex;

        private bool mCertificatesLoaded;

        private System.ComponentModel.BackgroundWorker mCertLoaderWorker;

        private QuameLor.Core.SigningProfiles.SigningProfile mProfile = null;

        private string mDefaultReason;

        public string VisualSignatureImage;

        /// <summary>
        /// UseVisualization reads its Visible and Checked values.
        /// </summary>
        private CertDlgOptions.CertDlgCheckBoxOptions mVisualCheckBoxOptions;

        /// <summary>
        /// Updated state of the <see cref="cbVisual"/> checkbox.
        /// </summary>
        private bool? visualSignatureCheckboxStateChanged = null;

        private bool? addTextToVisualSignature = null;

        /// <summary>
        /// Value indicating if simple timestamp checkbox was clicked durering user OnFormShown()
        /// </summary>
        private bool timestampSelectedClickDuringFormShow;

        private QuameLor.Core.eToken.eTokenPipeServer mEtokenPipeServer = null;

        private OpenFileDialog mOpenFileDialog;

        private VisualSignatureTextEditDlg mVisualSignatureTextEditDlg;

        private string mVisualizationText;

        private Timer mTimer;

        private bool mRevocationCheckSettingsChanged = false;

        private bool isCustomReasonAdded;

        public RevocationCheckSettingsOverride RevocationCheckSettingsOverride;

        /// <summary>
        /// When true, InitializeControls disables the timestamp checkbox (without changing its
        /// checked state) and the visual-signature checkbox.
        /// </summary>
        private bool mFreeVersion;

        private bool mFirstRun = true;

        /// <summary>
        /// Reports false whenever the checkbox options are missing or hidden, even if the visual
        /// checkbox control itself is checked.
        /// </summary>
        public bool UseVisualization
        {
            get
            {
                if (mVisualCheckBoxOptions != null && mVisualCheckBoxOptions.Visible)
                {
                    return mVisualCheckBoxOptions.Checked;
                }

                return false;
            }
        }

        public string VisualizationText
        {
            get
            {
                return mVisualizationText;
            }
            private set
            {
                mVisualizationText = value;
            }
        }

        /// <summary>
        /// Reads the control directly, so it reflects the checkbox state even when addTextCheckBox
        /// is hidden.
        /// </summary>
        public bool AddTextToVisualization
        {
            get
            {
                return addTextCheckBox.Checked;
            }
        }
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ListView listView1;
        private CheckBox cbAddTS;
        private Button RefreshCertificateListBtn;
        private Button ImportCertificateBtn;
        private FlowLayoutPanel panelCertFlagsWrapper;
        private CheckBox cbVisual;
        private Panel panel15;
        private Label ReasonLbl;
        private ComboBox ReasonBox;
        private Panel panel3;
        private Button SelectBtn;
        private Button viewDocumentButton;
        private Button CancelBtn;
        private Panel portfinPanel;
        private ColumnHeader columnHeader5;
        private Panel panel4;
        private Label label1;
        private PictureBox pictureBox1;
        private ToolTip toolTip1;
        private PictureBox pictureBox2;
        private ColumnHeader columnHeader6;
        private PictureBox pbVisualSign;
        private Panel panel5;
        private TextBox ReqLocBox;
        private Label label2;
        private Label label3;
        private Label monospaceLabel1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private Panel panel6;
        private Label label4;
        private Panel panel2;
        private Label CertificateTypeInfoLabel;
        private CheckBox addTextCheckBox;
        private Panel panel8;
        private Label label5;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private Panel panel9;
        private Label label6;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel1VisualPanel;
        private ToolStripMenuItem showCertificatesByFilterToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private FlowLayoutPanel panel1;
        private Button editButton;
        private FlowLayoutPanel flowLayoutPanel2;
        #endregion

        #region Methods
        /// <summary>
        /// Fills the reason list only when the reason combo is visible. A local reasons.txt takes
        /// priority over the shared reasons API. Any exception while reading either source is
        /// swallowed, leaving whatever items were already added.
        /// </summary>
        private void Initialize()
        {
            if (Options.ReasonCombo.Visible)
            {
                try
                {
                    // oldway
                    FileInfo fi = new FileInfo("reasons.txt");
                    if (fi.Exists) // stary sposób czytania powodu podpisu z pliku, po podanej ścieżce
                    {
                        Logger.Log("OLD reasons.txt exists ...", Logger.Verbosity.DEFAULT);

                        // Files larger than 4096 bytes are ignored completely, not read partially.
                        if (fi.Length <= 4096) // limit 4 KB
                        {
                            using (StreamReader sr = new StreamReader(fi.OpenRead()))
                            {
                                string line;
                                while ((line = sr.ReadLine()) != null)
                                {
                                    if (!String.IsNullOrWhiteSpace(line))
                                    {
                                        // Blank lines and lines beginning with "Enter reason" are
                                        // skipped. Every other line becomes a combo item, and
                                        // duplicates are kept.
                                        if (!line.StartsWith("Enter reason"))
                                        {
                                            ReasonBox.Items.Add(line);
                                        }
                                    }
                                }
                            }
                        } else
                        {
                            Logger.Log("File is too long ...", Logger.Verbosity.DEFAULT);
                        }
                    }
                    else // nowy sposób czytania powodu podpisu z webapi
                    {
                        // Common.ReasonsAPI is a shared cache. The first dialog that reaches this
                        // point creates it in Append mode and downloads the reasons, and later
                        // dialogs reuse that result without downloading again.
                        if(Common.ReasonsAPI == null)
                        {
                            Common.ReasonsAPI = new WebAPI.StaticReasonsAPI(WebAPI.StaticReasonsAPI.BehaviorMode.Append);
                            Common.ReasonsAPI.DownloadReasons();
                        }

                        if(Common.ReasonsAPI.Reasons.Count > 0)
                        {
                            if(Common.ReasonsAPI.Mode == WebAPI.StaticReasonsAPI.BehaviorMode.Replace)
                            {
                                // Replace mode removes every item except index 0. Walking
                                // backwards keeps the remaining indices stable. For example, with
                                // 4 items it removes indices 3, 2 and 1, leaving only the first
                                // item before the downloaded reasons are appended.
                                for (int idx = ReasonBox.Items.Count - 1; idx > 0; idx--)
                                {
                                    ReasonBox.Items.RemoveAt(idx);
                                }
                            }

                            ReasonBox.Items.AddRange(Common.ReasonsAPI.Reasons.ToArray());
                        }
                    }
                } catch (Exception)
                {
                }
            }


            // Runs even when the reason combo is hidden. When reasons came from reasons.txt,
            // ReasonsAPI may still be null, in which case the custom entry is always added.
            if (Common.ReasonsAPI == null || Common.ReasonsAPI.CustomReasonAllowed)
            {
                AddCustomReasonToComboBoxList();
            }

            #region Top most according to input options.
            // ShowInTaskbar is switched on together with TopMost so the top-most dialog also has a
            // taskbar entry.
            if (this.Options.MakeTopMost)
            {
                this.TopMost = true;
                this.ShowInTaskbar = true;
            }

            #endregion

            // Making class instance for sorting by column head clicking.
            mLvColumnSorter = new CertListViewItemComparer();
            // Column-header clicks sort through this comparer instance, which is kept in
            // mLvColumnSorter so its settings can be changed later.
            listView1.ListViewItemSorter = mLvColumnSorter;

            CertValidatorInitialize();

            if (!string.IsNullOrWhiteSpace(this.Options.SelectButtonText))
            {
                SelectBtn.Text = this.Options.SelectButtonText;
            }
        }

        private void AddCustomReasonToComboBoxList()
        {
            // Option for "custom" user defined reason;
            ReasonBox.Items.Insert(1, Properties.Resources.CertDlg_Reason_Custom);
            isCustomReasonAdded = true;
        }

        /// <summary>
        /// Builds a fresh validator for offline use. OCSP, CRL and the mandatory revocation checks
        /// are all off, and self-signed certificates are not implicitly trusted. System stores are
        /// enabled as storages while system trust is ignored, and the validity period is checked
        /// for trusted certificates.
        /// </summary>
        private void CertValidatorInitialize()
        {
            mCertificateValidator = new SBCertValidator.TElX509CertificateValidator();

            mCertificateValidator.OfflineMode = true;
            mCertificateValidator.MandatoryOCSPCheck = false;
            mCertificateValidator.MandatoryCRLCheck = false;
            mCertificateValidator.MandatoryRevocationCheck = false;
            mCertificateValidator.ImplicitlyTrustSelfSignedCertificates = false;

            mCertificateValidator.ValidateInvalidCertificates = true;
            mCertificateValidator.CheckValidityPeriodForTrusted = true;
            mCertificateValidator.ForceCompleteChainValidationForTrusted = false;
            mCertificateValidator.CheckCRL = false;
            mCertificateValidator.CheckOCSP = false;
            mCertificateValidator.IgnoreCAKeyUsage = true;
            mCertificateValidator.IgnoreSystemTrust = true;
            mCertificateValidator.UseSystemStorages = true;
        }
        #endregion

        #region Timestamps

        /// <summary>
        /// Checks if the webapi callback has TimeStampParams with a timestamp URL defined.
        /// </summary>
        private bool HasWebAPITimestampParams
        {
            // A null TSParams gives a null Url, which counts as blank, so the property returns
            // false. It also returns false when WAPIData is not WebAPISignData.
            get
            {
                if (Common.WAPIData is Core.CustomUrlScheme.WebAPI.WebAPISignData wsd)
                {
                    return !string.IsNullOrWhiteSpace(wsd.TSParams?.Url);
                }

                return false;
            }
        }

        /// <summary>
        /// Initializes all objects on the dialog.
        /// </summary>
        private void InitializeControls()
        {
            // Applies Options to the controls in a fixed order: timestamp, buttons,
            // certificate-type label, locality and reason, visual signature, then button texts.
            // AdjustCertFlagsLayout must come last because it reads the resulting visibility of
            // the panels.
            Logger.DebugLog("SIMPLE");

            // Timestamp checkbox
            cbAddTS.Visible = this.Options.TimeStampCheckbox.Visible;

            // When the WAPI sign data supplies a timestamp URL, only its flags decide the
            // checkbox, and the free-version, registry and subscription checks below are skipped.
            if (HasWebAPITimestampParams)
            {
                if (Common.WAPIData is Core.CustomUrlScheme.WebAPI.WebAPISignData wsd)
                {
                    // A required timestamp is forced on and locked. Otherwise Enabled and Checked
                    // both take TimeStampAllowed, so an allowed timestamp starts checked.
                    if(wsd.TimeStampRequired)
                    {
                        cbAddTS.Enabled = false;
                        cbAddTS.Checked = true;
                    } else
                    {
                        cbAddTS.Enabled = cbAddTS.Checked = wsd.TimeStampAllowed;
                    }  
                }
            } else
            {
                if (mFreeVersion)
                {
                    cbAddTS.Enabled = false;
                }
                else
                {
                    // Enabled needs the registry setting, the option's Enabled flag, and either a
                    // non-empty default TSA URL or the LoginFree login type. LoginFree users can
                    // therefore get an enabled checkbox without a TSA URL.
                    cbAddTS.Enabled = Common.RegSettings.AddTimeStampsEnabled && this.Options.TimeStampCheckbox.Enabled
                        && (!String.IsNullOrEmpty(Common.DefaultTSA?.Url) || 
                        Common.UserData.Type == CurrentUserData.LoginType.LoginFree);
                }

                // With no subscription callback registered, the null-coalescing operator treats
                // the subscription as valid.
                if ((Callbacks.OnCheckValidSubscription?.Invoke(Common.UserData.GetSignerSubscriptionMode(), false, null)) ?? true)
                {
                    if (Util.IsWSEnabledForCurrentAccount())
                    {
                        // The whole && chain is the condition of the conditional operator. The
                        // checkbox takes the option's Checked value only when the profile allows
                        // timestamps (true when there is no profile), the registry enables them
                        // and a TSA URL exists. Otherwise it is false. For example, a profile with
                        // AddTimeStamp false always leaves it unchecked.
                        cbAddTS.Checked = (mProfile?.AddTimeStamp ?? true) && Common.RegSettings.AddTimeStamps && cbADD_TIME_STAMP_FROM_START_ENABLED
                        && !String.IsNullOrEmpty(Common.DefaultTSA?.Url)
                        ? this.Options.TimeStampCheckbox.Checked : false;
                    }
                }
            }

            // Only logs; it does not change any control.
            if (!this.Options.TimeStampCheckbox.Enabled)
            {
                Logger.Log("Certificate TS is disabled", Logger.Verbosity.DEFAULT);
            }
            else if (String.IsNullOrEmpty(Common.DefaultTSA?.Url))
            {
                Logger.Log("Timestamp URL is empty. TS not available for certificate.", Logger.Verbosity.DEFAULT);
            }

            // Certificate import and refresh buttons
            ImportCertificateBtn.Visible = this.Options.ShowImportButton;
            RefreshCertificateListBtn.Visible = this.Options.ShowRefreshButton;

            // The panel holding the timestamp checkbox follows the checkbox's visibility, and the
            // button panel is shown when either button is.
            portfinPanel.Visible = cbAddTS.Visible;
            panel1.Visible = ImportCertificateBtn.Visible || RefreshCertificateListBtn.Visible;
            if (!this.Options.ShowImportButton)
            {
                // Gives the hidden button's space to panel2: its width plus left and right
                // margins. For example, an 80-pixel button with 3-pixel margins widens panel2 by
                // 86 pixels. The same applies to the refresh button below.
                panel2.Width += this.ImportCertificateBtn.Width + this.ImportCertificateBtn.Margin.Left
                    + this.ImportCertificateBtn.Margin.Right;
            }
            if (!this.Options.ShowRefreshButton)
            {
                panel2.Width += this.RefreshCertificateListBtn.Width + this.RefreshCertificateListBtn.Margin.Left
                    + this.RefreshCertificateListBtn.Margin.Right;
            }

            #region Certificate type

            // Each restricted type picks a label text with or without the HSM wording, and the
            // no-HSM variant is used only when both HSM listing flags are off. Type All leaves the
            // label untouched because panel2 is hidden for it.
            if (this.Options.CertType == CertDlgOptions.CertificateType.Public)
            {
                if (!this.Options.AllowETokenCertificatesListing 
                    && !this.Options.AllowNativeHSMCertificatesListing)
                {
                    CertificateTypeInfoLabel.Text = Properties.Resources.CertDlg_PublicOnly_NoHSM;
                } else
                {
                    CertificateTypeInfoLabel.Text = Properties.Resources.CertDlg_PublicOnly;
                }

            } else if (this.Options.CertType == CertDlgOptions.CertificateType.QualifiedSigning)
            {
                if (!this.Options.AllowETokenCertificatesListing 
                    && !this.Options.AllowNativeHSMCertificatesListing)
                {
                    CertificateTypeInfoLabel.Text = Properties.Resources.CertDlg_QualifiedSigningOnly_NoHSM;
                }
                else
                {
                    CertificateTypeInfoLabel.Text = Properties.Resources.CertDlg_QualifiedSigningOnly;
                }
            } else if(this.Options.CertType == CertDlgOptions.CertificateType.QualifiedSeal)
            {
                if (!this.Options.AllowETokenCertificatesListing 
                    && !this.Options.AllowNativeHSMCertificatesListing)
                {
                    CertificateTypeInfoLabel.Text = Properties.Resources.CertDlg_QualifiedSealsOnly_NoHSM;
                }
                else
                {
                    CertificateTypeInfoLabel.Text = Properties.Resources.CertDlg_QualifiedSealsOnly;
                }
            }

            // Runs after the label text is set, so the monospace label sits 5 pixels right of the
            // label's current width.
            monospaceLabel1.Left = CertificateTypeInfoLabel.Left + CertificateTypeInfoLabel.Width + 5;
            // The filter menu item and the type panel are mutually exclusive: one is shown for
            // type All, the other for every restricted type.
            panel2.Visible = this.Options.CertType != CertDlgOptions.CertificateType.All;
            showCertificatesByFilterToolStripMenuItem.Visible =
                this.Options.CertType == CertDlgOptions.CertificateType.All;

            #endregion

            // With a profile, ReqLocBox keeps its existing text instead of the option's default
            // locality.
            if (mProfile == null)
            {
                ReqLocBox.Text = this.Options.Locality.Text;
            }
            panel5.Visible = this.Options.Locality.Visible;
            panel5.Enabled = this.Options.Locality.Enabled;

            ReasonBox.Enabled = this.Options.ReasonCombo.Enabled;
            ReasonLbl.Visible = ReasonBox.Visible = this.Options.ReasonCombo.Visible;
            // The shared reason/locality panel stays visible if either of its parts is shown.
            panel15.Visible = this.Options.ReasonCombo.Visible || this.Options.Locality.Visible;

            // Select button
            SelectBtn.Visible = this.Options.ShowSelectButton;

            // Preview
            if (this.Options.VisualSignatureMode)
            {
                panel1VisualPanel.Visible = true;
                ConfigureVisualSignatureControls();
                // The visual checkbox is editable in the View configuration when the registry
                // allows it, or in the SigningProfile configuration, and never in the free
                // version.
                cbVisual.Enabled = ((this.Options.Configuration == CertDlgOptions.DialogConfiguration.View
                    && Common.RegSettings.VisualCheckBoxEnabled)
                    || this.Options.Configuration == CertDlgOptions.DialogConfiguration.SigningProfile)
                    && !mFreeVersion;

                addTextCheckBox.Visible = this.Options.ShowAddTextCheckbox;
                editButton.Visible = this.Options.ShowEditTextCheckbox;
                // A profile sets both visual checkboxes. Without a profile, only the View
                // configuration takes the registry's checked state, and image clicks follow
                // AllowImageChange.
                if (mProfile != null)
                {
                    this.cbVisual.Checked = mProfile.Visualize;
                    this.addTextCheckBox.Checked = mProfile.UseText;
                } else
                {
                    pbVisualSign.Enabled = this.Options.AllowImageChange;
                    if (this.Options.Configuration == CertDlgOptions.DialogConfiguration.View)
                    {
                        cbVisual.Checked = Common.RegSettings.VisualCheckBoxChecked;
                    }
                }
                if (!this.Options.AllowImageChange)
                {
                    this.pbVisualSign.Cursor = Cursors.Default;
                }
            } else
            {
                panel1VisualPanel.Visible = false;
            }

            // Reason
            if (this.Options.ReasonCombo.PresetText != null)
            {
                // DropDown style is needed so the combo can show preset text that is not one of
                // its items.
                ReasonBox.DropDownStyle = ComboBoxStyle.DropDown;
                ReasonBox.Text = this.Options.ReasonCombo.PresetText;
            }
            else
            {
                // With a profile, no item is selected here, so the reason is left to the profile.
                if (mProfile == null)
                {
                    isToInitiateUserCert_resonBox = true;
                    ReasonBox.SelectedIndex = 0;
                }
            }

            // Preview panel Only OK button now
            if (this.Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCert) 
            {
                SelectBtn.Text = Properties.Resources.BtnOK;
                CancelBtn.Text = Properties.Resources.BtnDismiss;
            }

            // A null array makes the lifted comparison false, so the preview button stays hidden
            // for both null and empty data.
            if (mPreviewData?.Length > 0)
            {
                Logger.DebugLog("Content of passed OUTDATAARR for preview display is " + Convert.ToBase64String(mPreviewData));
                viewDocumentButton.Visible = true;
            }

            AdjustCertFlagsLayout();

            Logger.DebugLog("SIMPLE_END");
        }

        /// <summary>
        /// First, only the first visible panel among panel1VisualPanel, panel15 and panel3 is
        /// checked. If it starts above the bottom of panel1, its top margin is increased by the
        /// overlap. For example, with panel1 ending at 120 and the child starting at 100, the
        /// margin grows by 20. Then the wrapper is shrunk to fit its content and the freed height
        /// is given to the list.
        /// </summary>
        private void AdjustCertFlagsLayout()
        {
            int maxHeight;
            if (panel1.Visible)
            {
                foreach (Panel child in new Panel[] { panel1VisualPanel, panel15, panel3 })
                {
                    if (child.Visible)
                    {
                        int relaveToParentTop = panelCertFlagsWrapper.Top + child.Top;
                        int delta = panel1.Top + panel1.Height - relaveToParentTop;
                        if (delta <= 0)
                        {
                            break;
                        }
                        child.Margin = new Padding(child.Margin.Left, child.Margin.Top + delta, child.Margin.Right,
                            child.Margin.Bottom);
                        break;
                    }
                }
            }
            

            // Sums the height and vertical margins of every visible child, and hidden children
            // count as zero. For example, a 200-pixel wrapper with 150 pixels of visible content
            // makes listView1 50 pixels taller and the wrapper 150 pixels high. Content taller
            // than the wrapper shrinks the list instead.
            maxHeight = 0;
            foreach (Control child in panelCertFlagsWrapper.Controls)
            {
                maxHeight += child.Visible ? child.Height + child.Margin.Top + child.Margin.Bottom : 0;
            }
            listView1.Height += panelCertFlagsWrapper.Height - maxHeight;

            panelCertFlagsWrapper.Height = maxHeight;
            if (panel1.Visible)
            {
                // The button panel is moved to sit 5 pixels below the resized list.
                panel1.Top = listView1.Top + listView1.Height + 5;
            }
        }
        #endregion
    }
}
