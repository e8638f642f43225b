/*
 * Builds a list of BTPendingCertRequest items from a Bluetooth XML reply whose result code is
 * zero. Each Item element becomes a request tagged with Bluetooth storage and the device name from
 * the Callbacks hook. Its type, creation time and state attributes are then parsed separately, and
 * a bad attribute leaves only that field unset while the item is still added. HasRequests reports
 * whether any item was read.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Bluetooth.Requests;
using QuameLor.Core.PS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace QuameLor.Core.Bluetooth.Responses
{
  public class BTGetPendingCertRequestsListResponse : BTResponse
  {
    public const string NODE_NAME = "BTGetPendingCertRequestsListResponse";

    // Response data:
    public List<BTPendingCertRequest> reqList;

    public BTGetPendingCertRequestsListResponse() : base()
    {
    }

    public BTGetPendingCertRequestsListResponse(XmlElement root) : base(root)
    {
      if (root == null) return;
      if (resultCode != 0) return;

      var reqListNode = root.GetElementsByTagName("ItemList");
      // Both an ItemList and at least one Item must exist, or reqList stays null. Item elements
      // are collected from the whole tree, not only from inside ItemList.
      if (reqListNode == null || reqListNode.Count == 0) return;

      var reqItemsNode = root.GetElementsByTagName("Item");
      if (reqItemsNode == null || reqItemsNode.Count == 0) return;

      reqList = new List<BTPendingCertRequest>(reqItemsNode.Count);
      foreach (XmlElement req in reqItemsNode)
      {
        var reqItem = new BTPendingCertRequest();
        // When no device-name callback is registered, an empty name is used.
        reqItem.SetStorage(PSPendingRequest.TargetStorage.Bluetooth, Callbacks.OnBTGetDeviceName == null ? "" : Callbacks.OnBTGetDeviceName(), null);
        reqItem.ID = req.GetAttribute("RequestId");

        // UNKNOWN remains if RequestType fails to parse, and that value still reaches
        // SetAdditionalData below.
        var reqType = BTGenCertRequest.CertRequestType.UNKNOWN;
        try
        {
          reqType = (BTGenCertRequest.CertRequestType)Enum.Parse(typeof(BTGenCertRequest.CertRequestType), req.GetAttribute("RequestType"), true);
          reqItem.Type = BTGenCertRequest.CertRequestTypeToPSRequestType(reqType);
        }
        catch (Exception)
        {
        }

        long time = 0L;
        try
        {
          // Created is read as a tick count. A missing or non-numeric value yields 0 ticks, which
          // is DateTime.MinValue. Out-of-range ticks make the DateTime constructor throw, and
          // Created is then left unset.
          long.TryParse(req.GetAttribute("Created"), out time);
          DateTime created = new DateTime(time);
          reqItem.Created = created;
        }
        catch (Exception)
        {
        }

        try
        {
          // SetAdditionalData runs before the State parse, so the type name is kept even if State
          // fails.
          reqItem.SetAdditionalData(reqType.ToString());
          reqItem.State = (BTPendingCertRequest.RequestState)Enum.Parse(typeof(BTPendingCertRequest.RequestState), req.GetAttribute("State"), true);
        }
        catch (Exception)
        {
        }

        reqList.Add(reqItem);
      }
    }

    public bool HasRequests()
    {
      return reqList != null ? reqList.Count > 0 : false;
    }
  }
}
