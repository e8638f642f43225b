/*
 * Builds a message header from a response XML element. The constructor finds the first result node
 * by the given name, or a default name when that is empty, reads its header child into Message,
 * and only then fills annotation, times, status, attachment size and receipts into Message.Record.
 * A null element logs a warning and leaves Message null. ToString returns the record's DmID, or
 * null when there is no message or record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Xml;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace App.Signing
{
    public class MessageResponse : DataBoxResponseBase
    {
        public MessageHeader Message;

        public MessageResponse()
        {
        }

        public MessageResponse(HttpWebResponse response) : base(response)
        {
        }

        public MessageResponse(XmlElement element, string resultNodeName, string resultNamespace = "http://isds.czechpoint.cz/v20") : base(element)
        {
            if (element == null)
            {
                Logger.Log(StringTable.GetString2(350361), Logger.Verbosity.WARNING);
                return;
            }

            // Only the first matching node is used.
            var resultNodes = element.GetElementsByTagName(string.IsNullOrEmpty(resultNodeName) ? StringTable.GetString2(350442) : resultNodeName, resultNamespace);

            if (!Util.IsNullOrEmpty(resultNodes))
            {
                // If that node is not an element, result is null and no header is read.
                var result = resultNodes[0] as XmlElement;
                var headerNodes = result?.GetElementsByTagName(StringTable.GetString2(350477), StringTable.GetString2(313522));

                if (!Util.IsNullOrEmpty(headerNodes))
                {
                    var headerNode = (XmlElement) headerNodes[0];
                    Message = new MessageHeader(headerNode);
                    // bool.TryParse writes false when the text is missing or not a boolean.
                    bool.TryParse(IsdsClient.GetElementText(result, StringTable.GetString2(350486), StringTable.GetString2(313522)), out Message.Verified);
                }

                // Every later step writes into Message, so without a header nothing more is read.
                if (Message == null)
                {
                    return;
                }

                var annotationNode = IsdsClient.FindFirstElement(result, StringTable.GetString2(350527), resultNamespace);
                if (annotationNode != null)
                {
                    Message.Annotation = annotationNode.InnerText;
                    Message.AnnotationType = annotationNode.GetAttribute(StringTable.GetString2(350540));
                }

                // On a failed parse TryParseExact writes default(DateTime) into the field,
                // overwriting any value the header set, and the same holds for MessageStatus (0)
                // two lines down.
                DateTime.TryParseExact(IsdsClient.GetElementText(result, StringTable.GetString2(350559), resultNamespace), StringTable.GetString2(313581), LocaleSettings.Culture, DateTimeStyles.AssumeLocal, out Message.Record.DeliveryTime);
                DateTime.TryParseExact(IsdsClient.GetElementText(result, StringTable.GetString2(350588), resultNamespace), StringTable.GetString2(313581), LocaleSettings.Culture, DateTimeStyles.AssumeLocal, out Message.Record.AcceptanceTime);
                int.TryParse(IsdsClient.GetElementText(result, StringTable.GetString2(350621), resultNamespace), out Message.Record.MessageStatus);

                // A local keeps the size the header set when the text doesn't parse.
                int attachmentSize;
                if (int.TryParse(IsdsClient.GetElementText(result, StringTable.GetString2(350652), resultNamespace), out attachmentSize))
                {
                    Message.Record.AttachmentSize = attachmentSize;
                }

                var receiptsNode = IsdsClient.FindFirstElement(result, StringTable.GetString2(350685), resultNamespace);
                if (receiptsNode != null)
                {
                    // A new list replaces any receipts already on the record.
                    Message.Record.Receipts = new List<ReceiptInfo>();

                    foreach (XmlNode node in receiptsNode.ChildNodes)
                    {
                        // Each child is cast to XmlElement, so a text or comment child would make
                        // the cast throw.
                        Message.Record.Receipts.Add(new ReceiptInfo((XmlElement) node, resultNamespace));
                    }
                }
            }
        }

        public override string ToString()
        {
            return Message?.Record?.DmID;
        }
    }
}
