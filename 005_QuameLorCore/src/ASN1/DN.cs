/*
 * Collects the organization, unit, common name, country and locality from a distinguished-name
 * sequence. Each entry is a set holding a sequence of an object identifier and a string.
 */
using System;

namespace QuameLor.Core.ASN1
{
	public class DN
	{
		public string Organization { get; private set; }
		public string OrganizationUnit { get; private set; }
		public string CommonName { get; private set; }
		public string Country { get; private set; }
		public string Locality { get; private set; }

		public DN(ASN1Sequence seq)
		{
			if (seq == null || seq.ObjectCount == 0)
				return;

			foreach (var childObj in seq.objects)
			{
				if (childObj is ASN1Set)
				{
					var childSeq = childObj.GetFirstChild();
					if (childSeq is ASN1Sequence)
					{
						// Two successive GetNextInnerObject calls read the identifier and then the
						// value; a pair missing either typed object is skipped.
						var objId = childSeq.GetNextInnerObject();
						var objId2 = (objId is ASN1ObjectIdentifier) ? objId as ASN1ObjectIdentifier : null;
						var prStr = childSeq.GetNextInnerObject();
						var prStr2 = (prStr is ASN1String) ? prStr as ASN1String : null;

						if (objId2 != null && prStr2 != null)
						{
							setFieldValue(objId2.OIDStr, prStr2.Text);
						}
					}
				}
			}
		}

		private void setFieldValue(string id, string val)
		{
			// Empty identifiers or values are ignored, unknown identifiers match no branch, and a
			// repeated identifier overwrites the earlier value.
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(val))
				return;

			if (id.Equals("2.5.4.3", StringComparison.OrdinalIgnoreCase))
			{
				CommonName = val;
			}
			else if (id.Equals("2.5.4.6", StringComparison.OrdinalIgnoreCase))
			{
				Country = val;
			}
			else if (id.Equals("2.5.4.7", StringComparison.OrdinalIgnoreCase))
			{
				Locality = val;
			}
			else if (id.Equals("2.5.4.10", StringComparison.OrdinalIgnoreCase))
			{
				Organization = val;
			}
			else if (id.Equals("2.5.4.11", StringComparison.OrdinalIgnoreCase))
			{
				OrganizationUnit = val;
			}
		}
	}
}
