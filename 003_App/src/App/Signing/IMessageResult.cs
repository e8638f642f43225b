/*
 * Wraps the result of an ISDS message call. It keeps the message direction and id and, when
 * parsing a response element, the text of the first dmAttachmentId element found anywhere beneath
 * it.
 */
namespace App.Signing
{
    using QuameLor.ISDS.Model;
    using System.Net;
    using System.Xml;

    public class IMessageResult : DataBoxResponseBase
    {
        /// <summary>
        /// Attachment id.
        /// </summary>
        public string elementText;

        /// <summary>
        /// dmType.
        /// </summary>
        public DataMessageType Type;

        public string messageId;

        /// <summary>
        /// Protected, so only subclasses can create a result without a response.
        /// </summary>
        protected IMessageResult() : base()
        {
            
        }

        public IMessageResult(HttpWebResponse webResponse)
            : base(webResponse)
        { }

        /// <summary>
        /// Parses the response.
        /// </summary>
        /// <param name="type">Type of data message.</param>
        public IMessageResult(XmlElement element, DataMessageType type, string messageId)
            : base(element)
        {
            // Type and messageId are stored even when element is null; elementText then stays
            // null, as it also does when no dmAttachmentId element exists.
            this.Type = type;
            this.messageId = messageId;

            if (element != null)
            {
                XmlNodeList nodeList = element.GetElementsByTagName("dmAttachmentId", "http://isds.czechpoint.cz/v20");
                if (nodeList != null)
                {
                    if (nodeList.Count > 0)
                    {
                        XmlElement xmlElement = (XmlElement)nodeList[0];
                        if (xmlElement != null)
                            this.elementText = xmlElement.InnerText;
                    }
                }
            }
        }

        public IMessageResult(ActiveDownload status)
            : base(status)
        { }
    }
}
