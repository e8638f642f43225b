/*
 * A panel that paints a semi-transparent fill of BackColor over whatever lies behind it, with
 * Opacity giving the fill's alpha.
 */
using System.Windows.Forms;
using System.Drawing;

namespace QuameLor.Core.Widgets
{
    /// <summary>
    /// Implements a panel <see cref="Panel"/> with exposed opacity setting
    /// </summary>
    public class TransparentPanel : Panel
    {
        /// <summary>
        /// Opacity in percent, defaultly 50%
        /// </summary>
        public int Opacity = 50;

        public TransparentPanel() : base() { }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20;
                return cp;
            }
        }
        /// <summary>
        /// This override is empty, so the background is not erased and what lies behind stays
        /// visible under the fill.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Opacity 50 gives alpha 50*255/100 = 127. FromArgb throws for an alpha outside 0–255,
            // so Opacity must stay within 0–100. Setting the field does not repaint by itself.
            using (SolidBrush b = new SolidBrush(Color.FromArgb(Opacity * 255 / 100, this.BackColor)))
            {
                e.Graphics.FillRectangle(b, this.ClientRectangle);
                
            }
            base.OnPaint(e);
        }
    }
}
