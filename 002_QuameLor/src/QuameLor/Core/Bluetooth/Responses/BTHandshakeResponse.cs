/*
 * Reads the device's handshake reply: the app version text, a device ID, a server public key and a
 * salt. Each value comes from the first element with its tag name, and a missing or empty element
 * leaves its field null. Unlike the other responses shown, this one does not check the result code
 * before reading.
 */
using System;
using System.Xml;
using QuameLor.Core.Bluetooth.Model;

namespace QuameLor.Core.Bluetooth.Responses
{
    public class BTHandshakeResponse : BTResponse
    {
        new public const string NODE_NAME = "BTHandshakeResponse";

        public byte[] ServerPublicKey;
        public byte[] Salt;
        public string ServerAppVersion;
        public byte[] DeviceId;

        public BTHandshakeResponse()
        {
        }

        public BTHandshakeResponse(XmlElement root)
            : base(root)
        {
            if (root is null)
                return;

            XmlNodeList appVer = root.GetElementsByTagName("AppVersion");
            if (appVer is object)
            {
                if (appVer.Count > 0)
                {
                    ServerAppVersion = appVer[0].InnerText;
                }
            }
            XmlNodeList device = root.GetElementsByTagName("DeviceID");
            if (device is object)
            {
                if (device.Count > 0)
                {
                    string devHex = device[0].InnerText;
                    if (!string.IsNullOrEmpty(devHex))
                    {
                        // The halves of the hex string are swapped before decoding, so "AABBCCDD"
                        // becomes "CCDDAABB". With an odd length the middle character moves to the
                        // front, so "ABCDE" becomes "CDEAB".
                        string sc = devHex.Substring(devHex.Length / 2);
                        string fs = devHex.Substring(0, devHex.Length / 2);

                        string stdHex = string.Concat(sc, fs);
                        DeviceId = Util.HexToBytes(stdHex);
                    }
                }
            }
            XmlNodeList pk = root.GetElementsByTagName("ServerPublicKey");
            if (pk is object)
            {
                if (pk.Count > 0)
                {
                    // Convert.FromBase64String throws FormatException on malformed text, and that
                    // exception propagates out of the constructor; the same holds for Salt.
                    ServerPublicKey = Convert.FromBase64String(pk[0].InnerText);
                }
            }
            XmlNodeList salt = root.GetElementsByTagName("Salt");
            if (salt is object)
            {
                if (salt.Count > 0)
                {
                    Salt = Convert.FromBase64String(salt[0].InnerText);
                }
            }
        }
    }
}
