using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Signing
{
    /// <summary>
    /// Asks for the distance of the signature area from one edge of the page, in centimeters.
    /// Callers read RequestedMargin after the dialog closes with OK.
    /// </summary>
    public class MarginDialog : Form
    {
        /// <summary>
        /// The page edge the margin is measured from.
        /// </summary>
        public enum MarginSide
        {
            Left,
            Top,
            Right,
            Bottom
        }

        /// <param name="side">The edge the margin is measured from; it picks the texts.</param>
        /// <param name="currentMargin">The area's present margin (cm), prefilled.</param>
        /// <param name="maxMargin">The largest margin (cm) that keeps the area on the page.</param>
        public MarginDialog(MarginSide side, double currentMargin, double maxMargin)
        {
            InitializeComponent();

            switch (side)
            {
                case MarginSide.Left:
                    mainLabel.Text = ErrorMessages2.SetAreaMargin_MainLabel_Left;
                    marginLabel.Text = ErrorMessages2.SetAreaMargin_Label_Left;
                    break;
                case MarginSide.Top:
                    mainLabel.Text = ErrorMessages2.SetAreaMargin_MainLabel_Top;
                    marginLabel.Text = ErrorMessages2.SetAreaMargin_Label_Top;
                    break;
                case MarginSide.Right:
                    mainLabel.Text = ErrorMessages2.SetAreaMargin_MainLabel_Right;
                    marginLabel.Text = ErrorMessages2.SetAreaMargin_Label_Right;
                    break;
                default:
                    mainLabel.Text = ErrorMessages2.SetAreaMargin_MainLabel_Bottom;
                    marginLabel.Text = ErrorMessages2.SetAreaMargin_Label_Bottom;
                    break;
            }
            Text = mainLabel.Text;

            // Maximum is set before Value because NumericUpDown throws when Value exceeds Maximum.
            // An area larger than the page leaves a negative room; the cap is then 0.
            marginUpDown.Maximum = (decimal)Math.Max(0.0, maxMargin);
            marginUpDown.Value = (decimal)Math.Min(Math.Max(0.0, currentMargin), (double)marginUpDown.Maximum);
        }

        /// <summary>
        /// The margin the user entered, in centimeters.
        /// </summary>
        public double RequestedMargin
        {
            get { return (double)marginUpDown.Value; }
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
            mainLabel = new Label();
            marginLabel = new Label();
            marginUpDown = new NumericUpDown();
            unitLabel = new Label();
            okButton = new Button();
            cancelButton = new Button();
            ((ISupportInitialize)(marginUpDown)).BeginInit();
            SuspendLayout();

            mainLabel.AutoSize = true;
            mainLabel.Location = new Point(12, 12);
            mainLabel.Name = "mainLabel";

            marginLabel.AutoSize = true;
            marginLabel.Location = new Point(12, 44);
            marginLabel.Name = "marginLabel";

            marginUpDown.DecimalPlaces = 1;
            marginUpDown.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            marginUpDown.Location = new Point(150, 42);
            marginUpDown.Size = new Size(80, 20);
            marginUpDown.Name = "marginUpDown";

            unitLabel.AutoSize = true;
            unitLabel.Location = new Point(236, 44);
            unitLabel.Name = "unitLabel";
            unitLabel.Text = "cm";

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(116, 80);
            okButton.Size = new Size(75, 25);
            okButton.Name = "okButton";
            okButton.Text = QuameLor.Core.Properties.Resources.BtnOK;
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(197, 80);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Name = "cancelButton";
            cancelButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;
            cancelButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 117);
            Controls.Add(mainLabel);
            Controls.Add(marginLabel);
            Controls.Add(marginUpDown);
            Controls.Add(unitLabel);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "MarginDialog";
            ((ISupportInitialize)(marginUpDown)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        private Label mainLabel;
        private Label marginLabel;
        private NumericUpDown marginUpDown;
        private Label unitLabel;
        private Button okButton;
        private Button cancelButton;
    }
}
