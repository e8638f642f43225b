/*
 * Builds XmlElements that hold text or one child node, and finds the first element with a given
 * tag anywhere in a document.
 */
using System.Xml;

namespace QuameLor.Core.ClassExtensions
{
    public static class XmlDocumentExtension
    {
        public static XmlElement CreateElementWithValue(this XmlDocument xDoc, string name, string value)
        {
            XmlElement element = xDoc.CreateElement(name);
            element.InnerText = value;
            return element;
        }
        
        public static XmlElement CreateElementWithChild(this XmlDocument xDoc, string name, XmlNode child)
        {
            XmlElement element = xDoc.CreateElement(name);
            var el = element.AppendChild(child);
            return element;
        }
        public static XmlElement GetFirstChildWithName(this XmlDocument xDoc, string name)
        {
            // GetElementsByTagName searches the whole document in document order, so the result
            // may be nested at any depth; a first match that is not an XmlElement gives null.
            var children = xDoc?.GetElementsByTagName(name);
            return !Util.IsNullOrEmpty(children) ? children[0] as XmlElement : null;
        }


    }

}
