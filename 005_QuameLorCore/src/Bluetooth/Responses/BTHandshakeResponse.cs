/*
 * Reads the handshake reply fields from XML without checking the result code. The app version is
 * read as text, the device ID as hex with its halves swapped, and the public key and salt as
 * Base64. Each value comes from the first matching element and stays null when there is none.
 */
using System;
using System.Xml;

namespace QuameLor.Core.Bluetooth.Responses
{
  public class BTHandshakeResponse : BTResponse
  {
    public const string NODE_NAME = "BTHandshakeResponse";

    // Response data
    public byte[] ServerPublicKey;
    public byte[] Salt;
    public string ServerAppVersion;
    public byte[] DeviceId;

    public BTHandshakeResponse() : base()
    {
    }

    public BTHandshakeResponse(XmlElement root) : base(root)
    {
      if (root == null) return;

      var appVersionNodes = root.GetElementsByTagName("AppVersion");
      if (appVersionNodes != null)
      {
        if (appVersionNodes.Count > 0)
        {
          ServerAppVersion = appVersionNodes[0].InnerText;
        }
      }


      var deviceIdNodes = root.GetElementsByTagName("DeviceId");
      if (deviceIdNodes != null && deviceIdNodes.Count > 0)
      {
        var text = deviceIdNodes[0].InnerText;
        if (!string.IsNullOrEmpty(text))
        {
          // Swapping halfs due to a bug in IPhone app when the resulted array hash digits were swapped
          var swapped = text.Substring(text.Length / 2) + text.Substring(0, text.Length / 2);
          // Example: "0A1B2C3D" becomes "2C3D0A1B" before conversion. For an odd length the longer
          // half moves to the front, so "ABC" becomes "BCA".
          DeviceId = Util.HexToBytes(swapped);
        }
      }

      var publicKeyNodes = root.GetElementsByTagName("PublicKey");
      if(publicKeyNodes != null)
      {
        if (publicKeyNodes.Count > 0)
        {
          // Convert.FromBase64String throws FormatException on invalid text, and the exception
          // leaves this constructor.
          ServerPublicKey = Convert.FromBase64String(publicKeyNodes[0].InnerText);
        }
      }

      var saltNodes = root.GetElementsByTagName("Salt");
      if (saltNodes != null)
      {
        if (saltNodes.Count > 0)
        {
          Salt = Convert.FromBase64String(saltNodes[0].InnerText);
        }
      }
    }
  }
}
