/*
 * Scans a file as a run of ASN.1 tag-length headers and hands readers only the contents of
 * selected objects, as a read-only FileStream. Read takes a tag byte and gets the object length
 * from ASN1Utils.ReadObjectLength. It compares tag-6 contents with sha1workBytes and, after a
 * match, copies each tag-4 object's contents through fillData; other objects are skipped by
 * seeking. InData, dataRemain and dataRead carry a partly copied object across calls, so a buffer
 * may be smaller than one object.
 */
using System;
using System.IO;
using QuameLor.Core;
using QuameLor.Core.ASN1;

namespace App.Signing {
    class Asn1FileStream : FileStream
    {
        /// <summary>
        /// FillBuffer keeps scanning until the buffer is full; ReadSingleObjects returns as soon as
        /// a call has copied any content bytes.
        /// </summary>
        public enum ReadMode
        {
            FillBuffer = 0,
            ReadSingleObjects = 1
        }

        /// <summary>
        /// Set when a tag other than 4 follows copied content and the current call has gathered
        /// nothing; it is never cleared, so every later call returns 0.
        /// </summary>
        bool Done = false;
        /// <summary>
        /// Cleared only inside fillData, so the call after a fully copied object begins with one
        /// empty fillData pass.
        /// </summary>
        bool InData = false;
        /// <summary>
        /// dataRemain is the content length of the current object and dataRead the part of it
        /// copied so far; both reset to 0 at every new tag.
        /// </summary>
        long dataRemain = 0;
        long dataRead = 0;
        bool lastHasData = false;
        long mTotalDataRead = 0;
        ReadMode mReadMode;

        public long TotalDataRead
        {
            get { return mTotalDataRead; }
            private set { mTotalDataRead = value; }
        }

        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Disposes fs and reopens its file by name for reading at the same position, so fs is
        /// unusable afterwards.
        /// </summary>
        public static Asn1FileStream FromFileStream(FileStream fs, ReadMode readMode = ReadMode.FillBuffer)
        {
            string filename = fs.Name;
            long position = fs.Position;
            fs.Dispose();

            var result = new Asn1FileStream(filename, readMode);
            result.Position = position;
            return result;
        }

        byte[] sha1workBytes = new byte[] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x07, 0x01 };
        bool sha1Detected = false;

        public Asn1FileStream(String filename, ReadMode readMode = ReadMode.FillBuffer)
            : base(filename, FileMode.Open, FileAccess.Read)
        {
            mReadMode = readMode;
        }

        private void DebugLog(string message)
        {
        }

        /// <summary>
        /// Example in FillBuffer mode: a 1000-byte tag-4 object and a 600-byte request return 600.
        /// The next call copies the other 400, gets 0 from fillData, clears InData, then reads
        /// further tags to fill the rest.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int length)
        {
            int total = 0;
            try
            {
                int chunk;
                while (InData)
                {
                    chunk = fillData(ref buffer, offset + total, length - total);

                    if (chunk == -1)
                    {
                        total = -1;
                        return total;
                    }

                    total += chunk;
                    if (mReadMode == ReadMode.ReadSingleObjects && chunk != 0) // маркер режима - считаем в данном случае, что один вызов чтения = одно считанное дерево ASN
                        return total;

                    if (total == length)
                    {
                        return total;
                    }
                }

                if (!InData) {
                while (!Done && CanRead) {
                        int tag = ReadByte();
                        // At end of file, bytes already gathered are returned. An empty call
                        // returns 0.
                        if (tag == -1) {
                            if (total > 0)
                                return total;
                            total = 0;
                            return total;
                        }

                        dataRemain = dataRead = 0;

                        int objectLength, lengthOfLength;
                        {
                            ASN1Utils.ReadObjectLength(this, out int q1, out objectLength, out lengthOfLength);
                            DebugLog($"Read length of {this.Position} - {tag} - {objectLength}");

                            // base.Read takes the contents directly and bypasses this override; a
                            // short read leaves sha1Detected false.
                            if (tag == 6 && !sha1Detected)
                            {
                                byte[] idBuff = new byte[objectLength];
                                int rb = base.Read(idBuff, 0, idBuff.Length);
                                if (rb == objectLength)
                                {
                                    sha1Detected = Util.Equals(idBuff, sha1workBytes);
                                }
                            }
                            else if (tag == 4 && sha1Detected) // OctetString with SHA1
                            {
                                // Set before copying so that, if the buffer fills first, the next
                                // call resumes this object in the InData loop.
                                InData = true;
                                dataRemain = objectLength;

                                // если есть данные, без разницы, есть ещё SHA1 или нет - отдаём на запись
                                chunk = fillData(ref buffer, offset + total, length - total);
                                if (chunk == -1)
                                {
                                    if (total > 0)
                                        return total;
                                    total = -1;
                                    return total;
                                }
                                total = total + chunk;

                                if (mReadMode == ReadMode.ReadSingleObjects && chunk != 0) // маркер режима - считаем в данном случае, что один вызов чтения = одно считанное дерево ASN
                                    return total;

                                if (total == length)
                                {
                                    DebugLog($"DONE1 {total}");
                                    return total;
                                }

                            }
                            else
                            {
                                // Once content has been copied, any other tag ends the scan; bytes
                                // gathered in this call are returned first and Done stays unset.
                                if (lastHasData)
                                {
                                    if (total > 0)
                                        return total;
                                    Done = true;
                                    break;
                                }

                                // A zero length leaves the position unchanged, so the next byte is
                                // read as a tag.
                                if (objectLength > 0)
                                    Seek(objectLength, SeekOrigin.Current);
                            }
                        }
                    }
                }
                total = 0;
                return total;
            }
            finally
            {
                DebugLog(StringTable.GetString2(304134) + total);
            }
        }

        /// <summary>
        /// Reads straight from the file, bypassing tag scanning and its state; the count read is
        /// not returned.
        /// </summary>
        public void ReadAndDiscard(byte[] cmsObjectBuffer, int offset2, int trueBER)
        {
            base.Read(cmsObjectBuffer, offset2, trueBER);
        }

        /// <summary>
        /// Copies at most dataRemain - dataRead bytes, capped by length; for example dataRemain
        /// 1000, dataRead 600 and length 4096 copy 400. When nothing remains, it clears InData and
        /// dataRead and returns 0.
        /// </summary>
        private int fillData(ref byte[] buffer, int offset, int length)
        {
            if (!CanRead)
                return -1;

            if (dataRead < dataRemain) {
                int wasRead = base.Read(buffer, offset, (int)Math.Min(dataRemain - dataRead, length));
                if (wasRead == -1) return -1;
                if (wasRead == 0 && length > 0)
                {
                    InData = false;
                    dataRead = 0;
                    return 0;
                }
                lastHasData = true;
                dataRead += wasRead;
                TotalDataRead += wasRead;
                return wasRead;
            } else {
                InData = false;
                dataRead = 0;
                return 0;
            }
        }
    }
}
