using System;
using System.Text;

namespace QuameLor.Core
{
    /// <summary>
    /// z-base-32 encoding (human-oriented base32): every 5 bits, most significant first, become one
    /// character of the alphabet below; the last group is padded with zero bits and no '=' is used.
    /// </summary>
    public class ZBase32Encoder
    {
        private const string Alphabet = "ybndrfg8ejkmcpqxot1uwisza345h769";

        public string Encode(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // Capacity is the output length: 8 bits per byte, rounded up to whole 5-bit groups.
            // For 2 bytes that is (16 + 4) / 5 = 4 characters.
            StringBuilder result = new StringBuilder((data.Length * 8 + 4) / 5);
            int buffer = 0;
            int bits = 0;
            foreach (byte b in data)
            {
                // Only the low bits of buffer are ever read. Higher bits shifted out of the int
                // are masked away by 0x1F, so the growing shift does no harm.
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    bits -= 5;
                    result.Append(Alphabet[(buffer >> bits) & 0x1F]);
                }
            }
            // A partial last group is shifted up and filled with zero bits. For 16 bits, the
            // fourth character carries 1 real bit and 4 zero bits.
            if (bits > 0)
                result.Append(Alphabet[(buffer << (5 - bits)) & 0x1F]);
            return result.ToString();
        }

        public byte[] Decode(string data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // Trailing bits that do not fill a byte are dropped. For 4 characters, 20 bits give 4
            // * 5 / 8 = 2 bytes, and the remaining 4 padding bits are discarded.
            byte[] result = new byte[data.Length * 5 / 8];
            int buffer = 0;
            int bits = 0;
            int index = 0;
            foreach (char c in data)
            {
                // Input is matched case-insensitively against the lower-case alphabet.
                int value = Alphabet.IndexOf(char.ToLowerInvariant(c));
                if (value < 0)
                    throw new FormatException("Invalid z-base-32 character: " + c);
                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    // The byte cast keeps only the 8 bits just completed.
                    result[index++] = (byte)(buffer >> bits);
                }
            }
            return result;
        }
    }
}
