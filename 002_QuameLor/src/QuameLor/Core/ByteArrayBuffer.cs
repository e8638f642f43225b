using System;
using System.IO;

namespace QuameLor.Core
{
    /// <summary>
    /// Collects the chunks of a response body as the HTTP client reports them (Signer's
    /// timestamp-response buffer), so the whole body can be read once the request is done.
    /// </summary>
    internal class ByteArrayBuffer
    {
        private readonly MemoryStream mData = new MemoryStream();
        private readonly object mLock = new object();

        public void Append(byte[] chunk)
        {
            if (chunk == null || chunk.Length == 0)
                return;
            lock (mLock)
                mData.Write(chunk, 0, chunk.Length);
        }

        public void Clear()
        {
            lock (mLock)
                mData.SetLength(0);
        }

        public int Length
        {
            get
            {
                lock (mLock)
                    return (int)mData.Length;
            }
        }

        public byte[] ToArray()
        {
            lock (mLock)
                return mData.ToArray();
        }
    }
}
