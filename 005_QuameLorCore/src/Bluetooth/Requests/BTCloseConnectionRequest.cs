#region

using System;
using QuameLor.Core.Bluetooth.Model;

#endregion

namespace QuameLor.Core.Bluetooth.Requests {
    /// <summary>
    /// Request to inform the target, the communication will be terminated
    /// </summary>
    public class BTCloseConnectionRequest: BTRequest{
        /// <summary>
        /// Create new filled in request
        /// </summary>
        /// <param name="encrypt">encrypt</param>
        public BTCloseConnectionRequest(bool encrypt = true) : base(BT.MSG_REQUEST_CLOSE_CONNECTION, true){
            // The base is always given true; this assignment then replaces that with the caller's
            // choice, so encryption is on unless false is passed.
            bEncryptionRequired = encrypt;
        }

        /// <summary>
        /// Get XML 
        /// </summary>
        /// <returns>xml</returns>
        public override string getXML(){
            // Ticket is the only attribute, so the message carries no payload beyond identifying
            // the session.
            const string rootNode = "<{0} ticket=\"{1}\" />";
            return XML_HEADER + String.Format(rootNode, rootNodeName, getTicketAsBase64());
        }
    }
}
