/*
 * Holds a document's stream, its bytes, and its flags and verification settings, and copies the
 * stream into a byte array on request. LoadContent fills contentBytes and the length that
 * GetContentLength reports, so that length is zero until LoadContent has run.
 */
using QuameLor.Core;
using QuameLor.LTDService;
using System.IO;

namespace DocumentSigning
{
	public class DocumentSource
	{
		/// <summary>
		/// Callback that receives a document source for verification.
		/// </summary>
		/// <param name="verificationParams">The document source</param>
		public delegate void VerificationHandler( DocumentSource verificationParams);

		public DocumentSource()
		{}

		/// <summary>
		/// Copies the content stream to a byte array and optionally closes and disposes of the Stream.
		/// </summary>
		/// <param name="closeStream">specifies if the Stream should be closed afterwards</param>
		public void LoadContent( bool closeStream)
		{
			if( contentStream == null) {
				return;
			}
			// Rewinding needs a seekable stream, and it makes the whole stream get read wherever
			// an earlier reader stopped.
			if( contentStream.Position > 0) {
				contentStream.Position = 0;
			}

			mDocBytesLength = contentStream.Length;
			contentBytes = new byte[ mDocBytesLength];
			int read = 0;
			while( read < mDocBytesLength) {
				// Read may return fewer bytes than asked for, so the loop goes on from the offset
				// reached. If the stream ends early, the unread tail of contentBytes stays zero.
				int chunk = contentStream.Read( contentBytes, read, ( int)mDocBytesLength - read);
				if( chunk <= 0) {
					break;
				}
				read += chunk;
			}

			if( closeStream) {
				contentStream.Close();
				contentStream.Dispose();
				// With the field null, a later LoadContent call returns at once and keeps the
				// bytes already loaded.
				contentStream = null;
			}
		}

		public string GetDisplayName()
		{
			string documentName = null;

			// Fallback order is the explicit displayName, then the file name taken from
			// sourcePath, then a default text.
			if( !string.IsNullOrEmpty( displayName)) {
				documentName = displayName;
			} else if( !string.IsNullOrEmpty( sourcePath)) {
				documentName = Util.ExtractFileName( sourcePath, true, "");
			} else {
				documentName = UiMessages.Document_DefaultName;
			}
			return documentName;
		}

		public long GetContentLength()
		{
			return mDocBytesLength;
		}

		public Stream contentStream;
		public DocType Input_Type;
		public string sourcePath;
		public byte[] contentBytes;
		public bool isLoaded;
		public string displayName;
		public string sourceUri;
		private long mDocBytesLength;
		public bool allowLinks = false;
		public bool hasPassword = false;
		public bool isEncrypted = false;
		public bool isLinearized = false;
		public byte[] headerBytes;
		public byte[] footerBytes;
		public byte[] signatureBytes;
		public object verificationState;
		public string password;
		public VerificationHandler verificationCallback;
		public bool autoVerify = true;
		public bool showProgress = true;
	}
}
