using QuameLor.Core.Logging;
using QuameLor.Core.Pipes;
using System;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// Pipe server for eToken operations
    /// </summary>
    public class eTokenPipeServer : PipeServer
    {
        /// <summary>
        /// Separator used when splitting ';'-delimited strings.
        /// </summary>
        internal static readonly char[] SeparatorChars = { ';' };

        /// <summary>
        /// Creates PipeServer for eToken operations
        /// </summary>
        public eTokenPipeServer()
            : base(PIPE_NAME, PIPE_SUBJECT)
        {
        }

        /// <summary>
        /// Encrypted parameter to intermediate service
        /// </summary>
        public class EncryptedParam
        {
            /// <summary>
            /// Cipher version used to encrypt
            /// </summary>
            public int CipherVersion { get; private set; }
            /// <summary>
            /// Encrypted data as string
            /// </summary>
            public string EncryptedDataInBase64 { get; private set; }

            private EncryptedParam(int cipherVersion, string encryptedDataInBase64)
            {
                CipherVersion = cipherVersion;
                EncryptedDataInBase64 = encryptedDataInBase64;
            }

            /// <summary>
            /// Creates instance with encrypted data
            /// </summary>
            /// <param name="errorCode"> Only in case we have a potential encryption error we update the errorCode variable</param>
            public static EncryptedParam Encrypt(string data, out RetCodes errorCode)
            {
                // Preset so that the error is reported when no key exists for the version;
                // otherwise the encrypt call overwrites it through its own out parameter.
                errorCode = RetCodes.EncryptionError;
                var version = Util.GetRandomCipherVersion(128);
                var versionKey = Util.GetKeyForVersion(version);
                // Without a key the parameter still carries the chosen version, with an empty
                // string as data.
                var enc = versionKey == null ? "" : Util.EncryptAESToCompoundString(data, versionKey, false, true, out errorCode);
                return new EncryptedParam(version, enc);
            }

            /// <summary>
            /// Decrypts data
            /// </summary>
            /// <param name="magicStr">Magic string/ version</param>
            /// <param name="encStr">Encrypted data</param>
            /// <param name="errorCode">Only in case we have a potential decryption error we update the errorCode variable</param>
            public static string Decrypt(string magicStr, string encStr, out RetCodes errorCode)
            {
                // Preset so that every null return below reports a decryption error, except empty
                // input, which reports InvalidParameter.
                errorCode = RetCodes.DecryptionError;
                if (string.IsNullOrEmpty(magicStr) || string.IsNullOrEmpty(encStr))
                {
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                // The version must parse as a positive integer, so "0", "-3" and non-numeric text
                // are rejected.
                if (!Int32.TryParse(magicStr, out int version) || version <= 0)
                {
                    return null;
                }
                var versionKey = Util.GetKeyForVersion(version);
                if (versionKey == null)
                {
                    return null;
                }
                string output = Util.DecryptAESToString(encStr, versionKey, false, out errorCode);
                // An empty result counts as failure and becomes null; errorCode keeps whatever
                // DecryptAESToString set.
                if (!string.IsNullOrEmpty(output))
                {
                    return output;
                }
                return null;
            }
        }
    }
}
