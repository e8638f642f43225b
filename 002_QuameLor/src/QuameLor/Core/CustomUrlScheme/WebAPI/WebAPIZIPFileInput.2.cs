using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using System.IO;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Class containing content of a zip file used as input after its extraction and integration into WebAPIXMLFileInput objects for any xml documents listed in its "manifest".
    /// </summary>
    public class WebAPIZIPFileInput : WebAPIFileInput
    {
        /// <summary>
        /// Contructs a WebAPIZipFileInput from its path and name. 
        /// </summary>
        /// <param name="path">Path element from the XML describing this input file.</param>
        /// <param name="name">Name of this input file.</param>
        public WebAPIZIPFileInput(string path, string name) : base(path, name) { }
    }
}
