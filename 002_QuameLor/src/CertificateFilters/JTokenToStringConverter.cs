/*
 * Reads a JToken through Newtonsoft's explicit string conversion, which yields null for a null
 * token.
 */
using System;
using Newtonsoft.Json.Linq;

namespace CertificateFilters;

internal sealed class JTokenToStringConverter
{
	internal static string Convert(JToken token)
	{
		return (string)token;
	}
}
