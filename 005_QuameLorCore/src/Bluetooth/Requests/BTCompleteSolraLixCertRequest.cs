/*
 * Builds the XML for a request carrying a request id, an alias and a password. The constructor
 * stores the three strings, and getXML writes them with the ticket as attributes of one
 * self-closing element.
 */
#region

using System;
using QuameLor.Core.Bluetooth.Model;

#endregion

namespace QuameLor.Core.Bluetooth.Requests {
	public class BTCompleteSolraLixCertRequest: BTRequest{
		private string requestId, saveWithAlias, saveWithPassword;

		public BTCompleteSolraLixCertRequest(string requestId, string saveWithAlias, string saveWithPassword)
				: base(BT.MSG_REQUEST_COMPLETE_SOLRALIX_CERT, true){
			this.requestId = requestId;
			this.saveWithAlias = saveWithAlias;
			this.saveWithPassword = saveWithPassword;
		}

		public override string getXML(){
			const string rootNode = "<{0} ticket=\"{1}\" requestId=\"{2}\" saveWithAlias=\"{3}\" saveWithPassword=\"{4}\" />";
			// A null field is written as an empty value, so every attribute is always present; for
			// example, a null alias gives saveWithAlias="".
			return XML_HEADER + String.Format(rootNode,
				rootNodeName,
				getTicketAsBase64(),
				requestId == null? "": requestId,
				saveWithAlias == null? "": saveWithAlias,
				saveWithPassword == null? "": saveWithPassword
			);
		}
	}
}
