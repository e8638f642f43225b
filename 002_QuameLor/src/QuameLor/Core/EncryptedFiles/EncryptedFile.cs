using System;
using System.IO;
using System.Text;
using QuameLor.Core.Logging;
using System.Linq;

namespace QuameLor.Core.EncryptedFiles
{
    /// <summary>
    /// File layout: a 16-byte magic prefix (3DES or AES), one cipher-version byte, then the cipher
    /// text as UTF-8. A file without either prefix is treated as plain data. Subclasses only
    /// convert T to and from bytes.
    /// </summary>
    public abstract class EncryptedFile<T>
    {
        /// <summary>
        /// Defines encryption types
        /// </summary>
        public enum Encryption
        {
            /// <summary>No encryption - data is plain</summary>
            None,
            /// <summary>3DES encryption</summary>
            TriDES,
            /// <summary>AES encryption</summary>
            AES
        }

        /// <summary>Detected encryption</summary>
        public Encryption DetectedEncryption { get; private set; }

        /// <summary>Version (cipher type) used to encrypt</summary>
        public int CipherVersion {
            get => intCipherVersion;
            protected set => intCipherVersion = value;
        }


        /// <summary>Indicates whether encryption is supported by the library</summary>
        public bool UsesSupportedEncryption {
            get => blnUsesSupportedEncryption;
            protected set => blnUsesSupportedEncryption = value;
        }

        #region member variables

        /// <summary>magic bytes, 3DES prefix</summary>
        protected readonly static byte[] ENC_VERSION_PREFIX_MAGIC_BYTES_3DES =
            { 0x5D, 0x51, 0xBE, 0xC8, 0xB4, 0xF7, 0xE0, 0x0D, 0x9C, 0x1D, 0xA7, 0x48, 0x60, 0x4A, 0xB8, 0xE9 };

        /// <summary>magic bytes, AES prefix</summary>
        protected readonly static byte[] ENC_VERSION_PREFIX_MAGIC_BYTES_AES =
            { 0xD2, 0x68, 0x84, 0xC8, 0xB4, 0xF7, 0xE0, 0x0D, 0x9F, 0x07, 0x09, 0xA1, 0x27, 0x8C, 0x77, 0x7B };

        /// <summary>Source file path</summary>
        protected string mSrcFilePath;

        /// <summary>
        /// Either an encrypted or plain data of the file
        /// </summary>
        protected byte[] mContent;

        /// <summary>Cipher Type/ Cipher Version Number of the content</summary>
        private int intCipherVersion;

        /// <summary>Indicates whether encryption is supported by the library</summary>
        private bool blnUsesSupportedEncryption;

        /// <summary>
        /// Marks content that came from a 3DES file, so the next encryption moves it to the next
        /// version. It is cleared after a successful AES write.
        /// </summary>
        private bool boolIsTriDESEncrypted;

        #endregion

        /// <summary>
        /// Loads content of a file
        /// </summary>
        /// <param name="rethrow">affects outside exceptions, when true exceptions are thrown up the stack</param>
        public abstract T Load(bool rethrow);

        /// <summary>
        /// Decrypts encrypted data
        /// </summary>
        /// <param name="rethrow">affects outside exceptions, when true exceptions are thrown up the stack</param>
        /// <param name="keyOffset">0 for standard key, 1 for alternate key (0 by default)</param>
        /// <param name="options">encryption options object or null for default options</param>
        /// <returns>decrypted data</returns>
        public abstract T DecryptContent(bool rethrow, int keyOffset = 0, DecryptionOptions options = null);

        /// <summary>
        /// Encrypts data and stores into the file.
        /// </summary>
        /// <param name="data">Data to be encrypted</param>
        /// <param name="cipherVersion">
        /// Version number to use with version+key pair. 
        /// Data is encrypted with key corresponding to the given version number and one version higher. 
        /// So, if you use number 2, data is encrypted with key used for version 2 and key used for version 3
        /// </param>
        /// <param name="onEncryptFailed">callback executed when encryption failed to return value to store in the place of encrypted content</param>
        /// <param name="keyOffset">0 for standard key, 1 for alternate key (0 by default)</param>
        /// <param name="options">encryption options object or null for default options</param>
        public abstract void EncryptContent(T data, int cipherVersion, Func<string> onEncryptFailed, int keyOffset = 0, EncryptionOptions options = null);

