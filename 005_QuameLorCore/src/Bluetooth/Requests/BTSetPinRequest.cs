/*
 * Builds the XML for setting, checking or changing a PIN, choosing a two-PIN template for Change
 * and a one-PIN template otherwise.
 */
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTSetPinRequest : BTRequest
	{
		public enum SetPINRequestType { New, Check, Change };

		private SetPINRequestType type;
		private string currentPin;
		private string newPin;

		/// <summary>
		/// currentPin stays null here; if Change is passed, getXML uses the change template and the
		/// null current PIN formats as empty.
		/// </summary>
		public BTSetPinRequest(SetPINRequestType type, string pin)
			: base(RequestsImpl.__("btSetPin"), true)
		{
			this.type = type;
			// either new PIN or the PIN that should be checked
			this.newPin = pin;
		}

		/// <summary>
		/// This overload fixes the type to Change and keeps both the old and the new PIN.
		/// </summary>
		public BTSetPinRequest(string currentPin, string newPin)
			: base(RequestsImpl.__("btSetPin"), true)
		{
			this.type = SetPINRequestType.Change;
			this.currentPin = currentPin;
			this.newPin = newPin;
		}

		public override string getXML()
		{
			if (this.type == SetPINRequestType.Change)
			{
				string changeXml = RequestsImpl.__("btSetPinXMLChange");
				// The type name is lowercased, so Change is sent as "change" and New as "new".
				return XML_HEADER + string.Format(changeXml, rootNodeName, getTicketAsBase64(),
					type.ToString().ToLower(), currentPin, newPin);
			}
			else
			{
				string addXml = RequestsImpl.__("btSetPinXML");
				return XML_HEADER + string.Format(addXml, rootNodeName, getTicketAsBase64(), type.ToString().ToLower(), newPin);
			}
		}

		public SetPINRequestType getType()
		{
			return this.type;
		}
	}
}
