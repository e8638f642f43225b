/*
 * Draws a flat, bold button entirely by itself: OnPaint fills the background, optionally draws a
 * border, then draws the text. It uses the disabled colors when Enabled is false, and a lightened
 * back color while the mouse is over the button. The mouse enter and leave overrides set the
 * mouseOver flag, and each color setter or state change calls Refresh so the new state is painted
 * at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace QuameLor.Core.Widgets
{
	public class MyButton : Button
	{
		bool mouseOver = false;
		/// <summary>
		/// Stored as a whole percent, which OnPaint multiplies by 0.01, so the default 15 lightens
		/// by a factor of 0.15.
		/// </summary>
		ushort _BackColorLighteningPercentage = 15;
		Color _BackColorDisabled = Color.Gray;
		Color _ForeColorDisabled = Color.White;

		[DefaultValue(typeof(UInt16), "15")]
		[Description("Percentage of button lightening on mouse over, <0; 75>")]
		public ushort BackColorLighteningPercentage
		{
			get { return _BackColorLighteningPercentage; }
			// Clamps to 75, so assigning 90 stores 75; the ushort type already rules out
			// negatives.
			set { _BackColorLighteningPercentage = Math.Min(value, (ushort)75); }
		}


		[Description("Background color when button is disabled")]
		[DefaultValue(typeof(Color), "0xff808080")]
		public Color BackColorDisabled
		{
			get { return _BackColorDisabled; }
			set
			{
				_BackColorDisabled = value;
				this.Refresh();
			}
		}

		[DefaultValue(typeof(Color), "0xffffff")]
		[Description("Foreground color when button is disabled")]
		public Color ForeColorDisabled
		{
			get { return _ForeColorDisabled; }
			set
			{
				_ForeColorDisabled = value;
				this.Refresh();
			}
		}


		public MyButton()
		{
			BackColor = Color.FromArgb(4, 39, 92);
			BackColorDisabled = Color.Gray;
			ForeColor = Color.White;
			ForeColorDisabled = Color.White;
			Font = new Font(Font, FontStyle.Bold);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);

			// Disabled takes priority over hover, and a percentage of zero skips
			// ControlPaint.Light and keeps the plain BackColor.
			using (SolidBrush backColor = new SolidBrush((Enabled == false) ? BackColorDisabled : (mouseOver && (BackColorLighteningPercentage > 0)) ? ControlPaint.Light(BackColor, BackColorLighteningPercentage * 0.01f) : BackColor))
			{
				e.Graphics.FillRectangle(backColor, ClientRectangle);
			}


			if (FlatStyle == FlatStyle.Flat)
			{
				if (FlatAppearance.BorderSize > 0)
				{
					using (Pen borderColor = new Pen((Enabled == true) ? FlatAppearance.BorderColor : ControlPaint.Dark(FlatAppearance.BorderColor), FlatAppearance.BorderSize))
					{
						Rectangle borderRectangle = ClientRectangle;
						// Shrinks the rectangle by the pen width so the right and bottom edges
						// stay inside the client area; for example, 100x30 with BorderSize 2 draws
						// a 98x28 rectangle.
						borderRectangle.Width -= FlatAppearance.BorderSize;
						borderRectangle.Height -= FlatAppearance.BorderSize;
						e.Graphics.DrawRectangle(borderColor, borderRectangle);
					}
				}
			}

			using (SolidBrush foreColor = new SolidBrush((Enabled == true) ? ForeColor : ForeColorDisabled))
			{
				SizeF textSizeF = e.Graphics.MeasureString(Text, Font);

				// Only the three middle alignments draw text. With Width 100, margins of 3 and 3,
				// and 40x16 text on Height 30, centered text lands at (27, 7).
				if (TextAlign == ContentAlignment.MiddleCenter)
				{
					e.Graphics.DrawString(Text, Font, foreColor,
						((float)Width - Margin.Left - Margin.Right - textSizeF.Width) / 2f,
						(Height - textSizeF.Height) / 2f);
				}
				else if (TextAlign == ContentAlignment.MiddleLeft)
				{
					e.Graphics.DrawString(Text, Font, foreColor, Margin.Left, (Height - textSizeF.Height) / 2f);
				}
				else if (TextAlign == ContentAlignment.MiddleRight)
				{
					e.Graphics.DrawString(Text, Font, foreColor, Width - textSizeF.Width, (Height - textSizeF.Height) / 2f);
				}
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			this.Refresh();
			base.OnEnabledChanged(e);
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			mouseOver = true;
			this.Refresh();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			mouseOver = false;
			this.Refresh();
			base.OnMouseLeave(e);
		}
	}
}
