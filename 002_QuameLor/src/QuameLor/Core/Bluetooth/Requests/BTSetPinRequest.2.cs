/*
 * Builds the XML request that sets, checks or changes the PIN; only the change form sends the
 * current PIN alongside the new one.
 */
using QuameLor.Core.Bluetooth.Model;
using System;

namespace QuameLor.Core.Bluetooth.Requests {
    public class BTSetPinRequest: BTRequest {
        public enum SetPINRequestType {
            New,
            Check,
            Change
        }

        private SetPINRequestType mType;
        private string mCurrPin;
        private string mPin;

        /// <summary>
        /// Passing Change here leaves the current PIN null, which string.Format writes as an empty
        /// value.
        /// </summary>
        public BTSetPinRequest(SetPINRequestType type, string pin): base(XML_NODE_SET_PIN, true) {
            mType = type;
            mPin = pin;
        }

        public BTSetPinRequest(string currentPin, string newPin) : base(XML_NODE_SET_PIN, true) {
            mType = SetPINRequestType.Change;
            mCurrPin = currentPin;
            mPin = newPin;
        }

        public override string getXML() {
            if (mType == SetPINRequestType.Change) {
                const string FORMAT_CHANGE = XML_WITH_TICKET + XML_TAG_PIN_CHANGE_TYPE + XML_TAG_PIN_CURR + XML_TAG_PIN_NEW + XML_NODE_END;
                // The type is sent lower-cased, so SetPINRequestType.Change becomes "change".
                return XML_HEADER + string.Format(FORMAT_CHANGE, rootNodeName, getTicketAsBase64(), mType.ToString().ToLower(), mCurrPin, mPin);
            } else {
                const string FORMAT_OTHER = XML_WITH_TICKET + XML_TAG_PIN_CHANGE_TYPE + XML_TAG_PIN_NEW + XML_NODE_END;
                // New and Check send only the single PIN, placed in the new-PIN tag.
                return XML_HEADER + string.Format(FORMAT_OTHER, rootNodeName, getTicketAsBase64(), mType.ToString().ToLower(), mPin);
            }
        }

        public SetPINRequestType getType() {
            return mType;
        }
    }
}
