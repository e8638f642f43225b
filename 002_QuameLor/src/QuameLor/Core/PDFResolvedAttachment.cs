/*
 * Holds one PDF attachment decoded completely into memory and lets the user open it or list it.
 * The constructor reads the pdftron filter to its end into a MemoryStream, counting bytes into
 * Size, and logs rather than throws if decoding fails. OpenInDefaultViewer writes the buffered
 * data to a file in the temp folder and hands that file to the shell. It rewinds the stream
 * afterwards so a later call can write it again. ToListViewItem builds a two-column row whose Tag
 * points back to this object.
 */
using System;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public class PDFResolvedAttachment
    {
        private System.IO.Stream _stream;
        private string _name;
        private Int64 _size;
        private Byte[] _keyEntry;
        private int _objectNumber;

        /// <summary>
        /// Name, ObjectNumber and KeyEntry are set before decoding, so they are available even when
        /// decoding fails; a null filter leaves the stream null and Size 0, which
        /// OpenInDefaultViewer reports as no data.
        /// </summary>
        public PDFResolvedAttachment(string name, pdftron.Filters.Filter filter, int objectNumber, Byte[] keyEntryData)
        {
            _stream = null;
            Name = name;
            Size = 0;
            ObjectNumber = objectNumber;
            KeyEntry = keyEntryData;

            try
            {
                if (filter != null)
                {
                    var bytesRead = 0;
                    // Decoding reads chunks of up to 10 KB; when every read fills the buffer, a
                    // 25600-byte attachment is read as 10240 + 10240 + 5120 bytes and ends with
                    // Size 25600.
                    Byte[] buffer = new Byte[10*1024];
                    _stream = new System.IO.MemoryStream();
                    pdftron.Filters.FilterReader filterReader = new pdftron.Filters.FilterReader(filter);

                    while ((bytesRead = filterReader.Read(buffer)) > 0) // this does actual data decode
                    {
                        Size += bytesRead;
                        _stream.Write(buffer, 0, bytesRead);
                    }

                    // Rewound so the first reader starts at byte zero rather than at the end of
                    // what was just written.
                    _stream.Seek(0, System.IO.SeekOrigin.Begin);

                    filter.Dispose();
                }
            }
            catch (Exception ex)
            {
                // If decoding throws part way, the stream keeps the bytes written so far without
                // being rewound, and Size counts only those bytes.
                Logging.Logger.Log("Error in PDF Resolved Attachment decoding data: " + ex.ToString());
            }
        }

        #region Logic operations

        public string Name
        {
            get
            {
                return _name;
            }
            private set
            {
                _name = value;
            }
        }

        public Int64 Size
        {
            get
            {
                return _size;
            }
            private set
            {
                _size = value;
            }
        }

        public Byte[] KeyEntry
        {
            get
            {
                return _keyEntry;
            }
            private set
            {
                _keyEntry = value;
            }
        }

        public int ObjectNumber
        {
            get
            {
                return _objectNumber;
            }
            private set
            {
                _objectNumber = value;
            }
        }

        #endregion
        #region Actions

        /// <summary>
        /// Returns true once the process start call succeeds, which does not show the viewer
        /// actually opened the file; missing data or an empty Name shows a message and returns
        /// false without touching the disk.
        /// </summary>
        public bool OpenInDefaultViewer(IWin32Window parent)
        {
            Logging.Logger.Log("PDFResolvedAttachment - OpenInDefaultViewer");

            bool result = false;
            System.IO.FileStream outStream = null;
            try
            {
                if (_stream == null)
                {
                    Logging.Logger.Log("PDFResolvedAttachment - OpenInDefaultViewer stream is NULL");
                    Util.ShowMessage(parent, Properties.Resources.Error_Attachment_Open_NoData, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return result;
                }
                if (string.IsNullOrEmpty(Name))
                {
                    Logging.Logger.Log("PDFResolvedAttachment - OpenInDefaultViewer Name is NULL or Empty");
                    Util.ShowMessage(parent, Properties.Resources.Error_Attachment_Open_NameNotSet, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return result;
                }
                
                // The file name comes from Name via Util.ExtractFileName and is joined onto the
                // temp folder path by plain string concatenation.
                string tempFilePath = Util.GetTempFolder() + Util.ExtractFileName(Name);
                Logging.Logger.Log("PDFResolvedAttachment - OpenInDefaultViewer path: " + tempFilePath + " File.OpenWrite");
                // File.Create replaces any existing file at that path and opens it without
                // sharing, so it has to be closed before the viewer is started.
                outStream = System.IO.File.Create(tempFilePath);

                int bytesRead = 0;
                Byte[] buffer = new Byte[100 * 1024]; // 100KB

                // ensure the position at zero - just to be sure
                if (_stream.Position != 0)
                    _stream.Seek(0, System.IO.SeekOrigin.Begin);

                Logging.Logger.Log("PDFResolvedAttachment - OpenInDefaultViewer read and Write " + Size.ToString() + " B");
                // Copies in 100 KB chunks until Read returns 0, i.e. until the end of the buffered
                // data.
                while ((bytesRead = _stream.Read(buffer, 0, 100 * 1024)) > 0)
                {
                    outStream.Write(buffer, 0, bytesRead);
                }
                outStream.Close();
                outStream.Dispose();

                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.FileName = tempFilePath;
                // With UseShellExecute the shell opens the path with whatever program is
                // associated with the file's extension.
                info.UseShellExecute = true;

                Logging.Logger.Log("PDFResolvedAttachment - OpenInDefaultViewer call Process Start");
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo = info;
                p.Start();

                // reset back
                _stream.Seek(0, System.IO.SeekOrigin.Begin);
                result = true;
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("PDFResolvedAttachment - OpenInDefaultViewer: " + ex.ToString());
                result = false;

                // The exception message is shown as detail; the output file is closed here if the
                // failure came while it was open, and closing a FileStream that is already closed
                // does not throw.
                Util.InvokeDetailedMessage(parent, Properties.Resources.Error_Attachment_Open, Properties.Resources.Error, ex.Message, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);

                if (outStream != null)
                {
                    outStream.Close();
                    outStream.Dispose();
                }
            }

            Logging.Logger.Log("PDFResolvedAttachment - OpenInDefaultViewer end: " + result.ToString());
            return result;
        }

        #endregion
        #region ListView
        /// <summary>
        /// Tag holds this instance so code handling the list can get the attachment back from a
        /// selected row; the size column is formatted by Util.GetBestSizeString.
        /// </summary>
        public ListViewItem ToListViewItem()
        {
            string[] data = new string[] { Name, Util.GetBestSizeString(Size) };
            ListViewItem item = new ListViewItem(data);
            item.Tag = this;
            return item;
        }

        #endregion
    }
}