        /// <summary>
        /// Loads original data from given source file path.
        /// Unless rethrow parameter is false, the call may throw exceptions like for example: System.IO.FileNotFoundException.
        /// </summary>
        /// <param name="rethrow">If rethrow is true, throws exceptions, if false, takes care alone.</param>
        /// <returns>Content of a given source file.</returns>
        protected byte[] Load_Internal(bool rethrow)
        {
            Logger.Log("File: EncryptedFile, Method: Load, File Path:" + Util.StringValueOrNullStr(mSrcFilePath), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            // Cleared first so a failed load never returns content left over from an earlier call.
            mContent = null;

            try
            {
                using (FileStream srcStream = new FileStream(mSrcFilePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] buf3DES = new byte[ENC_VERSION_PREFIX_MAGIC_BYTES_3DES.Length];

                    // A file shorter than the prefix cannot match either header, because both
                    // prefixes end in a non-zero byte and the unread tail of the buffer stays
                    // zero.
                    var n = srcStream.Read(buf3DES, 0, ENC_VERSION_PREFIX_MAGIC_BYTES_3DES.Length);
                    Logger.DebugLog("READ: " + n + ", BUFFER: " + BitConverter.ToString(buf3DES));

                    int readByte;
                    if (ENC_VERSION_PREFIX_MAGIC_BYTES_3DES.SequenceEqual(buf3DES))
                    {
                        Logger.Log("3DES header found.", Logger.Verbosity.DEFAULT);

                        // The version byte follows the prefix, so its range is 0-255; -1 means the
                        // file ends right after the prefix.
                        readByte = srcStream.ReadByte();
                        if (readByte == -1)
                        {
                            throw new Exception("Encrypted file - unable to read from file (IsEnc cipher version).");
                        }
                        CipherVersion = readByte;
                        Logger.Log("CipherVersion: " + CipherVersion, Logger.Verbosity.DEFAULT);

                        UsesSupportedEncryption = true;
                        DetectedEncryption = Encryption.TriDES;
                        boolIsTriDESEncrypted = true;
                    }
                    else if (ENC_VERSION_PREFIX_MAGIC_BYTES_AES.SequenceEqual(buf3DES))
                    {
                        Logger.Log("AES header found.", Logger.Verbosity.DEFAULT);

                        readByte = srcStream.ReadByte();
                        if (readByte == -1)
                        {
                            throw new Exception("Encrypted file - unable to read from file (IsEnc cipher version).");
                        }
                        CipherVersion = readByte;
                        Logger.Log("CipherVersion: " + CipherVersion, Logger.Verbosity.DEFAULT);

                        UsesSupportedEncryption = true;
                        DetectedEncryption = Encryption.AES;
                        boolIsTriDESEncrypted = false;
                    }
                    else
                    {
                        // Rewinding makes the bytes consumed by the header check part of the
                        // content. A plain file is always reported as version 1.
                        CipherVersion = 1;
                        UsesSupportedEncryption = false;
                        Logger.Log("File is not encrypted", Logger.Verbosity.DEFAULT);
                        DetectedEncryption = Encryption.None;
                        srcStream.Position = 0;
                    }

                    // For encrypted files this skips 17 header bytes; for example, a 1000-byte AES
                    // file gives 983 content bytes.
                    long bytesRemaining = srcStream.Length - srcStream.Position;
                    mContent = new byte[bytesRemaining];
                    int bytesRead = 0;
                    int bufferSize = 0;

                    // Read may return fewer bytes than requested, so the loop continues until the
                    // buffer is full or Read returns 0.
                    do
                    {
                        bufferSize = srcStream.Read(mContent, bytesRead, mContent.Length - bytesRead);

                        bytesRead += bufferSize;
                    } while (!(bufferSize == 0 || bytesRead >= bytesRemaining));

                    Logger.Log("Bytes read: " + bytesRead, Logger.Verbosity.DEFAULT);
                }

                return mContent;
            }
            catch (Exception exc)
            {
                // On any failure the file is reported as unsupported, so a later decrypt passes
                // the content through unchanged. Without rethrow, mContent is returned; it is null
                // if the failure came before the buffer was allocated.
                CipherVersion = 1;
                UsesSupportedEncryption = false;
                if (rethrow)
                {
                    throw;
                }
                // A missing file logs only its message; other errors log the full exception.
                Logger.Log("Error: " + (exc is FileNotFoundException ? exc.Message : exc.ToString()), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("EXIT: Load", Logger.Verbosity.DEFAULT);
            }

            return mContent;
        }

        /// <summary>
        /// Decrypts file content
        /// </summary>
        /// <param name="rethrow">affects outside exceptions, when true exceptions are thrown up the stack</param>
        /// <param name="keyOffset">0 for standard key, 1 for alternate key (0 by default)</param>
        /// <param name="options">encryption options object or null for default options</param>
        /// <returns>decrypted data</returns>
        protected byte[] DecryptContent_Internal(bool rethrow, int keyOffset = 0, DecryptionOptions options = null)
        {
            Logger.Log("Decrypt file with rethrow: " + rethrow + ", key offset: " + keyOffset, Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            byte[] output = null;

            try
            {
                // Loads on demand. If the load fails, mContent stays null and the method returns
                // null below.
                if (mContent == null)
                {
                    Logger.Log("Loading file content first", Logger.Verbosity.DEFAULT);
                    mContent = Load_Internal(rethrow);
                }
                if (mContent == null)
                {
                    Logger.Log("There is nothing to decrypt", Logger.Verbosity.DEFAULT);
                    return output;
                }

                if (UsesSupportedEncryption)
                {
                    Logger.Log("DECRYPT ... usesSupportedEncryption", Logger.Verbosity.DEFAULT);

                    if (DetectedEncryption == Encryption.TriDES)
                    {
                        // The key is taken from CipherVersion + keyOffset; for example, version 3
                        // with offset 1 uses key 4.
                        output = Util.Decrypt3DESCompoundToBytes(
                            System.Text.Encoding.UTF8.GetString(mContent),
                            Util.GetKeyForVersion(CipherVersion + keyOffset),
                            rethrow,
                            out RetCodes errorCode);

                        if (output != null)
                            Logger.Log("Encrypted input bytes: " + output.Length, Logger.Verbosity.DEFAULT);

                        // By default (null options) a 3DES file is rewritten as AES at once, and
                        // the version goes up by one because boolIsTriDESEncrypted is set; for
                        // example, 3DES version 2 becomes AES version 3. Exceptions from the
                        // rewrite reach the catch below.
                        if (options == null || options.UpgradeCipherAutomatically)
                        {
                            Logger.Log("Encrypt all stuff directly here with another (current) version", Logger.Verbosity.DEFAULT);
                            EncryptContent_Internal(output, CipherVersion, null, keyOffset);
                            // The next decrypt reloads the rewritten file, so the key matches its header.
                            mContent = null;
                        }
                    }
                    else if (DetectedEncryption == Encryption.AES)
                    {
                        // AES files are never rewritten here.
                        output = Util.DecryptAESCompoundString(
                            System.Text.Encoding.UTF8.GetString(mContent),
                            Util.GetKeyForVersion(CipherVersion + keyOffset),
                            rethrow,
                            out RetCodes errorCode);

                        if (output != null)
                            Logger.Log("Encrypted input bytes: " + output.Length, Logger.Verbosity.DEFAULT);
                    }
                }
                else
                {
                    Logger.Log("DECRYPT ... usesSupportedEncryption is false, bytes: " + mContent.Length, Logger.Verbosity.DEFAULT);
                    // Plain files, and files whose load failed, are returned byte for byte.
                    output = mContent;
                }
            }
            catch (Exception exc)
            {
                if (rethrow)
                {
                    throw;
                }
                Logger.Log("Error: " + exc.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {

                Logger.Unindent(1);
                Logger.Log("EXIT: Decrypt", Logger.Verbosity.DEFAULT);
            }
            return output;
        }

        /// <summary>
        /// Encrypts data and stores into the file.
        /// </summary>
        /// <param name="data">Data to be encrypted</param>
        /// <param name="cipherVersion">
        /// Version number to use with version+key pair. 
        /// Data is encrypted with key corresponding to the given version number and one version higher. 
        /// So, if you use number 2, data is encrypted with key used for version 2 and key used for version 3
        /// </param>
        /// <param name="onEncryptFailed">callback executed when encryption failed to return value to store in the place of encrypted content</param>
        /// <param name="keyOffset">0 for standard key, 1 for alternate key (0 by default)</param>
        /// <param name="options">encryption options object or null for default options</param>
        protected void EncryptContent_Internal(byte[] data, int cipherVersion, Func<string> onEncryptFailed, int keyOffset = 0, EncryptionOptions options = null)
        {
            Logger.Log("Encrypt file with version: " + cipherVersion + ", key offset: " + keyOffset, Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                // SaveAs is used only when it is non-empty; otherwise the source file is
                // overwritten.
                var dest = options != null && !Util.StringNullOrEmpty(options.SaveAs) ? options.SaveAs : mSrcFilePath;
                var target = dest;

                bool fileExists = File.Exists(dest);
                if (fileExists)
                {
                    // An existing target is written through a sibling temp file and replaced only
                    // after success; for example, "a.dat" is first written to
                    // "a.dat.zb_temp_enc.tmp".
                    dest = dest + ".zb_temp_enc.tmp";
                    Logger.Log("Encrypting to temporary file: " + Util.StringValueOrNullStr(dest), Logger.Verbosity.DEFAULT);
                }

                int version = cipherVersion;
                // Content that came from 3DES is written with the next version; for example, 2
                // becomes 3.
                if (boolIsTriDESEncrypted)
                {
                    Logger.Log("Was decrypted with 3DES, so upgrade to AES version", Logger.Verbosity.DEFAULT);
                    version++;
                }

                bool success = false;

                using (var destStream = new FileStream(dest, FileMode.Create, FileAccess.Write))
                {
                    // The key uses version + keyOffset, but only version is stored in the header,
                    // so the reader must pass the same offset; for example, version 3 with offset
                    // 1 uses key 4 and stores 3.
                    byte[] key = Util.GetKeyForVersion(version + keyOffset);
                    string encStr = key != null ?
                        Util.EncryptAESToCompoundString(Convert.ToBase64String(data), key, true, false, out RetCodes errorCode) :
                        null;

                    if (encStr != null)
                    {
                        // The header is written only when encryption produced text, so a failure
                        // result is stored without a header.
                        destStream.Write(ENC_VERSION_PREFIX_MAGIC_BYTES_AES, 0, ENC_VERSION_PREFIX_MAGIC_BYTES_AES.Length);
                        // The cast keeps the low 8 bits, so versions above 255 wrap; for example,
                        // 256 is stored as 0.
                        destStream.WriteByte((byte)version);
                    }

                    // The writer uses UTF-8 without a BOM, so the cipher text follows the version
                    // byte directly, as Load expects. Disposing the writer also closes destStream.
                    using (var writer = new StreamWriter(destStream))
                    {
                        if (encStr != null)
                        {
                            writer.Write(encStr);
                            // State changes only after a successful write, so a failed attempt
                            // keeps the previous version and the 3DES flag.
                            CipherVersion = version;
                            UsesSupportedEncryption = true;
                            boolIsTriDESEncrypted = false;
                            success = true;
                        }
                        else if (onEncryptFailed != null)
                        {
                            string failedContent = onEncryptFailed();
                            if (failedContent != null)
                            {
                                writer.Write(failedContent);
                                success = true;
                            }
                        }
                    }
                }

                if (success)
                {
                    // Null options hide the file, but a default EncryptionOptions has SetHidden
                    // false and does not.
                    if (options == null || options.SetHidden)
                    {
                        try
                        {
                            File.SetAttributes(dest, File.GetAttributes(dest) | FileAttributes.Hidden);
                        }
                        catch (Exception exc)
                        {
                            Logger.Log("Could not set attribute Hidden to file " + Util.StringValueOrNullStr(dest) + ". Error: " + exc.Message, Logger.Verbosity.DEFAULT);
                        }
                    }

                    // A failed move is only logged, and the temp file remains.
                    if (fileExists && !Util.Move(dest, target, 0))
                    {
                        Logger.Log("Error during moving file", Logger.Verbosity.DEFAULT);
                    }
                }
                else
                {
                    // After a failed write, whatever was written at dest is deleted. An existing
                    // target is untouched, because dest was the temp file in that case.
                    try
                    {
                        File.Delete(dest);
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error when deleting " + Util.StringValueOrNullStr(dest) + ". Error: " + e.Message, Logger.Verbosity.DEFAULT);
                    }
                }
            }
            finally
            {
                // There is no catch block, so exceptions reach the caller.
                Logger.Unindent(1);
                Logger.Log("EXIT: Encrypt", Logger.Verbosity.DEFAULT);
            }

        }
    }
}
