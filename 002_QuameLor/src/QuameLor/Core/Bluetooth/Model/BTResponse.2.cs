/*
 * Parses the attributes common to every reply: the result code, an optional new ticket handed to
 * BTRequest for the next request, and the remaining PIN attempts.
 */
using System;
using System.Xml;

namespace QuameLor.Core.Bluetooth.Model {
    public abstract partial class BTResponse {
        /// <summary>
        /// Stays Failed when the response is constructed without a root element.
        /// </summary>
        public BTResultCode resultCode = BTResultCode.Failed;
        public string PlainTextResponseData = "";
        public int RemainingPinAttempts;

        public BTResponse() { }

        public BTResponse(XmlElement root) {
            if (root != null) {
                PlainTextResponseData = root.InnerXml;

                resultCode = (BTResultCode)Int32.Parse(root.GetAttribute(XML_TAG_RESULT_CODE));
                string newTicket = root.GetAttribute(XML_TAG_TICKET);
                if (!string.IsNullOrEmpty(newTicket)) {
                    BTRequest.setNextTicket(Convert.FromBase64String(newTicket));
                }
                string remainingPinAttempts = root.GetAttribute(XML_TAG_PIN_REMAINING);
                if (!string.IsNullOrEmpty(remainingPinAttempts)) {
                    // An unparsable value sets RemainingPinAttempts to 0, the same value it keeps
                    // when the attribute is absent.
                    Int32.TryParse(remainingPinAttempts, out RemainingPinAttempts);
                }
            }
        }
    }
}
