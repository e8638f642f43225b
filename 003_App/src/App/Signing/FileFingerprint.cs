/*
 * Records a file's path, a SHA1 hash string computed from the file at construction, and whether it
 * came from the web, exposing all three as read-only properties.
 */
using QuameLor;
using QuameLor.Core;
using System.Security.Principal;
using System.Windows.Forms;

namespace App.Signing
{
    public class FileFingerprint
    {
        private string hashStr;

        private string filePath;

        private bool isFromWeb;
        public FileFingerprint(string path, bool fromWeb)
        {
            Path = path;
            // Must run after Path is assigned because it reads that property. The hash is taken
            // only once, so later changes to the file are not reflected.
            HashStr = Util.ComputeFileHashHex(Path, HashAlg.SHA1, false);
            IsFromWeb = fromWeb;
        }

        public string HashStr
        {
            get
            {
                return hashStr;
            }
            // Private setters mean only the constructor assigns these values.
            private set
            {
                hashStr = value;
            }
        }

        public string Path
        {
            get
            {
                return filePath;
            }
            private set
            {
                filePath = value;
            }
        }

        public bool IsFromWeb
        {
            get
            {
                return isFromWeb;
            }
            private set
            {
                isFromWeb = value;
            }
        }
    }
}
