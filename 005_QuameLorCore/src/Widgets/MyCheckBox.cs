/*
 * Paints a check box itself: the themed box glyph on the left and the text, vertically centered,
 * in the rest of the client area. The glyph comes from one visual style renderer that all
 * instances on a thread share, and each paint points it at the current checked and enabled state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace QuameLor.Core.Widgets
{
    /// <summary>
    /// Customize check box in order to solve
    ///     - standard checkbox does not have the the height resized propertly even in AutoSize mode.
    ///     
    /// </summary>
    public class MyCheckBox : CheckBox
    {
        private Color foreColorDisabled = Color.Empty;
        private int textMargin = 2;
        private bool centerBoxVertically = true;

        public MyCheckBox()
            : base()
        {
        }

        /// <summary>
        /// ThreadStatic gives each UI thread its own renderer. That renderer is created lazily on
        /// the first paint and then reused through SetParameters.
        /// </summary>
        [ThreadStatic]
        private static VisualStyleRenderer cachedVisualStyleRenderer = null;

        private static readonly VisualStyleElement chbUncheckedEnabled =
                  VisualStyleElement.Button.CheckBox.UncheckedNormal;
        

        [Localizable(false)]
        public Color ForeColorDisabled
        {
            get => foreColorDisabled; set { foreColorDisabled = value; Refresh(); }
        }

        [Localizable(false)]
        public int TextMargin
        {
            get => textMargin; set { textMargin = value; Refresh(); }
        }

        [Localizable(false)]
        public bool CenterBoxVertically
        {
            get => centerBoxVertically; set { centerBoxVertically = value; Refresh(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);

            CheckBoxState boxState;
            // Only the normal and disabled states are mapped, so hovering or pressing does not
            // change the glyph.
            if (Enabled)
                boxState = Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
            else
                boxState = Checked ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled;
            if (cachedVisualStyleRenderer == null) { cachedVisualStyleRenderer = new VisualStyleRenderer(chbUncheckedEnabled.ClassName, chbUncheckedEnabled.Part, (int)boxState); }
            else { cachedVisualStyleRenderer.SetParameters(chbUncheckedEnabled.ClassName, chbUncheckedEnabled.Part, (int)boxState); }

            // With CenterBoxVertically, the glyph area is a 16-pixel-wide strip as tall as the
            // control. Otherwise it is a 16x16 square at the top left.
            Size boxSize = new Size(16, centerBoxVertically ? ClientRectangle.Height : 16);
            cachedVisualStyleRenderer.DrawBackground(e.Graphics, new Rectangle(0, 0, boxSize.Width, boxSize.Height));

            // The text starts after the box plus TextMargin; for example, a 120-wide control with
            // margin 2 gives a text rectangle at x 18, 102 wide.
            Rectangle textRectangle = new Rectangle(boxSize.Width + textMargin, 0,
                                        ClientRectangle.Width - boxSize.Width - textMargin, ClientRectangle.Height);

            Color textColor;
            // A ForeColorDisabled of Color.Empty means unset. In that case a darkened ForeColor is
            // used while the control is disabled.
            if (Enabled)
                textColor = ForeColor;
            else
                textColor = ForeColorDisabled == Color.Empty ? ControlPaint.Dark(ForeColor, 25f) : ForeColorDisabled;

            TextRenderer.DrawText(e.Graphics, Text, Font, textRectangle, textColor, TextFormatFlags.VerticalCenter);
        }
    }
}
