/*
 * RC4 stream cipher: the key scrambles a 256-entry permutation, and each data byte is XORed with
 * the next keystream byte.
 */
namespace QuameLor.Core
{
    public class RC4
    {
        public RC4()
        {
        }
        public static byte[] Encrypt(byte[] pwd, byte[] data)
        {
            int i, j, t, x;
            int[] s = new int[256];
            int[] k = new int[256];
            byte temp;
            byte[] cipher = new byte[data.Length];

            // s repeats the key bytes to fill 256 slots, so a 5-byte key puts pwd[2] in s[7]. An
            // empty pwd throws DivideByZeroException.
            for (j = 0; j < 256; j++)
            {
                s[j] = pwd[j % pwd.Length];
                k[j] = j;
            }
            for (i = j = 0; j < 256; j++)
            {
                i = (i + k[j] + s[j]) % 256;
				temp = (byte)k[j];
				k[j] = k[i];
				k[i] = temp;
            }
            for (i = j = x = 0; x < data.Length; x++)
            {
                i = ++i % 256;
                j = (j + k[i]) % 256;
				temp = (byte)k[j];
				k[j] = k[i];
				k[i] = temp;
                t = (k[i] + k[j]) % 256;
                cipher[x] = (byte)(data[x] ^ k[t]);
            }
            return cipher;
        }
        /// <summary>
        /// XOR with the same keystream undoes itself, so Encrypt recovers the data.
        /// </summary>
        public static byte[] Decrypt(byte[] pwd, byte[] data)
        {
            return Encrypt(pwd, data);
        }
    }
}
