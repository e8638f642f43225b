/*
 * Reads a signed-data structure held in a context-tagged A0 node into its version, content type
 * OID, content and certificate data. The constructor walks the children of the first inner
 * sequence once and picks each child by its ASN.1 type. Every property has a private setter, so an
 * instance does not change after construction.
 */
using QuameLor.Core.ASN1.Model;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace QuameLor.Core.ASN1.Classes
{
    public class SignedData
    {
		public string Version
		{
			get
			{
				return this.version;
			}
			private set
			{
				this.version = value;
			}
		}

		public object ContentInfo
		{
			get
			{
				return this.contentInfo;
			}
			private set
			{
				this.contentInfo = value;
			}
		}

		public string ContentInfoOID
		{
			get
			{
				return this.contentInfoOid;
			}
			private set
			{
				this.contentInfoOid = value;
			}
		}

		public ExtendedCertificate ExtCertificate
		{
			get
			{
				return this.extCertificate;
			}
			private set
			{
				this.extCertificate = value;
			}
		}

		public ASN1Object PKCS7CertificateData
		{
			get
			{
				return this.pkcs7CertificateData;
			}
			private set
			{
				this.pkcs7CertificateData = value;
			}
		}

		public SignedData(ASN1A0Attribute a0)
		{
			// A null or empty attribute, or a first child that is not a sequence, leaves all five
			// properties null.
			if (a0 != null && a0.ObjectCount != 0)
			{
				ASN1Object firstChild = a0.GetFirstChild();
				if (firstChild is ASN1Sequence)
				{
					using (List<ASN1Object>.Enumerator enumerator = (firstChild as ASN1Sequence).objects.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							// Integers become Version, sets are passed over, and children that are
							// not an integer, set, sequence or A0 node are ignored.
							ASN1Object current = enumerator.Current;
							if (current is ASN1Integer)
							{
								this.Version = (current as ASN1Integer).getValueAsString();
							}
							else if (!(current is ASN1Set))
							{
								if (current is ASN1Sequence)
								{
									// The first inner object is expected to be the content type
									// OID, and the next call is taken as the content that follows
									// it.
									ASN1Object nextInnerObject = current.GetNextInnerObject();
									if (nextInnerObject is ASN1ObjectIdentifier)
									{
										this.contentTypeOid = (nextInnerObject as ASN1ObjectIdentifier).OIDStr;
										this.ContentInfoOID = this.contentTypeOid;
										// Timestamp-token content is parsed into a TSTInfo that
										// holds its time and name; any other content type keeps
										// the raw node.
										if (Constants.id_ct_TSTInfo.Equals(this.contentTypeOid))
										{
											this.ContentInfo = new TSTInfo(current.GetNextInnerObject() as ASN1A0Attribute);
										}
										else
										{
											this.ContentInfo = current.GetNextInnerObject();
										}
									}
								}
								else if (current is ASN1A0Attribute)
								{
									// An A0 child is interpreted only through the OID stored from
									// an earlier sequence, so an A0 that comes before the
									// content-info sequence is compared against an unset OID and
									// is not stored.
									if (Constants.id_ct_TSTInfo.Equals(this.contentTypeOid))
									{
										this.ExtCertificate = new ExtendedCertificate(current as ASN1A0Attribute);
									}
									else if (Constants.id_ct_PKCS7TimeStampToken.Equals(this.contentTypeOid))
									{
										this.PKCS7CertificateData = current;
									}
								}
							}
						}
					}
				}
			}
		}

		private string version;

		private object contentInfo;

		private readonly string contentTypeOid;

		private string contentInfoOid;

		private ExtendedCertificate extCertificate;

		private ASN1Object pkcs7CertificateData;
	}
}
