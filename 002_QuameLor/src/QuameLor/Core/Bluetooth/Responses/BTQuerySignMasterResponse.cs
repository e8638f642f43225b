/*
 * Parses the device's answer to a SignMaster query: the request ID, request state, certificate
 * serial, status and status message. Nothing is read unless the base result code is processed-OK.
 * Each value comes from the first element with its tag, and a missing element leaves its field at
 * its default.
 */
using System;
using System.Xml;
using QuameLor.Core.Bluetooth.Model;
using static QuameLor.Core.Bluetooth.Requests.BTGenCertRequest;

namespace QuameLor.Core.Bluetooth.Responses
{
    public class BTQuerySignMasterResponse : BTResponse
    {
        new public const string NODE_NAME = "BTQuerySignMasterResponse";

        public string RequestID;
        public BTPendingCertRequest.RequestState RequestState;
        public string CertSerial;
        public string Status;
        public string StatusMsg;

        public BTQuerySignMasterResponse()
        {
        }

        public BTQuerySignMasterResponse(XmlElement root)
            : base(root)
        {
            if (root is null)
                return;

            if (resultCode != (byte)Codes.ProcessedOK)
                return;

            XmlNodeList reqId = root.GetElementsByTagName("RequestID");
            if (reqId is object)
            {
                if (reqId.Count > 0)
                {
                    RequestID = reqId[0].InnerText;
                }
            }
            // The same node-list variable is reused for each tag lookup in turn.
            reqId = root.GetElementsByTagName("RequestState");
            if (reqId is object)
            {
                if (reqId.Count > 0)
                {
                    try
                    {
                        // The parse ignores case, and Enum.Parse also accepts numeric strings. Any
                        // other unrecognized text is swallowed, which leaves RequestState at the
                        // enum's default value.
                        RequestState = (BTPendingCertRequest.RequestState)Enum.Parse(typeof(BTPendingCertRequest.RequestState), reqId[0].InnerText, true);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            reqId = root.GetElementsByTagName("CertSerial");
            if (reqId is object)
            {
                if (reqId.Count > 0)
                {
                    CertSerial = reqId[0].InnerText;
                }
            }
            // GetElementsByTagName matches whole names, so "Status" does not also pick up
            // StatusMsg elements.
            reqId = root.GetElementsByTagName("Status");
            if (reqId is object)
            {
                if (reqId.Count > 0)
                {
                    Status = reqId[0].InnerText;
                }
            }
            reqId = root.GetElementsByTagName("StatusMsg");
            if (reqId is object)
            {
                if (reqId.Count > 0)
                {
                    StatusMsg = reqId[0].InnerText;
                }
            }
        }
    }
}
