/*
 * Keeps the root's whole inner text: as base64Data when the base result code is zero, otherwise as
 * errorDescription. The other field stays null.
 */
using System.Xml;

namespace QuameLor.Core.Bluetooth.Responses
{
  public class BTPlainResponse : BTResponse
  {
    public const string NODE_NAME = "BTPlainResponse";

    // Response data:
    public string errorDescription;
    public string base64Data;

    public BTPlainResponse() : base()
    {
    }

    public BTPlainResponse(XmlElement root) : base(root)
    {
      if (root == null) return;

      if (resultCode == 0)
      {
        base64Data = root.InnerText;
      }
      else
      {
        errorDescription = root.InnerText;
      }
    }
  }
}
