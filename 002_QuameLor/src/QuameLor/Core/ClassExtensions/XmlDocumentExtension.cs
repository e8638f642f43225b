/*
 * Small XmlDocument helpers that build an element carrying either a text value or one child node,
 * and fetch the first element with a given tag anywhere in the document.
 */
using QuameLor.Core;
using System.Xml;

namespace QuameLor.Core.ClassExtensions
{
    public static class XmlDocumentExtension
    {
        public static XmlElement CreateElementWithValue(this XmlDocument xDoc, string name, string value)
        {
            var res = xDoc.CreateElement(name);
            res.InnerText = value;
            return res;
        }

        public static XmlElement CreateElementWithChild(this XmlDocument xDoc, string name, XmlNode child)
        {
            var res = xDoc.CreateElement(name);
            res.AppendChild(child);
            return res;
        }

        public static XmlElement GetFirstChildWithName(this XmlDocument xDoc, string name)
        {
            // The null-conditional call yields no list for a null document, and the list is
            // checked with Util.IsNullOrEmpty before indexing; in both cases the method returns
            // null.
            var children = xDoc?.GetElementsByTagName(name);
            if (!Util.IsNullOrEmpty(children))
            {
                return children[0] as XmlElement;
            }
            return null;
        }
    }
}
