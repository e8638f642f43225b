using System;
using System.IO;
using QuameLor.LTDService;

namespace App.Signing
{
    /// <summary>
    /// The document a signature verification runs on: its file, its kind, its content as a stream,
    /// how it is verified, and what runs once its signatures are ready (Callback).
    /// </summary>
    public class VerificationParams
    {
        /// <summary>
        /// Continues the verification with these parameters.
        /// </summary>
        public delegate void VerificationCallback(VerificationParams verificationParams);

        private byte[] streamBytes;

        /// <summary>The file verified (for a detached signature: the signature file).</summary>
        public string FilePath;

        /// <summary>The name shown for the document.</summary>
        public string Title;

        /// <summary>For a detached signature, the path of the signed content.</summary>
        public string Description;

        public DocType Input_Type;

        /// <summary>The content read by the signature readers.</summary>
        public Stream Input_DocumentStream { get; private set; }

        /// <summary>Opened for a verification started from outside (LTD mode).</summary>
        public bool IsValidated;

        /// <summary>The signatures are validated, not only listed.</summary>
        public bool ValidateSignatures;

        /// <summary>The verification is done by the verification service, strictly.</summary>
        public bool StrictMode;

        /// <summary>The service may answer from its cache.</summary>
        public bool AllowCaching;

        public VerificationCallback Callback;

        /// <summary>
        /// Sets the content stream; the previous one is released.
        /// </summary>
        public void SetDocumentStream(Stream stream)
        {
            if (Input_DocumentStream != null && !ReferenceEquals(Input_DocumentStream, stream))
                Input_DocumentStream.Dispose();
            Input_DocumentStream = stream;
            streamBytes = null;
        }

        /// <summary>
        /// Sets the content from memory.
        /// </summary>
        public void SetStreamBytes(byte[] bytes)
        {
            SetDocumentStream(bytes == null ? null : new MemoryStream(bytes, false));
            streamBytes = bytes;
        }

        /// <summary>
        /// Brings the content into memory, so that it can be read again after the readers have
        /// consumed (or closed) the stream. With reload, or when nothing is in memory yet, the
        /// file is read again; a document without a file keeps what its stream holds.
        /// </summary>
        public void LoadStreamBytes(bool reload)
        {
            byte[] bytes = streamBytes;
            if (reload || bytes == null)
            {
                if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
                {
                    bytes = File.ReadAllBytes(FilePath);
                }
                else if (Input_DocumentStream != null && Input_DocumentStream.CanRead)
                {
                    if (Input_DocumentStream.CanSeek)
                        Input_DocumentStream.Position = 0;
                    using (MemoryStream copy = new MemoryStream())
                    {
                        Input_DocumentStream.CopyTo(copy);
                        bytes = copy.ToArray();
                    }
                }
            }
            if (bytes == null)
                throw new InvalidOperationException("The document has no content to read.");
            SetStreamBytes(bytes);
        }
    }
}
