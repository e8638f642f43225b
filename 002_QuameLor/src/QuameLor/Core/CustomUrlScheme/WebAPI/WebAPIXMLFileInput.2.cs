using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using System.IO;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Class containing content of an xml file used as input after its compression into ZIP format and extraction of XMLContent property.
    /// </summary>
    public class WebAPIXMLFileInput : WebAPIFileInput
    {
        /// <summary>
        /// Contructs a WebAPIXMLFileInput from its path and name. 
        /// </summary>
        /// <param name="path">Path element from the XML describing this input file.</param>
        /// <param name="name">Name of this input file.</param>
        public WebAPIXMLFileInput(string path, string name) : base(path, name) { }
    }
}
