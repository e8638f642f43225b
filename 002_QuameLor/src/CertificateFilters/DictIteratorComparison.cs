using pdftron.SDF;

namespace CertificateFilters;

internal sealed class DictIteratorComparison
{
	/// <summary>
	/// True when the two iterators are not equal by Equals; two nulls are equal.
	/// </summary>
	internal static bool IsNotEqual(DictIterator left, DictIterator right)
	{
		return !object.Equals(left, right);
	}
}
