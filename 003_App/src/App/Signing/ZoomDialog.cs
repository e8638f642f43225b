/*
 * Lets the user edit a zoom factor as a percentage from 10 to 6400, returned through ZoomFactor as
 * that percentage divided by 100; Enter or Escape in the spinner also closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace App.Signing
{
    public partial class ZoomDialog : Form
    {
        public ZoomDialog(double zoom)
        {
            InitializeComponent();

            this.m_label_zoom.Text = string.Format(ErrorMessages2.ZoomDlg_Label, 10, 6400);
            this.m_numeric_zoom.Minimum = 10;
            this.m_numeric_zoom.Maximum = 6400;
            // Example: zoom 1.5 shows 150; a zoom outside 0.1 to 64 makes this assignment throw.
            this.m_numeric_zoom.Value = (decimal)(zoom * 100);
            this.m_btn_ok.Left = (this.Width - m_btn_ok.Width)/2;
            this.m_numeric_zoom.Left = this.m_btn_ok.Left + 1;
            this.m_label_percent.Left = this.m_numeric_zoom.Left + m_numeric_zoom.Width + 2;
        }

        private void NumericValueChanged(object sender, EventArgs e)
        {
            // Spin steps grow to 25 from 1000% upward and stay at 1 below that.
            if (this.m_numeric_zoom.Value >= 1000.0m && this.m_numeric_zoom.Value <= this.m_numeric_zoom.Maximum + 1.0m)
                this.m_numeric_zoom.Increment = 25.0m;
            else
                this.m_numeric_zoom.Increment = 1.0m;
        }

        public double ZoomFactor
        {
            get
            {
                return (double)m_numeric_zoom.Value / 100.0;
            }
        }

        /// <summary>
        /// Wired to KeyUp; Enter accepts like the OK button, Escape cancels.
        /// </summary>
        private void NumericKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }
    }
}
