/*
 * Draws a label whose background is framed by a solid border, with its text word-wrapped and
 * placed on a separate text fill. The constructor hooks the paint, size and text change handlers.
 * Each paint fills the border colour, fills the inner area with BackColor, then calls
 * PrepareLabelText, which wraps Text at spaces to fit that inner area and measures the result into
 * _Text and _TextSize. The paint handler then places the measured box by TextAlign and Padding,
 * moves it right for a left image, fills it with TextBackground and draws the wrapped string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core.Widgets
{

    /// <summary>
    /// bordered label so it is visible over HSM video
    /// </summary>
    public class BorderedLabel : Label
    {
        /// <summary>
        /// Border colour and per-side thickness; the inner area is the client rectangle shrunk by
        /// borderWidth on each side, so an all-zero padding leaves no visible border.
        /// </summary>
        private Color colorBorder = Color.Gray;
        private Padding borderWidth = new Padding(0, 0, 0, 0);

        /// <summary>
        /// Fill colour behind the text box only, separate from BackColor, which fills the whole
        /// inner area.
        /// </summary>
        private Color _TextBackground;

        private IContainer components;
        /// <summary>
        /// Holds Text with line breaks inserted by PrepareLabelText; this, not Text, is what gets
        /// drawn.
        /// </summary>
        private String _Text;

        /// <summary>
        /// Rebuilt on every paint and read by PrepareLabelText, so wrapping done outside a paint
        /// uses the area from the most recent paint.
        /// </summary>
        private Rectangle _UsableArea;
        /// <summary>
        /// Measured size of the wrapped text plus the width tolerance; -1 by -1 until first
        /// measured, and left unchanged when Text is empty.
        /// </summary>
        private Size _TextSize = new Size(-1, -1);

        public BorderedLabel()
        {
            this.InitializeComponent();
        }

        public Color BorderColor
        {
            get
            {
                return this.colorBorder;
            }
            set
            {
                this.colorBorder = value;
                this.Invalidate();
            }
        }

        public Color TextBackground
        {
            get
            {
                return this._TextBackground;
            }
            // The setter does not invalidate, so a new colour shows at the next repaint.
            set
            {
                this._TextBackground = value;
            }
        }

        public Padding BorderWidth
        {
            get
            {
                return this.borderWidth;
            }
            set
            {
                this.borderWidth = value;
                this.Invalidate();
            }
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            using (SolidBrush borderBrush = new SolidBrush(this.colorBorder))
            {
                //fill the background = border brush
                e.Graphics.FillRectangle(borderBrush, this.ClientRectangle);

                //fill the inner rectangle with background
                _UsableArea = new Rectangle(this.borderWidth.Left, this.borderWidth.Top,
                    this.Width - this.borderWidth.Left - this.borderWidth.Right,
                    this.Height - this.borderWidth.Top - this.borderWidth.Bottom);
                using (var b = new SolidBrush(this.BackColor)) //BackColor can be changed
                {
                    e.Graphics.FillRectangle(b, _UsableArea);
                }

                //begin painting the text
                using (SolidBrush brush = new SolidBrush(this.ForeColor))
                {
                    // Must run after _UsableArea is set above, since the wrapping width is taken
                    // from it.
                    PrepareLabelText(); //calculates _Text and _TextSize

                    Rectangle rTextLayout = new Rectangle(0, 0, _TextSize.Width, _TextSize.Height);

                    //x-position
                    if (this.TextAlign == ContentAlignment.TopLeft || this.TextAlign == ContentAlignment.MiddleLeft ||
                        this.TextAlign == ContentAlignment.BottomLeft)
                    {
                        rTextLayout.X = this.Padding.Left;
                    }
                    else if (this.TextAlign == ContentAlignment.TopCenter ||
                        this.TextAlign == ContentAlignment.MiddleCenter || this.TextAlign == ContentAlignment.BottomCenter)
                    {
                        // Example: inner width 200, text width 80 and padding 4 and 4 give X =
                        // (200 - 80 - 8) / 2 = 56.
                        rTextLayout.X = (this._UsableArea.Width - rTextLayout.Width - this.Padding.Left - this.Padding.Right) / 2;
                    }
                    else if (this.TextAlign == ContentAlignment.TopRight || this.TextAlign == ContentAlignment.MiddleRight ||
                        this.TextAlign == ContentAlignment.BottomRight)
                    {
                        rTextLayout.X = this._UsableArea.Width - rTextLayout.Width - this.Padding.Right;
                    }

                    //y-position
                    if (this.TextAlign == ContentAlignment.TopLeft || this.TextAlign == ContentAlignment.TopCenter ||
                        this.TextAlign == ContentAlignment.TopRight)
                    {
                        rTextLayout.Y = this.Padding.Top;
                    }
                    else if (this.TextAlign == ContentAlignment.MiddleLeft ||
                        this.TextAlign == ContentAlignment.MiddleCenter || this.TextAlign == ContentAlignment.MiddleRight)
                    {
                        rTextLayout.Y = (this._UsableArea.Height - rTextLayout.Height - this.Padding.Top - this.Padding.Bottom) / 2;
                    }
                    else if (this.TextAlign == ContentAlignment.BottomLeft || this.TextAlign == ContentAlignment.BottomCenter ||
                        this.TextAlign == ContentAlignment.BottomRight)
                    {
                        rTextLayout.Y = this._UsableArea.Height - rTextLayout.Height - this.Padding.Bottom;
                    }
                    // Positions so far are relative to the inner area; the offset moves them past
                    // the border, so a left border of 2 turns X 56 into 58.
                    rTextLayout.Offset(this._UsableArea.Location);


                    //shift text if an image is drawn
                    if (this.Image != null)
                    {
                        // Only MiddleLeft moves the text right by the image width; with any other
                        // ImageAlign the text stays in place and the image is drawn at point (0,
                        // 0).
                        if (this.ImageAlign == ContentAlignment.MiddleLeft)
                        {
                            this._UsableArea.X += this.Image.Width;
                            rTextLayout.X += this.Image.Width;
                        }

                        //begin image painting
                        Point pImagePosition = new Point();
                        if (this.ImageAlign == ContentAlignment.MiddleLeft)
                        {
                            pImagePosition.X = 0;
                            // The image is centred on the whole control height and drawn at x 0,
                            // over the border strip rather than inside it.
                            pImagePosition.Y = (this.Height - this.Image.Height) / 2;
                        }
                        e.Graphics.DrawImage(this.Image, pImagePosition);
                    }

                    //begin label text painting
                    using (var b = new SolidBrush(TextBackground)) //BackColor can be changed
                    {
                        // Only the text box gets TextBackground, so BackColor stays visible around
                        // the text.
                        e.Graphics.FillRectangle(b, rTextLayout);
                    }

                    // Horizontal alignment inside the box follows TextAlign's column; vertical
                    // placement was already done by positioning the box.
                    StringFormat sf = StringFormat.GenericDefault;
                    if (this.TextAlign == ContentAlignment.TopLeft || this.TextAlign == ContentAlignment.MiddleLeft ||
                        this.TextAlign == ContentAlignment.BottomLeft)
                    {
                        sf.Alignment = StringAlignment.Near;
                    }
                    else if (this.TextAlign == ContentAlignment.TopCenter ||
                        this.TextAlign == ContentAlignment.MiddleCenter || this.TextAlign == ContentAlignment.BottomCenter)
                    {
                        sf.Alignment = StringAlignment.Center;
                    }
                    else if (this.TextAlign == ContentAlignment.TopRight || this.TextAlign == ContentAlignment.MiddleRight ||
                        this.TextAlign == ContentAlignment.BottomRight)
                    {
                        sf.Alignment = StringAlignment.Far;
                    }
                    // Draws the wrapped _Text, whose lines the measured box was sized for.
                    e.Graphics.DrawString(_Text, this.Font, brush, rTextLayout, sf);
                }
            }
        }

        private int _GetImageWidth()
        {
            return this.Image != null ? this.Image.Width : 0;
        }


        private void PrepareLabelText()
        {
            // Null or empty Text is copied as is and no measurement is taken.
            if (String.IsNullOrEmpty(Text))
            {
                _Text = Text;
                return;
            }

            _Text = Text;
            String[] separators = { " " };

            // The target is the inner area minus Padding; only its width is checked, and the
            // height of the wrapped text is not limited.
            Rectangle rFitText = new Rectangle(Padding.Left, Padding.Top, _UsableArea.Width - Padding.Left - Padding.Right,
                _UsableArea.Height - Padding.Top - Padding.Bottom); //this is the rectangle we got
            const int TOLERANCE = 10; //this is because width calculated by TextRenderer is larger
            _TextSize = TextRenderer.MeasureText(_Text, this.Font);
            _TextSize.Width += TOLERANCE;

            // Because the test is >=, text exactly as wide as the area is wrapped as well.
            if (_TextSize.Width >= rFitText.Width)
            {
                // Splits at spaces and drops empty entries, so runs of spaces collapse to one, and
                // existing line breaks stay inside words.
                String[] lines = Text.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                List<String> line = new List<String>();
                List<String> output = new List<String>();
                line.Clear();

                // Greedy wrap: each word is added to the current line, and if the joined text then
                // overflows, the word is taken back, the line is finished and the word starts the
                // next line. Example: with room for two words, "a b c" gives "a b" and then "c".
                // If one word alone overflows, the finished line is empty and that word starts the
                // next line.
                for (int i = 0; i < lines.Length; i++)
                {
                    line.Add(lines[i]);
                    String lineText = String.Join(Environment.NewLine, output); //list with newlines
                    if (lineText.Length > 0)
                    {
                        lineText += Environment.NewLine;
                    }
                    lineText += String.Join(" ", line); //current line
                    // The measured string joins all finished lines and the current line with
                    // line breaks, so its width is that of the widest line.
                    _TextSize = TextRenderer.MeasureText(lineText, this.Font);
                    _TextSize.Width += TOLERANCE;

                    if (_TextSize.Width >= rFitText.Width)
                    {
                        //finished line
                        line.RemoveAt(line.Count - 1);
                        output.Add(String.Join(" ", line));
                        line.Clear();
                        line.Add(lines[i]);
                    }
                }

                //end it
                _Text = String.Join(Environment.NewLine, output);
                // Appends the last, unfinished line, which holds at least the final word whenever
                // any word was read.
                if (line.Count > 0)
                {
                    _Text += Environment.NewLine + String.Join(" ", line);
                }
                // Measures again so that _TextSize matches the final multi-line string used for
                // layout.
                _TextSize = TextRenderer.MeasureText(_Text, this.Font);
                _TextSize.Width += TOLERANCE;
            }
            else
            {
                _Text = Text;
            }
        }

        private void OnLabelTextChanged(object sender, EventArgs e)
        {
            // Rewraps at once, using the inner area from the last paint; each paint wraps again
            // anyway.
            PrepareLabelText();
        }

        private void OnLabelSizeChanged(object sender, EventArgs e)
        {
            // A new size changes the inner area, so a repaint is needed to rewrap and reposition
            // the text.
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hooks the three handlers that drive the paint and rewrap cycle, with layout suspended
        /// while they are attached.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BorderedLabel
            // 
            this.SizeChanged += new EventHandler(this.OnLabelSizeChanged);
            this.TextChanged += new EventHandler(this.OnLabelTextChanged);
            this.Paint += new PaintEventHandler(this.OnPaint);
            this.ResumeLayout(false);

        }
    }

}
