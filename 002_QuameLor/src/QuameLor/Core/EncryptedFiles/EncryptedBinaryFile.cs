using QuameLor.Core.Logging;
using System.IO;

namespace QuameLor.Core.EncryptedFiles
{
    /// <summary>
    /// Represents raw binary file which is encrypted either with 3DES or with AES
    /// </summary>
    public class EncryptedBinaryFile : EncryptedFile<byte[]>
    {
        /// <summary>
        /// Creates instance.
        /// </summary>
        /// <param name="path"> File path</param>
        public EncryptedBinaryFile(string path)
        {
            // Only the path is stored; nothing is read until Load or DecryptContent is called.
            mSrcFilePath = path;

        }

        /// <summary>
        /// Loads raw lines of a file into a EncryptedBinaryFile object.
        /// </summary>
        /// <param name="rethrow"> throws if true</param>
        /// <returns>Instance of EncryptedBinaryFile with file content.</returns>
        public override byte[] Load(bool rethrow)
        {
            // Returns the bytes after the header, or the whole file when no header is found.
            return Load_Internal(rethrow);
        }

        public override byte[] DecryptContent(bool rethrow, int keyOffset = 0, DecryptionOptions options = null)
        {
            // Returns null when nothing could be loaded, or when decryption fails without rethrow.
            return DecryptContent_Internal(rethrow, keyOffset, options);
        }

        /// <summary>
        /// Writes to the constructor path unless options.SaveAs is set.
        /// </summary>
        public override void EncryptContent(byte[] data, int version, System.Func<string> onEncryptFailed, int keyOffset = 0, EncryptionOptions options = null)
        {
            EncryptContent_Internal(data, version, onEncryptFailed, keyOffset, options);
        }
    }
}
