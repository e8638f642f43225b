/*
 * Holds Dublin Core fields read from one XMP description node. Parse walks the node's children and
 * matches each local name against the known keys, ignoring case. It stores plain text for format
 * and a list of strings for titles, creators, descriptions, publishers, contributors and subjects.
 * GetInnerTextItems builds each list from the child's container (Alt, Bag, Seq, a language
 * alternative or a bare li). The Has methods report whether a field holds anything, HasData
 * combines several of them, and Dispose empties the lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QuameLor.Core
{
    public class XMPDCDescription : IDisposable
    {
        public const string NAMESPACE_URI = "http://purl.org/dc/";

        public string Format;
        public List<string> Titles;
        public List<string> Creators;
        public List<string> Descriptions;
        public List<string> Publishers;
        public List<string> Contributors;
        public List<string> Subjects;
        /// <summary>
        /// Stays -1 until a PDF/UA part child with an integer value is parsed. A non-numeric value
        /// leaves the previous value in place.
        /// </summary>
        private int pdfuaPart = -1;
        public int PDFUAPart
        {
            get { return pdfuaPart; }
            private set { pdfuaPart = value; }
        }

        public XMPDCDescription()
        {
        }

        public XMPDCDescription(string prefix, XmlNode node)
        {
            Parse(prefix, node);
        }

        /// <summary>
        /// Parse only assigns fields, so a second call keeps values the new node lacks, and a
        /// repeated child overwrites the earlier one. A null node changes nothing.
        /// </summary>
        public void Parse(string prefix, XmlNode node)
        {
            if (node == null) { return; }
            foreach (XmlNode child in node.ChildNodes)
            {
                // This is null for a child that has no child nodes, so an empty title element sets
                // Titles to null.
                List<string> items = GetInnerTextItems(child);

                if (child.LocalName.Equals(Constants.XMLData.Keys.FORMAT, StringComparison.OrdinalIgnoreCase))
                {
                    Format = child.InnerText;
                }
                else if (child.LocalName.Equals(Constants.XMLData.Keys.TITLE, StringComparison.OrdinalIgnoreCase))
                {
                    Titles = items;
                }
                else if (child.LocalName.Equals(Constants.XMLData.Keys.CREATOR, StringComparison.OrdinalIgnoreCase))
                {
                    Creators = items;
                }
                else if (child.LocalName.Equals(Constants.XMLData.Keys.DESCRIPTION, StringComparison.OrdinalIgnoreCase))
                {
                    Descriptions = items;
                }
                else if (child.LocalName.Equals(Constants.XMLData.Keys.PUBLISHER, StringComparison.OrdinalIgnoreCase))
                {
                    Publishers = items;
                }
                else if (child.LocalName.Equals(Constants.XMLData.Keys.CONTRIBUTOR, StringComparison.OrdinalIgnoreCase))
                {
                    Contributors = items;
                }
                else if (child.LocalName.Equals(Constants.XMLData.Keys.SUBJECT, StringComparison.OrdinalIgnoreCase))
                {
                    Subjects = items;
                }
                else if (child.Name.Equals(Constants.XMLData.PDFUA.PDFUA_ID_PART, StringComparison.OrdinalIgnoreCase))
                {
                    int part;
                    if (int.TryParse(child.InnerText, out part))
                    {
                        PDFUAPart = part;
                    }
                }
            }
        }

        public bool HasFormat()
        {
            return String.IsNullOrEmpty(Format) ? false : true;
        }
        public bool HasTitles()
        {
            // A null list and an empty list both count as no data. The other list-based Has
            // methods follow the same rule.
            return Titles == null ? false : (Titles.Count > 0);
        }
        public bool HasCreators()
        {
            return Creators == null ? false : (Creators.Count > 0);
        }
        public bool HasDescriptions()
        {
            return Descriptions == null ? false : (Descriptions.Count > 0);
        }
        public bool HasPublishers()
        {
            return Publishers == null ? false : (Publishers.Count > 0);
        }
        public bool HasContributors()
        {
            return Contributors == null ? false : (Contributors.Count > 0);
        }
        public bool HasSubjects()
        {
            return Subjects == null ? false : (Subjects.Count > 0);
        }

        /// <summary>
        /// Returns null for a missing node or one without children. Otherwise it builds the list
        /// from the first child only. For example, a first child that is a text node matches none
        /// of the keys and yields an empty list.
        /// </summary>
        private List<string> GetInnerTextItems(XmlNode node)
        {
            if (node == null || !node.HasChildNodes) { return null; }

            List<string> items = null;
            if (node.HasChildNodes)
            {
                items = new List<string>();
                string localName = node.FirstChild.LocalName;

                if (localName.Equals(Constants.XMLData.Keys.LANG_ALT, StringComparison.OrdinalIgnoreCase))
                {
                    // InnerText of the language container joins the text of all its entries, so
                    // several languages end up in one string.
                    items.Add(node.FirstChild.InnerText);
                }
                else if (localName.Equals(Constants.XMLData.Keys.BAG, StringComparison.OrdinalIgnoreCase) ||
                    localName.Equals(Constants.XMLData.Keys.SEQ, StringComparison.OrdinalIgnoreCase) ||
                    localName.Equals(Constants.XMLData.Keys.ALT, StringComparison.OrdinalIgnoreCase)
                    )
                {
                    // The foreach casts each child to XmlElement, and entries are added in
                    // document order.
                    foreach (XmlElement child in node.FirstChild.ChildNodes)
                    {
                        // Only entries whose local name matches LI are kept; other entries
                        // in the container are dropped.
                        if (child.LocalName.Equals(Constants.XMLData.Keys.LI, StringComparison.OrdinalIgnoreCase))
                        {
                            items.Add(child.InnerText);
                        }
                    }
                }
                else if (localName.Equals(Constants.XMLData.Keys.LI, StringComparison.OrdinalIgnoreCase))
                {
                    // Here the node itself is treated as the single entry, and all of its text is
                    // taken.
                    items.Add(node.InnerText);
                }
            }
            return items;
        }

        /// <summary>
        /// Clears the lists in place. The references stay set, so the Has methods report false for
        /// the cleared lists.
        /// </summary>
        public void Dispose()
        {
            if (Creators != null) { Creators.Clear(); }
            if (Descriptions != null) { Descriptions.Clear(); }
            if (Publishers != null) { Publishers.Clear(); }
            if (Contributors != null) { Contributors.Clear(); }
            if (Subjects != null) { Subjects.Clear(); }
        }
        public bool HasData()
        {
            // Format, Titles and PDFUAPart are not considered here.
            return (HasCreators() || HasDescriptions() || HasPublishers() || HasContributors() || HasSubjects()) ? true : false;
        }
    }
}
