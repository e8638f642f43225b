// Stand-in for pdftron PDFNet's viewer control and page rasteriser (not served): PDFViewCtrl is a
// WinForms control that keeps the viewer's state (document, current page, zoom, rotation, view
// and presentation modes, scroll positions) and shows each page as a blank white sheet of the
// page's size; PDFDraw returns such a blank bitmap. No page content is rendered.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using pdftron.Common;

namespace pdftron.PDF
{
    /// <summary>Raises the page change: the page now shown, the one shown before, the caller's data.</summary>
    public delegate void CurrentPageProc(int current_page, int previous_page, object data);

    /// <summary>
    /// The viewer only stores the progressive-rendering and toolbar, status bar and menu bar flags.
    /// Nothing in this stub's painting reads them.
    /// </summary>
    public class PDFViewCtrl : ScrollableControl
    {
        public enum PageViewMode
        {
            e_fit_page = 0,
            e_fit_width = 1,
            e_fit_height = 2,
            e_zoom = 3
        }

        public enum PagePresentationMode
        {
            e_single_page = 0,
            e_single_continuous = 1,
            e_facing = 2,
            e_facing_continuous = 3,
            e_facing_cover = 4,
            e_facing_continuous_cover = 5
        }

        private const int PageGap = 10;

        private PDFDoc mDoc;
        private int mCurrentPage;
        private double mZoom = 1.0;
        private Page.Rotate mRotation = Page.Rotate.e_0;
        private PageViewMode mViewMode = PageViewMode.e_fit_width;
        private PagePresentationMode mPresentationMode = PagePresentationMode.e_single_continuous;
        private bool mProgressive = true;
        private bool mToolbar, mStatusBar, mMenuBar;
        private CurrentPageProc mPageProc;
        private object mPageProcData;
        private readonly List<RectangleF> mLayout = new List<RectangleF>();

