/*
 * Reads a text file that may start with one of two five-byte headers followed by a one-byte
 * version, and can rewrite it with the AES header. Load records the scheme, version and flags in
 * shared fields. DecryptContent reads those fields (calling Load first when no content is held)
 * and picks the 3DES or AES routine. EncryptContent writes new content and updates the same
 * fields. Content found under the TriDES header is decrypted and immediately saved again in AES
 * form one version higher. When the target already exists, the new data goes to a .tmp file that
 * is moved over the original.
 */
using LTD_Core;
using System;
using System.IO;
using System.Linq;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public class EncryptedStringFile
    {
        /// <summary>
        /// Target file, and the base of the .tmp name EncryptContent uses when this file already
        /// exists.
        /// </summary>
        private string Path;
        /// <summary>
        /// Set by Load from the header. DecryptContent chooses its decryption routine by this
        /// value.
        /// </summary>
        private DetectedEncryption mDetectedEncryption = DetectedEncryption.None;

        private int mVersion;

        public int Version
        {
            get => mVersion;
            private set => mVersion = value;
        }

        /// <summary>
        /// Load sets this true for the TriDES header and false for the AES header; the unencrypted
        /// branch and the catch leave it as it was.
        /// </summary>
        private bool mNeedsResaving;

        public bool NeedsResaving
        {
            get => mNeedsResaving;
            private set => mNeedsResaving = value;
        }

        private bool mIsEncrypted;

        public bool IsEncrypted
        {
            get => mIsEncrypted;
            private set => mIsEncrypted = value;
        }

        /// <summary>
        /// Text after the header and version byte, still encrypted when a header matched. It is
        /// null after a failed load and after the TriDES branch of DecryptContent, so the next
        /// DecryptContent call loads the file again.
        /// </summary>
        private string mContents = null;

        // 03 0f 0a 24 cc
        private static byte[] s_headerTriDES = new byte[] { 0x03, 0x0f, 0x0a, 0x24, 0xcc };
        // 04 10 0b 25 cd
        private static byte[] s_headerAES = new byte[] { 0x04, 0x10, 0x0b, 0x25, 0xcd };

        /// <summary>
        /// No file access happens here; Load or EncryptContent does the I/O.
        /// </summary>
        public EncryptedStringFile(string path)
        {
            Path = path;
        }
        // returns content loaded or null on fail
        public string Load(bool rethrow)
        {
            Logger.Log("ENCSTRINGFILE Loading file " + Path, Logger.Verbosity.DEFAULT);
            Logger.Indent();
            mContents = null;

            try
            {
                using (var reader = new FileStream(Path, FileMode.Open, FileAccess.Read))
                {
                    var header = new byte[s_headerTriDES.Length];

                    var bytesRead = reader.Read(header, 0, s_headerTriDES.Length);
                    Logger.DebugLog("Read " + bytesRead + " bytes, header: " + BitConverter.ToString(header));

                    // rozeznáme header
                    if (s_headerTriDES.SequenceEqual(header))
                    {
                        int version;

                        // The version is the single byte after the header, so it ranges from 0 to
                        // 255. End of file here throws into the catch below.
                        if ((version = reader.ReadByte()) == -1)
                            throw new Exception("Unable to read int(version) value");

                        Version = version;

                        Logger.Log("Loading encrypted (TriDES) file with version " + Version, Logger.Verbosity.DEFAULT);

                        IsEncrypted = true;

                        mDetectedEncryption = DetectedEncryption.TriDES;
                        // DecryptContent re-encrypts TriDES content at once, and EncryptContent
                        // then writes the version one higher.
                        NeedsResaving = true;
                    }
                    else if (s_headerAES.SequenceEqual(header))
                    {
                        int version;

                        if ((version = reader.ReadByte()) == -1)
                            throw new Exception("Unable to read int(version) value");

                        Version = version;

                        Logger.Log("Loading encrypted (AES) file with version " + Version, Logger.Verbosity.DEFAULT);

                        IsEncrypted = true;

                        mDetectedEncryption = DetectedEncryption.AES;
                        NeedsResaving = false;
                    }
                    else
                    {
                        // Plain files always report version 1.
                        Version = 1;
                        IsEncrypted = false;

                        Logger.Log("Loading non-encrypted file", Logger.Verbosity.DEFAULT);

                        mDetectedEncryption = DetectedEncryption.None;

                        // The probed five bytes belong to the text, so without the rewind they
                        // would be missing from the contents.
                        reader.Position = 0; // rewind reader back to start
                    }

                    // The reader starts at the stream's current position, so for encrypted files
                    // it reads only what follows the version byte. Disposing it also closes the
                    // FileStream.
                    using (var streamReader = new StreamReader(reader))
                    {
                        mContents = streamReader.ReadToEnd();
                        Logger.Log("Contents loaded", Logger.Verbosity.DEFAULT);
                    }
                }
            }
            catch (Exception ex)
            {

                // These are reset even when a header was already recognized. mDetectedEncryption
                // and NeedsResaving keep the values set before the failure.
                Version = 1;
                IsEncrypted = false;

                if (rethrow)
                {
                    throw;
                }
                else
                {
                    // A missing file logs only its message; any other exception logs its full text
                    // with stack trace.
                    Logger.Log("Exception loading contents: " + (ex is FileNotFoundException ? ex.Message : ex.ToString()), Logger.Verbosity.DEFAULT);
                }
            }
            finally
            {
                Logger.Unindent();
            }

            return mContents;
        }

        // dekrypt poskytnutý nebo načtený encrypted content a vrátí jako string nebo chybu
        public string DecryptContent(bool rethrow, int keyOffset = 0)
        {
            Logger.Log("ENCSTRINGFILE Decrypting content. rethrow = " + rethrow.ToString() + ", keyOffset = " + keyOffset, Logger.Verbosity.DEFAULT);
            Logger.Indent();
            string decrypted = null;

            try
            {
                if (string.IsNullOrEmpty(mContents))
                {
                    Logger.Log("Content not provided for decryptting, loading from file", Logger.Verbosity.DEFAULT);
                    // Load's own rethrow applies. Without it, a failed load leaves mContents null,
                    // and the branch below only logs.
                    mContents = Load(rethrow);
                }

                if (mContents != null)
                {
                    if (IsEncrypted)
                    {
                        Logger.Log("Decrypting encrypted content (" + Version + ")", Logger.Verbosity.DEFAULT);
                        if (mDetectedEncryption == DetectedEncryption.TriDES)
                        {
                            RetCodes retCode;
                            // retCode is not examined; only the returned string is passed on.
                            decrypted = Util.Decrypt3DES(mContents, Util.GetKeyForVersion(Version + keyOffset), false, rethrow, out retCode);
                            Logger.Log("Decryption DONE", Logger.Verbosity.DEFAULT);

                            // must save right away
                            EncryptContent(decrypted,
                               Version,
                               null,
                               keyOffset);
                            // Dropping the cached ciphertext makes the next DecryptContent call
                            // reload the file, which now carries the AES header when the save
                            // succeeded.
                            mContents = null;
                        }
                        else if (mDetectedEncryption == DetectedEncryption.AES)
                        {

                            RetCodes retCode;
                            decrypted = Util.DecryptAESToString(mContents, Util.GetKeyForVersion(Version + keyOffset), rethrow, out retCode);
                        }
                    }
                    else
                    {
                        Logger.Log(String.Format("Content not encrypted({0}), just returning", mContents.Length), Logger.Verbosity.DEFAULT);
                        decrypted = mContents;
                    }
                }
                else
                {
                    Logger.Log("Content unavailable", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ie)
            {
                // The finally still runs before the exception leaves, restoring the log
                // indentation.
                if (rethrow)
                    throw;
                Logger.Log("Exception decrypting content: " + ie.ToString(), Logger.Verbosity.DEFAULT);

            }
            finally
            {
                Logger.Unindent();
                Logger.Log("ENCSTRINGFILE Decrypted content DONE", Logger.Verbosity.DEFAULT);
            }

            return decrypted;
        }

        /// <summary>
        /// Writes the AES header, a version byte and the encrypted text. When no key is returned or
        /// encryption yields null, it writes onEncryptFailed's text with no header instead; when
        /// that text is also absent, it deletes the file it created. Exceptions are not caught
        /// here.
        /// </summary>
        public void EncryptContent(string data, int version, Func<string> onEncryptFailed, int keyOffset = 0)
        {
            Logger.Log(String.Format("ENCSTRINGFILE Encrypting content with version {0}", version), Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {

                var fileExists = File.Exists(Path);

                var fileToWrite = Path;

                if (fileExists)
                {
                    // Writing to a sibling file leaves the existing one untouched until the new
                    // content is complete.
                    fileToWrite += ".tmp";
                    Logger.Log("File exists, writing to temp file " + fileToWrite, Logger.Verbosity.DEFAULT);
                }

                var newVersion = version;

                // The key is looked up with the raised version, so the stored version byte and the
                // key always agree.
                if (NeedsResaving)
                {
                    Logger.Log("File reencryption needed, increasing version", Logger.Verbosity.DEFAULT);
                    newVersion++;
                }

                // b means encrypted data was written; fallbackWritten means the callback's text
                // was written.
                bool b = false, fallbackWritten = false;

                using (var writer = new FileStream(fileToWrite, FileMode.Create, FileAccess.Write))
                {
                    var key = Util.GetKeyForVersion(newVersion + keyOffset);
                    RetCodes retCode;
                    // Encryption is tried only when a key is returned. A null from either step
                    // leads to the fallback path.
                    string has256Data = (null != key) ? Util.EncryptAESToCompoundString(data, key, false, true, out retCode) : null;
                    if (has256Data != null)
                    {
                        writer.Write(s_headerAES, 0, s_headerAES.Length);
                        // Only the low byte is stored: version 256 is written as 0, and Load reads
                        // it back as 0.
                        writer.WriteByte((byte)newVersion);
                    }
                    // The header goes straight to the FileStream before the StreamWriter wraps it,
                    // so the header precedes the text. Disposing the writer flushes it and closes
                    // the stream.
                    using (var streamWriter = new StreamWriter(writer))
                    {
                        if (has256Data != null)
                        {
                            b = true;
                            streamWriter.Write(has256Data);
                        }
                        else if (onEncryptFailed != null)
                        {
                            // The callback runs only when encryption produced nothing. Its text
                            // has no header, so Load will treat the file as unencrypted version 1.
                            string fallbackContent = onEncryptFailed();

                            if (fallbackContent != null)
                            {
                                streamWriter.Write(fallbackContent);
                                fallbackWritten = true;
                            }
                        }
                    }
                }

                // encrypted data or a fallback was written, so if a temp file was used, we need to move it to its original destination
                if (b || fallbackWritten)
                {
                    try
                    {
                        // Hiding the file is best effort. A failure is logged and does not stop
                        // the move.
                        File.SetAttributes(fileToWrite, File.GetAttributes(fileToWrite) | FileAttributes.Hidden);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("Failed to hide file " + fileToWrite + "(ignored): " + ex.Message, Logger.Verbosity.DEFAULT);
                    }


                    // When the target already existed, the data went to the .tmp file first, and
                    // only encrypted data or a fallback is moved over the original. A new file is
                    // written directly to Path, so it needs no move.
                    if (fileExists && !Util.Move(fileToWrite, Path, MoveOptions.None))
                    {
                        // After a failed move, Version, IsEncrypted and NeedsResaving keep their
                        // previous values.
                        Logger.Log("Failed to move file.", Logger.Verbosity.DEFAULT);
                    }
                    else if (b)
                    {
                        // Version, IsEncrypted and NeedsResaving change only when encrypted
                        // data was actually written and is in place at Path.
                        Version = newVersion;
                        IsEncrypted = true;
                        NeedsResaving = false;
                    }
                }
                else // we should remove the temp file that was to be created or left over from last time
                {
                    try
                    {
                        // A file written with neither encrypted data nor a fallback is deleted,
                        // and that includes Path itself when no earlier file existed.
                        File.Delete(fileToWrite);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("Failed to delete file " + fileToWrite + ": " + ex.Message + " (ignored)", Logger.Verbosity.DEFAULT);
                    }
                }
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("ENCSTRINGFILE Encrypting content DONE", Logger.Verbosity.DEFAULT);
            }

        }
        /// <summary>
        /// None also covers files whose first bytes match neither header.
        /// </summary>
        private enum DetectedEncryption
        {
            None, TriDES, AES
        }
    }
}
