/*
 * Wraps a certificate held under an [0] context attribute. Only the certificate info is decoded,
 * from the first sequence inside the attribute's first sequence child; otherwise Info stays null.
 */
using System;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ExtendedCertificate
	{
		public CertificateInfo Info;

		public Object AlgorithmIdentifier;
		public Object Signature;

		public ExtendedCertificate(ASN1A0Attribute a0)
		{
			if(a0 == null || a0.ObjectCount == 0)
			{
				return;
			}

			ASN1Object firstChild = a0.GetFirstChild();

			if(firstChild as ASN1Sequence != null)
			{
				Info = new CertificateInfo((firstChild as ASN1Sequence).GetFirstChild() as ASN1Sequence);
				// AlgorithmIdentifier & Signature decoding is omitted
			}
		}
	}
}
