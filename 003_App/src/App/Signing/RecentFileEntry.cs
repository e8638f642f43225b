using System;

namespace App.Signing
{
    /// <summary>
    /// A file of the start screen's recent list: its path and when it was last opened
    /// (DateTime.MinValue when that is not known).
    /// </summary>
    public class RecentFileEntry
    {
        public RecentFileEntry(string filePath, DateTime lastOpened)
        {
            FilePath = filePath;
            LastOpened = lastOpened;
        }

        public string FilePath { get; private set; }

        public DateTime LastOpened { get; private set; }
    }
}
