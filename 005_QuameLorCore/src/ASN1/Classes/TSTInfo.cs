/*
 * Extracts the generation time and the authority name from timestamp-token content. The
 * constructor unwraps the A0 node, then an octet string, then that string's inner sequence. It
 * returns early at any layer of the wrong type, which leaves the defaults in place.
 */
using System;
using QuameLor.Core.ASN1.Model;
using System.CodeDom.Compiler;

namespace QuameLor.Core.ASN1.Classes
{
    public class TSTInfo
    {
		public string Version
		{
			get
			{
				return this.version;
			}
		}

		public DateTime Time
		{
			get
			{
				return this.time;
			}
		}

		public DN GeneralName
		{
			get
			{
				return this.generalName;
			}
		}

		public TSTInfo(ASN1A0Attribute a0)
		{
			if (a0 != null && a0.ObjectCount != 0)
			{
				ASN1OctetString asn1OctetString;
				if ((asn1OctetString = (a0.GetFirstChild() as ASN1OctetString)) == null)
				{
					return;
				}
				// An octet string with no parsed children is parsed here, so that its encoded
				// sequence can be read.
				if (asn1OctetString.ObjectCount == 0)
				{
					asn1OctetString.ProcessChildren();
				}
				ASN1Sequence asn1Sequence;
				if ((asn1Sequence = (asn1OctetString.GetFirstChild() as ASN1Sequence)) == null)
				{
					return;
				}
				for (int i = 0; i < asn1Sequence.ObjectCount; i++)
				{
					ASN1Object objectAt = asn1Sequence.GetObjectAt(i);
					ASN1GeneralizedTime asn1GeneralizedTime;
					if ((asn1GeneralizedTime = (objectAt as ASN1GeneralizedTime)) != null)
					{
						// The value is converted to local time, and a later generalized time
						// overwrites an earlier one. Without any, Time stays DateTime.MinValue.
						this.time = asn1GeneralizedTime.Time.ToLocalTime().DateTime;
					}
					else if (objectAt is ASN1A0Attribute)
					{
						ASN1Object firstChild = objectAt.GetFirstChild();
						if (firstChild != null)
						{
							// The name may come wrapped in an A4 tag or as a bare sequence, and
							// both forms become a DN.
							if (firstChild is ASN1A4Attribute)
							{
								this.generalName = new DN(firstChild.GetFirstChild() as ASN1Sequence);
							}
							else if(firstChild is ASN1Sequence)
							{
								this.generalName = new DN(firstChild as ASN1Sequence);
							}
						}
					}
				}
			}
		}

		private string version;

		private DN generalName;

		private DateTime time = DateTime.MinValue;
	}
}
