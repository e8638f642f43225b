namespace QuameLor.Core.Bluetooth.Requests
{
	using Core.Bluetooth.Model;

	/// <summary>
	/// Message to complete a solralix certificate download.
	/// </summary>
	public class BTCompleteSolraLixCertRequest : BTRequest
	{
		private string mReqId;
		private string mAlias;
		private string mPassword;

		public BTCompleteSolraLixCertRequest(string requestId, string saveWithAlias, string saveWithPassword) : base("BTCompleteSolraLixCertRequest", true)
		{
			mReqId = requestId;
			mAlias = saveWithAlias;
			mPassword = saveWithPassword;
		}
		
		public override string getXML()
		{
			string xmlTemplate = "<{0}><Ticket>{1}</Ticket><RequestId>{2}</RequestId><Alias>{3}</Alias><Password>{4}</Password></{0}>";
			// Nulls become empty elements, so all three elements are always sent. Alias and
			// password are escaped, so XML markup characters in them are sent as text.
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64(), (null == mReqId ? "" : mReqId), (null == mAlias ? "" : System.Security.SecurityElement.Escape(mAlias)), (null == mPassword ? "" : System.Security.SecurityElement.Escape(mPassword)));
		}
	}
}
