/*
 * Presents an HTTP response as one readable stream: first its headers, as UTF-8 lines of name and
 * joined values ending in a blank line, then the body read directly from the response stream.
 * Nothing here writes to the MemoryStream base; its Position only tracks how much of the header
 * text has been handed out.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace App.Signing {
    public class HttpResponseStream : MemoryStream, IDisposable
    {
        private byte[] headerBytes;
        private Stream responseStream;

        public HttpResponseStream(HttpWebResponse response)
        {
            StringBuilder headers = new StringBuilder();
            for (int i = 0; i < response.Headers.Count; i++)
            {
                headers.AppendLine(response.Headers.GetKey(i) + ": " + String.Join(StringTable.GetString2(173333), response.Headers.GetValues(i)));
            }
            headers.AppendLine();
            headerBytes = Encoding.UTF8.GetBytes(headers.ToString());
            responseStream = response.GetResponseStream();
            this.Position = 0;
        }

        /// <summary>
        /// A call never mixes header and body bytes; for example, 100 header bytes read into a
        /// 64-byte buffer return 64, then 36, then body data.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int buffLength)
        {
            if (this.Position < headerBytes.Length && headerBytes.Length != 0)
            {
                long count = Math.Min(headerBytes.Length - this.Position, buffLength);
                Array.Copy(headerBytes, this.Position, buffer, offset, count);
                this.Position += count;
                return (int)count;
            }

            if (responseStream != null)
                return responseStream.Read(buffer, offset, buffLength);

            return 0;
        }

        /// <summary>
        /// This hides Stream.Dispose. The class declares IDisposable again, so using blocks reach
        /// this method, and a call through a Stream reference reaches Dispose(bool) below.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            // base.Dispose() reaches Dispose(bool) below, which already disposes and nulls
            // responseStream.
            if (responseStream != null)
                responseStream.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && responseStream != null)
            {
                responseStream.Dispose();
                responseStream = null;
            }
            base.Dispose(disposing);
        }
    }
}
