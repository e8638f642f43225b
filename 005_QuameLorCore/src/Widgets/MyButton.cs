using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace QuameLor.Core.Widgets
{
    /// <summary>
    /// Provides and extended implementation of <see cref="Button"/>
    /// - supports disabled state color
    /// - background color lightening (defaultly enabled, can be disabled - see <see cref="BackColorLighteningPercentage"/>)
    /// </summary>
    public class MyButton : Button
    {
        private bool mouseEntered;
        private ushort lighteningPercentage = 15;
        private Color backColorDisabled = Color.Gray;
        private Color foreColorDisabled = Color.White;

        #region Public interface

        /// <summary>
        /// Control (pre)initialization
        /// </summary>
        public MyButton()
            : base()
        {
            // These defaults are assigned in the constructor. Designer values set later override
            // them.
            BackColor = Color.FromArgb(4, 39, 92);
            BackColorDisabled = Color.Gray;
            ForeColor = Color.White;
            ForeColorDisabled = Color.White;

            Font = new Font(Font, FontStyle.Bold);
        }

        /// <summary>
        /// Gets or sets percentage lightening that will be applied to BackColor
        /// when moving mouse over the control, defaultly set to 15% (value range 0-75).
        /// Set to zero to disable the feature.
        /// </summary>
        [Description("Percentage of button lightening on mouse over, <0; 75>")]
        [DefaultValue(typeof(ushort), "15")]
        public ushort BackColorLighteningPercentage
        {
            // Values above 75 are clamped to 75. For example, setting 90 stores 75.
            get => lighteningPercentage; set => lighteningPercentage = Math.Min(value, (ushort)75);
        }

        /// <summary>
        /// Gets or sets background color for disabled button state, defaultly gray
        /// </summary>
        [DefaultValue(typeof(Color), "0xff808080")]
        [Description("Background color when button is disabled")]
        public Color BackColorDisabled { get => backColorDisabled; set { backColorDisabled = value; Refresh(); } }

        /// <summary>
        /// Gets or sets foreground color for disabled button state, defaultly white
        /// </summary>
        [DefaultValue(typeof(Color), "0xffffff")]
        [Description("Foreground color when button is disabled")]
        public Color ForeColorDisabled { get => foreColorDisabled; set { foreColorDisabled = value; Refresh(); } }
        #endregion Public interface

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);

            // draw background fill
            Color colorAdjusted;
            // Disabled state takes precedence over hover lightening.
            if (!Enabled)
            {
                colorAdjusted = BackColorDisabled;
            }
            else if (mouseEntered && BackColorLighteningPercentage > 0)
            {
                // Percentage 15 becomes 0.15f, the fraction ControlPaint.Light expects.
                colorAdjusted = ControlPaint.Light(BackColor, BackColorLighteningPercentage * 0.01f);
            }
            else
                colorAdjusted = BackColor;

            using (SolidBrush brush = new SolidBrush(colorAdjusted))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            

            // draw border lines if requested to do so and we have any defined
            if (FlatStyle == FlatStyle.Flat)
            {
                if (FlatAppearance.BorderSize > 0)
                {
                    using (Pen pen = new Pen(Enabled ? FlatAppearance.BorderColor : ControlPaint.Dark(FlatAppearance.BorderColor),
                           FlatAppearance.BorderSize))
                    {
                        var borderRectangle = ClientRectangle;
                        // The pen is centred on the rectangle edge. Shrinking by the border size
                        // keeps the right and bottom lines inside the client area.
                        borderRectangle.Width -= FlatAppearance.BorderSize;
                        borderRectangle.Height -= FlatAppearance.BorderSize;

                        e.Graphics.DrawRectangle(pen, borderRectangle);
                    }
                }
            }

            // draw text
            using (SolidBrush brush = new SolidBrush(Enabled ? ForeColor : ForeColorDisabled))
            {
                SizeF strSize = e.Graphics.MeasureString(Text, Font);
                // Only the three Middle alignments draw text. Any other TextAlign leaves the
                // button without text.
                if (TextAlign == ContentAlignment.MiddleCenter)
                    e.Graphics.DrawString(Text, Font, brush, (Width - Margin.Left - Margin.Right - strSize.Width) / 2,
                        (Height - strSize.Height) / 2);
                else if (TextAlign == ContentAlignment.MiddleLeft)
                    e.Graphics.DrawString(Text, Font, brush, Margin.Left, (Height - strSize.Height) / 2);
                else if (TextAlign == ContentAlignment.MiddleRight)
                    e.Graphics.DrawString(Text, Font, brush, Width - strSize.Width, (Height - strSize.Height) / 2);
            }
        }

        #region Event members

        /// <summary>
        /// Repaints the button
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            // The base is called so EnabledChanged subscribers are raised.
            Refresh();
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Repaints the button
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // The flag must be set before Refresh so the repaint uses the hover colour.
            mouseEntered = true;
            Refresh();
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Repaints the button
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            mouseEntered = false;
            Refresh();
            base.OnMouseLeave(e);
        }
        #endregion Event members
    }
}
