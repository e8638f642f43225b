/*
 * Builds a flat XML block of named child elements under a single root element, created in the
 * constructor and appended to the document. Elements are added one at a time to that root, which
 * can then be read back as an XmlNode or copied into an XElement.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
namespace DocumentSigning
{
    public class MetadataBuilder
    {
        public MetadataBuilder(XmlDocument document = null) {
            // The root is appended to the given document, so a caller-supplied document must not
            // already have a document element.
            this.document = document == null ? new XmlDocument() : document;
            rootElement = this.document.CreateElement(MessageStrings.GetString(200969));
            this.document.AppendChild(rootElement);
        }
        public void AddElement(string name, string value = null, string attribute = null) {
            if (string.IsNullOrEmpty(name)) {
                return;
            }
            XmlElement e = document.CreateElement(name);
            if (!string.IsNullOrEmpty(attribute)) {
                // "lang=en" yields two parts and sets the attribute; "a=b=c" or "=x" yields
                // another count and adds no attribute.
                string[] f = attribute.Split(new char[]{'='}, StringSplitOptions.RemoveEmptyEntries);
                if (f != null && f.Length == 2) {
                    e.SetAttribute(f[0], f[1]);
                }
            }
            if (value != null) {
                e.InnerText = value;
            }
            rootElement.AppendChild(e);
        }
        public XmlNode GetRootNode() {
            // An empty root returns null rather than an empty element.
            if (!rootElement.HasChildNodes) {
                return null;
            }
            return rootElement;
        }
        public XElement ToXElement() {
            if (!rootElement.HasChildNodes) {
                return null;
            }
            XElement e = new XElement(MessageStrings.GetString(200969));
            // Only each child's name and text are copied; attributes are dropped.
            foreach(XmlElement m in rootElement.ChildNodes) {
                e.Add(new XElement(m.Name, m.InnerText));
            }
            return e;
        }
        private XmlDocument document;
        private XmlElement rootElement;
        private const string MetadataElementName = "metadata";
    }
    public class MetadataException : Exception
    {
        public MetadataException(string message) : base(message) {
        }
    }
}
