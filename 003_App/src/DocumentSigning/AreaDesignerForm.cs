/*
 * Lets the user mark a rectangular area on a page of a PDF shown in an embedded SigningView, then
 * move it by typing margins in centimetres. On OK it returns the page number and the area as a
 * Rectangle. The document is either passed in and shown on Load, or opened from a file on a
 * background worker whose completion handler shows it or reports the error. The viewer's callbacks
 * set Selection, which enables the OK and margin buttons and writes their captions. Each margin
 * button opens a MarginDialog and asks the viewer to move the area. On closing with OK, the
 * selection is turned back using the rotation captured when the document was shown.
 */
using System;
using pdftron.PDF;
using System.Windows.Forms;
using QuameLor.Core;
using System.Drawing;
using System.ComponentModel;

namespace DocumentSigning
{
    public class AreaDesignerForm : Form
    {
        #region FormDesignerVariables

        private IContainer components;
        private Panel dvHolder;
        private Button getAreaButton;

        private Label pageInfoLabel;
        private Button setTopMarginButton;
        private Button okButton;
        private ProgressBar loadingPDFBar;
        private Button setRightMarginButton;
        private Button setBottomMarginButton;
        private Button setLeftMarginButton;
        private Button cancelButton;
        private Panel marginsPanel;

        #endregion

        /// <summary>
        /// Load uses this path only when no document was passed to the constructor.
        /// </summary>
        private string filename;
        private QuameLor.Core.PDFDocEx doc;
        private SigningView pdftronViewer; // local control of DocumentViewer
        private pdftron.PDF.Annot selectedAnnotation;
        /// <summary>
        /// Refreshed by UpdatePageInfo on every page change, together with pageRect, whose width
        /// and height every margin calculation measures against.
        /// </summary>
        private pdftron.PDF.Page page;
        private int pagesCount;
        /// <summary>
        /// Starts at 1 and is set back to 1 when area mode ends or the dialog closes without OK.
        /// </summary>
        private int areaPageNum = 1;
        private pdftron.PDF.Rect pageRect;
        private QuameLor.Core.BackgroundWorkerEx bw;
        private pdftron.PDF.Rect selection;
        /// <summary>
        /// Read once in ShowDocument and used only when closing with OK; if reading it failed, it
        /// keeps its default value.
        /// </summary>
        private Page.Rotate mViewRotation;
        /// <summary>
        /// Makes the Load handler's work run at most once.
        /// </summary>
        private bool initialized;
        private Rectangle area; // rectangle in LTD format

        /// <summary>
        /// Either document or fileName is expected; the viewer is built here, but nothing is opened
        /// until Load.
        /// </summary>
        public AreaDesignerForm(string fileName, QuameLor.Core.PDFDocEx document)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            filename = fileName;
            doc = document;
            Logger.Log(UiMessages.Log_AreaDesigner_LoadArea + Util.StringValueOrNullStr(fileName), Logger.Verbosity.Normal);
            InitViewer();
        }

        /// <summary>
        /// Setting this property has side effects: a null value disables OK and the four margin
        /// buttons and blanks their captions. A non-null value enables them and fills the captions
        /// from the rectangle.
        /// </summary>
        public Rect Selection
        {
            get { return selection; }
            private set
            {
                selection = value;
                okButton.Enabled = selection != null;
                setLeftMarginButton.Enabled = setTopMarginButton.Enabled = setRightMarginButton.Enabled = setBottomMarginButton.Enabled =
                    selection != null;
                if (value != null) // If margins container is selected - fill margin setting buttons
                {
                    UpdateMarginButtons(Selection);
                }
                else // clear margin setting buttons, if annot. is unselected
                {
                    // The buttons' Tag values stay as they were, but the buttons are disabled, so
                    // no handler reads them.
                    setLeftMarginButton.Text = setTopMarginButton.Text = setRightMarginButton.Text = setBottomMarginButton.Text = string.Empty;
                }
            }
        }

