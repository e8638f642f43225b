using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using QuameLor.Core.Logging;
using QuameLor.ISDS.Model;

namespace App.Signing
{
    /// <summary>
    /// Sending a data message (CreateMessage), used by the message dialog (ForwardDialog).
    /// </summary>
    public partial class IsdsClient
    {
        /// <summary>
        /// Sends a data message to the recipient's data box over the ISDS operations interface
        /// (CreateMessage): the envelope with the recipient and the subject, and the files, the
        /// first as the main document. Returns the reply: a result whose status code is "0000" on
        /// success (messageId then holds the new message's id), a result carrying the HTTP reply
        /// when ISDS refused the request (session expiry included), or null when no reply came.
        /// </summary>
        internal IMessageResult CreateMessage(string recipientBoxId, string subject, string toHands, IList<string> filePaths)
        {
            Logger.Log("IsdsClient.CreateMessage to " + recipientBoxId + ", " + (filePaths?.Count ?? 0) + " file(s)", Logger.Verbosity.Basic);
            XmlDocument xml = new XmlDocument();
            XmlElement envelope = CreateSoapElement(xml, "Envelope", SoapVersion.Soap11, null);
            XmlElement body = CreateSoapElement(xml, "Body", SoapVersion.Soap11, null);
            XmlElement request = xml.CreateElement("CreateMessage", IsdsV20Ns);

            XmlElement dmEnvelope = xml.CreateElement("dmEnvelope", IsdsV20Ns);
            dmEnvelope.SetAttribute("dbIDRecipient", recipientBoxId);
            dmEnvelope.SetAttribute("dmAnnotation", subject ?? string.Empty);
            if (!string.IsNullOrEmpty(toHands))
                dmEnvelope.SetAttribute("dmToHands", toHands);
            request.AppendChild(dmEnvelope);

            XmlElement dmFiles = xml.CreateElement("dmFiles", IsdsV20Ns);
            if (filePaths != null)
            {
                for (int i = 0; i < filePaths.Count; i++)
                {
                    XmlElement dmFile = xml.CreateElement("dmFile", IsdsV20Ns);
                    dmFile.SetAttribute("dmMimeType", GetMimeType(filePaths[i]));
                    dmFile.SetAttribute("dmFileMetaType", i == 0 ? "main" : "enclosure");
                    dmFile.SetAttribute("dmFileDescr", Path.GetFileName(filePaths[i]));
                    XmlElement content = xml.CreateElement("dmEncodedContent", IsdsV20Ns);
                    content.InnerText = Convert.ToBase64String(File.ReadAllBytes(filePaths[i]));
                    dmFile.AppendChild(content);
                    dmFiles.AppendChild(dmFile);
                }
            }
            request.AppendChild(dmFiles);
            body.AppendChild(request);
            envelope.AppendChild(body);
            xml.AppendChild(envelope);

            HttpWebResponse response = SendXmlRequest(xml, GetEndPointUrl(ISDSEndPoint.Operations), SoapVersion.Soap11, null, null);
            if (response == null)
                return null;
            if (!ValidateResponse(response))
                return new IMessageResult(response);

            XmlDocument reply = new XmlDocument { XmlResolver = null };
            reply.Load(response.GetResponseStream());
            XmlNodeList nodes = reply.GetElementsByTagName("CreateMessageResponse", IsdsV20Ns);
            XmlElement result = nodes.Count > 0 ? (XmlElement)nodes[0] : reply.DocumentElement;
            string messageId = GetElementText(result, "dmID", IsdsV20Ns);
            Logger.Log("IsdsClient.CreateMessage: message id " + messageId, Logger.Verbosity.Basic);
            return new IMessageResult(result, DataMessageType.SENT, messageId);
        }

        /// <summary>
        /// The MIME type ISDS expects for a file, by its extension.
        /// </summary>
        private static string GetMimeType(string filePath)
        {
            switch ((Path.GetExtension(filePath) ?? string.Empty).ToLowerInvariant())
            {
                case ".pdf": return "application/pdf";
                case ".xml": return "application/xml";
                case ".txt": return "text/plain";
                case ".zfo": return "application/vnd.software602.filler.form-xml-zip";
                case ".p7s": return "application/pkcs7-signature";
                case ".p7m": return "application/pkcs7-mime";
                case ".doc": return "application/msword";
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case ".xls": return "application/vnd.ms-excel";
                case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case ".odt": return "application/vnd.oasis.opendocument.text";
                case ".ods": return "application/vnd.oasis.opendocument.spreadsheet";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".tif":
                case ".tiff": return "image/tiff";
                case ".zip": return "application/zip";
                default: return "application/octet-stream";
            }
        }
    }
}