        public PDFViewCtrl()
        {
            DoubleBuffered = true;
            AutoScroll = true;
            BackColor = Color.DarkGray;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        // ---- document ----

        public void SetDoc(PDFDoc doc)
        {
            int old = mCurrentPage;
            mDoc = doc;
            mCurrentPage = GetPageCount() > 0 ? 1 : 0;
            ApplyViewMode();
            SetScroll(0, 0);
            RaisePageChanged(old);
        }

        public PDFDoc GetDoc()
        {
            return mDoc;
        }

        public void CloseDoc()
        {
            int old = mCurrentPage;
            mDoc = null;
            mCurrentPage = 0;
            Relayout();
            RaisePageChanged(old);
        }

        public int GetPageCount()
        {
            return mDoc?.Doc == null ? 0 : mDoc.GetPageCount();
        }

        // ---- pages ----

        public int GetCurrentPage()
        {
            return mCurrentPage;
        }

        /// <summary>Shows page <paramref name="page_num"/> (from 1); false when there is no such page.</summary>
        public bool SetCurrentPage(int page_num)
        {
            if (page_num < 1 || page_num > GetPageCount())
                return false;
            int old = mCurrentPage;
            mCurrentPage = page_num;
            Relayout();
            if (IsContinuous() && page_num - 1 < mLayout.Count)
                SetScroll(-AutoScrollPosition.X, (int)mLayout[page_num - 1].Top - PageGap);
            Invalidate();
            RaisePageChanged(old);
            return true;
        }

        public bool GotoFirstPage() { return SetCurrentPage(1); }
        public bool GotoLastPage() { return SetCurrentPage(GetPageCount()); }
        public bool GotoNextPage() { return SetCurrentPage(mCurrentPage + 1); }
        public bool GotoPreviousPage() { return SetCurrentPage(mCurrentPage - 1); }

        public void SetCurrentPageHandler(CurrentPageProc proc, object data)
        {
            mPageProc = proc;
            mPageProcData = data;
        }

        private void RaisePageChanged(int old)
        {
            if (old != mCurrentPage)
                mPageProc?.Invoke(mCurrentPage, old, mPageProcData);
        }

        // ---- zoom, rotation, modes ----

        public double GetZoom()
        {
            return mZoom;
        }

        /// <summary>Sets the zoom (1.0: one point a pixel); the view mode becomes e_zoom.</summary>
        public bool SetZoom(double zoom)
        {
            if (zoom <= 0 || double.IsNaN(zoom) || double.IsInfinity(zoom))
                return false;
            mZoom = zoom;
            mViewMode = PageViewMode.e_zoom;
            Relayout();
            Invalidate();
            return true;
        }

        public Page.Rotate GetRotation()
        {
            return mRotation;
        }

        public void SetRotation(Page.Rotate angle)
        {
            mRotation = angle;
            ApplyViewMode();
        }

        public void RotateClockwise()
        {
            SetRotation((Page.Rotate)(((int)mRotation + 1) & 3));
        }

        public void RotateCounterClockwise()
        {
            SetRotation((Page.Rotate)(((int)mRotation + 3) & 3));
        }

        public PageViewMode GetPageViewMode()
        {
            return mViewMode;
        }

        /// <summary>Fits the current page to the control as the mode says (e_zoom keeps the zoom).</summary>
        public void SetPageViewMode(PageViewMode mode)
        {
            mViewMode = mode;
            ApplyViewMode();
        }

        public PagePresentationMode GetPagePresentationMode()
        {
            return mPresentationMode;
        }

        public void SetPagePresentationMode(PagePresentationMode mode)
        {
            mPresentationMode = mode;
            ApplyViewMode();
            if (IsContinuous() && mCurrentPage >= 1 && mCurrentPage <= mLayout.Count)
                SetScroll(-AutoScrollPosition.X, (int)mLayout[mCurrentPage - 1].Top - PageGap);
        }

        /// <summary>
        /// Only stored here. Turning it off changes nothing in this stub, while pdftron's viewer
        /// draws pages progressively when it is on.
        /// </summary>
        public void SetProgressiveRendering(bool progressive)
        {
            mProgressive = progressive;
        }

        public bool GetProgressiveRendering()
        {
            return mProgressive;
        }

        public void ShowToolbar(bool show) { mToolbar = show; }
        public void ShowStatusBar(bool show) { mStatusBar = show; }
        public void ShowMenuBar(bool show) { mMenuBar = show; }

        public void EnableScrollbar(bool enable)
        {
            AutoScroll = enable;
            Relayout();
        }

        // ---- scrolling ----

        public double GetVScrollPos()
        {
            return -AutoScrollPosition.Y;
        }

        public double GetHScrollPos()
        {
            return -AutoScrollPosition.X;
        }

        public void SetVScrollPos(double pos)
        {
            SetScroll(-AutoScrollPosition.X, (int)Math.Max(0, pos));
            UpdateCurrentPageFromScroll();
        }

        public void SetHScrollPos(double pos)
        {
            SetScroll((int)Math.Max(0, pos), -AutoScrollPosition.Y);
        }

        private void SetScroll(int x, int y)
        {
            AutoScrollPosition = new Point(x, y);
            Invalidate();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            UpdateCurrentPageFromScroll();
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            UpdateCurrentPageFromScroll();
            Invalidate();
        }

        /// <summary>In a continuous mode the current page is the one at the top of the view.</summary>
        private void UpdateCurrentPageFromScroll()
        {
            if (!IsContinuous() || mLayout.Count == 0)
                return;
            float top = -AutoScrollPosition.Y + PageGap;
            int page = 1;
            for (int i = 0; i < mLayout.Count; i++)
            {
                if (mLayout[i].Bottom >= top)
                {
                    page = i + 1;
                    break;
                }
            }
            if (page != mCurrentPage)
            {
                int old = mCurrentPage;
                mCurrentPage = page;
                RaisePageChanged(old);
            }
        }

        // ---- layout and painting ----

        private bool IsContinuous()
        {
            return mPresentationMode == PagePresentationMode.e_single_continuous ||
                   mPresentationMode == PagePresentationMode.e_facing_continuous ||
                   mPresentationMode == PagePresentationMode.e_facing_continuous_cover;
        }

        /// <summary>The page's size in points as it is shown (its /Rotate and the view's rotation applied).</summary>
        private SizeF ShownSize(int pageNum)
        {
            Page page = mDoc.GetPage(pageNum);
            if (page == null)
                return SizeF.Empty;
            Rect box = page.GetCropBox();
            var total = (Page.Rotate)(((int)page.GetRotation() + (int)mRotation) & 3);
            return Page.IsQuarterTurn(total)
                ? new SizeF((float)box.Height(), (float)box.Width())
                : new SizeF((float)box.Width(), (float)box.Height());
        }

        private void ApplyViewMode()
        {
            if (mDoc?.Doc != null && mCurrentPage >= 1 && mViewMode != PageViewMode.e_zoom)
            {
                SizeF size = ShownSize(mCurrentPage);
                double availW = Math.Max(ClientSize.Width - 2 * PageGap - SystemInformation.VerticalScrollBarWidth, 1);
                double availH = Math.Max(ClientSize.Height - 2 * PageGap, 1);
                if (size.Width > 0 && size.Height > 0)
                {
                    double fitW = availW / size.Width, fitH = availH / size.Height;
                    switch (mViewMode)
                    {
                        case PageViewMode.e_fit_width: mZoom = fitW; break;
                        case PageViewMode.e_fit_height: mZoom = fitH; break;
                        default: mZoom = Math.Min(fitW, fitH); break;
                    }
                }
            }
            Relayout();
            Invalidate();
        }

        private void Relayout()
        {
            mLayout.Clear();
            if (mDoc?.Doc == null)
            {
                AutoScrollMinSize = Size.Empty;
                return;
            }
            int count = GetPageCount();
            float y = PageGap, width = 0;
            for (int n = 1; n <= count; n++)
            {
                SizeF size = ShownSize(n);
                float w = (float)(size.Width * mZoom), h = (float)(size.Height * mZoom);
                if (IsContinuous())
                {
                    mLayout.Add(new RectangleF(PageGap, y, w, h));
                    y += h + PageGap;
                }
                else
                {
                    mLayout.Add(new RectangleF(PageGap, PageGap, w, h));
                    if (n == mCurrentPage)
                        y = PageGap + h + PageGap;
                }
                if (IsContinuous() || n == mCurrentPage)
                    width = Math.Max(width, w);
            }
            AutoScrollMinSize = new Size((int)(width + 2 * PageGap), (int)y);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ApplyViewMode();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mLayout.Count == 0)
                return;
            Point offset = AutoScrollPosition;
            for (int i = 0; i < mLayout.Count; i++)
            {
                if (!IsContinuous() && i + 1 != mCurrentPage)
                    continue;
                RectangleF r = mLayout[i];
                r.Offset(offset.X, offset.Y);
                if (!r.IntersectsWith(e.ClipRectangle))
                    continue;
                e.Graphics.FillRectangle(Brushes.White, r);
                e.Graphics.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width, r.Height);
            }
        }