        public int AreaPageNum
        {
            get { return areaPageNum; }
            private set { areaPageNum = value; }
        }

        public Rectangle Area
        {
            get { return area; }
            private set { area = value; }
        }

        private void InitViewer()
        {
            pdftronViewer = new SigningView();
            pdftronViewer.ShowToolbar(false);
            pdftronViewer.ShowStatusBar(false);
            pdftronViewer.EnableScrollbar(true);
            pdftronViewer.ShowMenuBar(false);
            pdftronViewer.Location = new System.Drawing.Point(0, 0);
            pdftronViewer.Dock = DockStyle.Fill;
            pdftronViewer.SetProgressiveRendering(true);
            // The handler and property names are paired across: area-mode changes go to
            // OnAreaSelected and rect changes go to OnAreaModeEnded, so this wiring decides which
            // callback clears the selection.
            pdftronViewer.OnAreaModeChanged = new SigningView.AreaSelectedHandler(OnAreaSelected);
            pdftronViewer.OnSelectedAnnotationChanged = new SigningView.AnnotSelectedHandler(OnAnnotSelected);
            pdftronViewer.OnSelectedRectChanged = new SigningView.AreaModeEndedHandler(OnAreaModeEnded);
            pdftronViewer.SetCurrentPageHandler(OnCurrentPageChanged, null);
            dvHolder.Controls.Add(pdftronViewer);
        }

        private void OnCurrentPageChanged(int currentPage, int numPages, object data)
        {
            UpdatePageInfo(currentPage);
        }

