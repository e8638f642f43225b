/*
 * Parses a launch URL into its host and three query parameters. Parameter P is decrypted with a
 * fixed password and initialization vector into DecryptedPayload, while T and L, URL-decoded by
 * ParseQueryString, go into Subject and Category. Parsing runs once, in the constructor, and logs
 * any exception instead of throwing. IsHost and IsLocalHost then compare against the stored host.
 */
using System;
using System.IO;
using System.Windows.Forms;

using QuameLor.Core.Properties;

namespace DocumentSigning
{
    public class LaunchUrlParameters
    {
        private string encryptedPayload;

        public const string AnonymizeFlag = "anonymize";

        public string Host;

        public string DecryptedPayload;

        public string Subject;

        public string Category;

        public LaunchUrlParameters(string url)
        {
            // A null or empty url leaves every field null.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            try
            {
                Uri uri = new Uri(url);
                // Host is set before decryption, so it survives a later failure; Subject and
                // Category are assigned after Decrypt and stay null if it throws, including when P
                // is absent and FromBase64String receives null.
                Host = uri.Host;

                var queryString = System.Web.HttpUtility.ParseQueryString(uri.Query);

                encryptedPayload = queryString.Get("P");
                DecryptedPayload = Decrypt(encryptedPayload, "Cryptopro_DLL", "GOST 28147-89");
                Subject = queryString.Get("T");
                Category = queryString.Get("L");
            }
            catch (Exception ex)
            {
                QuameLor.Core.Logging.Logger.Log("Error parsing ltd url: " + ex.ToString(), QuameLor.Core.Logging.Logger.Verbosity.Error);
            }
        }

        /// <summary>
        /// Derives a 32-byte key from the password with PasswordDeriveBytes and no salt, uses the
        /// ASCII bytes of initVector as the IV, decrypts in CBC mode, and decodes only the bytes
        /// actually read as UTF-8.
        /// </summary>
        private string Decrypt(string cipherText, string password, string initVector)
        {
            var ivBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
            var cipherBytes = System.Convert.FromBase64String(cipherText);
            var keyDerivation = new System.Security.Cryptography.PasswordDeriveBytes(password, null);
            var keyBytes = keyDerivation.GetBytes(32);

            var rijndael = new System.Security.Cryptography.RijndaelManaged();
            rijndael.Mode = System.Security.Cryptography.CipherMode.CBC;
            var decryptor = rijndael.CreateDecryptor(keyBytes, ivBytes);

            var memoryStream = new System.IO.MemoryStream(cipherBytes);
            var cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);

            var plainBytes = new byte[cipherBytes.Length];
            var readCount = cryptoStream.Read(plainBytes, 0, plainBytes.Length);

            memoryStream.Close();
            cryptoStream.Close();
            return System.Text.Encoding.UTF8.GetString(plainBytes, 0, readCount);
        }

        public bool IsHost(string host)
        {
            return Host?.Equals(host) ?? false;
        }

        public bool IsLocalHost()
        {
            // A null Host gives false, and so does any host other than exactly "tunnel".
            return Host?.Equals("tunnel") ?? false;
        }
    }

}
