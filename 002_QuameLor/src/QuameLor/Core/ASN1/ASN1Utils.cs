/*
 * Decodes the length field of a BER/DER-encoded ASN.1 object read from a stream, just after its
 * tag byte. ReadObjectLength reads the first length byte and, depending on it, takes it as the
 * length, marks indefinite length, or reads one to four more bytes. The private CalcLength helpers
 * turn those bytes into a big-endian length, and CheckLength rejects inconsistent lengths and, on
 * seekable streams, lengths that run past the end. ComputeLength does the same arithmetic for
 * callers that already hold the bytes.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
    public class ASN1Utils
    {
        public ASN1Utils()
        {
        }

        /// <summary>
        /// Returns the high nibble of b, from 0 to 15; HI(b) * 16 + LO(b) equals b, which the
        /// length arithmetic below relies on.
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
        /// ReadByte returns -1 at end of stream, and this turns it into EndOfStreamException
        /// instead of letting it be read as a length.
        /// </summary>
        private static byte ReadLengthByte(Stream stream)
        {
            int value = stream.ReadByte();
            if (value < 0)
                throw new EndOfStreamException();
            return (byte)value;
        }

        /// <summary>
        /// Rejects a negative data length, such as one that wrapped in CalcLength3, and a total
        /// smaller than its data. When the stream can seek, it also rejects data longer than the
        /// bytes left after the length field; non-seekable streams get only the first two checks.
        /// </summary>
        private static void CheckLength(Stream stream, int dataLength, int totalLength)
        {
            if (dataLength < 0 || totalLength < dataLength)
                throw new InvalidDataException();
            if (stream.CanSeek && dataLength > stream.Length - stream.Position)
                throw new InvalidDataException();
        }


        /// <summary>
        /// Two-byte long form: because HI * 16 + LO equals the byte, this is len1 * 256 + len2. For
        /// example, 0x01 0x2C gives 256 + 44 = 300 data bytes and a total of 304 (tag, marker, two
        /// length bytes and the data).
        /// </summary>
        private static void CalcLength1(byte len1, byte len2, out int dataLength, out int totalLength)
        {
            int iLen1 = HI(len1) * 4096 + LO(len1) * 256;
            int iLen2 = HI(len2) * 16 + LO(len2);
            dataLength = iLen1 + iLen2;
            totalLength = 2 + 2 + dataLength;
        }

        /// <summary>
        /// Three-byte long form, len1 * 65536 + len2 * 256 + len3; the total adds the tag, the
        /// marker and three length bytes.
        /// </summary>
        private static void CalcLength2(byte len1, byte len2, byte len3, out int dataLength, out int totalLength)
        {
            dataLength = HI(len1) * 1048576 + LO(len1) * 65536;
            dataLength = dataLength + (HI(len2) * 4096 + LO(len2) * 256);
            dataLength = dataLength + (HI(len3) * 16 + LO(len3));
            totalLength = 3 + 2 + dataLength;
        }

        /// <summary>
        /// Four-byte long form, held in an int; a len1 of 0x80 or more wraps to a negative
        /// dataLength, which CheckLength then rejects.
        /// </summary>
        private static void CalcLength3(byte len1, byte len2, byte len3, byte len4, out int dataLength, out int totalLength)
        {
            dataLength = HI(len1) * 268435456 + LO(len1) * 16777216;
            dataLength = dataLength + (HI(len2) * 1048576 + LO(len2) * 65536);
            dataLength = dataLength + (HI(len3) * 4096 + LO(len3) * 256);
            dataLength = dataLength + (HI(len4) * 16 + LO(len4));
            totalLength = 4 + 2 + dataLength;
        }

        /// <summary>
        /// Uses the same big-endian arithmetic as CalcLength1 but returns a long, with no total and
        /// no checks.
        /// </summary>
        public static long ComputeLength(byte len1, byte len2)
        {
            return HI(len1) * 4096 + LO(len1) * 256 + (long)(HI(len2) * 16 + LO(len2));
        }

        public static long ComputeLength(byte len1, byte len2, byte len3)
        {
            return HI(len1) * 1048576 + LO(len1) * 65536 + (long)(HI(len2) * 4096 + LO(len2) * 256) + (HI(len3) * 16 + LO(len3));
        }

        public static long ComputeLength(byte len1, byte len2, byte len3, byte len4)
        {
            return HI(len1) * 268435456 + LO(len1) * 16777216 + (long)(HI(len2) * 1048576 + LO(len2) * 65536) + (HI(len3) * 4096 + LO(len3) * 256) + (HI(len4) * 16 + LO(len4));
        }

        /// <summary>
        /// Expects the tag byte to be consumed already. lengthBytes counts the length field itself,
        /// and totalLength adds one for the tag. Indefinite length yields -1 for both lengths, so
        /// callers must find the end of the content themselves.
        /// </summary>
        public static void ReadObjectLength(Stream stream, out int lengthBytes, out int dataLength, out int totalLength)
        {
            int b = stream.ReadByte();

            // A zero length describes an object of just a tag and a length byte, two bytes in all.
            if (b == 0x00)
            {
                lengthBytes = 1;
                dataLength = 0;
                totalLength = 2;
                return;
            }

            if (b == ASN1Object.OBJ_LENGTH_INDEFINITE)
            {
                // indefinite length
                lengthBytes = 1;
                dataLength = -1;
                totalLength = -1;
                return;
            }
            if (b == ASN1Object.OBJ_LENGTH_ONEBYTE_AHEAD)
            {
                // 1 byte length
                lengthBytes = 2;
                // One following byte gives lengths up to 255; for example, 0x90 gives 144 data
                // bytes and a total of 1 + 2 + 144 = 147.
                dataLength = ReadLengthByte(stream);
                totalLength = 1 + lengthBytes + dataLength;
                CheckLength(stream, dataLength, totalLength);
                return;
            }
            if (b == ASN1Object.OBJ_LENGTH_TWOBYTES_AHEAD)
            {
                lengthBytes = 3;
                byte len1 = ReadLengthByte(stream);
                byte len2 = ReadLengthByte(stream);
                CalcLength1(len1, len2, out dataLength, out totalLength);
                CheckLength(stream, dataLength, totalLength);
                return;
            }
            if (b == ASN1Object.OBJ_LENGTH_THREEBYTES_AHEAD)
            {
                lengthBytes = 4;
                byte len1 = ReadLengthByte(stream);
                byte len2 = ReadLengthByte(stream);
                byte len3 = ReadLengthByte(stream);
                CalcLength2(len1, len2, len3, out dataLength, out totalLength);
                CheckLength(stream, dataLength, totalLength);
                return;
            }
            if (b == ASN1Object.OBJ_LENGTH_FOURBYTES_AHEAD)
            {
                lengthBytes = 5;
                byte len1 = ReadLengthByte(stream);
                byte len2 = ReadLengthByte(stream);
                byte len3 = ReadLengthByte(stream);
                byte len4 = ReadLengthByte(stream);
                CalcLength3(len1, len2, len3, len4, out dataLength, out totalLength);
                CheckLength(stream, dataLength, totalLength);
                return;
            }
            // Markers beyond the four-byte form are rejected; any other byte is taken as the
            // length itself, so 0x05 gives 5 data bytes and a total of 7.
            if (b > ASN1Object.OBJ_LENGTH_FOURBYTES_AHEAD)
                throw new InvalidDataException();

            lengthBytes = 1;
            dataLength = b;
            totalLength = 1 + lengthBytes + dataLength;
        }
    }
}