        /// <summary>
        /// The worker is created once and reused, and a call while it is busy is ignored. DoWork
        /// puts either the opened document or the caught exception into Result, so a failure
        /// reaches bw_RunWorkerCompleted as a value rather than through e.Error. An empty path
        /// leaves Result null.
        /// </summary>
        private void LoadDocumentAsync(string fileName)
        {
            if (bw == null)
            {
                bw = new QuameLor.Core.BackgroundWorkerEx();
                bw.DoWork += (sender, e) =>
                {
                    var path = e.Argument as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        try
                        {
                            e.Result = new QuameLor.Core.PDFDocEx(path,
                                path, false);
                        }
                        catch (Exception ex)
                        {
                            e.Result = ex;
                        }
                    }
                };
                bw.RunWorkerCompleted += bw_RunWorkerCompleted;
            }
            if (!bw.IsBusy)
            {
                // The cursor and the progress bar are both restored in bw_RunWorkerCompleted,
                // whatever the outcome.
                Cursor = Cursors.WaitCursor;
                loadingPDFBar.Visible = true;
                bw.RunWorkerAsync(fileName);
            }
        }

        /// <summary>
        /// Used for both the passed-in document and the one loaded in the background; any failure
        /// is shown as a message box and leaves getAreaButton disabled.
        /// </summary>
        private void ShowDocument(QuameLor.Core.PDFDocEx loadedDoc)
        {
            try
            {
                pagesCount = loadedDoc.GetPageCount();
                pdftronViewer.OpenDocument(loadedDoc, false);
                UpdatePageInfo(1);
                getAreaButton.Enabled = true;
                try
                {
                    // A failure here is ignored, so mViewRotation keeps its previous value.
                    mViewRotation = pdftronViewer.GetRotation();
                }
                catch (Exception)
                {

                }

            }
            catch (Exception ce)
            {
                DialogResult cee = Util.ShowMessage(ce.Message);
            }
        }

        /// <summary>
        /// The page geometry comes from the viewer's current page, while pageNum only feeds the
        /// label text.
        /// </summary>
        private void UpdatePageInfo(int pageNum)
        {
            page = pdftronViewer.GetViewDocument().GetPage(pdftronViewer.GetCurrentPage());
            pageRect = page.GetBox(Page.Box.e_media);
            // The media box is adjusted for the viewer's current rotation, and margins are
            // measured against that adjusted box.
            Util.GetRotatedRectangle(pdftronViewer.GetRotation(), page, ref pageRect, false,
                true);

            pageInfoLabel.Text = string.Format(UiMessages.AreaDesigner_PageInfo,
                pageNum,
                pagesCount,
                PointsToCm(pageRect.Width(), 1),
                PointsToCm(pageRect.Height(), 1));
        }

        /// <summary>
        /// Multiplies by 0.013888888 (about 1/72 inch per point) and by 2.54 cm per inch. Example:
        /// 595 points gives 8.264 inches, 20.99 cm, rounded to 21.0 with one decimal.
        /// </summary>
        private static double PointsToCm(double points, int decimals)
        {
            return Math.Round(points * 0.013888888 * 2.54, decimals);
        }

        /// <summary>
        /// 28.3464567 points per cm is 72 / 2.54. Example: 2 cm gives 56.69 points. There is no
        /// rounding here, unlike PointsToCm, so a round trip can drift by up to 0.05 cm.
        /// </summary>
        private static double CmToPoints(double cms)
        {
            return cms * 28.3464567;
        }

        /// <summary>
        /// The button stays disabled until OnAreaModeEnded runs or a load error is reported.
        /// </summary>
        private void getAreaButton_Click(object sender, EventArgs e)
        {
            pdftronViewer.SetAreaMode(SigningView.AreaMode.FormGetArea);
            getAreaButton.Enabled = false;
            pdftronViewer.Focus();
        }

        // Mode of Form changed
        private void OnAreaSelected(SigningView.AreaMode mode, Rect rect,
            Annot annot, int pageNum)
        {
            // Selection is stored before ResetAreaMode is called, so the captured rectangle
            // survives leaving the mode.
            selectedAnnotation = annot;
            Selection = rect;
            AreaPageNum = pageNum;
            pdftronViewer.ResetAreaMode();
        }

        // Selected annotation changed
        private void OnAnnotSelected(Annot annot)
        {
            // A null annotation only clears selectedAnnotation; Selection and AreaPageNum keep
            // their values.
            selectedAnnotation = annot;
            if (annot == null)
            {
                return;
            }
            AreaPageNum = annot.GetPage().GetIndex();
            Selection = annot.GetRect();
        }

        /// <summary>
        /// Each Tag holds the margin in cm as a boxed double, which the click handlers unbox as the
        /// dialog's starting value. PDF y grows upward, so top is page height minus max y and
        /// bottom is min y. Example: page width 595, x from 100 to 300 gives left 3.5 cm and right
        /// (595-300) = 295 points, 10.4 cm.
        /// </summary>
        private void UpdateMarginButtons(Rect rect) // margins info from pdf
        {
            setLeftMarginButton.Tag = PointsToCm(Math.Min(rect.x1, rect.x2), 1);
            setLeftMarginButton.Text = string.Format(UiMessages.AreaDesigner_SetMarginButtonOverTop, (double)setLeftMarginButton.Tag);
            setRightMarginButton.Tag = PointsToCm(pageRect.Width() - Math.Max(rect.x1, rect.x2), 1);
            setRightMarginButton.Text = string.Format(UiMessages.AreaDesigner_SetMarginButtonOverBottom, (double)setRightMarginButton.Tag);
            setTopMarginButton.Tag = PointsToCm(pageRect.Height() - Math.Max(rect.y1, rect.y2), 1);
            setTopMarginButton.Text = string.Format(UiMessages.AreaDesigner_SetMarginButtonOverRight, (double)setTopMarginButton.Tag);
            setBottomMarginButton.Tag = PointsToCm(Math.Min(rect.y1, rect.y2), 1);
            setBottomMarginButton.Text = string.Format(UiMessages.AreaDesigner_SetMarginButtonOverLeft, (double)setBottomMarginButton.Tag);
        }

        // Area was selected/unselected
        private void OnAreaModeEnded(SigningView.AreaMode mode)
        {
            // Clears the selection and page and re-enables getAreaButton for a new selection.
            selectedAnnotation = null;
            Selection = null;
            AreaPageNum = 1;
            getAreaButton.Enabled = true;
        }

        /// <summary>
        /// The dialog gets the current margin and, as its second figure, the page width less the
        /// area width. The shift is the requested margin in points minus the current min x, applied
        /// to both x values. Example: min x 100 and a request of 5 cm (141.73 points) move the area
        /// 41.73 points right.
        /// </summary>
        private void setLeftMarginButton_Click(object sender, EventArgs e)
        {
            if (Selection == null)
            {
                Logger.Log(UiMessages.AreaDesigner_Warning_CannotMoveArea, Logger.Verbosity.Normal);
                return;
            }
            var dialog = new MarginDialog(MarginDialog.MarginSide.Left,
                (double)setLeftMarginButton.Tag, PointsToCm(pageRect.Width() - Selection.Width(), 1));
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            var currentValue = Math.Min(Selection.x1, Selection.x2);
            var requestedValue = CmToPoints(dialog.RequestedMargin) - currentValue;
            pdftronViewer.MoveArea(new Rect(Selection.x1 + requestedValue,
                Selection.y1, Selection.x2 + requestedValue, Selection.y2));
        }

        private void setTopMarginButton_Click(object sender, EventArgs e)
        {
            if (Selection == null)
            {
                Logger.Log(UiMessages.AreaDesigner_Warning_CannotMoveArea, Logger.Verbosity.Normal);
                return;
            }
            var dialog = new MarginDialog(MarginDialog.MarginSide.Top,
                (double)setTopMarginButton.Tag, PointsToCm(pageRect.Height() - Selection.Height(), 1));
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            // The top edge is the larger y, and the target edge is page height minus the margin.
            // Example: height 842, top 800, margin 2 cm (56.69) gives an offset of -14.69, moving
            // the area down.
            var currentTop = Math.Max(Selection.y1, Selection.y2);
            var offset = pageRect.Height() - CmToPoints(dialog.RequestedMargin) -
                                                    currentTop;
            pdftronViewer.MoveArea(new Rect(Selection.x1, Selection.y1 + offset,
                 Selection.x2, Selection.y2 + offset));
        }

        private void setRightMarginButton_Click(object sender, EventArgs e)
        {
            if (Selection == null)
            {
                Logger.Log(UiMessages.AreaDesigner_Warning_CannotMoveArea, Logger.Verbosity.Normal);
                return;
            }
            var dialog = new MarginDialog(MarginDialog.MarginSide.Right,
                (double)setRightMarginButton.Tag, PointsToCm(pageRect.Width() - Selection.Width(), 1));
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            var currentRight = Math.Max(Selection.x1, Selection.x2);
            // Same method on the x axis: target right edge is page width minus the margin, and the
            // offset is that less the current max x.
            var offset = pageRect.Width() - CmToPoints(dialog.RequestedMargin) - currentRight;
            pdftronViewer.MoveArea(new Rect(Selection.x1 + offset,
                Selection.y1, Selection.x2 + offset,
                Selection.y2));
        }

        private void setBottomMarginButton_Click(object sender, EventArgs e)
        {
            if (Selection == null)
            {
                Logger.Log(UiMessages.AreaDesigner_Warning_CannotMoveArea, Logger.Verbosity.Normal);
                return;
            }
            var dialog = new MarginDialog(MarginDialog.MarginSide.Bottom,
                (double)setBottomMarginButton.Tag, PointsToCm(pageRect.Height() - Selection.Height(), 1));
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            var currentBottom = Math.Min(Selection.y1, Selection.y2);
            // The bottom edge is the smaller y, so the offset is the requested margin in points
            // minus it, applied to both y values.
            var offset = CmToPoints(dialog.RequestedMargin) - currentBottom;
            pdftronViewer.MoveArea(new Rect(Selection.x1, Selection.y1 + offset,
                Selection.x2, Selection.y2 + offset));
        }

        /// <summary>
        /// Centres the left and right buttons vertically and the top and bottom buttons
        /// horizontally on the viewer panel.
        /// </summary>
        private void AreaDesignerForm_Resize(object sender, EventArgs e)
        {
            // Center margin buttons
            setLeftMarginButton.Top = dvHolder.Top + (dvHolder.Height - setLeftMarginButton.Height) / 2;
            setTopMarginButton.Left = dvHolder.Left + (dvHolder.Width - setTopMarginButton.Width) / 2;
            setRightMarginButton.Top = dvHolder.Top + (dvHolder.Height - setRightMarginButton.Height) / 2;
            setBottomMarginButton.Left = dvHolder.Left + (dvHolder.Width - setBottomMarginButton.Width) / 2;
        }

        private void AreaDesignerForm_Load(object sender, EventArgs e)
        {
            // as soon as the form is actually displayed...
            if (initialized)
            {
                return;
            }
            // Called directly so the buttons are centred before the first Resize event arrives.
            AreaDesignerForm_Resize(null, null);
            if (doc != null)
            {
                ShowDocument(doc);
            }
            else if (filename != null)
            {
                LoadDocumentAsync(filename);
            }
            initialized = true;
        }

        /// <summary>
        /// With OK, the area is computed on the source document's page AreaPageNum. The selection
        /// is turned back with the rotation saved in ShowDocument, the fourth argument being true
        /// where UpdatePageInfo passes false. The result is then converted by Util into the
        /// Rectangle exposed as Area. Any other result resets the page and selection.
        /// </summary>
        private void AreaDesignerForm_FormClosing(object sender, FormClosingEventArgs e) // checks if area is calculated and required values are entered
        {
            if (DialogResult == DialogResult.OK)
            {
                var areaPage = pdftronViewer.GetSourceDocument().GetPage(AreaPageNum);
                // A new Rect is built so the by-ref rotation call works on it rather than on the
                // selection field.
                Rect rotatedRct = new Rect(selection.x1, selection.y1, selection.x2, selection.y2);
                Util.GetRotatedRectangle(mViewRotation, areaPage, ref rotatedRct, true, true);
                Area = Util.PDFNetRectToSignPDFRect(rotatedRct, areaPage);
            }
            else
            {
                AreaPageNum = 1;
                Selection = null;
            }
        }

        #region NON-AUTOGEN

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region FormDesignerGeneratedMethods

        # region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AreaDesignerForm));
            this.dvHolder = new System.Windows.Forms.Panel();
            this.loadingPDFBar = new System.Windows.Forms.ProgressBar();
            this.getAreaButton = new System.Windows.Forms.Button();
            this.pageInfoLabel = new System.Windows.Forms.Label();
            this.setTopMarginButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.setRightMarginButton = new System.Windows.Forms.Button();
            this.setBottomMarginButton = new System.Windows.Forms.Button();
            this.setLeftMarginButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.marginsPanel = new System.Windows.Forms.Panel();
            this.dvHolder.SuspendLayout();
            this.marginsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // dvHolder
            // 
            resources.ApplyResources(this.dvHolder, "dvHolder");
            this.dvHolder.Controls.Add(this.loadingPDFBar);
            this.dvHolder.Name = "dvHolder";
            // 
            // loadingPDFBar
            // 
            resources.ApplyResources(this.loadingPDFBar, "loadingPDFBar");
            this.loadingPDFBar.MarqueeAnimationSpeed = 50;
            this.loadingPDFBar.Name = "loadingPDFBar";
            this.loadingPDFBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // getAreaButton
            // 
            resources.ApplyResources(this.getAreaButton, "getAreaButton");
            this.getAreaButton.Name = "getAreaButton";
            this.getAreaButton.UseVisualStyleBackColor = true;
            this.getAreaButton.Click += new System.EventHandler(this.getAreaButton_Click);
            // 
            // pageInfoLabel
            // 
            resources.ApplyResources(this.pageInfoLabel, "pageInfoLabel");
            this.pageInfoLabel.Name = "pageInfoLabel";
            // 
            // setTopMarginButton
            // 
            resources.ApplyResources(this.setTopMarginButton, "setTopMarginButton");
            this.setTopMarginButton.Name = "setTopMarginButton";
            this.setTopMarginButton.UseVisualStyleBackColor = true;
            this.setTopMarginButton.Click += new System.EventHandler(this.setTopMarginButton_Click);
            // 
            // OKButton
            // 
            resources.ApplyResources(this.okButton, "OKButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "OKButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // setRightMarginButton
            // 
            resources.ApplyResources(this.setRightMarginButton, "setRightMarginButton");
            this.setRightMarginButton.Name = "setRightMarginButton";
            this.setRightMarginButton.UseVisualStyleBackColor = true;
            this.setRightMarginButton.Click += new System.EventHandler(this.setRightMarginButton_Click);
            // 
            // setBottomMarginButton
            // 
            resources.ApplyResources(this.setBottomMarginButton, "setBottomMarginButton");
            this.setBottomMarginButton.Name = "setBottomMarginButton";
            this.setBottomMarginButton.UseVisualStyleBackColor = true;
            this.setBottomMarginButton.Click += new System.EventHandler(this.setBottomMarginButton_Click);
            // 
            // setLeftMarginButton
            // 
            resources.ApplyResources(this.setLeftMarginButton, "setLeftMarginButton");
            this.setLeftMarginButton.Name = "setLeftMarginButton";
            this.setLeftMarginButton.UseVisualStyleBackColor = true;
            this.setLeftMarginButton.Click += new System.EventHandler(this.setLeftMarginButton_Click);
            // 
            // canceltButton
            // 
            resources.ApplyResources(this.cancelButton, "canceltButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "canceltButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            resources.ApplyResources(this.marginsPanel, "panel2");
            this.marginsPanel.Controls.Add(this.dvHolder);
            this.marginsPanel.Controls.Add(this.setTopMarginButton);
            this.marginsPanel.Controls.Add(this.setBottomMarginButton);
            this.marginsPanel.Controls.Add(this.setLeftMarginButton);
            this.marginsPanel.Controls.Add(this.setRightMarginButton);
            this.marginsPanel.Name = "panel2";
            // 
            // AreaDesignerForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.marginsPanel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.pageInfoLabel);
            this.Controls.Add(this.getAreaButton);
            this.Name = "AreaDesignerForm";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AreaDesignerForm_FormClosing);
            this.Load += new System.EventHandler(this.AreaDesignerForm_Load);
            this.Resize += new System.EventHandler(this.AreaDesignerForm_Resize);
            this.dvHolder.ResumeLayout(false);
            this.marginsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
        /// <summary>
        /// Three outcomes: a document is shown; an exception gets a detailed error dialog and
        /// getAreaButton is re-enabled; a null result (empty path) only hides the progress bar and
        /// restores the cursor.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) // doc. loaded
        {
            QuameLor.Core.PDFDocEx loadedDoc;
            if ((loadedDoc = e.Result as QuameLor.Core.PDFDocEx) != null)
            {
                ShowDocument(loadedDoc);
            }
            else
            {
                System.Exception error;
                if ((error = e.Result as Exception) != null)
                {
                    var message =
                        new DetailedMessage(
                            string.Format(UiMessages.Error_AreaDesigner_LoadDocument_Detail, error.Message),
                            UiMessages.Error,
                            error.ToString(), DetailedMessage.DMButtons.Ok, MessageBoxIcon.Error);
                    message.ShowDialog(this);
                    getAreaButton.Enabled = true;
                }
            }
            loadingPDFBar.Visible = false;
            Cursor = Cursors.Default;
        }

    }
}
