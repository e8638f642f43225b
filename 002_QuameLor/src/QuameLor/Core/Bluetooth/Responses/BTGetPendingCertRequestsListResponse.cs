/*
 * Parses the device's reply listing pending certificate requests into BTPendingCertRequest
 * objects. The base constructor supplies the result code. reqList is built only for a processed-OK
 * reply that has a PENDING element and at least one REQUEST element; otherwise it stays null. Each
 * request is tagged with Bluetooth storage and the device name, then its ID, type, creation time
 * and state are read from attributes. A bad value is skipped instead of failing the whole list.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PS;
using static QuameLor.Core.Bluetooth.Requests.BTGenCertRequest;

namespace QuameLor.Core.Bluetooth.Responses
{
    public class BTGetPendingCertRequestsListResponse : BTResponse
    {
        new public const string NODE_NAME = "BTGetPendingCertRequestsListResponse";
        public List<BTPendingCertRequest> reqList;

        /// <summary>
        /// The parameterless constructor leaves reqList null, so HasRequests returns false.
        /// </summary>
        public BTGetPendingCertRequestsListResponse()
        {
        }

        public BTGetPendingCertRequestsListResponse(XmlElement root)
            : base(root)
        {
            if (root is null)
                return;

            if (resultCode != (byte)Codes.ProcessedOK)
                return;

            // PENDING only has to exist. The REQUEST elements are then collected from anywhere
            // under root, not only from inside PENDING.
            var pend = root.GetElementsByTagName("PENDING");
            if (pend is null || pend.Count == 0)
                return;

            var reqs = root.GetElementsByTagName("REQUEST");
            if (reqs is null || reqs.Count == 0)
                return;

            reqList = new List<BTPendingCertRequest>(reqs.Count);
            foreach (XmlElement cert in reqs)
            {
                var pr = new BTPendingCertRequest();
                // If no device-name callback is set, the device name is stored as an empty string.
                pr.SetStorage(PSPendingRequest.TargetStorage.Bluetooth, null, Callbacks.OnBTGetDeviceName is null ? "" : Callbacks.OnBTGetDeviceName());

                // GetAttribute returns "" for a missing attribute, so ID is never null.
                pr.ID = cert.GetAttribute("ReqID");

                CertRequestType crType = CertRequestType.UNKNOWN;
                try
                {
                    // The parse ignores case, so "psqp" gives PSQP and then Type "QCAP". A failed
                    // parse leaves Type unset and crType UNKNOWN.
                    crType = (CertRequestType)Enum.Parse(typeof(CertRequestType), cert.GetAttribute("ReqType"), true);
                    pr.Type = CertRequestTypeToPSRequestType(crType);
                }
                catch (Exception)
                {

                }

                long rTime = 0;
                try
                {
                    // Created is read as DateTime ticks. An unparsable value leaves rTime at 0,
                    // which gives DateTime.MinValue. A tick count that is out of range makes the
                    // DateTime constructor throw, and Created is then left unset.
                    Int64.TryParse(cert.GetAttribute("Created"), out rTime);
                    DateTime dt = new DateTime(rTime);
                    pr.Created = dt;
                }
                catch (Exception)
                {

                }

                try
                {
                    // The additional data is set before the state parse, so it survives a bad
                    // Status. It holds the type name, or "UNKNOWN" when the type did not parse.
                    pr.SetAdditionalData(crType.ToString());
                    pr.State = (BTPendingCertRequest.RequestState)Enum.Parse(typeof(BTPendingCertRequest.RequestState), cert.GetAttribute("Status"), true);
                }
                catch (Exception)
                {

                }
                // Every REQUEST element is added, even one whose fields all failed to parse.
                reqList.Add(pr);
            }
        }

        /// <summary>
        /// Returns true only when the list exists and holds at least one entry.
        /// </summary>
        public bool HasRequests()
        {
            if (reqList is null)
                return false;
            return reqList.Count > 0;
        }
    }
}
