/*
 * Parses an XML reply into a result code and a Boolean Success flag. After the base parsing, it
 * reads ResultCode from the first code element. It then compares the first flag element's text
 * against two strings from MessageStrings. Success stays false when no flag element is present.
 */
using System;
using System.Xml;

namespace DocumentSigning
{
    public class ResultFlagResponse : XmlResponseBase
    {
        public bool Success;

        public ResultFlagResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    208929))
        {
        }

        protected 
            override void ParseElement(
                System.Xml.XmlElement element)
        {
            base.ParseElement(element);
            if ((element == null) || (!element.HasChildNodes))
                return;
            System.Xml.XmlNodeList nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        208867));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // On a parse failure TryParse stores 0 into ResultCode.
                    System.Int32.TryParse(
                        ((nodes[0] as System.Xml.XmlElement).InnerText),
                        out ResultCode);
                }
            }

            nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        208908));

            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    string value = (nodes[0] as XmlElement).InnerText;

                    // The first string is matched exactly, with an ordinal, case-sensitive
                    // comparison, and the second is matched ignoring case. Success is true if
                    // either comparison succeeds.
                    Success = ((value != null) && (value.Equals(
                                MessageStrings.Get(
                                    37732)) || value.Equals(
                                MessageStrings.Get(
                                    45121),
                                StringComparison.OrdinalIgnoreCase)));
                }
            }
        }
    }
}
