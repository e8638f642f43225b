using pdftron.SDF;

namespace CertificateFilters;

internal sealed class DictIteratorHolder
{
	/// <summary>
	/// The "key not found" iterator that lookups are compared with; null until something assigns
	/// it.
	/// </summary>
	internal static DictIterator Iterator;
}
