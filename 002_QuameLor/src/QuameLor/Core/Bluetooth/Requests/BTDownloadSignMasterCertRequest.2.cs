/*
 * Builds the Sign Master certificate download message. The request id, environment, alias and
 * password go into a fixed template after the Base64 ticket, and any null value is sent as an
 * empty element.
 */
namespace QuameLor.Core.Bluetooth.Requests
{
	using Core.Bluetooth.Model;

	/// <summary>
	/// Message to download Sign Master certificate.
	/// </summary>
	public class BTDownloadSignMasterCertRequest : BTRequest
	{
		private string mRequestId;
		private string mStoreWithAlias;
		private string mStoreWithPassword;
		private string mEnv;

		public BTDownloadSignMasterCertRequest(string requestId, string env, string storeWithAlias, string storeWithPassword) : base("BTDownloadSignMasterCertRequest", true)
		{
			this.mRequestId = requestId;
			this.mStoreWithAlias = storeWithAlias;
			this.mStoreWithPassword = storeWithPassword;
			this.mEnv = env;
		}
		
		public override string getXML()
		{
			#region xmlTemplate

			string xmlTemplate = @"<{0}>
										<Ticket>{1}</Ticket>
										<RequestId>{2}</RequestId>
										<Env>{3}</Env>
										<Alias>{4}</Alias>
										<Password>{5}</Password>
									</{0}>
								";
			#endregion

			// The elements go in the order RequestId, Env, Alias, Password, which differs from the
			// constructor's argument order, so arguments map by name and not by position.
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64(), (null == mRequestId ? "" : mRequestId), (null == mEnv ? "" : mEnv), (null == mStoreWithAlias ? "" : mStoreWithAlias), (null == mStoreWithPassword ? "" : mStoreWithPassword));
		}
	}
}
