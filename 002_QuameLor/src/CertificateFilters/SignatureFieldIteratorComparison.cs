/*
 * Compares two DigitalSignatureFieldIterator values with the != operator of that type.
 */
using pdftron.PDF;

namespace CertificateFilters;

internal sealed class SignatureFieldIteratorComparison
{
	internal static bool IsNotEqual(DigitalSignatureFieldIterator left, DigitalSignatureFieldIterator right)
	{
		return left != right;
	}
}
