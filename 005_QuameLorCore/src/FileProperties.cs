using System;
using System.IO;
using System.Security.Cryptography;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    /// <summary>
    /// Represents properties of a local file being loaded for signing purposes. A local file can be represented by a single file or package.
    /// </summary>
    public class FileProperties
    {
        private string? path;           // path to file or package
        private long loadLength;        // length of data loaded for package signing
        private string hashHex = string.Empty;         // computed hash of the loaded data
        private HashAlg hashAlg = HashAlg.SHA256;       // hash method used to compute hashHex

        /// <summary>
        /// Constructor.
        /// </summary>
        public FileProperties()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="path">The path to the file being loaded.</param>
        /// <param name="hashAlg">The hash algorithm to use when computing the computed hash of the local data.</param>
        public FileProperties(string path, HashAlg hashAlg = HashAlg.SHA256)
        {
            Path = path;
            this.hashAlg = hashAlg;
            // The hash is computed before the length is read, so a failure in ComputeFileHashHex
            // leaves this constructor without logging the hash or setting LoadLength.
            HashHex = Util.ComputeFileHashHex(path, hashAlg, false);
            Logger.Log($"{hashAlg} Hash: {HashHex}", Logger.Verbosity.DEFAULT);

            // If reading the length fails, the failure is ignored and LoadLength stays 0, while
            // the hash already set is kept.
            try
            {
                FileInfo fileInfo = new FileInfo(path);
                LoadLength = fileInfo.Length;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="path">The path to the file being loaded.</param>
        /// <param name="hash">The hash of the file as a string.</param>
        /// <param name="hashAlg">The hash algorithm used to compute the hash.</param>
        /// <param name="length">The length of the file.</param>
        public FileProperties(string path, string hash, HashAlg hashAlg, long length)
        {
            Path = path;
            HashHex = hash;
            this.hashAlg = hashAlg;
            LoadLength = length;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">The data being loaded.</param>
        /// <param name="dataLen">The length of the data buffer filled with data.</param>
        /// <param name="hashAlg">The hash algorithm to use when computing the computed hash of the local data.</param>
        public FileProperties(byte[] data, int dataLen, HashAlg hashAlg = HashAlg.SHA256)
        {
            // Only the first dataLen bytes are hashed and counted, so a larger reused buffer can
            // be passed in. Example: a 4096-byte buffer with dataLen 1000 hashes 1000 bytes.
            LoadLength = dataLen;
            // Any hashing failure, such as dataLen exceeding data.Length, is ignored, so HashHex
            // stays empty while LoadLength already holds dataLen.
            try
            {
                this.hashAlg = hashAlg;
                switch (this.hashAlg)
                {
                    case HashAlg.SHA1:
                        {
                            var hash = new SHA1Managed();
                            // The hex output is uppercase with the dashes removed, e.g. "AB-01"
                            // becomes "AB01", giving 40 characters for SHA-1.
                            HashHex = BitConverter.ToString(hash.ComputeHash(data, 0, dataLen)).Replace("-", "");
                        }
                        break;
                    case HashAlg.SHA384:
                        {
                            var hash = new SHA384Managed();
                            HashHex = BitConverter.ToString(hash.ComputeHash(data, 0, dataLen)).Replace("-", "");
                        }
                        break;
                    case HashAlg.SHA512:
                        {
                            var hash = new SHA512Managed();
                            HashHex = BitConverter.ToString(hash.ComputeHash(data, 0, dataLen)).Replace("-", "");
                        }
                        break;
                    case HashAlg.MD5:
                        using (MD5 md5 = MD5.Create())
                        {
                            HashHex = BitConverter.ToString(md5.ComputeHash(data, 0, dataLen)).Replace("-", "");
                        }
                        break;
                    // Any value not listed, including SHA256, is hashed with SHA-256.
                    default:
                        {
                            var hash = new SHA256Managed();
                            HashHex = BitConverter.ToString(hash.ComputeHash(data, 0, dataLen)).Replace("-", "");
                        }
                        break;
                }
                Logger.Log($"{hashAlg} Hash: {HashHex}", Logger.Verbosity.DEFAULT);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stream">The file represented as a stream.</param>
        public FileProperties(Stream stream)
        {
            try
            {
                // A non-seekable stream throws here and leaves LoadLength at 0. This constructor
                // sets no hash, so HashHex stays empty.
                LoadLength = stream.Length;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The path to the file being loaded from disk.
        /// </summary>
        public string? Path
        {
            get { return path; }
            private set { path = value; }
        }

        /// <summary>
        /// The length of the local data being loaded.
        /// </summary>
        public long LoadLength
        {
            get { return loadLength; }
            private set { loadLength = value; }
        }

        /// <summary>
        /// The computed hash of the local data being loaded.
        /// </summary>
        public string HashHex
        {
            get { return hashHex; }
            private set { hashHex = value; }
        }

        /// <summary>
        /// Gets the string representation.
        /// </summary>
        public override string ToString()
        {
            // The hash algorithm comes from the hashAlg field. For the stream constructor and the
            // default constructor it stays SHA256 even though no hash was computed.
            return string.Format("Path={0}\nLength={1}\nHashAlg={2}\nHashHex={3}", Path, LoadLength, hashAlg, HashHex);
        }
    }
}
