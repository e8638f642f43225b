/*
 * Builds the XML for a key-exchange request. It carries a public key and, optionally, p and g
 * values, all base64-encoded into one template together with the root node name and ticket.
 */
using QuameLor.Core.Bluetooth.Model;
using System;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTDHRequest : BTRequest
    {
        //MUST HAVE
        private byte[] mDHPublicKey;

        //NON MANDATORY
        private byte[] mDHPkey;
        private byte[] mDHGkey;


        /// <summary>
        /// This constructor leaves p and g null, so getXML sends them as empty values.
        /// </summary>
        public BTDHRequest(byte[] publicKey)
            : base("BTDHRequest", true)
        {
            Util.CheckInitialized();
            mDHPublicKey = publicKey;
        }

        public BTDHRequest(byte[] publicKey, byte[] p, byte[] g)
            : base("BTDHRequest", true)
        {
            Util.CheckInitialized();
            mDHPublicKey = publicKey;
            mDHPkey = p;
            mDHGkey = g;
        }

        /// <summary>
        /// The template receives its values in the order p, g, public key. The public key has no
        /// null check, and Convert.ToBase64String throws ArgumentNullException if it is null.
        /// </summary>
        override public string getXML()
        {
            return string.Concat(
                   XML_HEADER,
                   string.Format(BTRequests.getDHPubKExchangeTemplate(),
                         rootNodeName,
                         getTicketAsBase64(),
                         mDHPkey is null ? "" : Convert.ToBase64String(mDHPkey),
                         mDHGkey is null ? "" : Convert.ToBase64String(mDHGkey),
                         Convert.ToBase64String(mDHPublicKey)
                   )
             );
        }

    }
}
