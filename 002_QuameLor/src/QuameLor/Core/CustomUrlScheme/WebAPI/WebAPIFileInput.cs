/*
 * Holds a file path and a display name, both set once by the constructor and read-only afterwards.
 */
using System.IO;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPIFileInput
    {
        public string Path { get; private set; }
        public string Name { get; private set; }

        public WebAPIFileInput(string path, string name)
        {
            this.Path = path;
            this.Name = name;
        }
    }
}
