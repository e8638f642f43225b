/*
 * Draws a flat button by hand. OnPaint fills the client area with one of three back colors, chosen
 * from Enabled and a hover flag, then draws the text vertically centred and placed horizontally by
 * TextAlign. The constructor works out the disabled and hover colors once from the starting back
 * color, so they do not follow later BackColor changes. Mouse enter and leave, and changes to
 * Enabled, update the state and repaint at once.
 */
using System.Drawing;
using System;
using System.Windows.Forms;

namespace App.Signing
{
/// <inheritdoc />
/// <summary>
///  A modern looking button
/// </summary>
public class FlatButton : Button
{
    private System.Drawing.Color _backColorDisabled;
    private System.Drawing.Color _foreColorDisabled;
    private System.Drawing.Color _hoverBackColor;
    private bool _isHovered;

    public FlatButton()
    {
        BackColor = System.Drawing.Color.FromArgb(0xCC, 0xEC, 0xFF);
        FlatStyle =  System.Windows.Forms.FlatStyle.Flat;
        UseVisualStyleBackColor = false;
        AutoSize = false;
        AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
        ForeColorDisabled = System.Drawing.Color.LightGray;
        // Worked through Darken: 0xCC, 0xEC, 0xFF become 153, 177, 191 at 0.75, and 183, 212, 229
        // at 0.90 for the hover color below.
        BackColorDisabled = Darken(BackColor, 0.75f);
        _hoverBackColor = Darken(BackColor, 0.90f);
    }

    private Color BackColorDisabled
    {
        get => _backColorDisabled;
        set => _backColorDisabled = value;
    }

    private Color ForeColorDisabled
    {
        get => _foreColorDisabled;
        set => _foreColorDisabled = value;
    }

    /// <summary>
    /// Scales each RGB channel by factor, truncating toward zero and keeping alpha. Factors from 0
    /// to 1 keep every channel within 0..255; the callers here pass 0.75 and 0.90.
    /// </summary>
    private static Color Darken(Color color, float factor)
    {
        return Color.FromArgb(color.A, (int) (color.R * factor), (int) (color.G * factor), (int) (color.B * factor));
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        e.Graphics.Clear(BackColor);

        using (var brush = new SolidBrush(Enabled ? (_isHovered ? _hoverBackColor : BackColor) : BackColorDisabled))
        {
            e.Graphics.FillRectangle(brush, ClientRectangle);
        }

        using (var foregroundBrush = new SolidBrush(Enabled ? ForeColor : ForeColorDisabled))
        {
            var textSize = e.Graphics.MeasureString(Text, Font);
            // Only the three Middle alignments draw text. Any other TextAlign value leaves just
            // the filled background.
            if (TextAlign == System.Drawing.ContentAlignment.MiddleCenter)
            {
                e.Graphics.DrawString(Text, Font, foregroundBrush, (Width - textSize.Width) / 2.0f, (Height - textSize.Height) / 2.0f);
            }
            else if (TextAlign == System.Drawing.ContentAlignment.MiddleLeft)
            {
                e.Graphics.DrawString(Text, Font, foregroundBrush, Margin.Left, (Height - textSize.Height) / 2.0f);
            }
            else if (TextAlign == System.Drawing.ContentAlignment.MiddleRight)
            {
                // Right alignment puts the text flush against the right edge with no margin, while
                // left alignment indents it by Margin.Left.
                e.Graphics.DrawString(Text, Font, foregroundBrush, Width - textSize.Width, (Height - textSize.Height) / 2.0f);
            }
        }
    }

    protected override void OnTextChanged(EventArgs e)
    {
        if (AutoSize)
        {
            // Width becomes the measured text plus both margins, so 60.4 px of text with margins 3
            // and 3 gives 66. The constructor turns AutoSize off, so this only runs if a caller
            // turns it back on.
            var textSize = CreateGraphics().MeasureString(Text, Font);
            Width = (int) (textSize.Width + Margin.Left + Margin.Right);
        }
        base.OnTextChanged(e);
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
        // Repaints at once so OnPaint switches between the normal and disabled color pairs.
        Refresh();
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        // OnPaint reads this flag only while the button is enabled.
        _isHovered = true;
        Refresh();
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        _isHovered = false;
        Refresh();
        base.OnMouseLeave(e);
    }
}
}
