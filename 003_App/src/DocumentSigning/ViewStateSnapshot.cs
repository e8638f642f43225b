/*
 * Records a viewer's current page, zoom, scroll offsets, page view mode and rotation so that other
 * code can read them back through properties that only this class can set. The constructor
 * captures once, and CaptureViewState can be called again later to refresh every value.
 */
using System;
// SigningView is the program's document viewer, App.Signing.DocumentCreator.
using SigningView = App.Signing.DocumentCreator;

namespace DocumentSigning
{
	public class ViewStateSnapshot
	{
		private double _verticalScroll;

		private double _horizontalScroll;

		/// <summary>
		/// Page 1 and zoom 1.0 stay in place when capture is given a null view, because it then
		/// returns without setting anything.
		/// </summary>
		private int _page = 1;

		private double _zoom = 1.0;

		public int PreviousPage
		{
			get
			{
				return this._page;
			}
			private set
			{
				this._page = value;
			}
		}

		public double PreviousZoom
		{
			get
			{
				return this._zoom;
			}
			private set
			{
				this._zoom = value;
			}
		}

		public double PreviousVertScroll
		{
			get
			{
				return this._verticalScroll;
			}
			private set
			{
				this._verticalScroll = value;
			}
		}

		public double PreviousHorizScroll
		{
			get
			{
				return this._horizontalScroll;
			}
			private set
			{
				this._horizontalScroll = value;
			}
		}

		public pdftron.PDF.PDFViewCtrl.PageViewMode PreviousPageViewMode { get; private set; }

		public pdftron.PDF.Page.Rotate DisplayRotation { get; private set; }

		public ViewStateSnapshot(ref SigningView view)
		{
			this.CaptureViewState(ref view);
		}

		public void CaptureViewState(ref SigningView view)
		{
			if (view == null)
			{
				return;
			}
			try
			{
				this.PreviousPage = view.GetCurrentPage();
				this.PreviousZoom = view.GetZoom();
				this.PreviousVertScroll = view.GetVScrollPos();
				this.PreviousHorizScroll = view.GetHScrollPos();
				this.PreviousPageViewMode = view.GetPageViewMode();
				this.DisplayRotation = view.GetRotation();
			}
			catch (Exception ex)
			{
				// If one getter throws, the values read before it keep their new contents and the
				// rest keep their old ones; the exception is only logged, not rethrown.
				global::QuameLor.Core.Logging.Logger.Log(MessageStrings.c08f9929d101551add6612a6850e54c32(71028) + ex.Message);
			}
		}
	}
}
