/*
 * Collects a text and a font for a PDF area and accepts them only if the text fits that area. The
 * ShowDialog overload stores the area in a field that OnOkClick reads later; calling the inherited
 * ShowDialog keeps whatever area was stored before, or null. The font picked in the font dialog
 * replaces textAttributes, and ShowFont mirrors it onto the label and the text box. OK starts
 * disabled and is enabled only while the trimmed text is non-empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core;

namespace App.Signing
{
    /// <summary>
    /// Asks for the text of a text annotation and its font. The dialog is kept by the main window
    /// and shown again for the next area, so the last text and font are offered again. OK is taken
    /// only when the text fits into the selected area.
    /// </summary>
    public class SigningSession : Form
    {
        private pdftron.PDF.Rect area;
        private Font textAttributes;

        public SigningSession()
        {
            InitializeComponent();
            // A 10-point sans serif default means a first showing can be measured before the user
            // picks any font.
            textAttributes = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular, GraphicsUnit.Point);
            ShowFont();
        }

        /// <summary>
        /// The text the user entered.
        /// </summary>
        public string RequestedText
        {
            get { return textBox.Text; }
        }

        /// <summary>
        /// The font the text is written with (its size in points).
        /// </summary>
        public Font TextAttributes
        {
            get { return textAttributes; }
        }

        /// <summary>
        /// Shows the dialog for the area (PDF coordinates, points) the text goes into.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, pdftron.PDF.Rect targetArea)
        {
            area = targetArea;
            return ShowDialog(owner);
        }

        private void ShowFont()
        {
            fontLabel.Text = string.Format("{0}, {1} pt", textAttributes.Name, textAttributes.SizeInPoints);
            // The box keeps its own size and takes only the family and style, so a 36 pt choice
            // still fits in the edit box; the size shows only in the label.
            textBox.Font = new Font(textAttributes.FontFamily, textBox.Font.Size, textAttributes.Style);
        }

        private void OnFontClick(object sender, EventArgs e)
        {
            using (FontDialog fontDialog = new FontDialog())
            {
                fontDialog.Font = textAttributes;
                fontDialog.ShowEffects = false;
                if (fontDialog.ShowDialog(this) == DialogResult.OK)
                {
                    textAttributes = fontDialog.Font;
                    ShowFont();
                }
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // Text made only of whitespace keeps OK disabled.
            okButton.Enabled = textBox.Text.Trim().Length > 0;
        }

        /// <summary>
        /// Measures the text in points, the unit of the PDF area; a text wider or higher than the
        /// area keeps the dialog open with a warning.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            // Without an area the text is accepted unmeasured.
            if (area != null)
            {
                SizeF size;
                using (Graphics graphics = CreateGraphics())
                {
                    graphics.PageUnit = GraphicsUnit.Point;
                    // Abs handles areas whose corners are reversed, so a width of -200 gives a
                    // wrap width of 200; lines longer than that wrap and add to the height. The
                    // minimum of 1 keeps the wrap width positive for a zero-width area.
                    size = graphics.MeasureString(textBox.Text, textAttributes, (int)Math.Max(1.0, Math.Abs(area.Width())));
                }
                if (size.Width > Math.Abs(area.Width()) || size.Height > Math.Abs(area.Height()))
                {
                    Util.ShowMessage(this, ErrorMessages2.Warning_AddText_SizeTooBig, ErrorMessages2.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Returning without setting DialogResult keeps the dialog open so the user can
                    // shorten the text or pick a smaller font.
                    return;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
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
            textBox = new TextBox();
            fontButton = new Button();
            fontLabel = new Label();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            textBox.Location = new Point(12, 12);
            textBox.Multiline = true;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Size = new Size(360, 120);
            textBox.Name = "textBox";
            textBox.TextChanged += OnTextChanged;

            fontButton.Location = new Point(12, 142);
            fontButton.Size = new Size(75, 25);
            fontButton.Name = "fontButton";
            fontButton.Text = "...";
            fontButton.UseVisualStyleBackColor = true;
            fontButton.Click += OnFontClick;

            fontLabel.AutoSize = true;
            fontLabel.Location = new Point(95, 148);
            fontLabel.Name = "fontLabel";

            okButton.Enabled = false;
            okButton.Location = new Point(216, 180);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += OnOkClick;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(297, 180);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;
            cancelButton.UseVisualStyleBackColor = true;

            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 217);
            Controls.Add(textBox);
            Controls.Add(fontButton);
            Controls.Add(fontLabel);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SigningSession";
            Text = Common.APP_NAME_SHORT;
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private TextBox textBox;
        private Button fontButton;
        private Label fontLabel;
        private Button okButton;
        private Button cancelButton;
    }
}
