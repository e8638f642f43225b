/*
 * Adds no behaviour to WebAPIFileInput; it marks the input's kind by its type alone.
 */
namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPIXMLFileInput : WebAPIFileInput
    {
        public WebAPIXMLFileInput(string path, string name) : base(path, name)
        {
        }
    }
}
