/*
 * Shows an attached ContextMenuStrip below the button on a left press, either anywhere on the
 * button or only at or right of the separator line. OnPaint draws that separator and a small
 * downward triangle near the right edge.
 */
using System.Windows.Forms;
using System.Drawing;

namespace QuameLor.Core.Widgets
{
    public class MenuButton : Button
    {
        public MenuButton() { }

        /// <summary>
        /// When null, OnMouseDown returns before base.OnMouseDown, so no press is processed at all.
        /// </summary>
        ContextMenuStrip _menu;
        [System.ComponentModel.DefaultValue(null)]
        public ContextMenuStrip Menu
        {
            get { return _menu; }
            set { _menu = value; }
        }

        bool _wholeArea;
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("If true, clicking the button wherever will populate the context menu")]
        public bool WholeAreaTriggersMenu
        {
            get { return _wholeArea; }
            set { _wholeArea = value; }
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (Menu == null)
            {
                return;
            }
            if (mevent.Button == MouseButtons.Left)
            {
                // Width - 19 equals the separator's X in OnPaint (Width - 14 - 5); with a width of
                // 100, presses at X 81 or more open the menu.
                int popupArrowRight = ClientRectangle.Width - 19;

                if (WholeAreaTriggersMenu || mevent.X >= popupArrowRight)
                {
                    // Opens at the bottom-left corner of the button; returning skips
                    // base.OnMouseDown, so the button is not pressed.
                    Menu.Show(this, 0, Height);
                    return;
                }
                // Only left presses outside the menu zone reach the base handler; other mouse
                // buttons skip it.
                base.OnMouseDown(mevent);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            // With a width of 100 and a height of 24, the arrow spans X 86 to 93 at Y 11 with its
            // tip at (89, 15), and the separator runs at X 81 from Y 5 to Y 19.
            int popupArrowRight = ClientRectangle.Width - 14;
            int popupArrowTop = ClientRectangle.Height / 2 - 1;
            int separatorXpos = popupArrowRight - 5;

            // draw separator
            Pen pen = new Pen(SystemBrushes.ControlDark);
            pevent.Graphics.DrawLine(pen, separatorXpos, 5, separatorXpos, ClientRectangle.Height - 5);

            // draw triangle
            Brush brush = Enabled ? SystemBrushes.ControlText : SystemBrushes.ButtonShadow;
            Point[] popupArrow = { new Point(popupArrowRight, popupArrowTop),
                    new Point(popupArrowRight + 7, popupArrowTop),
                    new Point(popupArrowRight + 3, popupArrowTop + 4) };
            pevent.Graphics.FillPolygon(brush, popupArrow);
        }
    }
}
