using System;
using System.Drawing;
using System.Windows.Forms;
using pdftron.PDF;
using QuameLor.Core;

namespace App.Signing
{
    /// <summary>
    /// The document viewer of the program's windows. Beside showing the document it lets the
    /// user draw a rectangle (an area) on a page for the active tool (signature, signature field,
    /// redaction, text, image, export, ...): drag with the mouse to draw, arrow keys to move,
    /// Escape to cancel. The owner is told of a finished area through AreaChangedExHandler and of
    /// a removed or cancelled one through NoAreaHandler.
    /// </summary>
    public class DocumentCreator : PDFViewCtrl
    {
        /// <summary>
        /// What an area is drawn for. Nothing draws no area; NotSpecified draws one for no given
        /// purpose (the area designer's, or one drawn before Sign).
        /// </summary>
        public enum AreaMode
        {
            Nothing,
            NotSpecified,
            Signature,
            SignatureExternal,
            SignatureField,
            TextInsertion,
            ImageAnnotation,
            Redaction,
            FormAnonymize,
            FormGetArea,
            Export,
            TextExtraction,
            SelectTextByArea
        }

        /// <summary>
        /// An area was finished or changed: its mode, rectangle in page points, the annotation it
        /// belongs to (null for a new area) and the page number.
        /// </summary>
        public Action<AreaMode, Rect, Annot, int> AreaChangedExHandler;

        /// <summary>
        /// An existing annotation's area was selected.
        /// </summary>
        public Action<Annot> AnnotSelectedExHandler;

        /// <summary>
        /// The area was removed or its drawing cancelled.
        /// </summary>
        public Action<AreaMode> NoAreaHandler;

        /// <summary>
        /// A key went down in the viewer (before the viewer's own handling of it).
        /// </summary>
        public Action<KeyEventArgs> GeneralKeyDownHandler;

        private AreaMode areaMode = AreaMode.Nothing;
        private Rect area;
        private int areaPage;
        private Annot areaAnnot;
        private Point? dragStart;
        private Rectangle dragRectangle;

