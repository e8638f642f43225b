using System;
using System.IO;
using System.Net;
using System.Web;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Collections;

namespace Dalvavia
{
    /// <summary>
    /// Class for access to IO files - temporary or static.
    /// </summary>
    [XmlSchemaProvider("GetBase64BinarySchemaName")]
    public class IOFile : IXmlSerializable, IDisposable
    {
        /// <summary>
        /// Hashtable for keeping track of failed files; used in Clean()
        /// </summary>
        public static Hashtable FailedFiles = new Hashtable();
        /// <summary>
        /// LogID on object initialization for the correct logging in Clean()
        /// </summary>
        internal string LogId;

        public string PreferedExtension = "pdf";
        internal string PreferedFileName { set; get; }

        /// <summary>
        /// Represents information from which the IOFile was initialized
        /// </summary>
        public enum FileSource
        {
            Null,       // Path == null
            File,       // Path != null
            Memory,     // Data != null
            WebPage,    // WebPage != null
            URL         // URL != null
        }
        internal FileSource _Source;

        private bool fileIsTemporary;
        private string TempDir;
        internal string _Path;
        internal string _PathURL;
        internal Byte[] _Data;

        /// <summary>
        /// Constructor setting output format for objects returned from methods, such as 
        /// HTLMToPDF (=> returns pdf file).Tempory = true indicates files are supposed to
        /// be deleted on Dispose/Clean().
        /// </summary>
        /// <param name="PreferedStorageType">the extension of the resulting file</param>
        /// <param name="temporary">true indicates the file is deleted after use, false indicates the 
        /// file remains on the local disc for future use</param>
        public IOFile(FileSource PreferedStorageType, bool temporary = false)
        {
            //always create an IOFile with the calling thread's current LogID. This will be used in Clean()
            LogId = Utils.LogID;
            fileIsTemporary = temporary;
            _Path = null;
            _Data = null;
            _Source = PreferedStorageType;
        }
        /// <summary>
        /// Constructor initializing IOFile with a file from the disk.
        /// </summary>
        /// <param name="FilePath">Full path to the file. If FilePath starts with "URL:" it
        /// is initialized as WebPage.</param>
        public IOFile(string FilePath)
        {
            //always create an IOFile with the calling thread's current LogID. This will be used in Clean()
            LogId = Utils.LogID;
            if (string.IsNullOrEmpty(FilePath))
            {
                _Path = null;
                _Source = FileSource.Null;
            }
            else
            {
                if (FilePath.StartsWith("URL:"))
                {
                    _Path = FilePath.Substring(4);
                    _Source = FileSource.WebPage;
                }
                else
                {
                    _Source = FileSource.File;
                    Path = FilePath; // to get the maximum path checked
                }
            }
        }
        /// <summary>
        /// Constructor initializing IOFile with a byte array.
        /// </summary>
        /// <param name="FileData">Binary data stored in the array.</param>
        public IOFile(byte[] FileData)
        {
            //always create an IOFile with the calling thread's current LogID. This will be used in Clean()
            LogId = Utils.LogID;
            _Data = FileData;
            _Source = FileSource.Memory;
        }

        /// <summary>
        /// Constructor initializing IOFile with a byte array and preffered file name.
        /// </summary>
        /// <param name="FileData">Binary data stored in the array.</param>
        /// <param name="FileName">Preffered name used when user is prompted to save the file</param>
        public IOFile(byte[] FileData, string FileName)
        {
            //always create an IOFile with the calling thread's current LogID. This will be used in Clean()
            LogId = Utils.LogID;
            if (FileName != null && FileName.StartsWith("URL:"))
            {
                _Path = FileName.Substring(4);
                _Source = FileSource.WebPage;
            }
            else
            {
                _Data = FileData;
                PreferedFileName = FileName != null ? FileName : "FileName_not_specified";
                _Source = FileSource.Memory;
            }
        }
        /// <summary>
        /// Constructor initalizing IOFile with a preffered file name.
        /// </summary>
        /// <param name="FileURL">The URL the file will be initialized from</param>
        /// <param name="FileName">Preffered name used when user is prompted to save the file</param>
        public IOFile(string FileURL, string FileName)
        {
            //always create an IOFile with the calling thread's current LogID. This will be used in Clean()
            LogId = Utils.LogID;
            _Source = FileSource.URL;
            _Path = "";
            _PathURL = FileURL;
            PreferedFileName = FileName;
        }
        /// <summary>
        /// Destructor - invokes Clean method
        /// </summary>
        ~IOFile()
        {
            Clean();
        }

