/*
 * Provides Triple DES and AES encryption and decryption helpers, file and stream hashing, system
 * proxy lookup, message boxes shown on the correct UI thread, bounded text file reading, and
 * conversion between two URL layouts. The AES helpers derive a 256-bit key by hashing the caller's
 * key bytes, or a fixed passphrase when the key is null, with SHA-256, and the AES decryptors
 * expect a compound string of Base64 ciphertext and Base64 IV joined by '|'. Most helpers report
 * failure as a null result plus an out RetCodes value, and log the exception, rethrowing it only
 * when the caller asks. Where logging is indented, the matching unindent sits in a finally block
 * so nesting stays balanced on every exit path.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Security.Principal;

using System.Net;
using System.Windows.Forms;
using System.Xml.Serialization;
using Integration.LTC.Loaders;
using SignModel = Integration.LTC.Loaders.Sign_model;
using SecureBlackbox;
using QuameLor.UILogic;
using static QuameLor.Core.HostConfig;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// Decrypts the whole buffer in one TransformFinalBlock call using the provider's default
        /// mode with PKCS7 padding. It returns the plaintext, or null with InvalidParameter,
        /// MissingParameter or DecryptionError. Key and IV sizes are not checked here, so any
        /// exception the provider raises for them ends in the catch block.
        /// </summary>
        public static Byte[] Decrypt3DES(Byte[] data, Byte[] keyData, Byte[] iv, bool bRethrowException, out RetCodes errorCode)
        {
            try
            {
                if (null == data)
                {
                    Logger.Log("Invalid Parameter: Decrypt3DES() - data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                if (null == keyData)
                {
                    Logger.Log("Empty key: Decrypt3DES() - data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.MissingParameter;
                    return null;
                }
                Byte[] retBytes = null;
                using (TripleDESCryptoServiceProvider tdCrypto = new TripleDESCryptoServiceProvider())
                {
                    // The padding must match the encrypting side. A wrong key or IV normally fails
                    // the padding check, which surfaces below as DecryptionError.
                    tdCrypto.Padding = PaddingMode.PKCS7;
                    ICryptoTransform cryptoDecryptor = tdCrypto.CreateDecryptor(keyData, iv);

                    // TransformFinalBlock decrypts all of data and strips the padding. For
                    // example, 16 bytes of ciphertext (two 8-byte 3DES blocks) yield 8 to 15
                    // plaintext bytes.
                    retBytes = cryptoDecryptor.TransformFinalBlock(data, 0, data.Length);
                }
                errorCode = RetCodes.OK;
                return retBytes;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: Decrypt3DES: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    // A bare throw keeps the original stack trace. Without the flag, the null
                    // return together with DecryptionError is the only failure signal.
                    throw;
                }
                return null;
            }
        }

        /// <summary>
        /// Expects "Base64(version byte followed by ciphertext)|Base64(IV)". The leading byte
        /// selects a key through GetKeyForVersion, that key is hashed with SHA-256 and cut to 24
        /// bytes, and the work is handed to Decrypt3DES. For example, a first part that decodes to
        /// 17 bytes gives a version byte plus 16 bytes of ciphertext.
        /// </summary>
        public static Byte[] Decrypt3DESWithKeyVersionAsFirstByte(
            String base64CompoundData,
            bool bRethrowException,
            out RetCodes errorCode)
        {
            try
            {
                if (null == base64CompoundData)
                {
                    Logger.Log("Invalid Parameter: Decrypt3DES() - data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }

                var compound = base64CompoundData.Split('|');
                // Without a second segment there is no IV, so the input is rejected. Any segments
                // after the second are ignored.
                if (compound.Length < 2)
                {
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                var part1 = Convert.FromBase64String(compound[0]);
                // If the first segment decodes to zero bytes, this index throws and the catch
                // block reports DecryptionError.
                var versionByte = part1[0];
                var rawpart1 = new Byte[part1.Length - 1];
                Array.Copy(part1, 1, rawpart1, 0, part1.Length - 1);
                var key = GetKeyForVersion(versionByte);
                // A null key stops the method with DecryptionError before any hashing or
                // decryption is attempted.
                if (null == key)
                {
                    errorCode = RetCodes.DecryptionError;
                    return null;
                }
                var sha256 = System.Security.Cryptography.SHA256.Create();
                var adjKey = sha256.ComputeHash(key);
                // SHA-256 yields 32 bytes, and Resize keeps bytes 0 to 23 for a 192-bit 3DES key,
                // dropping the last 8.
                Array.Resize(ref adjKey, 24); // 192 bits
                var iv = Convert.FromBase64String(compound[1]);

                // Decrypt3DES sets errorCode itself. With bRethrowException set, an exception
                // there is logged and rethrown by Decrypt3DES, then logged and rethrown again by
                // the catch below.
                return Decrypt3DES(rawpart1, adjKey, iv, bRethrowException, out errorCode);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: Decrypt3DES: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    throw;
                }
                return null;
            }
        }

        /// <summary>
        /// Turns the input string into bytes, either by Base64-decoding it or by UTF-8 encoding it,
        /// encrypts them with EncryptAES under a fresh IV, and packs the ciphertext and IV with
        /// CreateEncryptionCompoundStream. Malformed Base64 input throws into the catch block,
        /// which honours rethrowException.
        /// </summary>
        public static String EncryptAESToCompoundString(String data, Byte[] keyData, bool bInputInBase64, bool rethrowException, out RetCodes errorCode)
        {
            Logger.Log("Entering Util.EncryptAES...", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            // Assigning the code before the try gives the finally log a defined value and makes
            // any unforeseen exit report failure.
            errorCode = RetCodes.EncryptionError;

            try
            {
                if (null == data)
                {
                    Logger.Log("Invalid Parameter: Util.EncryptAES: data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                Byte[] dataBytes = bInputInBase64 ? Convert.FromBase64String(data) : Encoding.UTF8.GetBytes(data);
                Byte[] outIV;
                var encryptedBytes = EncryptAES(dataBytes, keyData, out outIV, out errorCode);
                // The compound string is built only when EncryptAES reports OK. Otherwise the
                // caller receives null along with EncryptAES's own error code.
                return (RetCodes.OK == errorCode) ? CreateEncryptionCompoundStream(ref encryptedBytes, ref outIV) : null;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: Util.EncryptAES: " + ex.ToString(), Logger.Verbosity.DEFAULT);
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
                Logger.Log("Returning from Util.EncryptAES with errorCode of " + errorCode + "...", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Encrypts with AES under the default CBC mode and PKCS7 padding, using the random IV that
        /// Aes.Create generates for each call. The IV is returned through the out parameter and is
        /// needed again for decryption. This method never throws; any failure yields null with
        /// EncryptionError.
        /// </summary>
        public static Byte[] EncryptAES(Byte[] data, Byte[] keyData, out Byte[] iv, out RetCodes errorCode)
        {
            Logger.Log("Entering Util.EncryptAES...", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            iv = null;
            errorCode = RetCodes.EncryptionError;

            try
            {
                if (null == data)
                {
                    Logger.Log("Invalid Parameter: Util.EncryptAES: data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }

                Byte[] encryptedBytes = null;

                using (Aes myAes = Aes.Create())
                {
                    // Hashing always yields a 32-byte AES-256 key, whether keyData is 5 bytes or
                    // 100 bytes. The decrypt methods derive the key the same way, so they must
                    // receive the same keyData, or null on both sides.
                    myAes.Key = SHA256.Create().ComputeHash(keyData ?? Encoding.UTF8.GetBytes("Signer AES encryption key (DO NOT CHANGE, LTSA)"));
                    iv = myAes.IV;

                    ICryptoTransform encryptor = myAes.CreateEncryptor(myAes.Key, myAes.IV);
                    using (MemoryStream msEncrypt = new MemoryStream())
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(data, 0, data.Length);
                        // FlushFinalBlock writes the padded last block. For example, 20 input
                        // bytes become 32 bytes of ciphertext, because the 16-byte block is padded
                        // with 12 bytes.
                        csEncrypt.FlushFinalBlock();
                        msEncrypt.Position = 0;
                        encryptedBytes = msEncrypt.ToArray();
                    }
                }

                errorCode = RetCodes.OK;
                return encryptedBytes;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: Util.EncryptAES: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.EncryptionError;
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("Returning from Util.EncryptAES with errorCode of " + errorCode + "...", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Byte-array variant that does the same AES encryption inline and returns the compound
        /// string directly. It has no rethrow option, so every exception is reported as null with
        /// EncryptionError.
        /// </summary>
        public static String EncryptAESToCompoundString(Byte[] data, Byte[] keyData, out RetCodes errorCode)
        {
            Logger.Log("Entering Util.EncryptAES...", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            errorCode = RetCodes.EncryptionError;

            try
            {
                if (null == data)
                {
                    Logger.Log("Invalid Parameter: Util.EncryptAES: data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }

                Byte[] encryptedBytes = null;
                Byte[] outIV = null;

                using (Aes myAes = Aes.Create())
                {
                    myAes.Key = SHA256.Create().ComputeHash(keyData ?? Encoding.UTF8.GetBytes("Signer AES encryption key (DO NOT CHANGE, LTSA)"));                    
                    outIV = myAes.IV;

                    ICryptoTransform encryptor = myAes.CreateEncryptor(myAes.Key, myAes.IV);
                    using (MemoryStream msEncrypt = new MemoryStream())
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(data, 0, data.Length);
                        csEncrypt.FlushFinalBlock();
                        msEncrypt.Position = 0;
                        encryptedBytes = msEncrypt.ToArray();
                    }
                }
                errorCode = RetCodes.OK;
                // The result code is set before the compound step, but an exception thrown in that
                // step still resets it to EncryptionError in the catch block.
                return CreateEncryptionCompoundStream(ref encryptedBytes, ref outIV);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: Util.EncryptAES: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.EncryptionError;
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("Returning from Util.EncryptAES with errorCode of " + errorCode + "...", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Splits the compound string, decodes the Base64 ciphertext and IV, derives the key the
        /// same way EncryptAES does, and reads the decrypted bytes as text. Null or empty input and
        /// a missing IV segment give InvalidParameter. Bad Base64, a wrong key or a bad IV give
        /// DecryptionError, or rethrow the exception when the flag is set.
        /// </summary>
        public static String DecryptAESToString(String base64CompoundData, Byte[] keyData, bool bRethrowException, out RetCodes errorCode)
        {
            Logger.Log("Entering Util.DecryptAESToString...", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            errorCode = RetCodes.DecryptionError;

            try
            {
                if (string.IsNullOrEmpty(base64CompoundData))
                {
                    Logger.Log("Invalid Parameter: Util.DecryptAESToString - data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }

                String[] splittedCompoundData = base64CompoundData.Split('|');
                Byte[] encryptedBytes = Convert.FromBase64String(splittedCompoundData[0]);
                // A string without '|' splits into one element, which leaves iv null so the input
                // is rejected below.
                Byte[] iv = splittedCompoundData.Length > 1 ? Convert.FromBase64String(splittedCompoundData[1]) : null;
                if (null == iv)
                {
                    Logger.Log("Invalid Parameter: Util.DecryptAESToString - IV cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                String retData = null;
                using (Aes myAes = Aes.Create())
                {
                    myAes.Key = SHA256.Create().ComputeHash(keyData ?? Encoding.UTF8.GetBytes("Signer AES encryption key (DO NOT CHANGE, LTSA)"));
                    // AES needs a 16-byte IV. The setter throws on any other length, which lands
                    // in the catch block.
                    myAes.IV = iv;
                    ICryptoTransform cryptoDecryptor = myAes.CreateDecryptor(myAes.Key, myAes.IV);
                    using (MemoryStream msDecrypt = new MemoryStream(encryptedBytes))
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, cryptoDecryptor, CryptoStreamMode.Read))
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        // StreamReader decodes the bytes as UTF-8 unless it finds a byte order
                        // mark, which matches the UTF-8 path on the encrypting side.
                        retData = srDecrypt.ReadToEnd();
                    }
                }
                errorCode = RetCodes.OK;
                return retData;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: Util.DecryptAESToString: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    throw;
                }
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("Returning from Util.DecryptAESToString with errorCode of " + errorCode + "...", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Decrypts the same way as DecryptAESToString but returns raw bytes. The output buffer is
        /// first sized to the ciphertext length, which is an upper bound because PKCS7 plaintext is
        /// always shorter, and is then trimmed.
        /// </summary>
        public static Byte[] DecryptAES(String base64CompoundData, Byte[] keyData, bool bRethrowException, out RetCodes errorCode)
        {
            Logger.Log("Entering Util.DecryptAES...", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            errorCode = RetCodes.DecryptionError;

            try
            {
                if (string.IsNullOrEmpty(base64CompoundData))
                {
                    Logger.Log("Invalid Parameter: Util.DecryptAES - data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }

                String[] splittedCompoundData = base64CompoundData.Split('|');
                Byte[] encryptedBytes = Convert.FromBase64String(splittedCompoundData[0]);
                Byte[] iv = splittedCompoundData.Length > 1 ? Convert.FromBase64String(splittedCompoundData[1]) : null;
                if (null == iv)
                {
                    Logger.Log("Invalid Parameter: Util.DecryptAES - IV cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                Byte[] decryptedBytes = null;
                using (Aes myAes = Aes.Create())
                {
                    myAes.Key = SHA256.Create().ComputeHash(keyData ?? Encoding.UTF8.GetBytes("Signer AES encryption key (DO NOT CHANGE, LTSA)"));
                    myAes.IV = iv;
                    ICryptoTransform cryptoDecryptor = myAes.CreateDecryptor(myAes.Key, myAes.IV);
                    using (MemoryStream msDecrypt = new MemoryStream(encryptedBytes))
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, cryptoDecryptor, CryptoStreamMode.Read))
                    {
                        decryptedBytes = new Byte[encryptedBytes.Length];
                        int bytes = csDecrypt.Read(decryptedBytes, 0, encryptedBytes.Length);
                        Logger.Log(bytes + " read", Logger.Verbosity.DEFAULT);
                        // The buffer is trimmed to the count Read returned. For example, 32
                        // ciphertext bytes with 20 bytes read leave a 20-byte result.
                        Array.Resize(ref decryptedBytes, bytes);
                    }
                }
                errorCode = RetCodes.OK;
                return decryptedBytes;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: Util.DecryptAES: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    throw;
                }
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("Returning from Util.DecryptAES with errorCode of " + errorCode + "...", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Returns null for a null or empty path. Otherwise it opens the file read-only and hashes
        /// it with ComputeStreamHash, logging any open or read failure and returning null. The file
        /// is closed when hashing ends.
        /// </summary>
        public static byte[] ComputeFileHash(string file, HashAlg alg)
        {
            CheckInitialized();
            if (string.IsNullOrEmpty(file))
            {
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(file))
                {
                    return ComputeStreamHash(stream, alg);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: ComputeFileHash: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
        }
        /// <summary>
        /// Converts the digest from ComputeFileHash to text with BytesToHex. An exception from
        /// either step is logged and yields null.
        /// </summary>
        public static string ComputeFileHashHex(string file, HashAlg alg, bool useDashes = false)
        {
            CheckInitialized();
            try
            {
                return BytesToHex(ComputeFileHash(file, alg), false, false);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: ComputeFileHashHex: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
        }

        /// <summary>
        /// Hashes the stream from its beginning, so the stream must be seekable. On a non-seekable
        /// stream the Position access throws here, before the try block, and the exception reaches
        /// the caller.
        /// </summary>
        public static byte[] ComputeStreamHash(Stream stream, HashAlg alg)
        {
            if (stream == null) return null;

            Logger.Log("ComputeStreamHash using hash " + alg.ToString() + " started", Logger.Verbosity.DEFAULT);

            if (stream.Position > 0)
            {
                stream.Position = 0;
            }
            try
            {
                // A HashAlg value without a case falls out of the switch to the final null. Digest
                // lengths are 16 bytes for MD5, 20 for SHA1, 32 for SHA256, 48 for SHA384 and 64
                // for SHA512.
                switch (alg)
                {
                    case HashAlg.MD5:
                        return (new MD5Cng()).ComputeHash(stream);
                    case HashAlg.SHA1:
                        return (new SHA1Managed()).ComputeHash(stream);
                    case HashAlg.SHA256:
                        return (new SHA256Managed()).ComputeHash(stream);
                    case HashAlg.SHA384:
                        return (new SHA384Managed()).ComputeHash(stream);
                    case HashAlg.SHA512:
                        return (new SHA512Managed()).ComputeHash(stream);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: ComputeStreamHash: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Asks the system default proxy which proxy would serve forUrl. GetProxy hands back the
        /// destination itself when the host is bypassed, so a proxy whose host matches the
        /// destination host means a direct connection and yields null. A malformed URL makes the
        /// Uri constructor throw to the caller.
        /// </summary>
        public static Uri GetSystemProxyUri(string forUrl)
        {
            if (string.IsNullOrEmpty(forUrl))
            {
                return null;
            }
            var uri = new Uri(forUrl);
            var proxyUri = WebRequest.DefaultWebProxy.GetProxy(uri);
            if (proxyUri == null
                || proxyUri.Host.Equals(uri.Host))
            {
                Logger.Log("System proxy equals to uri, so no system proxy.", Logger.Verbosity.DEFAULT);
                return null;
            }
            return proxyUri;
        }

        /// <summary>
        /// Wraps the proxy URI from GetSystemProxyUri in a WebProxy, or returns null when there is
        /// none. Exceptions from that lookup propagate, and the finally block still unindents the
        /// log.
        /// </summary>
        public static WebProxy GetSystemProxy(string forUrl)
        {
            Logger.Indent();
            try
            {
                var proxyUri = GetSystemProxyUri(forUrl);
                if (proxyUri == null)
                {
                    Logger.Log("System proxy not found.", Logger.Verbosity.DEFAULT);
                    return null;
                }

                Logger.Log("System proxy: " + proxyUri.Host + ":" + proxyUri.Port, Logger.Verbosity.DEFAULT);
                return new WebProxy(proxyUri);
            }
            finally
            {
                Logger.Unindent();
            }
        }

        /// <summary>
        /// Control.Invoke needs a concrete delegate type. This one matches ShowMessage so the
        /// method group can be cast to it.
        /// </summary>
        delegate DialogResult dShowMessage(IWin32Window owner, string text, string title = null, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, bool rightToLeft = false);
        /// <summary>
        /// When owner is a Form and the caller is not on that form's thread, the call is marshalled
        /// through Invoke, which blocks until the dialog closes, and the boxed result is cast back.
        /// A null owner or an owner that is not a Form is shown directly on the calling thread.
        /// rightToLeft is passed as false on both paths.
        /// </summary>
        public static DialogResult InvokeMessageBox(IWin32Window owner, string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (owner is Form && ((Form)owner).InvokeRequired)
            {
                return (DialogResult)((Form)owner).Invoke(((dShowMessage)ShowMessage), owner, text, title, buttons, icon, false);
            }
            else
            {
                return ShowMessage(owner, text, title, buttons, icon, false);
            }
        }

        /// <summary>
        /// Builds a DetailedMessage and shows it modally over owner, with showDetails deciding
        /// whether the details start expanded.
        /// </summary>
        private static DialogResult ShowDetailedMessage(IWin32Window owner, string text, string title, string details,
            DetailedMessage.DMButtons buttons, MessageBoxIcon icon, bool showDetails)
        {
            return new DetailedMessage(text, title, details, buttons, icon).ShowDialog(owner, showDetails, null);
        }

        private static DialogResult ShowDetailedMessage(IWin32Window owner, DetailedMessage detailedMessage, bool showDetails)
        {
            return detailedMessage.ShowDialog(owner, showDetails, null);
        }

        /// <summary>
        /// The seven parameters match the first ShowDetailedMessage overload, so casting the method
        /// group to this type selects that overload.
        /// </summary>
        delegate DialogResult dShowDetailedMessage(IWin32Window owner, string text, string title = null, string details = null, DetailedMessage.DMButtons buttons = DetailedMessage.DMButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, bool showDetails = false);
        /// <summary>
        /// Uses the same thread check and Invoke marshalling as InvokeMessageBox, passing all
        /// arguments through to ShowDetailedMessage.
        /// </summary>
        public static DialogResult InvokeDetailedMessage(IWin32Window owner, string text, string title, string details,
            DetailedMessage.DMButtons buttons, MessageBoxIcon icon, bool showDetails = false)
        {
            if (owner is Form && ((Form)owner).InvokeRequired)
            {
                return (DialogResult)((Form)owner).Invoke(((dShowDetailedMessage)ShowDetailedMessage), owner, text, title, details, buttons, icon, showDetails);
            }
            else
            {
                return ShowDetailedMessage(owner, text, title, details, buttons, icon, showDetails);
            }
        }
        /// <summary>
        /// Matches the overload that takes a prepared DetailedMessage, which lets the Invoke call
        /// below pick it from the method group.
        /// </summary>
        delegate DialogResult dShowDetailedMessage_2(IWin32Window owner, DetailedMessage detailedMessage, bool showDetails = false);
        public static DialogResult InvokeDetailedMessage(IWin32Window owner, DetailedMessage detailedMessage, bool showDetails = false)
        {
            if (owner is Form && ((Form)owner).InvokeRequired)
            {
                return (DialogResult)((Form)owner).Invoke(((dShowDetailedMessage_2)ShowDetailedMessage), owner, detailedMessage, showDetails);
            }
            else
            {
                return ShowDetailedMessage(owner, detailedMessage, showDetails);
            }
        }

        /// <summary>
        /// Reads at most maxRead characters, not bytes, in chunks of up to 2048. For example, with
        /// maxRead 3000 it reads 2048 characters and then min(952, 2048) = 952. A maxRead of zero
        /// or less returns an empty string. On error it returns null and logs, unless rethrow is
        /// set.
        /// </summary>
        public static string ReadStringFile(string path, int maxRead = 4096, bool rethrow = false)
        {
            string result = null;

            Logger.Log("Entering: Util.ReadStringFile of path:[" + path + "], maxRead:[" + maxRead + "], rethrow:[" + rethrow + "]", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                using (var fsSource = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    Logger.Log("File opened for reading", Logger.Verbosity.DEFAULT);
                    using (StreamReader sr = new StreamReader(fsSource))
                    {
                        char[] buffer = new char[2048];
                        StringBuilder sb = new StringBuilder();
                        int bytesRead;
                        int totalRead = 0;
                        // The limit is checked before each Read, so nothing is read past maxRead.
                        // A Read that returns 0 at end of file ends the loop early.
                        while (totalRead < maxRead &&
                            (bytesRead = sr.Read(buffer, 0, Math.Min((maxRead - totalRead), 2048))) > 0)
                        {
                            sb.Append(buffer, 0, bytesRead);
                            totalRead += bytesRead;
                        }
                        result = sb.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                if (rethrow)
                {
                    throw;
                }
                else
                {
                    Logger.Log("Exception: Util.ReadStringFile: " + ex.Message, Logger.Verbosity.DEFAULT);
                }
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("Exit: Util.ReadStringFile", Logger.Verbosity.DEFAULT);
            }

            return result;
        }

        public static string TranslateWSToQWS(string WSURL)
        {
            Logger.Log("Util.TranslateWSToQWS for arg (" + WSURL + ") entering...",
                            Logger.Verbosity.DEFAULT);

            if (string.IsNullOrEmpty(WSURL))
            {
                Logger.Log("Util.TranslateWSToQWS arg cannot be null",
                                             Logger.Verbosity.DEFAULT);
                return null;
            }

            //Legacy urls should still be supported
            bool oldStyle;
            if (!CheckUrlEnding_LTD(WSURL, out oldStyle))
            {
                Logger.Log("Util.TranslateWSToQWS arg is not null but doesnt have a known layout: " + WSURL,
                                             Logger.Verbosity.DEFAULT);
                return null;
            }
            // IndexOf finds the first occurrence, ignoring case. A position of 0 or less rejects
            // both a missing segment (-1) and a URL that starts with the segment and so has
            // nothing before it.
            int pos = WSURL.IndexOf(oldStyle ? "/ws/ws/" : "/ws/", StringComparison.OrdinalIgnoreCase);
            if (pos <= 0)
            {
                Logger.Log("Util.TranslateWSToQWS arg is not null but doesnt have a known layout: " + WSURL,
                                             Logger.Verbosity.DEFAULT);
                return null;
            }
            var qwsUrl = WSURL.Substring(0, pos) + (oldStyle ? "/qws/qws/" : "/qws/");

            Logger.Log("Util.TranslateWSToQWS returns: " + qwsUrl, Logger.Verbosity.DEFAULT);
            return qwsUrl;
        }

        public static string TranslateQWSToWS(string QWSURL)
        {
            Logger.Log("Util.TranslateQWSToWS for arg (" + StringValueOrNullStr(QWSURL) + ") entering...",
                            Logger.Verbosity.DEFAULT);

            Logger.Indent();
            try
            {
                if (string.IsNullOrEmpty(QWSURL))
                {
                    Logger.Log("Util.TranslateQWSToWS arg cannot be null",
                                                 Logger.Verbosity.DEFAULT);
                    return null;
                }

                //Legacy urls should still be supported
                bool oldStyle;
                if (!CheckUrlEnding_QWS(QWSURL, out oldStyle))
                {
                    Logger.Log("Util.TranslateQWSToWS arg is not null but doesnt have a known layout: " + QWSURL + "",
                                                 Logger.Verbosity.DEFAULT);
                    return null;
                }
                int pos = QWSURL.IndexOf(oldStyle ? "/qws/qws/" : "/qws/", StringComparison.OrdinalIgnoreCase);
                if (pos <= 0)
                {
                    Logger.Log("Util.TranslateQWSToWS arg is not null but doesnt have a known layout: " + QWSURL + "",
                                                 Logger.Verbosity.DEFAULT);
                    return null;
                }
                var wsUrl = QWSURL.Substring(0, pos) + (oldStyle ? "/ws/ws/" : "/ws/");

                Logger.Log("Util.TranslateQWSToWS returns: " + wsUrl + "", Logger.Verbosity.DEFAULT);
                return wsUrl;
            }
            finally
            {
                Logger.Unindent();
            }
        }
    }
}
