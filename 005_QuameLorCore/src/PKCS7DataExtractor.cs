/*
 * Walks an ASN.1 stream and copies into output the content of each context-specific [0] element
 * that comes after an OID matching the bytes in sc_pkcs7data. It returns the number of bytes
 * copied. The callback reads values straight from input at the parser's current position, and
 * calls Skip on elements it does not read.
 */
using System;
using System.IO;
using System.Linq;
using QuameLor.Core.ASN1;

namespace QuameLor.Core
{
    public class PKCS7DataExtractor
    {
        public PKCS7DataExtractor()
        {

        }

        public static long ExtractDataFromStream(Stream input, Stream output)
        {
            bool found = false;
            byte[] sc_pkcs7data = new byte[] { 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x07, 0x01 };
            bool copied_data = false;
            long length = 0;

            var parser = new ASN1StreamParser(input);

            parser.Parse((type, size) =>
            {
                // An OID is read and compared only until a match is found; after that, later OIDs
                // fall through to the other branches.
                if (type == ASN1.Type.OID && !found)
                {
                    byte[] oid = new byte[size];
                    if (input.Read(oid, 0, oid.Length) == size)
                    {
                        found = Util.Equals(oid, sc_pkcs7data);
                    }
                }
                else if (type == ASN1.Type.TAG_SPECIFIC_0 && found)
                {
                    long read_size = 0;
                    byte[] buf = new byte[2048];
                    // Copies in chunks of at most 2048 bytes, so a size of 5000 is read as 2048,
                    // 2048 and 904. The loop ends early if Read returns zero.
                    while (input.CanRead && read_size < size)
                    {
                        int read_len = input.Read(buf, 0, (int)Math.Min(size - read_size, buf.Length));
                        if (read_len <= 0)
                            break;
                        copied_data = true;
                        output.Write(buf, 0, read_len);
                        read_size += read_len;
                    }
                    length += read_size;
                }
                else if (copied_data)
                {
                    parser.Terminate();
                    output.Position = 0;
                }
                else
                {
                    parser.Skip(size);
                }
            });

            return length;

        }
    }
}
