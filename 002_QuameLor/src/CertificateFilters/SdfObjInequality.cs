using pdftron.SDF;

namespace CertificateFilters;

internal sealed class SdfObjInequality
{
	/// <summary>
	/// True when the two objects are not equal by Equals; two nulls are equal. XMPParser compares
	/// its metadata stream with the "no object" value of PdfObjHolder this way.
	/// </summary>
	internal static bool IsNotEqual(Obj left, Obj right)
	{
		return !object.Equals(left, right);
	}
}
