using Org.Mentalis.Security.Cryptography;
using System;

namespace QuameLor.Core.DH
{
    /// <summary>
    /// Diffie-Hellman key exchange object
    /// </summary>
    public class DHExchange
    {
        /// <summary>
        /// Types o DH exchange
        /// </summary>
        public enum DHType
        {
            PLAIN = 0,
            BYTESWAP
        }
        /// <summary>
        /// Set once in the constructor; it decides whether getPubKey swaps two bytes of the public
        /// key it returns.
        /// </summary>
        private DHType mType;

        DiffieHellman dh;

        /// <summary>
        /// A swap happens only when both indices fall inside the array. Swapping twice restores the
        /// original order.
        /// </summary>
        const int INDEX_TO_SWAP1 = 25;
        const int INDEX_TO_SWAP2 = 117;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">DH key exchange object type (plain or byteswapped)</param>
        public DHExchange(DHType type)
        {
            Util.CheckInitialized();
            this.mType = type;
        }

        /// <summary>
        /// Returns the pair of public key and DH parameters
        /// </summary>
        /// <param name="p">Resulting P parameter</param>
        /// <param name="g">Resulting G parameter</param>
        /// <returns>Public key</returns>
        public byte[] getPubKey(out byte[] p, out byte[] g)
        {
            // Every call creates a new key pair and replaces the previous one. getSharedKey uses
            // the pair from the latest call, so that call must come first.
            dh = new DiffieHellmanManaged();

            DHParameters param = dh.ExportParameters(false);

            p = param.P;
            g = param.G;
            if (mType.Equals(DHType.BYTESWAP))
            {
                // Only the returned public key is swapped; p and g are returned as exported.
                return swapBytes(dh.CreateKeyExchange());
            }

            return dh.CreateKeyExchange();
        }

        /// <summary>
        /// Returns the shared key by decrypting the provided public key
        /// </summary>
        /// <param name="pubKey">Encrypted public key to decrypt</param>
        /// <returns>Decrypted shared key</returns>
        public byte[] getSharedKey(byte[] pubKey)
        {
            // Before any getPubKey call there is no key pair, and null is returned.
            if (dh != null)
            {
                return dh.DecryptKeyExchange(pubKey);
            }

            return null;
        }

        /// <summary>
        /// Clears the DH exchange object
        /// </summary>
        public void clear()
        {
            if (dh != null)
            {
                dh.Clear();
            }
        }

        /// <summary>
        /// Swaps in place and returns the same array. Null input, or an array of 117 bytes or
        /// fewer, comes back unchanged.
        /// </summary>
        public byte[] swapBytes(byte[] array)
        {
            if (array != null)
            {
                if (array.Length > INDEX_TO_SWAP1)
                {
                    if (array.Length > INDEX_TO_SWAP2)
                    {
                        var c = array[INDEX_TO_SWAP1];
                        array[INDEX_TO_SWAP1] = array[INDEX_TO_SWAP2];
                        array[INDEX_TO_SWAP2] = c;
                    }
                }
            }

            return array;
        }
    }
}
