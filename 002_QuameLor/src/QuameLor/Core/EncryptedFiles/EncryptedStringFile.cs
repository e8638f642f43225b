using QuameLor.Core.Encoding;
using QuameLor.Core.Logging;
using System.IO;
using System.Text;

namespace QuameLor.Core.EncryptedFiles
{
    /// <summary>
    /// Represents plain text file which is encrypted either with 3DES or with AES
    /// </summary>
    public class EncryptedStringFile : EncryptedFile<string>
    {
        /// <summary>
        /// Creates instance
        /// </summary>
        /// <param name="path">File path</param>
        public EncryptedStringFile(string path)
        {
            // Only the path is stored; nothing is read until Load or DecryptContent is called.
            mSrcFilePath = path;
        }

        /// <summary>
        /// Loads original data from source file
        /// </summary>
        /// <param name="rethrow">affects outside exceptions, when true exceptions are thrown up the stack</param>
        /// <returns>all file content as a string</returns>
        public override string Load(bool rethrow)
        {
            // For an encrypted file this returns the stored cipher text after the header, not the
            // decrypted text.
            if (Load_Internal(rethrow) is byte[] srcBytes)
            {
                return System.Text.Encoding.UTF8.GetString(srcBytes);
            }
            return null;
        }

        /// <summary>
        /// Decrypts encrypted data
        /// </summary>
        /// <param name="rethrow">affects outside exceptions, when true exceptions are thrown up the stack</param>
        /// <param name="keyOffset">0 for standard key, 1 for alternate key (0 by default)</param>
        /// <param name="options">encryption options object or null for default options</param>
        /// <returns>decrypted data</returns>
        public override string DecryptContent(bool rethrow, int keyOffset = 0, DecryptionOptions options = null)
        {
            // Decoded as UTF-8 to match EncryptContent, so text written there reads back
            // unchanged. Returns null when there is nothing to decrypt.
            if (DecryptContent_Internal(rethrow, keyOffset, options) is byte[] decBytes)
            {
                return System.Text.Encoding.UTF8.GetString(decBytes);
            }
            return null;
        }

        /// <summary>
        /// Encrypts data and stores into the file.
        /// </summary>
        /// <param name="data">Data to be encrypted</param>
        /// <param name="version">Version number</param>
        /// <param name="keyOffset">0 for standard key, 1 for alternate key (0 by default)</param>
        /// <param name="options">encryption options object or null for default options</param>
        /// <param name="onEncryptFailed">callback executed when encryption failed to return value for storing in the place of an encrypted content</param>
        public override void EncryptContent(string data, int version, System.Func<string> onEncryptFailed, int keyOffset = 0, EncryptionOptions options = null)
        {
            // data must not be null, because Encoding.GetBytes throws ArgumentNullException for a
            // null string.
            EncryptContent_Internal(System.Text.Encoding.UTF8.GetBytes(data), version, onEncryptFailed, keyOffset, options);
        }
    }
}
