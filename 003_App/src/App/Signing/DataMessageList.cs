/*
 * Holds the list of data messages returned by an ISDS list call, either parsed from a SOAP
 * response element or read back from a cached XML file, and can write itself out again in the same
 * response shape. The element constructor fills Items from the first dmRecords element and records
 * the list type. That list type later decides both the wrapper element name SaveToFile writes and
 * what IsFromCache reports. LoadFromFile reads the list back, but it uses the file name suffix,
 * not the stored content, to decide which wrapper element to look for.
 */
namespace App.Signing
{
    using QuameLor.Core;
    using QuameLor.Core.Logging;
    using QuameLor.ISDS.Model;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Xml;

    /// <summary>
    /// Soap message containing a list of datamessage.
    /// </summary>
    public class DataMessageList : DataBoxResponseBase
    {
        /// <summary>
        /// FFF prints up to three fraction digits and drops trailing zeros, dropping the dot as
        /// well when the fraction is zero; zzz appends the UTC offset with a colon.
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss.FFFzzz";

        /// <summary>
        /// All the messages in this list.
        /// </summary>
        public List<MessageListItem> Items;

        /// <summary>
        /// The type of the list.
        /// </summary>
        private DataMessageListType ListType;

        /// <summary>
        /// Starts with an empty list and a fresh ActiveDownload status, so GetCount returns 0 and
        /// SaveToFile writes an empty dmRecords element.
        /// </summary>
        public DataMessageList()
            :base()
        {
            Items = new List<MessageListItem>();
            Status = new ActiveDownload();
        }

        /// <summary>
        /// Leaves Items null; GetCount and IndexOfMessage treat that as an empty list.
        /// </summary>
        public DataMessageList(HttpWebResponse webResponse)
            :base(webResponse)
        { }

        public DataMessageList(XmlElement element, DataMessageListType listType)
            :base(element)
        {
            // With a null element nothing is parsed and Items stays null, because this constructor
            // assigns Items only once records are found.
            if (element != null)
            {
                ListType = listType;

                // Both received list types map to RECEIVED; every other list type, including the
                // cached sent list, maps to SENT, and each item is parsed with that direction.
                DataMessageType messageType =
                    (listType == DataMessageListType.LIST_RECEIVED ||
                     listType == DataMessageListType.RECEIVED_FROM_CACHE
                    ? DataMessageType.RECEIVED : DataMessageType.SENT);

                XmlNodeList listsOfMess = element.GetElementsByTagName(
                    "dmRecords", "http://isds.czechpoint.cz/v20");
                if (listsOfMess != null)
                {
                    if (listsOfMess.Count > 0)
                    {
                        // Only the first dmRecords element is read; its child nodes are the
                        // individual records.
                        XmlNodeList messages = listsOfMess[0].ChildNodes;
                        if (messages != null)
                        {
                            if (messages.Count > 0)
                            {
                                Logger.Log("    Zprav v obsahu: " + messages.Count);
                                Items = new List<MessageListItem>(messages.Count);
                                foreach (XmlElement messageElement in messages)
                                {
                                    MessageListItem dm = new MessageListItem(messageElement, messageType);
                                    // Records whose envelope reports UnknownEvent as the last
                                    // event are dropped, so Items.Count can be lower than the
                                    // logged record count.
                                    if (dm.Envelope.LastEventType != MessageEventType.UnknownEvent)
                                        Items.Add(dm);
                                }
                                // Returning here skips the warning below, which is logged only
                                // when dmRecords exists but has no child nodes.
                                return;
                            }
                        }
                        Logger.Log("Pozor! Žádné zprávy ve vrácené rodičovské iteraci!");
                    }
                }
            }
        }

