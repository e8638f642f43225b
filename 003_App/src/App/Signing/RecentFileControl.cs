/*
 * Shows one recently opened document as a clickable row with its name, a type icon, a "last
 * opened" text and an optional remove button. The constructor fills the row from a RecentFileEntry
 * and picks an icon from embedded resources by file type. It also starts a background File.Exists
 * check, whose continuation runs on the UI synchronization context to hide the busy indicator and
 * brighten the name when the file is found. Clicks on the child controls are raised as this
 * control's Click. The remove button raises Removed with this row, and hovering colors the row and
 * shows that button when removal is allowed.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;

// ReSharper disable InconsistentNaming

namespace App.Signing
{
    /// <summary>
    /// This UserControl represents a single line in the list of recently opened documents.
    /// The control will display the filename, an icon matching the document type (if possible) and the date of
    /// when the document was last opened.
    /// </summary>
    public class RecentFileControl : UserControl
    {
        /// <summary>
        /// Null when the parameterless constructor is used. GetFilePath and GetLastOpened guard
        /// against that, while GetEntry returns it unchanged.
        /// </summary>
        private RecentFileEntry _recentFile;
        private string _filePathToolTip;
        private readonly bool _canBeRemoved;
        /// <summary>
        /// Holds the remove button's designer fore color so RemoveButton_MouseLeave can restore it
        /// after hover.
        /// </summary>
        private Color _removeButtonForeColor;

        private readonly Color _hoverBackColor = Color.FromArgb(29, 61, 108);
        private readonly Color _existingFileForeColor = Color.White;
        private readonly Color _missingFileForeColor = Color.Silver;
        private readonly Color _removeButtonHoverForeColor = Color.FromArgb(4, 39, 92);

        /// <summary>
        /// Without parameters necessary only for design purposes.
        /// </summary>
        public RecentFileControl()
        {
            // On this path _recentFile stays null, no existence check starts and no texts are
            // filled in.
            InitializeControl();
        }

        public RecentFileControl(RecentFileEntry recentFile, bool canBeRemoved)
        {
            InitializeControl();

            _recentFile = recentFile;
            _canBeRemoved = canBeRemoved;

            _fileNameLabel.Text = Util.ExtractFileName(_recentFile.FilePath);

            // Load an icon matching the document type
            try
            {
                // Office file formats
                if (Util.IsLegacyOffice(_recentFile.FilePath) ||
                    Util.IsOffice(_recentFile.FilePath))
                {
                    // If a stream cannot be loaded the try block only logs the problem. Files that
                    // match neither type check keep whatever image the picture box already has.
                    using (var stream = Program.GetEmbeddedResource("DocX"))
                    {
                        if (stream != null)
                        {
                            _iconPictureBox.Image = new Bitmap(stream);
                        }
                        else
                        {
                            Logger.Log("Cannot load icon for DocX!");
                        }
                    }
                }
                else if (Util.IsOpenOffice(_recentFile.FilePath))
                {
                    using (var stream = Program.GetEmbeddedResource("OdtIcon"))
                    {
                        if (stream != null)
                        {
                            _iconPictureBox.Image = new Bitmap(stream);
                        }
                        else
                        {
                            Logger.Log("Cannot load icon for OdtIcon!");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error loading file icon. " + ex.Message);
            }

            // Check asynchronously whether the file exists... Mark recent files, that do not exist anymore. (since v 5.3.0)
            _fileNameLabel.ForeColor = _missingFileForeColor;
            // The name starts in the missing-file color and turns white only when the check
            // reports true. File.Exists runs on a pool thread, and the continuation is bound to
            // the synchronization context captured here, so it can touch the labels. That needs
            // the constructor to run on the UI thread.
            Task.Factory.StartNew<bool>(FileExists).ContinueWith(OnFileExistsChecked, TaskScheduler.FromCurrentSynchronizationContext());

            // Kept until Load, where it becomes the tooltip for the row and its children.
            _filePathToolTip = Util.StringOrEmpty(_recentFile.FilePath);


            // ago is compared with the hours elapsed since midnight, which gives today and
            // yesterday. At 10:00, an entry 1.5 h old is under 10 and counts as today. One 14 h
            // old is at least 10 but under 34, so it counts as yesterday. One 40 h old falls
            // through to the full date format.
            var now = DateTime.Now;
            var ago = now.Subtract(_recentFile.LastOpened);


            string time;
            // DateTime.MinValue marks an entry with no known open time.
            if (_recentFile.LastOpened == DateTime.MinValue)
                time = ErrorMessages2.Unknown_Neutrum;
            else if (ago.TotalHours < now.TimeOfDay.TotalHours + 24)
            {
                if (ago.TotalHours < now.TimeOfDay.TotalHours)
                {
                    // Hours 2–4, 12–14 and 20–23 select the resource variant ending in 2, and all
                    // other hours select the one ending in 1. The time is written in 24-hour form,
                    // such as 9:05.
                    time = string.Format((_recentFile.LastOpened.Hour >= 2 && _recentFile.LastOpened.Hour <= 4) ||
                        (_recentFile.LastOpened.Hour >= 12 && _recentFile.LastOpened.Hour <= 14) ||
                        (_recentFile.LastOpened.Hour >= 20 && _recentFile.LastOpened.Hour <= 23) ? ErrorMessages2.SplashRecent_Today2 : ErrorMessages2.SplashRecent_Today1,
                        _recentFile.LastOpened.ToString("H:mm"));
                }
                else
                {
                    time = string.Format((_recentFile.LastOpened.Hour >= 2 && _recentFile.LastOpened.Hour <= 4) ||
                        (_recentFile.LastOpened.Hour >= 12 && _recentFile.LastOpened.Hour <= 14) ||
                        (_recentFile.LastOpened.Hour >= 20 && _recentFile.LastOpened.Hour <= 23) ? ErrorMessages2.SplashRecent_Yesterday2 : ErrorMessages2.SplashRecent_Yesterday1,
                        _recentFile.LastOpened.ToString("H:mm"));
                }
            }
            else
            {
                time = _recentFile.LastOpened.ToString(Resources.Format_DateTime_atHM);
            }

            // The chosen time text is placed into the SplashRecent_Open template.
            _openedLabel.Text = String.Format(ErrorMessages2.SplashRecent_Open, time);

            // also raise the parents click when we are clicked...
            _fileNameLabel.Click += OnChildClick;
            // ... as well as on linklabel click
            _openedLabel.Click += OnChildClick;
            // ... and picturebox click
            _iconPictureBox.Click += OnChildClick;
        }

        /// <summary>
        /// Occurs when the file is removed from the recent list.
        /// </summary>
        public event RemovedHandler Removed;

        /// <summary>
        /// Delegate describing the event handler. <seealso cref="Removed"/>
        /// </summary>
        /// <param name="sender">The sender that calls the delegate.</param>
        public delegate void RemovedHandler(RecentFileControl sender);

        private void InitializeControl()
        {
            InitializeComponent();
            // Read right after InitializeComponent, so it captures the designer value (white)
            // before any hover changes it.
            _removeButtonForeColor = _removeButton.ForeColor;
        }

        private void OnChildClick(object sender, EventArgs e)
        {
            // Calls base.OnClick with the child's event args, so listeners on this control's Click
            // see one click source for the whole row.
            base.OnClick(e);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecentFileControl));
            this._iconPictureBox = new System.Windows.Forms.PictureBox();
            this._fileNameLabel = new System.Windows.Forms.Label();
            this._openedLabel = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(components);
            this._removeButton = new System.Windows.Forms.Button();
            this._busyPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._busyPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _iconPictureBox
            // 
            resources.ApplyResources(this._iconPictureBox, "ced4d4b7cba294279829141ce9ddfaf61");
            this._iconPictureBox.BackColor = System.Drawing.Color.Transparent;
            this._iconPictureBox.Name = "ced4d4b7cba294279829141ce9ddfaf61";
            this._iconPictureBox.TabStop = false;
            this._toolTip.SetToolTip(this._iconPictureBox, resources.GetString("ced4d4b7cba294279829141ce9ddfaf61.ToolTip"));
            // 
            // _fileNameLabel
            // 
            resources.ApplyResources(this._fileNameLabel, "c29eba822cbb88f2ce6a27d0e0385e806");
            this._fileNameLabel.AutoEllipsis = true;
            this._fileNameLabel.BackColor = System.Drawing.Color.Transparent;
            this._fileNameLabel.ForeColor = System.Drawing.Color.White;
            this._fileNameLabel.Name = "c29eba822cbb88f2ce6a27d0e0385e806";
            this._toolTip.SetToolTip(this._fileNameLabel, resources.GetString("c29eba822cbb88f2ce6a27d0e0385e806.ToolTip"));
            // 
            // _openedLabel
            // 
            resources.ApplyResources(this._openedLabel, "c53954cc7dbff05d703c649163332fcf6");
            this._openedLabel.BackColor = System.Drawing.Color.Transparent;
            this._openedLabel.ForeColor = System.Drawing.Color.FromArgb(((byte)(204)), ((byte)(204)), ((byte)(204)));
            this._openedLabel.Name = "c53954cc7dbff05d703c649163332fcf6";
            this._toolTip.SetToolTip(this._openedLabel, resources.GetString("c53954cc7dbff05d703c649163332fcf6.ToolTip"));
            // 
            // _removeButton
            // 
            resources.ApplyResources(this._removeButton, "c57e632054d96033fbda0aa86cee21b58");
            this._removeButton.BackColor = System.Drawing.Color.Transparent;
            this._removeButton.FlatAppearance.BorderSize = 0;
            this._removeButton.ForeColor = System.Drawing.Color.White;
            this._removeButton.Name = "c57e632054d96033fbda0aa86cee21b58";
            this._toolTip.SetToolTip(this._removeButton, resources.GetString("c57e632054d96033fbda0aa86cee21b58.ToolTip"));
            this._removeButton.UseVisualStyleBackColor = false;
            this._removeButton.Click += new System.EventHandler(this.RemoveButton_Click);
            this._removeButton.MouseLeave += new System.EventHandler(this.RemoveButton_MouseLeave);
            this._removeButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RemoveButton_MouseMove);
            // 
            // _busyPictureBox
            // 
            resources.ApplyResources(this._busyPictureBox, "c181b4369049a2cc8feb6033c9f43cf02");
            this._busyPictureBox.BackColor = System.Drawing.Color.Transparent;
            this._busyPictureBox.Name = "c181b4369049a2cc8feb6033c9f43cf02";
            this._busyPictureBox.TabStop = false;
            this._toolTip.SetToolTip(this._busyPictureBox, resources.GetString("c181b4369049a2cc8feb6033c9f43cf02.ToolTip"));
            // 
            // RecentFileControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._busyPictureBox);
            this.Controls.Add(this._removeButton);
            this.Controls.Add(this._openedLabel);
            this.Controls.Add(this._fileNameLabel);
            this.Controls.Add(this._iconPictureBox);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "_223a371728f00c70c2b7f563642ad00a";
            this._toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.RecentFileControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._busyPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private bool FileExists()
        {
            // Check asynchronously whether the file exists...  (since v 5.3.0)
            return System.IO.File.Exists(_recentFile.FilePath);
        }

        /// <summary>
        /// Runs on the UI context. The busy indicator is hidden in both cases, and a missing file
        /// leaves the name silver.
        /// </summary>
        private void OnFileExistsChecked(Task<bool> existsTask)
        {
            _busyPictureBox.Visible = false;
            if (existsTask.Result)
            {
                _fileNameLabel.ForeColor = _existingFileForeColor;
            }
        }

        /// <summary>
        /// Returns the file path of the document that is represented by this object or null, if no entry is set.
        /// </summary>
        /// <returns></returns>
        public string GetFilePath()
        {
            return _recentFile?.FilePath;
        }

        /// <summary>
        /// Returns the date the document was last opened, or <see cref="DateTime.MinValue"/> if no entry is set.
        /// </summary>
        /// <returns></returns>
        public DateTime GetLastOpened()
        {
            return _recentFile?.LastOpened ?? DateTime.MinValue;
        }

        /// <inheritdoc />
        protected override void OnPaint(PaintEventArgs pe)
        {
            if (Parent != null)
            {
                // Stretches the row to the parent's width minus the left offset on both sides, so
                // a parent of 300 with Left 8 gives 284. Doing this on every paint follows parent
                // resizes.
                Width = Parent.Width - 2 * Left;
            }

            base.OnPaint(pe);
        }

        /// <inheritdoc />
        protected override void OnMouseLeave(EventArgs e)
        {
            var clientRectangle = ClientRectangle;
            // Moving the pointer from the row onto a child control raises MouseLeave on the row.
            // This check ignores that case, so the hover color and remove button stay while the
            // pointer is still inside.
            if (clientRectangle.Contains(PointToClient(MousePosition)))
            {
                return;
            }

            base.OnMouseLeave(e);

            BackColor = Color.Transparent;
            if (_canBeRemoved)
            {
                _removeButton.Visible = false;
            }
        }

        /// <inheritdoc />
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            BackColor = _hoverBackColor;
            if (_canBeRemoved)
            {
                _removeButton.Visible = true;
            }
        }

        /// <summary>
        /// Replaces the designer tooltips with the full file path, or an empty string when the path
        /// is unset.
        /// </summary>
        private void RecentFileControl_Load(object sender, EventArgs e)
        {
            _toolTip.SetToolTip(_fileNameLabel, _filePathToolTip);
            _toolTip.SetToolTip(_iconPictureBox, _filePathToolTip);
            _toolTip.SetToolTip(_openedLabel, _filePathToolTip);
            _toolTip.SetToolTip(this, _filePathToolTip);
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            // Only notifies listeners; the owner is responsible for taking the row out of the
            // list.
            Removed?.Invoke(this);
        }

        private void RemoveButton_MouseMove(object sender, MouseEventArgs e)
        {
            // Set on every mouse move over the button and reset in RemoveButton_MouseLeave.
            _removeButton.ForeColor = _removeButtonHoverForeColor;
        }

        private void RemoveButton_MouseLeave(object sender, EventArgs e)
        {
            _removeButton.ForeColor = _removeButtonForeColor;
        }

        /// <summary>
        /// Gets the recent file entry that is represented by this instance.
        /// </summary>
        /// <returns></returns>
        public RecentFileEntry GetEntry()
        {
            return _recentFile;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox _iconPictureBox;
        private System.Windows.Forms.Label _fileNameLabel;
        private System.Windows.Forms.Label _openedLabel;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Button _removeButton;
        private System.Windows.Forms.PictureBox _busyPictureBox;
    }
}
