/*
 * Parses the pending certificate request list into reqList, one BTPendingCertRequest per Request
 * element. Each entry is marked as Bluetooth-stored under the current device name, and its id,
 * type, creation time and state are then read from attributes. A bad attribute leaves that field
 * unset, but the entry is still added.
 */
namespace QuameLor.Core.Bluetooth.Responses
{
	using Core.Bluetooth.Model;
	using System;
	using System.Xml;
	using static Core.Bluetooth.Model.BTPendingCertRequest;
	using static Core.PS.PSPendingRequest;
	using static QuameLor.Core.Bluetooth.Requests.BTGenCertRequest;

	/// <summary>
	/// Response containing the list of pending certificate requests.
	/// </summary>
	public class BTGetPendingCertRequestsListResponse : BTResponse
	{
		public const string NODE_NAME = "BTGetPendingCertRequestsListResponse";

		public System.Collections.Generic.List<BTPendingCertRequest> reqList;

		public BTGetPendingCertRequestsListResponse() : base()
		{
		}

		/// <summary>
		/// Creates the response.
		/// </summary>
		/// <param name="root">Root element of the response. Should be PendingCertRequestsList .</param>
		public BTGetPendingCertRequestsListResponse(XmlElement root) : base(root)
		{
			if (null == root || RESULT_CODE_OK != this.resultCode)
			{
				return;
			}

			XmlNodeList requests = root.GetElementsByTagName(PENDING_REQUESTS_NODE);
			// An OK response without the list node or without Request elements leaves reqList
			// null, which HasRequests reports as false.
			if (null == requests || 0 == requests.Count)
			{
				return;
			}

			XmlNodeList reqNodeList = root.GetElementsByTagName("Request");
			if (null == reqNodeList || 0 == reqNodeList.Count)
			{
				return;
			}

			this.reqList = new System.Collections.Generic.List<BTPendingCertRequest>(reqNodeList.Count);

			foreach (XmlElement element in reqNodeList)
			{
				BTPendingCertRequest req = new BTPendingCertRequest();
				// The device name comes from the optional callback, or is an empty string when no
				// callback is registered.
				req.SetStorage(QuameLor.Core.PS.PSPendingRequest.TargetStorage.Bluetooth, null, (null == Callbacks.OnBTGetDeviceName ? "" : Callbacks.OnBTGetDeviceName()), null);
				req.ID = element.GetAttribute("Id");

				QuameLor.Core.Bluetooth.Requests.BTGenCertRequest.CertRequestType btRequestType = QuameLor.Core.Bluetooth.Requests.BTGenCertRequest.CertRequestType.UNKNOWN;
				try
				{
					// Parsing ignores case and also accepts numbers, so psqp or 3 both give PSQP
					// and the Type psqp. A failed parse leaves the type UNKNOWN and req.Type
					// unset.
					btRequestType = (QuameLor.Core.Bluetooth.Requests.BTGenCertRequest.CertRequestType)Enum.Parse(typeof(QuameLor.Core.Bluetooth.Requests.BTGenCertRequest.CertRequestType), element.GetAttribute("Type"), true);
					req.Type = QuameLor.Core.Bluetooth.Requests.BTGenCertRequest.CertRequestTypeToPSRequestType(btRequestType);
				}
				catch (Exception)
				{
					//empty
				}

				long tics = 0;
				try
				{
					// Created is a tick count. A non-numeric value leaves tics at zero, which
					// gives DateTime.MinValue. A negative value makes the DateTime constructor
					// throw, which leaves Created unset.
					var pr = long.TryParse(element.GetAttribute("Created"), out tics);
					DateTime time = new DateTime(tics);
					req.Created = time;
				}
				catch (Exception)
				{
					//empty
				}

				try
				{
					// The additional data is the Bluetooth type name, which is UNKNOWN when the
					// type could not be parsed.
					req.SetAdditionalData(btRequestType.ToString());
					req.State = (BTPendingCertRequest.RequestState)Enum.Parse(typeof(BTPendingCertRequest.RequestState), element.GetAttribute("State"), true);
				}
				catch (Exception)
				{
					//empty
				}

				this.reqList.Add(req);
			}
		}

		public bool HasRequests()
		{
			return null != this.reqList && 0 < this.reqList.Count;
		}
	}
}
