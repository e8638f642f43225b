// Stand-in for the password tests of pdftron PDFNet's standard security handler (not served): which
// password a PDF file's standard handler accepts (user or owner), and the user password that an
// owner password reveals, computed from the file's /Encrypt values as PDF 32000-1 7.6.3.3-4 and
// ISO 32000-2 7.6.4.3-4 (revision 6) define them, with .NET's MD5, SHA-2 and AES (PDFsharp keeps
// these tests internal). Also whether a document has changed since it was opened.
using System;
using System.Security.Cryptography;
using System.Text;
using PdfSharp.Pdf;
using pdftron.SDF;

namespace pdftron.SDF
{
    /// <summary>The values of a file's standard security handler that the password tests read.</summary>
    internal sealed class StdPasswordValues
    {
        private static readonly byte[] PasswordPadding =
        {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
        };

        private byte[] mO;
        private byte[] mU;
        private int mP;
        private int mR;
        private int mKeyBytes;
        private bool mEncryptMetadata;
        private byte[] mId;

        /// <summary>The values of a /Standard /Encrypt dictionary; null for any other handler.</summary>
        internal static StdPasswordValues Read(PdfDictionary encrypt, string firstId)
        {
            if (encrypt.Elements.GetName("/Filter") != "/Standard")
                return null;
            var values = new StdPasswordValues
            {
                mO = Raw(encrypt.Elements.GetString("/O")),
                mU = Raw(encrypt.Elements.GetString("/U")),
                mP = encrypt.Elements.GetInteger("/P"),
                mR = encrypt.Elements.GetInteger("/R"),
                mEncryptMetadata = !encrypt.Elements.ContainsKey("/EncryptMetadata") || encrypt.Elements.GetBoolean("/EncryptMetadata"),
                mId = Raw(firstId)
            };
            int length = encrypt.Elements.ContainsKey("/Length") ? encrypt.Elements.GetInteger("/Length") : 40;
            values.mKeyBytes = values.mR == 2 ? 5 : Math.Max(5, Math.Min(16, length / 8));
            int v = encrypt.Elements.GetInteger("/V");
            string streamFilter = encrypt.Elements.ContainsKey("/StmF") ? encrypt.Elements.GetName("/StmF") : "/StdCF";
            PdfDictionary filter = encrypt.Elements.GetDictionary("/CF")?.Elements.GetDictionary(streamFilter);
            string method = filter?.Elements.GetName("/CFM");
            if (v >= 5)
                values.AlgorithmID = 5;
            else if (v == 4)
                values.AlgorithmID = method == "/AESV2" ? 4 : 3;
            else
                values.AlgorithmID = v <= 1 || values.mKeyBytes == 5 ? 1 : 2;
            return values;
        }

        /// <summary>1 RC4 40-bit, 2 RC4 up to 128-bit, 3 RC4 in crypt filters, 4 AES-128, 5 AES-256.</summary>
        internal int AlgorithmID;

        /// <summary>A PDF byte string as PDFsharp reads it: one character a byte.</summary>
        private static byte[] Raw(string value)
        {
            value = value ?? string.Empty;
            var bytes = new byte[value.Length];
            for (int i = 0; i < value.Length; i++)
                bytes[i] = (byte)value[i];
            return bytes;
        }

        internal bool IsUserPassword(string password)
        {
            if (mR >= 5)
                return mU.Length >= 48 && Equal(Hash(Utf8(password), Slice(mU, 32, 8), new byte[0]), mU, 32);
            return IsPaddedUserPassword(Pad(Latin1(password)));
        }

        internal bool IsOwnerPassword(string password)
        {
            if (mR >= 5)
                return mO.Length >= 48 && mU.Length >= 48 &&
                       Equal(Hash(Utf8(password), Slice(mO, 32, 8), Slice(mU, 0, 48)), mO, 32);
            return IsPaddedUserPassword(UserPaddingFromOwner(password));
        }