        /// <summary>
        /// Returns true if the IOFile is empty - there are no data available
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (_Source == FileSource.Null)
                    return true;
                if (_Source == FileSource.Memory && (_Data == null || _Data.Length == 0))
                    return true;
                if (_Source == FileSource.URL || _Source == FileSource.WebPage)
                {
                    if (string.IsNullOrEmpty(_Path) && (_Source == FileSource.WebPage || string.IsNullOrEmpty(_PathURL))) return true;
                }
                if (_Source == FileSource.File && string.IsNullOrEmpty(_Path))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Disposes/Cleans the object - deletes temporary files
        /// </summary>
        void IDisposable.Dispose()
        {
            Clean();
        }

        /// <summary>
        /// Always should be called on finish to ensure deletion of temporary files and to prevent
        /// leaking memory (if the object is not properly disposed, because it is referenced from
        /// a thread, which is not invalidated after use.
        /// </summary>
        public void Clean()
        {
            //Save and change the current LogID to keep the right one. 
            //Might be changed, if Clean() is called from a different thread, than all the other methods
            //(typically by .NET Garbage Collector)
            string currentLogID = "";
            bool changeLogID = false;
            if (!string.IsNullOrEmpty(LogId) && Utils.LogID != LogId)
            {
                currentLogID = Utils.LogID;
                Utils.LogID = LogId;
                changeLogID = true;
            }
            if (_Data != null) _Data = null;
            // delete the temporary file
            try
            {
                if (_Source != FileSource.WebPage && !string.IsNullOrEmpty(_Path) && fileIsTemporary)
                {
                    Utils.Log("IOFile Clean - deleting file '{0}'", _Path);
                    File.Delete(_Path);
                    //delete also empty directories above it inside the temporary path
                    DirectoryInfo parentDir = Directory.GetParent(_Path);
                    while (parentDir.FullName.Length > Utils.GetTempPath().Length &&
                           parentDir.GetDirectories().Length == 0 &&
                           parentDir.GetFiles().Length == 0)
                    {
                        string deleteDir = parentDir.FullName;
                        parentDir = parentDir.Parent;
                        Directory.Delete(deleteDir);
                    }
                }
            }
            catch (Exception e)
            {
                Utils.Log(Utils.LogLevels.Error, "IOFile File.Delete({0}) exception: {1}", _Path, e.ToString());
                //Add the offending path to FailedFiles so that it can be removed later on application restart
                try
                {
                    if (!FailedFiles.Contains(_Path))
                    {
                        Utils.Log("Adding path {0} to FailedFiles table", _Path);
                        FailedFiles.Add(_Path, _Path);
                    }
                    else
                    {
                        Utils.Log("Path {0} already in FailedFiles", _Path);
                    }
                }
                catch (Exception ee)
                {
                    Utils.Log(Utils.LogLevels.Error, "FailedFiles.Add failed with {0}", ee.ToString());
                }
            }
            finally
            {
                //file was deleted -> it's no longer temporary, otherwise no matter, prevents doubled error log
                fileIsTemporary = false;
                _Path = null;
            }
            try
            {
                if (TempDir != null)
                {
                    if (Directory.Exists(TempDir))
                    {
                        Utils.Log("IOFile Clean - deleting directory '{0}'", TempDir);
                        Directory.Delete(TempDir, true);
                    }
                    TempDir = null;
                }
            }
            catch (Exception e)
            {
                Utils.Log(Utils.LogLevels.Error, "IOFile Directory.Delete({0}) exception: {1}", TempDir, e.ToString());
            }
            if (changeLogID)
            {
                Utils.LogID = currentLogID;
            }
        }

        /// <summary>
        /// Returns information from which the IOFile was initialized
        /// </summary>
        public FileSource Source { get { return _Source; } }

        /// <summary>
        /// Returns true if the file is stored (is accessible) on the disk
        /// </summary>
        public bool IsFileOnDisk { get { return _Source == FileSource.File || _Source == FileSource.URL; } }

        /// <summary>
        /// Returns the URL if the IOFile is initialized from an URL or WebPage and the original URL was without
        /// the "URL:" prefix, otherwise returns empty string
        /// </summary>
        public string URL { get { switch (_Source) { case FileSource.WebPage: return _Path; case FileSource.URL: return _PathURL; } return ""; } }

        //the _MAX_PATH_IOFILE should be read from the cfg file only once
        private static int _MAX_PATH_IOFILE = -1;

        private int MAX_PATH_IOFILE
        {
            get
            {
                if (_MAX_PATH_IOFILE < 0)
                { _MAX_PATH_IOFILE = Configuration.GetInt("MaxTempPathLen", 210); }
                return _MAX_PATH_IOFILE;
            }
        }

