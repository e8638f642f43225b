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
        /// Pipe of the token app's server and the type name it logs. Commands are words joined by
        /// COMMAND_WORD_SEPARATOR (';', the separator replies are split on); encrypted logins are
        /// sent after CIPHER_VERSION and the cipher version number. The handshake is the ping
        /// character, HANDSHAKE_COMMAND, COMMAND_PARAM_SEPARATOR and the encrypted request.
        /// </summary>
        public const string PIPE_NAME = "QuameLor.eToken";
        public const string PIPE_SUBJECT = "eToken";

        public const char PING_CHAR = '#';
        public const char COMMAND_WORD_SEPARATOR = ';';
        public const char COMMAND_PARAM_SEPARATOR = ' ';
        public const string HANDSHAKE_COMMAND = "HANDSHAKE";
        public const string CIPHER_VERSION = "CIPHER_VERSION";

        public const string COMMAND_OPEN = "OPEN";
        public const string COMMAND_CLEAR = "CLEAR";
        public const string COMMAND_GET_VERSION = "GET_VERSION";
        public const string COMMAND_IMPORT = "IMPORT";
        public const string COMMAND_IMPORT_EXT = "IMPORT_EXT";
        public const string COMMAND_IMPORT_AND_DISPLAY = "IMPORT_AND_DISPLAY";
        public const string COMMAND_IMPORT_AND_DISPLAY_EXT = "IMPORT_AND_DISPLAY_EXT";
        public const string COMMAND_ADD_LOGIN = "ADD_LOGIN";
        public const string COMMAND_UPDATE_LOGIN = "UPDATE_LOGIN";
        public const string COMMAND_REMOVE_LOGIN = "REMOVE_LOGIN";
        public const string COMMAND_SWITCH_USER = "SWITCH_USER";
        public const string COMMAND_HAS_LOGIN = "HAS_LOGIN";
        public const string COMMAND_GET_LOGIN_ID_INTERSECTION = "GET_LOGIN_ID_INTERSECTION";

        /// <summary>
        /// Element and attribute names of the login XML sent with the login commands.
        /// </summary>
        public const string NODENAME_LOGIN = "Login";
        public const string ATTRIBUTE_ID = "ID";
        public const string ATTRIBUTE_TYPE = "Type";
        public const string ATTRIBUTE_ALIAS = "Alias";
        public const string ATTRIBUTE_USER_NAME = "UserName";
        public const string ATTRIBUTE_PASSWORD = "Password";
        public const string ATTRIBUTE_URL = "URL";
        public const string ATTRIBUTE_IS_DEFAULT = "IsDefault";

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
            /// First word of an encrypted parameter; the cipher version and the data follow.
            /// </summary>
            public const string HEADER = "ENC";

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