        /// <summary>
        /// The user password that the owner password reveals (revisions 2-4); for revisions 5-6,
        /// where the file keeps only hashes, the empty password when that is the user password.
        /// Null when the owner password is wrong or the user password cannot be known.
        /// </summary>
        internal string RecoverUserPassword(string ownerPassword)
        {
            if (!IsOwnerPassword(ownerPassword))
                return null;
            if (mR >= 5)
                return IsUserPassword(ownerPassword) ? ownerPassword : IsUserPassword(string.Empty) ? string.Empty : null;
            byte[] padded = UserPaddingFromOwner(ownerPassword);
            for (int length = 0; length <= 32; length++)
            {
                if (Equal(Slice(padded, length, 32 - length), PasswordPadding, 32 - length))
                    return Encoding.GetEncoding(28591).GetString(padded, 0, length);
            }
            return null;
        }

        // ---- revisions 2-4 (RC4, AES-128) ----

        private bool IsPaddedUserPassword(byte[] padded)
        {
            byte[] key = FileKey(padded);
            if (mR == 2)
                return Equal(Rc4(key, PasswordPadding), mU, 32);
            byte[] value;
            using (MD5 md5 = MD5.Create())
                value = md5.ComputeHash(Concat(PasswordPadding, mId));
            value = Rc4(key, value);
            for (int i = 1; i <= 19; i++)
                value = Rc4(XorKey(key, i), value);
            return Equal(value, mU, 16);
        }

