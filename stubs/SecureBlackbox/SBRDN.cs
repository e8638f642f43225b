// Stand-in for SecureBlackbox unit SBRDN (not served): a distinguished name as a list of
// (OID, value, tag) entries, read from and written to BouncyCastle X509Name.
using System;
using System.Collections.Generic;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using SBStandIn;

namespace SBRDN
{
    public class TElRelativeDistinguishedName
    {
        readonly List<byte[]> oids = new List<byte[]>();
        readonly List<byte[]> values = new List<byte[]>();
        readonly List<byte> tags = new List<byte>();

        public TElRelativeDistinguishedName() { }

        internal TElRelativeDistinguishedName(X509Name name)
        {
            var nameOids = name.GetOidList();
            var nameValues = name.GetValueList();
            for (int i = 0; i < nameOids.Count; i++)
                Add(Oids.FromString(nameOids[i].Id), Encoding.UTF8.GetBytes(nameValues[i] ?? ""), 12);
        }

        public int Count
        {
            get => oids.Count;
            set
            {
                while (oids.Count > value) { oids.RemoveAt(oids.Count - 1); values.RemoveAt(values.Count - 1); tags.RemoveAt(tags.Count - 1); }
                while (oids.Count < value) { oids.Add(new byte[0]); values.Add(new byte[0]); tags.Add(0); }
            }
        }

        public int Add(byte[] OID, byte[] Value, byte Tag)
        {
            oids.Add(OID ?? new byte[0]);
            values.Add(Value ?? new byte[0]);
            tags.Add(Tag);
            return oids.Count - 1;
        }

        public int Add(byte[] OID, byte[] Value) => Add(OID, Value, 0);

        public byte[] get_OIDs(int Index) => oids[Index];
        public void set_OIDs(int Index, byte[] Value) => oids[Index] = Value ?? new byte[0];
        public byte[] get_Values(int Index) => values[Index];
        public void set_Values(int Index, byte[] Value) => values[Index] = Value ?? new byte[0];
        public byte get_Tags(int Index) => tags[Index];
        public void set_Tags(int Index, byte Value) => tags[Index] = Value;

        public string GetFirstStringValueByOID(byte[] OID)
        {
            for (int i = 0; i < oids.Count; i++)
                if (SBUtils.__Global.CompareContent(oids[i], OID)) return Encoding.UTF8.GetString(values[i]);
            return "";
        }

        // "CN=..., O=..., C=..." in the order of the entries.
        public string SaveToDNString()
        {
            var parts = new List<string>();
            for (int i = 0; i < oids.Count; i++)
            {
                var oid = Oids.ToIdentifier(oids[i]);
                string key = X509Name.DefaultSymbols.TryGetValue(oid, out string symbol) ? symbol : oid.Id;
                parts.Add(key + "=" + Encoding.UTF8.GetString(values[i]));
            }
            return string.Join(", ", parts);
        }

        // The entries as an X509Name for BouncyCastle (certificate requests).
        internal X509Name ToX509Name()
        {
            var nameOids = new List<DerObjectIdentifier>();
            var nameValues = new List<string>();
            for (int i = 0; i < oids.Count; i++)
            {
                if (oids[i].Length == 0) continue;
                nameOids.Add(Oids.ToIdentifier(oids[i]));
                nameValues.Add(Encoding.UTF8.GetString(values[i]));
            }
            return new X509Name(nameOids, nameValues);
        }
    }
}
