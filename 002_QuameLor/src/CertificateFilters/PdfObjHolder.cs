using pdftron.SDF;

namespace CertificateFilters;

internal sealed class PdfObjHolder
{
	/// <summary>
	/// The "no object" result; null until something assigns it.
	/// </summary>
	internal static Obj Object;
}
