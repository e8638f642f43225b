/*
 * Builds the PIN request in one of three modes. New and Check send a single pin; Change sends the
 * current pin as pin and the new one as pinNew.
 */
using System;
using QuameLor.Core.Bluetooth.Model;
using static QuameLor.Core.Constants;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTSetPinRequest : BTRequest
	{
		private SetPINRequestType mType;
		private string currentPin;
		private string newPin;

		/// <summary>
		/// The lowercased member name is sent as the type attribute, so Change goes out as change,
		/// and renaming a member changes the wire value.
		/// </summary>
		public enum SetPINRequestType{
			New, Check, Change
		}

		// new / check
		public BTSetPinRequest(SetPINRequestType type, string pin) : base(Bluetooth.BTXMLNodes.SetPin, true){
			this.mType = type;
			this.newPin = pin;
		}

		// change
		public BTSetPinRequest(string currentPin, string newPin) : base(Bluetooth.BTXMLNodes.SetPin, true)
		{
			this.mType = SetPINRequestType.Change;
			this.currentPin = currentPin;
			this.newPin = newPin;
		}

		public override string getXML()
		{
			// Only Change adds pinNew; the other two modes put newPin into the pin attribute.
			if (mType == SetPINRequestType.Change)
				return this.XML_HEADER + string.Format(
@"<{0}
{1}
type=""{2}""
pin=""{3}""
pinNew=""{4}""
/>"
					, this.rootNodeName
					, getTicketAsBase64()
					, mType.ToString().ToLower()
					, currentPin
					, newPin
					);
			else
				return this.XML_HEADER + string.Format(
@"<{0}
{1}
type=""{2}""
pin=""{3}""
/>"
					, this.rootNodeName
					, getTicketAsBase64()
					, mType.ToString().ToLower()
					, newPin
					);
		}

		public SetPINRequestType getType()
		{
			return mType;
		}
	}
}
