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
			// Nulls become empty elements, so all three elements are always sent. Values are
			// inserted verbatim, so they must not contain XML markup characters.
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64(), (null == mReqId ? "" : mReqId), (null == mAlias ? "" : mAlias), (null == mPassword ? "" : mPassword));
		}
	}
}
