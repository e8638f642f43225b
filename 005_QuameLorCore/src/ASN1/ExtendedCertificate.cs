/*
 * Wraps the certificate information found in the first sequence inside an A0 attribute;
 * AlgorithmIdentifier and Signature are not set here.
 */
namespace QuameLor.Core.ASN1
{
	public class ExtendedCertificate
	{
		public CertificateInfo Info;
		public object AlgorithmIdentifier;
		public object Signature;

		public ExtendedCertificate(ASN1A0Attribute a0)
		{
			if (a0 == null || a0.ObjectCount == 0)
				return;

			var obj = a0.GetFirstChild();
			if (obj is ASN1Sequence)
				Info = new CertificateInfo(obj.GetFirstChild() as ASN1Sequence);
		}
	}
}