        private string FixPathLength(string InputPath)
        {
            string _Path = InputPath;
            if (!string.IsNullOrEmpty(_Path) && _Path.Length > MAX_PATH_IOFILE)
            {
                //the input _Path is too long, we cannot create the asked: full file name
                //let's create the name in two steps
                //step 1: make (and remember!) a new directory on temporary path
                if (string.IsNullOrEmpty(TempDir))
                    TempDir = Utils.GetTempSubDir();
                string _Ext = System.IO.Path.GetExtension(_Path);
                string _FileName = System.IO.Path.GetFileNameWithoutExtension(_Path);
                //step 2: check the lengths
                if (MAX_PATH_IOFILE - _Ext.Length - TempDir.Length < 0)
                {
                    throw new PathTooLongException("Cannot create IOFile, directory path too long: " + TempDir);
                }
                int MaxLen = Math.Min(_FileName.Length, (MAX_PATH_IOFILE - _Ext.Length - TempDir.Length));
                _FileName = _FileName.Substring(0, MaxLen).Trim();
                //step3: put things together
                _Path = TempDir + _FileName + _Ext;
                Utils.Log("Fixed longpath from {0} to {1} chars: '{2}'", InputPath.Length, _Path.Length, _Path);
            }
            return _Path;
        }

        internal string CreateTempPath()
        {
            if (_Path == null || _Path == "")
            {
                Utils.Log("IOFile path is null, creating temp path");
                FileIsTemporary = true;
                string ext = string.IsNullOrEmpty(PreferedFileName) ? PreferedExtension : System.IO.Path.GetExtension(PreferedFileName);
                _Path = Utils.GetTempFileName("io", string.IsNullOrEmpty(ext)  ? ".tmp" : ext);
                _Path = FixPathLength(_Path);
            }
            return _Path;
        }
        /// <summary>
        /// Returns path to file. Data in memory or downloaded from URL are saved to that file.
        /// </summary>
        public string Path
        {
            get
            {
                //create path from memory store 
                if (_Path == null || _Path == "")
                {
                    CreateTempPath();
                    if (_Data != null && _Data.Length > 0)
                    {
                        if (!SaveData(_Data, _Path))
                        {
                            _Path = null;
                            throw new IOException("Cannot save data to temporary file");
                        }
                    }
                    else
                        if (_Source == FileSource.URL)
                    {
                        // only download if the file does not exist!
                        if (_Path == null || !File.Exists(_Path) || new FileInfo(_Path).Length == 0)
                            Download(_PathURL, _Path);
                    }
                    _Source = FileSource.File;
                    _Data = null;
                    Utils.Log("IOFile Path = '{0}', Data.Length = {1}", _Path, _Data != null ? _Data.Length : 0);
                }
                return _Path;
            }
            set
            {
                Clean();
                if (null == value) _Path = value;
                //at least change _Source to File
                _Source = FileSource.File;
                if (null != value)
                    if (value.StartsWith("URL:"))
                    {
                        _Path = value.Substring(4);
                        _Source = FileSource.WebPage;
                    }
                    else if (value.StartsWith("Base64:"))
                {
                    _Data = Convert.FromBase64String(value.Substring(7));
                    _Source = FileSource.Memory;
                }
                else
                {
                    _Path = FixPathLength(value);
                    if (_Path != value && File.Exists(value))
                    {
                        File.Copy(value, _Path, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns data of internally stored file.
        /// </summary>
        public byte[] Data
        {
            get
            {
                BinaryReader reader = null;
                try
                {
                    if (_Source == FileSource.URL)
                    {
                        if (_Path == null || !File.Exists(_Path))
                        {
                            Download(_PathURL, CreateTempPath());
                        }
                    }
                    if (_Source != FileSource.WebPage && _Path != null && _Path != "" && File.Exists(_Path))
                    {
                        Utils.Log("IOFile Path != null, reading bytes from '{0}'", _Path);
                        reader = new BinaryReader(File.Open(_Path, FileMode.Open, FileAccess.Read, FileShare.Read));

                        reader.BaseStream.Position = 0;
                        _Data = reader.ReadBytes(Convert.ToInt32(reader.BaseStream.Length));
                        Utils.Log("{0} B successfully read", (_Data != null ? _Data.Length.ToString() : "null"));
                    }
                }
                catch (Exception exc)
                {
                    Utils.Log(Utils.LogLevels.Error,
                        "IOFile BinaryReader exception: {0}", exc.ToString());
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
                return _Data;
            }
            set
            {
                Clean();
                _Source = FileSource.Memory;
                _Data = value;
            }
        }
        /// <summary>
        /// Returns the size (lenght) of internally stored file, in bytes.
        /// </summary>
        public long Size
        {
            get
            {
                try
                {
                    if (_Data != null)
                    {
                        //use cached data if available -> the fastest way
                        Utils.Log(Utils.LogLevels.Trace, "IOFile Size returning Data.Length = '{0}'", _Data.Length);
                        return _Data.Length;
                    }
                    else if (_Source == FileSource.WebPage)
                    {
                        //complete the web page size cannot be obtained
                        Utils.Log("IOFile Size, Source == WebPage and complete web page size cannot be obtained. Returning 0");
                        return 0;
                    }
                    else if (_Path != null)
                    {
                        FileInfo fileInfo = new FileInfo(_Path);
                        if (fileInfo == null || !File.Exists(_Path))
                        {
                            Utils.Log("IOFile Size, _Path != null, but FileInfo cannot be obtained (Source: {0}, _Data: {1}, _Path: {2}). Returning 0",
                                Source, Utils.LogData(_Data), Utils.LogStr(_Path));
                            return 0;
                        }
                        else
                        {
                            Utils.Log(Utils.LogLevels.Trace, "IOFile Size returning '{0}'", fileInfo.Length);
                            return fileInfo.Length;
                        }
                    }
                }
                catch (Exception e)
                {
                    Utils.Log(Utils.LogLevels.Error, "IOFile Size exception = '{0}'", e.ToString());
                }
                return 0;
            }
        }
        /// <summary>
        /// Returns extension of the file - based on path of file. If preferred name is available, use it.
        /// </summary>
        public string Extension
        {
            get
            {
                if (_Source == FileSource.WebPage)
                {
                    return ".HTML";
                }
                if (_Source == FileSource.URL && !String.IsNullOrEmpty(PreferedFileName))
                {
                    return System.IO.Path.GetExtension(PreferedFileName);
                }
                if (_Path != null && _Path != "")
                {
                    return System.IO.Path.GetExtension(_Path);
                }
                else if (!string.IsNullOrEmpty(PreferedFileName))
                {
                    return System.IO.Path.GetExtension(PreferedFileName);
                }
                else return "";
            }
        }
        /// <summary>
        /// Returns name of the file, based on the path or annotation of the file.
        /// </summary>
        public string FileName
        {
            get
            {
                //check stored preffered name for file and get the name from it,
                // for example for use in headers
                if (!string.IsNullOrEmpty(PreferedFileName))
                {
                    return PreferedFileName;
                }
                if (_Source == FileSource.WebPage)
                {
                    int colon = _Path.IndexOf("://");
                    int dot = _Path.IndexOf('.');
                    var uri = new Uri(colon < 0 || colon > dot ? "http://" + _Path : _Path);
                    var name = System.IO.Path.GetFileName(uri.AbsolutePath);
                    if (string.IsNullOrEmpty(name)) { return uri.Host; } else { return name; }
                }
                if (_Source == FileSource.URL && !String.IsNullOrEmpty(PreferedFileName))
                {
                    return System.IO.Path.GetFileName(PreferedFileName);
                }
                if (_Path != null && _Path != "")
                {
                    return System.IO.Path.GetFileName(_Path);
                }
                return "";
            }
            set
            {
                PreferedFileName = value;
                try
                {
                    SetFileExtension(value);
                }
                catch (Exception ex)
                {
                    Utils.Log(Utils.LogLevels.Error,
                                string.Format("Exception of type {0} caught while trying to delete a file. Message: {1}",
                                    ex.GetType(), ex.Message));
                }
            }
        }
        /// <summary>
        /// Indicates, whether the file is for temporal local work, before it is sent
        /// or only stored on the server.
        /// </summary>
        public bool FileIsTemporary
        {
            get { return fileIsTemporary; }
            set { fileIsTemporary = value; }
        }

        /// <summary>
        /// Calculates the hash of the file (with the given algorithm) and returns
        /// it as hexadecimal string.
        /// </summary>
        /// <param name="HashType">Algorithm used, one of:
        /// - MD5
        /// - SHA1
        /// - SHA256
        /// - SHA384
        /// - SHA512
        /// </param>
        /// <returns></returns>
        public string CalculateHash(string HashType)
        {
            if (_Source == FileSource.WebPage)
                return "";
            HashAlgorithm hash = null;
            string ht = HashType.ToUpper();
            if (ht == "MD5") hash = MD5.Create();
            else if (ht == "SHA1") hash = SHA1.Create();
            else if (ht == "SHA256") hash = SHA256.Create();
            else if (ht == "SHA384") hash = SHA384.Create();
            else if (ht == "SHA512") hash = SHA512.Create();

            if (hash != null)
            {
                byte[] hashBytes = null;
                if (_Data != null)
                    hashBytes = hash.ComputeHash(Data);
                else if (Path != null && _Path != "")
                    using (var fileStream = new FileStream(_Path, FileMode.Open, FileAccess.Read))
                        hashBytes = hash.ComputeHash(fileStream);
                return Utils.ConvertToHex(hashBytes);
            }
            return "";
        }

        /// <summary>
        /// Copies file from another.
        /// </summary>
        /// <param name="src">IOFile to copy</param>
        /// <returns>True if success</returns>
        public bool CopyFrom(IOFile src)
        {
            _Source = src.Source;
            _PathURL = src._PathURL;
            switch (_Source)
            {
                case FileSource.WebPage:
                    _Path = src.Path;
                    break;
                case FileSource.Memory:
                    Data = src.Data;
                    break;
                case FileSource.File:
                case FileSource.URL:
                    // our URL file is always downloaded before this point, so we can treat it as a normal file
                    if (src.Source == FileSource.File)
                    {
                        try
                        {
                            Utils.Log("IOFile Copy('{0}', '{1}')", src.Path, Path);
                            File.Copy(src.Path, Path, true);
                        }
                        catch (Exception exc)
                        {
                            Utils.Log(Utils.LogLevels.Error,
                                "IOFile Copy('{0}', '{1}') exception: {2}", src.Path, _Path, exc.ToString());
                            return false;
                        }
                    }
                    else
                        return SaveData(src.Data, Path);
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Copies memory or file data to a file. It does not modify the existing IOFile, only saves the data to an external file.
        /// </summary>
        /// <param name="FilePath">Target file to which the data are written.</param>
        /// <returns>True if success.</returns>
        public bool CopyToFile(string FilePath)
        {
            try
            {
                switch (_Source)
                {
                    case FileSource.Memory:
                        return SaveData(Data, FilePath);
                    case FileSource.File:
                        Utils.Log("IOFile.CopyToFile -> Copy('{0}', '{1}')", _Path, Path);
                        File.Copy(_Path, FilePath, true);
                        return true;
                    case FileSource.URL:
                    default:
                        Utils.Log("IOFile.CopyToFile('{0}') not implemented for FileSource.{1}", FilePath, _Source.ToString());
                        break;
                }
            }
            catch (Exception exc)
            {
                Utils.Log(Utils.LogLevels.Error,
                    "IOFile.CopyToFile('{0}') exception: {1}", FilePath, exc.ToString());
            }
            return false;
        }

        /// <summary>
        /// Save the data to a file
        /// </summary>
        /// <param name="FileData">Data to save to a file</param>
        /// <param name="Path">Path to file which should be created</param>
        /// <returns>True if success</returns>
        public static bool SaveData(byte[] FileData, string Path)
        {
            BinaryWriter writer = null;
            bool retval = false;
            try
            {
                if (FileData != null && Path != null && Path != "")
                {
                    Utils.Log("IOFile.SaveData, saving '{0}' bytes to '{1}'", FileData.Length, Path);
                    writer = new BinaryWriter(File.Open(Path, FileMode.Create, FileAccess.ReadWrite, FileShare.None));
                    writer.Write(FileData);
                    retval = true;
                }
            }
            catch (Exception exc)
            {
                Utils.Log(Utils.LogLevels.Error,
                    "IOFile.SaveData exception: {0}, Path = ' {1}'', Data = '{2}'", exc.Message.Replace('\n', ' '), Path, FileData != null ? FileData.Length : 0);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
            return retval;
        }
        private const int buffer_size = 4096;

        private static bool Download(string URL, string FilePath)
        {
            HttpWebResponse response = null;
            FileStream writeStream = null;
            Stream stream = null;
            try
            {
                string hash = "";
                string url = URL;
                if (URL.StartsWith("apx:link:"))
                {
                    var bar = URL.IndexOf('|');
                    if (bar > 0)
                    {
                        hash = URL.Substring(9, bar - 9).Trim();
                        url = URL.Substring(bar + 1);
                    }
                }
                Utils.Log("Downloading from URL: {0}", url);
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.UserAgent = "Long-Term Docs " + Utils.Print2PDF_Version;
                request.Headers.Add("Cache-Control", "no-cache");
                ProxyOptions.SetupConnectionStatic(request);
                response = (HttpWebResponse)request.GetResponse();
                stream = response.GetResponseStream();

                writeStream = new FileStream(FilePath, FileMode.Create, FileAccess.Write);

                HashAlgorithm hashCalc = MD5.Create();

                int count;
                int totalCount = 0;
                int size = buffer_size;
                byte[] buffer = new byte[size];
                while ((count = stream.Read(buffer, 0, size)) != 0)
                {
                    writeStream.Write(buffer, 0, count);
                    totalCount += count;
                    if (hash != "")
                        hashCalc.TransformBlock(buffer, 0, count, null, 0);
                }
                writeStream.Close();
                Utils.Log(Utils.LogLevels.Trace, "{0}B downloaded", totalCount);
                if (hash != "")
                {
                    hashCalc.TransformFinalBlock(buffer, 0, 0);
                    if (Utils.ConvertToHex(hashCalc.Hash) != hash.ToLower().Trim())
                        throw new Exception("Hash of file downloaded from apx link does not match");
                    else Utils.Log("Hash of downloaded file verified successfully");
                }
                else Utils.Log("Download link does not contain file hash -> skipping the check");
            }
            catch (Exception exc)
            {
                try { if (writeStream != null) writeStream.Close(); } catch { }
                try { File.Delete(FilePath); } catch { }
                Utils.Log(Utils.LogLevels.Error,
                    "Download('{0}, '{1}') exception: {2}", URL, FilePath, exc.ToString());
                throw;
            }
            finally
            {
                //response.Close + stream.Close may cause some freeze under the HttpContext, however it is not 
                //necessary to user .Close() before .Dispose() ! On the other hand, there are cases, when the
                //.Dispose is never called and it is necessary to call at least .Close on the streams...
                if (writeStream != null)
                    writeStream.Close();
                if (stream != null)
                    stream.Close();
                if (response != null)
                    response.Close();
            }
            return true;
        }

        private bool isWritable()
        {
            bool retVal = false;
            Stream inputStream = null;
            if (Source == FileSource.File)
            {
                try
                {
                    inputStream = File.OpenWrite(_Path);
                    retVal = true;
                }
                catch (Exception e)
                {
                    Utils.Log(Utils.LogLevels.Trace, "File not writable: " + e.Message);
                }
                finally
                {
                    if (inputStream != null)
                        inputStream.Dispose();
                }
            }
            return retVal;
        }
        /// <summary>
        /// Copies the file to another temporary location and deletes the original.
        /// Useful, when the original file is on a Network Share, which may become unaccessable
        /// because of challenge on IIS7 + Windows AD. Should be called before any manipulation with the
        /// file after HTMLToPDF conversion or Save on a incoming file.
        /// </summary>
        /// <returns>True upon success / Source was File</returns>
        public bool change_path()
        {
            bool retVal = false;
            Utils.Log("IOFile.change_path called.");
            if (Source == FileSource.File)
            {
                if (isWritable())
                {
                    Utils.Log(Utils.LogLevels.Trace, "File is writable, changing path.");
                    Stream inputStream = null;
                    Stream outputStream = null;
                    string _FileName = Utils.GetTempFileName("io", System.IO.Path.GetExtension(_Path));
                    try
                    {
                        inputStream = File.OpenRead(_Path);
                        outputStream = File.Create(_FileName);
                        inputStream.CopyTo(outputStream);
                        outputStream.Flush();
                        inputStream.Close();
                        File.Delete(_Path);
                        _Path = _FileName;
                        retVal = true;
                        Utils.Log(Utils.LogLevels.Trace, "Path changed succesfully");
                    }
                    catch (Exception e)
                    {
                        Utils.Log(Utils.LogLevels.Error, "Exception caught " + e.Message);
                    }
                    finally
                    {
                        if (inputStream != null)
                            inputStream.Dispose();
                        if (outputStream != null)
                            outputStream.Dispose();
                    }
                }
                else
                    Utils.Log(Utils.LogLevels.Warning, "Couldn't move file, file not writable.");
            }
            return retVal;
        }

        /// <summary>
        /// Upload the file to given URL using HTTP PUTs command.
        /// </summary>
        /// <param name="FilePath">Path to file to upload</param>
        /// <param name="UploadURL">URL to upload the file to</param>
        /// <param name="CreateAPXLink">If should calculate and return a hash, which is added to the apx:link:XXXXXXXX|<link>XXXXXXXXX</link></param>
        /// <param name="ErrorMessage">Message to be displayed/logged</param>
        /// <param name="status">Outpt status - status code from the request</param>
        /// <returns>Return the returned link or empty if something goes wrong. If successful and
        /// <paramref name="CreateAPXLink">CreateAPXLink</paramref>= true, returns an "apx:link:XXXXXXXX|link"
        /// </returns>
        public static string UploadFile(string FilePath, string UploadURL, bool CreateAPXLink,
            out string ErrorMessage, out int status)
        {
            ErrorMessage = "";
            string link = "";
            status = -1;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream outStream = null;
            try
            {
                Utils.Log(Utils.LogLevels.Trace, "Uploading {0} to {1}", FilePath, UploadURL);
                request = (HttpWebRequest)WebRequest.Create(UploadURL);
                request.Method = "PUT";
                request.UserAgent = "Long-Term Docs " + Utils.Print2PDF_Version;
                ProxyOptions.SetupConnectionStatic(request);
                string hash = "";
                int count;
                int totalCount = 0;
                int size = buffer_size;
                byte[] buffer = new byte[size];
                using (FileStream inStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                {
                    HashAlgorithm hashCalc = MD5.Create();
                    outStream = request.GetRequestStream();
                    while ((count = inStream.Read(buffer, 0, size)) != 0)
                    {
                        outStream.Write(buffer, 0, count);
                        totalCount += count;
                        if (CreateAPXLink)
                            hashCalc.TransformBlock(buffer, 0, count, null, 0);
                    }
                    outStream.Close();
                    outStream = null;
                    if (CreateAPXLink)
                    {
                        hashCalc.TransformFinalBlock(buffer, 0, 0);
                        hash = Utils.ConvertToHex(hashCalc.Hash);
                    }
                    Utils.Log(Utils.LogLevels.Trace, "{0}B uploaded", totalCount);
                }
                response = (HttpWebResponse)request.GetResponse();
                status = (int)response.StatusCode;
                // send the OK back in the datastream for linking
                using (var sr = new StreamReader(response.GetResponseStream()))
                    link = sr.ReadToEnd();
                if (CreateAPXLink && link != "")
                    link = "apx:link:" + hash + "|" + link;
                Utils.Log("File uploaded successfully, returned link: '{0}'", link);
            }
            catch (Exception exc)
            {
                ErrorMessage = exc.Message;
                Utils.Log(Utils.LogLevels.Error,
                    "Upload('{0}, '{1}') exception: {2}", FilePath, UploadURL, exc.ToString());
                throw;
            }
            finally
            {
                if (outStream != null)
                    outStream.Close();
                if (response != null)
                    response.Close();
            }
            return link;
        }

        /// <summary>
        /// Checks, whether the file given by the path exists and is writeable.
        /// </summary>
        /// <param name="path">Path to be verified.</param>
        /// <returns>True if the path exists and can be written.</returns>
        public static bool ExistsAndWriteable(string path)
        {
            FileStream _fs = null;
            try
            {
                _fs = File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                Utils.Log("Write access verified: {0}", path);
                return true;
            }
            catch (Exception e)
            {
                Utils.Log(Utils.LogLevels.Error, "File.Open{0} exception {1}", path, e.Message);
                return false;
            }
            finally
            {
                if (_fs != null) _fs.Close();
            }
        }

        /// <summary>
        /// Copies file from one location to another
        /// </summary>
        /// <param name="sourceFileName">Path and file name of source file</param>
        /// <param name="destFileName">Path and file name of destination file</param>
        /// <param name="overwrite">If set to true, destination file will be rewritten, if it exists</param>
        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            try
            {
                File.Copy(sourceFileName, destFileName, overwrite);
                Utils.Log("File.Copy('{0}', '{1}', {2}) OK", sourceFileName, destFileName, overwrite);
            }
            catch (Exception e)
            {
                Utils.Log(Utils.LogLevels.Error, "File.Copy('{0}', '{1}', {2}) exception {3}", sourceFileName, destFileName, overwrite, e.Message);
                throw;
            }
        }

        /// <summary>
        /// Deletes the file given by the path.
        /// </summary>
        /// <remarks>
        /// Use it not only for your files but also for another cleanup purpose. Be careful.
        /// </remarks>
        public static void Delete(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            try
            {
                File.Delete(path);
                Utils.Log("File.Delete('{0}') OK", path);
            }
            catch (Exception e)
            {
                Utils.Log(Utils.LogLevels.Error, "File.Delete('{0}') exception {1}", path, e.Message);
                throw;
            }
        }

        /// <summary>
        /// Overriden System function.
        /// </summary>
        /// <returns>Path if the file source is file or URL.</returns>
        public override string ToString()
        {
            //used mainly for logging, so let's do it informative
            return String.Format("[Source={0}, FileName='{1}', Size={2}B]",
                Source, Utils.LogStr(FileName), Size);
        }

        /// <summary>
        /// Changes the extension of the underlying PDF file.
        /// </summary>
        /// <param name="FileName">File name (extension) to be made from</param>
        public void SetFileExtension(string FileName)
        {
            PreferedExtension = FileName.Contains(".") ? System.IO.Path.GetExtension(FileName) : FileName;
            if (!string.IsNullOrEmpty(_Path) && _Source == FileSource.File)
            {
                try
                {
                    var fromFile = new FileInfo(_Path);
                    FileInfo toFile = new FileInfo(System.IO.Path.ChangeExtension(_Path, PreferedExtension));
                    if (toFile.Exists || _Path == toFile.FullName)
                    {
                        toFile = new FileInfo(Utils.GetTempFileName("io", PreferedExtension));
                        using (var inStream = File.OpenRead(_Path))
                            using (var outStream = toFile.OpenWrite())
                                inStream.CopyTo(outStream);
                        fromFile.Delete();
                    }
                    else
                    {
                        fromFile.MoveTo(toFile.FullName);
                    }
                    _Path = toFile.FullName;
                    _Source = FileSource.File;
                }
                catch (Exception e)
                {
                    throw new Exception("Couldn't move file, because: \"" + e.Message + "\"", e);
                }
            }
            else PreferedExtension = System.IO.Path.GetExtension(FileName);
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <remarks>
        /// Consider it really-to-be-avoided constructor. Use minimum to allow xml deserialization.
        /// </remarks>
        public IOFile()
        {
            //always create an IOFile with the calling thread's current LogID. This will be used in Clean()
            LogId = Utils.LogID;
            _Data = null;
            _Path = null;
        }

#region IXmlSerializable Members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            // returning null because we have specified a custom schema provider
            // see http://msdn2.microsoft.com/en-us/library/9khkczf3.aspx
            return null;
        }

        /// <summary>
        /// Return SchemaType, which is Base64Binary
        /// </summary>
        /// <returns></returns>
        public static XmlQualifiedName GetBase64BinarySchemaName(XmlSchemaSet xs)
        {
            // see http://msdn2.microsoft.com/en-us/library/k37147ez.aspx for a description of the method
            return XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Base64Binary).QualifiedName;
        }

        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            Utils.Log("Deseriallizing IOFile - Start");
            //always keep the incomming file in memory
            FileIsTemporary = true;
            if (reader is XmlTextReader)
            {
                XmlTextReader xmlTextReader = null;
                TextWriter writer = null;
                long cnt = 0;
                try
                {
                    reader.MoveToContent();
                    xmlTextReader = (XmlTextReader)reader;
                    Utils.Log(xmlTextReader.LocalName);

                    this._Source = FileSource.Memory;
                    MemoryStream ms = new MemoryStream();

                    writer = new StreamWriter(new CryptoStream(
                        ms, new FromBase64Transform(), CryptoStreamMode.Write));

                    char[] charArray = new char[buffer_size];
                    int cr;
                    do
                    {
                        cr = xmlTextReader.ReadChars(charArray, 0, buffer_size);
                        writer.Write(charArray, 0, cr);
                        cnt += cr;
                    }
                    while (cr == buffer_size);
                    writer.Flush();
                    _Data = ms.ToArray();

                    Utils.Log("Deseriallized {0} characters", cnt);
                }
                catch (Exception e)
                {
                    Utils.Log(Utils.LogLevels.Error, "Exception caught! (Size deseriallized {0} characters) message {1}\n Stack trace:\n {2}", cnt, e.Message, e.StackTrace);
                    throw new Exception("Problem with deseriallizing incomming file", e);
                }
                finally
                {
                    if (writer != null)
                    { //the flush is important!
                        writer.Flush();
                        writer.Dispose();
                    }
                }
            }
            else
            {
                this._Source = FileSource.Memory;
                reader.MoveToContent();
                _Data = Convert.FromBase64String(reader.ReadElementContentAsString());
            }
            Utils.Log("Deseriallizing IOFile - End");
        }

        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            HttpContext hc = HttpContext.Current;
            bool bufIn = hc.Response.Buffer;
            // disabling the buffers for waiting BEFORE passing the file inside the XML, 
            // otherwise the apppool "freezes" when serializing the object to the caller
            hc.Response.Buffer = false;
            string currentLogID = "";
            bool changeLogID = false;
            if (!string.IsNullOrEmpty(LogId) && Utils.LogID != LogId)
            {
                currentLogID = Utils.LogID;
                Utils.LogID = LogId;
                changeLogID = true;
            }
            Utils.Log("Seriallizing IOFile - Start");

            if (writer is XmlTextWriter)
            {
                XmlTextWriter w = null;
                TextReader reader = null;
                try
                {
                    w = (XmlTextWriter)writer;

                    long cnt = 0;
                    Stream s;

                    if (!string.IsNullOrEmpty(_Path))
                    {
                        s = File.OpenRead(_Path);
                    }
                    else if (Data != null)
                    {
                        s = new MemoryStream(Data);
                    }
                    else
                    {
                        Utils.Log(Utils.LogLevels.Trace, "Nothing to seriallize, exiting");
                        return;
                    }

                    reader = new StreamReader(new CryptoStream(s, new ToBase64Transform(), CryptoStreamMode.Read));
                    char[] charArray = new char[buffer_size];
                    int cr;
                    while ((cr = reader.Read(charArray, 0, buffer_size)) != 0)
                    {
                        w.WriteChars(charArray, 0, cr);
                        cnt += cr;
                    }
                    Utils.Log("Seriallized {0} characters.", cnt);
                }
                catch (Exception e)
                {
                    Utils.Log(Utils.LogLevels.Error, "Exception caught! message " + e.Message + "\n Stack trace:\n " + e.StackTrace);
                    throw new Exception("Problem with seriallizing outgoing file", e);
                }
                finally
                {
                    if (reader != null) reader.Dispose();
                    if (w != null) w.Flush();
                    hc.Response.Buffer = bufIn;
                }
            }
            else
            {
                writer.WriteString(Convert.ToBase64String(Data));
            }
            Utils.Log("Seriallizing IOFile - End.");
            if (changeLogID)
            {
                Utils.LogID = currentLogID;
            }
        }
#endregion
    }
}
