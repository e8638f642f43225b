/*
 * Declares the fields of a Windows Forms dialog: a tab control with eleven tab pages, back, next
 * and cancel buttons, many input and display controls, and the working state those controls share.
 * That state includes twelve BackgroundWorker fields, a private lock object, and selection indexes
 * that start at -1. It also holds login and profile lists, a PKCS11Token list and a
 * TElX509Certificate. Seven fields get a value at declaration. Every other reference field is
 * null, and every other bool or int is false or zero, until something assigns it.
 */
using QuameLor.Core;
using QuameLor.Core.Login;
using QuameLor.Core.Logging;
using QuameLor.Core.Widgets;
using QuameLor.Properties;
using SBX509;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Signing
{
	public partial class CertificateRequestForm : Form
	{
		/// <summary>
		/// The Czech text warns that in a DEBUG build the request goes only to a test server, and
		/// that handling the reply may end in an error. It says a RELEASE build is needed to send
		/// the request for real. As a private const, its text is substituted wherever this class
		/// uses it.
		/// </summary>
		private const string DebugBuildWarning = "V DEBUG buildu je žádost posílána pouze na testovací server a zpracování odpovědi může skončit chybou.\n\nPro reálné odeslání žádosti na SolraLix použijte RELEASE build.";

		/// <summary>
		/// Public const, so any assembly that uses it gets the literal copied in at compile time;
		/// changing the text means rebuilding those assemblies too.
		/// </summary>
		public const string AllowHsmTargetKey = "KEY_PS_ALLOW_HSM_TARGET";

		private CertificateRequestForm.FeatureSet wizardState;

		private CertificateRequestForm.Pages mPageToDisplay;

		/// <summary>
		/// A plain object created once per form instance. Because the field is private, no outside
		/// code can lock on it, and a lock on it only excludes threads working on this same form.
		/// </summary>
		private object syncRoot = new object();

		/// <summary>
		/// First of twelve BackgroundWorker fields, all null until assigned. A BackgroundWorker
		/// runs DoWork on a thread-pool thread, so that handler must not touch the form's controls
		/// directly. ProgressChanged and RunWorkerCompleted are raised on the context captured by
		/// RunWorkerAsync, which is the UI thread when the worker is started from it. Calling
		/// RunWorkerAsync while the same worker is still busy throws InvalidOperationException.
		/// </summary>
		private System.ComponentModel.BackgroundWorker signWorker;

		private System.ComponentModel.BackgroundWorker loadWorker;

		private System.ComponentModel.BackgroundWorker tokenWorker;

		private System.ComponentModel.BackgroundWorker submitWorker;

		private System.ComponentModel.BackgroundWorker uploadWorker;

		private System.ComponentModel.BackgroundWorker pollWorker;

		private System.ComponentModel.BackgroundWorker downloadWorker;

		private System.ComponentModel.BackgroundWorker validateWorker;

		private System.ComponentModel.BackgroundWorker refreshWorker;

		private System.ComponentModel.BackgroundWorker connectWorker;

		private System.ComponentModel.BackgroundWorker readWorker;

		private System.ComponentModel.BackgroundWorker statusWorker;

		private System.IO.Stream documentStream;

		private VisualSignatureParams visualParams;

		/// <summary>
		/// Starts at -1, below any zero-based index, so -1 marks that nothing is selected yet;
		/// selectedPage and selectedTokenIndex start the same way.
		/// </summary>
		private int selectedIndex = -1;

		private int selectedPage = -1;

		/// <summary>
		/// Static, so one slot is shared by every CertificateRequestForm. It is null until
		/// assigned, and each assignment replaces the previous reference.
		/// </summary>
		public static CertificateRequestForm Instance;

		private bool isBusy;

		private List<LoginInfo> entries;

		private LoginInfo currentEntry;

		/// <summary>
		/// Starts true, as does loginInProgress; the remaining bool fields start false.
		/// </summary>
		private bool hasCertificate = true;

		/// <summary>
		/// Null until a certificate is assigned, so any read has to allow for null.
		/// </summary>
		private TElX509Certificate certificate;

		private List<AppLogin> loginProfiles;

		private AppLogin selectedLogin;

		private string statusText;

		private bool loginInProgress = true;

		private AppLogin activeLogin;

		/// <summary>
		/// Created empty at construction, so this list is never null at the start, unlike entries
		/// and loginProfiles, which stay null until assigned.
		/// </summary>
		private List<QuameLor.PKCS11.Tokens.PKCS11Token> tokens = new List<QuameLor.PKCS11.Tokens.PKCS11Token>();

		/// <summary>
		/// Starts at -1; any other value is meant to index into tokens, so it must stay below
		/// tokens.Count.
		/// </summary>
		private int selectedTokenIndex = -1;

		private List<TabPage> visitedTabs;

		private bool isTokenLoaded;

		private bool isSubmitting;

		private bool isFinished;

		private int retryAttempt;

		/// <summary>
		/// Disposing this container disposes each component registered with it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The TabPage fields below show only once they are in this control's TabPages collection.
		/// </summary>
		private TabControl wizardTabs;

		private TabPage tokenTab;

		private TabPage certificateTab;

		private Button backButton;

		private Button nextButton;

		private Label titleLabel;

		private Label subtitleLabel;

		private Label hintLabel;

		private PictureBox logoBox;

		private Button browseButton;

		private Button cancelButton;

		private TextBox pinTextBox;

		private Label pinLabel;

		private Label tokenLabel;

		private TabPage optionsTab;

		private GroupBox optionsGroup;

		private Label signFormatLabel;

		private Label positionLabel;

		private Label pageLabel;

		private TextBox xPositionTextBox;

		private TextBox yPositionTextBox;

		private TextBox widthTextBox;

		/// <summary>
		/// These three radio buttons exclude one another only while they share a parent container
		/// and keep AutoCheck on.
		/// </summary>
		private RadioButton visibleSignatureRadio;

		private RadioButton invisibleSignatureRadio;

		private RadioButton timestampRadio;

		private TabPage profileTab;

		private GroupBox profileGroup;

		private Label profileNameLabel;

		private Label profilePathLabel;

		private Label profileUserLabel;

		private Label profileServerLabel;

		private Button profileLoadButton;

		private GroupBox certGroup;

		private Button certSelectButton;

		private Label CountLabel;

		private Label certIssuerLabel;

		private Label certValidLabel;

		private Label certSerialLabel;

		private Button certRefreshButton;

		private TabPage fileTab;

		/// <summary>
		/// ShowDialog returns DialogResult.OK only when the user confirms a choice, and FileName is
		/// meaningful only in that case.
		/// </summary>
		private OpenFileDialog fileDialog;

		private GroupBox fileGroup;

		private CheckBox fileSignedCheck;

		private TextBox filePathTextBox;

		private TextBox fileNameTextBox;

		private Label fileSizeLabel;

		private Label fileTypeLabel;

		private Button fileBrowseButton;

		private TextBox fileOutputTextBox;

		private Label fileOutputLabel;

		private GroupBox previewGroup;

		private CheckBox previewEnabledCheck;

		private TextBox previewTextBox;

		private TextBox previewPathTextBox;

		private Label previewWidthLabel;

		private Label previewHeightLabel;

		private Label previewPageLabel;

		private Label previewZoomLabel;

		/// <summary>
		/// Assigning Value outside Minimum..Maximum (0 and 10 by default) throws
		/// ArgumentOutOfRangeException, so the range must be set before the value.
		/// </summary>
		private TrackBar zoomTrackBar;

		private Button previewRefreshButton;

		private TextBox previewZoomTextBox;

		private Label previewStatusLabel;

		private GroupBox positionGroup;

		private MyCheckBox positionTopCheck;

		private MyCheckBox positionBottomCheck;

		private MyCheckBox positionCenterCheck;

		private Button positionResetButton;

		private PictureBox positionPreviewBox;

		private FlowLayoutPanel positionPanel;

		private CheckBox imageCheck;

		private CheckBox textCheck;

		private CheckBox dateCheck;

		private CheckBox nameCheck;

		private Label contentLabel;

		private Button contentButton;

		private CheckBox contentCheck;

		private Label contentHintLabel;

		private Label contentTitleLabel;

		private TabPage listTab;

		private GroupBox listGroup;

		private Label listCountLabel;

		private Button listRefreshButton;

		/// <summary>
		/// The ColumnHeader fields that follow appear in their order within Columns. An item's Text
		/// fills the first column, and its subitems fill the later columns by position.
		/// </summary>
		private ListView RequestListView;

		private ColumnHeader columnName;

		private ColumnHeader columnIssuer;

		private ColumnHeader columnExpiry;

		private GroupBox timeGroup;

		private Label timeStartLabel;

		private Label timeEndLabel;

		private Button timeApplyButton;

		private Label timeServerLabel;

		private Label timeZoneLabel;

		private Label timeOffsetLabel;

		private Panel timePanel;

		private Label timeStatusLabel;

		private ProgressBar timeProgressBar;

		private GroupBox sizeGroup;

		/// <summary>
		/// Assigning Value outside Minimum..Maximum (0 and 100 by default) throws
		/// ArgumentOutOfRangeException, while an out-of-range value typed by the user is clamped
		/// instead. The same rule holds for every NumericUpDown field here.
		/// </summary>
		private NumericUpDown widthNumeric;

		private Label widthLabel;

		private NumericUpDown heightNumeric;

		private Label heightLabel;

		private NumericUpDown marginNumeric;

		private Label marginLabel;

		private NumericUpDown fontSizeNumeric;

		private Label fontSizeLabel;

		private NumericUpDown rotationNumeric;

		private Label rotationLabel;

		private CheckBox keepAspectCheck;

		private Label sizeHintLabel;

		private Label sizeUnitLabel;

		private Button sizeResetButton;

		private Label signerLabel;

		private Label reasonLabel;

		private MyCheckBox signerCheck;

		private Panel signerPanel;

		private Label signerNameLabel;

		private Label signerEmailLabel;

		private CheckBox signerRememberCheck;

		/// <summary>
		/// One ToolTip serves many controls; each control's text is registered on it with
		/// SetToolTip.
		/// </summary>
		private ToolTip tooltip;

		private Label footerLabel;

		private Panel footerPanel;

		private Label footerLeftLabel;

		private Label footerRightLabel;

		private Label footerVersionLabel;

		/// <summary>
		/// Assigning Value outside Minimum..Maximum (0 and 100 by default) throws
		/// ArgumentOutOfRangeException; in Marquee style the value is not drawn.
		/// </summary>
		private ProgressBar LoadingBar;

		private FlowLayoutPanel footerButtons;

		private Button footerHelpButton;

		private ContextMenuStrip trayMenu;

		private ToolStripMenuItem trayExitItem;

		private TabPage summaryTab;

		private Panel summaryPanel;

		private GroupBox summaryGroup;

		private Button summaryPrintButton;

		private RadioButton summaryPdfRadio;

		private RadioButton summaryPaperRadio;

		private RadioButton summaryScreenRadio;

		private CheckBox summaryConfirmCheck;

		private Label summaryLabel;

		private TextBox summaryTextBox;

		private Label summaryReasonLabel;

		private TextBox summaryLocationTextBox;

		private TextBox summaryContactTextBox;

		private Label summaryContactLabel;

		private Button summaryViewButton;

		private Button summaryOpenButton;

		private ComboBox summaryFormatCombo;

		private Button summaryBrowseButton;

		private Button summarySaveButton;

		private Button summaryMailButton;

		private Label summaryStampLabel;

		private Label summaryDateLabel;

		private CheckBox summaryAgreeCheck;

		private Panel actionPanel;

		private Button RequestButton;

		private FlowLayoutPanel actionButtons;

		private ProgressBar RequestProgressBar;

		private PictureBox SuccessPicture;

		private ComboBox actionModeCombo;

		private Label actionLabel;

		private GroupBox actionGroup;

		private GroupBox actionOptionsGroup;

		private TabPage reviewTab;

		private FlowLayoutPanel reviewPanel;

		private CheckBox reviewCheck1;

		private CheckBox reviewCheck2;

		private Button reviewButton;

		private ListView reviewListView;

		private ColumnHeader reviewColumnA;

		private ColumnHeader reviewColumnB;

		private ColumnHeader reviewColumnC;

		private ColumnHeader reviewColumnD;

		private Label reviewLabel;

		private Button reviewPrintButton;

		private Button reviewSaveButton;

		private Label reviewTitleLabel;

		private GroupBox reviewGroup;

		private TextBox reviewTextBox1;

		private Label reviewTextLabel1;

		private TextBox reviewTextBox2;

		private Label reviewTextLabel2;

		private TabPage finishTab;

		private Button finishButton1;

		private Button finishButton2;

		private Button finishButton3;

		private Button finishButton4;

		private GroupBox finishGroup;

		private ListView finishListView;

		private ColumnHeader finishColumnA;

		private ColumnHeader finishColumnB;

		private ColumnHeader finishColumnC;

		private ColumnHeader finishColumnD;

		private ColumnHeader finishColumnE;

		private Label finishLabel;

		private CheckBox finishCheck;

		private ColumnHeader finishColumnF;

		private GroupBox finishOptionsGroup;

		private Button finishOpenButton;

		private TextBox finishTextBox;

		private Label finishNoteLabel;

		private Label finishStatusLabel;

		private MyCheckBox finishRememberCheck;

		private CheckBox finishSendCheck;

		/// <summary>
		/// A LinkLabel only raises LinkClicked when clicked; it opens nothing by itself.
		/// </summary>
		private LinkLabel finishHelpLink;

		private Button finishExitButton;

		private CheckBox finishLogCheck;

		private CheckBox finishMailCheck;

		private Label finishTimeLabel;

		private CheckBox finishAutoCheck;

		private RadioButton finishDefaultRadio;

		private TextBox finishPathTextBox;

		private Label finishPathLabel;

		private TabPage infoTab;

		private Label infoLabel;

		private CheckBox infoCheck1;

		private CheckBox infoCheck2;

		private GroupBox infoGroup;

		private Label infoTitleLabel;

		private MyCheckBox infoMyCheck;

		private CheckBox infoCheck3;

		private CheckBox infoCheck4;

		private Button infoButton1;

		private Button infoButton2;

		private CheckBox infoCheck5;

		private Label infoLabel2;

		private Label infoLabel3;

		private TextBox infoTextBox;

		private CheckBox infoCheck6;

		private CheckBox infoCheck7;

		private FlowLayoutPanel infoPanel;

		private Label infoLabel4;

		/// <summary>
		/// Controls pick images from this list by index or key, so reordering its Images collection
		/// changes which picture they show.
		/// </summary>
		private ImageList iconList;

		private Label infoLabel5;

		private Label infoLabel6;

		private CheckBox infoCheck8;

		private CheckBox infoCheck9;

		private CheckBox infoCheck10;

		private GroupBox infoOptionsGroup;

		private Label infoLabel7;

		/// <summary>
		/// The Minimum..Maximum rule noted for widthNumeric applies here as well.
		/// </summary>
		private NumericUpDown infoNumeric;

		private ContextMenuStrip infoMenu;

		private ToolStripMenuItem infoMenuItem;

		private BorderedLabel borderedLabel;

		private FlowLayoutPanel infoButtons;

		private GroupBox infoGroup2;

		private Label infoLabel8;

		private Button infoButton3;

		private Label infoLabel9;

		private Label infoLabel10;

		private CheckBox infoCheck11;

		private CheckBox infoCheck12;

		private Panel infoPanel2;

		private CheckBox infoCheck13;

		private CheckBox infoCheck14;

		private Panel infoPanel3;

		private RadioButton infoRadio1;

		private RadioButton infoRadio2;

		private TabPage sealTab;

		private GroupBox sealGroup;

		private FlowLayoutPanel sealPanel;

		private MyCheckBox sealCheck1;

		private MyCheckBox sealCheck2;

		private MyCheckBox sealCheck3;

		private MyCheckBox sealCheck4;

		private CheckBox sealCheck5;

		private CheckBox sealCheck6;

		private Panel sealPanel2;

		private CheckBox sealCheck7;

		private FlowLayoutPanel sealButtons;

		private RadioButton sealRadio1;

		private RadioButton sealRadio2;

		private GroupBox sealOptionsGroup;

		private FlowLayoutPanel sealFlow;

		private MyCheckBox sealMyCheck1;

		private MyCheckBox sealMyCheck2;

		private CheckBox sealCheck8;

		private CheckBox sealCheck9;

		private MyCheckBox sealMyCheck3;

		private MyCheckBox sealMyCheck4;

		private MyCheckBox sealMyCheck5;

		private MyCheckBox sealMyCheck6;

		private MyCheckBox sealMyCheck7;

		private CheckBox sealCheck10;

		/// <summary>
		/// The Value range rule noted for LoadingBar also holds for this bar, RequestProgressBar
		/// and timeProgressBar.
		/// </summary>
		private ProgressBar sealProgressBar;

		private MyCheckBox sealMyCheck8;

		private MyCheckBox sealMyCheck9;
	}
}
