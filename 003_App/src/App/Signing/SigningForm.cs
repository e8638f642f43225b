/*
 * Declares the state of the main signing window, a FormWithWait subclass. It holds size limits for
 * opened files and attachments, flags and handles for the open PDF, the signing session, token and
 * certificate, and a set of BackgroundWorker and timer fields for work off the UI thread. It also
 * holds the ribbon, status strip, sidebar and splash controls that make up the window. Only
 * declarations and a few initializers appear, so every field without an initializer holds its
 * type's default (false, 0 or null) until it is assigned. Fields marked static are one slot per
 * process, shared by every SigningForm instance rather than owned by one window.
 */
using QuameLor;
using QuameLor.Core;
using QuameLor.Core.Subclasses;
using QuameLor.Widgets;
using pdftron.Filters;
using pdftron.Common;
using System.Drawing.Printing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Clipboard = System.Windows.Forms.Clipboard;

namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        #region ======  PRIVATE CONSTANTS ======

        /// <summary>
        /// The product is computed in int and then widened to long: 50 * 1024 * 1024 = 52,428,800
        /// bytes, well under the int limit of 2,147,483,647. Written the same way, a value of 2048
        /// MB or more would overflow int and fail to build, so one operand would then need to be a
        /// long literal.
        /// </summary>
        private const long maxFileSizeBytes = 50 * 1024 * 1024; // 50MB
        /// <summary>
        /// 5 * 1024 * 1024 = 5,242,880 bytes, exactly one tenth of the 52,428,800-byte file limit
        /// above.
        /// </summary>
        private const long maxAttachmentSizeBytes = 5 * 1024 * 1024;
        #endregion  ====== PRIVATE CONSTANTS ======

        #region ======  PRIVATE FIELDS ======

        /// <summary>
        /// Starts at 0, which is also what an empty count would look like, so 0 by itself does not
        /// show whether the cache has been filled.
        /// </summary>
        private int pageCountCache;

        /// <summary>
        /// Plain instance flag; starts false.
        /// </summary>
        bool isAreaPending;

        /// <summary>
        /// Main opened document
        /// </summary>
        public static PDFDocEx CurrentDocument;
        
        bool isSaving;
        
        /// <summary>
        /// Null until a worker is created and assigned; it is declared apart from the larger group
        /// of workers further down.
        /// </summary>
        private BackgroundWorker documentWorker2;
        
        private VisualSignatureAwareness mVisSignAwareness;
        /// <summary>
        /// Starts false, so no signature is treated as valid until something sets this flag.
        /// </summary>
        bool isSignatureValid;
        /// <summary>
        /// Declared long, matching the two long size limits above, so sizes beyond the int range
        /// can be held and compared without overflow.
        /// </summary>
        long fileSizeBytes;



        /// <summary>
        /// Created together with the form object, before the constructor body runs. Unlike the
        /// reference fields around it, it is therefore never null unless it is reassigned.
        /// </summary>
        private pdftron.PDF.Rect selectionRect = new pdftron.PDF.Rect();
        /// <summary>
        /// Typed SigningSession2. It is a separate reference from the signingSession field of type
        /// SigningSession declared further down.
        /// </summary>
        SigningSession2 session;

        /// <summary>
        /// Integer zoom setting that starts at 0. It is independent of the double zoomFactor field,
        /// which also starts at 0.0.
        /// </summary>
        int zoomLevel;

        /// <summary>
        /// All four flags start false: three of them explicitly, and isTrialMode by default. Being
        /// static, they keep their values across every SigningForm instance for the life of the
        /// process.
        /// </summary>
        static bool
            isLicensed = false,
            isTrialMode,
            isUpdateChecked = false,
            isLogEnabled = false;

        /// <summary>
        /// Marked Obsolete, so any reference to it is reported as a warning at build time. It
        /// starts null.
        /// </summary>
        [Obsolete] string legacyFilePath;
        

        /// <summary>
        /// Public and static, so code outside the form can read or replace the active
        /// DocumentCreator without a form reference. It is null until assigned.
        /// </summary>
        public static DocumentCreator
            ActiveAreaTool;

        QuameLor.Core.PasswordDlg passwordDialog;


        /// <summary>
        /// Current main window (not dialog)
        /// </summary>
        public static SigningForm Instance;

        /// <summary>
        /// Public instance field, so callers holding the form can set conversion options directly.
        /// It is null until assigned.
        /// </summary>
        public QuameLor.LTDService.ConvertOptions ConvertOptions;

        /// <summary>
        /// Each BackgroundWorker runs its DoWork handler on a thread-pool thread. When a worker is
        /// started from the UI thread, its ProgressChanged and RunWorkerCompleted events come back
        /// on that thread. Calling RunWorkerAsync while a worker's IsBusy is true throws
        /// InvalidOperationException, so one worker cannot run two jobs at once.
        /// </summary>
        private BackgroundWorker documentWorker;
        private BackgroundWorker saveFileWorker;
        private BackgroundWorker printWorker;
        private BackgroundWorker exportWorker;
        private BackgroundWorker signWorker;
        private BackgroundWorker loadWorker;
        private BackgroundWorker importWorker;
        private BackgroundWorker refreshWorker;
        private BackgroundWorker renderWorker;
        private BackgroundWorker downloadWorker2;
        private BackgroundWorker pageLoadWorker;
        private BackgroundWorker annotationWorker;
        private BackgroundWorker validationWorker;
        private BackgroundWorker certificateWorker;
        private BackgroundWorker attachmentWorker;
        private BackgroundWorker compressWorker;
        private BackgroundWorker ocrWorker;
        private BackgroundWorker uploadWorker;
        private BackgroundWorker downloadWorker;
        private BackgroundWorker convertWorker;
        private BackgroundWorker emailWorker;
        /// <summary>
        /// A second sign worker, a separate object from signWorker; a busy check on one says
        /// nothing about the other.
        /// </summary>
        private BackgroundWorker signWorker2;
        /// <summary>
        /// Typed as the BackgroundWorkerEx subclass rather than the plain BackgroundWorker used by
        /// the fields above.
        /// </summary>
        private QuameLor.Core.Subclasses.BackgroundWorkerEx backgroundTaskRunner;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread unless its
        /// SynchronizingObject is set. A handler that touches controls therefore has to marshal to
        /// the UI thread. The timer is IDisposable and keeps firing until stopped or disposed.
        /// </summary>
        System.Timers.Timer autoSaveTimer;
        /// <summary>
        /// A second threaded timer, also marked Obsolete so that uses of it are flagged at build
        /// time.
        /// </summary>
        [Obsolete]
        System.Timers.Timer legacyTimer;
        
        SessionContext sessionContext;

        /// <summary>
        /// The one field here given a non-default start value: area selection begins in
        /// SelectTextByArea mode.
        /// </summary>
        DocumentCreator.AreaMode CurrentAreaMode = DocumentCreator.AreaMode.SelectTextByArea;     
        bool isCompressed;
        string lastErrorMessage;
        VerificationParams inputDocument;

        /// <summary>
        /// Static, so the one list is shared by every form instance, and it is null until a list is
        /// assigned. List is not safe for concurrent writers, which matters while the background
        /// workers above are running.
        /// </summary>
        private static List<PDFResolvedAttachment> resolvedAttachments;       
           
        /// <summary>
        /// Public static path string, readable from any class. It is null until assigned.
        /// </summary>
        public static string
            ActiveFilePath;


        OfficePreviewForm documentState;
        AppCloseType mCloseOptions;
        /// <summary>
        /// Starts false. A new form therefore reports no unsaved changes until something sets the
        /// flag.
        /// </summary>
        bool isDirty;
        private string currentFileName;
        /// <summary>
        /// Static and explicitly false, so it keeps one value for the whole process rather than one
        /// per window.
        /// </summary>
        static bool isFirstRun = false;

        /// <summary>
        /// Null until an array is assigned, so reading Length or indexing before then throws
        /// NullReferenceException.
        /// </summary>
        private string[] recentFilePaths;

        bool isSignMode;

        MessageListForm viewState;

        PrintSettings printSettings;

        public QuameLor.Core.PELDERIA.FormGetAreaData AreaDataForm;



        private QuameLor.Core.CustomUrlScheme.OutlookTask outlookTask;
        /// <summary>
        /// Holds an IsdsClient instance despite its name; it is null until assigned.
        /// </summary>
        IsdsClient exportState;
        pdftron.PDF.PDFDraw pdfDrawer;

        pdftron.PDF.PageIterator pageIterator;
        string currentSignatureId;
        bool isPasswordRequired;

        string inputFilePath;
        bool isNetworkBusy;
        double zoomFactor;
        /// <summary>
        /// Typed PageViewMode despite its name, so it stores a page view mode value rather than a
        /// completion flag.
        /// </summary>
        PageViewMode SignCompleted;
        SharePointUpload.UploadOptions documentOptions;

        bool isUploadComplete;

        WSSignatureLogInfo signatureLog;

        CertDlg certificateDialog;

        /// <summary>
        /// Token presence and login are tracked by two separate flags. Both start false, and either
        /// can be set independently of the other.
        /// </summary>
        private bool isTokenPresent;
        QuameLor.Core.eToken.eTokenChecker tokenChecker;
       bool isTokenLoggedIn;

       /// <summary>
       /// Typed SigningSession, distinct from the SigningSession2 session field; the two references
       /// are independent.
       /// </summary>
       private SigningSession signingSession;
       private AttachmentListSorter signatureOptions;

       /// <summary>
       /// Last-in, first-out history of status messages. Pop or Peek on an empty Stack throws
       /// InvalidOperationException, and the field itself is null until a Stack is created.
       /// </summary>
       System.Collections.Generic.Stack<StatusMessageData> statusMessageHistory;

        /// <summary>
        /// Unlike the System.Timers timers above, a WinForms Timer raises Tick on the UI thread
        /// through the message loop. A slow Tick handler therefore freezes the window, but it may
        /// update controls directly.
        /// </summary>
        private System.Windows.Forms.Timer messageTimer;
        /// <summary>
        /// Font wraps a GDI+ object and implements IDisposable, so each Font assigned here holds an
        /// unmanaged resource until it is disposed.
        /// </summary>
        Font headerFont;
        Font footerFont;
        
        CommandQueue printerState;
        private QuameLor.Core.eToken.eTokenStatus tokenStatus;        
        
        /// <summary>
        /// Null until a list is assigned; it is separate from the individual RibbonButton fields
        /// below.
        /// </summary>
        List< RibbonButton> ribbonButtonList;
        /// <summary>
        /// Static and explicitly false, shared across all form instances in the process.
        /// </summary>
        static bool isAppInitialized = false;
        /// <summary>
        /// Starts false, so the form is not treated as closing until something sets the flag.
        /// </summary>
        bool isClosing;
        #endregion ====== PRIVATE FIELDS ======



        #region - Win form generated fields -
        /// <summary>
        /// IContainer collects components added to it, so that disposing the container disposes
        /// each of them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Two open dialogs are declared, one for documents here and openSignatureDialog below,
        /// each a separate instance.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.PrintDialog printDialog;
        private System.Windows.Forms.OpenFileDialog openSignatureDialog;
        /// <summary>
        /// Root of the ribbon. The tabs, panels, buttons and orb menu items that follow are its
        /// pieces.
        /// </summary>
        private System.Windows.Forms.Ribbon mainRibbon;
        private System.Windows.Forms.RibbonTab homeTab;
        private System.Windows.Forms.RibbonPanel clipboardPanel;
        private System.Windows.Forms.RibbonPanel viewPanel;
        private System.Windows.Forms.RibbonTab insertTab;
        private System.Windows.Forms.RibbonPanel insertPanel;
        private System.Windows.Forms.RibbonButton insertImageButton;
        private System.Windows.Forms.RibbonButton insertTextButton;
        private System.Windows.Forms.RibbonPanel signPanel;
        private System.Windows.Forms.RibbonButton signButton;
        private System.Windows.Forms.RibbonButton verifyButton;
        private System.Windows.Forms.RibbonButton certifyButton;
        private System.Windows.Forms.RibbonButton timestampButton;
        private System.Windows.Forms.RibbonButton exportButton;
        private System.Windows.Forms.RibbonButton printButton;
        private System.Windows.Forms.RibbonOrbMenuItem orbOpenItem;
        private System.Windows.Forms.RibbonOrbMenuItem orbSaveItem;
        private System.Windows.Forms.RibbonOrbMenuItem orbCloseItem;
        private System.Windows.Forms.RibbonButton zoomInButton;
        private System.Windows.Forms.RibbonButton zoomOutButton;
        private System.Windows.Forms.RibbonTab attachmentsTab;
        private System.Windows.Forms.RibbonPanel attachmentsPanel;
        private System.Windows.Forms.RibbonButton addAttachmentButton;
        private System.Windows.Forms.RibbonOrbMenuItem orbExportItem;
        private System.Windows.Forms.RibbonTab helpTab;
        private System.Windows.Forms.RibbonPanel helpPanel;
        private System.Windows.Forms.RibbonPanel supportPanel;
        private System.Windows.Forms.RibbonButton aboutButton;
        /// <summary>
        /// Two SaveFileDialog fields exist, saveFileDialog and saveDialog, and each is an
        /// independent dialog object.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.RibbonSeparator separator1;
        private System.Windows.Forms.RibbonOrbMenuItem orbPrintItem;
        private System.Windows.Forms.RibbonPanel optionsPanel;
        private System.Windows.Forms.RibbonButton optionsButton;
        private System.Windows.Forms.RibbonButton languageButton;
        private System.Windows.Forms.RibbonButton updateButton;
        private System.Windows.Forms.RibbonOrbMenuItem orbSettingsItem;
        private System.Windows.Forms.RibbonOrbRecentItem orbRecentItem;
        private System.Windows.Forms.RibbonButton closeButton;
        private System.Windows.Forms.RibbonSeparator separator2;
        private System.Windows.Forms.RibbonButton helpButton;
        /// <summary>
        /// Public, unlike most controls here, so code outside the form can reach the panel that
        /// holds the document view.
        /// </summary>
        public System.Windows.Forms.Panel documentPanel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.RibbonPanel statusPanel;
        private System.Windows.Forms.RibbonButton previousPageButton;
        private System.Windows.Forms.RibbonButton nextPageButton;
        /// <summary>
        /// Primary status strip. Its ToolStripStatusLabel fields show page, file, signature, token,
        /// zoom and message text.
        /// </summary>
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel pageStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel fileStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel signatureStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel tokenStatusLabel;
        /// <summary>
        /// Public, so the zoom text can be set from outside the form.
        /// </summary>
        public System.Windows.Forms.ToolStripStatusLabel zoomStatusLabel;
        private System.Windows.Forms.RibbonPanel zoomPanel;
        private System.Windows.Forms.ToolStripStatusLabel messageStatusLabel;
        private System.Windows.Forms.RibbonButton rotateLeftButton;
        private System.Windows.Forms.RibbonButton rotateRightButton;
        private System.Windows.Forms.RibbonButton deleteButton;
        private System.Windows.Forms.RibbonButton undoButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.RibbonButton redoButton;
        private System.Windows.Forms.RibbonButton findButton;
        private System.Windows.Forms.RibbonButton searchButton;
        private System.Windows.Forms.RibbonButton pasteButton;
        /// <summary>
        /// The split container divides the window. The attachment list, with its name and size
        /// columns, is declared next to it.
        /// </summary>
        private System.Windows.Forms.SplitContainer mainSplitter;
        private System.Windows.Forms.ListView attachmentListView;
        private System.Windows.Forms.Label attachmentLabel;
        /// <summary>
        /// Second SaveFileDialog, independent of saveFileDialog above.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveDialog;
        private System.Windows.Forms.ColumnHeader nameColumn;
        private System.Windows.Forms.ColumnHeader sizeColumn;
        private System.Windows.Forms.RibbonPanel certificatePanel;
        private System.Windows.Forms.RibbonButton selectCertificateButton;
        private System.Windows.Forms.RibbonPanel tokenPanel;
        private System.Windows.Forms.RibbonButton loginTokenButton;
        private System.Windows.Forms.RibbonTab toolsTab;
        private System.Windows.Forms.RibbonPanel toolsPanel;
        private System.Windows.Forms.RibbonPanel auditPanel;
        private System.Windows.Forms.RibbonButton auditButton;
        private System.Windows.Forms.RibbonPanel timestampPanel;
        private System.Windows.Forms.RibbonPanel reportPanel;
        private System.Windows.Forms.RibbonPanel formsPanel;
        private System.Windows.Forms.RibbonButton fillFormButton;
        private System.Windows.Forms.RibbonButton clearFormButton;
        private System.Windows.Forms.RibbonPanel redactPanel;
        private System.Windows.Forms.RibbonButton redactButton;
        private System.Windows.Forms.RibbonButton applyRedactionButton;
        private System.Windows.Forms.RibbonButton clearRedactionButton;
        private System.Windows.Forms.RibbonTab pagesTab;
        private System.Windows.Forms.RibbonButton insertPageButton;
        private System.Windows.Forms.ToolStripStatusLabel versionStatusLabel;
        private System.Windows.Forms.RibbonButton deletePageButton;
        private System.Windows.Forms.RibbonButton rotatePageButton;
        /// <summary>
        /// ImageList for thumbnails. The sidebar declares its own flow panel, size combo box and
        /// refresh button further down.
        /// </summary>
        private System.Windows.Forms.ImageList thumbnailImages;
        private System.Windows.Forms.ComboBox zoomComboBox;
        private System.Windows.Forms.ToolStripStatusLabel userStatusLabel;
        private System.Windows.Forms.RibbonOrbMenuItem orbHelpItem;
        private System.Windows.Forms.RibbonButton helpContentsButton;
        private System.Windows.Forms.RibbonPanel bookmarksPanel;
        private System.Windows.Forms.RibbonPanel annotationsPanel;
        private System.Windows.Forms.RibbonButton addNoteButton;
        private System.Windows.Forms.RibbonOrbMenuItem orbAboutItem;
        private System.Windows.Forms.LinkLabel websiteLinkLabel;
        private System.Windows.Forms.RibbonButton websiteButton;
        private System.Windows.Forms.ToolStripStatusLabel networkStatusLabel;
        private System.Windows.Forms.RibbonButton logButton;
        private System.Windows.Forms.RibbonButton reportButton;
        private System.Windows.Forms.RibbonButton feedbackButton;
        private System.Windows.Forms.RibbonTab formsTab;
        private System.Windows.Forms.RibbonPanel formsFieldPanel;
        private System.Windows.Forms.RibbonButton textFieldButton;
        private System.Windows.Forms.RibbonButton checkBoxButton;
        private System.Windows.Forms.RibbonButton radioButton;
        private System.Windows.Forms.RibbonButton comboFieldButton;
        private System.Windows.Forms.RibbonPanel fieldPropertiesPanel;
        private System.Windows.Forms.RibbonButton areaButton;
        private System.Windows.Forms.Panel startPanel;
        private System.Windows.Forms.Label welcomeLabel;
        private System.Windows.Forms.Label subtitleLabel;
        private System.Windows.Forms.Panel footerPanel;
        private System.Windows.Forms.Button closeWelcomeButton;
        private System.Windows.Forms.Label copyrightLabel;
        private System.Windows.Forms.RibbonSeparator separator3;
        private System.Windows.Forms.RibbonSeparator separator4;
        private System.Windows.Forms.RibbonPanel recentPanel;
        private System.Windows.Forms.RibbonButton recentFileButton;
        private System.Windows.Forms.RibbonTab viewTab;
        private System.Windows.Forms.RibbonPanel zoomViewPanel;
        private System.Windows.Forms.RibbonButton fitWidthButton;
        private System.Windows.Forms.RibbonPanel pageViewPanel;
        private System.Windows.Forms.RibbonButton singlePageButton;
        private System.Windows.Forms.RibbonPanel continuousPanel;
        private System.Windows.Forms.RibbonButton continuousButton;
        private System.Windows.Forms.RibbonButton twoPageButton;
        private System.Windows.Forms.RibbonButton facingButton;
        private System.Windows.Forms.ToolStripStatusLabel cursorStatusLabel;
        private System.Windows.Forms.RibbonItemGroup signatureGroup;
        private System.Windows.Forms.RibbonTextBox searchTextBox;
        private System.Windows.Forms.RibbonLabel searchLabel;
        private System.Windows.Forms.RibbonPanel searchPanel;
        private System.Windows.Forms.RibbonButton searchGoButton;
        private System.Windows.Forms.ToolStripStatusLabel lastSavedStatusLabel;
        private System.Windows.Forms.RibbonPanel dataPanel;
        private System.Windows.Forms.RibbonButton exportDataButton;
        private System.Windows.Forms.RibbonButton importDataButton;
        private System.Windows.Forms.RibbonButton resetDataButton;
        private System.Windows.Forms.RibbonOrbMenuItem orbExitItem;
        private System.Windows.Forms.RibbonButton viewSourceButton;
        private System.Windows.Forms.RibbonPanel sourcePanel;
        private System.Windows.Forms.RibbonButton copySourceButton;
        /// <summary>
        /// Sidebar container for the thumbnail flow panel, its label, size selector and refresh
        /// button.
        /// </summary>
        private System.Windows.Forms.Panel sidebarPanel;
        private System.Windows.Forms.FlowLayoutPanel thumbnailFlowPanel;
        private System.Windows.Forms.Label thumbnailLabel;
        private System.Windows.Forms.ComboBox thumbnailSizeComboBox;
        private System.Windows.Forms.Label thumbnailSizeLabel;
        private System.Windows.Forms.Button refreshThumbnailsButton;
        private System.Windows.Forms.ToolStripStatusLabel memoryStatusLabel;
        private System.Windows.Forms.RibbonButton printPreviewButton;
        private System.Windows.Forms.RibbonButton printSetupButton;
        private System.Windows.Forms.RibbonButton printQuickButton;
        private System.Windows.Forms.RibbonButton printCancelButton;
        private System.Windows.Forms.RibbonPanel printPanel;
        private System.Windows.Forms.RibbonButton commentButton;
        private System.Windows.Forms.RibbonButton highlightButton;
        private System.Windows.Forms.RibbonButton underlineButton;
        private System.Windows.Forms.RibbonButton strikeButton;
        private System.Windows.Forms.RibbonButton stampButton;
        private System.Windows.Forms.RibbonButton drawButton;
        private System.Windows.Forms.RibbonButton eraseButton;
        private System.Windows.Forms.RibbonButton colorButton;
        private System.Windows.Forms.RibbonButton lineWidthButton;
        private System.Windows.Forms.ToolStripStatusLabel pageCountStatusLabel;
        private System.Windows.Forms.RibbonButton exportImageButton;
        private System.Windows.Forms.RibbonButton exportTextButton;
        private System.Windows.Forms.RibbonPanel annotationToolsPanel;
        private System.Windows.Forms.RibbonButton shapeButton;
        private System.Windows.Forms.RibbonButton arrowButton;
        private System.Windows.Forms.RibbonButton circleButton;
        private System.Windows.Forms.RibbonButton textBoxButton;
        private System.Windows.Forms.ToolStripStatusLabel dateStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel lineStatusLabel;
        private System.Windows.Forms.RibbonButton sealButton;
        private System.Windows.Forms.RibbonPanel sealPanel;
        private System.Windows.Forms.RibbonButton sealImageButton;
        /// <summary>
        /// FlatButton is a widget type distinct from RibbonButton. These FlatButton fields are
        /// plain controls rather than ribbon items.
        /// </summary>
        private FlatButton redactTool;
        private System.Windows.Forms.Button saveButton;
        private FlatButton headerSettings;
        private FlatButton footerSettings;
        private FlatButton stampSettings;
        private FlatButton pageNumberSettings;
        private FlatButton anonymizeTool;
        private FlatButton signatureSettings;
        private System.Windows.Forms.RibbonPanel licensePanel;
        private System.Windows.Forms.RibbonButton licenseButton;
        private System.Windows.Forms.RibbonPanel aboutPanel;
        private System.Windows.Forms.RibbonButton aboutInfoButton;
        private System.Windows.Forms.RibbonPanel contactPanel;
        private System.Windows.Forms.RibbonButton contactButton;
        
        /// <summary>
        /// Context menu with copy and paste items. Clipboard calls resolve to the WinForms
        /// Clipboard through the alias above.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem contextCopyItem;
        private System.Windows.Forms.ToolStripMenuItem contextPasteItem;

        private System.Windows.Forms.RibbonPanel webServicePanel;
        /// <summary>
        /// The timestamp web service is held as a form field, not created per call. Any settings on
        /// it therefore persist between uses while the form lives.
        /// </summary>
        private QuameLor.LTDQWS.TSPWebService timestampService;
        private System.Windows.Forms.RibbonButton timestampRequestButton;
        private System.Windows.Forms.RibbonButton timestampCheckButton;
        private System.Windows.Forms.RibbonButton timestampSettingsButton;
        private System.Windows.Forms.RibbonPanel proxyPanel;
        private System.Windows.Forms.RibbonButton proxyButton;
        private System.Windows.Forms.RibbonPanel trustPanel;
        private System.Windows.Forms.RibbonButton trustButton;
        /// <summary>
        /// A second status strip, independent of statusStrip, with its own message label and alert
        /// indicator.
        /// </summary>
        private System.Windows.Forms.StatusStrip secondaryStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel secondaryStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel alertIndicatorLabel;
        private System.Windows.Forms.RibbonPanel updatesPanel;
        private System.Windows.Forms.RibbonButton checkUpdatesButton;
        private System.Windows.Forms.RibbonButton downloadUpdateButton;
        private System.Windows.Forms.RibbonButton installUpdateButton;
        private System.Windows.Forms.RibbonButton releaseNotesButton;

        private System.Windows.Forms.Panel footerBarPanel;
        private System.Windows.Forms.Label footerLabel;
        /// <summary>
        /// Table layout holding the left and right panels, the title and version labels and the OK
        /// button.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel layoutTable;
        private System.Windows.Forms.Panel leftPanel;
        private System.Windows.Forms.Panel rightPanel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label descriptionLabel;
        /// <summary>
        /// Checkbox of the custom MyCheckBox widget type rather than the standard WinForms
        /// CheckBox.
        /// </summary>
        private QuameLor.Core.Widgets.MyCheckBox rememberCheckBox;
        private System.Windows.Forms.FlowLayoutPanel buttonFlowPanel;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.FlowLayoutPanel tagFlowPanel;
        private System.Windows.Forms.Label tagLabel;
        private System.Windows.Forms.FlowLayoutPanel recentFlowPanel;
        private System.Windows.Forms.Label recentLabel;
        /// <summary>
        /// Splash screen container. Its content, side and footer panels hold the SplashButton
        /// widgets declared after it.
        /// </summary>
        private System.Windows.Forms.Panel splashPanel;
        private QuameLor.Widgets.SplashButton splashOpenButton;
        private QuameLor.Widgets.SplashButton splashNewButton;
        private QuameLor.Widgets.SplashButton splashSignButton;
        private System.Windows.Forms.Label splashTitleLabel;
        private System.Windows.Forms.Panel splashFooterPanel;
        private QuameLor.Widgets.SplashButton splashHelpButton;
        private QuameLor.Widgets.SplashButton splashSettingsButton;
        private QuameLor.Widgets.SplashButton splashExitButton;
        private System.Windows.Forms.Label splashVersionLabel;
        private System.Windows.Forms.Panel splashContentPanel;
        private QuameLor.Widgets.SplashButton splashRecentButton;
        private QuameLor.Widgets.SplashButton splashSampleButton;
        private QuameLor.Widgets.SplashButton splashTutorialButton;
        private System.Windows.Forms.Label splashCopyrightLabel;
        private System.Windows.Forms.Panel splashSidePanel;
        private QuameLor.Widgets.SplashButton splashLoginButton;
        private QuameLor.Widgets.SplashButton splashRegisterButton;
        private QuameLor.Widgets.SplashButton splashSupportButton;
        private System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.ToolStripStatusLabel hintStatusLabel;
        /// <summary>
        /// Ribbon button; like the other control fields, it is null until the form's controls are
        /// created and assigned.
        /// </summary>
        private System.Windows.Forms.RibbonButton emailButton;
        #endregion
    }
}
