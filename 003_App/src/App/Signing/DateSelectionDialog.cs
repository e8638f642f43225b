/*
 * Shows a modal month calendar that starts on a given day and closes with OK as soon as the user
 * picks a different day. ShowDialog stores the starting day without its time and selects it in the
 * calendar. The DateSelected handler then copies the picked day into the value read through
 * SelectedDate.
 */
using System;
using System.Windows.Forms;

namespace App.Signing
{
    public partial class DateSelectionDialog : System.Windows.Forms.Form
    {
        public DateSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Until a different day is picked, this returns the time the dialog was constructed,
        /// including the time of day.
        /// </summary>
        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }
        }

        #region Private Members

        private System.DateTime initialDate = DateTime.Now;
        private System.DateTime selectedDate = DateTime.Now;

        #endregion

        #region Public Methods

        public DialogResult ShowDialog(IWin32Window owner, DateTime initDate)
        {
            initialDate = initDate.Date;
            // Start and end are set to the same day, so the calendar highlights exactly that one
            // day.
            month.SelectionStart = month.SelectionEnd = initialDate.Date;

            return base.ShowDialog(owner);
        }

        #endregion

        #region Private Methods

        private void month_DateSelected(object sender, DateRangeEventArgs e)
        {
            selectedDate = month.SelectionStart.Date;
            // Picking the starting day again keeps the dialog open: if it started on 5 March,
            // clicking 5 March does nothing, and clicking 6 March closes it with OK.
            if (selectedDate.CompareTo(initialDate) != 0)//if date selection changed
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        public void SetMinDate(DateTime minDate)
        {
            month.MinDate = minDate;
        }

        public void SetMaxDate(DateTime maxDate)
        {
            month.MaxDate = maxDate;
        }

        private bool IsSameDay(DateTime first, DateTime second)
        {
            if (first.Year != second.Year)
            {
                return false;
            }

            if (first.Month != second.Month)
            {
                return false;
            }

            if (first.Day != second.Day)
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
