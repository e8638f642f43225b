/*
 * Searches a PDF document for a user-entered pattern with a pdftron TextSearch and places a URI
 * link annotation over the bounding box of each match. The document constructor prepares the
 * search once and starts it over the whole document. Each click on the highlight button builds the
 * mode from the checkboxes, sets the pattern and runs the search until it stops finding matches.
 * Each match's highlights are collected into a shared Highlights object and walked quad by quad to
 * create links.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace DocumentSigning
{
	using pdftron.SDF;
	using pdftron.PDF;
	using pdftron.PDF.Annots;
	
	/// <summary>
	///	Dialog that searches a document for a pattern and puts a link over every match.
	/// </summary>
	public class PdfSearchForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Document being searched and annotated; set only by the document constructor.
		/// </summary>
		PDFDoc m_doc;
		/// <summary>
		/// Started in the constructor and reused by every click, which replaces its mode and
		/// pattern before running.
		/// </summary>
		TextSearch m_search=null;
        /// <summary>
        /// Filled by each successful Run with the pages and quads of that match, then walked to
        /// place links.
        /// </summary>
        Highlights m_hlts=null;
		#region windows form code
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtPattern;
		private System.Windows.Forms.CheckBox checkCaseSensitive;
		private System.Windows.Forms.CheckBox checkWholeWord;
		private System.Windows.Forms.CheckBox checkAmbient;
		private System.Windows.Forms.CheckBox checkRegExp;
		private System.Windows.Forms.Button btnHighlight;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Builds the controls only; the document, search and highlights stay unset.
		/// </summary>
		public PdfSearchForm()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Constructor that takes the document to search.
        /// </summary>
        /// <param name="doc">The document to search.</param>
        /// <exclude/>
        public PdfSearchForm(PDFDoc doc)
        {
            InitializeComponent();
            m_doc = doc;
            // Prepares the document's security handler before the search reads any content.
            m_doc.InitSecurityHandler();

            m_search = new TextSearch();
            m_hlts = new Highlights();

			int mode = (int)TextSearch.SearchMode.e_highlight;
			// Page bounds of -1 and -1 let the search cover the whole document.
			m_search.Begin(m_doc, MessageStrings.GetString(25739), mode, -1, -1);
        }

		private void btnHighlight_Click(object sender, System.EventArgs e)
		{
			// Flags are combined with bitwise OR, so checking case-sensitive and regular
			// expression gives highlight, case-sensitive and regular-expression together.
			int mode = (int)TextSearch.SearchMode.e_highlight;
			if (checkCaseSensitive.Checked) mode |= (int)TextSearch.SearchMode.e_case_sensitive;
			if (checkWholeWord.Checked) mode |= (int)TextSearch.SearchMode.e_whole_word;
			if (checkAmbient.Checked) mode |= (int)TextSearch.SearchMode.e_search_up;
			if (checkRegExp.Checked) mode |= (int)TextSearch.SearchMode.e_reg_expression;

			try
			{
				m_search.SetMode(mode);
				m_search.SetPattern(txtPattern.Text);
				int page_num = 0;
				string result = "";
				string result2 = "";
                // On a match, Run fills page_num and the result strings and adds the match's
                // highlights to m_hlts.
                TextSearch.ResultCode code = m_search.Run(ref page_num, ref result, ref result2, m_hlts);
                // Any result code other than e_found ends the loop.
                while (code == TextSearch.ResultCode.e_found)
                {

                // Restarts iteration over the highlights gathered so far.
                m_hlts.Begin(m_doc);
                while (m_hlts.HasNext() == true)
                {
                    Page page = m_doc.GetPage(m_hlts.GetCurrentPageNumber());
                    double[] quads = m_hlts.GetCurrentQuads();
                    // Each quad is eight doubles, four x,y corners; 16 values give two quads.
                    int numQuads = quads.Length / 8;
                    for (int i = 0; i < numQuads; i++)
                    {
                        int base_i = 8 * i;
                        // The link rectangle is the axis-aligned box around the four corners; x
                        // values 10, 50, 50, 10 give minX 10 and maxX 50.
                        double minX = Math.Min(Math.Min(Math.Min(quads[base_i], quads[base_i + 2]), quads[base_i + 4]), quads[base_i + 6]);
                        double maxX = Math.Max(Math.Max(Math.Max(quads[base_i], quads[base_i + 2]), quads[base_i + 4]), quads[base_i + 6]);
                        double minY = Math.Min(Math.Min(Math.Min(quads[base_i + 1], quads[base_i + 3]), quads[base_i + 5]), quads[base_i + 7]);
                        double maxY = Math.Max(Math.Max(Math.Max(quads[base_i + 1], quads[base_i + 3]), quads[base_i + 5]), quads[base_i + 7]);

                        // new link over the match
                        Link link = Link.Create(m_doc, new Rect(minX, minY, maxX, maxY),
                                                Action.CreateURI(m_doc, MessageStrings.GetString(25360)));
                        // refresh appearance only (links, like widgets, have no appearances themselves);
                        link.RefreshAppearance();
                        // put link
                        page.AnnotPushBack(link);

						// update widgets
						m_doc.RefreshFieldAppearances();
                    }
                    // Without advancing, HasNext would stay true and the loop would not end.
                    m_hlts.Next();
                }

                // Each new Run continues from the previous match.
                code = m_search.Run(ref page_num, ref result, ref result2, m_hlts);
                }

            }
			catch (Exception){}
		}

		/// <summary>
		/// Wired to FormClosing but does nothing.
		/// </summary>
		private void SearchForm_FormClosing(object sender, FormClosingEventArgs e)
		{

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the document passed in is not touched.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtPattern = new System.Windows.Forms.TextBox();
			this.checkCaseSensitive = new System.Windows.Forms.CheckBox();
			this.checkWholeWord = new System.Windows.Forms.CheckBox();
			this.checkAmbient = new System.Windows.Forms.CheckBox();
			this.checkRegExp = new System.Windows.Forms.CheckBox();
			this.btnHighlight = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 9);
            this.label1.Name = MessageStrings.GetString(68);
			this.label1.Size = new System.Drawing.Size(63, 13);
			this.label1.TabIndex = 0;
            this.label1.Text = MessageStrings.GetString(25405);
			// 
			// txtPattern
			// 
			this.txtPattern.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right);
            this.txtPattern.Location = new System.Drawing.Point(13, 30);
            this.txtPattern.Name = MessageStrings.GetString(25432);
			this.txtPattern.Size = new System.Drawing.Size(154, 20);
			this.txtPattern.TabIndex = 1;
			// 
			// checkCaseSensitive
			// 
			this.checkCaseSensitive.AutoSize = true;
            this.checkCaseSensitive.Location = new System.Drawing.Point(13, 69);
            this.checkCaseSensitive.Name = MessageStrings.GetString(25449);
			this.checkCaseSensitive.Size = new System.Drawing.Size(82, 17);
			this.checkCaseSensitive.TabIndex = 2;
            this.checkCaseSensitive.Text = MessageStrings.GetString(25476);
			this.checkCaseSensitive.UseVisualStyleBackColor = true;
			// 
			// checkWholeWord
			// 
			this.checkWholeWord.AutoSize = true;
            this.checkWholeWord.Location = new System.Drawing.Point(13, 93);
            this.checkWholeWord.Name = MessageStrings.GetString(25497);
			this.checkWholeWord.Size = new System.Drawing.Size(113, 17);
			this.checkWholeWord.TabIndex = 3;
            this.checkWholeWord.Text = MessageStrings.GetString(25524);
			this.checkWholeWord.UseVisualStyleBackColor = true;
			// 
			// checkAmbient
			// 
			this.checkAmbient.AutoSize = true;
            this.checkAmbient.Location = new System.Drawing.Point(13, 117);
            this.checkAmbient.Name = MessageStrings.GetString(25557);
			this.checkAmbient.Size = new System.Drawing.Size(75, 17);
			this.checkAmbient.TabIndex = 4;
            this.checkAmbient.Text = MessageStrings.GetString(25582);
			this.checkAmbient.UseVisualStyleBackColor = true;
			// 
			// checkRegExp
			// 
			this.checkRegExp.AutoSize = true;
            this.checkRegExp.Location = new System.Drawing.Point(13, 141);
            this.checkRegExp.Name = MessageStrings.GetString(25601);
			this.checkRegExp.Size = new System.Drawing.Size(138, 17);
			this.checkRegExp.TabIndex = 5;
            this.checkRegExp.Text = MessageStrings.GetString(25620);
			this.checkRegExp.UseVisualStyleBackColor = true;
			// 
			// btnHighlight
			// 
			this.btnHighlight.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.btnHighlight.Location = new System.Drawing.Point(12, 186);
            this.btnHighlight.Name = MessageStrings.GetString(25667);
			this.btnHighlight.Size = new System.Drawing.Size(75, 23);
			this.btnHighlight.TabIndex = 6;
            this.btnHighlight.Text = MessageStrings.GetString(25684);
			this.btnHighlight.UseVisualStyleBackColor = true;
			this.btnHighlight.Click += new System.EventHandler(this.btnHighlight_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(92, 186);
            this.btnCancel.Name = MessageStrings.GetString(21915);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = MessageStrings.GetString(25703);
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// PdfSearchForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(179, 221);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnHighlight);
			this.Controls.Add(this.checkRegExp);
			this.Controls.Add(this.checkAmbient);
			this.Controls.Add(this.checkWholeWord);
			this.Controls.Add(this.checkCaseSensitive);
			this.Controls.Add(this.txtPattern);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
            this.Name = MessageStrings.GetString(25716);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = MessageStrings.GetString(25716);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SearchForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion    
	}
}
