/*
 * Paints a label with its own drawing: the whole client area is filled with the border color, the
 * area inset by BorderWidth is filled with BackColor, and the text is wrapped at spaces to fit
 * that inset minus Padding. The wrapped text is placed as a measured block according to TextAlign,
 * the optional Image is drawn, the block is filled with TextBackground, and the text is drawn into
 * it. The constructor wires the Paint, TextChanged and SizeChanged handlers. The Paint handler
 * computes _displayRect and EllipsizeText reads it, so wrapping outside a paint uses the inset
 * from the last paint. The handler and EllipsizeText also share _displayedText and _textSize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core.Widgets
{
    public class BorderedLabel : Label
    {
        private Color _textBackground;
        /// <summary>
        /// Text after line wrapping by EllipsizeText; Paint draws this string, not Text.
        /// </summary>
        private string _displayedText;
        /// <summary>
        /// Area inside the border widths, recomputed on every paint; EllipsizeText takes its width
        /// limit from it.
        /// </summary>
        private Rectangle _displayRect;
        private System.ComponentModel.IContainer components;

        public BorderedLabel()
        {
            // Hooks up the Paint, TextChanged and SizeChanged handlers that do all the custom
            // drawing and wrapping.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return this._borderColour;
            }
            set
            {
                this._borderColour = value;
                // Repaints so the border bands take the new color.
                Invalidate();
            }
        }

        /// <summary>
        /// The color behind the text.
        /// </summary>
        public Color TextBackground
        {
            get { return _textBackground; }
            set
            {
                _textBackground = value;
            }
        }

        private Color _borderColour = Color.Gray;

        /// <summary>
        /// Zero on every side by default, so the inset covers the whole client area and BackColor
        /// paints over the border fill.
        /// </summary>
        private Padding _borderWidths = new Padding(0);

        public Padding BorderWidth
        {
            get { return _borderWidths; }
            set
            {
                // Each side is independent; for example Left 2 and Right 3 on a width of 100 give
                // an inset width of 95.
                _borderWidths = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Measured size of _displayedText with 10 added to the width; starts at (-1, -1) and keeps
        /// its last value when Text is empty.
        /// </summary>
        private Size _textSize = new Size(-1, -1);

        void BorderedLabelControl_Paint(object sender, PaintEventArgs e)
        {
            // The border color fills everything first; painting the inset over it leaves only the
            // border bands visible.
            using (SolidBrush borderBrush = new SolidBrush(this._borderColour))
            {
                // Draw the background Container
                e.Graphics.FillRectangle(borderBrush, ClientRectangle);

                // For example Width 120, Height 40 and 3 on every side give (3, 3, 114, 34); it is
                // kept in a field because EllipsizeText reads it.
                _displayRect = new Rectangle(_borderWidths.Left, _borderWidths.Top,
                    Width - _borderWidths.Left - _borderWidths.Right,
                    Height - _borderWidths.Top - _borderWidths.Bottom);

                // Draw the background
                using (SolidBrush backgroundBrush = new SolidBrush(this.BackColor))
                {
                    e.Graphics.FillRectangle(backgroundBrush, _displayRect);
                }

                using (var textBrush = new SolidBrush(ForeColor))
                {
                    // Runs after _displayRect is set, so wrapping uses the current inset, and
                    // refreshes _textSize, which sizes the block below.
                    EllipsizeText();

                    // The block is first positioned relative to the inset's top-left corner and
                    // then shifted into client coordinates.
                    var displayRect = new Rectangle(0, 0, _textSize.Width, _textSize.Height);
                    if (TextAlign == ContentAlignment.TopLeft || TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.BottomLeft)
                    {
                        displayRect.X = Padding.Left;
                    }
                    else if (TextAlign == ContentAlignment.TopCenter || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.BottomCenter)
                    {
                        // Positions are taken from the border inset's top-left corner (offset
                        // below). For example, inner width 100, text 40 and padding 5 on
                        // each side give (100 - 40 - 10) / 2 = 25.
                        displayRect.X = (_displayRect.Width - displayRect.Width - Padding.Left - Padding.Right) / 2;
                    }
                    else if (TextAlign == ContentAlignment.TopRight || TextAlign == ContentAlignment.MiddleRight || TextAlign == ContentAlignment.BottomRight)
                    {
                        // For example inner width 100, text 40 and right padding 5 give 55.
                        displayRect.X = _displayRect.Width - displayRect.Width - Padding.Right;
                    }

                    if (TextAlign == ContentAlignment.TopLeft || TextAlign == ContentAlignment.TopCenter || TextAlign == ContentAlignment.TopRight)
                    {
                        displayRect.Y = Padding.Top;
                    }
                    else if (TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.MiddleRight)
                    {
                        // Same formula as horizontal centering, applied to heights.
                        displayRect.Y = (_displayRect.Height - displayRect.Height - Padding.Top - Padding.Bottom) / 2;
                    }
                    else if (TextAlign == ContentAlignment.BottomLeft || TextAlign == ContentAlignment.BottomCenter || TextAlign == ContentAlignment.BottomRight)
                    {
                        displayRect.Y = _displayRect.Height - displayRect.Height - Padding.Bottom;
                    }
                    // Shifts the block by the border's Left and Top widths into client
                    // coordinates.
                    displayRect.Offset(_displayRect.Location);

                    // Only ImageAlign MiddleLeft changes any position; for every other value the
                    // image is drawn at (0, 0).
                    if (Image != null)
                    {
                        if (ImageAlign == ContentAlignment.MiddleLeft)
                        {
                            // Moves the text block right by the image width, clearing the space
                            // where the image is drawn.
                            displayRect.X += Image.Width;
                        }
                        var imagePosition = new Point();
                        if (ImageAlign == ContentAlignment.MiddleLeft)
                        {
                            imagePosition.X = 0;
                            // Centered on the full control Height and placed at X 0, over the
                            // border rather than inside the inset.
                            imagePosition.Y = (Height - Image.Height) / 2;
                        }

                        e.Graphics.DrawImage(Image, imagePosition);
                    }

                    // TextBackground fills only the text block, so it can differ from the
                    // BackColor around it.
                    using (var backBrush = new SolidBrush(TextBackground))
                    {
                        e.Graphics.FillRectangle(backBrush, displayRect);
                    }

                    // Only the horizontal alignment inside the block follows TextAlign; the
                    // vertical position was already set through the block's Y.
                    var format = StringFormat.GenericDefault;
                    if (TextAlign == ContentAlignment.TopLeft || TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.BottomLeft)
                    {
                        format.Alignment = StringAlignment.Near;
                    }
                    else if (TextAlign == ContentAlignment.TopCenter || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.BottomCenter)
                    {
                        format.Alignment = StringAlignment.Center;
                    }
                    else if (TextAlign == ContentAlignment.TopRight || TextAlign == ContentAlignment.MiddleRight || TextAlign == ContentAlignment.BottomRight)
                    {
                        format.Alignment = StringAlignment.Far;
                    }
                    // Draws the wrapped _displayedText, not Text.
                    e.Graphics.DrawString(_displayedText, Font, textBrush, (RectangleF)displayRect, format);
                }
            }
        }

        /// <summary>
        /// Returns the image width when an Image is set, otherwise 0.
        /// </summary>
        private int TextPadding()
        {
            if (Image != null)
            {
                return Image.Width;
            }

            return 0;
        }

        /// <summary>
        /// Groups the words into pieces that each fit the inner width, joins them back with line
        /// breaks and measures the result into _textSize. When Text is null or empty,
        /// _displayedText becomes it and _textSize keeps its previous value.
        /// </summary>
        private void EllipsizeText()
        {
            if (string.IsNullOrEmpty(Text))
            {
                _displayedText = Text;
                return;
            }
            _displayedText = Text;
            const string separator = " ";
            // The inset minus the control's Padding; only its Width is used, as the wrapping
            // limit.
            var b = new Rectangle(Padding.Left, Padding.Top,
                _displayRect.Width - Padding.Left - Padding.Right,
                _displayRect.Height - Padding.Top - Padding.Bottom);
            var padding = 10;
            _textSize = TextRenderer.MeasureText(_displayedText, Font);
            _textSize.Width += padding;
            // Because the test is >=, text exactly as wide as the limit is also wrapped.
            if (_textSize.Width >= b.Width)
            {
                // Runs of spaces collapse because empty entries are removed; line breaks already
                // in Text stay inside words.
                var words = Text.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                var currentPieceOfTextSplittedBySpaces = new List<string>();
                var finalListOfSplittedTexts = new List<string>();
                currentPieceOfTextSplittedBySpaces.Clear();
                for (var i = 0; i < words.Length; i++)
                {
                    currentPieceOfTextSplittedBySpaces.Add(words[i]);
                    // The candidate is every committed line plus the current piece, so the
                    // multi-line measurement reflects the widest line so far.
                    var text = string.Join(Environment.NewLine, finalListOfSplittedTexts);
                    if (text.Length > 0)
                    {
                        text = string.Concat(text, Environment.NewLine);
                    }
                    text = string.Concat(text, string.Join(separator, currentPieceOfTextSplittedBySpaces));
                    _textSize = TextRenderer.MeasureText(text, Font);
                    _textSize.Width += padding;
                    // For example with words "aa bb cc", where "aa bb" fits and "aa bb cc" does
                    // not, "aa bb" is committed and "cc" starts the next piece.
                    if (_textSize.Width >= b.Width)
                    {
                        currentPieceOfTextSplittedBySpaces.RemoveAt(currentPieceOfTextSplittedBySpaces.Count - 1);
                        finalListOfSplittedTexts.Add(string.Join(separator, currentPieceOfTextSplittedBySpaces));
                        currentPieceOfTextSplittedBySpaces.Clear();
                        currentPieceOfTextSplittedBySpaces.Add(words[i]);
                    }
                }
                _displayedText = string.Join(Environment.NewLine, finalListOfSplittedTexts);
                // Appends the last piece, which holds the words not yet committed.
                if (currentPieceOfTextSplittedBySpaces.Count > 0)
                {
                    _displayedText = string.Concat(_displayedText, Environment.NewLine, string.Join(separator, currentPieceOfTextSplittedBySpaces));
                }
                // Re-measures the final text so _textSize matches what Paint draws.
                _textSize = TextRenderer.MeasureText(_displayedText, Font);
                _textSize.Width += padding;
            }
            else
            {
                _displayedText = Text;
            }
        }

        void BorderedLabelControl_TextChanged(object sender, EventArgs e)
        {
            // Rewraps using the inset from the last paint; Paint wraps again before drawing.
            EllipsizeText();
        }

        /// <summary>
        /// Handle size changes by repainting.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BorderedLabelControl_SizeChanged(object sender, EventArgs e)
        {
            // Only triggers a repaint; the new size reaches the wrapping through the Paint
            // handler.
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            SizeChanged += new EventHandler(BorderedLabelControl_SizeChanged);
            TextChanged += new EventHandler(BorderedLabelControl_TextChanged);
            Paint += new PaintEventHandler(BorderedLabelControl_Paint);
            ResumeLayout(false);
        }
    }
}
