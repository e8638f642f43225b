using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using QuameLor.Core.Logging;
using QuameLor.ISDS.Model;

namespace App.Signing
{
    /// <summary>
    /// The message lists of the data box (ISDS GetListOfReceivedMessages and
    /// GetListOfSentMessages), the folder downloads go to, and the release of the client.
    /// </summary>
    public partial class IsdsClient
    {
        /// <summary>
        /// ISDS dmStatusFilter value that lists messages in every state.
        /// </summary>
        private const string AllStatesFilter = "-1";

        /// <summary>
        /// Received messages delivered between fromTime and toTime, at most limit of them from the
        /// offset-th on (0 is the first); orgUnitNum and boxId narrow the list to an organisation
        /// unit or a recipient box when given. The list's status tells a failure; null when no
        /// reply came.
        /// </summary>
        public Task<DataMessageList> GetReceivedMessages(DateTime fromTime, DateTime toTime, string orgUnitNum, string boxId, int offset, int limit)
        {
            return Task.Run(() => LoadMessageList(true, fromTime, toTime, orgUnitNum, boxId, offset, limit));
        }

        /// <summary>
        /// Sent messages, as GetReceivedMessages.
        /// </summary>
        public Task<DataMessageList> GetSentMessages(DateTime fromTime, DateTime toTime, string orgUnitNum, string boxId, int offset, int limit)
        {
            return Task.Run(() => LoadMessageList(false, fromTime, toTime, orgUnitNum, boxId, offset, limit));
        }

        private DataMessageList LoadMessageList(bool received, DateTime fromTime, DateTime toTime, string orgUnitNum, string boxId, int offset, int limit)
        {
            string operation = received ? "GetListOfReceivedMessages" : "GetListOfSentMessages";
            Logger.Log("IsdsClient." + operation + " " + fromTime.ToString("s") + " - " + toTime.ToString("s"), Logger.Verbosity.Basic);
            try
            {
                SoapVersion soapVersion = SoapVersion.Soap11;
                XmlDocument xml = new XmlDocument();
                XmlElement envelope = CreateSoapElement(xml, EnvelopeTag, soapVersion, null);
                XmlElement body = CreateSoapElement(xml, BodyTag, soapVersion, null);
                XmlElement request = xml.CreateElement(operation, IsdsV20Ns);
                AppendValue(xml, request, "dmFromTime", fromTime.ToString(DataMessageList.DateTimeFormat, CultureInfo.InvariantCulture));
                AppendValue(xml, request, "dmToTime", toTime.ToString(DataMessageList.DateTimeFormat, CultureInfo.InvariantCulture));
                if (!string.IsNullOrEmpty(orgUnitNum))
                    AppendValue(xml, request, received ? "dmRecipientOrgUnitNum" : "dmSenderOrgUnitNum", orgUnitNum);
                if (!string.IsNullOrEmpty(boxId))
                    AppendValue(xml, request, received ? "dbIDSender" : "dbIDRecipient", boxId);
                AppendValue(xml, request, "dmStatusFilter", AllStatesFilter);
                AppendValue(xml, request, "dmOffset", (Math.Max(0, offset) + 1).ToString(CultureInfo.InvariantCulture));
                AppendValue(xml, request, "dmLimit", Math.Max(1, limit).ToString(CultureInfo.InvariantCulture));
                body.AppendChild(request);
                envelope.AppendChild(body);
                xml.AppendChild(envelope);

                HttpWebResponse response = SendXmlRequest(xml, GetEndPointUrl(ISDSEndPoint.Operations), soapVersion, null, null);
                if (response == null)
                    return null;
                if (!ValidateResponse(response))
                    return new DataMessageList(response);

                XmlDocument reply = new XmlDocument { XmlResolver = null };
                using (Stream stream = response.GetResponseStream())
                    reply.Load(stream);
                XmlNodeList nodes = reply.GetElementsByTagName(operation + "Response", IsdsV20Ns);
                XmlElement result = nodes.Count > 0 ? (XmlElement)nodes[0] : reply.DocumentElement;
                return new DataMessageList(result, received ? DataMessageListType.LIST_RECEIVED : DataMessageListType.LIST_SENT);
            }
            catch (Exception ex)
            {
                Logger.Log("IsdsClient." + operation + ": " + ex, Logger.Verbosity.Basic);
                return null;
            }
        }

        private static void AppendValue(XmlDocument xml, XmlElement parent, string name, string value)
        {
            XmlElement element = xml.CreateElement(name, IsdsV20Ns);
            element.InnerText = value;
            parent.AppendChild(element);
        }

        /// <summary>
        /// Folder (with a trailing separator) that downloaded messages are written to before they
        /// are attached to a new message; created when missing.
        /// </summary>
        public static string GetDownloadFolder()
        {
            string folder = Path.Combine(QuameLor.Core.Util.GetTempFolder(false), ServiceName);
            Directory.CreateDirectory(folder);
            return folder + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Ends what the client still runs (its worker, its open connection) and forgets the login;
        /// called when the program closes.
        /// </summary>
        public void ComponentsDispose()
        {
            CancelRequest();
            Worker?.Dispose();
            Worker = null;
            ActiveConnection?.Close();
            ActiveConnection = null;
            Reset();
        }
    }
}
