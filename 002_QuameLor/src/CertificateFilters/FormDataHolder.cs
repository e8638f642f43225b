/*
 * Holds one FormData in a static field that every caller shares.
 */
using QuameLor.Core.PELDERIA;

namespace CertificateFilters;

internal sealed class FormDataHolder
{
	internal static FormData CachedFormData;
}
