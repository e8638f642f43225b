/*
 * Reads Dublin Core properties from one XMP description node into a format string, six string
 * lists and a PDF/UA part number. Parse visits each direct child, turns its RDF container into a
 * list through ParseValues, and stores that list in the field picked by the child's local name.
 * The Has* methods and HasData test what was found. Dispose empties the lists in place.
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
        /// Stays -1 unless a pdfuaid:part child holds an integer.
        /// </summary>
        public int PDFUAPart { get; private set; } = -1;

        public XMPDCDescription()
        {
        }

        public XMPDCDescription(string prefix, XmlNode node)
        {
            Parse(prefix, node);
        }

        public void Parse(string prefix, XmlNode node)
        {
            if (node == null) return;
            foreach (XmlNode child in node.ChildNodes)
            {
                var node2 = child;
                // The list is built for every child, including format and pdfuaid:part, even
                // though those branches never use it.
                var list = ParseValues(node2);
                if (node2.LocalName.Equals("format", StringComparison.OrdinalIgnoreCase))
                {
                    Format = node2.InnerText;
                    continue;
                }
                if (node2.LocalName.Equals("title", StringComparison.OrdinalIgnoreCase))
                {
                    // Assigning replaces any earlier list, so with two title elements only the
                    // last one's values remain.
                    Titles = list;
                    continue;
                }
                if (node2.LocalName.Equals("creator", StringComparison.OrdinalIgnoreCase))
                {
                    Creators = list;
                    continue;
                }
                if (node2.LocalName.Equals("description", StringComparison.OrdinalIgnoreCase))
                {
                    Descriptions = list;
                    continue;
                }
                if (node2.LocalName.Equals("publisher", StringComparison.OrdinalIgnoreCase))
                {
                    Publishers = list;
                    continue;
                }
                if (node2.LocalName.Equals("contributor", StringComparison.OrdinalIgnoreCase))
                {
                    Contributors = list;
                    continue;
                }
                if (node2.LocalName.Equals("subject", StringComparison.OrdinalIgnoreCase))
                {
                    Subjects = list;
                    continue;
                }

                // Matched on the qualified name, so this child counts only when its prefix is
                // literally "pdfuaid"; it is reached only when no local name above matched.
                if (node2.Name.Equals("pdfuaid:part", StringComparison.OrdinalIgnoreCase))
                {
                    // Non-numeric text leaves PDFUAPart at its previous value, -1 on a fresh
                    // object.
                    if (int.TryParse(node2.InnerText, out var result))
                    {
                        PDFUAPart = result;
                    }
                }
            }
        }

        public bool HasFormat()
        {
            return !string.IsNullOrEmpty(Format);
        }

        public bool HasTitles()
        {
            return Titles?.Count > 0;
        }

        public bool HasCreators()
        {
            return Creators?.Count > 0;
        }

        public bool HasDescriptions()
        {
            return Descriptions?.Count > 0;
        }

        public bool HasPublishers()
        {
            return Publishers?.Count > 0;
        }

        public bool HasContributors()
        {
            return Contributors?.Count > 0;
        }

        public bool HasSubjects()
        {
            return Subjects?.Count > 0;
        }

        /// <summary>
        /// Only the first child is read. "_" gives its single text; alt, bag or seq give the text
        /// of each "li" child; li gives the whole node's text. No children returns null, and any
        /// other first child returns an empty list.
        /// </summary>
        private List<string> ParseValues(XmlNode node)
        {
            if (node == null || !node.HasChildNodes) return null;
            List<string> list = null;
            if (node.HasChildNodes)
            {
                list = new List<string>();
                // Only the first child decides the shape. If that child is a whitespace text node,
                // its local name is "#text", so the result is an empty list, not null.
                var localName = node.FirstChild.LocalName;
                if (localName.Equals("_", StringComparison.OrdinalIgnoreCase))
                {
                    list.Add(node.FirstChild.InnerText);
                }
                else if (localName.Equals("alt", StringComparison.OrdinalIgnoreCase) || localName.Equals("bag", StringComparison.OrdinalIgnoreCase) || localName.Equals("seq", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (XmlElement xmlElement in node.FirstChild.ChildNodes)
                    {
                        if (xmlElement.LocalName.Equals("li", StringComparison.OrdinalIgnoreCase))
                        {
                            list.Add(xmlElement.InnerText);
                        }
                    }
                }
                else if (localName.Equals("li", StringComparison.OrdinalIgnoreCase))
                {
                    // Adds the text of the whole property node, so several bare li children become
                    // one entry made of their texts run together.
                    list.Add(node.InnerText);
                }
            }

            return list;
        }

        /// <summary>
        /// Lists are cleared, not set to null, so HasData returns false afterward while the fields
        /// still hold list objects.
        /// </summary>
        public void Dispose()
        {
            Creators?.Clear();
            Descriptions?.Clear();
            Publishers?.Clear();
            Contributors?.Clear();
            Subjects?.Clear();
        }

        public bool HasData()
        {
            // Format and Titles do not count. A node with only a title and a format gives false,
            // while a single subject gives true.
            if (!HasCreators() && !HasDescriptions() && !HasPublishers() && !HasContributors())
            {
                return HasSubjects();
            }
            return true;
        }
    }
}