        private byte[] FileKey(byte[] padded)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] p = BitConverter.GetBytes(mP);
                if (!BitConverter.IsLittleEndian)
                    Array.Reverse(p);
                byte[] input = Concat(padded, mO.Length > 32 ? Slice(mO, 0, 32) : mO, p, mId);
                if (mR >= 4 && !mEncryptMetadata)
                    input = Concat(input, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
                byte[] hash = md5.ComputeHash(input);
                if (mR >= 3)
                {
                    for (int i = 0; i < 50; i++)
                        hash = md5.ComputeHash(hash, 0, mKeyBytes);
                }
                return Slice(hash, 0, mKeyBytes);
            }
        }

        /// <summary>The padded user password, decrypted from /O with the owner password's key.</summary>
        private byte[] UserPaddingFromOwner(string ownerPassword)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(Pad(Latin1(ownerPassword)));
                if (mR >= 3)
                {
                    for (int i = 0; i < 50; i++)
                        hash = md5.ComputeHash(hash);
                }
            }
            byte[] key = Slice(hash, 0, mKeyBytes);
            byte[] value = mO.Length > 32 ? Slice(mO, 0, 32) : mO;
            if (mR == 2)
                return Rc4(key, value);
            for (int i = 19; i >= 0; i--)
                value = Rc4(XorKey(key, i), value);
            return value;
        }

        private static byte[] Pad(byte[] password)
        {
            var padded = new byte[32];
            int n = Math.Min(32, password.Length);
            Buffer.BlockCopy(password, 0, padded, 0, n);
            Buffer.BlockCopy(PasswordPadding, 0, padded, n, 32 - n);
            return padded;
        }

        private static byte[] XorKey(byte[] key, int value)
        {
            var result = new byte[key.Length];
            for (int i = 0; i < key.Length; i++)
                result[i] = (byte)(key[i] ^ value);
            return result;
        }

        private static byte[] Rc4(byte[] key, byte[] data)
        {
            var s = new byte[256];
            for (int i = 0; i < 256; i++)
                s[i] = (byte)i;
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + key[i % key.Length]) & 0xFF;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
            }
            var result = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 0xFF;
                j = (j + s[i]) & 0xFF;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
                result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 0xFF]);
            }
            return result;
        }

        // ---- revisions 5-6 (AES-256) ----

        /// <summary>Revision 5: SHA-256; revision 6: the hash of ISO 32000-2 algorithm 2.B.</summary>
        private byte[] Hash(byte[] password, byte[] salt, byte[] userKey)
        {
            byte[] k;
            using (SHA256 sha = SHA256.Create())
                k = sha.ComputeHash(Concat(password, salt, userKey));
            if (mR == 5)
                return k;
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                for (int round = 0; ; round++)
                {
                    byte[] block = Concat(password, k, userKey);
                    var k1 = new byte[block.Length * 64];
                    for (int i = 0; i < 64; i++)
                        Buffer.BlockCopy(block, 0, k1, i * block.Length, block.Length);
                    byte[] e;
                    using (ICryptoTransform encryptor = aes.CreateEncryptor(Slice(k, 0, 16), Slice(k, 16, 16)))
                        e = encryptor.TransformFinalBlock(k1, 0, k1.Length);
                    int sum = 0;
                    for (int i = 0; i < 16; i++)
                        sum += e[i];
                    switch (sum % 3)
                    {
                        case 0: using (SHA256 h = SHA256.Create()) k = h.ComputeHash(e); break;
                        case 1: using (SHA384 h = SHA384.Create()) k = h.ComputeHash(e); break;
                        default: using (SHA512 h = SHA512.Create()) k = h.ComputeHash(e); break;
                    }
                    if (round >= 63 && e[e.Length - 1] <= round + 1 - 32)
                        break;
                }
            }
            return Slice(k, 0, 32);
        }

        private static byte[] Utf8(string password)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(password ?? string.Empty);
            return bytes.Length > 127 ? Slice(bytes, 0, 127) : bytes;
        }

        private static byte[] Latin1(string password)
        {
            return Encoding.GetEncoding(28591).GetBytes(password ?? string.Empty);
        }

        // ---- bytes ----

        private static byte[] Slice(byte[] data, int offset, int count)
        {
            var result = new byte[Math.Max(0, Math.Min(count, data.Length - offset))];
            Buffer.BlockCopy(data, offset, result, 0, result.Length);
            return result;
        }

        private static byte[] Concat(params byte[][] parts)
        {
            int length = 0;
            foreach (byte[] part in parts)
                length += part.Length;
            var result = new byte[length];
            int offset = 0;
            foreach (byte[] part in parts)
            {
                Buffer.BlockCopy(part, 0, result, offset, part.Length);
                offset += part.Length;
            }
            return result;
        }

        /// <summary>True when the first count bytes of both are there and equal.</summary>
        private static bool Equal(byte[] a, byte[] b, int count)
        {
            if (a.Length < count || b.Length < count)
                return false;
            for (int i = 0; i < count; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }
    }
}

namespace pdftron.PDF
{
    public partial class PDFDoc
    {
        private bool mChangedSinceOpen;

        /// <summary>True once the document has been changed in memory after it was opened (saving does not reset it).</summary>
        protected bool ChangedSinceOpen
        {
            get { return mChangedSinceOpen; }
        }

        /// <summary>
        /// True when the password is the user password of the opened file's standard handler; for a
        /// file that is not encrypted, when it is empty.
        /// </summary>
        protected bool IsUserPassword(string password)
        {
            StdPasswordValues values = mLoadedHandler?.Passwords;
            return values == null ? string.IsNullOrEmpty(password) && !mEncrypted : values.IsUserPassword(password);
        }

        /// <summary>True when the password is the owner password of the opened file's standard handler.</summary>
        protected bool IsOwnerPassword(string password)
        {
            StdPasswordValues values = mLoadedHandler?.Passwords;
            return values != null && values.IsOwnerPassword(password);
        }

        /// <summary>The user password revealed by the owner password; null when it cannot be known.</summary>
        protected string GetUserPasswordByOwner(string ownerPassword)
        {
            return mLoadedHandler?.Passwords?.RecoverUserPassword(ownerPassword);
        }
    }
}