        // ---- coordinates ----

        private int PageOrCurrent(int page_num)
        {
            return page_num < 1 ? mCurrentPage : page_num;
        }

        /// <summary>From page space (PDF points) to the control's client pixels.</summary>
        public void ConvPagePtToScreenPt(ref double x, ref double y, int page_num = -1)
        {
            int n = PageOrCurrent(page_num);
            Page page = mDoc?.GetPage(n);
            if (page == null || n > mLayout.Count)
                throw new PDFNetException("No such page in the view");
            page.GetDefaultMatrix(true, Page.Box.e_crop, mRotation).Mult(ref x, ref y);
            RectangleF r = mLayout[n - 1];
            x = x * mZoom + r.X + AutoScrollPosition.X;
            y = y * mZoom + r.Y + AutoScrollPosition.Y;
        }

        /// <summary>From the control's client pixels to page space (PDF points).</summary>
        public void ConvScreenPtToPagePt(ref double x, ref double y, int page_num = -1)
        {
            int n = PageOrCurrent(page_num);
            Page page = mDoc?.GetPage(n);
            if (page == null || n > mLayout.Count)
                throw new PDFNetException("No such page in the view");
            RectangleF r = mLayout[n - 1];
            x = (x - r.X - AutoScrollPosition.X) / mZoom;
            y = (y - r.Y - AutoScrollPosition.Y) / mZoom;
            page.GetDefaultMatrix(true, Page.Box.e_crop, mRotation).Inverse().Mult(ref x, ref y);
        }

