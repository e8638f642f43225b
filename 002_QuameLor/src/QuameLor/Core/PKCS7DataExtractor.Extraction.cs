/*
 * Walks a CMS container with a callback-driven ASN.1 stream parser and copies the embedded data to
 * the output stream. Embedded data is recognised when an OID whose bytes equal embeddedDataOid is
 * found. The octet strings that follow that OID are then copied in chunks. The first item of any
 * other kind ends the parse. The callback reads item contents straight from the input stream, so
 * it relies on the parser leaving the stream at the start of each item's contents.
 */
using QuameLor.Core.ASN1;
using System;
using System.IO;

namespace QuameLor.Core
{
    public partial class PKCS7DataExtractor
    {
        /// <summary>
        /// Extracts embedded data from the embedded form of PKCS7 (CMS) container
        /// </summary>
        /// <param name="input">Stream holding the CMS data</param>
        /// <param name="output">Stream to which the embedded data will be written</param>
        /// <returns>Number of bytes written to the output stream</returns>
        public static long ExtractDataFromStream(Stream input, Stream output)
        {
            bool isEmbeddedData = false;
            byte[] embeddedDataOid = new byte[] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x07, 0x01 };
            bool dataWasProcessed = false;
            long dataLength = 0;
            var streamParser = new ASN1StreamParser(input);
            streamParser.Parse((t, l) =>
            {
                // Once a matching OID has set isEmbeddedData, later OIDs fall through to the other
                // branches.
                if (t == ASN1ItemTypes.Oid && !isEmbeddedData)
                {
                    var data = new byte[l];
                    // On a short read the callback returns without updating isEmbeddedData.
                    if (input.Read(data, 0, data.Length) != l)
                        return;
                    isEmbeddedData = Util.Equals(data, embeddedDataOid);
                }
                else if (t == ASN1ItemTypes.OctetString && isEmbeddedData)
                {
                    // extract the data
                    long remainingLength = 0;
                    byte[] buf = new byte[2048];
                    // Copies at most 2048 bytes per read, so l = 5000 is copied as 2048, 2048 and
                    // 904 bytes.
                    while (input.CanRead && remainingLength < l)
                    {
                        int read = input.Read(buf, 0, (int)Math.Min(l - remainingLength, buf.Length));
                        if(read <= 0)
                            break;
                        dataWasProcessed = true;
                        output.Write(buf, 0, read);
                        remainingLength += read;
                    }

                    // Octet strings that follow the OID add up, so items of 1000 and 500 bytes
                    // return 1500.
                    dataLength += remainingLength;
                }
                else if (dataWasProcessed)
                {
                    // Setting Position throws on a non-seekable output stream, so the output must
                    // support seeking.
                    streamParser.Terminate();
                    output.Position = 0;
                }
                else
                    streamParser.Skip(l);
            });

            return dataLength;
        }
    }
}
