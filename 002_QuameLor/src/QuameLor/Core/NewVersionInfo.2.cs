using QuameLor.Core.CustomUrlScheme;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// Contains information about new version obtained from client version API
    /// </summary>
    public class NewVersionInfo
    {
        #region Instance members
        public string Version;
        public Dictionary<string, string> Changes;
        public long InstallerSize;
        public string DownloadUrl;
        #endregion
        #region Initialization
        /// <summary>
        /// DownloadUrl is left null, while Version starts empty and Changes is never null after
        /// construction.
        /// </summary>
        public NewVersionInfo()
        {
            this.Version = "";
            this.Changes = new Dictionary<string, string>();
            this.InstallerSize = 0;
        }
        #endregion

        /// <summary>
        /// Clears all object fields
        /// </summary>
        public void Clear()
        {
            Version = "";
            // Empties the dictionary in place, so holders of the same reference see it cleared.
            this.Changes?.Clear();
            InstallerSize = 0;
        }
    } // class NewVersionInfo
} // namespace QuameLor.Core
