using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace QuameLor.Core.Widgets
{
    /// <summary>
    /// Provides an improved check box.
    /// Fixed the check box appearance:
    /// - Now the check box will align itself in its top left corner.
    /// - Space between checkbox and text can be now specified. 
    /// - Allows to specifiy the color of the disabled text.
    /// </summary>
    public class MyCheckBox : CheckBox
    {
        /// <summary>
        /// Default gap of 2 pixels between the box and the text.
        /// </summary>
        public MyCheckBox()
        {
            _textMargin = 2;
        }

        /// <summary>
        /// One renderer per UI thread, shared by every instance. A [ThreadStatic] initializer runs
        /// on one thread only, so the null check in OnPaint creates the renderer on any other
        /// thread.
        /// </summary>
        [ThreadStatic]
        private static VisualStyleRenderer _visualStyleRenderer = null;
        private static readonly VisualStyleElement _element = VisualStyleElement.Button.CheckBox.UncheckedNormal;
        /// <summary>
        /// Color.Empty means unset; OnPaint then derives a disabled colour instead.
        /// </summary>
        private Color _disabledForeColor = Color.Empty;

        /// <summary>
        /// Used when disabled to override the standard
        /// windows disabled text color. 
        /// </summary>
        [Localizable(false)]
        public Color ForeColorDisabled
        {
            get { return _disabledForeColor; }
            set
            {
                _disabledForeColor = value;
                Refresh();
            }
        }

        private int _textMargin;

        /// <summary>
        /// Allows to specify the left text margin from the check box.
        /// TextAlign can't be used because it aligns the check box too.
        /// </summary>
        [Localizable(false)]
        public int TextMargin
        {
            get { return _textMargin; }
            set
            {
                _textMargin = value;
                Refresh();
            }
        }

        private bool _centerVertically = true;

        /// <summary>
        /// Defines if the checkbox should be centered vertically.
        /// </summary>
        [Localizable(false)]
        public bool CenterBoxVertically
        {
            get { return _centerVertically; }
            set
            {
                _centerVertically = value;
                Refresh();
            }
        }

        /// <summary>
        /// Tracks only the last value passed to this control's SetVisibleCore, not whether a parent
        /// is hidden.
        /// </summary>
        private bool _displayed = true;

        /// <summary>
        /// Gets true/false if the control is displayed.
        /// </summary>
        public bool Displayed
        {
            get { return _displayed; }
            private set { _displayed = value; }
        }

        /// <summary>
        /// Overriden to save the information if the control is displayed.
        /// </summary>
        /// <param name="value">True if displayed, otherwise false.</param>
        protected override void SetVisibleCore(bool value)
        {
            Displayed = value;
            base.SetVisibleCore(value);
        }

        /// <summary>
        /// Paints the check box and the message next to it.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);

            CheckBoxState checkBoxState;
            if (Enabled)
            {
                checkBoxState = Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
            }
            else
            {
                checkBoxState = Checked ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled;
            }

            // Parameters are reset to this control's state on every paint, because another
            // instance may have left the shared renderer in a different state.
            if (_visualStyleRenderer == null)
            {
                _visualStyleRenderer = new VisualStyleRenderer(_element.ClassName, _element.Part, (int)checkBoxState);
            }
            else
            {
                _visualStyleRenderer.SetParameters(_element.ClassName, _element.Part, (int)checkBoxState);
            }

            //change checkboxrenderer to changable size of the the checkbox
            var checkBoxSize = new Size(16, _centerVertically ? ClientRectangle.Height : 16);

            //draw box
            _visualStyleRenderer.DrawBackground(e.Graphics, new Rectangle(0, 0, checkBoxSize.Width, checkBoxSize.Height));

            //set up rectangle to draw our text to the right of the check box 
            var textRect = new Rectangle(checkBoxSize.Width + TextMargin, 0,
                ClientRectangle.Width - checkBoxSize.Width - TextMargin, ClientRectangle.Height);

            //the color of the text
            Color textColor;
            // Disabled text uses ForeColorDisabled if it is set, then DarkGray when ForeColor is
            // the system ControlText, and otherwise a darker shade of ForeColor.
            if (Enabled)
            {
                textColor = ForeColor;
            }
            else if (ForeColorDisabled != Color.Empty)
            {
                textColor = ForeColorDisabled;
            }
            else if (ForeColor == SystemColors.ControlText)
            {
                // Color equality also compares known-colour identity, so a plain colour with the
                // same RGB as ControlText does not reach this branch.
                textColor = Color.DarkGray;
            }
            else
            {
                textColor = ControlPaint.Dark(ForeColor, 25);
            }

            var flags = TextFormatFlags.WordBreak;
            // With centring on, the box rectangle spans the full height and the text is centred
            // vertically; otherwise the box is 16 x 16 at the top-left.
            if (_centerVertically)
            {
                flags = flags | TextFormatFlags.VerticalCenter;
            }

            // Text starts right of the 16-pixel box plus TextMargin. For example, Width 120 and
            // margin 2 give x 18 and a width of 102.
            TextRenderer.DrawText(e.Graphics, Text, Font, textRect, textColor, flags);
        }

        /// <summary>
        /// Writes to b only while Displayed and Enabled; otherwise b keeps the caller's value.
        /// </summary>
        public void SaveCheckedValueTo(ref bool b)
        {
            if (Displayed)
            {
                if (Enabled)
                {
                    b = Checked;
                }
            }
        }

        /// <summary>
        /// Same conditions as SaveCheckedValueTo, but stores the inverse of Checked.
        /// </summary>
        public void SaveNegatedCheckedValueTo(ref bool b)
        {
            if (Displayed)
            {
                if (Enabled)
                {
                    b = !Checked;
                }
            }
        }
    }
}
