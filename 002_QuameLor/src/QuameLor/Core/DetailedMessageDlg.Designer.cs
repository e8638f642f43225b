using System;

using System.Windows.Forms;

namespace QuameLor.Core {
	partial class DetailedMessageDlg : Form {

		private System.ComponentModel.IContainer components = null;

		private PictureBox iconPctBox;
		private Button cancelBtn;
		private Button detailsBtn;
		private Label messageLbl;
		private TextBox detailsTxt;
		private Panel bottomPanel;
		private TableLayoutPanel buttonsPanel;
		private Button noToAllBtn;
		private Button yesToAllBtn;
		private Button noBtn;
		private Button yesBtn;
		private Button OKBtn;
		private FlowLayoutPanel mainPanel;
		private FlowLayoutPanel msgPanel;
		private Panel textboxPanel;

		#region Component Designer generated code

		//This method is required for Windows Forms designer support.
		//Do not change the method contents inside the source code editor. The Forms designer might
		//not be able to load this method if it was changed manually.
		private void InitializeComponent() {
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailedMessageDlg));
			this.iconPctBox = new System.Windows.Forms.PictureBox();
			this.OKBtn = new System.Windows.Forms.Button();
			this.detailsBtn = new System.Windows.Forms.Button();
			this.messageLbl = new System.Windows.Forms.Label();
			this.detailsTxt = new System.Windows.Forms.TextBox();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.buttonsPanel = new System.Windows.Forms.TableLayoutPanel();
			this.yesBtn = new System.Windows.Forms.Button();
			this.yesToAllBtn = new System.Windows.Forms.Button();
			this.noBtn = new System.Windows.Forms.Button();
			this.noToAllBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.mainPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.msgPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.textboxPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.iconPctBox)).BeginInit();
			this.bottomPanel.SuspendLayout();
			this.buttonsPanel.SuspendLayout();
			this.mainPanel.SuspendLayout();
			this.textboxPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// iconPctBox
			// 
			resources.ApplyResources(this.iconPctBox, "iconPctBox");
			this.iconPctBox.Name = "iconPctBox";
			this.iconPctBox.TabStop = false;
			// 
			// OKBtn
			// 
			this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.OKBtn, "OKBtn");
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.UseVisualStyleBackColor = true;
			// 
			// detailsBtn
			// 
			resources.ApplyResources(this.detailsBtn, "detailsBtn");
			this.detailsBtn.Name = "detailsBtn";
			this.detailsBtn.UseVisualStyleBackColor = true;
			this.detailsBtn.Click += new System.EventHandler(this.detailsBtn_Click);
			// 
			// messageLbl
			// 
			resources.ApplyResources(this.messageLbl, "messageLbl");
			this.messageLbl.Name = "messageLbl";
			// 
			// detailsTxt
			// 
			this.detailsTxt.AcceptsReturn = true;
			resources.ApplyResources(this.detailsTxt, "detailsTxt");
			this.detailsTxt.BackColor = System.Drawing.SystemColors.ControlLight;
			this.detailsTxt.Name = "detailsTxt";
			this.detailsTxt.ReadOnly = true;
			// 
			// bottomPanel
			// 
			resources.ApplyResources(this.bottomPanel, "bottomPanel");
			this.bottomPanel.Controls.Add(this.buttonsPanel);
			this.bottomPanel.Name = "bottomPanel";
			// 
			// buttonsPanel
			// 
			resources.ApplyResources(this.buttonsPanel, "buttonsPanel");
			this.buttonsPanel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonsPanel.Controls.Add(this.OKBtn, 0, 0);
			this.buttonsPanel.Controls.Add(this.yesBtn, 1, 0);
			this.buttonsPanel.Controls.Add(this.yesToAllBtn, 2, 0);
			this.buttonsPanel.Controls.Add(this.noBtn, 3, 0);
			this.buttonsPanel.Controls.Add(this.noToAllBtn, 4, 0);
			this.buttonsPanel.Controls.Add(this.cancelBtn, 6, 0);
			this.buttonsPanel.Name = "buttonsPanel";
			// 
			// yesBtn
			// 
			this.yesBtn.DialogResult = System.Windows.Forms.DialogResult.Yes;
			resources.ApplyResources(this.yesBtn, "yesBtn");
			this.yesBtn.Name = "yesBtn";
			this.yesBtn.UseVisualStyleBackColor = true;
			// 
			// yesToAllBtn
			// 
			this.yesToAllBtn.DialogResult = System.Windows.Forms.DialogResult.Retry;
			resources.ApplyResources(this.yesToAllBtn, "yesToAllBtn");
			this.yesToAllBtn.Name = "yesToAllBtn";
			this.yesToAllBtn.UseVisualStyleBackColor = true;
			// 
			// noBtn
			// 
			this.noBtn.DialogResult = System.Windows.Forms.DialogResult.No;
			resources.ApplyResources(this.noBtn, "noBtn");
			this.noBtn.Name = "noBtn";
			this.noBtn.UseVisualStyleBackColor = true;
			// 
			// noToAllBtn
			// 
			this.noToAllBtn.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			resources.ApplyResources(this.noToAllBtn, "noToAllBtn");
			this.noToAllBtn.Name = "noToAllBtn";
			this.noToAllBtn.UseVisualStyleBackColor = true;
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cancelBtn, "cancelBtn");
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.UseVisualStyleBackColor = true;
			// 
			// mainPanel
			// 
			resources.ApplyResources(this.mainPanel, "mainPanel");
			this.mainPanel.Controls.Add(this.iconPctBox);
			this.mainPanel.Controls.Add(this.messageLbl);
			this.mainPanel.Controls.Add(this.msgPanel);
			this.mainPanel.Controls.Add(this.textboxPanel);
			this.mainPanel.Name = "mainPanel";
			// 
			// msgPanel
			// 
			resources.ApplyResources(this.msgPanel, "msgPanel");
			this.msgPanel.Name = "msgPanel";
			// 
			// textboxPanel
			// 
			resources.ApplyResources(this.textboxPanel, "textboxPanel");
			this.textboxPanel.Controls.Add(this.bottomPanel);
			this.textboxPanel.Controls.Add(this.detailsBtn);
			this.textboxPanel.Controls.Add(this.detailsTxt);
			this.textboxPanel.Name = "textboxPanel";
			// 
			// DetailedMessageDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DetailedMessageDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DetailedMessageDlg_FormClosing);
			this.Load += new System.EventHandler(this.DetailedMessageDlg_Load);
			((System.ComponentModel.ISupportInitialize)(this.iconPctBox)).EndInit();
			this.bottomPanel.ResumeLayout(false);
			this.bottomPanel.PerformLayout();
			this.buttonsPanel.ResumeLayout(false);
			this.mainPanel.ResumeLayout(false);
			this.mainPanel.PerformLayout();
			this.textboxPanel.ResumeLayout(false);
			this.textboxPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
