/*
 * Extracts the version, serial number, validity dates and distinguished names from the children of
 * a certificate-information sequence. Each child is identified by its type, and a nested sequence
 * by the type of its first child.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuameLor.Core.ASN1
{
	public class CertificateInfo
	{
		private List<DN> ainfo;

		public DN Issuer { get; private set; } = null;
		public DN Subject { get; private set; } = null;
		public DateTimeOffset ValidFrom { get; private set; } = DateTimeOffset.MinValue;
		public DateTimeOffset ValidTo { get; private set; } = DateTimeOffset.MinValue;
		public string SerialNumber { get; private set; } = string.Empty;
		public string Version { get; private set; } = string.Empty;

		public CertificateInfo(ASN1Sequence sequence)
		{
			if (sequence == null || sequence.ObjectCount == 0)
				return;

			foreach (var childObj in sequence.objects)
			{
				if (childObj is ASN1A0Attribute)
				{
					var v = childObj.GetFirstChild();
					if (v is ASN1Integer)
						Version = (v as ASN1Integer).getValueAsString();
				}
				else if (childObj is ASN1Integer)
				{
					SerialNumber = (childObj as ASN1Integer).getValueAsHexString();
				}
				else if (childObj is ASN1Sequence)
				{
					var v = childObj as ASN1Sequence;
					var t = v.GetFirstChild();

					// Sequences that start with an object identifier carry no field read here, so
					// they are skipped.
					if (t is ASN1ObjectIdentifier)
					{
						continue;
					}
					else if (t is ASN1Set)
					{
						if (ainfo == null)
							ainfo = new List<DN>();

						ainfo.Add(new DN(v));
					}
					else if (t is ASN1UTCTime)
					{
						ValidFrom = (t as ASN1UTCTime).Time;
						var f = v.GetObjectAt(1);
						if (f is ASN1UTCTime)
							ValidTo = (f as ASN1UTCTime).Time;
					}
				}
			}

			if (ainfo != null)
			{
				if (ainfo.Count > 0)
				{
					// With one name, it becomes Subject; with more, the last two are Issuer then
					// Subject, so three names give Issuer at index 1 and Subject at index 2.
					if (ainfo.Count == 1)
					{
						Subject = ainfo.ElementAt(0);
					}
					else
					{
						Issuer = ainfo.ElementAt(ainfo.Count - 2);
						Subject = ainfo.ElementAt(ainfo.Count - 1);
					}
				}
			}
		}
	}
}
