using System;
using System.IO;

namespace DocumentSigning
{
	/// <summary>
	/// Class which writes an extracted attachment to a temporary file.
	/// </summary>
	internal class AttachmentWriter: IDisposable
	{
		/// <summary>
        /// Tagname of the signer element.
        /// </summary>
        public const string SignerKey = "signer";

        /// <summary>
        /// Tagname of element containing information about extracted attachment.
        /// </summary>
        public const string AttachmentKey = "extractedAttachment";

        /// <summary>
        /// Namespace of the signer elements.
        /// </summary>
        public const string SignerNamespace = "http://vendor.example/signer";

        /// <summary>
        /// Length of attachment
        /// </summary>
        public const string LengthKey = "length";

        /// <summary>
		/// The path.
		/// </summary>
		private string path;
        /// <summary>
		/// The name of attachment.
		/// </summary>
		private string attachmentName;
        /// <summary>
        /// Length of attachment
        /// </summary>
        private long length;
		/// <summary>
		/// File stream
		/// </summary>
		private readonly Stream fileStream;

		/// <summary>
		/// Initializes a new instance of the <see cref="AttachmentWriter" /> class.
		/// </summary>
		/// <param name="attachmentName">Name of the attachment.</param>
		public AttachmentWriter(string attachmentName)
		{
			AttachmentName = attachmentName;
			// The file name is a fresh GUID string plus a fixed suffix, so writers created at the
			// same time never share a temporary file.
			Path = System.IO.Path.Combine(QuameLor.Core.Util.GetTempFolder(true), QuameLor.Core.Util.CreateGUIDString(false) + MessageStrings.c08f9929d101551add6612a6850e54c32(306730));
			// OpenOrCreate does not truncate an existing file, but the GUID name makes the file
			// new in practice. Access is write-only.
			fileStream = new FileStream(Path, FileMode.OpenOrCreate, FileAccess.Write);
			// Length stays 0 until UpdateLength runs, because WriteBytes does not change it.
			Length = 0;
		}

		/// <summary>
		/// Gets or sets the path.
		/// </summary>
		/// <value>The path.</value>
		public string Path
		{
			get
			{
				return path;
			}
			private set
			{
				path = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the attachment.
		/// </summary>
		/// <value>The name of the attachment.</value>
		public string AttachmentName
		{
			get
			{
				return attachmentName;
			}
			private set
			{
				attachmentName = value;
			}
		}
        /// <summary>
        /// Gets attachment length.
        /// </summary>
	    public long Length 
        {
            get
            {
                return length;
            }
            private set
            {
                length = value;
            }
        }

	    /// <summary>
		/// Writes content to file.
		/// </summary>
		/// <param name="buffer">The content to be written.</param>
		/// <param name="offset">Offset in the buffer.</param>
		/// <param name="count">Number of bytes to write.</param>
		/// <param name="flush">Whether to flush the file after writing.</param>
		public void WriteBytes(byte[] buffer, int offset, int count, bool flush = false)
		{
            fileStream.Write(buffer, offset, count);
            // Without a flush, written bytes may stay in the stream buffer and not yet appear in
            // the file at Path.
            if(flush)
            {
                fileStream.Flush();
            }
        }

        /// <summary>
        /// Flushes the file and updates the attachment length.
        /// </summary>
        public void UpdateLength()
        {
            // The flush must come first, because FileInfo reads the size on disk and would miss
            // bytes still in the buffer.
            fileStream?.Flush();

            // If the size cannot be read, Length keeps its previous value.
            try
            {
                Length = new FileInfo(Path).Length;
            }
            catch (Exception)
            { }
        }

		/// <summary>
		/// Frees resources used by this object.
		/// </summary>
		public void Dispose()
		{
			// Buffered bytes are written before the stream closes. Dispose does not delete the
			// file, so it stays at Path.
			if(fileStream != null)
			{
				fileStream.Flush();
				fileStream.Close();
				fileStream.Dispose();
			}
		}
	}
}
