using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core.Widgets
{
    /// <summary>
    /// This label will fit the parent panel size.
    /// You can edit the size of the panel to see the result.
    /// Best to use in Dock parent, but can be used in any parent.
    /// An uneditable tooltip is shown on mouse over, when the text is ellipsized.
    /// </summary>
    public class MiddleEllipsizedLabel : Label
    {
        /// <summary>
        /// Set on every paint and read by the mouse-move tooltip handler.
        /// </summary>
        private bool _isTextEllipsized;
        private ToolTip _toolTip;
        private bool _showToolTip = true;
        private Size textWidth;
        private IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        public MiddleEllipsizedLabel()
        {
            InitializeComponent();
            _toolTip = new ToolTip();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">Mainform of the app required for the tooltiptext to show</param>
        public MiddleEllipsizedLabel(IContainer container)
        {
            // Adding the label to the container ties its disposal to that container.
            container.Add(this);
            InitializeComponent();
            _toolTip = new ToolTip();
        }

        /// <summary>
        /// Should the tool tip be shown on mouse over when the label is ellipsized?
        /// </summary>
        [DefaultValue(true)]
        [Description("Should the tool tip be shown on mouse over when the label is ellipsized?")]
        public bool ShowToolTipWhenEllipsized
        {
            get { return _showToolTip; }
            set { _showToolTip = value; }
        }

        /// <summary>
        /// if the text is too long for the size of the displayed control, it will be shortened from the middle when 
        /// displayed, to show both the start and the end of the text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Ellipsized
        {
            get { return _isTextEllipsized; }
            private set { _isTextEllipsized = value; }
        }

        /// <summary>
        /// These hide the base members only when accessed through this type; code holding a Label
        /// reference still reaches the base properties.
        /// </summary>
        public new bool AutoEllipsis => true;

        public new bool AutoSize => true;

        protected override void OnPaint(PaintEventArgs e)
        {
            string adaptedDisplay = this.Text;
            textWidth = TextRenderer.MeasureText(adaptedDisplay, this.Font);
            // Compares the single-line text width with the control width.
            Ellipsized = textWidth.Width > Width;
            e.Graphics.Clear(this.BackColor);
            StringFormat drawFormat = StringFormat.GenericDefault;
            // LineLimit draws only whole lines that fit the height.
            drawFormat.FormatFlags = StringFormatFlags.LineLimit;

            if (textWidth.Width > Width)
            {
                // EllipsisPath replaces the middle of the line with an ellipsis, keeping the start
                // and as much of the last path segment as fits.
                drawFormat.Trimming = StringTrimming.EllipsisPath;
            }

            RectangleF rectF1 = new RectangleF(0, 0, Width, Height);
            using (SolidBrush drawBrush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(adaptedDisplay, this.Font, drawBrush, rectF1, drawFormat);
        }

        private void MiddleEllipsizedLabel_MouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip is set only while the last paint found the text too wide.
            if (Ellipsized)
            {
                if (ShowToolTipWhenEllipsized)
                    _toolTip.SetToolTip(this, this.Text);
            }
        }

        private void MiddleEllipsizedLabel_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Necessary to refresh the label size when the parent is moved around
        /// Note that being inside a TableLayoutPanel will trigger that only when the TableLayout is moved.
        /// If the panel of the label is being moved, then the refresh is working, but if there is extra panel layer the layout is not refreshed.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void MiddleEllipsizedLabelControl_Layout(object sender, LayoutEventArgs e)
        {
            if (this.Parent == null)
            {
                return;
            }

            // Stretches to the parent's right edge, less 3 pixels. For example, parent width 200
            // and Left 10 give 187.
            int width = this.Parent.Width - this.Left - 3;
            this.Width = width;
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
            Layout += new LayoutEventHandler(MiddleEllipsizedLabelControl_Layout);
            MouseMove += new MouseEventHandler(MiddleEllipsizedLabel_MouseMove);
            Resize += new EventHandler(MiddleEllipsizedLabel_Resize);
            ResumeLayout(false);
        }
    }
}
