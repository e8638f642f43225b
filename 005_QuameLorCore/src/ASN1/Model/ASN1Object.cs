/*
 * Holds an ASN.1 BER element as a one-byte tag, a length and content, and parses it from either a
 * byte array or a stream into a tree of child objects kept in `objects`. The byte-array path
 * decodes the header in parseBytes and walks children through ASN1Parser.GetObject. On the stream
 * path each subclass constructor reads its own length, and ProcessChildren dispatches on every tag
 * byte. An indefinite length is held as InnerLength -1 until two end-of-contents zero bytes are
 * found, and then UpdateLength replaces it with a definite total. For encoding, InsertRawData or
 * InsertData grow InnerLength, and getEncoded writes tag, length and content back out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1.Model
{
    using Tag_t = System.Byte;


    public abstract class ASN1Object
    {
        /// <summary>
        /// These are values of the first length byte: 0x80 marks an indefinite length, and 0x81 to
        /// 0x84 give how many length bytes follow (1 to 4).
        /// </summary>
        public const int OBJ_LENGTH_INDEFINITE = 0x80;
        public const int OBJ_LENGTH_ONEBYTE_AHEAD = 0x81;
        public const int OBJ_LENGTH_TWOBYTES_AHEAD = 0x82;
        public const int OBJ_LENGTH_THREEBYTES_AHEAD = 0x83;
        public const int OBJ_LENGTH_FOURBYTES_AHEAD = 0x84;


        #region PROPERTIES AND FIELDS

        /// <summary>
        /// Tag_t is byte, so TotalLength counts exactly one tag byte for every object.
        /// </summary>
        private Tag_t mTag = 0;
        /// <summary>
        /// These are the raw content bytes; when set, getEncoded and getInnerEncoded write them and
        /// ignore any children.
        /// </summary>
        protected List<byte> mBytes = null;
        private int mOffset = 0;
        private int mLengthBytes = 0;
        /// <summary>
        /// This is the content length in bytes, or -1 while an indefinite length is still open.
        /// </summary>
        private long mInnerLength = 0;
        public List<ASN1Object> objects;
        /// <summary>
        /// It becomes true only after the byte-array header parse or raw-data construction
        /// succeeds; ProcessChildren(byte[]) stops once it is false.
        /// </summary>
        protected bool bIsOK = false;
        private int mLevel = 0;
        /// <summary>
        /// This counts the end-of-contents zero bytes that belong to this object; they are included
        /// in InnerLength but excluded from ContentLength.
        /// </summary>
        private int mUnivZeroBytesCount = 0;
        /// <summary>
        /// This holds the text of the last OBJECT IDENTIFIER child met by ProcessChildren(byte[]),
        /// which is passed to ASN1Parser.GetObject for each later sibling.
        /// </summary>
        private string Options_OID_Value = null;

        /// <summary>
        /// This is the cursor for GetNextInnerObject; -1 means it sits before the first child.
        /// </summary>
        private int loop_var_inner = -1;

        public Tag_t Tag
        {
            get { return mTag; }
            protected set { mTag = value; }
        }

        /// <summary>
        /// bytes offset of object within provided bytes array
        /// </summary>
        public int Offset
        {
            get { return mOffset; }
            protected set { mOffset = value; }
        }

        /// <summary>
        /// Length of bytes containing object length (1 by default, 2 if InnerLength>127, 3..5  if InnerLength>255 etc.)
        /// </summary>
        public int LengthBytes
        {
            get { return mLengthBytes; }
            private set { mLengthBytes = value; }
        }


        #endregion

        /// <summary>
        /// The byte-array constructor builds this as two spaces per Level.
        /// </summary>
        private readonly string indentationString = string.Empty;


        #region PROPERTIES

        /// <summary>
        /// Example: an indefinite SEQUENCE that UpdateLength resolved to InnerLength 19, with two
        /// trailing zeros, has ContentLength 17.
        /// </summary>
        public long ContentLength
        {
            get { return InnerLength - UnivZeroBytesCount; }
        }

        public long InnerLength
        {
            get { return mInnerLength; }
            private set { mInnerLength = value; }
        }

        /// <summary>
        /// The total is one tag byte plus the length bytes plus the content, or -1 while the length
        /// is indefinite, so callers check for -1 before adding it to offsets. Example: 300 content
        /// bytes with length bytes 82 01 2C give 1 + 3 + 300 = 304.
        /// </summary>
        public long TotalLength
        {
            get
            {
                if (InnerLength == -1)
                    return -1;
                else
                    return (1 + LengthBytes + InnerLength);
            }
        }

        public int DataGlobalOffset
        {
            get { return Offset + DataLocalOffset; }
        }

        /// <summary>
        /// Content starts after the tag byte and the length bytes; Offset 10 with LengthBytes 3
        /// puts the content at global offset 14.
        /// </summary>
        public int DataLocalOffset
        {
            get { return (1 + LengthBytes); }
        }

        public int ObjectCount
        {
            get
            {
                if (objects == null)
                    return 0;
                else
                    return objects.Count;
            }
        }

        public int Level
        {
            get { return mLevel; }
            private set { mLevel = value; }
        }

        public int UnivZeroBytesCount
        {
            get { return mUnivZeroBytesCount; }
            private set { mUnivZeroBytesCount = value; }
        }


        #endregion

        protected ASN1Object()
        {

        }

        /// <summary>
        /// Any exception here is caught and logged, including an index past the array end. Since
        /// bIsOK and Level are set only after parseBytes returns, a failed parse leaves bIsOK false
        /// and Level 0.
        /// </summary>
        protected ASN1Object(ref byte[] bytes, int offset, int level, string oid = null)
        {
            Util.CheckInitialized();
            try
            {
                // The tag is read before parseBytes checks Offset, so an out-of-range offset fails
                // on this line and goes to the catch.
                Tag = bytes[offset];
                Offset = offset;
                objects = new List<ASN1Object>();
                parseBytes(ref bytes);
                this.bIsOK = true;
                Level = level;

                for (int i = 0; i < Level; i++)
                {
                    indentationString += "  ";
                }
            }
            catch (Exception ex)
            {
                Logger.DebugLog($"{GetPrintName()} found in bytes at offset {offset}: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Builds an object for encoding from a tag and raw content; InsertRawData sets InnerLength
        /// and LengthBytes from the bytes.
        /// </summary>
        protected ASN1Object(int tag, byte[] bytes)
        {
            Tag = (byte)tag;
            Offset = 0;
            Level = 0;
            objects = new List<ASN1Object>();
            InsertRawData(bytes);
            this.bIsOK = true;
        }

        /// <summary>
        /// The caller must already have consumed the tag byte, which is why Offset is the position
        /// just before it. Only the length header is read here, and the subclass reads or skips the
        /// content.
        /// </summary>
        public ASN1Object(Stream stream, ASN1Object parent)
        {
            loop_var_inner = -1;
            indentationString = string.Empty;

            Offset = ((int)stream.Position) - 1;
            Level = parent == null ? 0 : parent.Level + 1;
            ASN1Utils.ReadObjectLength(stream, out int lengthBytesRead, out int innerLength, out int tagRead);
            LengthBytes = lengthBytesRead;
            InnerLength = innerLength;
        }

        /// <summary>
        /// Appends content bytes, grows InnerLength, then recomputes LengthBytes so TotalLength
        /// stays consistent. A null array adds nothing but still refreshes LengthBytes. Example:
        /// reaching 300 bytes gives the length 82 01 2C, so LengthBytes becomes 3.
        /// </summary>
        public void InsertRawData(byte[] bytes)
        {
            if (bytes == null)
                InnerLength += 0;
            else
            {
                InnerLength += bytes.Length;
                if (mBytes == null)
                    mBytes = new List<byte>();
                mBytes.AddRange(bytes);
            }

            if (InnerLength < OBJ_LENGTH_INDEFINITE)
                LengthBytes = 1;
            else
                LengthBytes = GetLengthBytes().Length;
        }

        /// <summary>
        /// Appends a child and adds its whole encoded size (its TotalLength) to this object's
        /// content length, then refreshes LengthBytes the same way InsertRawData does.
        /// </summary>
        public void InsertData(ASN1Object obj)
        {
            if (obj == null)
                InnerLength += 0;
            else
            {
                if (objects == null)
                    objects = new List<ASN1Object>();
                objects.Add(obj);
                InnerLength += obj.TotalLength;
            }

            if (InnerLength < OBJ_LENGTH_INDEFINITE)
                LengthBytes = 1;
            else
                LengthBytes = GetLengthBytes().Length;
        }

        /// <summary>
        /// Writes the tag, then a single 0x80 if end-of-contents zeros were counted or the definite
        /// length otherwise, then the content, then those zeros. mBytes wins over children, and
        /// content is written only when InnerLength is positive.
        /// </summary>
        public byte[] getEncoded()
        {
            List<byte> bts = new List<byte> { Tag };
            bts.AddRange(UnivZeroBytesCount > 0 ? new byte[] { OBJ_LENGTH_INDEFINITE } : GetLengthBytes());
            if (InnerLength > 0)
            {
                if (mBytes != null)
                    bts.AddRange(mBytes);
                else
                {
                    if (objects != null)
                        foreach (var obj in objects)
                            bts.AddRange(obj.getEncoded());
                }
            }
            bts.AddRange(new byte[UnivZeroBytesCount]);
            return bts.ToArray();
        }

        /// <summary>
        /// Produces the same content as getEncoded but without the tag, the length bytes and the
        /// trailing zero bytes.
        /// </summary>
        public byte[] getInnerEncoded()
        {
            List<byte> bts = new List<byte>();
            if (InnerLength > 0)
            {
                if (mBytes != null)
                    bts.AddRange(mBytes);
                else
                {
                    if (objects != null)
                        foreach (var obj in objects)
                            bts.AddRange(obj.getEncoded());
                }
            }
            return bts.ToArray();
        }
        #region --- PUBLIC DYNAMIC METHODS ---

        /// <summary>
        /// Generates array of bytes that represents object length
        /// </summary>
        private byte[] GetLengthBytes()
        {
            return ASN1Object.GetLengthBytes(InnerLength);
        }

        /// <summary>
        /// Generates array of bytes that represents object length
        /// </summary>
        public static byte[] GetLengthBytes(long length)
        {
            List<Byte> extension = new List<byte>();

            if (length <= 0)
            {
                extension.Add(0);
            }
            else
            {
                //add leading byte
                if (length < OBJ_LENGTH_INDEFINITE)
                {
                    extension.Add((byte)length);
                }
                else
                {
                    if (length < 256)
                    {
                        extension.Add(OBJ_LENGTH_ONEBYTE_AHEAD);
                    }
                    else if (length < 65536)
                    {
                        extension.Add(OBJ_LENGTH_TWOBYTES_AHEAD);
                    }
                    else if (length < 16777216)
                    {
                        extension.Add(OBJ_LENGTH_THREEBYTES_AHEAD);
                    }
                    else
                    {
                        extension.Add(OBJ_LENGTH_FOURBYTES_AHEAD);
                    }

                    //convert length to bytes array
                    long power = (1 << 28); //make powers of 16
                    // Each pass packs two hex digits into one byte, starting at the 16^7 place.
                    // Four passes cover 32 bits, and power reaches 0 after the last digit, which
                    // ends the loop. For 300 the passes yield 00 00 01 2C, and the compacted test
                    // skips the first two.
                    long lengthTemp = length;
                    int compacted = 0;
                    while (power >= 1)
                    {
                        long x = lengthTemp / power;
                        byte b = (byte)x;
                        b = (byte)(b << 4);
                        lengthTemp %= power;

                        power = power >> 4; //power /= 16;
                        x = lengthTemp / power;
                        b = (byte)(b | x);
                        lengthTemp %= power;
                        power = power >> 4; //power /= 16;


                        if ((b != 0) || (compacted != 0)) //suppress leading zero bytes
                        {
                            extension.Add(b);
                            compacted++;
                        }
                    }
                }
            }

            return extension.ToArray();
        }

        /// <summary>
        /// Decodes the length header at Offset + 1 into LengthBytes and InnerLength and checks that
        /// definite content fits in the array; it parses no children.
        /// </summary>
        private void parseBytes(ref byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }

            if (Offset < 0 || Offset >= bytes.Length)
            {
                throw new ArgumentException(string.Format("No object detected in bytes source at offset {0}. Length of bytes array is {1}.", Offset, bytes.Length));
            }

            // 0x80 (indefinite) is stored as InnerLength -1 until the end marker is found.
            // The bounds check below is skipped only for that case.
            byte lenByte = bytes[Offset + 1];
            if (lenByte == 0)
            {
                LengthBytes = 1;
                InnerLength = 0;
            }
            else if (lenByte == ASN1Object.OBJ_LENGTH_INDEFINITE) //128
            {
                LengthBytes = 1;
                InnerLength = -1;
            }
            else if (lenByte == ASN1Object.OBJ_LENGTH_ONEBYTE_AHEAD) //129
            {
                // In long form, LengthBytes counts the 0x81 to 0x84 byte plus the bytes that
                // follow it.
                LengthBytes = 2;
                //1 byte
                InnerLength = bytes[Offset + 2];
            }
            else if (lenByte == ASN1Object.OBJ_LENGTH_TWOBYTES_AHEAD) //130
            {
                LengthBytes = 3;
                //2 bytes
                var l1 = bytes[Offset + 2];
                var l0 = bytes[Offset + 3];
                // The length bytes are passed to ASN1Utils.ComputeLength in the order they appear
                // in the array.
                InnerLength = ASN1Utils.ComputeLength(l1, l0);
            }
            else if (lenByte == ASN1Object.OBJ_LENGTH_THREEBYTES_AHEAD) //131
            {
                LengthBytes = 4;
                //3 bytes
                var l2 = bytes[Offset + 2];
                var l1 = bytes[Offset + 3];
                var l0 = bytes[Offset + 4];
                InnerLength = ASN1Utils.ComputeLength(l2, l1, l0);
            }
            else if (lenByte == ASN1Object.OBJ_LENGTH_FOURBYTES_AHEAD) //132
            {
                LengthBytes = 5;
                //4 bytes
                var l3 = bytes[Offset + 2];
                var l2 = bytes[Offset + 3];
                var l1 = bytes[Offset + 4];
                var l0 = bytes[Offset + 5];
                InnerLength = ASN1Utils.ComputeLength(l3, l2, l1, l0);
            }
            else
            {
                // Any other value is taken as the length itself, with a single length byte.
                LengthBytes = 1; //length is 0...127
                //1 byte
                InnerLength = lenByte;
            }

            if (lenByte != ASN1Object.OBJ_LENGTH_INDEFINITE && (InnerLength < 0 || DataGlobalOffset + InnerLength > bytes.Length))
            {
                // Example: Offset 10 with length 82 01 2C gives DataGlobalOffset 14, so the array
                // needs at least 314 bytes. InnerLength is zeroed before throwing, so the failed
                // object reports no content.
                long declaredLength = InnerLength;
                InnerLength = 0;
                throw new ArgumentException(string.Format("Object length {0} at offset {1} exceeds bytes array length {2}.", declaredLength, Offset, bytes.Length));
            }
        }

        public ASN1Object GetFirstChild()
        {
            return GetObjectAt(0);
        }

        /// <summary>
        /// Returns null instead of throwing when there are no children or the index is out of
        /// range; GetFirstChild and FindInnerObjectByOID rely on this.
        /// </summary>
        public ASN1Object GetObjectAt(int i)
        {
            if (objects == null)
                return null;
            if ((i < 0) || (i >= objects.Count))
                return null;
            else
                return objects.ElementAt(i);
        }

        /// <summary>
        /// Scans from the front for an element equal to child by Equals. If the next sibling fails
        /// predicate, the scan goes on to later matches of child. It returns null when child is
        /// last or nothing qualifies.
        /// </summary>
        public ASN1Object GetNextSiblingTo(ASN1Object child, Func<ASN1Object, bool> predicate = null)
        {
            if (child != null)
            {
                for (int i = 0; i < ObjectCount; i++)
                {
                    if (objects[i].Equals(child))
                    {
                        if (i + 1 < ObjectCount)
                        {
                            var result = objects[i + 1];
                            if (predicate == null || predicate.Invoke(result))
                            {
                                return result;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Works like GetNextSiblingTo but scans from the back; a rejected predecessor makes it
        /// keep looking for an earlier match of child.
        /// </summary>
        public ASN1Object GetPreviousSiblingTo(ASN1Object child, Func<ASN1Object, bool> predicate = null)
        {
            if (child != null)
            {
                for (int i = ObjectCount - 1; i >= 0; i--)
                {
                    if (objects[i].Equals(child))
                    {
                        if (i - 1 >= 0)
                        {
                            var result = objects[i - 1];
                            if (predicate != null)
                            {
                                if (!predicate(result))
                                {
                                    continue;
                                }
                            }
                            return result;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            return null;
        }

        protected virtual string GetPrintName()
        {
            return this.GetType().Name;
        }

        private void IsValueBool()
        {
        }

        /// <summary>
        /// Builds a block with the print name, Offset and TotalLength, plus the value of string,
        /// OID, boolean, integer and time types. The block is logged only when log is true, then
        /// the method recurses into the children.
        /// </summary>
        public void Print(int level, bool log, string indent = " ")
        {
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < level; i++)
                str.Append(indent);
            ///Append class type name or one of specific ASN classes
            str.Append(
                string.Format(
                    "{0}\nOffset = {1}\nTotalLength = {2}\n"
                    , GetPrintName(), Offset, TotalLength
                    )
                );
            switch (this)
            {
                case ASN1PrintableString pr:
                    {
                        str.Append(pr.Text);
                        break;
                    }
                case ASN1UTF8String ut:
                    {
                        str.Append(ut.Text);
                        break;
                    }
                case ASN1ObjectIdentifier oi:
                    {
                        str.Append(oi.OIDStr);
                        break;
                    }
                case ASN1Boolean b:
                    {
                        str.Append(b.Value);
                        break;
                    }
                case ASN1Integer i:
                    {
                        str.Append(i.getValueAsString());
                        break;
                    }
                case ASN1GeneralizedTime gt:
                    {
                        str.Append(gt.Time.ToUniversalTime().ToString("dd.MM.yyyy HH:mm:ss.fff UTC"));
                        break;
                    }
                case ASN1UTCTime u:
                    {
                        str.Append(u.Time.ToUniversalTime().ToString("dd.MM.yyyy HH:mm:ss UTC"));
                        break;
                    }
                default:
                    break;
            } ///Now print
            if (log)
            {
                Logger.Log(str.ToString(), Logger.Verbosity.DEFAULT);
            }
            str.Clear(); ///Step to the next level&move to nested objects
            if (objects != null)
            {
                foreach (var obj in objects)
                {
                    // Children get level + 2 but the default indent, because indent is not passed
                    // on.
                    obj.Print(level + 2, log);
                }
            }
        }

        #endregion


        #region SUB-OBJECTS SEARCH IN aATTRIBUTE CONTEXT


        /// <summary>
        /// Advances the shared cursor and returns the next child. Past the end it keeps returning
        /// null until RestoreInnerObjectPointer sets the cursor back to -1.
        /// </summary>
        public ASN1Object GetNextInnerObject()
        {
            if (objects == null || loop_var_inner + 1 >= objects.Count)
                return null;
            return objects.ElementAt(++loop_var_inner);
        }

        public void RestoreInnerObjectPointer()
        {
            loop_var_inner = -1;
        }

        /// <summary>
        /// Searches depth-first for an OBJECT IDENTIFIER child whose text equals oid and returns
        /// the sibling right after it, as in SEQUENCE { OID, value }. It descends into SEQUENCE
        /// children and into SEQUENCEs directly inside SET children, and the first hit ends every
        /// loop.
        /// </summary>
        public ASN1Object FindInnerObjectByOID(string oid, bool returnIdentifierIfNoObject = false)
        {
            if (objects == null || objects.Count == 0 || string.IsNullOrEmpty(oid))
                return null;

            ASN1Object result = null;
            ASN1Object obj = null;

            for (int i = 0; i < objects.Count && result == null; i++)
            {
                obj = GetObjectAt(i);
                if (obj is ASN1ObjectIdentifier ASN1OID)
                {
                    if (oid.Equals(ASN1OID.OIDStr))
                    {
                        result = GetObjectAt(i + 1);
                        // When the matching OID is the last child, returnIdentifierIfNoObject
                        // chooses between returning the OID itself and null; with null the scan
                        // goes on.
                        if (result == null && returnIdentifierIfNoObject)
                        {
                            result = obj;
                        }
                        // This skips the recursion checks below; once result is set, the loop
                        // condition ends the search.
                        continue;
                    }
                }
                if (obj is ASN1Sequence ASN1Seq)
                {
                    result = obj.FindInnerObjectByOID(oid, returnIdentifierIfNoObject);
                }
                else if (obj is ASN1Set ASN1SetAttrs)
                {
                    int cnt = ASN1SetAttrs.ObjectCount;
                    ASN1Object subObj = null;
                    for (int a = 0; a < cnt && result == null; a++)
                    {
                        subObj = ASN1SetAttrs.GetObjectAt(a);
                        if (subObj is ASN1Sequence)
                        {
                            result = subObj.FindInnerObjectByOID(oid, returnIdentifierIfNoObject);
                        }
                    }
                }
            }
            return result;
        }

        #endregion


        #region OBJECT TYPE AND LENGTH CALCULATING\PARSING



        /// <summary>
        /// Parses consecutive children from offset. It stops when the parser returns null, when
        /// parsing throws (the exception is logged), when bIsOK is false, or when childOffset
        /// reaches the end of definite content. Reading past the array end while checking for the
        /// terminator also throws and ends here.
        /// </summary>
        protected void ProcessChildren(ref byte[] bytes, int offset, int level)
        {
            int childOffset = offset;
            while (true)
            {
                try
                {
                    var innerObject = ASN1Parser.GetObject(ref bytes, childOffset, level + 1, Options_OID_Value);
                    if (innerObject == null)
                        break;
                    objects.Add(innerObject);
                    if (innerObject is ASN1ObjectIdentifier IDinnerObject)
                    {
                        Options_OID_Value = IDinnerObject.OIDStr;
                    }
                    if (innerObject.TotalLength != -1)
                        childOffset += (int)innerObject.TotalLength;
                    ///Detect null terminator - for root blocks only
                    if (TotalLength == -1 && bytes[childOffset] == 0x00 && bytes[childOffset + 1] == 0x00)
                    {
                        // The zeros are counted before UpdateLength runs, so the new InnerLength
                        // includes them and TotalLength covers the terminator.
                        UnivZeroBytesCount += 2;
                        childOffset += 2;
                        UpdateLength();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.DebugLog($"{GetPrintName()} found in bytes at offset {offset}: {ex.ToString()}");

                    break;
                }
                if (!bIsOK)
                    break;
                // For a definite length, the loop stops once childOffset reaches DataGlobalOffset
                // + InnerLength, the end of this object's content.
                if (TotalLength != -1)
                    if (childOffset >= DataGlobalOffset + InnerLength)
                        break;
            }
        }


        /// <summary>
        /// Reads children tag by tag, and each subclass constructor consumes its own length and
        /// content. The loop ends when InnerLength bytes are accounted for, the stream ends, or two
        /// zero bytes in a row mark end-of-contents. innerDataLengthInitialValue counts bytes
        /// already treated as consumed.
        /// </summary>
        protected void ProcessChildren(Stream stream, int innerDataLengthInitialValue = 0)
        {
            objects = new List<ASN1Object>();
            ASN1Object innerObject = null;
            long deltaInnerDataLength = innerDataLengthInitialValue;
            bool isPrevByteZero = false;
            while (InnerLength == -1 || InnerLength > deltaInnerDataLength)
            {
                // The tag byte is consumed here, which matches the Stream constructor setting
                // Offset to Position - 1.
                int nextByte = stream.ReadByte();
                if (nextByte == -1)
                    break;
                else if (nextByte == 0x00)
                {
                    // Every zero byte is counted, including a lone zero followed by a tag; a
                    // second zero in a row ends the loop.
                    UnivZeroBytesCount++;
                    if (isPrevByteZero)
                        break;//end type is hit, exiting
                    else
                        isPrevByteZero = true;
                }
                else
                {
                    isPrevByteZero = false;
                    ASN1Object result;
                    switch (nextByte)
                    {
                        //Terminal types
                        case 0x05: result = new ASN1Null(stream, this); break;
                        case 0x30: result = new ASN1Sequence(stream, this); break;
                        case 0x06:
                            {
                                result = new ASN1ObjectIdentifier(stream, this);
                                // An OID read directly inside a SEQUENCE is recorded on that
                                // sequence through SetAssociatedOID.
                                if (this is ASN1Sequence parentSequence)
                                {
                                    parentSequence.SetAssociatedOID((result as ASN1ObjectIdentifier)?.OIDStr);
                                }
                                break;
                            }
                        case 0xA0: result = new ASN1A0Attribute(stream, this); break;
                        case 0xA1: result = new ASN1A1Attribute(stream, this); break;
                        case 0xA3: result = new ASN1A3Attribute(stream, this); break;
                        case 0xA4: result = new ASN1A4Attribute(stream, this); break;
                        case 0x02: result = new ASN1Integer(stream, this); break;
                        case 0x31: result = new ASN1Set(stream, this); break;
                        case 0x13: result = new ASN1PrintableString(stream, this); break;
                        case 0x0C: result = new ASN1UTF8String(stream, this); break;
                        case 0x04: result = new ASN1OctetString(stream, this); break;
                        // 0x24 is the constructed form of OCTET STRING and is read by the same
                        // class as 0x04.
                        case 0x24: result = new ASN1OctetString(stream, this); break;
                        case 0x03: result = new ASN1BitString(stream, this); break;
                        case 0x16: result = new ASN1IA5String(stream, this); break;
                        case 0x86: result = new ASN1IA5StringChoice(stream, this); break;
                        default: result = new ASN1Other(stream, this, false); break;
                    }
                    if (result != null)
                    {
                        objects.Add(result);
                        // This running total is what the loop condition compares against
                        // InnerLength.
                        deltaInnerDataLength += result.TotalLength + UnivZeroBytesCount;
                    }
                }
            }
            // An indefinite object still has TotalLength -1 here, so its InnerLength is replaced
            // by the sum of its children and zero bytes.
            if (TotalLength <= 0)
                UpdateLength();
        }


        /// <summary>
        /// Sets InnerLength to the sum of the children's TotalLength plus this object's zero bytes,
        /// first resolving any child still at -1. LengthBytes stays 1, matching the single 0x80
        /// written by getEncoded. Example: children of 5 and 12 bytes plus two zeros give
        /// InnerLength 19 and TotalLength 21. With no child list nothing changes.
        /// </summary>
        protected void UpdateLength()
        {
            if (objects != null)
            {
                long count = 0;
                foreach (ASN1Object obj in objects)
                {
                    if (obj.TotalLength < 0)
                        obj.UpdateLength();
                    count += obj.TotalLength;
                }
                InnerLength = count + UnivZeroBytesCount;
            }
        }

        #endregion


        #region --- PUBLIC METHODS ---

        /// <summary>
        /// Moves the stream past this object's content, and does nothing for empty or indefinite
        /// (-1) content. Stream.Seek requires a seekable stream.
        /// </summary>
        public void SkipInStream(Stream stream)
        {

            if (InnerLength > 0)
                stream.Seek(InnerLength, SeekOrigin.Current);
        }


        /// <summary>
        /// Seeks by the given count from the current position, whatever InnerLength holds.
        /// </summary>
        public void SkipInStream(Stream stream, long bytesToSkip)
        {
            stream.Seek(bytesToSkip, SeekOrigin.Current);
        }


        #endregion
    }
}
