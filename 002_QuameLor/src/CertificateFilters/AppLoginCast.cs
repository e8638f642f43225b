using QuameLor.Core.Login;

namespace CertificateFilters;

internal sealed class AppLoginCast
{
	/// <summary>
	/// Throws InvalidCastException unless value is an AppLogin or a subclass; null passes through.
	/// </summary>
	internal static AppLogin CastToAppLogin(object value)
	{
		return (AppLogin)value;
	}
}
