/*
 * Holds a file path and a name, both assigned only by the constructor and read-only from outside
 * the class.
 */
namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPIFileInput
    {
        #region Properties 
        public string Path { get; private set; }
        public string Name { get; private set; }
        #endregion

        #region Constructor
        public WebAPIFileInput(string path, string name)
        {
            Path = path;
            Name = name;
        }
        #endregion
    }

}
