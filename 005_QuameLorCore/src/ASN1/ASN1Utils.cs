/*
 * Decodes the length field of a BER/DER object from a stream, where totalLength counts one byte,
 * the tag, ahead of the length field. ReadObjectLength reads the first length byte and chooses
 * short, long or indefinite form. For two to four following bytes it calls a ReadSealLength
 * overload, which combines them big-endian and adds the header size. CheckAvailable then rejects
 * lengths that run past the end of a seekable stream. The ComputeLength overloads give the same
 * big-endian combination as a long, for callers that already hold the bytes.
 */
using System.IO;

namespace QuameLor.Core.ASN1
{
    public class ASN1Utils
    {
        public ASN1Utils()
        {
        }

        /// <summary>
        /// High nibble of b, 0..15; HI(b) * 16 + LO(b) equals b, which the length decoders rely on
        /// to rebuild whole bytes from nibbles.
        /// </summary>
        public static int HI(byte b)
        {
            return (b & 0xF0) >> 4;
        }

        public static int LO(byte b)
        {
            return b & 0x0F;
        }
        /// <summary>
        /// Two-byte long-form length: high * 256 + low, so 0x01 0x2C gives 300. realLength adds 4
        /// for the tag, the 0x82 byte and the two length bytes, giving 304.
        /// </summary>
        private static void ReadSealLength(byte high, byte low, out int outputLength, out int realLength)
        {
            int num = HI(high) * 0x1000 + LO(high) * 0x100;
            num += HI(low) * 0x10 + LO(low);
            outputLength = num;
            realLength = 4 + num;
        }

        /// <summary>
        /// Three-byte big-endian length; realLength adds 5 header bytes (tag, 0x83 and three length
        /// bytes). The largest value, 0xFFFFFF, still fits in an int.
        /// </summary>
        private static void ReadSealLength(byte high, byte low, byte high2, out int outputLength, out int realLength)
        {
            int num = HI(high) * 0x100000 + LO(high) * 0x10000;
            num += HI(low) * 0x1000 + LO(low) * 0x100;
            num += HI(high2) * 0x10 + LO(high2);
            outputLength = num;
            realLength = 5 + num;
        }

        /// <summary>
        /// Goes through the long overload of ComputeLength because a first byte of 0x80 or more
        /// exceeds int. Values above int.MaxValue - 6 are refused so adding the six header bytes
        /// cannot overflow realLength.
        /// </summary>
        private static void ReadSealLength(byte high, byte low, byte high2, byte low2, out int outputLength, out int realLength)
        {
            long num = ComputeLength(high, low, high2, low2);
            if (num > int.MaxValue - 6)
            {
                throw new InvalidDataException("ASN.1 object length exceeds the supported size.");
            }
            outputLength = (int)num;
            realLength = 6 + (int)num;
        }

        /// <summary>
        /// Only seekable streams are checked; the position is just past the length bytes here, so
        /// Length - Position is the content still available. Non-seekable streams pass without a
        /// check.
        /// </summary>
        private static void CheckAvailable(System.IO.Stream stream, int dataLength)
        {
            if (stream.CanSeek && dataLength > stream.Length - stream.Position)
            {
                throw new InvalidDataException("ASN.1 object length exceeds the available data.");
            }
        }

        /// <summary>
        /// Same big-endian combination as ReadSealLength, returned as a long: 0x01 0x00 gives 256.
        /// </summary>
        public static long ComputeLength(byte len1, byte len2)
        {
            return HI(len1) * 0x1000 + LO(len1) * 0x100 + (long)(HI(len2) * 0x10 + LO(len2));
        }

        public static long ComputeLength(byte len1, byte len2, byte len3)
        {
            return HI(len1) * 0x100000 + LO(len1) * 0x10000 + (long)(HI(len2) * 0x1000 + LO(len2) * 0x100) + (HI(len3) * 0x10 + LO(len3));
        }

        /// <summary>
        /// The long casts on the first byte keep values from 0x80000000 upward positive instead of
        /// wrapping an int.
        /// </summary>
        public static long ComputeLength(byte len1, byte len2, byte len3, byte len4)
        {
            return (long)HI(len1) * 0x10000000 + (long)LO(len1) * 0x1000000 + (long)(HI(len2) * 0x100000 + LO(len2) * 0x10000) + (HI(len3) * 0x1000 + LO(len3) * 0x100) + (HI(len4) * 0x10 + LO(len4));
        }

        /// <summary>
        /// Reads the length octets that follow a tag. lengthBytes counts every length octet
        /// including the first, dataLength is the content size and totalLength is tag + length
        /// octets + content. The indefinite form reports -1 for both lengths, so callers must check
        /// for it before using them as sizes.
        /// </summary>
        public static void ReadObjectLength(System.IO.Stream stream, out int lengthBytes, out int dataLength, out int totalLength)
        {
            int num = stream.ReadByte();
            // Zero length: only the tag and this byte, total 2.
            if (num == 0)
            {
                lengthBytes = 1;
                dataLength = 0;
                totalLength = 2;
                return;
            }
            // 0x80 is the BER indefinite form, which gives no count.
            if (num == 128)
            {
                lengthBytes = 1;
                dataLength = -1;
                totalLength = -1;
                return;
            }
            // 0x81: the next byte is the length, so 0x81 0xC8 gives dataLength 200 and totalLength
            // 203.
            if (num == 129)
            {
                lengthBytes = 2;
                dataLength = stream.ReadByte();
                totalLength = 1 + lengthBytes + dataLength;
                return;
            }
            if (num == 130)
            {
                lengthBytes = 3;
                byte high = (byte)stream.ReadByte();
                byte low = (byte)stream.ReadByte();
                int outputLength;
                int realLength;
                ReadSealLength(high, low, out outputLength, out realLength);
                // Checked after the length bytes are consumed, so the remaining count starts at
                // the content.
                CheckAvailable(stream, outputLength);
                dataLength = outputLength;
                totalLength = realLength;
                return;
            }
            if (num == 131)
            {
                lengthBytes = 4;
                byte high3 = (byte)stream.ReadByte();
                byte low3 = (byte)stream.ReadByte();
                byte high2 = (byte)stream.ReadByte();
                int outputLength;
                int realLength;
                ReadSealLength(high3, low3, high2, out outputLength, out realLength);
                CheckAvailable(stream, outputLength);
                dataLength = outputLength;
                totalLength = realLength;
                return;
            }
            if (num == 132)
            {
                lengthBytes = 5;
                byte high4 = (byte)stream.ReadByte();
                byte low4 = (byte)stream.ReadByte();
                byte high5 = (byte)stream.ReadByte();
                byte low5 = (byte)stream.ReadByte();
                int outputLength;
                int realLength;
                ReadSealLength(high4, low4, high5, low5, out outputLength, out realLength);
                CheckAvailable(stream, outputLength);
                dataLength = outputLength;
                totalLength = realLength;
                return;
            }
            // Short form: the byte itself is the length, so 0x05 gives dataLength 5 and
            // totalLength 7.
            lengthBytes = 1;
            dataLength = num;
            totalLength = 1 + lengthBytes + dataLength;
        }
    }
}
