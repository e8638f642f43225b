/*
 * Draws an on/off toggle: a rounded track with a round slider at its left or right end, centered
 * in the paint area. Clicking an enabled control flips On. The setter fires a private change event
 * only when the value really changes, and that event's one handler repaints. Resizing and Enabled
 * changes also repaint, and the disabled look uses silver and lighter grays.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace QuameLor.Core.Widgets
{
    public class Switch : UserControl
    {
        public delegate void OnOnOffChange(Object sender);

        private bool _on = false;
        private const float SLIDER_SIZE = 14;
        private const float SWITCH_HEIGHT = 12;
        private const float SWITCH_WIDTH = 24;
        private const int BORDER_WIDTH = 2;
        private const float CORNER_RADIUS = 10f;

        private System.ComponentModel.IContainer components = null;

        public Switch()
        {
            InitializeComponent();
            onOffChanged += new OnOnOffChange(Switch_OnOffChanged);
            
        }

        /// <summary>
        /// The event is private, so only the constructor's handler subscribes. The On setter
        /// invokes it directly and relies on that subscription.
        /// </summary>
        private event OnOnOffChange onOffChanged;

        public bool On
        {
            get => _on; set
            {
                if (value != _on)
                {
                    this._on = value;
                    onOffChanged(this);
                }
            }
        }

        private void ExtendedSwitchControl_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.Control);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Centers the 24x12 track in the clip rectangle; for example, a 150x71 area gives
            // paddings of 63 and 29.5.
            var rxPadding = (e.ClipRectangle.Width - 24) * 0.5f;
            var ryPadding = (e.ClipRectangle.Height - 12) * 0.5f;

            // Create a graphics path that will define the outline of the switch
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            // The same 10x10 box is moved to each corner of the track in turn. This gives quarter
            // arcs at the top-left, top-right, bottom-right and bottom-left, which CloseFigure
            // joins into one outline.
            var borderRect = new RectangleF(rxPadding, ryPadding, CORNER_RADIUS, CORNER_RADIUS);

            path.StartFigure();
            path.AddArc(borderRect, 180.0f, 90.0f);
            borderRect.X = rxPadding + 24 - CORNER_RADIUS;
            path.AddArc(borderRect, 270.0f, 90.0f);
            borderRect.Y = ryPadding + 12 - CORNER_RADIUS;
            path.AddArc(borderRect, 0.0f, 90.0f);
            borderRect.X = rxPadding;
            path.AddArc(borderRect, 90.0f, 90.0f);
            path.CloseFigure();
            using (SolidBrush brush = new SolidBrush(Enabled ? Color.White : Color.Silver))
            {
                e.Graphics.FillPath(brush, path);
            }
            using (Pen pen = new Pen(Color.LightGray))
            {
                e.Graphics.DrawPath(pen, path);
            }

            // Draw the slider itself
            using (Pen pen = new Pen(Enabled ? Color.Gray : Color.LightGray))
            {
                // The 14-pixel slider overhangs the track by 2 pixels: on the right when on
                // (63+12+14 = 89 against a track end of 87), on the left when off.
                var x = On ? rxPadding + 24 - 12 : rxPadding - BORDER_WIDTH;
                // Starting 1 pixel above the track centers the 14-high circle on the 12-high
                // track.
                var y = ryPadding + 6 - 7;
                using (SolidBrush brush = new SolidBrush(Enabled ? Color.Silver : ControlPaint.Light(Color.Silver)))
                {
                    e.Graphics.FillEllipse(brush, x, y, 14, 14);
                }
                e.Graphics.DrawEllipse(pen, x, y, 14, 14);
            }
        }


        private void ExtendedSwitchControl_Resize(object sender, EventArgs e)
        {
            Refresh();
        }

        private void ExtendedSwitchControl_EnabledChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        private void ExtendedSwitchControl_Click(object sender, EventArgs e)
        {
            // Clicks on a disabled switch are ignored, so On cannot change through the mouse.
            if (!Enabled)
            {
                return;
            }

            On = !On;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Switch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(150, 71);
            this.EnabledChanged += new System.EventHandler(this.ExtendedSwitchControl_EnabledChanged);
            this.Click += new System.EventHandler(this.ExtendedSwitchControl_Click);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ExtendedSwitchControl_Paint);
            this.Resize += new System.EventHandler(this.ExtendedSwitchControl_Resize);
            this.ResumeLayout(false);

        }
        #endregion

        private void Switch_OnOffChanged(Object sender)
        {
            this.Refresh();
        }

    }
}
