/*
 * Extracts distinguished-name fields from a parsed ASN.1 sequence. Each SET child that holds an
 * inner sequence contributes one OID/string pair, which setValueByCommonOID maps onto a property.
 * Fields never found stay null.
 */
using System;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class DN
	{
		string organization = null;

		public string Organization
		{
			get { return organization; }
			private set { organization = value; }
		}

		string organizationUnit = null;

		public string OrganizationUnit
		{
			get { return organizationUnit; }
			private set { organizationUnit = value; }
		}

		string commonName = null;

		public string CommonName
		{
			get { return commonName; }
			private set { commonName = value; }
		}

		string country = null;

		public string Country
		{
			get { return country; }
			private set { country = value; }
		}

		string locality = null;

		public string Locality
		{
			get { return locality; }
			private set { locality = value; }
		}

		public DN(ASN1Sequence seq)
		{
			if(seq == null || seq.ObjectCount == 0)
			{
				return;
			}

			// Non-SET children are skipped, as are SETs whose first child is not a sequence.
			foreach(ASN1Object child in seq.objects)
			{
				// Definition: each SubISsuer is ASN1Set type only
				if(child as ASN1Set != null)
				{
					ASN1Object first = child.GetFirstChild();

					// Definition: ASN1Sequence always consists of OID and "naming" string
					if(first as ASN1Sequence != null)
					{
						// The results of two successive GetNextInnerObject calls are taken as the
						// OID and then the string; if either has the wrong type, the pair is
						// dropped.
						ASN1Object second = first.GetNextInnerObject();
						ASN1Object oidObject = (second as ASN1ObjectIdentifier != null) ? (second as ASN1ObjectIdentifier) : null;

						ASN1Object third = first.GetNextInnerObject();
						ASN1String oidString = (third as ASN1String != null) ? (third as ASN1String) : null;
					
						// Definition: OID and StringOID are mandatory - cannot verify if wrong DN!
						 if(oidObject != null && oidString != null)
						{
							setValueByCommonOID((oidObject as ASN1ObjectIdentifier).OIDStr, oidString.Text);
						}
					}
				}
			}
		}

		void setValueByCommonOID(string oid, string str)
		{
			// Definition: OID and String mandatory, cannot verify if OID or String is missing/empty
			if (string.IsNullOrEmpty(oid) || string.IsNullOrEmpty(str))
			{
				return;
			}

			if(oid.Equals("2.5.4.3", StringComparison.OrdinalIgnoreCase))
			{
				CommonName = str;
			}

			else if (oid.Equals("2.5.4.6", StringComparison.OrdinalIgnoreCase))
			{
				Country = str;
			}

			else if (oid.Equals("2.5.4.7", StringComparison.OrdinalIgnoreCase))
			{
				Locality = str;
			}

			else if (oid.Equals("2.5.4.10", StringComparison.OrdinalIgnoreCase))
			{
				Organization = str;
			}

			else if (oid.Equals("2.5.4.11", StringComparison.OrdinalIgnoreCase))
			{
				OrganizationUnit = str;
			}
		}
	}
}
