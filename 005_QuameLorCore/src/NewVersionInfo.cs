/*
 * Holds the version, change entries and installer size of an available update; the constructor and
 * Clear leave fields empty rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuameLor.Core
{
	public class NewVersionInfo
	{
		public string Version;
		public Dictionary<string, string> Changes;
		public long InstallerSize;
        public string DownloadUrl;

        public NewVersionInfo()
		{
			Version = "";
			Changes = new Dictionary<string, string>();
			InstallerSize = 0;
		}

		/// <summary>
		/// Clear does not reset DownloadUrl.
		/// </summary>
		public void Clear()
		{
			Version = "";
			if (Changes != null)
				Changes.Clear();
			InstallerSize = 0;
		}
	}
}
