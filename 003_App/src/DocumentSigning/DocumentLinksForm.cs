/*
 * Dialog that lists a PDF document's URLs, each marked allowed or denied, and lets the user flip a
 * decision, copy a URL or open it. The constructor turns the document's decision dictionary into
 * list rows and keeps each decision as a bool in the row's Tag. The toggle handlers change only
 * that Tag, and updateResult redraws the text from it. Decisions are written back to the document
 * only on OK, so Cancel leaves the document unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace DocumentSigning
{
	public class DocumentLinksForm: Form
	{
		/// <summary>
		/// Document whose decisions are shown and saved. It may be null, and then the list stays
		/// empty and OK writes nothing.
		/// </summary>
		private PDFDocEx mPDFDoc;

		private System.ComponentModel.IContainer components;
		private ListView mListViewLinks;
		private ColumnHeader columnHeaderAction;
		private ColumnHeader columnHeaderURL;
		private Button mButtonOk;
		private Button mButtonCancel;

		public DocumentLinksForm( ref PDFDocEx pdfDoc)
		{
			InitializeComponent();

			mPDFDoc = pdfDoc;

			if( mPDFDoc != null) {
				Dictionary<string, bool> UrlActionDecisions = mPDFDoc.GetUrlActionDecisions();
				if( UrlActionDecisions != null) {
					foreach( string url in UrlActionDecisions.Keys) {
						bool denied = UrlActionDecisions[ url];
						// Columns are URL then action, so the URL is the item's Text and the
						// action text is SubItems[1].
						ListViewItem newItem = new ListViewItem( new string[]{ url, GetActionText( denied)});
						// The Tag holds the real decision, where true means denied. The displayed
						// text is only derived from it.
						newItem.Tag = denied;

						mListViewLinks.Items.Add( newItem);
					}
				}
			}
		}

		private string GetActionText( bool denied)
		{
			if( !denied) {
				return UiMessages.DocumentLinks_Allowed;
			} else {
				return UiMessages.DocumentLinks_Denied;
			}
		}

		private void mListViewLinks_MouseClick(object sender, MouseEventArgs e)
		{
			if( e.Button == MouseButtons.Right) {
				if( mListViewLinks.FocusedItem != null) {
					// the FocusedItem's row is just one (column 0)
					Rectangle rect = mListViewLinks.FocusedItem.Bounds;
					// Acts only if the right-click landed on the focused row, so clicking empty
					// space does not act on a row focused earlier.
					if( rect.Contains( e.Location)) {
						bool denied = (bool)mListViewLinks.FocusedItem.Tag;

						// The menu offers the opposite of the current state, so a denied row shows
						// the allow entry.
						mPopupItemAllowDeny.Text = denied ? UiMessages.DocumentLinks_Menu_Allow : UiMessages.DocumentLinks_Menu_Deny;
						mPopupMenu.Show( Cursor.Position);
					}
				}
			}
		}

		private void mPopupItemAllowDeny_Click(object sender, EventArgs e)
		{
			if( mListViewLinks.FocusedItem == null) {
				return;
			}
			// Only the Tag changes here, and nothing reaches mPDFDoc until OK.
			mListViewLinks.FocusedItem.Tag = !(bool)mListViewLinks.FocusedItem.Tag;

			updateResult();
		}

		private void updateResult()
		{
			foreach( ListViewItem item in mListViewLinks.Items) {
				item.SubItems[ 1].Text = GetActionText( ( bool)( item.Tag));
			}
		}

		private void mPopupItemCopy_Click(object sender, EventArgs e)
		{
			if( mListViewLinks.FocusedItem == null) {
				return;
			}
			Clipboard.SetText( mListViewLinks.FocusedItem.Text);
		}

		private void mPopupItemOpen_Click(object sender, EventArgs e)
		{
			if( mListViewLinks.FocusedItem == null) {
				return;
			}
			Util.OpenLink( this, mListViewLinks.FocusedItem.Text, null);
		}

		private void mButtonOk_Click(object sender, EventArgs e)
		{
			// send the ListView's ones to mPDFDoc
			if( mPDFDoc != null) {
				foreach( ListViewItem item in mListViewLinks.Items) {
					try {
						// Each row is saved separately, so one failure is logged and the remaining
						// rows are still saved.
						mPDFDoc.SetUrlActionDecision( item.Text, (bool)item.Tag);
					} catch( Exception ex) {
						Logger.Log( UiMessages.DocumentLinks_SaveChangesError + item.Text + "\n" + ex.Message, Logger.Verbosity.Errors);
					}
				}
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void mListViewLinks_DoubleClick(object sender, EventArgs e)
		{
			if( mListViewLinks.SelectedItems.Count == 0) {
				return;
			}
			// Passes null arguments, which the toggle handler ignores because it works on
			// FocusedItem.
			mPopupItemAllowDeny_Click( null, null);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			//
			// Resources
			//
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentLinksForm));
			this.mListViewLinks = new System.Windows.Forms.ListView();
			this.columnHeaderAction = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderURL = new System.Windows.Forms.ColumnHeader();
			this.mButtonOk = new System.Windows.Forms.Button();
			this.mButtonCancel = new System.Windows.Forms.Button();
			this.mPopupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mPopupItemCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.mPopupItemOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.mPopupItemAllowDeny = new System.Windows.Forms.ToolStripMenuItem();
			this.mPopupMenu.SuspendLayout();
			this.SuspendLayout();

			//
			// mListViewLinks
			//
			this.mListViewLinks.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] { this.columnHeaderURL, this.columnHeaderAction});
			this.mListViewLinks.FullRowSelect = true;
			this.mListViewLinks.GridLines = true;
			this.mListViewLinks.HideSelection = false;
			resources.ApplyResources( mListViewLinks, "mListViewLinks");
			this.mListViewLinks.MultiSelect = false;
			this.mListViewLinks.Name = "mListViewLinks";
			this.mListViewLinks.ShowItemToolTips = true;
			this.mListViewLinks.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.mListViewLinks.UseCompatibleStateImageBehavior = false;
			this.mListViewLinks.View = System.Windows.Forms.View.Details;

			this.mListViewLinks.DoubleClick += new EventHandler( this.mListViewLinks_DoubleClick);
			this.mListViewLinks.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mListViewLinks_MouseClick);

			//
			// columnHeaderAction
			//
			resources.ApplyResources( columnHeaderAction, "columnHeaderAction");
			//
			// columnHeaderURL
			//
			resources.ApplyResources( columnHeaderURL, "columnHeaderURL");
			//
			// mButtonOk
			//
			resources.ApplyResources( mButtonOk, "mButtonOk");
			this.mButtonOk.Name = "mButtonOk";
			this.mButtonOk.UseVisualStyleBackColor = true;
			this.mButtonOk.Click += new System.EventHandler(this.mButtonOk_Click);
			//
			// mButtonCancel
			//
			this.mButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources( mButtonCancel, "mButtonCancel");
			this.mButtonCancel.Name = "mButtonCancel";
			this.mButtonCancel.UseVisualStyleBackColor = true;
			//
			// mPopupMenu
			//
			mPopupMenu.Items.AddRange( new ToolStripItem[] { mPopupItemAllowDeny,
				toolStripSeparator1,
				mPopupItemCopy,
				mPopupItemOpen});
			this.mPopupMenu.Name = "mPopupMenu";
			resources.ApplyResources( mPopupMenu, "mPopupMenu");

			//
			// mPopupItemCopy
			//
			this.mPopupItemCopy.Name = "mPopupItemCopy";
			resources.ApplyResources( mPopupItemCopy, "mPopupItemCopy");
			this.mPopupItemCopy.Click += new System.EventHandler(this.mPopupItemCopy_Click);
			//
			// mPopupItemOpen
			//
			this.mPopupItemOpen.Name = "mPopupItemOpen";
			resources.ApplyResources( mPopupItemOpen, "mPopupItemOpen");
			this.mPopupItemOpen.Click += new System.EventHandler(this.mPopupItemOpen_Click);
			//
			// toolStripSeparator1
			//
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources( toolStripSeparator1, "toolStripSeparator1");
			//
			// mPopupItemAllowDeny
			//
			resources.ApplyResources( mPopupItemAllowDeny, "mPopupItemAllowDeny");
			this.mPopupItemAllowDeny.Name = "mPopupItemAllowDeny";
			this.mPopupItemAllowDeny.Click += new System.EventHandler(this.mPopupItemAllowDeny_Click);
			//
			// DocumentLinksForm
			//
			resources.ApplyResources( this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

			this.Controls.Add( mButtonCancel);
			this.Controls.Add( mButtonOk);
			this.Controls.Add( mListViewLinks);

			//
			// Dialog border and buttons
			//
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OprisnoAdministration";
			this.ShowIcon = false;
			mPopupMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private ToolStripMenuItem mPopupItemAllowDeny;
		private ToolStripMenuItem mPopupItemCopy;
		private ToolStripMenuItem mPopupItemOpen;
		private ContextMenuStrip mPopupMenu;
		private ToolStripSeparator toolStripSeparator1;
	}
}
