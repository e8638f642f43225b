using System.Windows.Forms;

namespace CertificateFilters;

internal sealed class Win32WindowHolder
{
	/// <summary>
	/// Owner window for dialogs opened without an explicit parent; null until something assigns
	/// it, and a null owner leaves the dialog unparented.
	/// </summary>
	internal static IWin32Window Owner;
}
