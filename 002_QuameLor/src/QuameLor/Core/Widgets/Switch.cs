/*
 * Draws a small toggle switch: a rounded white bar with a round cap at its left or right end,
 * depending on On. Clicking the enabled control flips On, whose setter invokes the private change
 * delegate only when the value actually changes. The delegate's one subscriber, added in the
 * constructor, repaints the control. Resizing and enable changes also repaint, and the disabled
 * state uses paler colors.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuameLor.Core.Widgets
{
	public class Switch : UserControl
	{
		const float capRadius = 14f;
		const float barHeight = 12f;
		const float switchWidth = 24f;
		const int barLightWidth = 2;
		const float cornerRadius = 10f;//For rounded rect


		public delegate void OnOnOffChange(object sender);
		private OnOnOffChange OnOnOffChangeEvent;

		private bool _On;

		public Switch()
		{
			InitializeComponent();
			OnOnOffChangeEvent += Switch_OnOnOffChangeEvent;
		}



		/// <summary>
		/// Assigning the current value again does nothing, so repeated sets cause no repaint.
		/// </summary>
		public bool On
		{
			get
			{
				return _On;
			}
			set
			{
				if (value != this._On)
				{
					this._On = value;
					OnOnOffChangeEvent?.Invoke(this);
				}
			}
		}


		private void Switch_OnOnOffChangeEvent(object sender)
		{
			this.Refresh();
		}

		private void OnPaintHandler(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(SystemColors.Control);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			// These give the bar's top-left corner, centering a 24x12 bar; the default 150x71 size
			// gives (63, 29.5).
			float centerX = (ClientRectangle.Width - switchWidth) * 0.5f;
			float centerY = (ClientRectangle.Height - barHeight) * 0.5f;

			RectangleF rectArc = new RectangleF(centerX, centerY, cornerRadius, cornerRadius);  
			GraphicsPath path = new GraphicsPath();

			path.StartFigure();
			// Four quarter arcs of a 10x10 box, moved 14 right and 2 down to reach each corner,
			// trace the rounded bar, and CloseFigure joins the last arc back to the first.
			path.AddArc(rectArc, 180, 90);                                      
			rectArc.X = centerX + (switchWidth - cornerRadius);   
			path.AddArc(rectArc, 270, 90);                                      
			rectArc.Y = centerY + (barHeight - cornerRadius);     
			path.AddArc(rectArc, 0, 90);                                        
			rectArc.X = centerX;
			path.AddArc(rectArc, 90, 90);
			path.CloseFigure();

			using (SolidBrush brush = new SolidBrush((Enabled == true) ? Color.White : Color.Silver))
			{
				e.Graphics.FillPath(brush, path);
			}

			using (Pen pen = new Pen(Color.LightGray))
			{
				e.Graphics.DrawPath(pen, path);
			}

			using (Pen pen = new Pen((Enabled == true) ? Color.Gray : Color.LightGray))
			{
				// The 14-pixel cap spans centerX+12 to centerX+26 when on and centerX-2 to
				// centerX+12 when off, so it overhangs the 24-wide bar by 2 pixels at either end.
				float capX = On
					? (centerX + switchWidth - barHeight)
					: (centerX - 2f);
				// Starts the cap 1 pixel above the bar, so its 14-pixel height overlaps the
				// 12-pixel bar by 1 pixel on each side.
				float capY = centerY + 6f - 7f;

				using (SolidBrush brush = new SolidBrush((Enabled == true) ? Color.Silver : ControlPaint.Light(Color.Silver)))
				{
					e.Graphics.FillEllipse(brush, capX, capY, capRadius, capRadius);
				}
				e.Graphics.DrawEllipse(pen, capX, capY, capRadius, capRadius);
			}

		}

		private void OnResizeHandler(object sender, EventArgs e)
		{
			this.Refresh();
		}

		private void OnEnabledChanged(object sender, EventArgs e)
		{
			this.Refresh();
		}

		private void OnClickHandler(object sender, EventArgs e)
		{
			if (!this.Enabled) { return; }

			this.On = !this.On;
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Switch
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "Switch";
			this.Size = new System.Drawing.Size(150, 71);
			this.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
			this.Click += new System.EventHandler(this.OnClickHandler);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintHandler);
			this.Resize += new System.EventHandler(this.OnResizeHandler);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
