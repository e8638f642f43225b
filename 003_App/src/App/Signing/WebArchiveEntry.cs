/*
 * Holds one web archive item, either a URL with downloaded content or a URL with a number and
 * title, and derives a cache file name from the URL's host.
 */
using System;

namespace App.Signing
{
    public class WebArchiveEntry
    {
        public int Number;
        public string Url;
        public byte[] Content;
        public string Title;

        public WebArchiveEntry(string url, byte[] content)
        {
            Url = url;
            Content = content;
        }

        public WebArchiveEntry(string url, int number, string title)
        {
            Url = url;
            Number = number;
            Title = title;
        }

        public string GetCacheFileName()
        {
            try
            {
                if(!string.IsNullOrEmpty(Url)) 
                {
                    Uri newUri = new Uri(this.Url);
                    return newUri.Host.Replace('.', '_') + ErrorMessages2.DocumentName_WebArchive;
                }
            }
            catch(Exception)
            {}
            return ErrorMessages2.DocumentName_WebArchive;
        }
    }
}
