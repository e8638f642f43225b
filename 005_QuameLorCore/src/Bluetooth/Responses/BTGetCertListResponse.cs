/*
 * Parses a Bluetooth certificate-list reply from XML: the BTResponse base reads the result code,
 * and only when it is zero is every CertList element below root turned into a BTCertificateInfo.
 */
using QuameLor.Core.Bluetooth.Model;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using static QuameLor.PS.Targets.PSCertTarget;

namespace QuameLor.Core.Bluetooth.Responses
{
  public class BTGetCertListResponse : BTResponse
  {
    public List<BTCertificateInfo> certList;

    public const string NODE_NAME = "BTGetCertListResponse";

    public BTGetCertListResponse() : base()
    {
    }

    public BTGetCertListResponse(XmlElement root) : base(root)
    {
      if (root == null) return;
      // With a null root or a nonzero result, certList stays null rather than empty, so callers
      // must check for null.
      if (resultCode != 0) return;

      var btResposneNode = root.GetElementsByTagName("BTGetCertListResponse");
      if (btResposneNode == null) return;

      var certListNode = root.GetElementsByTagName("CertList");
      if (certListNode == null) return;

      // There is one BTCertificateInfo per CertList element found anywhere below root; if none are
      // found, certList is an empty list.
      this.certList = new List<BTCertificateInfo>(certListNode.Count);

      foreach (XmlElement cert in certListNode)
      {
        certList.Add(new BTCertificateInfo(cert));
      }
    }
  }
}
