/*
 * Models one message attachment and, when given a target directory, places its content in a file
 * there. The first constructor reads name, metadata type and file name from an XML element, then
 * writes the file from Base64 data or inline XML, or moves an existing file named in the element.
 * The second constructor only works out where a cached file for the attachment lives. Both call
 * BuildFilePath, which depends on FileName, so FileName is always assigned before it. FileSize is
 * read from disk afterwards and stays zero when the file cannot be inspected.
 */
namespace App.Signing
{
    using QuameLor.Core.Logging;
    using System;
    using System.IO;
    using System.Xml;

    public class Attachment
    {
        #region Fields

        public string Name;
        public QuameLor.ISDS.ISDSFileMetaType DmFileMetaType;
        public string FileName;
        private int attachmentIndex;
        public string FilePath;
        public string Description;
        public long FileSize;

        #endregion

        #region Constructors

        // Constructor from ISDSDocument XmlElement + Locator to temp folder (used during getting MessageData with attachments)
        public Attachment(
            XmlElement element,
            string directory,
            int index)
        {
            #region // Constructor from ISDSDocument XmlElement + Locator to temp folder

            // With a null element the object keeps every field at its default value.
            if (element == null)
                return;

            Name = element.GetAttribute(StringTable.GetString2(332305));
            // The metadata type is parsed case-insensitively outside the try block, so a missing
            // or unknown attribute value makes Enum.Parse throw out of the constructor instead of
            // being logged.
            DmFileMetaType = (QuameLor.ISDS.ISDSFileMetaType)Enum.Parse(
                typeof(QuameLor.ISDS.ISDSFileMetaType),
                element.GetAttribute(StringTable.GetString2(324749)),
                true);
            FileName = element.GetAttribute(StringTable.GetString2(311668));
            AttachmentIndex = index;

            if (!string.IsNullOrEmpty(directory))
            {
                try
                {
                    // A first child that is not an element makes this cast throw, and the outer
                    // catch turns that into a logged error with FilePath left null.
                    var content = (XmlElement)element.FirstChild;
                    if (content != null)
                    {
                        if (!string.IsNullOrEmpty(content.LocalName))
                        {
                            // The path is built once and shared by whichever branch matches; when
                            // BuildFilePath fails it returns null.
                            string fileName = BuildFilePath(directory, index);

                            if (content.LocalName.Equals(StringTable.GetString2(311791)))
                            {
                                File.WriteAllBytes(fileName, Convert.FromBase64String(element.InnerText));
                            }
                            else if (content.LocalName.Equals(StringTable.GetString2(332326)))
                            {
                                File.WriteAllText(fileName, content.InnerXml);
                            }
                            else if (content.LocalName.Equals(StringTable.GetString2(332351)))
                            {
                                bool moved = QuameLor.Core.Util.Move(content.InnerText, fileName, 0);
                            }

                            // FilePath is assigned even when the child name matched none of the
                            // three cases, in which case nothing is written here and the size
                            // reflects whatever file, if any, already sits at that path.
                            FilePath = fileName;
                            try
                            {
                                FileSize = new FileInfo(FilePath).Length;
                            }
                            catch (Exception) { /* ok will stay zero */ }
                        }
                    }
                }
                catch (Exception e)
                {
                    // FilePath is logged before being cleared, so the message is empty when the
                    // failure came before it was set.
                    Logger.Log(StringTable.GetString2(332404) + FilePath + StringTable.GetString2(6952) + e.ToString());
                    FilePath = null;
                }
            }

            #endregion
        }

        // Transfer from temporary storage to separate file in cache
        public Attachment(
            string fileName,
            string name,
            string directory,
            int index)
        {
            #region // Transfer from temporary storage to separate file in cache

            try
            {
                Name = name;
                FileName = fileName;
                AttachmentIndex = index;

                if (!string.IsNullOrEmpty(directory))
                {
                    // The cache file number is one more than the index, so index 0 maps to file 1.
                    var fileNumber = (index + 1);
                    FilePath = BuildFilePath(directory, fileNumber);
                }

                try
                {
                    // With no directory FilePath is still null, the FileInfo constructor throws
                    // and FileSize stays zero.
                    FileSize = new FileInfo(FilePath).Length;
                }
                catch (Exception) { /* ok will stay zero */ }
            }
            catch (Exception e)
            {
                Logger.Log(StringTable.GetString2(332404) + FilePath + StringTable.GetString2(6952) + e.ToString());
                FilePath = null;
            }
            #endregion
        }

        #endregion

        #region Properties

        public int AttachmentIndex
        {
            get
            {
                #region // AttachmentIndex

                return attachmentIndex;

                #endregion
            }
            private set
            {
                #region // AttachmentIndex

                attachmentIndex = value;

                #endregion
            }
        }

        #endregion

        #region Methods

        #region Generator Reconstructed

        /// <summary>
        /// Returns the formatted directory and index prefix followed by the file name, shortening
        /// the name so that prefix, name and extension fit in 255 characters. For example, a
        /// 40-character prefix and a 4-character extension allow 211 name characters, so a
        /// 300-character name keeps its first 211 characters plus the extension. Math.Max keeps the
        /// limit at least 1, so Substring never gets a negative length when the prefix alone is
        /// very long. Any exception is logged and null is returned.
        /// </summary>
        private string BuildFilePath(string directory, int index)
        {
            #region // Cutting fname, extracting extension

            Logger.Log(string.Format(StringTable.GetString2(331914), directory, index, FileName));
            Logger.Indent();

            string fileName = null;
            string fileDescrOut;
            try
            {
                string baseFileName = Path.GetFileName(FileName ?? string.Empty);
                string fileDescrInSlice = QuameLor.Core.Util.ExtractFileName(baseFileName, false, "");
                var fileExtension = QuameLor.Core.Util.ExtractExtension(baseFileName, true);

                string fileDescrOutPrefix = string.Format(StringTable.GetString2(331993), directory, index);
                Logger.Log(StringTable.GetString2(332016) + fileDescrOutPrefix + StringTable.GetString2(3478));

                // Allow sufficent room within the file system constraint
                int fnameCharMaxAllowed = Math.Max(1, (255 - fileDescrOutPrefix.Length - fileExtension.Length));
                Logger.Log(string.Format(StringTable.GetString2(332041), fnameCharMaxAllowed));

                // The comparison uses the name without its extension, but the untruncated branch
                // keeps the whole base name, extension included.
                if (fnameCharMaxAllowed >= fileDescrInSlice.Length)
                {
                    fileDescrOut = baseFileName;
                }
                else
                {
                    Logger.Log(string.Format(StringTable.GetString2(332120), fileDescrInSlice.Length));
                    fileDescrOut = fileDescrInSlice.Substring(0, fnameCharMaxAllowed) + fileExtension;
                    Logger.Log(StringTable.GetString2(332235) + fileDescrOut + StringTable.GetString2(3478));
                }

                fileName = fileDescrOutPrefix + fileDescrOut;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(9841) + ex);
            }
            finally
            {
                // Unindent runs in finally so the logger's indentation stays balanced with the
                // Indent above on both success and failure.
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(332264) + QuameLor.Core.Util.StringValueOrNullStr(fileName) + StringTable.GetString2(2623));
            }

            return fileName;
            #endregion
        }

        #endregion

        /// <summary>
        /// Plain concatenation, so the directory must already end with a path separator for the
        /// result to point inside it.
        /// </summary>
        private string CombineWithFileName(string directory)
        {
            return directory + Path.GetFileName(FileName ?? string.Empty);
        }

        #endregion
    }
}
