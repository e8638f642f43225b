namespace QuameLor.Core.Bluetooth.Responses
{
	using Core.Bluetooth.Model;

	/// <summary>
	/// Response containing the list of certificates expiring soon.
	/// </summary>
	public class BTGetExpiringCertListResponse : BTResponse
	{
		/// <summary>
		/// Has no XML constructor, so only an empty instance can be built.
		/// </summary>
		public BTGetExpiringCertListResponse() : base()
		{
		}
	}
}
