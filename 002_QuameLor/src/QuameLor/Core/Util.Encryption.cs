/*
 * Provides symmetric encryption helpers that turn bytes or text into text made of a base64
 * ciphertext and a base64 IV, and reverse that. The encrypt path reads the input as UTF-8 or
 * base64, hashes the key material with SHA-256 and encrypts with a fresh random IV. For Triple DES
 * the hash is cut to 24 bytes, while AES uses all 32. The decrypt path splits the text on '|',
 * base64-decodes the ciphertext and IV, rebuilds the key the same way and decrypts. Failures are
 * logged and reported through RetCodes with a null result, and some methods can rethrow instead.
 */
using System;
using System.Text;
using System.IO.Compression;
using System.Windows.Forms;
using System.Web;
using System.Security;
using System.Resources;
using System.IO;
using Newtonsoft.Json;
using QuameLor.Core.Properties;
using System.Security.Cryptography;
using QuameLor.Core.Logging;
using System.DirectoryServices;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using nsoftware.SecureBlackbox;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// Stretches data plus an optional salt into exactly 32 bytes with chained SHA-1. The first
        /// block is SHA-1(data‖salt), which gives 20 bytes. Because 20 &lt; 32 the loop runs once:
        /// it hashes previousHash‖data‖salt and then rehashes the result iterationCount−1 more
        /// times. That makes 40 bytes, of which the first 32 are returned. An iterationCount of 1
        /// or less adds no extra rounds, and only blocks after the first are iterated. A null salt
        /// counts as empty.
        /// </summary>
        private static byte[] DeriveKey(byte[] dataToEncrypt, byte[] publicSalt, int iterationCount)
        {
            if (dataToEncrypt == null)
            {
                Logger.Log("NULL data parameter", Logger.Verbosity.DEFAULT);
                return null;
            }
            byte[] result;
            try
            {
                List<byte> derivedBytes = new List<byte>();
                byte[] hash = new byte[0];
                // The buffer is sized for data plus salt, with the salt part left out when it is
                // null, so both copies below fit exactly.
                byte[] hashInput = new byte[dataToEncrypt.Length + ((publicSalt == null) ? 0 : publicSalt.Length)];
                Array.Copy(dataToEncrypt, 0, hashInput, 0, dataToEncrypt.Length);
                if (publicSalt != null)
                {
                    Array.Copy(publicSalt, 0, hashInput, dataToEncrypt.Length, publicSalt.Length);
                }
                var disposableSHA1 = SHA1.Create();
                hash = disposableSHA1.ComputeHash(hashInput);
                    derivedBytes.AddRange(hash);
                // Each round prepends the previous hash, so every 20-byte block depends on the one
                // before it.
                while (derivedBytes.Count < 32)
                {
                    hashInput = new byte[hash.Length + dataToEncrypt.Length + ((publicSalt == null) ? 0 : publicSalt.Length)];
                    Array.Copy(hash, 0, hashInput, 0, hash.Length);
                    Array.Copy(dataToEncrypt, 0, hashInput, hash.Length, dataToEncrypt.Length);
                    if (publicSalt != null)
                    {
                        Array.Copy(publicSalt, 0, hashInput, hash.Length + dataToEncrypt.Length, publicSalt.Length);
                    }
                    hash = disposableSHA1.ComputeHash(hashInput);
                    for (int i = 1; i < iterationCount; i++)
                    {
                        hash = disposableSHA1.ComputeHash(hash);
                    }
                    derivedBytes.AddRange(hash);
                }
                // Whole 20-byte blocks can overshoot 32 bytes, so the result is trimmed to a fixed
                // 32-byte key.
                result = derivedBytes.GetRange(0, 32).ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log("Crypt failed: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
            return result;
        }

        /// <summary>
        /// Turns a salt string into key material for the byte-array overload: its UTF-8 bytes are
        /// used, or DefaultSalt when it is null or empty. The error code is discarded, so callers
        /// only see a null result on failure.
        /// </summary>
        [Obsolete("AES encryption is preferred")]
        public static string Encrypt3DESToCompoundString(string data, string salt, bool bInputInBase64)
        {
            return Util.Encrypt3DESToCompoundString(data, System.Text.Encoding.UTF8.GetBytes(!string.IsNullOrEmpty(salt) ? salt : Util.DefaultSalt), bInputInBase64, out RetCodes retCodes);
        }

        /// <summary>
        /// Same as the byte-key overload with error code, but the RetCodes result is discarded.
        /// </summary>
        [Obsolete("AES encryption is preferred")]
        public static string Encrypt3DESToCompoundString(string data, byte[] keyData, bool bInputInBase64)
        {
            return Util.Encrypt3DESToCompoundString(data, keyData, bInputInBase64, out RetCodes retCodes);
        }

        /// <summary>
        /// Converts the salt string to UTF-8 bytes, using DefaultSalt when it is null or empty, and
        /// passes the error code back to the caller.
        /// </summary>
        [Obsolete("AES encryption is preferred")]
        public static string Encrypt3DESToCompoundString(string data, string salt, bool bInputInBase64, out RetCodes errorCode)
        {
            return Util.Encrypt3DESToCompoundString(data, System.Text.Encoding.UTF8.GetBytes(!string.IsNullOrEmpty(salt) ? salt : Util.DefaultSalt), bInputInBase64, out errorCode);
        }

        /// <summary>
        /// Main text entry point for Triple DES encryption. A null keyData falls back to
        /// DefaultKeyData. Bad base64 input throws inside the try and is reported as
        /// EncryptionError.
        /// </summary>
        [Obsolete("AES encryption is preferred")]
        public static string Encrypt3DESToCompoundString(string data, byte[] keyData, bool bInputInBase64, out RetCodes errorCode)
        {
            try
            {
                if (data == null)
                {
                    Logger.Log("NULL data parameter", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                byte[] plainBytes = bInputInBase64 ? Convert.FromBase64String(data) : System.Text.Encoding.UTF8.GetBytes(data);
                // SHA-256 yields 32 bytes. Triple DES needs a 24-byte (three-key) key, so the hash
                // is truncated. Every decrypt method here rebuilds the key the same way, or they
                // could not read this output.
                byte[] tripleDesKey = new  SHA256CryptoServiceProvider().ComputeHash(keyData ?? Util.DefaultKeyData);
                Array.Resize<byte>(ref tripleDesKey, 24);
                byte[] iv;
                byte[] cipherBytes = Util.Encrypt3DES(plainBytes, tripleDesKey, out iv, out errorCode);
                if (errorCode == RetCodes.OK)
                {
                    // The random IV has to travel with the ciphertext, because decryption cannot
                    // rebuild it.
                    return new CompoundString(cipherBytes, iv).ToString();
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log("Encrypt: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.EncryptionError;
                return null;
            }
        }

        /// <summary>
        /// Encrypts with the key returned by GetKeyForVersion for keyVersion, and returns null when
        /// no key is found. When useKeyVersionAsFirstCipherByte is set, the version is stored as
        /// one unencrypted byte ahead of the ciphertext. Decrypt3DESWithVersionDetection reads that
        /// byte back to pick the key.
        /// </summary>
        [Obsolete("AES encryption is preferred")]
        public static string Encrypt3DESToCompoundString(byte[] data, int keyVersion, bool useKeyVersionAsFirstCipherByte)
        {
            if (data == null)
            {
                Logger.Log("NULL data parameter", Logger.Verbosity.DEFAULT);
                return null;
            }
            Logger.DebugLog(string.Format("Encrypt3DESToCompoundString() - getting salt for key version {0}", keyVersion));
            var key = GetKeyForVersion(keyVersion);
            if (key == null)
            {
                return null;
            }
            byte[] tripleDesKey = new  SHA256CryptoServiceProvider().ComputeHash(key ?? Util.DefaultKeyData);
            Array.Resize<byte>(ref tripleDesKey, 24);
            byte[] iv;
            RetCodes retCodes;
            byte[] cipherBytes = Encrypt3DES(data, tripleDesKey, out iv, out retCodes);
            if (retCodes == RetCodes.OK)
            {
                List<byte> cipherData = new List<byte>();
                if (useKeyVersionAsFirstCipherByte)
                {
                    // Only the low 8 bits are kept, so version 300 is written as 44 and can only
                    // be read back correctly for versions 0–255.
                    cipherData.Add((byte)keyVersion);
                }
                cipherData.AddRange(cipherBytes);
                return new CompoundString(cipherData.ToArray(), iv).ToString();
            }
            return null;
        }


    /// <summary>
    /// Encrypts raw bytes with Triple DES using the provider's default CBC mode and PKCS7 padding,
    /// under a new random 8-byte IV that is returned through iv. The output length is rounded up to
    /// the next multiple of 8. For example, 5 bytes become 8 and 8 bytes become 16, because a full
    /// padding block is always added.
    /// </summary>
    [Obsolete("AES encryption is preferred")]
        public static byte[] Encrypt3DES(byte[] data, byte[] keyData, out byte[] iv, out RetCodes errorCode)
        {
            // The out parameter must be assigned on every path, including the early null return.
            // After an exception, iv may already hold the random bytes.
            iv = null;
            try
            {
                if (data == null)
                {
                    Logger.Log("NULL data parameter", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                byte[] result = null;
                // Triple DES has a 64-bit block, so its IV is 8 bytes.
                iv = new byte[8];
                using (RNGCryptoServiceProvider rngcryptoServiceProvider =new  RNGCryptoServiceProvider())
                {
                    rngcryptoServiceProvider.GetBytes(iv);
                }
                using (TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider())
                {
                    tripleDESCryptoServiceProvider.Padding = PaddingMode.PKCS7;
                    // An invalid key length or a key the provider rejects throws here and is
                    // reported as EncryptionError.
                    result = tripleDESCryptoServiceProvider.CreateEncryptor(keyData, iv).TransformFinalBlock(data, 0, data.Length);
                }
                errorCode = RetCodes.OK;
                return result;
            }
            catch (Exception ex)
            {
                Logger.Log("Encrypt: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.EncryptionError;
                return null;
            }
        }

        /// <summary>
        /// Builds key bytes from the salt string, using DefaultSalt when it is null or empty, and
        /// discards the error code.
        /// </summary>
        public static string Decrypt3DESCompoundToString(string base64CompoundData, string salt, bool bOutputInBase64, bool bRethrowException = false)
        {
            return Util.Decrypt3DESCompoundToString(base64CompoundData, System.Text.Encoding.UTF8.GetBytes(!string.IsNullOrEmpty(salt) ? salt : Util.DefaultSalt), bOutputInBase64, bRethrowException, out RetCodes retCodes);
        }

        /// <summary>
        /// Passes through to the overload with an error code and discards that code.
        /// </summary>
        public static string Decrypt3DESCompoundToString(string base64CompoundData, byte[] keyData, bool bOutputInBase64, bool bRethrowException = false)
        {
            return Util.Decrypt3DESCompoundToString(base64CompoundData, keyData, bOutputInBase64, bRethrowException, out RetCodes retCodes);
        }

        /// <summary>
        /// Decrypts and then returns the plaintext as base64 or as UTF-8 text.
        /// </summary>
        public static string Decrypt3DESCompoundToString(string base64CompoundData, byte[] keyData, bool bOutputInBase64, bool bRethrowException, out RetCodes errorCode)
        {
            try
            {
                byte[] plainBytes = Util.Decrypt3DESCompoundToBytes(base64CompoundData, keyData, bRethrowException, out errorCode);
                // When the byte-level call returns null without throwing, both conversions below
                // throw on the null array. The catch then reports DecryptionError, replacing the
                // code set earlier, or rethrows when asked.
                if (bOutputInBase64)
                {
                    return Convert.ToBase64String(plainBytes);
                }
                return System.Text.Encoding.UTF8.GetString(plainBytes);
            }
            catch (Exception ex)
            {
                Logger.Log("Decrypt: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    throw;
                }
                return null;
            }
        }


        /// <summary>
        /// Parses the '|'-separated text and decrypts it with the key derived from keyData, or from
        /// DefaultKeyData when keyData is null. The logger indent opened here is always undone in
        /// finally, so nested log output stays aligned even when an exception is rethrown.
        /// </summary>
        public static byte[] Decrypt3DESCompoundToBytes(string base64CompoundData, byte[] keyData, bool bRethrowException, out RetCodes errorCode)
        {
            Logger.Log("Decrypt3DESCompoundToString() - Entry", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            byte[] result;
            try
            {
                if (base64CompoundData == null)
                {
                    Logger.Log("NULL base64CompoundData parameter", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    result = null;
                }
                else
                {
                    byte[] tripleDesKey =new  SHA256CryptoServiceProvider().ComputeHash(keyData ?? Util.DefaultKeyData);
                    Array.Resize<byte>(ref tripleDesKey, 24);
                    // RemoveEmptyEntries drops blank segments. An empty string or "||" yields no
                    // parts, and "|abc|def" still yields two parts. Segments after the second are
                    // ignored.
                    string[] parts = base64CompoundData.Split(new char[]
                    {
                        '|'
                    }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0)
                    {
                        Logger.Log("No data in base64CompoundData after split", Logger.Verbosity.DEFAULT);
                        errorCode = RetCodes.InvalidFormat;
                        result = null;
                    }
                    else
                    {
                        // A segment that is not valid base64 throws FormatException, which the
                        // catch turns into DecryptionError.
                        byte[] data = Convert.FromBase64String(parts[0]);
                        byte[] iv;
                        if (parts.Length > 1)
                        {
                            iv = Convert.FromBase64String(parts[1]);
                            result = Util.Decrypt3DES(data, tripleDesKey, iv, bRethrowException, out errorCode);
                        }
                        else
                        {
                            Logger.Log("base64CompoundData only contains 1 element after split", Logger.Verbosity.DEFAULT);
                            errorCode = RetCodes.InvalidParameter;
                            result = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Decrypt: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    throw;
                }
                result = null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("PSale_Decrypt3DESCompoundToString() - Exit", Logger.Verbosity.DEFAULT);
            }
            return result;
        }

        /// <summary>
        /// Decrypts with a key and IV that are already prepared, using the same default mode and
        /// PKCS7 padding as Encrypt3DES. A wrong key or altered ciphertext usually shows up as a
        /// padding error that throws, which becomes DecryptionError or is rethrown.
        /// </summary>
        public static byte[] Decrypt3DES(byte[] data, byte[] keyData, byte[] iv, bool bRethrowException, out RetCodes errorCode)
        {
            try
            {
                if (data == null)
                {
                    Logger.Log("NULL data parameter", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                // A missing key is reported as MissingParameter rather than InvalidParameter, so
                // callers can tell it apart from missing data.
                if (keyData == null)
                {
                    Logger.Log("NULL keyData parameter", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.MissingParameter;
                    return null;
                }
                byte[] result = null;
                using (TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider())
                {
                    tripleDESCryptoServiceProvider.Padding = PaddingMode.PKCS7;
                    result = tripleDESCryptoServiceProvider.CreateDecryptor(keyData, iv).TransformFinalBlock(data, 0, data.Length);
                }
                errorCode = RetCodes.OK;
                return result;
            }
            catch (Exception ex)
            {
                Logger.Log("Decrypt: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    throw;
                }
                return null;
            }
        }

        /// <summary>
        /// Reverses the key-version overload of Encrypt3DESToCompoundString. The first byte of the
        /// decoded ciphertext selects the key, and the remaining bytes are decrypted with the IV
        /// from the second segment.
        /// </summary>
        public static byte[] Decrypt3DESWithVersionDetection(string base64CompoundData, bool bRethrowException, out RetCodes errorCode)
        {
            try
            {
                if (base64CompoundData == null)
                {
                    Logger.Log("NULL base64CompoundData parameter", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                // Unlike Decrypt3DESCompoundToBytes, empty segments are kept here, so "a||b" has
                // three parts and the second one, which is empty, is used as the IV.
                string[] parts = base64CompoundData.Split(new char[]
                {
                    '|'
                });
                if (parts.Length < 2)
                {
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                //LTD Code: Must base 64 convert first.
                byte[] versionedCipherBytes = Convert.FromBase64String(parts[0]);
                // When the decoded segment is empty, this indexing throws and the catch reports
                // DecryptionError.
                byte keyVersion = versionedCipherBytes[0];
                byte[] cipherBytes = new byte[(versionedCipherBytes.Length - 1)];
                Array.Copy(versionedCipherBytes, 1, cipherBytes, 0, versionedCipherBytes.Length - 1);

                byte[] key = GetKeyForVersion(keyVersion);
                if (key == null)
                {
                    errorCode = RetCodes.DecryptionError;
                    return null;
                }
                // Repeats the encrypt side's derivation, a SHA-256 hash truncated to 24 bytes, so
                // the same version key gives the same Triple DES key.
                byte[] keyData = new  SHA256CryptoServiceProvider().ComputeHash(key);
                Array.Resize<byte>(ref keyData, 24);
                byte[] iv = Convert.FromBase64String(parts[1]);
                return Util.Decrypt3DES(cipherBytes, keyData, iv, bRethrowException, out errorCode);
            }
            catch (Exception ex)
            {
                Logger.Log("Decrypt: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    throw;
                }
                return null;
            }
        }

        /// <summary>
        /// Encrypts text with AES and returns the same '|' compound format. errorCode starts as
        /// EncryptionError so that the exit log in finally always has a defined value.
        /// </summary>
        public static string EncryptAESToCompoundString(string data, byte[] keyData, bool bInputInBase64, bool rethrowException, out RetCodes errorCode)
        {
            Logger.Log("EncryptAESToCompoundString() - Entry", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            errorCode = RetCodes.EncryptionError;
            try
            {
                if (data == null)
                {
                    Logger.Log("NULL data parameter", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                byte[] plainBytes = bInputInBase64 ? Convert.FromBase64String(data) : System.Text.Encoding.UTF8.GetBytes(data);
                byte[] iv;
                // EncryptAES handles its own exceptions, so the catch below mostly sees
                // FormatException from bad base64 input.
                byte[] cipherBytes = Util.EncryptAES(plainBytes, keyData, out iv, out errorCode);
                if (errorCode == RetCodes.OK)
                {
                    return new CompoundString(cipherBytes, iv).ToString();
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log("EncryptAESToCompoundString: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                // When rethrowing, errorCode keeps its last assigned value, so the out value is
                // not updated before the exception leaves.
                if (rethrowException)
                {
                    throw;
                }
                errorCode = RetCodes.EncryptionError;
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log($"EncryptAESToCompoundString() - Exit, errorCode = {errorCode}", Logger.Verbosity.DEFAULT);
            }
        }


        /// <summary>
        /// Encrypts bytes with AES using a 32-byte key, which is SHA-256 of keyData or of
        /// DefaultKeyData when keyData is null, so the cipher is AES-256. The IV is generated
        /// randomly by Aes.Create and returned through iv. Defaults of CBC and PKCS7 pad the output
        /// to a multiple of 16, so 20 input bytes give 32 output bytes.
        /// </summary>
        public static byte[] EncryptAES(byte[] data, byte[] keyData, out byte[] iv, out RetCodes errorCode)
        {
            Logger.Log("EncryptAES() - Entry", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            
            iv = null;
            errorCode = RetCodes.EncryptionError;
            try
            {
                if (data == null)
                {
                    Logger.Log("NULL data parameter", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }

                byte[] cipherBytes = null;
               
                using (Aes aes = Aes.Create())
                {
                    aes.Key = new SHA256CryptoServiceProvider().ComputeHash(keyData ?? Util.DefaultKeyData);
                    // Reading aes.IV picks up the random IV generated at creation, which the
                    // caller needs for decryption.
                    iv = aes.IV;
                    ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                    using (var msEncrypt = new MemoryStream())
                    {
                       
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                           
                            csEncrypt.Write(data, 0, data.Length);
                            // FlushFinalBlock writes the last padded block. Without it the stream
                            // would hold only whole blocks and the final partial block would be
                            // missing.
                            csEncrypt.FlushFinalBlock();
                            msEncrypt.Position = 0;
                            // MemoryStream.ToArray copies the entire buffer no matter where
                            // Position points.
                            cipherBytes = msEncrypt.ToArray();
                        }
                    }
                    
                }
                

                errorCode = RetCodes.OK;
                return cipherBytes;
            }
            catch (Exception ex)
            {
                Logger.Log("EncryptAES: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                // On failure iv may already hold the generated IV, while the returned ciphertext
                // is null.
                errorCode = RetCodes.EncryptionError;
                return null;
            }
            finally
            {
                // The finally block always restores the indent and logs the final error code,
                // whether the method returns early, succeeds or fails.
                Logger.Unindent(1);
                Logger.Log($"EncryptAES() - Exit, errorCode = {errorCode}", Logger.Verbosity.DEFAULT);
            }
        }
    }
}
