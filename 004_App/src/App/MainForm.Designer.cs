namespace App
{
    public partial class MainForm {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    }
}
