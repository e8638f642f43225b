/*
 * Shows a copy of an Office document inside a panel through ViewerInterop and lets the user either
 * go on to signing or cancel. The constructor copies the input file to a temporary file and
 * records that copy for later deletion. It also sets up the error label, title and viewer COM
 * object, and disables the Yes button for legacy Office files. Load opens the preview on the copy,
 * and SizeChanged keeps either the preview or the error label fitted to the panel. The Yes button
 * checks the license, fetches signing profiles and then signs, keeping the outcome in _result.
 * FormClosing closes the preview, deletes the copy and hands _result to the callback registered
 * through SetResultCallback.
 */
using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Logging;
using QuameLor.Core.SigningProfiles;
using System;
using System.IO;
using System.Windows.Forms;

namespace App.Signing
{
    /// <summary>
    /// This class allows to preview the content of a MS Office document at a specific location
    /// that is further assigned to a control (a panel in the current implementation).
    /// </summary>
    public class OfficePreviewForm : Form
    {
        /// <summary>
        /// Parent form that performs the actual signing; when it is null, the Yes button only shows
        /// an error message.
        /// </summary>
        private SigningForm _quameLorForm = null;

        private string _inputFile;
        /// <summary>
        /// Temporary copy that the viewer opens; the viewer is never pointed at _inputFile itself.
        /// </summary>
        private string _outputFile;
        /// <summary>
        /// Holds the same path as _outputFile and is deleted in FormClosing.
        /// </summary>
        private string _filePathForDelete;

        private DocumentSigningParams _documentSigningParams;
        private Action<WebAPIDetailedResult> _onCloseCallback;
        /// <summary>
        /// Passed to the close callback; it stays None unless the SignDocument callback has run
        /// before the form closes.
        /// </summary>
        private WebAPIDetailedResult _result = WebAPIDetailedResult.None;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelViewer;
        private System.Windows.Forms.Label labelOfficePreviewError;
        private System.Windows.Forms.Button _buttonYes;
        private System.Windows.Forms.Button _buttonNo;
        private System.Windows.Forms.Label _labelWarning;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelWarning;
        private System.Windows.Forms.PictureBox pictureBoxWarning;

        #region Public methods

