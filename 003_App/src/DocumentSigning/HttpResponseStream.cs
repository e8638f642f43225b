/*
 * Turns an HttpWebResponse into a readable stream that first yields the response headers as UTF-8
 * text and then the body. The headers are written one "Name: value" line each, ending with a blank
 * line. The inherited Position counts progress through the header bytes only; once they are used
 * up, reads pass straight to the response body stream.
 */
using System;
using System.Text;

namespace DocumentSigning
{
    public class HttpResponseStream : System.IO.MemoryStream, IDisposable
    {
        private byte[] headerBytes;
        private System.IO.Stream responseStream;

        public HttpResponseStream(System.Net.HttpWebResponse response)
        {
            StringBuilder headerBuilder = new StringBuilder();
            // A header with several values becomes one line with the values joined by ", ".
            for (int i = 0; i < response.Headers.Count; i++)
                headerBuilder.AppendLine(
                                    response.Headers.GetKey(i) + ": " +
                                     string.Join(", ", response.Headers.GetValues(i))
                                    );
            headerBuilder.AppendLine();
            headerBytes = System.Text.Encoding.UTF8.GetBytes(headerBuilder.ToString());

            responseStream = response.GetResponseStream();
            this.Position = 0;
        }

        public override int Read(byte[] buffer, int offset, int buffLength)
        {
            // A read never mixes header and body bytes. With 100 header bytes and a 64-byte
            // buffer, the first read returns 64, the second returns 36, and the third starts on
            // the body.
            if (Position < headerBytes.Length && headerBytes.Length > 0)
            {
                long len = Math.Min(headerBytes.Length - Position, buffLength);
                Array.Copy(headerBytes, Position, buffer, offset, len);
                Position = Position + len;

                return (int)len;
            }

            if (responseStream != null)
            {
                return responseStream.Read(buffer, offset, buffLength);
            }

            return 0;
        }

        public new void Dispose()
        {
            base.Dispose();
            if (responseStream != null) responseStream.Dispose();
        }
    }
}
