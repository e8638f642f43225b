namespace Dalvavia.ADIdentity
{
	/// <summary>
	/// Both prefixes end in '-', so "S-1-5-21-" cannot match "S-1-5-210".
	/// </summary>
	public sealed class Constants
	{
		public const string SID_PREFIX_ONPREMISE_AD = "S-1-5-21-";  // generic user
		public const string SID_PREFIX_AZURE_AD     = "S-1-12-1-"; // azure ad with a personal account
	}
}