        /// <summary>The page under a client point; 0 when there is none.</summary>
        public int GetPageNumberFromScreenPt(double x, double y)
        {
            for (int i = 0; i < mLayout.Count; i++)
            {
                if (!IsContinuous() && i + 1 != mCurrentPage)
                    continue;
                RectangleF r = mLayout[i];
                r.Offset(AutoScrollPosition.X, AutoScrollPosition.Y);
                if (r.Contains((float)x, (float)y))
                    return i + 1;
            }
            return 0;
        }
    }

    /// <summary>Rasterises a page as a blank white bitmap of the page's size at the set resolution.</summary>
    public class PDFDraw : IDisposable
    {
        private double mDpi = 92;
        private int mWidth, mHeight;
        private bool mKeepAspect = true;
        private Page.Rotate mRotate = Page.Rotate.e_0;

        public PDFDraw()
        {
        }

        public PDFDraw(double dpi)
        {
            SetDPI(dpi);
        }

        public void SetDPI(double dpi)
        {
            if (dpi <= 0)
                throw new PDFNetException("The resolution must be positive");
            mDpi = dpi;
            mWidth = mHeight = 0;
        }

        /// <summary>A fixed output size in pixels instead of a resolution.</summary>
        public void SetImageSize(int width, int height, bool preserve_aspect_ratio = true)
        {
            mWidth = width;
            mHeight = height;
            mKeepAspect = preserve_aspect_ratio;
        }

        public void SetRotate(Page.Rotate r)
        {
            mRotate = r;
        }

        public Bitmap GetBitmap(Page page)
        {
            if (page == null)
                throw new PDFNetException("PDFDraw: no page");
            Rect box = page.GetCropBox();
            var total = (Page.Rotate)(((int)page.GetRotation() + (int)mRotate) & 3);
            double w = box.Width(), h = box.Height();
            if (Page.IsQuarterTurn(total))
            {
                double t = w; w = h; h = t;
            }
            int pw, ph;
            if (mWidth > 0 && mHeight > 0)
            {
                double scale = Math.Min(mWidth / w, mHeight / h);
                pw = mKeepAspect ? (int)Math.Round(w * scale) : mWidth;
                ph = mKeepAspect ? (int)Math.Round(h * scale) : mHeight;
            }
            else
            {
                pw = (int)Math.Round(w * mDpi / 72.0);
                ph = (int)Math.Round(h * mDpi / 72.0);
            }
            var bitmap = new Bitmap(Math.Max(pw, 1), Math.Max(ph, 1), PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(Color.White);
            return bitmap;
        }

        public void Export(Page page, string filename, string format = "PNG")
        {
            using (Bitmap bitmap = GetBitmap(page))
                bitmap.Save(filename, ImageFormatOf(format));
        }

        private static ImageFormat ImageFormatOf(string format)
        {
            switch ((format ?? "PNG").ToUpperInvariant())
            {
                case "JPG":
                case "JPEG": return ImageFormat.Jpeg;
                case "BMP": return ImageFormat.Bmp;
                case "GIF": return ImageFormat.Gif;
                case "TIF":
                case "TIFF": return ImageFormat.Tiff;
                default: return ImageFormat.Png;
            }
        }

        /// <summary>
        /// Empty in this stub. pdftron's PDFDraw frees its native rasteriser here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
