/*
 * Opens a PDF either from a file path, which it opens and owns, or from a caller's stream, which
 * Dispose leaves alone. Both paths go through Init. When a password is given, Init installs a
 * password security handler and a decryption-info callback that supplies the password when the
 * library asks, and then opens the stream. ParseXMP fills XMPParser from the document's XMP
 * metadata on demand, and RemoveSignatures strips every signature. Dispose closes the owned file
 * stream before base disposal.
 */
using System;

using QuameLor.Core.Logging;

using SBPDF;
using SBPDFCore;
using SBPDFSecurity;

namespace QuameLor.Core.Subclasses
{
    public class TElPDFDocumentEx : TElPDFDocument, IDisposable
    {
        private readonly System.IO.Stream docStream;

        public TElPDFDocumentEx(string file, string openPass, System.IO.FileAccess fileAccess, short decryptionMode = 0) : base()
        {
            // An empty path, a missing file, or a name that Util.HasPDFExtension rejects all raise
            // a message-less ArgumentException before anything is opened.
            if (String.IsNullOrEmpty(file) || !System.IO.File.Exists(file) || !Util.HasPDFExtension(file))
            {
                throw new ArgumentException();
            }

            try
            {
                // FileShare.Read lets other readers open the file while it is held here, but
                // blocks writers.
                docStream = System.IO.File.Open(file, System.IO.FileMode.Open, fileAccess, System.IO.FileShare.Read);
                Init(docStream, openPass, decryptionMode);
            }
            catch (Exception)
            {
                // If opening or decrypting fails, the file handle is released and the original
                // exception is rethrown with its stack intact. If File.Open itself threw,
                // docStream is still null.
                docStream?.Dispose();
                throw;
            }
        }

        public TElPDFDocumentEx(System.IO.Stream stream, string openPass, short decryptionMode = 0) : base()
        {
            Init(stream, openPass, decryptionMode);
        }

        private void Init(System.IO.Stream stream, string openPass, short decryptionMode)
        {
            if (stream == null)
            {
                throw new ArgumentException();
            }
            // Only a null password skips the handler; an empty string still installs one.
            if (openPass != null)
            {
                EncryptionHandler = new TElPDFPasswordSecurityHandler();
                DecryptionMode = decryptionMode;
                OnDecryptionInfoNeeded += delegate (object Sender)
                {
                    Logger.Log("TElPDFDocumentEx.OnDecryptionInfoNeeded", Logger.Verbosity.DEFAULT);
                    TElPDFPasswordSecurityHandler EncryptionHandlerPassword;
                    if ((EncryptionHandlerPassword = EncryptionHandler as TElPDFPasswordSecurityHandler) != null)
                    {
                        Logger.Log("Setting EncryptionHandlerPassword.UserPassword", Logger.Verbosity.DEFAULT);
                        EncryptionHandlerPassword.UserPassword = openPass;
                        // OpenPass stays null until the library actually raises the decryption
                        // callback.
                        OpenPass = openPass;
                    }
                };
            }

            // The callback is subscribed before Open so that it is already in place if opening
            // asks for decryption info.
            Open(stream);
        }


        public string OpenPass { get; private set; }= null;
        public XMPParser XMPParser { get; private set; }= null;
        public void ParseXMP()
        {
            if(XMPMetadataContent == null)
            {
                return;
            }
            
            XMPParser = new XMPParser();
            // The whole metadata buffer is parsed, from offset 0 through its full length.
            XMPParser.ParseXMP(XMPMetadataContent, 0, XMPMetadataContent.Length);
        }

        public void RemoveSignatures()
        {
            int signatureCount = SignatureCount;
            if (signatureCount > 0)
            {
                // Signatures are removed from the last index down so the remaining indices stay
                // valid; with three signatures, indices 2, 1 and 0 are removed in that order.
                for (int i = signatureCount - 1; i >= 0; i--)
                {
                    RemoveSignature(i, 0);
                }
            }
        }

        public void Dispose()
        {
            docStream?.Dispose();
            base.Dispose();
        }
    }
}
