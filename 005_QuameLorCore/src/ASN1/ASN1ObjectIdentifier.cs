/*
 * Holds an OBJECT IDENTIFIER as its raw content bytes plus the dotted string that
 * OID.BytesToString derives from them, read from a buffer or a stream. Reads are clamped to what
 * the buffer or seekable stream still holds. It also builds raw encodings from a dotted string.
 */
using QuameLor.Core.ASN1.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace QuameLor.Core.ASN1
{
    public class ASN1ObjectIdentifier : ASN1Object
    {
        private byte[] bytes;
        private string str;

        public ASN1ObjectIdentifier(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
        {
            if (!this.bIsOK)
            {
                return;
            }
            this.Bytes = new byte[Math.Max(0L, Math.Min((long)(bytes.Length - base.DataGlobalOffset), InnerLength))];
            Array.Copy(bytes, base.DataGlobalOffset, this.Bytes, 0, this.Bytes.Length);
            this.OIDStr = OID.BytesToString(this.Bytes);
        }

        public ASN1ObjectIdentifier(byte[] bytes) : base(6, bytes) { }

        public ASN1ObjectIdentifier(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            Tag = 6;
            Bytes = new byte[GetReadableLength(stream, InnerLength)];
            int num = stream.Read(Bytes, 0, Bytes.Length);
            OIDStr = OID.BytesToString(Bytes);
        }

        public byte[] Bytes
        {
            get { return this.bytes; }

            private set { this.bytes = value; }
        }
        public string OIDStr
        {
            get { return this.str; }

            private set { this.str = value; }
        }

        /// <summary>
        /// For a seekable stream the length is cut to the remaining bytes. The result is never
        /// negative, so a length of -1 gives an empty array.
        /// </summary>
        private static long GetReadableLength(Stream stream, long length)
        {
            if (stream.CanSeek)
            {
                length = Math.Min(length, Math.Max(0L, stream.Length - stream.Position));
            }
            return Math.Max(0L, length);
        }

        public static byte[] CreateRawFromString(string oid)
        {
            List<byte> list = new List<byte>();
            string[] array = oid.Split(new char[] { '.' });
            if (array.Length > 1)
            {
                if (!int.TryParse(array[0], out int num) || !int.TryParse(array[1], out int num2))
                {
                    throw new Exception();
                }
                // The first two arcs share one byte as first*40+second, so 1.2 becomes 42 (0x2A).
                list.Add((byte)(num * 40 + num2));

                List<byte> list2 = new List<byte>();
                for (int i = 2; i < array.Length; i++)
                {
                    list2.Clear();
                    if (!int.TryParse(array[i], out int num3))
                    {
                        throw new Exception();
                    }
                    bool flag = false;
                    // Each later arc is written in base 128, most significant group first, with
                    // the high bit set on every byte except the last. So 840 gives 0x86 0x48, and
                    // 0 still emits a single 0x00 byte because the loop runs once.
                    do
                    {
                        int num4 = num3 & 0x7f;
                        if (flag)
                        {
                            num4 += 128;
                        }
                        list2.Insert(0, (byte)num4);
                        num3 >>= 7;
                        flag = true;
                    }
                    while (num3 > 0);
                    list.AddRange(list2);
                }
                // The content count is inserted as one length byte, then the tag 6 in front of it,
                // so 1.2.840 encodes as 06 03 2A 86 48.
                list.Insert(0, (byte)list.Count);
                list.Insert(0, 6);
                return list.ToArray();
            }
            throw new Exception("Wrong oid");
        }

        protected override string GetPrintName()
        {
            return "ObjectIdentifier";
        }
    }

}
