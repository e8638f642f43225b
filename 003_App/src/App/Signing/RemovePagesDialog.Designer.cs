namespace App.Signing
{
    partial class RemovePagesDialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NumericUpDown m_numeric_start;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numeric_end;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button m_btn_cancel;
        private System.Windows.Forms.Button m_btn_ok;
        private System.Windows.Forms.RadioButton m_radio_custom_pages;
        private System.Windows.Forms.RadioButton m_radio_sig_page;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemovePagesDialog));
            this.m_numeric_start = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_numeric_end = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.m_btn_cancel = new System.Windows.Forms.Button();
            this.m_btn_ok = new System.Windows.Forms.Button();
            this.m_radio_custom_pages = new System.Windows.Forms.RadioButton();
            this.m_radio_sig_page = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_numeric_start)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numeric_end)).BeginInit();
            this.SuspendLayout();
            // 
            // m_numeric_start
            // 
            resources.ApplyResources(this.m_numeric_start, "m_numeric_start");
            this.m_numeric_start.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numeric_start.Name = "m_numeric_start";
            this.m_numeric_start.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_numeric_end
            // 
            resources.ApplyResources(this.m_numeric_end, "m_numeric_end");
            this.m_numeric_end.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numeric_end.Name = "m_numeric_end";
            this.m_numeric_end.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_btn_cancel
            // 
            this.m_btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_btn_cancel, "m_btn_cancel");
            this.m_btn_cancel.Name = "m_btn_cancel";
            this.m_btn_cancel.UseVisualStyleBackColor = true;
            // 
            // m_btn_ok
            // 
            resources.ApplyResources(this.m_btn_ok, "m_btn_ok");
            this.m_btn_ok.Name = "m_btn_ok";
            this.m_btn_ok.UseVisualStyleBackColor = true;
            this.m_btn_ok.Click += new System.EventHandler(this.m_btn_ok_Click);
            // 
            // m_radio_custom_pages
            // 
            resources.ApplyResources(this.m_radio_custom_pages, "m_radio_custom_pages");
            this.m_radio_custom_pages.Name = "m_radio_custom_pages";
            this.m_radio_custom_pages.UseVisualStyleBackColor = true;
            this.m_radio_custom_pages.CheckedChanged += new System.EventHandler(this.m_radio_custom_pages_CheckedChanged);
            // 
            // m_radio_sig_page
            // 
            resources.ApplyResources(this.m_radio_sig_page, "m_radio_sig_page");
            this.m_radio_sig_page.Checked = true;
            this.m_radio_sig_page.Name = "m_radio_sig_page";
            this.m_radio_sig_page.TabStop = true;
            this.m_radio_sig_page.UseVisualStyleBackColor = true;
            // 
            // RemovePagesDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_radio_sig_page);
            this.Controls.Add(this.m_radio_custom_pages);
            this.Controls.Add(this.m_btn_ok);
            this.Controls.Add(this.m_btn_cancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numeric_end);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_numeric_start);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemovePagesDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.m_numeric_start)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numeric_end)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
