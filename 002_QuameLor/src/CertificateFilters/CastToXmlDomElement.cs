/*
 * Casts an object to TElXMLDOMElement; an object of another type throws InvalidCastException.
 */
using SBXMLCore;

namespace CertificateFilters;

internal sealed class CastToXmlDomElement
{
	internal static TElXMLDOMElement Cast(object value)
	{
		return (TElXMLDOMElement)value;
	}
}
