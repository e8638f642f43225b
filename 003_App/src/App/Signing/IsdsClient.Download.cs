using System;
using System.Net;
using System.Threading;
using System.Xml;
using QuameLor.Core.Logging;
using QuameLor.ISDS.Model;

namespace App.Signing
{
    /// <summary>
    /// Download of signed data messages (ZFO) and the message author lookup, over the ISDS SOAP
    /// interface (SignedMessageDownload, SignedSentMessageDownload, GetMessageAuthor).
    /// </summary>
    public partial class IsdsClient
    {
        /// <summary>
        /// The request of one signed message: a SOAP 1.2 envelope with the operation element and
        /// the message id.
        /// </summary>
        private static XmlDocument BuildMessageRequest(string operation, string messageId, SoapVersion soapVersion)
        {
            XmlDocument xml = new XmlDocument();
            XmlElement envelope = CreateSoapElement(xml, EnvelopeTag, soapVersion, null);
            XmlElement body = CreateSoapElement(xml, BodyTag, soapVersion, null);
            XmlElement request = xml.CreateElement(operation, IsdsV20Ns);
            XmlElement id = xml.CreateElement("dmID", IsdsV20Ns);
            id.InnerText = messageId;
            request.AppendChild(id);
            body.AppendChild(request);
            envelope.AppendChild(body);
            xml.AppendChild(envelope);
            return xml;
        }

        private static WebHeaderCollection MultipartHeaders()
        {
            return new WebHeaderCollection { { "Accept", "multipart/related" } };
        }

        /// <summary>
        /// Downloads the signed message (a sent one when isSent) and hands the reply to the
        /// callback: a DataMessageResponse with the ZFO file, an IMessageResult with the failure,
        /// or null when no reply came.
        /// </summary>
        internal void DownloadSignedMessage(MessageRecord message, bool isSent, CancellationToken cancellationToken, Action<IMessageResult> callback)
        {
            var holder = new ResponseContext
            {
                Client = this,
                CancelToken = cancellationToken,
                IsSecondaryType = false,
                Payload = message.DmID
            };
            holder.OnResponse = response =>
            {
                holder.HandleResponse(response);
                if (holder.Result != null)
                    holder.Result.Type = isSent ? DataMessageType.SENT : DataMessageType.RECEIVED;
                callback?.Invoke(holder.Result);
            };
            new SendRequestContext
            {
                RequestXml = BuildMessageRequest(isSent ? "SignedSentMessageDownload" : "SignedMessageDownload", message.DmID, SoapVersion.Soap12),
                soapVer = SoapVersion.Soap12,
                Headers = MultipartHeaders(),
                Holder = holder
            }.Execute();
        }

        /// <summary>
        /// Downloads the signed received message synchronously; isSecondaryType marks a message
        /// with an ISDS timestamp.
        /// </summary>
        internal IMessageResult LoadMessage(string messageId, bool isSecondaryType)
        {
            Logger.Log("IsdsClient.LoadMessage " + messageId, Logger.Verbosity.Basic);
            HttpWebResponse response = SendXmlRequest(BuildMessageRequest("SignedMessageDownload", messageId, SoapVersion.Soap12), GetEndPointUrl(ISDSEndPoint.VoDZ), SoapVersion.Soap12, MultipartHeaders(), null);
            if (response == null)
                return null;
            if (!ValidateResponse(response))
                return new IMessageResult(response);
            return new DataMessageResponse(response, isSecondaryType ? DataMessageType.ISDS_TS : DataMessageType.NotTS, messageId);
        }

        /// <summary>
        /// Looks up who wrote the message (GetMessageAuthor); null when no reply came.
        /// </summary>
        internal AuthorLookupResult FindDataBoxInfo(string messageId)
        {
            Logger.Log("IsdsClient.FindDataBoxInfo " + messageId, Logger.Verbosity.Basic);
            HttpWebResponse response = SendXmlRequest(BuildMessageRequest("GetMessageAuthor", messageId, SoapVersion.Soap11), GetEndPointUrl(ISDSEndPoint.Operations), SoapVersion.Soap11, null, null);
            if (response == null)
                return null;
            if (!ValidateResponse(response))
                return new AuthorLookupResult(response);
            XmlDocument reply = new XmlDocument { XmlResolver = null };
            reply.Load(response.GetResponseStream());
            XmlNodeList nodes = reply.GetElementsByTagName("GetMessageAuthorResponse", IsdsV20Ns);
            return new AuthorLookupResult(nodes.Count > 0 ? (XmlElement)nodes[0] : reply.DocumentElement);
        }
    }
}
