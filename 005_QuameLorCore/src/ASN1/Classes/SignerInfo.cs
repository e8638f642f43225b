/*
 * Splits a signer-information sequence into its signed attributes, digest algorithm OID, signature
 * algorithm and signature value. The constructor locates each part separately in the same child
 * list, by ASN.1 type and relative position rather than by a fixed index. A missing part leaves
 * its property null instead of throwing. A null sequence leaves every property null except
 * SignedAttributes.
 */
using QuameLor.Core.ASN1.Model;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;

namespace QuameLor.Core.ASN1.Classes
{
    public class SignerInfo
    {
		public ASN1Object ASN1
		{
			get
			{
				return this.asn1;
			}
			private set
			{
				this.asn1 = value;
			}
		}

		public SignedAttributes SignedAttributes
		{
			get
			{
				return this.signedAttributes;
			}
			private set
			{
				this.signedAttributes = value;
			}
		}

		public string DigestAlgorithmOIDStr
		{
			get
			{
				return this.digestAlgorithmOIDStr;
			}
			private set
			{
				this.digestAlgorithmOIDStr = value;
			}
		}

		public ASN1OctetString Signature
		{
			get
			{
				return this.signature;
			}
			private set
			{
				this.signature = value;
			}
		}

		public SignatureAlgorithm SignatureAlgorithm
		{
			get
			{
				return this.signatureAlgorithm;
			}
			private set
			{
				this.signatureAlgorithm = value;
			}
		}

		public SignerInfo(ASN1Sequence obj)
		{
			this.ASN1 = obj;
			ASN1Object asn1Object;
			if (obj == null)
			{
				asn1Object = null;
			}
			else
			{
				List<ASN1Object> list = obj.objects;
				// The first A0 child after the version and signer identifier is treated as the signed attributes.
				asn1Object = ((list != null) ? list.Skip(2).FirstOrDefault((ASN1Object child) => child is ASN1A0Attribute) : null);
			}
			// SignedAttributes is always constructed, and it receives null when obj is null, has
			// no child list, or has no A0 child after the first two children.
			this.SignedAttributes = new SignedAttributes(asn1Object as ASN1A0Attribute);
			ASN1Object asn1Object2;
			if (obj == null)
			{
				asn1Object2 = null;
			}
			else
			{
				List<ASN1Object> list2 = obj.objects;
				if (list2 == null)
				{
					asn1Object2 = null;
				}
				else
				{
					IEnumerable<ASN1Object> source = from child in list2
					where child is ASN1Sequence
					select child;
					// A sequence signer identifier is skipped. The digest OID comes from the next
					// sequence. Without such a sequence, it stays null.
					IEnumerable<ASN1Object> source2 = source.Skip((list2.ElementAtOrDefault(1) is ASN1Sequence) ? 1 : 0);
					ASN1Object asn1Object3 = source2.FirstOrDefault<ASN1Object>();
					if (asn1Object3 == null)
					{
						asn1Object2 = null;
					}
					else
					{
						List<ASN1Object> objects = asn1Object3.objects;
						// Only the first OID inside that sequence is taken, and anything after it,
						// such as parameters, is ignored.
						asn1Object2 = ((objects != null) ? objects.FirstOrDefault((ASN1Object child) => child is ASN1ObjectIdentifier) : null);
					}
				}
			}
			this.DigestAlgorithmOIDStr = (asn1Object2 as ASN1ObjectIdentifier)?.OIDStr;
			ASN1Object asn1Object4;
			if (obj == null)
			{
				asn1Object4 = null;
			}
			else
			{
				List<ASN1Object> list3 = obj.objects;
				// The signature algorithm is read from the last sequence child. With only one
				// sequence, this is the same sequence that was skipped or read above.
				asn1Object4 = ((list3 != null) ? list3.LastOrDefault((ASN1Object child) => child is ASN1Sequence) : null);
			}
			ASN1Sequence asn1Sequence;
			// Without any sequence child, SignatureAlgorithm stays null instead of being built
			// from null.
			if ((asn1Sequence = (asn1Object4 as ASN1Sequence)) != null)
			{
				this.SignatureAlgorithm = new SignatureAlgorithm(asn1Sequence);
			}
			ASN1Object asn1Object5;
			if (obj == null)
			{
				asn1Object5 = null;
			}
			else
			{
				List<ASN1Object> list4 = obj.objects;
				// The signature is the last octet-string child, and it stays null when there is
				// none.
				asn1Object5 = ((list4 != null) ? list4.LastOrDefault((ASN1Object child) => child is ASN1OctetString) : null);
			}
			this.Signature = (asn1Object5 as ASN1OctetString);
		}

		private ASN1Object asn1;

		private SignedAttributes signedAttributes;

		private string digestAlgorithmOIDStr;

		private ASN1OctetString signature;

		private SignatureAlgorithm signatureAlgorithm;
	}
}