        /// <summary>
        /// Creates a new instance - all initialization will be done through this constructor
        /// </summary>
        /// <param name="quameLorForm">A parent form.</param>
        /// <param name="documentSigningParams">The input parameters (see <see cref="DocumentSigningParams"/>).</param>
        //-----------------------------------------------------------------------
        public OfficePreviewForm(SigningForm quameLorForm, DocumentSigningParams documentSigningParams)
        //-----------------------------------------------------------------------
        {
            Logger.Log("OfficePreview.Constructor START", Logger.Verbosity.DEBUG);
            Logger.Indent(1);

            InitializeComponent();

            try
            {
                _quameLorForm = quameLorForm;

                if (documentSigningParams != null)
                {
                    _documentSigningParams = documentSigningParams;

                    _inputFile = documentSigningParams.InputFile;

                    // The temporary file carries the input file's extension, so a .docx input
                    // yields a .docx copy.
                    _outputFile = Util.GetTempFile_Display(true, Util.ExtractExtension(documentSigningParams.InputFile, false));

                    // Overwrites any existing file at the temp path; if the copy throws, the
                    // finally block still unindents the log and construction fails.
                    File.Copy(documentSigningParams.InputFile, _outputFile, true);

                    _filePathForDelete = _outputFile;

                    // For legacy Office files the preview still loads, but the disabled Yes button
                    // prevents signing from starting and the warning panel explains why.
                    if (Util.IsLegacyOffice(documentSigningParams.InputFile))
                    {
                        _buttonYes.Enabled = false;
                        _labelWarning.Text = QuameLor.Core.Properties.Resources.Error_InputDocument_LegacyOffice;
                        _flowLayoutPanelWarning.Visible = true;
                    }
                }

                labelOfficePreviewError.Text = ErrorMessages2.Error_OfficePreview;

                // Centres the label in the panel; for example, a 600-wide panel and a 200-wide
                // label give Left = 200.
                labelOfficePreviewError.Left = (panelViewer.Width - labelOfficePreviewError.Width) / 2;

                labelOfficePreviewError.Top = (panelViewer.Height - labelOfficePreviewError.Height) / 2;

                // _outputFile is null only when no signing parameters were given; then the title
                // keeps its resource value and the COM object is not initialized.
                if (_outputFile != null)
                {
                    if (!string.IsNullOrEmpty(_inputFile))
                    {
                        Text = string.Format(ErrorMessages2.OfficePreview_Title_FileName, _inputFile);
                    }
                    else
                    {
                        Text = ErrorMessages2.OfficePreview_Title;
                    }
                    
                    // A failure here is only logged, so the form still opens and Load decides
                    // whether the preview or the error label is shown.
                    try
                    {
                        ViewerInterop.InitializeComObject();
                    }
                    catch (Exception exc)
                    {
                        Logger.Log(Constants.EXCEPTION_LOG_PREFIX + exc.ToString(), Logger.Verbosity.DEBUG);
                    }
                }
            }
            finally
            {
                Logger.Unindent(1);

                Logger.Log("OfficePreview.Constructor END", Logger.Verbosity.DEBUG);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handles the ResizeEnd event of the OfficePreview control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        //-----------------------------------------------------------------------
        private void OfficePreview_ResizeEnd(object sender, EventArgs e)
        //-----------------------------------------------------------------------
        {
        }

        /// <summary>
        /// Handles the SizeChanged event of the OfficePreview control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        //-----------------------------------------------------------------------
        private void OfficePreview_SizeChanged(object sender, EventArgs e)
        //-----------------------------------------------------------------------
        {
            // A visible label means no preview is hosted, so only the label is re-centred;
            // otherwise the hosted preview is resized to the panel's current bounds.
            if (labelOfficePreviewError.Visible)
            {
                labelOfficePreviewError.Left = (panelViewer.Width - labelOfficePreviewError.Width) / 2;

                labelOfficePreviewError.Top = (panelViewer.Height - labelOfficePreviewError.Height) / 2;
            }
            else
            {
                // The rectangle uses the panel's position within the form plus its current size.
                var parentRect = new System.Windows.Rect(panelViewer.Left, panelViewer.Top, panelViewer.Width, panelViewer.Height);

                ViewerInterop.ResizePreview(panelViewer.Handle, parentRect);
            }
        }

        /// <summary>
        /// Only the last callback set is kept; it must be set before the form closes to receive the
        /// result.
        /// </summary>
        public void SetResultCallback(Action<WebAPIDetailedResult> onCloseCallback)
        {
            _onCloseCallback = onCloseCallback;
        }

        /// <summary>
        /// Handles the OnPreviewContinueSigning event of the OfficePreview control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        //-----------------------------------------------------------------------
        private void OfficePreview_OnPreviewContinueSigning(object sender, EventArgs e)
        //-----------------------------------------------------------------------
        {
            //Validate the license only if we are not in debug mode
            if (Common.SpecMode != SpecialMode.DebugMode)
            {
                // A failed license check returns without signing and leaves the form open.
                if (!AppSettings.ValidateLicense(true, this))
                {
                    return;
                }
            }

            if (_quameLorForm != null)
            {
                // Signing is started inside the completion callback, so it runs only after the
                // profile fetch has finished.
                SigningProfilesManager.GetSigningProfilesAsync(_quameLorForm, false, false, false, null, (profiles) => {

                    _quameLorForm.SignDocument(_documentSigningParams, (result) => {

                        // The result is only stored here; it reaches the caller when the form
                        // closes.
                        _result = result;
                    });
                });

            }
            else
            {
                // Reached only when the form was built without a parent form.
                DialogResult answer = Util.ShowMessage(this, ErrorMessages2.Error_OfficePreview, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Log("OfficePreview_OnPreviewContinueSigning Function called: ", Logger.Verbosity.DEBUG);
            }
        }

        /// <summary>
        /// Handles the Load event of the OfficePreview control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        //-----------------------------------------------------------------------
        private void OfficePreview_Load(object sender, EventArgs e)
        //-----------------------------------------------------------------------
        {
            try
            {
                // Same panel-bounds rectangle as in SizeChanged, used for both opening and the
                // first resize.
                var parentRect = new System.Windows.Rect(panelViewer.Left, panelViewer.Top, panelViewer.Width, panelViewer.Height);

                // Opens the temporary copy made in the constructor.
                ViewerInterop.OpenPreview(panelViewer.Handle, _outputFile, parentRect);

                Logger.Log("OfficePreview - AFTER OpenFile", Logger.Verbosity.DEBUG);


                // The label is hidden only after OpenPreview succeeds; its visibility later tells
                // SizeChanged whether a preview exists.
                labelOfficePreviewError.Visible = false;

                ViewerInterop.ResizePreview(panelViewer.Handle, parentRect);
            }
            catch (Exception exc)
            {
                Logger.Log(Constants.EXCEPTION_LOG_PREFIX + exc.ToString(), Logger.Verbosity.DEBUG);

                // With the label visible, later size changes centre the label instead of calling
                // ResizePreview.
                labelOfficePreviewError.Visible = true;

            }
        }

        /// <summary>
        /// Handles the FormClosing event of the OfficePreview control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        //-----------------------------------------------------------------------
        private void OfficePreview_FormClosing(object sender, FormClosingEventArgs e)
        //-----------------------------------------------------------------------
        { 
            // The preview is closed before its backing copy is deleted on the next step.
            ViewerInterop.ClosePreview(panelViewer.Handle);

            // The temporary copy is deleted whether the user signed or cancelled.
            bool result = Util.Delete(_filePathForDelete, false, false);
            Logger.Log("OfficePreview was closed", Logger.Verbosity.DEBUG);

            // The callback receives None when the form is closed without a completed signing.
            _onCloseCallback?.Invoke(_result);
        }

        //-----------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        //-----------------------------------------------------------------------
        {
            // Designer components are released only on an explicit Dispose, not during
            // finalization.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        //-----------------------------------------------------------------------
        private void InitializeComponent()
        //-----------------------------------------------------------------------
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OfficePreviewForm));
            this.panelViewer = new System.Windows.Forms.Panel();
            this.labelOfficePreviewError = new System.Windows.Forms.Label();
            this._buttonYes = new System.Windows.Forms.Button();
            this._buttonNo = new System.Windows.Forms.Button();
            this._labelWarning = new System.Windows.Forms.Label();
            this._flowLayoutPanelWarning = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.panelViewer.SuspendLayout();
            this._flowLayoutPanelWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // panelViewer
            // 
            resources.ApplyResources(this.panelViewer, "panelViewer");
            this.panelViewer.Controls.Add(this.labelOfficePreviewError);
            this.panelViewer.Name = "panelViewer";
            // 
            // labelOfficePreviewError
            // 
            resources.ApplyResources(this.labelOfficePreviewError, "labelOfficePreviewError");
            this.labelOfficePreviewError.Name = "labelOfficePreviewError";
            // 
            // _buttonYes
            // 
            resources.ApplyResources(this._buttonYes, "_buttonYes");
            this._buttonYes.Name = "_buttonYes";
            this._buttonYes.UseVisualStyleBackColor = true;
            this._buttonYes.Click += new System.EventHandler(this.OfficePreview_OnPreviewContinueSigning);
            // 
            // _buttonNo
            // 
            resources.ApplyResources(this._buttonNo, "_buttonNo");
            this._buttonNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonNo.Name = "_buttonNo";
            this._buttonNo.UseVisualStyleBackColor = true;
            // 
            // _labelWarning
            // 
            resources.ApplyResources(this._labelWarning, "_labelWarning");
            this._labelWarning.Name = "_labelWarning";
            // 
            // _flowLayoutPanelWarning
            // 
            this._flowLayoutPanelWarning.Controls.Add(this.pictureBoxWarning);
            this._flowLayoutPanelWarning.Controls.Add(this._labelWarning);
            resources.ApplyResources(this._flowLayoutPanelWarning, "_flowLayoutPanelWarning");
            this._flowLayoutPanelWarning.Name = "_flowLayoutPanelWarning";
            // 
            // pictureBoxWarning
            // 
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            // 
            // OfficePreview
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._flowLayoutPanelWarning);
            this.Controls.Add(this._buttonNo);
            this.Controls.Add(this._buttonYes);
            this.Controls.Add(this.panelViewer);
            this.Name = "OfficePreview";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OfficePreview_FormClosing);
            this.Load += new System.EventHandler(this.OfficePreview_Load);
            this.ResizeEnd += new System.EventHandler(this.OfficePreview_ResizeEnd);
            this.SizeChanged += new System.EventHandler(this.OfficePreview_SizeChanged);
            this.panelViewer.ResumeLayout(false);
            this.panelViewer.PerformLayout();
            this._flowLayoutPanelWarning.ResumeLayout(false);
            this._flowLayoutPanelWarning.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
