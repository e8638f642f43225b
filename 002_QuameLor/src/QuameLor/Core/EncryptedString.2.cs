/*
 * Holds a string only in encrypted form and decrypts it on demand. Set picks a random schema
 * number from 2 to 29 and encrypts with the AES key that Util.GetKeyForVersion returns for it. It
 * stores the result as Z-Base-32 text of the encrypted string's UTF-8 bytes, and ToString reverses
 * these steps with the same schema. A null input stores schema 0 and null content, so ToString
 * then returns null.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace QuameLor.Core
{
    public class EncryptedString
    {

        private Int32 _schema;
        private String _content;

        public EncryptedString(String str)
        {
            Set(str);
        }

        ~EncryptedString()
        {
            _schema = 0;
            _content = String.Empty; // ~ To ensure some in-memory cleaning.
        }

        public void Set(String str)
        {
            // The schema must be chosen before set runs, because both the encryption key and the
            // later decryption key come from it.
            _schema = str == null ? 0 : new Random().Next(2, 30);
            set(str);
        }

        private void set(String str)
        {
            if (str == null)
            {
                _content = null;
                return;
            }

            RetCodes retCode;
            String inputStr = Util.EncryptAESToCompoundString(str, Util.GetKeyForVersion(_schema), false, true, out retCode);

            // If encryption yields null, the content becomes null and ToString returns null, just
            // as for a null input.
            _content = inputStr == null ? null : new ZBase32Encoder().Encode(Encoding.UTF8.GetBytes(inputStr));
        }

        private String get()
        {
            if (_content == null) return null;
            
            byte[] decodedBytes64 = new ZBase32Encoder().Decode(_content);
            String str = Encoding.UTF8.GetString(decodedBytes64);
            RetCodes retCode;
            return Util.DecryptAESToString(str, Util.GetKeyForVersion(_schema), true, out retCode);
        }

        public override string ToString()
        {
            try
            {
                return get();
            }
            catch (Exception e)
            {
                // Decryption errors are logged and swallowed, so callers get null instead of an
                // exception.
                Logger.Log("Exception: " + e, Logger.Verbosity.DEFAULT);
                return null; //in case of some error, e.g. when decrypting config values which are masked by wrong schema
            }

        }
    }
}
