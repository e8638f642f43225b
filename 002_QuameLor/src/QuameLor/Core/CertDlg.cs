/*
 * Holds the certificate selection dialog's state and its setup. Every constructor checks library
 * initialization, builds the designer controls and sets Options, then calls InitializeReasons,
 * which reads Options and fills the signing-reason combo from a local file or a shared reason
 * loader. InitializeReasons also attaches a column sorter and rebuilds the shared offline
 * certificate validator. A web API filter or a signing profile, when given, narrows the
 * certificate type and hardware-token listing through Options, and can turn off the show-all
 * option.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.eToken;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.Logging;
using QuameLor.Core.SigningProfiles;
using SBCertValidator;
using SBCustomCertStorage;
using SBWinCertStorage;
using SBX509;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        #region Private Constants

        private const int InitialSelectionIndex = 1;

        #endregion

        private TElWinCertStorage winCertStorage;
        public bool UseTimeStamp;
        public static string CustomReason = CertificateFilters.StringHolder.Text;

        /// <summary>
        /// Static, so every dialog instance shares one validator; ConfigureValidator replaces it
        /// each time a dialog is constructed.
        /// </summary>
        private static TElX509CertificateValidator certValidator = CertificateFilters.CertificateValidatorHolder2.CertificateValidator;
        /// <summary>
        /// Static like the validator, so validity results are shared across dialog instances rather
        /// than kept per dialog.
        /// </summary>
        private static TSBCertificateValidity mValidity = TSBCertificateValidity.cvOk;
        private static int validityReason = 0;
        public TElX509Certificate selectedCert;
        public TElMemoryCertStorage chainStorage;
        public string Reason;
        private int previousSelectedIndex = 0;
        public string Locality;
        private static readonly bool AddTimeStampByDefault = true;

        public CertDlgOptions Options;
        public BTCertificateInfo BluetoothCertInfo = null;
        private bool allowSelection = true; 
        private byte[] previewBytes;
        private bool ReasonComboDefaulted;
        private ColumnSorter columnSorter;
        private readonly PELDERIACertificateFilter pelderiaFilter;
        private readonly WebAPICertificateFilter webApiFilter;
        private int filteredCount;
        private int qscdCount;
        private int nonQscdCount;
        private bool isConfirmed;
        /// <summary>
        /// Exposes the backing field read-only to callers; only the dialog itself can set it.
        /// </summary>
        public bool WasClosedPrematurely
        {
            get { return wasClosedPrematurely; }
            private set { wasClosedPrematurely = value; }
        }
        private bool wasClosedPrematurely;
        public string VisualSignatureImage
        {
            get { return visualSignatureImage; }
            private set { visualSignatureImage = value; }
        }
        private BackgroundWorker backgroundWorker;
        private SigningProfile signingProfile;
        private string preselectedCertificateId;
        private string visualSignatureImage;
        private CertDlgOptions.CertDlgCheckBoxOptions pendingCheckBoxOptions;
        private bool? pendingReasonEnabled;
        private bool? pendingLocalityEnabled;
        private bool keepOpenOnError;
        /// <summary>
        /// True only when pending checkbox options exist, are visible and are checked. With no
        /// pending options, or a hidden checkbox, visualization counts as off whatever the checked
        /// state.
        /// </summary>
        public bool UseVisualization
        {
            get
            {
                if (pendingCheckBoxOptions != null)
                {
                    if (pendingCheckBoxOptions.Visible)
                    {
                        return pendingCheckBoxOptions.Checked;
                    }
                }
                return false;
            }
        }
        public string VisualizationText
        {
            get { return visualizationText; }
            private set { visualizationText = value; }
        }
        private eTokenPipeServer eTokenPipe;
        public bool AddTextToVisualization
        {
            get
            {
                return addTextCheckBox.Checked;
            }
        }

        /// <summary>
        /// False whenever the shared web API data does not cast to sign data. When it does but
        /// carries no timestamp parameters, the shared holder text is tested in place of a URL. The
        /// property is true only if the tested string has a non-whitespace character.
        /// </summary>
        private bool HasTimestampUrl
        {
            get
            {
                var wapiData = CertificateFilters.TryCastToWebApiSignData.TryCast(Common.WAPIData);
                if (wapiData != null)
                {
                    return !string.IsNullOrWhiteSpace(wapiData.TSParams == null ? CertificateFilters.StringHolder.Text : wapiData.TSParams.Url);
                }
                else
                {
                    return false;
                }
            }
        }
        private OpenFileDialog certFileDialog;
        private VisualSignatureTextEditDlg visualSignatureEditor;
        private string visualizationText;		
		private Timer hardwareCheckTimer;
		/// <summary>
		/// Public, so the caller can set it before showing the dialog.
		/// </summary>
		public RevocationCheckSettingsOverride RevocationCheckSettingsOverride;

		private bool isRefreshing;

		private bool allowCustomReason;
		private bool isReadOnlyMode;
		/// <summary>
		/// Set only by the configuration-based constructor; the other constructors leave it at its
		/// default value.
		/// </summary>
		private readonly CertDlgOptions.DialogConfiguration mConfig;

        private IContainer components;
        private ColumnHeader subjectColumn;
        private ColumnHeader issuerColumn;
        private ColumnHeader validToColumn;
        private ColumnHeader storageColumn;
        private ListView certListView;
        private CheckBox timeStampCheckBox;
        private Button refreshButton;
        private Button importButton;
        private FlowLayoutPanel optionsFlowPanel;
        private CheckBox visualizationCheckBox;
        private Panel reasonPanel;
        private Label reasonLabel;
        private ComboBox reasonComboBox;
        private Panel dialogButtonsPanel;
        private Button selectButton;
        private Button previewButton;
        private Button dismissButton;
        private Panel timeStampPanel;
        private ColumnHeader friendlyNameColumn;
        private Panel filterPanel;
        private Label filterLabel;
        private PictureBox previewPictureBox;
        private ToolTip toolTip;
        private PictureBox logoPictureBox;
        private ColumnHeader validFromColumn;
        private PictureBox iconPictureBox;
        private Panel localityPanel;
        private TextBox localityTextBox;
        private Label localityLabel;
        private Label subtitleLabel;
        private Label hintLabel;
        private ContextMenuStrip listContextMenu;
        private ToolStripMenuItem viewCertMenuItem;
        private Panel qscdPanel;
        private Label qscdLabel;
        private Panel certTypeInfoPanel;
        private Label certTypeInfoLabel;
        private CheckBox addTextCheckBox;
        private Panel nonQscdPanel;
        private Label nonQscdLabel;
        private ContextMenuStrip imageContextMenu;
        private ToolStripMenuItem userImageMenuItem;
        private ToolStripMenuItem defaultImageMenuItem;
        private Panel headerPanel;
        private Label headerDetailLabel;
        private FlowLayoutPanel headerFlowPanel;
        private Panel visualSignaturePanel;
        private ToolStripMenuItem certTypeMenuItem;
        private ToolStripMenuItem allTypesMenuItem;
        private ToolStripMenuItem qualifiedSigningMenuItem;
        private ToolStripMenuItem publicMenuItem;
        private FlowLayoutPanel bottomFlowPanel;
        private Button editTextButton;
        private FlowLayoutPanel actionPanel;

		/// <summary>
		/// Options must be assigned before InitializeReasons, which reads the reason-combo
		/// visibility, MakeTopMost and SelectButtonText from it.
		/// </summary>
		public CertDlg()
        {
            Util.CheckInitialized();
            InitializeComponent();
            Options = new CertDlgOptions(CertDlgOptions.DialogConfiguration.Default);
            InitializeReasons();
        }

        /// <summary>
        /// A null options argument falls back to the default configuration, so InitializeReasons
        /// always has an Options to read.
        /// </summary>
        public CertDlg(CertDlgOptions InputOptions, string pelderiaCertFilterStr = null, byte[] previewData = null)
        {
            Util.CheckInitialized();
            InitializeComponent();
            Options = InputOptions ?? new CertDlgOptions(CertDlgOptions.DialogConfiguration.Default);
            // An empty filter string (the task's attribute left out) filters nothing.
            pelderiaFilter = string.IsNullOrEmpty(pelderiaCertFilterStr) ? null : new PELDERIACertificateFilter(pelderiaCertFilterStr);
            // Stored as given; the array is referenced, not copied.
            previewBytes = previewData;
            InitializeReasons();
        }

        /// <summary>
        /// The filter overrides the certificate type and both hardware-listing flags in the options
        /// passed in, so the caller's object is changed too.
        /// </summary>
        public CertDlg(CertDlgOptions InputOptions, WebAPICertificateFilter wapiCertFilter)
        {
            Util.CheckInitialized();
            InitializeComponent();
            Options = InputOptions ?? new CertDlgOptions(CertDlgOptions.DialogConfiguration.Default);
            webApiFilter = wapiCertFilter;
            if (wapiCertFilter != null)
            {
                Options.CertType = wapiCertFilter.CertificateType;
                // One chained assignment sets both native HSM and eToken listing from the single
                // HSMAllowed flag.
                Options.AllowNativeHSMCertificatesListing = Options.AllowETokenCertificatesListing = wapiCertFilter.HSMAllowed;
                // Show-all stays enabled only when the filter allows every type and permits HSM.
                // For example, type All with HSM disallowed still turns show-all off.
                if (wapiCertFilter.CertificateType != CertDlgOptions.CertificateType.All || !wapiCertFilter.HSMAllowed)
                {
                    Logger.Log(CertificateFilters.StringTable.Get(19646), Logger.Verbosity.DEFAULT);
                    Options.AllowShowAll = false;
                }
            }
            
            InitializeReasons();
        }

        public CertDlg(CertDlgOptions.DialogConfiguration Config, object filterOrProfile = null)
        {
            Util.CheckInitialized();
            InitializeComponent();
            // Unlike the other constructors, Options is built here from the configuration alone,
            // and filter or profile settings are applied after InitializeReasons has run.
            mConfig = Config;
            Options = new CertDlgOptions(mConfig);
            InitializeReasons();
            // A web API filter takes precedence. The signing profile is applied only when filterOrProfile is
            // not such a filter and the configuration is SigningProfile.
            var wapiCF = CertificateFilters.TryCastToWebApiCertificateFilter.TryCast(filterOrProfile);
            if (wapiCF != null)
            {
                Logger.Log(CertificateFilters.StringConcatenation.Concatenate(CertificateFilters.StringTable.Get(19780), wapiCF.ToString()), Logger.Verbosity.DEFAULT);
                webApiFilter = wapiCF;
                Options.CertType = wapiCF.CertificateType;
                Options.AllowNativeHSMCertificatesListing = Options.AllowETokenCertificatesListing = wapiCF.HSMAllowed;
                if (wapiCF.CertificateType != CertDlgOptions.CertificateType.All || !wapiCF.HSMAllowed)
                {
                    Options.AllowShowAll = false;
                }
            }
            else if (Config == CertDlgOptions.DialogConfiguration.SigningProfile)
            {
                SetFromProfile(CertificateFilters.TryCastToSigningProfile.TryCast(filterOrProfile));
            }
        }

        /// <summary>
        /// Runs from every constructor after Options is set. Only the reason loading is wrapped in
        /// the try; the custom-reason entry, topmost flag, sorter, validator and button text are
        /// applied whether or not loading succeeded.
        /// </summary>
        private void InitializeReasons()
        {
            if (Options.ReasonCombo.Visible)
            {
                try
                {
                    // A local reason file, when present, wins over the shared reason loader; the
                    // loader is then neither created nor consulted for the list.
                    var reasonFile = new FileInfo(CertificateFilters.StringTable.Get(6844));
                    if (reasonFile.Exists)
                    {
                        Logger.Log(CertificateFilters.StringTable.Get(6867), Logger.Verbosity.DEFAULT);
                        // Files larger than 4096 bytes are not read at all and only logged, so the
                        // combo keeps only its existing items.
                        if (reasonFile.Length <= 4096)
                        {
                            using (var reader = new StreamReader(reasonFile.OpenRead()))
                            {
                                string line;
                                while ((line = reader.ReadLine()) != null)
                                {
                                    if (!string.IsNullOrWhiteSpace(line))
                                    {
                                        // Blank lines and lines starting with the table prefix are
                                        // skipped; every other line is added verbatim, duplicates
                                        // included.
                                        if (!line.StartsWith(CertificateFilters.StringTable.Get(6968)))
                                        {
                                            reasonComboBox.Items.Add(line);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            Logger.Log(CertificateFilters.StringTable.Get(6973), Logger.Verbosity.DEFAULT);
                        }
                    }
                    else
                    {
                        // The loader is created and loaded once and kept in Common, so later
                        // dialogs reuse its reasons, mode and custom-reason flag.
                        if (Common.ServiceContext == null)
                        {
                            Common.ServiceContext = new CertificateFilters.SigningReasonLoader(16);
                            Common.ServiceContext.LoadReasons();
                        }
                        if (Common.ServiceContext.Reasons.Count > 0)
                        {
                            if (Common.ServiceContext.Mode == CertificateFilters.SigningReasonLoader.BehaviorMode.Replace)
                            {
                                // Replace mode removes every item except index 0. With four items,
                                // e runs 3, 2, 1 and the first entry survives before the loaded
                                // reasons are appended.
                                for (int e = reasonComboBox.Items.Count - 1; e > 0; e--)
                                {
                                    reasonComboBox.Items.RemoveAt(e);
                                }
                            }
                            reasonComboBox.Items.AddRange(Common.ServiceContext.Reasons.ToArray());
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // When a reason file was used and no loader was ever created, the custom entry is
            // always added; otherwise the shared loader's flag decides.
            if (Common.ServiceContext == null || Common.ServiceContext.CustomReasonAllowed)
            {
                AddCustomReason();
            }
            if (Options.MakeTopMost)
            {
                TopMost = true;
                // Showing in the taskbar alongside TopMost keeps the dialog reachable even when it
                // has no visible owner window.
                ShowInTaskbar = true;
            }
            // A fresh sorter per dialog; assigning it as ListViewItemSorter makes the list view
            // sort through it.
            columnSorter = new ColumnSorter();
            certListView.ListViewItemSorter = columnSorter;
            ConfigureValidator();
            if (!string.IsNullOrWhiteSpace(Options.SelectButtonText))
            {
                selectButton.Text = Options.SelectButtonText;
            }
        }

        /// <summary>
        /// Insert at index 1 requires the combo to already hold at least one item, so the custom
        /// entry always lands second, after the first designer item.
        /// </summary>
        private void AddCustomReason()
        {
            reasonComboBox.Items.Insert(1, QuameLor.Core.Properties.Resources.CertDlg_Reason_Custom);
            allowCustomReason = true;
        }

		/// <summary>
		/// Builds a validator that works offline with no CRL or OCSP checks and no mandatory
		/// revocation check. It ignores system trust settings yet still searches system certificate
		/// stores. It also checks validity periods of trusted certificates and still evaluates
		/// certificates already found invalid. Self-signed certificates are not trusted implicitly.
		/// </summary>
		private void ConfigureValidator()
        {
            certValidator = new TElX509CertificateValidator
            {
                CheckCRL = false
                ,
                CheckOCSP = false
                ,
                CheckValidityPeriodForTrusted = true
                ,
                ForceCompleteChainValidationForTrusted = false
                ,
                IgnoreCAKeyUsage = true
                ,
                IgnoreSystemTrust = true
                ,
                ImplicitlyTrustSelfSignedCertificates = false
                ,
                MandatoryCRLCheck = false
                ,
                MandatoryOCSPCheck = false
                ,
                MandatoryRevocationCheck = false
                ,
                OfflineMode = true
                ,
                UseSystemStorages = true
                ,
                ValidateInvalidCertificates = true
            };
        }
    }
}
