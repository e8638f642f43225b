/*
 * Walks ASN.1 elements reported by an ASN1StreamParser and copies the content of OCTET STRING
 * elements that follow a matching OBJECT IDENTIFIER into an output stream. Once data has been
 * copied, the next element of another kind stops the parser and rewinds the output for reading.
 */
using QuameLor.Core.ASN1;
using System;
using System.IO;

namespace QuameLor.Core
{
    public partial class PKCS7DataExtractor
    {
        private sealed class ExtractionState
        {
            public bool HeaderMatched;
            public Stream SourceStream;
            public byte[] ExpectedHeader;
            public bool HasData;
            public Stream OutputStream;
            public long BytesCopied;
            public ASN1StreamParser Parser;

            internal void ProcessElement(int tag, int length)
            {
                // Tag 6 is an ASN.1 OBJECT IDENTIFIER. Its length bytes are read and compared with
                // ExpectedHeader, and a short read leaves HeaderMatched false. After a match, a
                // later identifier falls through to the branches below.
                if (tag == 6 && !HeaderMatched)
                {
                    byte[] header = new byte[length];
                    if (SourceStream.Read(header, 0, header.Length) == length)
                    {
                        HeaderMatched = Util.Equals<byte>(header, ExpectedHeader);
                    }
                    return;
                }

                if (tag == 4 && HeaderMatched)
                {
                    // Copies in chunks of at most 2048 bytes. For a length of 5000 it reads 2048,
                    // 2048 and then 904, and it stops early if the source runs out.
                    long copied = 0;
                    byte[] buffer = new byte[2048];
                    while (SourceStream.CanRead && copied < length)
                    {
                        int read = SourceStream.Read(buffer, 0, (int)Math.Min(length - copied, buffer.Length));
                        if (read <= 0)
                        {
                            break;
                        }
                        HasData = true;
                        OutputStream.Write(buffer, 0, read);
                        copied += read;
                    }
                    BytesCopied += copied;
                }
                else if (HasData)
                {
                    Parser.Terminate();
                    OutputStream.Position = 0;
                }
                else
                {
                    // Before any data has been copied, elements that are not handled above have
                    // their content skipped.
                    Parser.Skip(length);
                }
            }
        }
    }
}
