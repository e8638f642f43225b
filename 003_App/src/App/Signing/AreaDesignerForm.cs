/*
 * Lets the user place a signature visualization area on a PDF page and hands it back through
 * VisualizationArea when the form closes with OK. On Load the form either takes the document it
 * was given or opens the file off the UI thread, then hands it to a DocumentCreator viewer. The
 * viewer's callbacks (AreaChanged, AnnotSelected, NoAreaHandler, page change, key down) keep the
 * form's annotation, rectangle and page fields in step. The user either draws a free area or
 * clicks a corner button; the margin buttons, the size label and the arrow keys then send a
 * recomputed rectangle to the viewer. FormClosing turns the final rectangle into an absolute area
 * after drawing, or into a corner-relative area with margins after corner placement.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using pdftron.PDF;

using borderInfo = pdftron.PDF.Annot.BorderStyle;

using QuameLor.Visualization;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// Modal form that allows the user to position the signature visualization area on a document.
    /// </summary>
    public class AreaDesignerForm : Form
    {
        #region Enums and constants

        /// <summary>
        /// Modes in which the form operates
        /// </summary>
        private enum Mode
        {
            /// <summary>
            /// Default value of mCurrentMode until the draw button or a corner button is clicked;
            /// while it stays None, FormClosing builds no area even when the result is OK.
            /// </summary>
            None,
            /// <summary>
            /// Set by the draw button: the SelectedArea setter then shows all four margin buttons,
            /// and FormClosing builds an AbsoluteVisualizationArea from the final rectangle.
            /// </summary>
            AreaDrawing,
            /// <summary>
            /// Set by any corner button: only the two margin buttons next to the chosen corner are
            /// shown, and FormClosing builds a RelativeVisualizationArea from their margins.
            /// </summary>
            Corners,
        };

        /// <summary>
        /// Value of <see cref="QuameLor.Visualization.RelativeVisualizationArea.eCorner"/> that was requested by the user
        /// </summary>
        private RelativeVisualizationArea.eCorner mRequestedAreaCorner = RelativeVisualizationArea.eCorner.BottomRight;

        /// <summary>
        /// Active mode in which the form operates
        /// </summary>
        private Mode mCurrentMode;

        /// <summary>
        /// Default width of visualization area in page points
        /// </summary>
        private readonly double mAreaWidth = PDFDocEx.CentimetersToPagePoints(4.0);

        /// <summary>
        /// Default height of visualization area in page points
        /// </summary>
        private readonly double mAreaHeight = PDFDocEx.CentimetersToPagePoints(2.0);

        /// <summary>
        /// Distance in page points by which the arrow keys move the area
        /// </summary>
        private readonly double mClickableWidth = PDFDocEx.CentimetersToPagePoints(0.1);

        #endregion

        #region Initialization

        /// <summary>
        /// Instantiates the form
        /// </summary>
        /// <param name="aDocumentPath">File path of document that is being signed</param>
        /// <param name="aPDFDoc">Document being shown - if not specified, it is the file pointed to by the document path.</param>
        public AreaDesignerForm(string aDocumentPath, PDFDocEx aPDFDoc)
        {
            // Opens a log indent that is not closed in this constructor but in
            // AreaDesignerForm_FormClosed, so everything logged while the form is open is nested
            // under this entry.
            Logger.Log("ctor(" + Util.StringValueOrNullStr(aDocumentPath) + ")...", Logger.Verbosity.Detailed);
            Logger.Indent();

            // Must run before InitializeViewer, which adds the viewer to mPanel2, a control that
            // only exists after this call.
            InitializeComponent();

            // Both values are only stored here; loading waits for the Load event, where mPDFDoc is
            // used in preference to mFilepath when both are set.
            mFilepath = aDocumentPath;
            mPDFDoc = aPDFDoc;

            InitializeViewer();
        }

        /// <summary>
        /// Sets up the <see cref="DocumentCreator"/> control
        /// </summary>
        private void InitializeViewer()
        {
            // The viewer is built here and docked to fill mPanel2, so it shares mPanel1 with the
            // four margin buttons that AreaDesignerForm_Resize centres along its edges.
            mVisualizationViewer = new DocumentCreator();
            mVisualizationViewer.ShowToolbar(false);
            mVisualizationViewer.ShowStatusBar(false);
            mVisualizationViewer.EnableScrollbar(true);
            mVisualizationViewer.ShowMenuBar(false);
            mVisualizationViewer.Location = new System.Drawing.Point(0, 0);
            mVisualizationViewer.Dock = DockStyle.Fill;
            mVisualizationViewer.SetProgressiveRendering(true);
            // These delegates are how the viewer reports that an area was created, selected or
            // removed, or that a key was pressed; the form's annotation, rectangle and page fields
            // are refreshed from them.
            mVisualizationViewer.AreaChangedExHandler = AreaChanged;
            mVisualizationViewer.AnnotSelectedExHandler = AnnotSelected;
            mVisualizationViewer.NoAreaHandler = NoAreaHandler;
            // Page changes refresh the stored page and its rotated media box, which every margin
            // calculation reads as the page width and height.
            mVisualizationViewer.SetCurrentPageHandler(OnCurrentPageChanged, null);
            mVisualizationViewer.GeneralKeyDownHandler = GeneralKeyDown;

            this.mPanel2.Controls.Add(mVisualizationViewer);
        }

        /// <summary>
        /// Detects when current page in <see cref="DocumentCreator"/> changed and updates the page number display accordingly
        /// </summary>
        /// <param name="aNewpage">New page number</param>
        /// <param name="aOldpage">Old page number</param>
        /// <param name="aCustomData">Additional data sent by viewer - not used</param>
        private void OnCurrentPageChanged(int aNewpage, int aOldpage, object aCustomData)
        {
            // aNewpage only feeds the label text; the page itself is read back from the viewer's
            // current page inside SetViewerPageNumberAndSize.
            SetViewerPageNumberAndSize(aNewpage);
        }

        #endregion

        #region Document loading
        /// <summary>
        /// Asynchronously loads the document
        /// </summary>
        private async Task LoadDocument(string path)
        {
            QuameLor.Core.Logging.Logger.Log("LoadDocument(" + QuameLor.Core.Util.StringValueOrNullStr(path) + ")...", QuameLor.Core.Logging.Logger.Verbosity.Detailed);
            QuameLor.Core.Logging.Logger.Indent();
             
            // The wait cursor and the marquee bar are reset by both the success path and the catch
            // block, not by finally, which only logs.
            this.Cursor = Cursors.WaitCursor;

            ProgressBar_LgDoc.Visible = true;

            try
            {
                // Opening the file runs on a thread-pool thread so the window stays responsive;
                // after the await, execution continues on the UI thread, which onLoadComplete
                // needs because it touches controls.
                PDFDocEx loadedDoc = await Task<PDFDocEx>.Run(() => {
                    // A null or empty path throws inside the task; the await rethrows it, so the
                    // catch below shows the load error dialog instead of opening anything.
                    if (!String.IsNullOrEmpty(path))
                    {
                        return new PDFDocEx(path, path, false);
                    } else
                    {
                        throw new ArgumentNullException();
                    }
                });

                // Reached only when the document opened; exceptions raised inside onLoadComplete
                // are caught and reported there, not by the catch below.
                onLoadComplete(loadedDoc);
                ProgressBar_LgDoc.Visible = false;
                this.Cursor = Cursors.Default;

            }
            catch (Exception loadEx)
            {
                // The whole exception, stack trace included, goes to the log, while the dialog
                // shows its message with the full text as details.
                QuameLor.Core.Logging.Logger.Log(string.Format("Failed: {0}", loadEx), QuameLor.Core.Logging.Logger.Verbosity.Detailed);
                ProgressBar_LgDoc.Visible = false;
                this.Cursor = Cursors.Default;

                DialogResult detailsRes = new QuameLor.Core.DetailedMessageDlg(
                    string.Format(ErrorMessages2.Error_AreaDesigner_LoadDocument_Detail, loadEx.Message),
                    ErrorMessages2.Error,
                    loadEx.ToString(),
                    QuameLor.Core.DetailedMessageDlg.DMButtons.OK,
                    MessageBoxIcon.Error
                    ).ShowDialog(this, false, null);
            }
            finally
            {
                QuameLor.Core.Logging.Logger.Unindent();
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(382748), QuameLor.Core.Logging.Logger.Verbosity.Detailed);
            }
        }

        /// <summary>
        /// Sets state after document has been loaded, initializes the viewer control
        /// </summary>
        /// <param name="aPdfDoc"></param>
        private void onLoadComplete(PDFDocEx aPdfDoc)
        {
            Logger.Log(StringTable.GetString2(306), Logger.Verbosity.Detailed);
            Logger.Indent();

            try
            {
                // The page count is kept for the page label, which shows the current page number
                // together with this total.
                mPageCount = aPdfDoc.GetPageCount();
                // Gives the document to the viewer; SetViewerPageNumberAndSize below reads the
                // document back from the viewer, so it must come after this call.
                mVisualizationViewer.Config_Cache(aPdfDoc, false);
                SetViewerPageNumberAndSize(1);

                try
                {
                    // A failed rotation read is only logged; loading continues and mViewRotation
                    // keeps its enum default.
                    this.mViewRotation = mVisualizationViewer.GetRotation();
                }
                catch (Exception exRotation)
                {
                    QuameLor.Core.Logging.Logger.Log("Failed to get rotation: " + exRotation.Message, QuameLor.Core.Logging.Logger.Verbosity.Detailed);
                }

                // Enable document viewing controls
                mButton_DrawArea.Enabled = true;
                // The draw and corner buttons are enabled here, once a document is in the viewer;
                // a failure in any step above skips this and leaves them as they were.
                _Button_TopLeft.Enabled = _Button_TopRight.Enabled = _Button_BottomLeft.Enabled = _Button_BottomRight.Enabled = true;
                mLabel_Page.Visible = true;
                this.Cursor = Cursors.Default;
            }
            catch (Exception anException)
            {
                Logger.Log(string.Format("Failed: {0}", anException), Logger.Verbosity.Detailed);
                // The page label is hidden on failure because its text may not match any loaded
                // document.
                mLabel_Page.Visible = false;
                Util.InvokeDetailedMessage(this,
                    string.Format(ErrorMessages2.Error_AreaDesigner_LoadDocument_Detail, anException.Message),
                    ErrorMessages2.Error,
                    anException.ToString(),
                    QuameLor.Core.DetailedMessageDlg.DMButtons.OK,
                    MessageBoxIcon.Error,
                    false);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(409), Logger.Verbosity.Detailed);
            }
        }

        /// <summary>
        /// Stores the current page and its size and shows the page number and page size
        /// </summary>
        /// <param name="aPageNum">Page number to display</param>
        private void SetViewerPageNumberAndSize(int aPageNum)
        {
            // The page is taken from the viewer's current page, not from aPageNum; its media box
            // is passed to Util.GetRotatedRectangle with the viewer's rotation, and the result is
            // what all margin calculations use as page width and height.
            mVisualizationPage = mVisualizationViewer.GetPDFDocEx().GetPage(mVisualizationViewer.GetCurrentPage());
            mPageRect = mVisualizationPage.GetBox(Page.Box.e_media);
            Util.GetRotatedRectangle(mVisualizationViewer.GetRotation(), mVisualizationPage, ref mPageRect, false, true);
            // The label shows the page number, the page count, and the page width and height
            // converted from page points to centimetres.
            mLabel_Page.Text = string.Format(ErrorMessages2.AreaDesigner_PageInfo,
                aPageNum,
                mPageCount,
                PDFDocEx.PagePointsToCentimeters(mPageRect.Width(), 1),
                PDFDocEx.PagePointsToCentimeters(mPageRect.Height(), 1));
        }
        #endregion
        #region Declared variables

        /// <summary>
        /// Visualization area of user's choice, if one was selected. 
        /// </summary>
        public VisualizationArea VisualizationArea { get; private set; }

        /// <summary>
        /// Page number of visualization area
        /// </summary>
        public int AreaPageNum
        {
            // Starts at 1 and is set back to 1 when the area is removed or the form closes without
            // OK.
            get;
            private set;
        } = 1;

        /// <summary>
        /// Rectangle of the currently selected area; updates the margin buttons and the area size label when set
        /// </summary>
        public pdftron.PDF.Rect SelectedArea
        {
            // Returns the backing field; the setter below is the only place that assigns
            // mCurrentAreaRectangle, so a non-null rectangle always comes with margin Tags that
            // hold doubles.
            get { return mCurrentAreaRectangle; }
            private set
            {
                mCurrentAreaRectangle = value;
                // OK is enabled only while a rectangle is set, since FormClosing reads that
                // rectangle's coordinates when OK closes the form.
                _Button_OK.Enabled = mCurrentAreaRectangle != null;

                // In corner mode the margin buttons are left as ChosenInputControl set them, so
                // only the two margins next to the chosen corner remain visible.
                if (mCurrentMode == Mode.AreaDrawing)
                {
                    _Button_LeftMargin.Visible = _Button_TopMargin.Visible = _Button_RightMargin.Visible = _Button_BottomMargin.Visible = mCurrentAreaRectangle != null;
                    _Button_LeftMargin.Enabled = _Button_TopMargin.Enabled = _Button_RightMargin.Enabled = _Button_BottomMargin.Enabled = mCurrentAreaRectangle != null;
                }

                _Label_AreaWidth.Visible = mCurrentAreaRectangle != null;

                // For a rectangle, UpdateMarginButtons writes each margin into its button's Tag
                // and text, then the setter returns so those texts are not cleared below.
                if (value != null)
                {
                    UpdateMarginButtons(SelectedArea);
                    return;
                }

                // For null, only the button texts are cleared; the Tags keep their last values.
                _Button_LeftMargin.Text = _Button_TopMargin.Text = _Button_RightMargin.Text = _Button_BottomMargin.Text = string.Empty;
            }
        }

        /// <summary>
        /// File path opened on Load when no document object was passed in.
        /// </summary>
        private String mFilepath;
        /// <summary>
        /// Already opened document; when set, Load uses it directly and mFilepath is not loaded.
        /// </summary>
        private PDFDocEx mPDFDoc;

        /// <summary>
        /// Set at the end of the first Load so that a later Load event does not load the document
        /// again.
        /// </summary>
        private bool mDocumentLoadCompleted;

        /// <summary>
        /// Rectangle of the selected visualization area
        /// </summary>
        private pdftron.PDF.Rect mCurrentAreaRectangle;

        /// <summary>
        /// Annotation of the visualization area, if one exists
        /// </summary>
        private Annot mVisualizationAnnot;

        /// <summary>
        /// Page currently shown in the viewer
        /// </summary>
        private Page mVisualizationPage;

        /// <summary>
        /// Rotated media box of the page currently shown in the viewer
        /// </summary>
        private pdftron.PDF.Rect mPageRect;

        /// <summary>
        /// The form's visualization viewer control
        /// </summary>
        private DocumentCreator mVisualizationViewer;

        /// <summary>
        /// Page count of document
        /// </summary>
        private int mPageCount;

        /// <summary>
        /// The form's IContainer created in <see cref="InitializeComponent"/>
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Viewer rotation read once after loading; if reading it fails, the enum default stays.
        /// </summary>
        private pdftron.PDF.Page.Rotate mViewRotation;

        /// <summary>
        /// Hosts the viewer and the progress bar, and sits inside mPanel1 next to the four margin
        /// buttons.
        /// </summary>
        private Panel mPanel2;
        private Button mButton_DrawArea;
        private Label mLabel_Page;
        /// <summary>
        /// Each of the four margin buttons keeps its current margin in centimetres as a double in
        /// Tag; the click handlers and FormClosing cast it back.
        /// </summary>
        private Button _Button_TopMargin;
        private Button _Button_OK;
        private ProgressBar ProgressBar_LgDoc;
        private Button _Button_RightMargin;
        private Button _Button_BottomMargin;
        private Button _Button_LeftMargin;
        private Button _Button_Cancel;
        private Panel mPanel1;
        /// <summary>
        /// All four corner buttons share Button_CornerButton_Click, which tells them apart by
        /// sender.
        /// </summary>
        private Button _Button_TopLeft;
        private Button _Button_TopRight;
        private Button _Button_BottomLeft;
        private Button _Button_BottomRight;
        private ToolTip mToolTip;
        /// <summary>
        /// Clicking this label opens the size dialog; it is visible only while an area exists.
        /// </summary>
        private Label _Label_AreaWidth;

        #endregion

        #region UI callbacks

        #region Main controls

        /// <summary>
        /// Switches the viewer to drawing a new area, after confirming removal of an existing one.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mButton_DrawArea_Click(object sender, EventArgs e)
        {
            Logger.Log(StringTable.GetString2(438), Logger.Verbosity.Detailed);

            // An existing area annotation must be removed before a new one is drawn: the user has
            // to confirm, and any answer other than Yes returns focus to the viewer with nothing
            // changed.
            if (mVisualizationAnnot != null)
            {
                if (Util.ShowMessage(this,
                    ErrorMessages2.Prompt_AreaDesigner_AreaAlreadyExists,
                    QuameLor.Core.Properties.Resources.Question,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    false) != DialogResult.Yes)
                {
                    mVisualizationViewer.Focus();
                    return;
                }

                Logger.Log(StringTable.GetString2(487), Logger.Verbosity.Detailed);
                mVisualizationViewer.RemoveArea();
            }

            // The mode is set before drawing starts, so the SelectedArea setter, run from
            // AreaChanged when the area is done, shows all four margin buttons.
            _SetCurrentModeFromDisplay(Mode.AreaDrawing);
            // The viewer is switched to area creation here.
            mVisualizationViewer.SetAreaMode(DocumentCreator.AreaMode.NotSpecified);

            // The draw and corner buttons stay disabled while the area is being drawn;
            // AreaChanged, or Escape in GeneralKeyDown, enables them again.
            mButton_DrawArea.Enabled = false;
            _Button_TopLeft.Enabled = _Button_TopRight.Enabled = _Button_BottomLeft.Enabled = _Button_BottomRight.Enabled = false;

            // Focus goes back to the viewer so that Escape and the arrow keys reach GeneralKeyDown
            // through the viewer.
            mVisualizationViewer.Focus();
        }

        /// <summary>
        /// Executes when the user clicks one of the four buttons that allow user to specify the area by positioning it
        /// in one four corners.
        /// </summary>
        /// <param name="sender">Sender specifies the position for the area</param>
        /// <param name="e"></param>
        private void Button_CornerButton_Click(object sender, EventArgs e)
        {
            // The mode and the visible margin buttons are set before the area is created or moved,
            // so the next SelectedArea assignment leaves only this corner's two margin buttons
            // showing.
            _SetCurrentModeFromDisplay(Mode.Corners);
            ChosenInputControl(sender);

            // BottomRight is both the fallback and the value for _Button_BottomRight, which has no
            // branch of its own below.
            mRequestedAreaCorner = RelativeVisualizationArea.eCorner.BottomRight;

            if (sender == _Button_TopLeft)
            {
                mRequestedAreaCorner = RelativeVisualizationArea.eCorner.TopLeft;
            }
            else if (sender == _Button_TopRight)
            {
                mRequestedAreaCorner = RelativeVisualizationArea.eCorner.TopRight;
            }
            else if (sender == _Button_BottomLeft)
            {
                mRequestedAreaCorner = RelativeVisualizationArea.eCorner.BottomLeft;
            }

            // With no annotation yet, a new area of default size is created in the corner;
            // otherwise the existing area is moved, keeping its width and height.
            if (mVisualizationAnnot == null)
            {
                MoveAreaToRequestedCorner(mRequestedAreaCorner);
            }
            else
            {
                ResizeCurrentAreaToRequestedCorner(mRequestedAreaCorner);
            }
        }

        /// <summary>
        /// Executes when the user clicks the area size label: lets the user enter a new width and height of the area.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Label_AreaWidth_Click(object sender, EventArgs e)
        {
            Logger.Log(StringTable.GetString2(1608), Logger.Verbosity.Detailed);

            // Without an area there is nothing to resize.
            if (mCurrentAreaRectangle == null)
            {
                return;
            }

            // The page argument can be null through the ?. operator when the viewer holds no
            // document.
            RectSizeDialog sizeDlg = new RectSizeDialog(
                mCurrentAreaRectangle,
                mVisualizationViewer.GetPDFDocEx()?.GetPage(mVisualizationViewer.GetCurrentPage()));

            if (sizeDlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            Logger.Log(
                string.Format("Resizing area to <{0},{1}>...", sizeDlg.WidthCm, sizeDlg.HeightCm),
                Logger.Verbosity.Detailed
            );

            // The new rectangle keeps the left edge x1 and the top edge y2 fixed and grows or
            // shrinks to the right and downward. For example, x1 = 100 and y2 = 700, with a size
            // that converts to 150 by 60 points, gives (100, 640, 250, 700).
            mVisualizationViewer.Config_ProduceAreaWithLast(new pdftron.PDF.Rect(
                mCurrentAreaRectangle.x1,
                mCurrentAreaRectangle.y2 - PDFDocEx.CentimetersToPagePoints(sizeDlg.HeightCm),
                mCurrentAreaRectangle.x1 + PDFDocEx.CentimetersToPagePoints(sizeDlg.WidthCm),
                mCurrentAreaRectangle.y2));
        }
        #endregion

        #region Use custom area
        /// <summary>
        /// Executes after the user selected margin for direction facing left.<br/>
        /// The method moves the area to the specified left offset.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Left_Click(object sender, EventArgs e)
        {
            Logger.Log(
                "button_Left_Click()...",
                Logger.Verbosity.Detailed
               );

            // The margin buttons can be visible with no area, for example after a corner click
            // whose area could not be created, so this check comes before the Tag cast below.
            if (this.mCurrentAreaRectangle == null)
            {
                Logger.Log(
                    "No area: skipping...",
                    Logger.Verbosity.Detailed
                );
                return;
            }

            // The dialog gets the current left margin from the Tag (a double whenever an area
            // exists) and the horizontal free space, page width minus area width, in centimetres.
            MarginDialog marginDlg = new MarginDialog(
                MarginDialog.MarginSide.Left,
                (double)_Button_LeftMargin.Tag,
                PDFDocEx.PagePointsToCentimeters(
                    mPageRect.Width() - mCurrentAreaRectangle.Width(),
                    1));


            if (marginDlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // The left edge is the smaller x, so the shift works whichever way x1 and x2 are
            // ordered. If the left edge is at 100 points and the requested margin converts to 40
            // points, diff is -60 and both x values move 60 points left, keeping the width.
            double current = Math.Min(mCurrentAreaRectangle.x1, mCurrentAreaRectangle.x2);// Left
            double desired = PDFDocEx.CentimetersToPagePoints(marginDlg.RequestedMargin);
            double diff = desired - current;

            // Only the x values change; the vertical position and the size stay as they were.
            mVisualizationViewer.Config_ProduceAreaWithLast(new pdftron.PDF.Rect(
                mCurrentAreaRectangle.x1 + diff,
                mCurrentAreaRectangle.y1,
                mCurrentAreaRectangle.x2 + diff,
                mCurrentAreaRectangle.y2
                ));

            mVisualizationViewer.Focus();
        }

        /// <summary>
        /// Executes after the user selected margin for direction facing up.<br/>
        /// The method moves the area to the specified top offset.<br/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Top_Click(object sender, EventArgs e)
        {
            Logger.Log(StringTable.GetString2(832), Logger.Verbosity.Detailed);

            if (mCurrentAreaRectangle == null)
            {
                Logger.Log("No area: skipping...", Logger.Verbosity.Detailed);
                return;
            }

            // Same as the left margin, but with the vertical free space, page height minus area
            // height.
            MarginDialog marginDlg = new MarginDialog(MarginDialog.MarginSide.Top,
                (double)_Button_TopMargin.Tag,
                PDFDocEx.PagePointsToCentimeters(mPageRect.Height() -
                                                mCurrentAreaRectangle.Height(), 1));

            if (marginDlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // The top edge is measured down from the page height. With a page height of 842 and a
            // margin that converts to 50, the top edge is 792; with an area height of 57, the new
            // rectangle spans y from 735 to 792.
            double desired = mPageRect.Height() -
                                 PDFDocEx.CentimetersToPagePoints(marginDlg.RequestedMargin);


            mVisualizationViewer.Config_ProduceAreaWithLast(new pdftron.PDF.Rect(
                mCurrentAreaRectangle.x1,
                desired - mCurrentAreaRectangle.Height(),
                mCurrentAreaRectangle.x2,
                desired));

            this.mVisualizationViewer.Focus();
        }

        /// <summary>
        /// Executes after the user selected margin for direction facing right.<br/>
        /// The method moves the area to the specified right offset.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Button_RightMargin_Click(object sender, EventArgs e)
        {
            Logger.Log(StringTable.GetString2(883), Logger.Verbosity.Detailed);

            if (mCurrentAreaRectangle == null)
            {
                Logger.Log("No area: skipping...", Logger.Verbosity.Detailed);
                return;
            }

            // The dialog gets the current right margin from the Tag and the horizontal free space
            // in centimetres.
            MarginDialog marginDlg = new MarginDialog(
                MarginDialog.MarginSide.Right,
                (double)_Button_RightMargin.Tag,
                PDFDocEx.PagePointsToCentimeters(
                mPageRect.Width() -
                mCurrentAreaRectangle.Width(), 1));

            if (marginDlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // The right edge is the larger x, and the target is page width minus the margin. With
            // a width of 595, a margin converting to 30 gives 565; a right edge at 500 gives diff
            // 65, so both x values move 65 points right.
            double current = Math.Max(mCurrentAreaRectangle.x1, mCurrentAreaRectangle.x2); // Right
            double desired = mPageRect.Width() -
                                 PDFDocEx.CentimetersToPagePoints(marginDlg.RequestedMargin);
            double diff = desired - current;


            mVisualizationViewer.Config_ProduceAreaWithLast(new pdftron.PDF.Rect(
                mCurrentAreaRectangle.x1 + diff,
                mCurrentAreaRectangle.y1,
                mCurrentAreaRectangle.x2 + diff,
                mCurrentAreaRectangle.y2
                ));

            this.mVisualizationViewer.Focus();
        }

        /// <summary>
        /// Executes after the user selects margin for direction facing down.<br/>
        /// The method moves the area to the specified bottom offset.<br/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Bottom_Click(object sender, EventArgs e)
        {
            Logger.Log(StringTable.GetString2(938), Logger.Verbosity.Detailed);

            if (mCurrentAreaRectangle == null)
            {
                Logger.Log("No area: skipping...", Logger.Verbosity.Detailed);
                return;
            }

            // The dialog gets the current bottom margin and the vertical free space in
            // centimetres.
            MarginDialog marginDlg = new MarginDialog(
                MarginDialog.MarginSide.Bottom,
                (double)_Button_BottomMargin.Tag,
                PDFDocEx.PagePointsToCentimeters(
                    mPageRect.Height() -
                    mCurrentAreaRectangle.Height(), 1));

            if (marginDlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // The bottom edge is the margin itself, measured up from y = 0, and the top edge adds
            // the area height. A margin converting to 40 with a height of 57 gives y from 40 to
            // 97.
            double desired = PDFDocEx.CentimetersToPagePoints(marginDlg.RequestedMargin);

            this.mVisualizationViewer.Config_ProduceAreaWithLast(new pdftron.PDF.Rect(
                mCurrentAreaRectangle.x1,
                desired,
                mCurrentAreaRectangle.x2,
                desired + mCurrentAreaRectangle.Height()));

            this.mVisualizationViewer.Focus();
        }

        /// <summary>
        /// Executes once when the form is loaded: positions the margin buttons and shows the document.
        /// </summary>
        private async void AreaDesignerForm_Load(object sender, EventArgs e) {
            // Load runs its work only once; mDocumentLoadCompleted blocks repeats.
            if (mDocumentLoadCompleted)
            {
                return;
            }

            // Called directly so that the margin buttons are centred before any user resize raises
            // the Resize event.
            AreaDesignerForm_Resize(null, null);

            // Load once based on the provided document or path
            if (this.mPDFDoc != null)
            {
                // A document passed in is used at once on the UI thread; only a bare path goes
                // through the background load. If both are null, nothing is loaded, but the flag
                // below is still set.
                onLoadComplete(this.mPDFDoc);
            }
            else if (this.mFilepath != null)
            {
                await LoadDocument(this.mFilepath);
            }

            // Set once loading has finished or failed, because LoadDocument reports its own errors
            // and does not throw.
            mDocumentLoadCompleted = true;
        }
        #endregion
        #endregion

        #region Helper functions

        #region Positioning

        /// <summary>
        /// Creates a new visualization area in the requested corner of the current page.
        /// </summary>
        /// <param name="anArgumentCorner"></param>
        private void MoveAreaToRequestedCorner(RelativeVisualizationArea.eCorner anArgumentCorner)
        {
            Logger.Log(
                string.Format("MoveAreaToRequestedCorner({0})...", anArgumentCorner),
                Logger.Verbosity.Detailed
                );

            Logger.Indent();

            try
            {
                // A null document means nothing is loaded yet, so no area can be placed.
                PDFDocEx doc = this.mVisualizationViewer.GetPDFDocEx();
                if (doc == null)
                {
                    Logger.Log(
                        "Document has not yet loaded: skipping...",
                        Logger.Verbosity.Detailed
                    );
                    return;
                }
                int currentPage = mVisualizationViewer.GetCurrentPage();
                Page page = doc.GetPage(currentPage);

                // A new area gets the default size mAreaWidth by mAreaHeight; the values 2.0 and
                // 2.0 go into the same argument positions that FormClosing fills with the user's
                // margins.
                RelativeVisualizationArea vizArea = new RelativeVisualizationArea(
                    anArgumentCorner,
                    2.0,
                    2.0,
                    mAreaWidth,
                    mAreaHeight);
                // A null rectangle from GetPageRect is only logged; no error dialog is shown and
                // no annotation is made.
                Rect rect = vizArea.GetPageRect(page);

                if (rect == null) {
                    Logger.Log(
                        string.Format("Could not get rect for page {0}: skipping...", currentPage),
                        Logger.Verbosity.Detailed
                    );
                    return;
                }

                Logger.Log(
                    string.Format("Got rect for page {0}: {1}", currentPage, rect),
                    Logger.Verbosity.Detailed
                );

                // The area is a square annotation added to the current page, coloured red with
                // three RGB components and given a solid border of width 2.0. RefreshAppearance
                // rebuilds its appearance so these settings show.
                Annot visualizationAnnot = Annot.Create((pdftron.SDF.SDFDoc)doc, Annot.Type.e_Square, rect);
                page.AnnotPushBack(visualizationAnnot);
                visualizationAnnot.SetColor(new ColorPt(1.0, 0.0, 0.0), 3);
                visualizationAnnot.SetBorderStyle(new borderInfo(borderInfo.Style.e_solid, 2.0, 0.0, 0.0));
                visualizationAnnot.RefreshAppearance();

                // The viewer is told which annotation is the area, and AreaChanged is called
                // directly so the form's annotation, rectangle, margin buttons and page number
                // match the new area before the redraw.
                this.mVisualizationViewer.SetAreaAnnot(visualizationAnnot);
                this.AreaChanged(
                    DocumentCreator.AreaMode.NotSpecified, rect, visualizationAnnot,
                    mVisualizationViewer.GetCurrentPage());
                mVisualizationViewer.Update(true);
            }
            catch (Exception anException)
            {
                // Errors are logged and shown in a dialog; the form's area fields stay as they
                // were before the call.
                Logger.Log(string.Format("Failed: {0}", anException), Logger.Verbosity.Detailed);
                Util.InvokeDetailedMessage(this,
                    ErrorMessages2.Error_AreaDesigner_CreateAreaInCorner,
                    ErrorMessages2.Error,
                    anException.ToString(),
                    QuameLor.Core.DetailedMessageDlg.DMButtons.OK,
                    MessageBoxIcon.Error,
                    true);
            }
            finally
            {
                Logger.Unindent();

                Logger.Log(
                    "Done.",
                    Logger.Verbosity.Detailed
                );
            }
        }

        /// <summary>
        /// Moves the existing visualization area, keeping its size, to the requested corner of its page.
        /// </summary>
        /// <param name="anArgumentCorner"></param>
        private void ResizeCurrentAreaToRequestedCorner(RelativeVisualizationArea.eCorner anArgumentCorner)
        {
            Logger.Log
                (string.Format(
                    "MoveAreaToRequestedCorner({0})...", anArgumentCorner),
                    Logger.Verbosity.Detailed
                    );

            Logger.Indent();

            try
            {
                // The rectangle and the page come from the existing annotation, so the area stays
                // on its own page, which need not be the page on view.
                Rect oldRect = mVisualizationAnnot.GetRect();

                double width = oldRect.Width();
                double height = oldRect.Height();

                Page page = mVisualizationAnnot.GetPage();
                // Width and height are taken from the existing annotation, so only the position
                // changes.
                RelativeVisualizationArea vizArea = new RelativeVisualizationArea(anArgumentCorner, 2.0, 2.0, width, height);

                Rect rect = vizArea.GetPageRect(page);
                if (rect == null)
                {
                    Logger.Log(
                        "Could not get rect: skipping...",
                        Logger.Verbosity.Detailed);

                    return;
                }

                Logger.Log(
                    string.Format("Got rect {0}", rect),
                    Logger.Verbosity.Detailed);

                // The new rectangle goes to the viewer the same way the margin and size handlers
                // send theirs.
                this.mVisualizationViewer.Config_ProduceAreaWithLast(rect);
            }
            catch (Exception anException)
            {
                Logger.Log(string.Format("Failed: {0}", anException), Logger.Verbosity.Detailed);
                Util.InvokeDetailedMessage(this,
                    ErrorMessages2.Error_AreaDesigner_MoveAreaToCorner,
                    ErrorMessages2.Error,
                    anException.ToString(),
                    QuameLor.Core.DetailedMessageDlg.DMButtons.OK,
                    MessageBoxIcon.Error,
                    true);
            }
            finally
            {
                Logger.Unindent();

                Logger.Log(
                    "Done.",
                    Logger.Verbosity.Detailed
                );
            }
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Called by the viewer when an area was created or changed.
        /// </summary>
        /// <param name="selectedMode">Area mode of the viewer</param>
        /// <param name="visualizationRect">The selected rectangle in the pdf page which defines the area.</param>
        /// <param name="annot">The annotation of the area.</param>
        /// <param name="annotationIndex">The page number of the area.</param>
        private void AreaChanged(DocumentCreator.AreaMode selectedMode, pdftron.PDF.Rect visualizationRect, Annot annot, int annotationIndex)
        {
            // The rectangle is stored through SelectedArea so that the OK button, the margin
            // buttons and the size label are refreshed together.
            mVisualizationAnnot = annot;
            SelectedArea = visualizationRect;
            // annotationIndex is stored as the area's page number.
            AreaPageNum = annotationIndex;

            // Re-enables the buttons that the draw button disabled while drawing.
            mButton_DrawArea.Enabled = true;
            _Button_TopLeft.Enabled = _Button_TopRight.Enabled = _Button_BottomLeft.Enabled = _Button_BottomRight.Enabled = true;

            mVisualizationViewer.EndAreaCreation();
        }

        /// <summary>
        /// Called by the viewer when an annotation was selected; takes over its page and rectangle.
        /// </summary>
        /// <param name="annot">Selected annotation</param>
        private void AnnotSelected(Annot annot)
        {
            // Stored even when null, so a later corner click creates a new area instead of moving
            // an old one.
            mVisualizationAnnot = annot;
            if (annot == null)
            {
                return;
            }

            // The page number comes from the annotation's own page, not from the viewer's current
            // page.
            AreaPageNum = annot.GetPage().GetIndex();
            SelectedArea = annot.GetRect();
        }

        /// <summary>
        /// Called by the viewer when no area is defined any more: resets the area and hides the margin buttons.
        /// </summary>
        /// <param name="selectedMode"></param>
        private void NoAreaHandler(DocumentCreator.AreaMode selectedMode)
        {
            Logger.Log("NoAreaHandler()...", Logger.Verbosity.Detailed);
            // The annotation, the rectangle and the page number return to their starting values;
            // the null rectangle also disables OK and hides the size label.
            mVisualizationAnnot = null;
            SelectedArea = null;
            AreaPageNum = 1;

            // The corner buttons are not changed here, only the draw button is enabled.
            mButton_DrawArea.Enabled = true;

            // All four margin buttons are hidden in either mode, since without an area there is no
            // margin to edit.
            _Button_LeftMargin.Enabled = _Button_LeftMargin.Visible = false;
            _Button_TopMargin.Enabled = _Button_TopMargin.Visible = false;
            _Button_RightMargin.Enabled = _Button_RightMargin.Visible = false;
            _Button_BottomMargin.Enabled = _Button_BottomMargin.Visible = false;
        }

        /// <summary>
        /// Updates the margin buttons and the area size label according to the selected area.
        /// </summary>
        /// <param name="visualizationRect">The selected rectangle in the pdf page</param>
        private void UpdateMarginButtons(pdftron.PDF.Rect visualizationRect)
        {
            // A null rectangle leaves the buttons and the label untouched.
            if (visualizationRect == null)
            {
                return;
            }

            // Left and bottom margins are the smaller x and y, measured from the origin; right and
            // top margins are page width or height minus the larger x or y. A 595 by 842 page with
            // x from 100 to 213 and y from 735 to 792 gives 100 left, 382 right, 735 bottom and 50
            // top, before conversion to centimetres.
            _Button_LeftMargin.Tag = PDFDocEx.PagePointsToCentimeters(Math.Min(visualizationRect.x1, visualizationRect.x2), 1);
            _Button_LeftMargin.Text = string.Format(StringTable.GetString2(567), (double)_Button_LeftMargin.Tag);

            _Button_RightMargin.Tag = PDFDocEx.PagePointsToCentimeters(mPageRect.Width() -
                                                         Math.Max(visualizationRect.x1, visualizationRect.x2), 1);
            _Button_RightMargin.Text = string.Format(StringTable.GetString2(584), (double)_Button_RightMargin.Tag);

            _Button_TopMargin.Tag = PDFDocEx.PagePointsToCentimeters(mPageRect.Height() -
                                                       Math.Max(visualizationRect.y1, visualizationRect.y2), 1);
            _Button_TopMargin.Text = string.Format(StringTable.GetString2(601), (double)_Button_TopMargin.Tag);

            _Button_BottomMargin.Tag = PDFDocEx.PagePointsToCentimeters(Math.Min(visualizationRect.y1, visualizationRect.y2), 1);
            _Button_BottomMargin.Text = string.Format(StringTable.GetString2(618), (double)_Button_BottomMargin.Tag);

            // The label shows the area width and height in centimetres.
            _Label_AreaWidth.Text = string.Format(ErrorMessages2.AreaDesigner_AreaDimensions, PDFDocEx.PagePointsToCentimeters(visualizationRect.Width(), 1), PDFDocEx.PagePointsToCentimeters(visualizationRect.Height(), 1));
        }
        #endregion
        /// <summary>
        /// Centers the margin buttons along the edges of the viewer panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AreaDesignerForm_Resize(object sender, EventArgs e)
        {
            // The margin buttons and mPanel2 are all children of mPanel1, so mPanel2's Top and
            // Left use the same coordinates as the buttons. With integer division, a panel top of
            // 10, a panel height of 400 and a button height of 100 give a button top of 160.
            _Button_LeftMargin.Top = mPanel2.Top +
                (mPanel2.Height - _Button_LeftMargin.Height) / 2;
            _Button_TopMargin.Left = mPanel2.Left +
                (mPanel2.Width - _Button_TopMargin.Width) / 2;
            _Button_RightMargin.Top = mPanel2.Top +
                (mPanel2.Height - _Button_RightMargin.Height) / 2;
            _Button_BottomMargin.Left = mPanel2.Left +
                (mPanel2.Width - _Button_BottomMargin.Width) / 2;
        }

        /// <summary>
        /// Updates internal variable that holds the displayed mode.
        /// </summary>
        private void _SetCurrentModeFromDisplay(Mode aCurrentMode)
        {
            // The only place mCurrentMode changes; the SelectedArea setter and FormClosing read
            // it.
            mCurrentMode = aCurrentMode;
        }

        /// <summary>
        /// Shows only the margin buttons that belong to the corner chosen via the onscreen buttons.
        /// </summary>
        /// <param name="aSender"></param>
        private void ChosenInputControl(object aSender)
        {
            // Each margin button shows only for the corners it borders: left for TopLeft and
            // BottomLeft, top for TopLeft and TopRight, right for TopRight and BottomRight, bottom
            // for BottomLeft and BottomRight.
            _Button_LeftMargin.Visible = _Button_LeftMargin.Enabled = aSender == _Button_TopLeft || aSender == _Button_BottomLeft;
            _Button_TopMargin.Visible = _Button_TopMargin.Enabled = aSender == _Button_TopLeft || aSender == _Button_TopRight;
            _Button_RightMargin.Visible = _Button_RightMargin.Enabled = aSender == _Button_TopRight || aSender == _Button_BottomRight;
            _Button_BottomMargin.Visible = _Button_BottomMargin.Enabled = aSender == _Button_BottomLeft || aSender == _Button_BottomRight;

            mVisualizationViewer.Focus();
        }

        #region Viewer events

        /// <summary>
        /// Handles all generally important key events in the viewer:
        /// - Escape cancels the currently-drawn area
        /// - arrow keys move a selected area around
        /// </summary>
        /// <param name="generalKeyEvent"></param>
        private void GeneralKeyDown(KeyEventArgs generalKeyEvent)
        {
            // Escape acts only while an area is being drawn; it drops that area and re-enables the
            // buttons that the draw button disabled.
            if (generalKeyEvent.KeyCode == Keys.Escape)
            {
                if (mVisualizationViewer.IsCreatingArea)
                {
                    Logger.Log
                        ("Escape key pressed: clearing new area...",
                        Logger.Verbosity.Detailed
                        );

                    mVisualizationViewer.CancelConstructedArea();

                    mButton_DrawArea.Enabled = true;
                    _Button_TopLeft.Enabled = _Button_TopRight.Enabled = _Button_BottomLeft.Enabled = _Button_BottomRight.Enabled = true;
                }
            } else if (generalKeyEvent.KeyCode == Keys.Left || generalKeyEvent.KeyValue == 314)
            {
                if (mVisualizationViewer.IsAreaSelected)
                {
                    mVisualizationViewer.MoveArea(-mClickableWidth, 0);
                }
            }
            else if (generalKeyEvent.KeyCode == Keys.Up || generalKeyEvent.KeyValue == 315)
            {
                if (mVisualizationViewer.IsAreaSelected)
                {
                    // Up adds to y and Down subtracts from it, matching the page coordinates used
                    // by the top and bottom margin handlers, where y grows upward.
                    mVisualizationViewer.MoveArea(0, mClickableWidth);
                }
            }
            else if (generalKeyEvent.KeyCode == Keys.Right || generalKeyEvent.KeyValue == 316)
            {
                if (mVisualizationViewer.IsAreaSelected)
                {
                    mVisualizationViewer.MoveArea(mClickableWidth, 0);
                }
            }
            else if (generalKeyEvent.KeyCode == Keys.Down || generalKeyEvent.KeyValue == 317)
            {
                if (mVisualizationViewer.IsAreaSelected)
                {
                    mVisualizationViewer.MoveArea(0, -mClickableWidth);
                }
            }
        }
        #endregion
        #region Close and dispose

        /// <summary>
        /// Called when the form is closing - creates the resulting visualization area
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AreaDesignerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.Log(string.Format(StringTable.GetString2(1746), this.DialogResult, e.CloseReason), Logger.Verbosity.Detailed);

            // Only an OK result builds a VisualizationArea; any other result resets the page
            // number and the rectangle.
            if (this.DialogResult == DialogResult.OK)
            {
                // The absolute area uses the final rectangle's x1 and y1 as its origin, with its
                // width and height in page points.
                if (mCurrentMode == Mode.AreaDrawing)
                {
                    // Absolute visualization area requested
                    this.VisualizationArea =
                        new AbsoluteVisualizationArea(
                            this.mCurrentAreaRectangle.x1,
                            this.mCurrentAreaRectangle.y1,
                            this.mCurrentAreaRectangle.Width(),
                            this.mCurrentAreaRectangle.Height());
                }
                else if (mCurrentMode == Mode.Corners)
                {
                    // Each offset stays 0.0 when the matching Tag is not a double.
                    double offsetX = 0.0;
                    double offsetY = 0.0;
                    object temp;

                    // Each corner takes its horizontal margin from the left or right button and
                    // its vertical margin from the top or bottom button, in the centimetres stored
                    // by UpdateMarginButtons. BottomRight with a right Tag of 1.5 and a bottom Tag
                    // of 2.0 gives offsets 1.5 and 2.0.
                    if (this.mRequestedAreaCorner == RelativeVisualizationArea.eCorner.TopLeft)
                    {
                        if ((temp = this._Button_LeftMargin.Tag) is double)
                        {
                            double margin = (double)temp;
                            offsetX = margin;
                        }

                        if ((temp = this._Button_TopMargin.Tag) is double)
                        {
                            double margin = (double)temp;
                            offsetY = margin;
                        }

                    }
                    else if (this.mRequestedAreaCorner == RelativeVisualizationArea.eCorner.TopRight)
                    {
                        if ((temp = this._Button_RightMargin.Tag) is double)
                        {
                            double margin = (double)temp;
                            offsetX = margin;
                        }

                        if ((temp = this._Button_TopMargin.Tag) is double)
                        {
                            double margin = (double)temp;
                            offsetY = margin;
                        }

                    }
                    else if (this.mRequestedAreaCorner == RelativeVisualizationArea.eCorner.BottomLeft)
                    {
                        if ((temp = this._Button_LeftMargin.Tag) is double)
                        {
                            double margin = (double)temp;
                            offsetX = margin;
                        }

                        if ((temp = this._Button_BottomMargin.Tag) is double)
                        {
                            double margin = (double)temp;
                            offsetY = margin;
                        }

                    }
                    else if (this.mRequestedAreaCorner == RelativeVisualizationArea.eCorner.BottomRight)
                    {
                        if ((temp = this._Button_RightMargin.Tag) is double) {
                            double margin = (double)temp;
                            offsetX = margin;
                        }

                        if ((temp = this._Button_BottomMargin.Tag) is double) {
                            double margin = (double)temp;
                            offsetY = margin;
                        }
                    
                    }

                    // Relative visualization area requested
                    this.VisualizationArea = new RelativeVisualizationArea(
                        this.mRequestedAreaCorner,
                        offsetX,
                        offsetY,
                        this.mCurrentAreaRectangle.Width(),
                        this.mCurrentAreaRectangle.Height());

                }
            }
            else
            {
                // Assigning null through the setter also disables OK, hides the size label and
                // clears the margin button texts.
                this.AreaPageNum = 1;
                this.SelectedArea = null;
            }
        }

        /// <summary>
        /// Called after the form is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AreaDesignerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes the log indent opened in the constructor, so the indent level is back where
            // it was before the form was created.
            QuameLor.Core.Logging.Logger.Unindent();
            QuameLor.Core.Logging.Logger.Log(
                "Done.",
                QuameLor.Core.Logging.Logger.Verbosity.Detailed
                 );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components owns the ToolTip, which is created with it in InitializeComponent.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        #endregion

        #region Designer

        /// <summary>
        /// Builds and lays out the controls from the form's resources. OK and Cancel carry
        /// DialogResult values, so clicking them closes a form shown with ShowDialog with that
        /// result, which AreaDesignerForm_FormClosing then reads; the Load, Resize and closing
        /// handlers are also wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AreaDesignerForm));
            this.mPanel2 = new System.Windows.Forms.Panel();
            this.ProgressBar_LgDoc = new System.Windows.Forms.ProgressBar();
            this.mButton_DrawArea = new System.Windows.Forms.Button();
            this.mLabel_Page = new System.Windows.Forms.Label();
            this._Button_TopMargin = new System.Windows.Forms.Button();
            this._Button_OK = new System.Windows.Forms.Button();
            this._Button_RightMargin = new System.Windows.Forms.Button();
            this._Button_BottomMargin = new System.Windows.Forms.Button();
            this._Button_LeftMargin = new System.Windows.Forms.Button();
            this._Button_Cancel = new System.Windows.Forms.Button();
            this.mPanel1 = new System.Windows.Forms.Panel();
            this._Button_TopLeft = new System.Windows.Forms.Button();
            this._Button_TopRight = new System.Windows.Forms.Button();
            this._Button_BottomLeft = new System.Windows.Forms.Button();
            this._Button_BottomRight = new System.Windows.Forms.Button();
            this.mToolTip = new System.Windows.Forms.ToolTip(this.components);
            this._Label_AreaWidth = new System.Windows.Forms.Label();
            this.mPanel2.SuspendLayout();
            this.mPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mPanel2
            // 
            resources.ApplyResources(this.mPanel2, StringTable.GetString2(206));
            this.mPanel2.Controls.Add(this.ProgressBar_LgDoc);
            this.mPanel2.Name = StringTable.GetString2(206);
            // 
            // ProgressBar_LgDoc
            // 
            resources.ApplyResources(this.ProgressBar_LgDoc, StringTable.GetString2(1836));
            this.ProgressBar_LgDoc.MarqueeAnimationSpeed = 50;
            this.ProgressBar_LgDoc.Name = StringTable.GetString2(1836);
            this.ProgressBar_LgDoc.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // mButton_DrawArea
            // 
            resources.ApplyResources(this.mButton_DrawArea, StringTable.GetString2(1861));
            this.mButton_DrawArea.Name = StringTable.GetString2(1861);
            this.mButton_DrawArea.TabStop = false;
            this.mButton_DrawArea.UseVisualStyleBackColor = true;
            this.mButton_DrawArea.Click += new System.EventHandler(this.mButton_DrawArea_Click);
            // 
            // mLabel_Page
            // 
            resources.ApplyResources(this.mLabel_Page, StringTable.GetString2(1884));
            this.mLabel_Page.Name = StringTable.GetString2(1884);
            // 
            // _Button_TopMargin
            // 
            resources.ApplyResources(this._Button_TopMargin, StringTable.GetString2(1911));
            this._Button_TopMargin.Name = StringTable.GetString2(1911);
            this._Button_TopMargin.TabStop = false;
            this.mToolTip.SetToolTip(this._Button_TopMargin, resources.GetString(StringTable.GetString2(1936)));
            this._Button_TopMargin.UseVisualStyleBackColor = true;
            this._Button_TopMargin.Click += new System.EventHandler(this.button_Top_Click);
            // 
            // _Button_OK
            // 
            resources.ApplyResources(this._Button_OK, StringTable.GetString2(1977));
            this._Button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._Button_OK.Name = StringTable.GetString2(1977);
            this._Button_OK.UseVisualStyleBackColor = true;
            // 
            // _Button_RightMargin
            // 
            resources.ApplyResources(this._Button_RightMargin, StringTable.GetString2(1988));
            this._Button_RightMargin.Name = StringTable.GetString2(1988);
            this._Button_RightMargin.TabStop = false;
            this.mToolTip.SetToolTip(this._Button_RightMargin, resources.GetString(StringTable.GetString2(2017)));
            this._Button_RightMargin.UseVisualStyleBackColor = true;
            this._Button_RightMargin.Click += new System.EventHandler(this._Button_RightMargin_Click);
            // 
            // _Button_BottomMargin
            // 
            resources.ApplyResources(this._Button_BottomMargin, StringTable.GetString2(2062));
            this._Button_BottomMargin.Name = StringTable.GetString2(2062);
            this._Button_BottomMargin.TabStop = false;
            this.mToolTip.SetToolTip(this._Button_BottomMargin, resources.GetString(StringTable.GetString2(2093)));
            this._Button_BottomMargin.UseVisualStyleBackColor = true;
            this._Button_BottomMargin.Click += new System.EventHandler(this.button_Bottom_Click);
            // 
            // _Button_LeftMargin
            // 
            resources.ApplyResources(this._Button_LeftMargin, StringTable.GetString2(2140));
            this._Button_LeftMargin.Name = StringTable.GetString2(2140);
            this._Button_LeftMargin.TabStop = false;
            this.mToolTip.SetToolTip(this._Button_LeftMargin, resources.GetString(StringTable.GetString2(2167)));
            this._Button_LeftMargin.UseVisualStyleBackColor = true;
            this._Button_LeftMargin.Click += new System.EventHandler(this.button_Left_Click);
            // 
            // _Button_Cancel
            // 
            resources.ApplyResources(this._Button_Cancel, StringTable.GetString2(2210));
            this._Button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._Button_Cancel.Name = StringTable.GetString2(2210);
            this._Button_Cancel.UseVisualStyleBackColor = true;
            // 
            // mPanel1
            // 
            resources.ApplyResources(this.mPanel1, StringTable.GetString2(2229));
            this.mPanel1.Controls.Add(this.mPanel2);
            this.mPanel1.Controls.Add(this._Button_TopMargin);
            this.mPanel1.Controls.Add(this._Button_BottomMargin);
            this.mPanel1.Controls.Add(this._Button_LeftMargin);
            this.mPanel1.Controls.Add(this._Button_RightMargin);
            this.mPanel1.Name = StringTable.GetString2(2229);
            // 
            // _Button_TopLeft
            // 
            resources.ApplyResources(this._Button_TopLeft, StringTable.GetString2(2242));
            this._Button_TopLeft.Name = StringTable.GetString2(2242);
            this._Button_TopLeft.TabStop = false;
            this.mToolTip.SetToolTip(this._Button_TopLeft, resources.GetString(StringTable.GetString2(2267)));
            this._Button_TopLeft.UseVisualStyleBackColor = true;
            this._Button_TopLeft.Click += new System.EventHandler(this.Button_CornerButton_Click);
            // 
            // _Button_TopRight
            // 
            resources.ApplyResources(this._Button_TopRight, StringTable.GetString2(2308));
            this._Button_TopRight.Name = StringTable.GetString2(2308);
            this._Button_TopRight.TabStop = false;
            this.mToolTip.SetToolTip(this._Button_TopRight, resources.GetString(StringTable.GetString2(2335)));
            this._Button_TopRight.UseVisualStyleBackColor = true;
            this._Button_TopRight.Click += new System.EventHandler(this.Button_CornerButton_Click);
            // 
            // _Button_BottomLeft
            // 
            resources.ApplyResources(this._Button_BottomLeft, StringTable.GetString2(2378));
            this._Button_BottomLeft.Name = StringTable.GetString2(2378);
            this._Button_BottomLeft.TabStop = false;
            this.mToolTip.SetToolTip(this._Button_BottomLeft, resources.GetString(StringTable.GetString2(2403)));
            this._Button_BottomLeft.UseVisualStyleBackColor = true;
            this._Button_BottomLeft.Click += new System.EventHandler(this.Button_CornerButton_Click);
            // 
            // _Button_BottomRight
            // 
            resources.ApplyResources(this._Button_BottomRight, StringTable.GetString2(2444));
            this._Button_BottomRight.Name = StringTable.GetString2(2444);
            this._Button_BottomRight.TabStop = false;
            this.mToolTip.SetToolTip(this._Button_BottomRight, resources.GetString(StringTable.GetString2(2471)));
            this._Button_BottomRight.UseVisualStyleBackColor = true;
            this._Button_BottomRight.Click += new System.EventHandler(this.Button_CornerButton_Click);
            // 
            // _Label_AreaWidth
            // 
            resources.ApplyResources(this._Label_AreaWidth, StringTable.GetString2(2514));
            this._Label_AreaWidth.Cursor = System.Windows.Forms.Cursors.Hand;
            this._Label_AreaWidth.Name = StringTable.GetString2(2514);
            this._Label_AreaWidth.Click += new System.EventHandler(this._Label_AreaWidth_Click);
            // 
            // AreaDesignerForm
            // 
            resources.ApplyResources(this, StringTable.GetString2(274));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._Label_AreaWidth);
            this.Controls.Add(this._Button_BottomRight);
            this.Controls.Add(this._Button_BottomLeft);
            this.Controls.Add(this._Button_TopRight);
            this.Controls.Add(this._Button_TopLeft);
            this.Controls.Add(this.mPanel1);
            this.Controls.Add(this._Button_Cancel);
            this.Controls.Add(this._Button_OK);
            this.Controls.Add(this.mLabel_Page);
            this.Controls.Add(this.mButton_DrawArea);
            this.Name = StringTable.GetString2(2553);
            this.ShowIcon = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AreaDesignerForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AreaDesignerForm_FormClosed);
            this.Load += new System.EventHandler(this.AreaDesignerForm_Load);
            this.Resize += new System.EventHandler(this.AreaDesignerForm_Resize);
            this.mPanel2.ResumeLayout(false);
            this.mPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

}
