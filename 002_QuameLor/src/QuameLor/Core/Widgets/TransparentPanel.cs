/*
 * A panel that skips background painting, sets WS_EX_TRANSPARENT, and fills itself with BackColor
 * at an alpha derived from Opacity.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core.Widgets
{
    public class TransparentPanel : Panel
    {
        public int Opacity = 50;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20; //WS_EX_TRANSPARENT
                return cp;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Opacity is a percent: 50 gives (5000/100*255)/100 = 127, and values outside 0 to 100
            // give an alpha outside the 0 to 255 range that Color.FromArgb accepts.
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(((100 * Opacity) / (100) * 255) / 100, this.BackColor)))
            {
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
            }

            base.OnPaint(e);
        }
    }
}
