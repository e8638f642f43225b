/*
 * Checks a ZIP file against acceptance limits and records the first limit it breaks as a
 * user-facing Error message. The constructor does all the work: it reads registry settings, opens
 * the archive, and decides whether it is a SIP package. It then walks the directory tree with
 * GetDirData, which fills the counters and flags that the public read-only properties expose. The
 * SIP check must run before the walk because SIP packages skip the nested-ZIP and file-type
 * checks. Exceptions are logged rather than thrown, so callers always get an object back.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Xml;
using QuameLor.Core;
using QuameLor.Core.Constants;
using QuameLor.Core.DigitalSignaturePool;
using QuameLor.Core.Exceptions;
using QuameLor.Core.Structs;
using QuameLor.General.Core.FormsUtil;
using QuameLor.ISignToolCOM;
using QuameLor.ISignToolCOM.Xml;
using QuameLor.ISignToolCOM.Xml.Containers;
using QuameLor.NoDlls.Core.CRL;
using QuameLor.NoDlls.Core.ZFO;
using QuameLor.NoDlls.Core.ZIP;
using QuameLor.NoDlls.Core.ZIP.SIP;
using QuameLor.XAdES;
using SBArcBase;
using SBArcZip;
using SBCustomCertStorage;
using SBMessages;
using SBPDF;
using SBRadix64;
using SignerOCX.Core;

namespace DocumentSigning
{
    public class ZipPackageInspector
    {
        public int Files {
            get { return files; }
            private set { files = value; }
        }

        public int Items {
            get { return items; }
            private set { items = value; }
        }

        public bool Encrypted {
            get { return encrypted; }
            private set { encrypted = value; }
        }

        public bool Split {
            get { return split; }
            private set { split = value; }
        }

        public bool NestedZIPFound {
            get { return nestedZipFound; }
            private set { nestedZipFound = value; }
        }

        public string UnsupportedFile {
            get { return unsupportedFile; }
            private set { unsupportedFile = value; }
        }

        public ulong UncompressedSize {
            get { return uncompressedSize; }
            private set { uncompressedSize = value; }
        }

        public string Error {
            get { return error; }
            private set { error = value; }
        }

        /// <summary>
        /// Also true when the registry disables the checks, when no limit is hit, or when an
        /// exception ends the constructor early.
        /// </summary>
        public bool HasNoError {
            get { return String.IsNullOrEmpty(Error); }
        }

        public bool IsSIP {
            get { return isSip; }
            private set { isSip = value; }
        }

        private int files;
        private int items;
        private bool encrypted;
        private bool split;
        private bool nestedZipFound;
        private string unsupportedFile;
        private ulong uncompressedSize;
        private string error;
        private bool isSip;

        public ZipPackageInspector(string path) {
            Logger.Log("ZipPackageInspector BEGIN: \"" + Util.StringOrEmpty(path) + "\"", Logger.Verbosity.Debug);
            Logger.Indent(1);

            try {
                if (String.IsNullOrEmpty(path)) {
                    Logger.Log("Invalid path!", Logger.Verbosity.Debug);
                    throw new ArgumentNullException();
                }

                // The machine-level value wins; the user-level key is read only when the machine
                // value is missing (-1).
                int regValue = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "LengthOfText", -1, false);
                if (regValue == -1) {
                    regValue = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "LengthOfText", -1, false);
                }

                // Zero skips every check, leaving every counter and flag at its default.
                if (regValue == 0) {
                    Logger.Log("ZipPackageInspector - ZIP warning checks disabled by registry", Logger.Verbosity.Debug);
                    return;
                }

                using (TElZipReader reader = new TElZipReader()) {
                    reader.IgnoreArchiveErrors = false;
                    reader.Open(path, true);

                    // Must run before GetDirData, which reads IsSIP to decide whether to check
                    // extensions and nested ZIPs.
                    IsSIP = IsSipPackage(reader, Util.ExtractFileName(path, false, ""));
                    Logger.Log(String.Format("ZipPackageInspector - IsSIP = {0}", IsSIP), Logger.Verbosity.Debug);

                    GetDirData(reader.Directory);

                    // Only one message is kept, in this priority order: encryption, split archive,
                    // item count, file count, uncompressed size, then nested ZIP; UnsupportedFile
                    // never becomes Error and is exposed only through its property.
                    if (Encrypted) {
                        Logger.Log("ZipPackageInspector - Encrypted ZIP", Logger.Verbosity.Debug);
                        Error = ErrorMessages.Error_ZIP_Encrypted;
                    }
                    else if (Split) {
                        Logger.Log("ZipPackageInspector - Split ZIP", Logger.Verbosity.Debug);
                        Error = ErrorMessages.Error_ZIP_Split;
                    }
                    else if (Items > 1000) {
                        Logger.Log(String.Format("ZipPackageInspector - ZIP Item limit exceeded ({0})", 1000), Logger.Verbosity.Debug);
                        Error = string.Format(ErrorMessages.Error_ZIP_ItemLimitExceeded, 1000);
                    }
                    else if (Files > 1000) {
                        Logger.Log(String.Format("ZipPackageInspector - ZIP File limit exceeded ({0})", 1000), Logger.Verbosity.Debug);
                        Error = string.Format(ErrorMessages.Error_ZIP_FileLimitExceeded, 1000);
                    }
                    else if (UncompressedSize > 3221225472ul) {
                        Logger.Log("ZipPackageInspector - ZIP Uncompressed limit exceeded (3GB)", Logger.Verbosity.Debug);
                        Error = String.Format(ErrorMessages.Error_ZIP_UncompressedLimitExceeded, 3);
                    }
                    else if (NestedZIPFound) {
                        Logger.Log("ZipPackageInspector - Nested ZIP found", Logger.Verbosity.Debug);
                        Error = ErrorMessages.Error_ZIP_Nested;
                    }
                }
            }
            catch (Exception ex) {
                Logger.Log(String.Format("ZipPackageInspector {0}", ex), Logger.Verbosity.Debug);
            }
            finally {
                Logger.Unindent(1);
                Logger.Log("ZipPackageInspector END", Logger.Verbosity.Debug);
            }
        }

        /// <summary>
        /// Recursive walk that adds to the counters across all levels; each break leaves only the
        /// current directory level, so parent levels keep iterating and may go on counting.
        /// </summary>
        private void GetDirData(TElZipArchiveDirectoryEntry directory) {
            if (directory == null) return;

            for (int i = 0; i < directory.EntriesCount; i++) {
                try {
                    TElZipArchiveDirectoryEntry entry = directory.get_Entries(i);

                    // Counts every entry, directories included; the 1001st entry raises Items to
                    // 1001 and stops this level.
                    Items++;
                    if (Items > 1000) {
                        break;
                    }

                    if (entry.Encrypted) {
                        Encrypted = true;
                        break;
                    }

                    if (entry.DiskNumberStart > 0) {
                        Split = true;
                        break;
                    }

                    if (entry.IsDirectory) {
                        GetDirData(entry);
                    } else {
                        Files++;
                        if (Files > 1000) {
                            break;
                        }

                        // Adds the entry's FileSize before the check, so the total that crossed
                        // the limit stays in UncompressedSize.
                        UncompressedSize += entry.FileSize;
                        if (UncompressedSize > 3221225472ul) {
                            break;
                        }

                        // SIP packages are exempt from the nested-ZIP and file-type checks.
                        if (!IsSIP) {
                            string fileExtension = Util.ExtractExtension(entry.FileName, false).ToLower();

                            NestedZIPFound |= ".zip".Equals(fileExtension);
                            if (NestedZIPFound) {
                                break;
                            }

                            // The first entry whose extension has no known file format is
                            // recorded, and scanning of this level stops.
                            if (MimeTypes.GetFileFormatFromExtension(fileExtension) == null) {
                                UnsupportedFile = entry.FileName;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    // A failing entry is logged and skipped, and the loop goes on to the next one.
                    Logger.Log("GetDirData: " + ex, Logger.Verbosity.Debug);
                }
            }
        }

        /// <summary>
        /// Finds one candidate XML entry and checks its content: the entry is either a signed file
        /// of the expected name inside a top-level folder named like the archive, or else the only
        /// top-level XML file. Any exception gives false.
        /// </summary>
        private bool IsSipPackage(TElZipReader reader, string prefix) {
            TElZipArchiveDirectoryEntry dataEntry = null;

            try {
                List<TElZipArchiveDirectoryEntry> list = new List<TElZipArchiveDirectoryEntry>();

                // The loop stops as soon as the named entry inside the matching folder is found;
                // only direct children of that folder are searched.
                for (int i = 0; i < reader.Directory.EntriesCount && dataEntry == null; i++) {
                    TElZipArchiveDirectoryEntry e = reader.Directory.get_Entries(i);
                    if (e.IsDirectory) {
                        if (prefix.Equals(e.FileName)) {
                            for (int j = 0; j < e.EntriesCount; j++) {
                                TElZipArchiveDirectoryEntry d = e.get_Entries(j);
                                if (!d.IsDirectory && Constants.Zip.SIP.S002Paths.SIGNED_FILE_NAME_PRO.Equals(d.FileName, StringComparison.OrdinalIgnoreCase)) {
                                    dataEntry = d;
                                    break;
                                }
                            }
                        }
                    } else if (Constants.FileFormats.ExtensionsAliases.xml.Equals(Util.ExtractExtension(e.FileName, false).ToLower())) {
                        list.Add(e);
                    }
                }

                // When the named entry is missing, the package qualifies only if exactly one
                // top-level .xml file exists; zero or two or more give false.
                if (dataEntry == null) {
                    if (list.Count == 1) {
                        dataEntry = list[0];
                    } else {
                        return false;
                    }
                }

                string content = null;
                using (MemoryStream ms = new MemoryStream()) {
                    dataEntry.ExtractionStream = ms;

                    reader.Extract(dataEntry, "");

                    ms.Position = 0;
                    using (StreamReader sr = new StreamReader(ms)) {
                        content = sr.ReadToEnd();
                    }
                }

                // This cheap text check rejects content without the namespace before any XML
                // parsing is done.
                if (content == null || !content.Contains(DefVals.R_NS_S002)) {
                    return false;
                }

                string aliasName = DefVals.R_NS_S002;
                // The settings from CreateXMLInjectionPreventingSettings are used for parsing the
                // extracted, externally supplied XML.
                using (XmlReader xmlReader = XmlReader.Create(new StringReader(content), Util.CreateXMLInjectionPreventingSettings())) {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.Load(xmlReader);

                    // The namespace is passed as the namespace URI for the lookup;
                    // GetElementsByTagName matches descendants at any depth, not only direct
                    // children.
                    XmlNodeList xmlNodeList = xmlDocument.GetElementsByTagName(DefVals.element_SubRoot, aliasName);
                    if (Util.IsNullOrEmpty(xmlNodeList)) {
                        return false;
                    }

                    // Exactly one Signers element must exist under the first SubRoot, and exactly
                    // one Signer under that Signers.
                    xmlNodeList = ((XmlElement) xmlNodeList[0]).GetElementsByTagName(DefVals.element_Signers, aliasName);
                    if (xmlNodeList == null || xmlNodeList.Count != 1) {
                        return false;
                    }

                    xmlNodeList = ((XmlElement) xmlNodeList[0]).GetElementsByTagName(DefVals.element_Signer, aliasName);
                    return xmlNodeList != null && xmlNodeList.Count == 1;
                }
            }
            catch (Exception ex) {
                Logger.Log("IsSipPackage" + ex, Logger.Verbosity.Debug);
            }

            return false;
        }
    }
}