        [Obsolete]
        public static DataMessageList LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            try
            {
                if (File.Exists(path))
                {
                    // The file name suffix alone chooses the direction: a name ending in
                    // _CachedInbox.xml is read as a received list, and any other name is read as a
                    // sent list.
                    bool receivedMsgType = path.EndsWith("_CachedInbox.xml");

                    using (XmlReader reader = XmlReader.Create(path))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(reader);

                        XmlNodeList nodes = doc.GetElementsByTagName(
                                                    receivedMsgType ? "GetListOfReceivedMessagesResponse" : "GetListOfSentMessagesResponse",
                                                    "http://isds.czechpoint.cz/v20");

                        if (nodes != null)
                        {
                            // If no wrapper element matches, nodes[0] is null, the constructor
                            // parses nothing and Items stays null, so the check below returns
                            // null.
                            var result = new DataMessageList
                                        (nodes[0] as XmlElement, receivedMsgType ? DataMessageListType.RECEIVED_FROM_CACHE : DataMessageListType.SENT_FROM_CACHE);
                            if (result.Items == null || result.Items.Count == 0)
                                return null;
                            return result;
                        }
                    }
                }
            }
            catch (Exception)
            { }
            // Reached for a missing file and for any read or parse exception, which is swallowed,
            // so a caller gets the same null for a missing cache as for an unreadable one.
            return null;
        }

        public int GetCount()
        {
            if (Items == null)
                return 0;
            return Items.Count;
        }

        /// <summary>
        /// Returns the index of the first item whose envelope DmID equals messageId under
        /// string.Equals, which compares case-sensitively, or -1 when nothing matches or Items is
        /// null.
        /// </summary>
        public int IndexOfMessage(string messageId)
        {
            if (Items == null)
                return -1;

            for (int x = 0; x < Items.Count; x++)
            {
                if (Items[x].Envelope.DmID.Equals(messageId))
                    return x;
            }
            return -1;
        }

        [Obsolete]
        public bool SaveToFile(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            try
            {
                using (XmlWriter w = XmlWriter.Create(path))
                {
                    IsdsClient.SoapVersion s = IsdsClient.SoapVersion.Soap11;

                    XmlDocument soapDocument = new XmlDocument();
                    XmlNode node = soapDocument.AppendChild(soapDocument.CreateXmlDeclaration("1.0", "utf-8", null));
                    XmlElement soapOuterEnvElement = IsdsClient.CreateSoapElement(
                                    soapDocument, IsdsClient.EnvelopeTag, s, null);
                    soapOuterEnvElement.SetAttribute("xmlns", "http://isds.czechpoint.cz/v20");
                    soapOuterEnvElement.SetAttribute("xmlns:ds", "http://www.w3.org/2000/09/xmldsig#");

                    XmlElement bodyElement = IsdsClient.CreateSoapElement(
                            soapDocument, IsdsClient.BodyTag, s, null);
                    // Only LIST_RECEIVED and RECEIVED_FROM_CACHE give the received-messages element
                    // name. Every other list type is written as a sent-messages response.
                    XmlElement messageLstResElement = IsdsClient.CreateWrapperElement(
                            soapDocument, (this.ListType == DataMessageListType.LIST_RECEIVED ||
                                           this.ListType == DataMessageListType.RECEIVED_FROM_CACHE
                                           ? "GetListOfReceivedMessagesResponse" : "GetListOfSentMessagesResponse"));
                    messageLstResElement.SetAttribute("xmlns:ns2", "http://isds.czechpoint.cz/20110527/types/");
                    XmlElement dmRecordsElement = IsdsClient.CreateWrapperElement(
                            soapDocument, "dmRecords");
                    if (Items != null)
                    {
                        XmlElement dmRecordElement = null;
                        foreach (MessageListItem m in Items)
                        {
                            // Items whose ToXmlElement returns null are left out of the file
                            // without error.
                            dmRecordElement = m.ToXmlElement(soapDocument);
                            if (dmRecordElement != null)
                                dmRecordsElement.AppendChild(dmRecordElement);
                        }
                    }
                    // Elements are nested innermost first, and the envelope is attached to the
                    // document last, after the XML declaration, so the declaration stays the first
                    // node.
                    messageLstResElement.AppendChild(dmRecordsElement);
                    XmlNode bodyNode = bodyElement.AppendChild(messageLstResElement);
                    XmlNode envNode = soapOuterEnvElement.AppendChild(bodyElement);
                    XmlNode docNode = soapDocument.AppendChild(soapOuterEnvElement);
                    soapDocument.Save(w);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged with the full exception text and reported as false instead
                // of being thrown.
                Logger.Log("Failed to save to file - " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Identifies whether the content of this object was retrieved from cache.
        /// </summary>
        public bool IsFromCache()
        {
            // True only for the two cache list types, which LoadFromFile passes when it reads a
            // saved file.
            return this.ListType == DataMessageListType.RECEIVED_FROM_CACHE ||
                   this.ListType == DataMessageListType.SENT_FROM_CACHE;
        }
    }
}
