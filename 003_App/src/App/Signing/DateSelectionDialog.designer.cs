namespace App.Signing
{
    partial class DateSelectionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateSelectionDialog));
            this.month = new System.Windows.Forms.MonthCalendar();
            this.SuspendLayout();
            // 
            // month
            // 
            resources.ApplyResources(this.month, StringTable.GetString2(3007));
            this.month.MaxSelectionCount = 1;
            this.month.Name = StringTable.GetString2(3007);
            this.month.DateSelected += new System.Windows.Forms.DateRangeEventHandler(month_DateSelected);
            // 
            // DateSelectionDialog
            resources.ApplyResources(this, StringTable.GetString2(274));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.month);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetString2(3036);
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MonthCalendar month;
    }
}
