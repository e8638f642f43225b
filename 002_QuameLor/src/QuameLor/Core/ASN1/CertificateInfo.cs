using System;
using System.Collections.Generic;
using System.Linq;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class CertificateInfo
	{
		List<DN> dnList;

		DN issuer = null;

		public DN Issuer
		{
			get { return issuer; }
			private set { issuer = value; }
		}

		DN subject = null;

		public DN Subject
		{
			get { return subject; }
			private set { subject = value; }
		}

		DateTimeOffset validFrom  = DateTimeOffset.MinValue;

		public DateTimeOffset ValidFrom
		{
			get { return validFrom; }
			private set { validFrom = value; }
		}

		DateTimeOffset validTo = DateTimeOffset.MinValue;

		public DateTimeOffset ValidTo
		{
			get { return validTo; }
			private set { validTo = value; }
		}

		string serialNumber = string.Empty;

		public string SerialNumber
		{
			get { return serialNumber; }
			private set { serialNumber = value; }
		}

		string vers = string.Empty;

		public string Version
		{
			get { return vers; }
			private set { vers = value; }
		}

		public CertificateInfo(ASN1Sequence sequence)
		{
			// With no input, every property keeps its default: null names, MinValue dates and
			// empty strings.
			if(sequence == null || sequence.ObjectCount == 0)
			{
				return;
			}

			// Each direct child is classified by its type, and for sequences by the type of their
			// first child.
			foreach(ASN1Object obj in sequence.objects)
			{
				// Definition: Version appears only once and is optional
				if(obj as ASN1A0Attribute != null)
				{
					ASN1Object childInteger = obj.GetFirstChild();

					if(childInteger as ASN1Integer != null)
					{
						// This holds the encoded integer, not the version label; X.509 v3 is
						// stored as 2.
						Version = (childInteger as ASN1Integer).getValueAsString();
					}
				}
				// Definition: SerialNumber always is simple Integer and appears only once
				else if (obj as ASN1Integer != null)
				{
					// Any plain integer child overwrites this, so the last one wins.
					SerialNumber = (obj as ASN1Integer).getValueAsHexString();
				}
				// Definition: Signature algorithm can be ignored
				else if (obj as ASN1Sequence != null)
				{
					ASN1Sequence seq = (obj as ASN1Sequence);
					ASN1Object firstObject = seq.GetFirstChild();

					// Definition: Sequence starting with OID is an algorithm identifier => ignore
					if (firstObject as ASN1ObjectIdentifier != null)
					{

					}
					// Definition: Issuer and Subject - possible are multiple occurences, Issuer is second to Last and Subject is last Sequence inside Sequence
					// Definition: if there are no extensions, Issuer and Subject can appear only once
					else if (firstObject as ASN1Set != null)
					{
						if (dnList == null)
						{
							dnList = new List<DN>();
						}
						dnList.Add(new DN(seq));
					}
					// Definition: ValidTime/From to appears only once
					else if (firstObject as ASN1UTCTime != null)
					{
						ValidFrom = (firstObject as ASN1UTCTime).Time;
						ASN1Object secondObject = seq.GetObjectAt(0x1);

						if (secondObject as ASN1UTCTime != null)
						{
							ValidTo = (secondObject as ASN1UTCTime).Time;
						}
					}
				}
			}

			// Definition: Subject is always the last Sequence, Issuer is second to Last object
			// Definition if Subject/Issuer occure multiple times, because there can be more extendedSequences
			if (dnList != null)
			{
				if (dnList.Count > 0)
				{
					// With a single name only Subject is set, and Issuer stays null.
					if (dnList.Count == 1)
					{
						Subject = dnList.ElementAt(0x0);
					}

					else
					{
						Issuer = dnList.ElementAt(dnList.Count - 2);
						Subject = dnList.ElementAt(dnList.Count - 1);
					}
				}
			}
		}

	}
}
