using QuameLor.Core.Services;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace QuameLor.Core.Widgets
{
    /// <summary>
    /// Represents standard button that can be assigned a context menu
    /// </summary>
    public class MenuButton : Button
    {
        private ContextMenuStrip _menu;
        private bool _wholeAreaTriggersMenu;

        #region Designtime properties

        /// <summary>
        /// Gets or sets context menu strip;
        /// </summary>
        [DefaultValue(null)]
        public ContextMenuStrip Menu
        {
            get => _menu; set => _menu = value; }

        [DefaultValue(false)]
        [Description("If true, clicking the button wherever will populate the context menu")]
        public bool WholeAreaTriggersMenu { get => _wholeAreaTriggersMenu; set => _wholeAreaTriggersMenu = value; }

        #endregion Designtime properties

        #region Event members
        /// <summary>
        /// Ensures than when clicking on menu "arrow", the context menu is populated
        /// </summary>
        /// <param name="mevent"></param>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Without a menu every mouse-down returns before the base call, so the button gets no
            // pressed look from a mouse press.
            if (Menu == null)
                return;
            // Only the left button is handled. A right or middle press never reaches the base
            // handler.
            if (mevent.Button == MouseButtons.Left)
            {
                // The rightmost 19 pixels make up the arrow zone. On a 100-pixel-wide button, a
                // press at X 81 or more opens the menu.
                int x = ClientRectangle.Width - 19;
                if (WholeAreaTriggersMenu || mevent.X >= x)
                    Menu.Show(this, 0, Height);
                else
                    base.OnMouseDown(mevent); // no arrow pressed
            }
        }

        /// <summary>
        /// Custom drawing handles drawing menu "arrow" to the button
        /// </summary>
        /// <param name="pevent"></param>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // The arrow starts 14 pixels from the right edge and the separator sits 5 pixels left
            // of it. On a 100-pixel-wide button the arrow is at x 86 and the separator at x 81.
            int x = ClientRectangle.Width - 14;
            int y = ClientRectangle.Height / 2 - 1;

            // draw separator
            int sep = x - 5;
            // This pen is never disposed.
            Pen pen = new Pen(SystemBrushes.ControlDark);
            pevent.Graphics.DrawLine(pen, sep, 5, sep, ClientRectangle.Height - 5);

            // draw the arrow symbol
            Brush brush = Enabled ? SystemBrushes.ControlText : SystemBrushes.ButtonShadow;
            // The triangle is 7 pixels wide and 4 tall, with its tip pointing down at x + 3.
            var p = new Point[] {
                new Point( x, y),
                new Point( x + 7, y),
                new Point( x + 3, y + 4)
            };
            pevent.Graphics.FillPolygon(brush, p);
        }
        #endregion Event members
    }
}
