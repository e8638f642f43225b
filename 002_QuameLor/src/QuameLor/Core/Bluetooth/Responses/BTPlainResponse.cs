/*
 * Wraps a reply whose whole payload is the root element's text. That text is treated as base64
 * data on success and as an error description otherwise.
 */
using System.Xml;
using QuameLor.Core.Bluetooth.Model;

namespace QuameLor.Core.Bluetooth.Responses
{
    public class BTPlainResponse : BTResponse
    {
        new public const string NODE_NAME = "BTPlainResponse";

        public string errorDescription;
        public string base64Data;

        public BTPlainResponse()
        {
        }

        public BTPlainResponse(XmlElement root)
            : base(root)
        {
            if (root is null)
                return;
            // Only one of the two fields is set; the other stays null.
            if (resultCode == (byte)Codes.ProcessedOK)
                base64Data = root.InnerText;
            else
                errorDescription = root.InnerText;
        }
    }
}