        public DocumentCreator()
        {
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        /// <summary>
        /// True while the user drags a new area.
        /// </summary>
        public bool IsCreatingArea => dragStart.HasValue;

        /// <summary>
        /// True while an area exists.
        /// </summary>
        public bool IsAreaSelected => area != null;

        /// <summary>
        /// Shows the document in the viewer. cacheOnly keeps the current page and zoom.
        /// </summary>
        public void Config_Cache(PDFDocEx document, bool keepView)
        {
            int page = GetCurrentPage();
            SetDoc(document);
            if (keepView && page > 0)
                SetCurrentPage(page);
        }

        /// <summary>
        /// Makes the rectangle (page points, current page) the area, as if drawn, and reports it.
        /// </summary>
        public void Config_ProduceAreaWithLast(Rect rect)
        {
            area = rect;
            areaPage = GetCurrentPage();
            areaAnnot = null;
            Invalidate();
            AreaChangedExHandler?.Invoke(areaMode, area, areaAnnot, areaPage);
        }

        /// <summary>
        /// The document shown, or null.
        /// </summary>
        public PDFDocEx GetPDFDocEx()
        {
            return GetDoc() as PDFDocEx;
        }

        public PDFDocEx GetDocument()
        {
            return GetPDFDocEx();
        }

        /// <summary>
        /// The document the viewer holds, for use as a source when no document is open
        /// elsewhere.
        /// </summary>
        public PDFDocEx CreateDocument()
        {
            return GetPDFDocEx();
        }

        /// <summary>
        /// The current area in page points, or null when there is none.
        /// </summary>
        public Rect GetValue()
        {
            return area;
        }

        /// <summary>
        /// Sets the tool the next area is drawn for; the cursor follows.
        /// </summary>
        public void SetAreaMode(AreaMode mode)
        {
            areaMode = mode;
            UpdateCursor(mode);
        }

        /// <summary>
        /// The drawn area becomes a new (empty) signature field: it stays (to be confirmed, moved
        /// or drawn again) and the tool stays on signature fields.
        /// </summary>
        public void BeginSignatureField()
        {
            SetAreaMode(AreaMode.SignatureField);
        }

        public void UpdateCursor(AreaMode mode)
        {
            Cursor = mode == AreaMode.Nothing || mode == AreaMode.NotSpecified ? Cursors.Default : Cursors.Cross;
        }

        /// <summary>
        /// Makes the annotation's rectangle the area.
        /// </summary>
        public void SetAreaAnnot(Annot annot)
        {
            areaAnnot = annot;
            area = annot?.GetRect();
            areaPage = GetCurrentPage();
            Invalidate();
            if (annot != null)
                AnnotSelectedExHandler?.Invoke(annot);
        }

        /// <summary>
        /// Moves the area by the offset in page points (y grows upward) and reports it.
        /// </summary>
        public void MoveArea(double dx, double dy)
        {
            if (area == null)
                return;
            area = new Rect(area.x1 + dx, area.y1 + dy, area.x2 + dx, area.y2 + dy);
            Invalidate();
            AreaChangedExHandler?.Invoke(areaMode, area, areaAnnot, areaPage);
        }

        /// <summary>
        /// Redraws the viewer now (all: the whole control, else the invalidated part).
        /// </summary>
        public void Update(bool all)
        {
            if (all)
                Invalidate();
            Update();
        }

        /// <summary>
        /// Removes the area and tells the owner.
        /// </summary>
        public void RemoveArea()
        {
            bool had = area != null;
            area = null;
            areaAnnot = null;
            dragStart = null;
            Invalidate();
            if (had)
                NoAreaHandler?.Invoke(areaMode);
        }

        /// <summary>
        /// Stops a drag in progress without making an area.
        /// </summary>
        public void CancelConstructedArea()
        {
            if (!dragStart.HasValue)
                return;
            dragStart = null;
            Invalidate();
            NoAreaHandler?.Invoke(areaMode);
        }

        /// <summary>
        /// The area is final: drawing ends and the tool returns to NotSpecified.
        /// </summary>
        public void EndAreaCreation()
        {
            dragStart = null;
            SetAreaMode(AreaMode.NotSpecified);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button != MouseButtons.Left || areaMode == AreaMode.Nothing || GetDoc() == null)
                return;
            dragStart = e.Location;
            dragRectangle = new Rectangle(e.Location, Size.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragStart.HasValue)
                return;
            Point start = dragStart.Value;
            dragRectangle = Rectangle.FromLTRB(Math.Min(start.X, e.X), Math.Min(start.Y, e.Y), Math.Max(start.X, e.X), Math.Max(start.Y, e.Y));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!dragStart.HasValue)
                return;
            dragStart = null;
            int page = GetPageNumberFromScreenPt(dragRectangle.Left, dragRectangle.Top);
            if (page < 1 || dragRectangle.Width < 2 || dragRectangle.Height < 2)
            {
                Invalidate();
                NoAreaHandler?.Invoke(areaMode);
                return;
            }
            double x1 = dragRectangle.Left, y1 = dragRectangle.Bottom, x2 = dragRectangle.Right, y2 = dragRectangle.Top;
            ConvScreenPtToPagePt(ref x1, ref y1, page);
            ConvScreenPtToPagePt(ref x2, ref y2, page);
            area = new Rect(x1, y1, x2, y2);
            area.Normalize();
            areaPage = page;
            areaAnnot = null;
            Invalidate();
            AreaChangedExHandler?.Invoke(areaMode, area, null, page);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            GeneralKeyDownHandler?.Invoke(e);
            if (!e.Handled && e.KeyCode == Keys.Escape)
            {
                if (IsCreatingArea)
                    CancelConstructedArea();
                else
                    RemoveArea();
            }
            base.OnKeyDown(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(Color.RoyalBlue, 1) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                if (dragStart.HasValue)
                {
                    e.Graphics.DrawRectangle(pen, dragRectangle);
                }
                else if (area != null && areaPage > 0 && areaPage <= GetPageCount())
                {
                    double x1 = area.x1, y1 = area.y2, x2 = area.x2, y2 = area.y1;
                    try
                    {
                        ConvPagePtToScreenPt(ref x1, ref y1, areaPage);
                        ConvPagePtToScreenPt(ref x2, ref y2, areaPage);
                        e.Graphics.DrawRectangle(pen, Rectangle.FromLTRB((int)Math.Min(x1, x2), (int)Math.Min(y1, y2), (int)Math.Max(x1, x2), (int)Math.Max(y1, y2)));
                    }
                    catch (pdftron.Common.PDFNetException)
                    {
                        // The area's page is not laid out (e.g. a single-page view of another
                        // page): nothing to draw.
                    }
                }
            }
        }
    }
}
