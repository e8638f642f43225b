using Microsoft.Identity.Client;

namespace CertificateFilters;

internal sealed class AccountHolder
{
	/// <summary>
	/// Account passed to sign-in; null until something assigns it, which makes the sign-in use the
	/// first cached account.
	/// </summary>
	internal static IAccount Account;
}
