namespace App.Signing
{
    partial class ZoomDialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NumericUpDown m_numeric_zoom;
        private System.Windows.Forms.Label m_label_percent;
        private System.Windows.Forms.Button m_btn_ok;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label m_label_zoom;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZoomDialog));
            this.m_numeric_zoom = new System.Windows.Forms.NumericUpDown();
            this.m_label_percent = new System.Windows.Forms.Label();
            this.m_btn_ok = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_label_zoom = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_numeric_zoom)).BeginInit();
            this.SuspendLayout();
            // 
            // m_numeric_zoom
            // 
            resources.ApplyResources(this.m_numeric_zoom, "m_numeric_zoom");
            this.m_numeric_zoom.DecimalPlaces = 1;
            this.m_numeric_zoom.Maximum = new decimal(new int[] { 6400, 0, 0, 0 });
            this.m_numeric_zoom.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.m_numeric_zoom.Name = "m_numeric_zoom";
            this.m_numeric_zoom.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.m_numeric_zoom.ValueChanged += new System.EventHandler(this.NumericValueChanged);
            this.m_numeric_zoom.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NumericKeyDown);
            // 
            // m_label_percent
            // 
            resources.ApplyResources(this.m_label_percent, "m_label_percent");
            this.m_label_percent.Name = "m_label_percent";
            // 
            // m_btn_ok
            // 
            resources.ApplyResources(this.m_btn_ok, "m_btn_ok");
            this.m_btn_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btn_ok.Name = "m_btn_ok";
            this.m_btn_ok.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_label_zoom
            // 
            resources.ApplyResources(this.m_label_zoom, "m_label_zoom");
            this.m_label_zoom.Name = "m_label_zoom";
            // 
            // ZoomDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_label_zoom);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_btn_ok);
            this.Controls.Add(this.m_label_percent);
            this.Controls.Add(this.m_numeric_zoom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZoomDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.m_numeric_zoom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
