/*
 * Reads a sign-master query reply. When the base result code is zero, it copies the first
 * RequestID, RequestState, CertSerial, Status and StatusMsg elements into fields, and any missing
 * element leaves its field at the default.
 */
using QuameLor.Core.Bluetooth.Model;
using System;
using System.Xml;

namespace QuameLor.Core.Bluetooth.Responses
{
  public class BTQuerySignMasterResponse : BTResponse
  {
    public const string NODE_NAME = "BTQuerySignMasterResponse";

    // Response data:
    public string RequestID;
    public BTPendingCertRequest.RequestState RequestState;
    public string CertSerial;
    public string Status;
    public string StatusMsg;

    public BTQuerySignMasterResponse() : base()
    {
    }

    public BTQuerySignMasterResponse(XmlElement root) : base(root)
    {
      if (root == null) return;
      // On a nonzero result every field keeps its default value.
      if (resultCode != 0) return;

      var responseNodes = root.GetElementsByTagName("RequestID");
      if (responseNodes != null)
      {
        if (responseNodes.Count > 0)
        {
          RequestID = responseNodes[0].InnerText;
        }
      }

      responseNodes = root.GetElementsByTagName("RequestState");
      if (responseNodes != null)
      {
        if (responseNodes.Count > 0)
        {
          try
          {
            // The parse ignores case. If the text names no member, RequestState keeps the enum's
            // default value.
            this.RequestState = (BTPendingCertRequest.RequestState)Enum.Parse(typeof(BTPendingCertRequest.RequestState), responseNodes[0].InnerText, true);
          }
          catch(Exception)
          {
          }
        }
      }

      responseNodes = root.GetElementsByTagName("CertSerial");
      if (responseNodes != null)
      {
        if (responseNodes.Count > 0)
        {
          CertSerial = responseNodes[0].InnerText;
        }
      }

      // GetElementsByTagName matches names exactly, so "Status" does not pick up StatusMsg
      // elements; each is read by its own lookup.
      responseNodes = root.GetElementsByTagName("Status");
      if (responseNodes != null)
      {
        if (responseNodes.Count > 0)
        {
          Status = responseNodes[0].InnerText;
        }
      }

      responseNodes = root.GetElementsByTagName("StatusMsg");
      if (responseNodes != null)
      {
        if (responseNodes.Count > 0)
        {
          StatusMsg = responseNodes[0].InnerText;
        }
      }
    }
  }
}
