// Stand-in for SecureBlackbox unit SBPKCS7 (not served): the attribute list of PKCS#7/CMS
// structures (signed and unsigned attributes of a signature, attributes of a certificate
// request). OIDs are kept as the content bytes of their DER encoding, values as DER; the list is
// read from and turned into BouncyCastle's ASN.1 attribute sets.
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;

namespace SBPKCS7
{
    public class TElPKCS7Attributes
    {
        readonly List<byte[]> types = new List<byte[]>();
        readonly List<List<byte[]>> values = new List<List<byte[]>>();

        public TElPKCS7Attributes()
        {
        }

        /// <summary>Number of attributes; raising it adds empty attributes at the end.</summary>
        public int Count
        {
            get => types.Count;
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException(nameof(value));
                while (types.Count < value) { types.Add(new byte[0]); values.Add(new List<byte[]>()); }
                while (types.Count > value) { types.RemoveAt(types.Count - 1); values.RemoveAt(values.Count - 1); }
            }
        }

        /// <summary>Type (OID content bytes) of the attribute.</summary>
        public byte[] get_Attributes(int Index) => types[Index];

        public void set_Attributes(int Index, byte[] Value) => types[Index] = Value ?? new byte[0];

        /// <summary>The DER-encoded values of the attribute; the list can be added to.</summary>
        public List<byte[]> get_Values(int Index) => values[Index];

        internal static TElPKCS7Attributes From(Asn1Set set)
        {
            var result = new TElPKCS7Attributes();
            if (set == null) return result;
            foreach (Asn1Encodable element in set)
            {
                var attribute = Attribute.GetInstance(element);
                result.types.Add(SBStandIn.Oids.FromString(attribute.AttrType.Id));
                var list = new List<byte[]>();
                foreach (Asn1Encodable value in attribute.AttrValues) list.Add(value.GetEncoded(Asn1Encodable.Der));
                result.values.Add(list);
            }
            return result;
        }

        /// <summary>The attributes as an ASN.1 SET OF Attribute (attributes without a type are left out).</summary>
        internal Asn1Set ToAsn1Set()
        {
            var vector = new Asn1EncodableVector();
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i] == null || types[i].Length == 0) continue;
                var attributeValues = new Asn1EncodableVector();
                foreach (byte[] value in values[i]) attributeValues.Add(Asn1Object.FromByteArray(value));
                vector.Add(new Attribute(SBStandIn.Oids.ToIdentifier(types[i]), new DerSet(attributeValues)));
            }
            return new DerSet(vector);
        }
    }
}
