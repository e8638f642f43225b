using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core.Encoding
{
    /// <summary>
    /// Stream class that can output Base64-encoded text
    /// </summary>
    public class Base64OutputStream : IDisposable
    {
        #region member variables

        private Stream outStream;
        private ToBase64Transform blockTransform;
        private readonly byte[] inputBlock = new byte[3];
        /// <summary>
        /// Holds bytes not yet encoded; at most two remain after each Write.
        /// </summary>
        Queue<byte> storedBytes;
        #endregion

        /// <summary>
        /// Creates instance
        /// </summary>
        /// <param name="outStream">stream to wrap base64-encoded text output into</param>
        public Base64OutputStream(Stream outStream)
        {
            this.outStream = outStream;
            this.storedBytes = new Queue<byte>();
            this.blockTransform = new ToBase64Transform();
        }

        /// <summary>
        /// Wraps given binary data into base64-encoded text and writes them to underlying stream.
        /// Preserves data to write on next Write() or Flush() call.
        /// </summary>
        /// <param name="buffer">data to be written</param>
        public int Write(byte[] buffer, int offset, int count)
        {
            storedBytes.Enqueue(buffer, offset, count);
            // Each full 3-byte group becomes 4 characters; for example, writing 7 bytes emits 8
            // characters and keeps 1 byte.
            byte[] transformOutput = new byte[4];
            int inputBlockSize = 0;
            int transformOutputLen = 0;
            int outputBlockSize = 0;
            while (storedBytes.Count >= inputBlock.Length)
            {
                inputBlockSize = storedBytes.Dequeue(inputBlock, 0, inputBlock.Length);
                if (inputBlockSize == inputBlock.Length)
                {
                    transformOutputLen = blockTransform.TransformBlock(inputBlock, 0, inputBlockSize, transformOutput, 0);
                    outStream.Write(transformOutput, 0, transformOutputLen);
                    outputBlockSize += transformOutputLen;
                }
            }
            // This is the number of bytes written to outStream in this call, not the number of
            // input bytes consumed.
            return outputBlockSize;
        }

        /// <summary>
        /// Flushes rest of stored bytes to output stream
        /// </summary>
        public void Flush()
        {
            // Encodes the 0-2 leftover bytes with padding: 1 byte gives 4 characters ending in
            // "==", 2 bytes give one ending in "=". outStream itself is not flushed.
            var storedBytesCount = storedBytes.Dequeue(inputBlock, 0, inputBlock.Length);
            if (storedBytesCount > 0)
            {
                var output = blockTransform.TransformFinalBlock(inputBlock, 0, storedBytesCount);
                outStream.Write(output, 0, output.Length);
            }
        }

        /// <see cref="IDisposable.Dispose"/>
        public void Dispose()
        {
            // Dispose does not call Flush, so pending bytes are lost unless Flush is called first.
            // It also closes the wrapped stream.
            this.outStream?.Dispose();
        }
    }
}
