/*
 * Shows a modal size dialog prefilled from a rectangle. Its width and height go through
 * PDFDocEx.PagePointsToCentimeters, are capped by the page media box, and are edited in
 * one-decimal spin boxes. After OK, callers read the edited numbers through WidthCm and HeightCm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuameLor.Core;
using pdftron.PDF;

namespace App.Signing
{
    public class RectSizeDialog : Form
    {
        public RectSizeDialog(Rect rect, Page page)
        {
            InitializeComponent();

            // With no rectangle, both inputs and OK are disabled, so OK cannot be pressed and the
            // spin boxes keep their designer values.
            if (rect == null)
            {
                widthUpDown.Enabled = heightUpDown.Enabled = false;
                okButton.Enabled = false;
                return;
            }

            // Without a page, 1000 serves as the upper bound for both axes.
            double e = page == null ? 1000 : page.GetMediaBox().Width();
            double f = page == null ? 1000 : page.GetMediaBox().Height();

            // Maximum is set before Value because NumericUpDown throws when Value exceeds Maximum,
            // and Math.Min below keeps each value within it.
            widthUpDown.Maximum = (decimal)e;
            heightUpDown.Maximum = (decimal)f;

            widthUpDown.Value = (decimal)Math.Min(PDFDocEx.PagePointsToCentimeters(rect.Width(), 1), e);
            heightUpDown.Value = (decimal)Math.Min(PDFDocEx.PagePointsToCentimeters(rect.Height(), 1), f);
        }

        public double WidthCm
        {
            get { return (double)widthUpDown.Value; }
        }

        public double HeightCm
        {
            get { return (double)heightUpDown.Value; }
        }

        /// <summary>
        /// Disposes the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RectSizeDialog));
            widthLabel = new Label();
            widthUpDown = new NumericUpDown();
            widthUnitLabel = new Label();
            heightLabel = new Label();
            heightUpDown = new NumericUpDown();
            heightUnitLabel = new Label();
            okButton = new Button();
            cancelButton = new Button();
            ((ISupportInitialize)(widthUpDown)).BeginInit();
            ((ISupportInitialize)(heightUpDown)).BeginInit();
            SuspendLayout();

            // label146
            resources.ApplyResources(widthLabel, "label146");
            widthLabel.Name = "label146";

            // numericUpDown311
            widthUpDown.DecimalPlaces = 1;
            widthUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(widthUpDown, "numericUpDown311");
            widthUpDown.Name = "numericUpDown311";

            // label147
            resources.ApplyResources(widthUnitLabel, "label147");
            widthUnitLabel.Name = "label147";

            // label148
            resources.ApplyResources(heightLabel, "label148");
            heightLabel.Name = "label148";

            // numericUpDown312
            heightUpDown.DecimalPlaces = 1;
            heightUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(heightUpDown, "numericUpDown312");
            heightUpDown.Name = "numericUpDown312";

            // label149
            resources.ApplyResources(heightUnitLabel, "label149");
            heightUnitLabel.Name = "label149";

            // button151
            resources.ApplyResources(okButton, "button151");
            okButton.DialogResult = DialogResult.OK;
            okButton.Name = "button151";
            okButton.UseVisualStyleBackColor = true;

            // button152
            resources.ApplyResources(cancelButton, "button152");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "button152";
            cancelButton.UseVisualStyleBackColor = true;

            // RectSizeDialog
            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ControlBox = false;
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(heightUnitLabel);
            Controls.Add(heightUpDown);
            Controls.Add(heightLabel);
            Controls.Add(widthUnitLabel);
            Controls.Add(widthUpDown);
            Controls.Add(widthLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form4";
            ShowIcon = false;
            ((ISupportInitialize)(widthUpDown)).EndInit();
            ((ISupportInitialize)(heightUpDown)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label widthLabel;
        private System.Windows.Forms.NumericUpDown widthUpDown;
        private System.Windows.Forms.Label widthUnitLabel;
        private System.Windows.Forms.Label heightLabel;
        private System.Windows.Forms.NumericUpDown heightUpDown;
        private System.Windows.Forms.Label heightUnitLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
