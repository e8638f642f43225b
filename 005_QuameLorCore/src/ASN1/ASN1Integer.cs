/*
 * Holds an ASN.1 INTEGER as a BigInteger, decoded from a buffer at the element's data offset or
 * from a stream, and can build a raw encoding from an int. Both decoders reverse the big-endian
 * content bytes because BigInteger takes little-endian two's-complement input. So a content byte
 * 0xFF reads as -1, and 0x00 0xFF reads as 255.
 */
using QuameLor.Core.ASN1.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace QuameLor.Core.ASN1
{
    public class ASN1Integer : ASN1Object
    {
        private BigInteger integer = BigInteger.Zero;

        public ASN1Integer(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
        {
            if (!this.bIsOK)
            {
                return;
            }
            // The copy is clamped to the bytes left in the buffer, so a declared length past the
            // end yields a shorter value rather than an exception.
            long num = Math.Min((long)(bytes.Length - DataGlobalOffset), InnerLength);
            byte[] array = new byte[num];
            Array.Copy(bytes, DataGlobalOffset, array, 0L, num);
            Array.Reverse(array);
            this.integer = new BigInteger(array);
        }

        public ASN1Integer(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            Tag = 0x02;
            byte[] array = new byte[GetReadableLength(stream, InnerLength)];
            int num = stream.Read(array, 0, array.Length);
            Array.Reverse(array);
            this.integer = new BigInteger(array);
        }

        private static long GetReadableLength(Stream stream, long length)
        {
            if (stream.CanSeek)
            {
                length = Math.Min(length, Math.Max(0L, stream.Length - stream.Position));
            }
            return Math.Max(0L, length);
        }

        public static byte[] CreateRawFromInt(int value)
        {
            List<byte> list = new List<byte>();
            // For 128, ToByteArray gives 80 00, which is reversed to 00 80, producing 02 02 00 80;
            // the leading zero keeps the value positive.
            byte[] array = new BigInteger(value).ToByteArray();
            Array.Reverse(array);
            list.Add(0x02);
            list.AddRange(GetLengthBytes(array.Length));
            list.AddRange(array);
            return list.ToArray(); 
        }

        public string getValueAsString()
        {
            return this.integer.ToString();
        }

        public string getValueAsHexString()
        {
            byte[] array = this.integer.ToByteArray();
            Array.Reverse(array);
            return Util.BytesToHex(array, true, false);
        }

        public int getValueAsInt()
        {
            // The explicit BigInteger-to-int conversion throws OverflowException for values
            // outside the int range.
            return (int)this.integer;
        }

        protected override string GetPrintName()
        {
            return "Integer";
        }
    }
}
