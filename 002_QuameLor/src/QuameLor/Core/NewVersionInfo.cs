/*
 * Holds details of an available new version: a version string, a map of change entries, the
 * installer size and a download URL.
 */
using System.Collections.Generic;

namespace QuameLor.Core
{
    public class NewVersionInfo
    {
        public string Version;
        public Dictionary<string,string> Changes;
        public long InstallerSize;
        public string DownloadUrl;

        /// <summary>
        /// DownloadUrl is not initialized here and not reset by Clear, so it stays null or keeps
        /// its last value.
        /// </summary>
        public NewVersionInfo()
        {
            Version = "";
            Changes = new Dictionary<string, string>();
            InstallerSize = 0;
        }

        public void Clear()
        {
            Version = "";
            // Changes is a public field that may have been set to null, so it is checked before
            // clearing.
            if (Changes != null)
            {
                Changes.Clear();
            }
            InstallerSize = 0;
        }
    }


}
