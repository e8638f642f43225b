/*
 * Formats the common names of a memory storage's certificates as a braced list; names A and B with
 * the default separator give {<A>,<B>}, and an empty storage gives {}.
 */
using SBCustomCertStorage;
using System.Collections.Generic;
using System.Linq;
using SBX509;

namespace QuameLor.Core.ClassExtensions
{
    public static class TElMemoryCertStorageExtension
	{
		public static string JoinToString(this TElMemoryCertStorage certStorage, string separator = ",")
		{
			var list = new List<string>();
			for (int i = 0; i < certStorage.CertificateList.Count; i++)
			{
				list.Add(certStorage.Certificates[i].SubjectName.CommonName);
			}

			return $"{{{string.Join(separator, list.Select(c => $"<{c}>"))}}}";
		}
	}
}
