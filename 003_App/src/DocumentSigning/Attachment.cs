/*
 * Holds one signed-document attachment and writes its content to a per-attachment temporary path.
 * The XML constructor reads the ID, file meta type and description attributes, then writes Base64
 * content, embedded XML or a moved external file to the path built by GetFullPath. The second
 * constructor only computes that path and reads the size of whatever file is already there.
 * GetFullPath derives the path from the temp folder, the index and the original file name,
 * trimming the name to fit a 255-character budget. A failed save leaves FilePath null.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core;
using QuameLor.ISDS;
using QuameLor.Properties;
using Signer.Core;

namespace DocumentSigning
{
    public class Attachment
    {
	    public string Name;
        public ISDSFileMetaType DmFileMetaType;
        public string OriginalFileName;
        /// <summary>
        /// Backing field for AttachmentIndex, set once by either constructor.
        /// </summary>
        int attachmentIndex;
        public string FilePath;
        public string MimeType;
        public long FileSize;

        public Attachment(XmlElement fileElement, string tempFolder, int index)
        {
            if (fileElement != null)
            {
                Name = fileElement.GetAttribute("ID");
                // Parsed case-insensitively outside the try, so a missing or unknown
                // DMFileMetaType value makes the constructor throw instead of logging.
                DmFileMetaType = (ISDSFileMetaType)Enum.Parse(typeof(ISDSFileMetaType), fileElement.GetAttribute("DMFileMetaType"), true);
                OriginalFileName = fileElement.GetAttribute("dmFileDescr");
                AttachmentIndex = index;

                if (!string.IsNullOrEmpty(tempFolder))
                {
                    try
                    {
                        // A first child that is not an element fails this cast; the outer catch
                        // then logs and leaves FilePath null.
                        XmlElement content = (XmlElement)fileElement.FirstChild;
                        if (content == null) return;
                        if (string.IsNullOrEmpty(content.LocalName)) return;

                        string fullPath = GetFullPath(tempFolder, index);

                        if (content.LocalName.Equals("dmEncodedContent"))
                        {
                            File.WriteAllBytes(fullPath, Convert.FromBase64String(fileElement.InnerText));
                        }
                        else if (content.LocalName.Equals("dmEmbeddedXML"))
                        {
                            File.WriteAllText(fullPath, content.InnerXml);
                        }
                        else if (content.LocalName.Equals("dmExternalContentLink"))
                        {
                            bool result = Util.Move(content.InnerText, fullPath);
                        }

                        // Assigned even when the child element matched none of the three content
                        // kinds, in which case nothing was written to this path.
                        FilePath = fullPath;

                        try
                        {
                            // FileSize stays 0 if the file cannot be read.
                            FileSize = new FileInfo(FilePath).Length;
                        }
                        catch (Exception) { }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("ERROR: Multi-file, unable to save to " + FilePath + ": " + ex.ToString());
                        FilePath = null;
                    }
                }
            }
        }

        public Attachment(string originalFileName, string name, string tempFolder, int index)
        {
            try
            {
                Name = name;
                OriginalFileName = originalFileName;
                AttachmentIndex = index;
                if (!string.IsNullOrEmpty(tempFolder))
                {
                    // Uses index + 1 for the folder suffix, unlike the XML constructor; with an
                    // empty tempFolder FilePath stays null, and the size lookup below throws and
                    // is swallowed.
                    FilePath = GetFullPath(tempFolder, index + 1);
                }
                try
                {
                    FileSize = new FileInfo(FilePath).Length;
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
                Logger.Log("ERROR: Multi-file, unable to save to " + FilePath + ": " + ex.ToString());
                FilePath = null;
            }
        }


        public int AttachmentIndex
        {
            get { return attachmentIndex; }
            private set { attachmentIndex = value; }
        }

        private string GetFullPath(string tempFolder, int fileIndex)
        {
            Logger.Log(string.Format("GetFullPath(\"{0}\",{1}), FileDescr={2}", tempFolder, fileIndex, OriginalFileName));
            Logger.Indent();
            string path = null;
            try
            {
                string fileDescr = Path.GetFileName(OriginalFileName ?? string.Empty);
                string filename = Util.ExtractFileName(fileDescr, false, "");
                string extension = Util.ExtractExtension(fileDescr, true);
                string folder = string.Format("{0}-{1}", tempFolder, fileIndex);
                Logger.Log("Directory path=" + folder);

                // Example: a 200-character folder and a 4-character extension leave 51 characters
                // for the name; the floor of 1 keeps Substring valid when the folder alone is too
                // long.
                int availableChars = Math.Max(1, 255 - folder.Length - extension.Length);
                Logger.Log(string.Format("Available chars for filename:{0}", availableChars));

                string filename2;
                if (availableChars >= filename.Length)
                {
                    // The name fits, so the original description is kept unchanged.
                    filename2 = fileDescr;
                }
                else
                {
                    // trim name to availableChars length
                    Logger.Log(string.Format("Trimming name to available length ({0})", filename.Length));
                    filename2 = filename.Substring(0, availableChars) + extension;
                    Logger.Log("new name:" + filename2);

                }

                // The file name is appended to the folder string directly, with no separator added
                // here.
                path = folder + filename2;
            }
            catch (Exception exc)
            {
                // On error, path stays null and is returned as null.
                Logger.Log("ERROR:" + exc);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("FullPath=" + Util.StringValueOrNullStr(path));
            }
            return path;
        }

        private string GetOriginalFullPath(string tempFolder)
        {
            return tempFolder + Path.GetFileName(OriginalFileName ?? string.Empty);
        }
    }


}
