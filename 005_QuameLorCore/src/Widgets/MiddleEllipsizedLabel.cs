/*
 * Draws a label whose combined DecorationStart + Text + DecorationEnd string is shortened in the
 * middle when it does not fit, instead of letting the base Label paint it. OnPaint measures the
 * decorated text, stores whether it overflows in Ellipsized, and switches on path-style ellipsis
 * trimming only in that case. The mouse-move handler reads that flag to decide whether to attach
 * the full Text as a tooltip. The layout handler stretches the control to its parent's right edge,
 * so the available width, and with it whether trimming happens, follows the parent's size.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace QuameLor.Core.Widgets
{
    /// <summary>
    /// Represents a label with middle end ellipsization
    /// </summary>
    public class MiddleEllipsizedLabel : Label
    {
        System.ComponentModel.IContainer components;

        bool _showToolTipWhenEllipsized = true;

        bool _ellipsized = false;

        /// <summary>
        /// Decorations default to empty, so the drawn string is just Text. Their setters call
        /// Invalidate, so a change repaints at once.
        /// </summary>
        string _decorationStart = string.Empty;

        string _decorationEnd = string.Empty;

        /// <summary>
        /// Instantiates a new instance of <see cref="MiddleEllipsizedLabel"/>
        /// </summary>
        public MiddleEllipsizedLabel()
        {
            InitializeComponent();
            _tip = new ToolTip();
        }

        /// <summary>
        /// Designer constructor: it adds the label to the container so the label is disposed along
        /// with it.
        /// </summary>
        public MiddleEllipsizedLabel(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            _tip = new ToolTip();
        }

        [Description("Should the tool tip be shown on mouse over when the label is ellipsized?")]
        [DefaultValue(true)]
        public bool ShowToolTipWhenEllipsized { get => _showToolTipWhenEllipsized; set => _showToolTipWhenEllipsized = value; }
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Ellipsized { get => _ellipsized; private set => _ellipsized = value; }
        [Description("Characters that are displayed at the beginning of the label")]
        public string DecorationStart { get => _decorationStart; set { _decorationStart = value; Invalidate(); } }
        [Description("Characters that are displayed at the end of the label")]
        public string DecorationEnd { get => _decorationEnd; set { _decorationEnd = value; Invalidate(); } }

        /// <summary>
        /// Renders the label content
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            string text2Draw = this.DecorationStart + Text + this.DecorationEnd;
            // MeasureText returns the single-line size of the full decorated string. Its width
            // compared with Width decides Ellipsized; for example, 140 pixels of text in a
            // 100-pixel label sets it to true.
            _textSize = System.Windows.Forms.TextRenderer.MeasureText(text2Draw, Font);

            Ellipsized = _textSize.Width > Width;

            e.Graphics.Clear(BackColor);
            StringFormat stringFormat = StringFormat.GenericDefault;
            stringFormat.FormatFlags = StringFormatFlags.LineLimit;

            if (_textSize.Width > Width)
            {
                // EllipsisPath removes the middle of the line and puts an ellipsis in its place,
                // keeping the start and as much of the end as fits.
                stringFormat.Trimming = StringTrimming.EllipsisPath;
            }

            RectangleF rectangle2 = new RectangleF(0, 0, Width, Height);
            using (SolidBrush brush = new SolidBrush(this.ForeColor))
            {
                e.Graphics.DrawString(text2Draw, this.Font, brush, rectangle2, stringFormat);
            }
        }

        private void MiddleEllipsizedLabel_MouseMove(object sender, MouseEventArgs e)
        {
            if (Ellipsized)
            {
                if (ShowToolTipWhenEllipsized)
                {
                    // The tooltip shows the undecorated Text. It is only assigned while the label
                    // is ellipsized and ShowToolTipWhenEllipsized is on.
                    _tip.SetToolTip(this, this.Text);
                }
            }
        }

        private void MiddleEllipsizedLabel_Resize(object sender, EventArgs e)
        {
        }

        private void MiddleEllipsizedLabel_Layout(object sender, LayoutEventArgs e)
        {
            if (this.Parent == null)
                return;

            // Keeps a 3-pixel gap to the parent's right edge; for example, a parent 300 wide with
            // Left 20 gives Width 277.
            int newW = this.Parent.Width - this.Left - 3;
            this.Width = newW;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private ToolTip _tip;

        private Size _textSize;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MiddleEllipsizedLabel
            // 
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.MiddleEllipsizedLabel_Layout);
            this.Resize += new System.EventHandler(this.MiddleEllipsizedLabel_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MiddleEllipsizedLabel_MouseMove);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
