/*
 * Builds a message record from an XML element: the text of the first element with each expected
 * tag name is copied into string fields, most of them members inherited from CallbackTypes, and a
 * few values are parsed into dates, an int and bools. AttachmentInformation children of the
 * Attachments element become MessageAttachment objects. Everything is filled once, in the
 * constructor, and a missing tag leaves its field at the default value. ToListViewItem then turns
 * the filled record into a four-column list row that carries the record in its Tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;

using QuameLor.Core;
using QuameLor.Core.Properties;

namespace DocumentSigning
{
    public class DmMessage : CallbackTypes
    {
        /// <summary>
        /// Holds the text of the MessageID element, since no separate subject tag is read; null
        /// when that element is absent.
        /// </summary>
        public string Subject;
        /// <summary>
        /// Holds the text of the EditorType element; null when that element is absent.
        /// </summary>
        public string Recipient;

        /// <summary>
        /// Null unless an Attachments element exists; an Attachments element with no
        /// AttachmentInformation children gives an empty list instead.
        /// </summary>
        public List<MessageAttachment> Attachments;

        /// <summary>
        /// Exact pattern for DateCheckStart and DateCheckEnd: FFF accepts zero to three fraction
        /// digits, and the dot may be left out when there are none; zzz needs a signed
        /// hours:minutes offset.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss.FFFzzz";
        
        public DmMessage(XmlElement element)
        {
            // A null element returns at once, leaving every field at its default and Attachments
            // null.
            if (element == null)
            {
                return;
            }

            // GetElementsByTagName matches by qualified name across all descendants, so nodes[0]
            // is the first match in document order anywhere under element, and any later matches
            // are ignored.
            XmlNodeList nodes = element.GetElementsByTagName("MessageID");
            if (nodes != null && nodes.Count > 0)
            {
                Subject = nodes[0].InnerText;
            }

            nodes = element.GetElementsByTagName("DocumentVerificationID");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    DmID = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("FileName");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    FileName = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("Sender");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    DmSender = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("PersonPosition");
            if (nodes != null && nodes.Count > 0)
            {
                PersonPosition = nodes[0].InnerText;
            }

            nodes = element.GetElementsByTagName("PersonName");
            if (nodes != null && nodes.Count > 0)
            {
                PersonName = nodes[0].InnerText;
            }

            // DtCreated, FileSize and MessageDateTime are kept as raw strings; only the
            // date-check, result, integrity and count values below are parsed.
            nodes = element.GetElementsByTagName("DtCreated");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    DateCreated = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("FileSize");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    FileSize = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("Annotation");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    DmAnnotation = nodes[0].InnerText;
                }
            }

            // When the tag exists, TryParseExact always writes DateCheckStart: text that does not
            // match DateFormat sets it to DateTime.MinValue. Because the text carries an offset,
            // the parsed value is converted to local time, with Kind Local.
            nodes = element.GetElementsByTagName("DateCheckStart");
            if (nodes != null && nodes.Count > 0)
            {
                var isDateCheckStartParsed = DateTime.TryParseExact(
                    nodes[0].InnerText,
                    DateFormat,
                    FormatCulture,
                    DateTimeStyles.AssumeLocal,
                    out DateCheckStart);
            }

            // Same rule as DateCheckStart; this is the date ToListViewItem shows, so unmatched
            // text appears there as DateTime.MinValue formatted.
            nodes = element.GetElementsByTagName("DateCheckEnd");
            if (nodes != null && nodes.Count > 0)
            {
                var isDateCheckEndParsed = DateTime.TryParseExact(
                    nodes[0].InnerText,
                    DateFormat,
                    FormatCulture,
                    DateTimeStyles.AssumeLocal,
                    out DateCheckEnd);
            }

            nodes = element.GetElementsByTagName("CheckResult");
            if (nodes != null && nodes.Count > 0)
            {
                // int.TryParse with no provider uses the current culture and allows surrounding
                // white space, so " 12 " gives 12, while non-numeric or out-of-range text sets
                // CheckResult to 0.
                var isCheckResultParsed = int.TryParse(nodes[0].InnerText, out CheckResult);
            }

            nodes = element.GetElementsByTagName("EditorType");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    Recipient = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("EditorVersion");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    EditorVersion = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("DocType");
            if (nodes != null && nodes.Count > 0)
            {
                DocType = nodes[0].InnerText;
            }

            nodes = element.GetElementsByTagName("DetachedSignatureExists");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    DetachedSignatureExists = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("CheckedFilename");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    CheckedFilename = nodes[0].InnerText;
                }
            }
            nodes = element.GetElementsByTagName("MessageDateTime");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    MessageDateTime = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("Email");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    Email = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("DmMessageId");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    DmMessageId = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("AuthorSofType");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    AuthorSoftwareType = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("AuthorSofVersion");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    AuthorSoftwareVersion = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("AuthorSofName");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    AuthorSoftwareName = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("DocAuthorOrganization");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    DocAuthorOrganization = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("OriginalDocType");
            if (nodes != null && nodes.Count > 0)
            {
                OriginalDocType = nodes[0].InnerText;
            }

            nodes = element.GetElementsByTagName("OriginalFilename");
            if (nodes != null && nodes.Count > 0)
            {
                OriginalFilename = nodes[0].InnerText;
            }

            nodes = element.GetElementsByTagName("OriginalDocumentKind");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    OriginalDocumentKind = nodes[0].InnerText;
                }
            }

            nodes = element.GetElementsByTagName("IsDocumentIntegrityValid");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // bool.TryParse ignores case and surrounding white space, so "True" and "
                    // false " parse, while "1" or "yes" set the field to false.
                    bool isDocumentIntegrityParsed = bool.TryParse(nodes[0].InnerText, out IsDocumentIntegrityValid);
                }
            }

            nodes = element.GetElementsByTagName("IsAttachmentsIntegrityValid");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    bool isAttachmentsIntegrityParsed = bool.TryParse(nodes[0].InnerText, out IsAttachmentsIntegrityValid);
                }
            }

            nodes = element.GetElementsByTagName("TotalAttachmentsCount");
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // Taken from its own element rather than counted from the Attachments list, so
                    // the two can differ; text that does not parse gives 0.
                    bool isTotalAttachmentsCountParsed = int.TryParse(nodes[0].InnerText, out TotalAttachmentsCount);
                }
            }

            // Only the first Attachments element is read, and only its direct children; text and
            // white-space nodes are skipped by the LocalName test below.
            nodes = element.GetElementsByTagName("Attachments");
            if (nodes != null && nodes.Count > 0)
            {
                Attachments = new List<MessageAttachment>();

                var enumerator = nodes[0].ChildNodes.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var node = (XmlNode)enumerator.Current;
                    // LocalName ignores any namespace prefix, unlike the qualified-name lookups
                    // above, and Equals compares ordinally and case-sensitively.
                    if (node.LocalName.Equals("AttachmentInformation"))
                    {
                        // Children are added in document order, so the list follows the XML order.
                        Attachments.Add(new MessageAttachment(node as XmlElement));
                    }
                }
            }
        }

        /// <summary>
        /// The row's columns are DmID, DmSender, DmAnnotation and DateCheckEnd, the date formatted
        /// with the Format_DateTime_HM resource string; Tag holds this message, so code given the
        /// item can reach the full record.
        /// </summary>
        public ListViewItem ToListViewItem()
        {
            return (new ListViewItem(new[]
            {
                DmID, DmSender, DmAnnotation, DateCheckEnd.ToString(Resources.Format_DateTime_HM)
            })
            {
                Tag = this
            });
        }
    }

}
