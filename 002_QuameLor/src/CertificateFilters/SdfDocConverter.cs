/*
 * Converts a PDFDocEx to SDFDoc with an explicit cast and returns the result.
 */
using System;
using pdftron.SDF;

namespace CertificateFilters;

internal sealed class SdfDocConverter
{
	internal static SDFDoc Convert(QuameLor.Core.PDFDocEx document)
	{
		return (SDFDoc)document;
	}
}
