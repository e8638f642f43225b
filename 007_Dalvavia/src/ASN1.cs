using System;
using System.Text;

namespace Dalvavia
{
    public class ASN1
    {
        public static byte BOOLEAN = 0x01;
        public static byte INTEGER = 0x02;
        public static byte OID = 0x06;
        public static byte ENUMERATED = 0x0A;
        public static byte PRINTABLE_STRING = 0x13;
        public static byte IA5_STRING = 0x16;
        public static byte SEQUENCE = 0x30;

        /// <summary>
        /// Reads a definite length at index and advances index past it. Example: 0x82 0x01 0x00
        /// gives 256 and moves index by three.
        /// </summary>
        public static int ReadLength(byte[] data, ref int index)
        {
            int value = 0;

            if ((data[index] & 0x80) == 0) // short form: high bit unset, the byte is the length
            {
                value = data[index++];
            }
            else // long form: the low 7 bits give the count of length bytes that follow,
                 // read them all and combine into the length
            {
                int count = data[index++] & 0x7F;
                // More than four length bytes cannot fit in an int.
                if (count > 4)
                {
                    throw new FormatException(string.Format("ASN.1 length uses too many bytes: {0}", count));
                }
                for (int i = 0; i < count; ++i)
                {
                    value = (value << 8) + data[index++];
                }
                // Four bytes with the top bit set overflow into a negative int, for example 0x84
                // 0x80 0x00 0x00 0x00.
                if (value < 0)
                {
                    throw new FormatException("ASN.1 length is out of range");
                }
            }
            return value;
        }

        public static string ReadOID(byte[] data, ref int index)
        {
            var len = ASN1.ReadLength(data, ref index);
            // Guards the copy below against lengths that run past the end of the buffer.
            if (index < 0 || index > data.Length || len > data.Length - index)
            {
                throw new ArgumentException("ASN.1 OID length exceeds the available data");
            }
            var oid = new byte[len];

            Array.Copy(data, index, oid, 0, len);
            var r = ASN1.OidByteArrayToString(oid);

            index += len;

            return r;
        }

        private static string OidByteArrayToString(byte[] oid)
        {
            var result = new StringBuilder();

            if (oid.Length != 0) // if it's not empty
            {
                // The first byte packs the first two arcs as 40*X+Y; for example 0x2A gives "1.2".
                result.Append(string.Format("{0}.{1}", oid[0] / 40, oid[0] % 40)); // store "first byte divided by 40 (dot) first byte modulo 40"
            }

            var val = 0;

            for (var i = 1; i < oid.Length; i++)
            {
                // Each later arc is base-128 with bit 7 as "more follows"; for example 0x86 0x48
                // gives 6*128+72 = 840.
                val = (val << 7) | (oid[i] & 0x7F);
                //if we come to a value with a
                //byte < 128, it is the end of the current number; display it
                //and continue with the next value
                if ((oid[i] & 0x80) == 0)
                {
                    result.Append('.');
                    result.Append(Convert.ToString(val));
                    val = 0;
                }
            }
            return result.ToString();
        }

        public static bool IsASN1Sequence(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 2) return false;
            if (bytes[0] != ASN1.SEQUENCE) return false;
            var pos = 1;
            // Length byte 0x80 is the indefinite-length form, which is accepted without any size
            // check.
            if ((0xFF & bytes[1]) == 0x80) return true;
            int l;
            try
            {
                l = ASN1.ReadLength(bytes, ref pos);
            }
            catch (FormatException)
            {
                return false;
            }
            if (l <= 0) return false;
            // The length must be positive and smaller than the whole buffer; it is not compared
            // against the bytes left after the header.
            return l < bytes.Length;
        }
    }
}
