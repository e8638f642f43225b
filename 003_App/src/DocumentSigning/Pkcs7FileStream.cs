using System;
using System.IO;
using System.Linq;
using QuameLor.Core.ASN1;

namespace DocumentSigning
{
    /// <summary>
    /// Returns only the bytes of the OCTET STRING objects that follow the data OID and skips all
    /// other ASN.1 structure. TotalDataRead counts the bytes returned.
    /// </summary>
    internal class Pkcs7FileStream : FileStream
    {
        public enum ReadMode
        {
            //keeps reading content until the caller's buffer is full or the content ends.
            FillBuffer = 0,
            //returns after each single chunk of content read.
            ReadSingleObjects = 1,
        };

        // We read up to immediately before this many containee bytes.
        private long blockLength = 0;
        // We have read this many containee bytes.
        private long blockRead = 0;
        // We're currently in one of the containee blocks we're reading.
        private bool inBlock = false;
        private long totalDataRead = 0;

        /// <summary>
        /// Once set, later reads return 0 without parsing.
        /// </summary>
        private bool finished = false;
        private bool dataOidFound = false;
        private bool readingContent = false;

        /// <summary>
        /// Compared with the bytes of each OID object until a match is found.
        /// </summary>
        private readonly byte[] pkcs7DataOid = new byte[] { 42, 0x86, 0x48, 0x86, 0xF7, 13, 1, 7, 1 };
        private readonly ReadMode mReadMode;

        private FileStream self;
        
        /// <summary>
        /// Gets the total amount of data read from the stream.
        /// </summary>
        public long TotalDataRead
        {
            get { return totalDataRead; }
            private set { totalDataRead = value; }
        }

        public Pkcs7FileStream(string path, ReadMode readMode = ReadMode.FillBuffer)
            : base(path, FileMode.Open, FileAccess.Read)
        {
            mReadMode = readMode;
            self = this;
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports writing.
        /// Always Returns False.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// The given stream is disposed. The file is reopened by name and parsing starts again from
        /// the old position.
        /// </summary>
        public static Pkcs7FileStream FromFileStream(FileStream fileStream, ReadMode readMode = ReadMode.FillBuffer)
        {
            string name = fileStream.Name;
            long position = fileStream.Position;

            fileStream.Dispose();

            //return a new stream at the same position
            return new Pkcs7FileStream(name, readMode) { Position = position };
        }

        private void Trace(string message)
        {
        }

        /// <summary>
        /// Reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read. See MSDN for details.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int length)
        {
            int readBytes = 0;
            try
            {
                int localReadBytes;
                // Finish a content block left open by an earlier call before scanning further
                // objects.
                while (readingContent)
                {
                    //We can continue on reading bytes multiple calls of Read()
                    localReadBytes = ReadBlock(ref buffer, offset + readBytes, length - readBytes);

                    //end of stream
                    if (localReadBytes == -1)
                    {
                        // A negative result marks end of file inside a content block.
                        return readBytes;
                    }

                    //how much bytes did we read (accumulated)
                    readBytes += localReadBytes;
                    if (mReadMode == ReadMode.ReadSingleObjects && localReadBytes != 0) return readBytes;
                    //FillBuffer mode should continue on calling this function to fill its buffer, so no return here

                    if (readBytes == length)
                    {
                        return readBytes;
                    }
                }


                //when not inside the content, scan the following ASN.1 objects.
                if (!readingContent)
                    while (!(finished) && CanRead)
                    {
                        // Tag byte of the next object.
                        int currentByte = ReadByte();

                        if (currentByte == -1)
                        {
                            if (readBytes > 0)
                                return readBytes;
                            return readBytes = 0;
                        }

                        blockLength = blockRead = 0;

                        int objectLength, lengthOfLength, indefinite;

                        ASN1Utils.ReadObjectLength(this, out objectLength, out lengthOfLength, out indefinite);

                        Trace(String.Format("pos: {0}, b: {1}, o:{2}", Position, currentByte, lengthOfLength));

                        //check for PKCS_7_Data
                        if (currentByte == 6 && !dataOidFound)
                        {
                            byte[] readed = new byte[lengthOfLength];
                            if (base.Read(readed, 0, readed.Length) == lengthOfLength)
                                dataOidFound = (pkcs7DataOid.SequenceEqual(readed));
                        }
                        //check for OCTET_STRING
                        else if (currentByte == 4 && dataOidFound)
                        {
                            readingContent = true;
                            blockLength = lengthOfLength;

                            //We can continue on reading bytes multiple calls of Read()
                            localReadBytes = ReadBlock(ref buffer, offset + readBytes, length - readBytes);

                            if (localReadBytes == -1)
                            {
                                if (readBytes > 0)
                                    return readBytes;
                                return readBytes = 0;
                            }

                            //how much bytes did we read (accumulated)
                            readBytes += localReadBytes;

                            if (mReadMode == ReadMode.ReadSingleObjects && localReadBytes != 0) return readBytes;
                            //FillBuffer mode should continue on calling this function to fill its buffer, so no return here

                            if (readBytes == length)
                            {
                                Trace(string.Format("returning {0}", readBytes));
                                return readBytes;
                            }
                        }
                        else if (inBlock)
                        {
                            if (readBytes > 0)
                                return readBytes;

                            finished = true;
                            break;
                        }
                        else if (lengthOfLength > 0)
                        {
                            // Before the content, other objects are skipped by their length.
                            Seek(lengthOfLength, SeekOrigin.Current);
                        }
                    }

                // 0 here means no more content.
                readBytes = 0;
                return 0;
            }
            finally
            {
                Trace("Returning " + readBytes);
            }
        }

        public void ReadRaw(byte[] buffer, int offset, int count)
        {
            int read = base.Read(buffer, offset, count);
        }

        // Read from this block. Returns -1 on EOF
        private int ReadBlock(ref byte[] buffer, int offset, int count)
        {
            if (!CanRead)
            {
                return -1;
            }
            // Reads no more than the rest of the current block. When the block is used up, content
            // mode ends and Read goes back to scanning objects.
            if (blockRead < blockLength)
            {
                int result = base.Read(buffer, offset, (int)(Math.Min(blockLength - blockRead, count)));
                if (result <= 0)
                {
                    return -1;
                }
                else
                {
                    inBlock = true;
                    blockRead += result;
                    // Counts only content bytes, never ASN.1 tags or lengths.
                    TotalDataRead = TotalDataRead + result;
                    return result;
                }
            }
            else
            {
                readingContent = false;
                blockRead = 0;
                return 0;
            }
        }

        /// <summary>
        /// Writing is not supported; the stream is read-only.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
