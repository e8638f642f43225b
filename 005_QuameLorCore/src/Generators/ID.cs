using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using QuameLor.Core.Exceptions;
using System.Linq;

namespace QuameLor.Core.Generators
{
    public class ID
    {
        public ID() { }

        /// <summary>
        /// Generates a random number of "numBytes" bytes and converts it into hexadecimal string format, optionally with dashes or not.
        /// </summary>
        /// <param name="numBytes">Number of random bytes to generate and put in hex string</param>
        /// <param name="useDashes">If set to true will add dashes between each byte in the resulting hex string.</param>
        /// <param name="lowerCase">If set to true (default) will use lower case characters for the alphabetic hex digits (from a to f).</param>
        public static string GenerateHex(int numBytes, bool useDashes = false, bool lowerCase = true)
        {
            // A zero numBytes gives an empty buffer and so an empty string; a negative value
            // throws.
            byte[] buffer = new byte[numBytes];
            using (var rd = RandomNumberGenerator.Create())
            {
                rd.GetBytes(buffer);
            }

            return Util.BytesToHex(buffer, useDashes, lowerCase);
        }

        public static string GenerateAlphaNumeric(int length)
		{
            // Leaves out I, O and 0 so codes cannot be misread; 33 symbols in all.
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ123456789";
            char[] a_ID = new char[length];
            // Four random bytes per character give a 32-bit value to reduce modulo 33.
            byte[] randomBytes = new byte[a_ID.Length * 4];
            using (var r_ID = RandomNumberGenerator.Create())
            {
                r_ID.GetBytes(randomBytes);
            }

            for (int i = 0; i < a_ID.Length; ++i)
			{
                // The remainder is slightly uneven: 2^32 is not a multiple of 33, so the first few
                // symbols come up marginally more often.
                a_ID[i] = chars[(int)(BitConverter.ToUInt32(randomBytes, i * 4) % (uint)chars.Length)];
            }

            return new string(a_ID);
        }
    }
}
