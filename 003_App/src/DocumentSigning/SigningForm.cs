/*
 * Holds the state of a Windows Forms signing window built on FormWithWait: public route strings
 * and dash-prefixed option strings, private key names for redaction data, two size caps, many
 * BackgroundWorker and timer fields, and the fields for the ribbon, panel, status-strip and dialog
 * controls. Every field starts at its language default (null, false or 0) until it is assigned.
 * Static fields such as Instance, CurrentDocument, SharedAreaOptions, DefaultOutputFolder and
 * pendingFiles exist once per type, so every SigningForm and every thread sees the same value. The
 * Label alias is needed because both System.Windows.Forms and System.Reflection.Emit define a
 * Label type, and the bare name would otherwise be ambiguous and fail to compile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Reflection.Emit;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Timers;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using QuameLor.Core;
using QuameLor.Core.Authenticator;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.eToken;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.HtmlReport;
using QuameLor.Core.LOTL;
using QuameLor.Core.PowerPointMetaData;
using QuameLor.Core.Widgets;
using QuameLor.LTDQWS;
using QuameLor.LTDService;
using QuameLor.Sig.Structure;
using QuameLor.Viewers;
using QuameLor.Widgets;
using Microsoft.WindowsAPICodePack.Shell;
using Newtonsoft.Json;
using nsoftware.SecureBlackbox;
using nsoftware.SecureBlackbox.PKCS11;
using pdftron.Common;
using pdftron.CoreLogic;
using pdftron.FDF;
using pdftron.PDF;
using Dalvavia.SignPDF.NET;

namespace DocumentSigning;

public partial class SigningForm : FormWithWait
{
	/// <summary>
	/// The route strings all begin with a slash. Because they are public const, their values are
	/// copied into any referencing assembly at compile time, so changing one means rebuilding those
	/// callers as well.
	/// </summary>
	public const string ConvertRoute = "/convert";

	public const string SignRoute = "/sign";

	public const string BatchSignRoute = "/batchsign";

	public const string SignPdfRoute = "/signpdf";

	public const string SignOfficeRoute = "/signoffice";

	public const string VerifyRoute = "/verify";

	public const string PrintedRoute = "/printed";

	public const string VisualRoute = "/visual";

	/// <summary>
	/// The option strings begin with a single dash, which keeps them apart from the slash-prefixed
	/// route strings above.
	/// </summary>
	public const string TimestampOption = "-timestamp";

	public const string ConvertOption = "-convert";

	public const string ExternalOption = "-external";

	public const string SigningProfileOption = "-signingprofileid";

	/// <summary>
	/// These are private key names for redaction data: a mask key, a rectangle key, a page key and
	/// four coordinate keys, x1, x2, y1 and y2, which give two values on each axis.
	/// </summary>
	private const string redactMaskKey = "redact_mask";

	private const string redactRectKey = "redact_rect";

	private const string pageKey = "page";

	private const string x1Key = "x1";

	private const string x2Key = "x2";

	private const string y1Key = "y1";

	private const string y2Key = "y2";

	/// <summary>
	/// 52428800 bytes is 50 × 1024 × 1024, which is 50 MiB. As an int it sits far below
	/// Int32.MaxValue, and comparing it with a long length widens it without loss.
	/// </summary>
	public const int MaxFileSize = 52428800;

	/// <summary>
	/// 5242880 is 5 × 1024 × 1024, which is 5 MiB and exactly one tenth of MaxFileSize, so any size
	/// within this cap is also within the file cap.
	/// </summary>
	public const int MaxPreviewSize = 5242880;

	private int retryCount;

	private int progressValue;

	private bool isBusy;

	/// <summary>
	/// This field is static, so one document reference is shared by every SigningForm and every
	/// thread, including BackgroundWorker DoWork handlers that run off the UI thread.
	/// </summary>
	public static PDFDocEx CurrentDocument;

	private bool isSigning;

	/// <summary>
	/// A BackgroundWorker runs DoWork on a thread-pool thread. Its ProgressChanged and
	/// RunWorkerCompleted events are raised on the synchronization context of the thread that
	/// called RunWorkerAsync, so controls should be touched in those handlers rather than in
	/// DoWork.
	/// </summary>
	private BackgroundWorker convertWorker;

	private VisSignAwareness mVisSignAw;

	private bool isVerified;

	private long lastActivityTicks;

	private SignatureProperties signatureProperties;

	private Rect selectionRect;

	private SignatureCollection currentOperation;

	private int pageNumber;

	/// <summary>
	/// These static flags start false until assigned and are shared by all instances, so a value
	/// set through one form is seen through any other.
	/// </summary>
	private static bool isLicenseValid;

	private static bool isServerReachable;

	private static bool isFirstRun;

	private static bool isDemoMode;

	[Obsolete]
	private string legacyOutputPath;

	public static SigningView SharedAreaOptions;

	private PasswordDlg passwordDialog;

	/// <summary>
	/// This static handle to a form is null until assigned, so code that reads it cannot assume a
	/// form exists.
	/// </summary>
	public static SigningForm Instance;

	public ConvertOptions ConvertSettings;

	private BackgroundWorker signWorker;

	private BackgroundWorker batchSignWorker;

	private BackgroundWorker signWorker2;

	private BackgroundWorker printWorker;

	private BackgroundWorker timestampWorker;

	private BackgroundWorker externalWorker;

	private BackgroundWorker loadWorker;

	private BackgroundWorker pollWorker;

	private BackgroundWorker previewWorker;

	private BackgroundWorker fileWorker;

	private BackgroundWorker batchWorker;

	private BackgroundWorker documentWorker;

	private BackgroundWorker pdfConvertWorker;

	private BackgroundWorker statusWorker;

	private BackgroundWorker tokenWorker;

	private BackgroundWorker certWorker;

	private BackgroundWorker renderWorker;

	private BackgroundWorker pageWorker;

	private BackgroundWorker updateWorker;

	private BackgroundWorker logWorker;

	private BackgroundWorker redactWorker;

	private BackgroundWorker cleanupWorker;

	private BackgroundWorkerEx extendedWorker;

	/// <summary>
	/// System.Timers.Timer raises Elapsed on a thread-pool thread unless SynchronizingObject is
	/// set, so an Elapsed handler that updates controls has to marshal through Invoke or
	/// BeginInvoke.
	/// </summary>
	private System.Timers.Timer statusTimer;

	private System.Timers.Timer pollTimer;

	private PdfaOptions currentSession;

	private SigningView.AreaMode CurrentAreaMode;

	private bool isPrinting;

	private string inputPath;

	private ActionEventArgs documentBrowser;

	/// <summary>
	/// This static list is null until assigned and is shared across all instances rather than held
	/// per form.
	/// </summary>
	private static List<PendingFile> pendingFiles;

	public static string DefaultOutputFolder;

	private ProcessOptions runOptions;

	private AppCloseType mCloseOptions;

	private bool isClosing;

	private string lastErrorMessage;

	private static bool isTrialMode;

	/// <summary>
	/// Each filter string is a list of wildcard patterns separated by semicolons.
	/// AllDocumentsFilter is *.pdf followed by the three OfficeFilter patterns and the three
	/// OpenDocumentFilter patterns, so an extension added to either of those lists also has to be
	/// added here to keep the union complete.
	/// </summary>
	public const string OfficeFilter = "*.docx;*.xlsx;*.pptx";

	public const string OpenDocumentFilter = "*.odt;*.ods;*.odp";

	public const string AllDocumentsFilter = "*.pdf;*.docx;*.xlsx;*.pptx;*.odt;*.ods;*.odp";

	public const string ContainerFilter = "*.asics;*.scs;*.asice;*.sce;*.zip";

	public const string Pkcs7Filter = "*.p7s";

	public const string RedactMaskFilter = "*.rmask";

	private string[] allowedExtensions;

	private ExportSettings exportOptions;

	private bool isExporting;

	private SearchResultsForm validationResult;

	private RedactionState documentStatus;

	private FileQueue uploadQueue;

	public FormGetAreaData AreaDataForm;

	public FormAnonymizeData AnonymizeData;

	public WebAPIData WebApiData;

	private Configuration pagePreview;

	private PDFDraw pdfRenderer;

	private PageIterator pageCursor;

	private int pageCounter;

	private string currentFileName;

	private bool closeRequested;

	private ViewStateSnapshot progressInfo;

	private int processedCount;

	private string secondaryPath;

	private bool isCancelRequested;

	private double zoomLevel;

	private ErrorDetails lastError;

	private StatusReports.StatusReport lastStatusReport;

	private bool isSaveRequired;

	private WSSignatureLogInfo signatureLogInfo;

	private CertDlg certDialog;

	private bool isTokenPresent;

	private eTokenChecker tokenChecker;

	private bool isDirty;

	private LogSession auditLog;

	private bool isAutoSignEnabled;

	private ToolbarState toolbarLayout;

	/// <summary>
	/// Stack&lt;T&gt; is last-in, first-out: after pushing message A and then B, Pop returns B
	/// first, so the newest status message comes out before older ones.
	/// </summary>
	private Stack<StatusMessageData> statusMessages;

	/// <summary>
	/// Unlike statusTimer and pollTimer, this Windows Forms Timer raises Tick on the UI thread
	/// through the message loop, so its handler can update controls directly.
	/// </summary>
	private System.Windows.Forms.Timer statusMessageTimer;

	private System.Drawing.Font titleFont;

	private System.Drawing.Font bodyFont;

	/// <summary>
	/// Disposing a Container disposes every component that was added to it.
	/// </summary>
	private IContainer components;

	private OpenFileDialog openInputDialog;

	private PrintDialog printDialog;

	private OpenFileDialog openCertDialog;

	private Ribbon mainRibbon;

	private RibbonTab homeTab;

	private RibbonPanel homePanel;

	private RibbonPanel fileOpsPanel;

	private RibbonTab viewTab;

	private RibbonPanel viewPanel;

	private RibbonButton zoomInButton;

	private RibbonButton zoomOutButton;

	private RibbonPanel signPanel;

	private RibbonButton signButton;

	private RibbonButton batchSignButton;

	private RibbonButton verifyButton;

	private RibbonButton timestampButton;

	private RibbonButton printButton;

	private RibbonButton saveButton;

	private RibbonOrbMenuItem openOrbItem;

	private RibbonOrbMenuItem exportOrbItem;

	private RibbonOrbMenuItem closeOrbItem;

	private RibbonButton aboutButton;

	private RibbonButton helpButton;

	private RibbonTab toolsTab;

	private RibbonPanel toolsPanel;

	private RibbonButton redactButton;

	private RibbonOrbMenuItem optionsOrbItem;

	private RibbonTab reviewTab;

	private RibbonPanel reviewPanel;

	private RibbonPanel auditPanel;

	private RibbonButton auditButton;

	private SaveFileDialog saveOutputDialog;

	private RibbonSeparator ribbonSeparator1;

	private RibbonOrbMenuItem recentOrbItem;

	private RibbonPanel recentPanel;

	private RibbonButton recentItemButton;

	private RibbonButton clearRecentButton;

	private RibbonButton pinRecentButton;

	private RibbonOrbMenuItem printOrbItem;

	private RibbonOrbRecentItem recentFilesItem;

	private RibbonButton previewButton;

	private RibbonSeparator ribbonSeparator2;

	private RibbonButton settingsButton;

	public Panel MainPanel;

	private ProgressBar progressBar;

	private Label statusLabel;

	private RibbonPanel statusPanel;

	private RibbonButton infoButton;

	private RibbonButton supportButton;

	private StatusStrip statusStrip;

	private ToolStripStatusLabel fileStatusLabel;

	private ToolStripStatusLabel pageStatusLabel;

	private ToolStripStatusLabel signatureStatusLabel;

	private ToolStripStatusLabel timeStatusLabel;

	/// <summary>
	/// This field is public, unlike the private statusLabel above. The two names differ only in
	/// case, and because C# is case-sensitive they are separate controls of different types: a
	/// Label and a ToolStripStatusLabel.
	/// </summary>
	public ToolStripStatusLabel StatusLabel;

	private RibbonPanel zoomPanel;

	/// <summary>
	/// This ToolStripProgressBar lives in a status strip and is a separate control from the
	/// standalone ProgressBar named progressBar.
	/// </summary>
	private ToolStripProgressBar progressBar2;

	private ToolStripStatusLabel versionStatusLabel;

	private RibbonButton undoButton;

	private RibbonButton redoButton;

	private RibbonButton copyButton;

	private RibbonButton pasteButton;

	private Button cancelButton;

	private RibbonButton deleteButton;

	private RibbonButton rotateButton;

	private RibbonButton cropButton;

	private RibbonButton mergeButton;

	private SplitContainer mainSplitter;

	private Panel leftPanel;

	private ListView fileListView;

	private Label emptyStateLabel;

	/// <summary>
	/// This is a second pair of file dialogs, alongside openInputDialog, openCertDialog and
	/// saveOutputDialog. Each field is its own dialog instance with its own Filter and FileName
	/// values.
	/// </summary>
	private OpenFileDialog openFileDialog;

	private SaveFileDialog saveFileDialog;

	private ColumnHeader nameColumn;

	private ColumnHeader sizeColumn;

	private RibbonPanel cryptoPanel;

	private RibbonButton cryptoButton;

	private RibbonPanel certPanel;

	private RibbonButton certButton;

	private RibbonTab helpTab;

	private RibbonPanel helpPanel;

	private RibbonPanel supportPanel;

	private RibbonButton supportLinkButton;

	private RibbonPanel updatePanel;

	private RibbonPanel licensePanel;

	private RibbonPanel accountPanel;

	private RibbonButton loginButton;

	private RibbonButton logoutButton;

	private RibbonPanel langPanel;

	private RibbonButton englishButton;

	private RibbonButton germanButton;

	private RibbonButton frenchButton;

	private RibbonTab advancedTab;

	private RibbonButton advancedButton;

	private ToolStripStatusLabel sessionStatusLabel;

	private RibbonButton resetButton;

	private RibbonButton exitButton;

	private ImageList iconList;

	private ComboBox languageCombo;

	private ToolStripStatusLabel networkStatusLabel;

	private RibbonOrbMenuItem exitOrbItem;

	private RibbonButton themeButton;

	private RibbonPanel themePanel;

	private RibbonPanel displayPanel;

	private RibbonButton darkModeButton;

	private RibbonOrbMenuItem profileOrbItem;

	private LinkLabel websiteLink;

	private RibbonButton feedbackButton;

	private ToolStripStatusLabel connectionStatusLabel;

	private RibbonButton showLogButton;

	private RibbonButton clearLogButton;

	private RibbonButton exportLogButton;

	private RibbonButton filterButton;

	private RibbonButton sortButton;

	private RibbonTab pluginsTab;

	private RibbonPanel pluginsPanel;

	private RibbonButton pluginInstallButton;

	private RibbonButton pluginRemoveButton;

	private RibbonButton pluginUpdateButton;

	private RibbonButton pluginListButton;

	private RibbonPanel devPanel;

	private RibbonButton devConsoleButton;

	private Panel contentPanel;

	private Label welcomeLabel;

	private Label subtitleLabel;

	private Panel footerPanel;

	private Button footerButton1;

	private Label footerLabel;

	private Panel actionPanel;

	private Button bannerButton;

	private Label bannerLabel;

	private RibbonSeparator ribbonSeparator3;

	private RibbonSeparator ribbonSeparator4;

	private RibbonPanel miscPanel;

	private RibbonButton miscButton;

	private Panel splashPanel;

	private QuameLor.Widgets.SplashButton splashSignButton;

	private QuameLor.Widgets.SplashButton splashVerifyButton;

	private QuameLor.Widgets.SplashButton splashPrintButton;

	private QuameLor.Widgets.SplashButton splashSaveButton;

	private QuameLor.Widgets.SplashButton splashOpenButton;

	private QuameLor.Widgets.SplashButton splashExitButton;

	private PictureBox logoBox;

	private RibbonTab splashTab;

	private RibbonPanel splashRibbonPanel;

	private RibbonButton welcomeSignButton;

	private RibbonPanel welcomePanel;

	private RibbonButton welcomeVerifyButton;

	private RibbonPanel welcomeActionsPanel;

	private RibbonButton welcomeExitButton;

	private FlowLayoutPanel buttonFlow;

	private Panel signPreviewPanel;

	private Panel verifyPreviewPanel;

	private Panel printPreviewPanel;

	private QuameLor.Widgets.SplashButton signSplashButton;

	private QuameLor.Widgets.SplashButton verifySplashButton;

	private QuameLor.Widgets.SplashButton exitSplashButton;

	private RibbonButton zoomResetButton;

	private RibbonButton zoomFitButton;

	private ToolStripStatusLabel zoomStatusLabel;

	private RibbonItemGroup toolGroup;

	private RibbonTextBox searchBox;

	private RibbonLabel searchLabel;

	private RibbonPanel searchPanel;

	private RibbonButton searchButton;

	private ToolStripStatusLabel memoryStatusLabel;

	private RibbonPanel filterPanel;

	private RibbonButton filterApplyButton;

	private Panel sidePanel;

	private QuameLor.Widgets.SplashButton sideSignButton;

	private QuameLor.Widgets.SplashButton sideVerifyButton;

	private QuameLor.Widgets.SplashButton sidePrintButton;

	private RibbonButton sideSettingsButton;

	private RibbonButton sideHelpButton;

	private Panel dialogPanel;

	private FlowLayoutPanel dialogFlow;

	private Label dialogTitleLabel;

	private Label dialogMessageLabel;

	private FlowLayoutPanel dialogButtonFlow;

	private RibbonOrbMenuItem helpOrbItem;

	private ToolStripStatusLabel lastActionLabel;

	private RibbonButton reportButton;

	private RibbonPanel reportPanel;

	private RibbonButton reportExportButton;

	private Panel statusBarPanel;

	private FlowLayoutPanel statusFlow;

	private Label languageLabel;

	private ComboBox profileComboBox;

	private Label themeLabel;

	private Button applyThemeButton;

	private FlowLayoutPanel toolbarFlow;

	private ToolStripStatusLabel progressStatusLabel;

	private RibbonButton shortcutButton;

	private RibbonButton macroButton;

	private RibbonButton scriptButton;

	private RibbonButton pluginButton;

	private RibbonPanel extrasPanel;

	private RibbonButton extraButton1;

	private RibbonButton extraButton2;

	private RibbonButton extraButton3;

	private RibbonButton extraButton4;

	private RibbonButton extraButton5;

	private RibbonButton extraButton6;

	private RibbonButton extraButton7;

	private RibbonButton extraButton8;

	private RibbonButton extraButton9;

	private ToolStripStatusLabel extraStatusLabel;

	private RibbonButton extraButton10;

	private RibbonButton extraButton11;

	private RibbonPanel batchPanel;

	private RibbonButton batchStartButton;

	private RibbonButton batchStopButton;

	private RibbonButton batchPauseButton;

	private RibbonButton batchResumeButton;

	private ToolStripStatusLabel batchStatusLabel;

	private ToolStripStatusLabel batchCountLabel;

	private RibbonButton batchClearButton;

	private RibbonPanel batchOptionsPanel;

	private RibbonButton batchOptionsButton;

	/// <summary>
	/// The SigningButton fields run firstSignatureSlot, secondSignatureSlot, primaryButton, and
	/// then fourthSignatureSlot through tenthSignatureSlot. slotResetButton, which sits among them,
	/// is a plain Button rather than a SigningButton.
	/// </summary>
	private SigningButton firstSignatureSlot;

	private Button slotResetButton;

	private SigningButton secondSignatureSlot;

	private SigningButton primaryButton;

	private SigningButton fourthSignatureSlot;

	private SigningButton fifthSignatureSlot;

	private SigningButton sixthSignatureSlot;

	private SigningButton seventhSignatureSlot;

	private SigningButton eighthSignatureSlot;

	private SigningButton ninthSignatureSlot;

	private SigningButton tenthSignatureSlot;

	private RibbonPanel exportPanel;

	private RibbonButton exportButton;

	private RibbonPanel importPanel;

	private RibbonButton importButton;

	private RibbonPanel footerRibbonPanel;

	private RibbonButton footerRibbonButton;

	private ContextMenuStrip contextMenu;

	private ToolStripMenuItem contextOpenItem;

	private ToolStripMenuItem contextCloseItem;

	private Button contextButton;

	private Label infoLabel1;

	private Label infoLabel2;

	private Label infoLabel3;

	private Label infoLabel4;

	private Label infoLabel5;

	private RibbonPanel footerExtraPanel;

	private TSPWebService tspService;

	private MyCheckBox consentCheckBox;

	private RibbonButton consentButton;

	private RibbonButton consentInfoButton;

	private RibbonButton consentDeclineButton;

	private RibbonPanel consentPanel;

	private RibbonButton consentOkButton;

	private RibbonPanel licenseOptionsPanel;

	private RibbonButton licenseButton;

	/// <summary>
	/// This is a second StatusStrip, separate from statusStrip, and its two labels are set
	/// independently of the labels on the main strip.
	/// </summary>
	private StatusStrip footerStatusStrip;

	private ToolStripStatusLabel footerStatusLabel1;

	private ToolStripStatusLabel footerStatusLabel2;

	private Label footerInfoLabel;

	private RibbonPanel closingPanel;

	private RibbonButton closingButton;

	private RibbonButton closingCancelButton;
}
