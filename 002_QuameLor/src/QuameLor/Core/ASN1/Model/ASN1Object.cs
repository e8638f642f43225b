/*
 * Models an ASN.1 tag-length-value node and its children as a tree that can be read, searched,
 * printed and encoded back to bytes. A node is built in one of three ways. The byte-array
 * constructor reads the tag and the length at an offset, and ProcessChildren(bytes) then parses
 * children at successive offsets through ASN1Parser.GetObject. The stream constructor expects the
 * caller to have read the tag already; ProcessChildren(stream) reads each tag byte and picks the
 * subclass constructor. The tag constructor, with InsertRawData or InsertData, builds a node from
 * scratch. An indefinite length is held as InnerLength -1 until UpdateLength sums the children and
 * the trailing zero bytes; getEncoded then writes the tree recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using QuameLor.Core.Logging;

namespace QuameLor.Core.ASN1.Model
{
    /// <summary>
    /// ASN1Object base class for all asn one objects
    /// </summary>
    public abstract class ASN1Object
    {
        /// <summary>
        /// Length markers that can follow the tag byte: 0x80 means indefinite length ended by zero
        /// bytes, and 0x81 to 0x84 mean one to four length bytes follow the marker.
        /// </summary>
        public const int OBJ_LENGTH_INDEFINITE = 0x80;
        public const int OBJ_LENGTH_ONEBYTE_AHEAD = 0x81;
        public const int OBJ_LENGTH_TWOBYTES_AHEAD = 0x82;
        public const int OBJ_LENGTH_THREEBYTES_AHEAD = 0x83;
        public const int OBJ_LENGTH_FOURBYTES_AHEAD = 0x84;

        /// <summary>
        /// Universal tags of the types that build themselves from raw bytes, and the prefix of this
        /// library's debug log lines.
        /// </summary>
        public const byte ASN1OBJECT_TAG_INTEGER = ASN1Tag.OBJ_INTEGER;
        public const byte ASN1OBJECT_TAG_OCTETSTRING = ASN1Tag.OBJ_OCTETSTRING;
        public const byte ASN1OBJECT_TAG_NULL = ASN1Tag.OBJ_NULL;
        public const byte ASN1OBJECT_TAG_OBJECTIDENTIFIER = ASN1Tag.OBJ_IDENTIFIER;
        protected const string TAG = "ASN1: ";

        /// <summary>
        /// Tag tests against the ASN1Tag constants, for callers walking a parsed tree.
        /// </summary>
        public bool IsTag02() { return Tag == ASN1Tag.OBJ_INTEGER; }
        public bool IsTag06() { return Tag == ASN1Tag.OBJ_IDENTIFIER; }
        public bool IsTag30() { return Tag == ASN1Tag.OBJ_SEQUENCE; }
        public bool IsTag31() { return Tag == ASN1Tag.OBJ_SET; }
        public bool IsTagA0() { return Tag == ASN1Tag.OBJ_A0ATTR; }
        public bool IsTagA1() { return Tag == ASN1Tag.OBJ_A1ATTR; }
        public bool IsTagA2() { return Tag == ASN1Tag.OBJ_A2ATTR; }
        public bool IsTagA3() { return Tag == ASN1Tag.OBJ_A3ATTR; }

        /// <summary>
        /// Identifier byte of this node, read from the input or given to the tag constructor;
        /// ProcessChildren(stream) chooses the subclass by this byte.
        /// </summary>
        public byte Tag { get; protected set; }
        /// <summary>
        /// Position of the tag byte in the source array or stream; it is 0 for nodes built from
        /// scratch.
        /// </summary>
        public int Offset { get; protected set; }

        /// <summary>
        /// Number of bytes after the tag that hold the length, the marker included, e.g. 0x82 0x01
        /// 0x2C gives 3 and a short form byte gives 1.
        /// </summary>
        public int LengthBytes { get; private set; }

        /// <summary>
        /// Content size without the trailing zero bytes that UpdateLength counts into InnerLength.
        /// </summary>
        public long ContentLength
        {
            get { return InnerLength - UnivZeroBytesCount; }
        }

        /// <summary>
        /// Size of the content in bytes, or -1 while the length is indefinite and not yet resolved
        /// by UpdateLength.
        /// </summary>
        public long InnerLength { get; private set; }

        /// <summary>
        /// Whole encoded size: tag, length bytes and content, e.g. 1 + 3 + 300 = 304 for a 300-byte
        /// content. It is -1 while InnerLength is indefinite, and parsing loops test that value to
        /// tell unresolved nodes apart.
        /// </summary>
        public long TotalLength
        {
            get
            {
                if (InnerLength == -1L)
                    return -1;
                return 1 + LengthBytes + InnerLength;
            }
        }

        /// <summary>
        /// Position of the first content byte in the source; ProcessChildren(bytes) uses it to find
        /// where a definite parent's content ends.
        /// </summary>
        public int DataGlobalOffset
        {
            get { return Offset + DataLocalOffset; }
        }

        public int DataLocalOffset
        {
            get { return 1 + LengthBytes; }
        }

        /// <summary>
        /// Child nodes in source order. Lookups, printing and encoding use these when mBytes is
        /// null.
        /// </summary>
        public List<ASN1Object> objects;

        /// <summary>
        /// Counts the list through a local, and gives 0 when the list was never created, as after
        /// the parameterless constructor.
        /// </summary>
        public int ObjectCount
        {
            get
            {
                var items = objects;
                if (items == null)
                    return 0;
                return items.Count;
            }
        }

        /// <summary>
        /// Nesting depth: 0 for a root or a node built from scratch, and one more than the parent
        /// for parsed children.
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// Count of zero bytes met while reading children; two consecutive ones end an
        /// indefinite-length node. When above zero, getEncoded writes the 0x80 marker and appends
        /// this many zero bytes.
        /// </summary>
        public int UnivZeroBytesCount { get; private set; }

        /// <summary>
        /// Set only after the byte-array or tag constructor finishes; ProcessChildren(bytes) stops
        /// when it is false.
        /// </summary>
        protected bool bIsOK = false;
        
        /// <summary>
        /// Raw content given to InsertRawData; when set, encoding writes it and ignores objects.
        /// </summary>
        protected List<byte> mBytes;

        /// <summary>
        /// Cursor for GetNextInnerObject: index of the child last returned, -1 before the first
        /// call.
        /// </summary>
        private int cache_identifierType = -1;

        /// <summary>
        /// Text of the last object identifier met among the children during byte parsing, handed to
        /// each later child.
        /// </summary>
        private string _oid;

        /// <summary>
        /// Leaves every member at its default, so objects is null and ObjectCount is 0.
        /// </summary>
        protected ASN1Object()
        {
            
        }

        /// <summary>
        /// Reads the tag at offset and the length after it. Any failure while parsing them is
        /// logged and swallowed, so the object survives with bIsOK false and Level still 0.
        /// </summary>
        protected ASN1Object(ref byte[] bytes, int offset, int level, string oid = null)
        {
            Util.CheckInitialized();
            try
            {
                Tag = bytes[offset];
                Offset = offset;
                objects = new List<ASN1Object>();
                // Sets LengthBytes and InnerLength from the bytes after the tag, and throws on a
                // bad index or marker, which the catch below logs.
                ProcessFirst2Bytes(ref bytes);
                this.bIsOK = true;
                Level = level;

                for (int i = 0; i < Level; i++)
                    _tmpIndent += "__";
            }
            catch (Exception ex)
            {
                Logger.DebugLog($"Error parsing {this.GetPrintName()} at {offset}: {ex}");
            }
        }

        /// <summary>
        /// This allows us to create an object from scratch, not providing a byte array to parse
        /// By providing a tag (type of object) and the bytes array, we create this type of object with that value
        /// When creating in this way, Offset and Level will both be 0.  The type of object and the value 
        /// are in the bytes array
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="bytes"></param>
        protected ASN1Object(int tag, byte[] bytes)
        {
            // The content bytes go to mBytes, so getEncoded writes them unchanged after the tag
            // and the length.
            Tag = (byte) tag;
            Offset = 0;
            Level = 0;
            objects = new List<ASN1Object>();
            InsertRawData(bytes); //This calculates the length of the array provided and creates the length bytes (InnerLength + LengthBytes)
            this.bIsOK = true;
        }

        /// <summary>
        /// The caller has already read the tag byte, so the tag's position is one before the
        /// stream's current position.
        /// </summary>
        public ASN1Object(Stream stream, ASN1Object parent)
        {
            cache_identifierType = -1;
            _tmpIndent = "";

            Offset = (int)stream.Position - 1;
            Level = (parent == null ? 0 : parent.Level + 1);

            int totalLength, contentLength, unusedBits;
            // Only the first two out values are kept, as LengthBytes and InnerLength; the third is
            // not used here.
            ASN1Utils.ReadObjectLength(stream, out totalLength, out contentLength, out unusedBits);
            LengthBytes = totalLength;
            this.InnerLength = contentLength;
        }

        /// <summary>
        /// Appends bytes to the content and grows InnerLength by their count. Calling it with null
        /// keeps the content and only recomputes LengthBytes.
        /// </summary>
        public void InsertRawData(byte[] bytes)
        {
            if (bytes != null)
            {
                InnerLength += (int)bytes.LongLength;
                if (mBytes == null)
                    mBytes = new List<byte>();
                mBytes.AddRange(bytes);
            }

            // One length byte below 128, otherwise as many as GetLengthBytes writes, e.g. 200 is
            // written as 0x81 0xC8.
            if (InnerLength < 128)
                LengthBytes = 1;
            else
                LengthBytes = GetLengthBytes(InnerLength).Length;
        }

        /// <summary>
        /// We need to count the number of bytes we're storing so we know how to
        /// encode the length used in order to use 2 and not 1 byte AFTER the
        /// type byte.
        /// The defualt in ASN1 is 1 byte for the length if the number 
        /// is less than 128 but we need 2 bytes if its greater than 127 and
        /// less than 256.
        /// </summary>
        /// <param name="obj"></param>
        public void InsertData(ASN1Object obj)
        {
            // A null child leaves the list as it is but still recomputes LengthBytes below.
            if (obj != null)
            {
                if (objects == null)
                    objects = new List<ASN1Object>();
                objects.Add(obj);
                // The parent grows by the child's full encoded size, tag and length bytes
                // included, e.g. a child with 1 tag byte, 1 length byte and 4 content bytes adds
                // 6.
                InnerLength += obj.TotalLength;
            }

            if (InnerLength < 128)
                LengthBytes = 1;
            else
                LengthBytes = GetLengthBytes(InnerLength).Length;
        }

        /// <summary>
        /// Serializes this node recursively as tag, length and content. When any zero bytes were
        /// counted it writes the indefinite marker 0x80 instead of a definite length, and appends
        /// that many zero bytes at the end.
        /// </summary>
        public byte[] getEncoded()
        {
            var ret = new List<byte>() { Tag };
            ret.AddRange(UnivZeroBytesCount > 0 ? new byte[] { OBJ_LENGTH_INDEFINITE } : ContentLengthEncoded());

            // Content is written only for a positive InnerLength, so an unresolved indefinite node
            // (-1) or an empty one encodes as tag and length only.
            if (InnerLength > 0)
            {
                if (mBytes != null)
                {
                    //GET DATA FROM BYTES
                    ret.AddRange(mBytes);
                }
                else if(objects != null)
                {
                    foreach (ASN1Object child in objects)
                    {
                        ret.AddRange(child.getEncoded());
                    }
                }
            }
            ret.AddRange(new byte[UnivZeroBytesCount]);

            return ret.ToArray();
        }

        /// <summary>
        /// Same content as getEncoded, without this node's tag, length bytes or trailing zero
        /// bytes.
        /// </summary>
        public byte[] getInnerEncoded()
        {
            var ret = new List<byte>();
            if (InnerLength > 0)
            {
                if (mBytes != null)
                {
                    //GET DATA FROM BYTES
                    ret.AddRange(mBytes);
                }
                else if (objects != null)
                {
                    foreach (ASN1Object child in objects)
                    {
                        ret.AddRange(child.getEncoded());
                    }
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Encodes InnerLength with GetLengthBytes; used only on the definite-length path of
        /// getEncoded.
        /// </summary>
        byte[] ContentLengthEncoded()
        {
            return GetLengthBytes(InnerLength);
        }

        /// <summary>
        /// Creates the byte array that represents how long the 
        /// data bytes that follow this byte are
        /// </summary>
        /// <param name="length"></param>
        public static byte[] GetLengthBytes(long length)
        {
            // Short form below 128 as one byte; otherwise a marker byte telling how many bytes
            // follow, then the length's non-zero-led big-endian bytes.
            List<byte> bytes = new List<byte>();

            // Zero or a negative length both encode as the single byte 0x00.
            if (length <= 0)
            {
                bytes.Add(0x0);
            }
            else
            {
                if (length < 128)
                {
                    bytes.Add((byte)length);
                }
                else
                {
                    // The marker is chosen by range, e.g. 300 is below 65536 and gets 0x82.
                    if (length < 256)
                        bytes.Add(OBJ_LENGTH_ONEBYTE_AHEAD);
                    else if (length < 65536)
                        bytes.Add(OBJ_LENGTH_TWOBYTES_AHEAD);
                    else if (length < 16777216)
                        bytes.Add(OBJ_LENGTH_THREEBYTES_AHEAD);
                    else
                        bytes.Add(OBJ_LENGTH_FOURBYTES_AHEAD);

                    // The divisor starts at 16 to the 7th power, and each pass takes two hex
                    // digits off the top to form one byte, so four passes cover eight hex digits.
                    // In the last pass the divisor falls from 16 to 1 and then to 0, which ends
                    // the loop.
                    long divisor = 268435456;
                    long remaining = length;
                    int cnt = 0;
                    for (; divisor >= 1;)
                    {
                        long digit = remaining / divisor;
                        byte lengthByte = (byte) digit;
                        // Shifts the high digit into the upper nibble; the next digit fills the
                        // lower nibble.
                        lengthByte *= 0x10;
                        remaining %= divisor;
                        divisor /= 0x10;

                        digit = remaining / divisor;
                        lengthByte |= (byte)digit;
                        remaining %= divisor;
                        divisor /= 0x10;

                        // Leading zero bytes are dropped until the first non-zero byte is written.
                        // Tracing 300 (0x012C): the first two passes give zero bytes and are
                        // skipped, the third gives 0x01 and the fourth 0x2C, so the result is 0x82
                        // 0x01 0x2C.
                        if (lengthByte != 0 || cnt != 0)
                        {
                            bytes.Add(lengthByte);
                            cnt++;
                        }
                    }
                }
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Decodes the length at Offset + 1 and sets LengthBytes and InnerLength. It throws for a
        /// null array, an offset with no length byte after it, too few length bytes, a marker above
        /// 0x84 or a negative four-byte length.
        /// </summary>
        private void ProcessFirst2Bytes(ref byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException("567361");
            // Offset + 1 must exist because the length byte follows the tag.
            if (Offset < 0 || Offset + 1 >= bytes.Length)
                throw new ArgumentException($"Index is invalid: {Offset}, array is {bytes.Length}");

            byte length = bytes[Offset + 1];
            // A zero length byte means empty content.
            if (length == 0)
            {
                LengthBytes = 1;
                InnerLength = 0;
                return;
            }

            // With 0x81 the next byte holds the length, e.g. 0x81 0xC8 gives InnerLength 200 and
            // LengthBytes 2.
            if (length == OBJ_LENGTH_ONEBYTE_AHEAD) //Data is in next byte
            {
                LengthBytes = 2;
                CheckLengthBytesAvailable(bytes);
                InnerLength = bytes[Offset + 2];
                return;
            }

            if (length == OBJ_LENGTH_TWOBYTES_AHEAD)
            {
                LengthBytes = 3;
                CheckLengthBytesAvailable(bytes);
                byte l2 = bytes[Offset + 2];
                byte l1 = bytes[Offset + 3];
                // The length bytes are read in stream order and combined by
                // ASN1Utils.ComputeLength.
                InnerLength = ASN1Utils.ComputeLength(l2, l1);
                return;
            }

            if (length == OBJ_LENGTH_THREEBYTES_AHEAD)
            {
                LengthBytes = 4;
                CheckLengthBytesAvailable(bytes);
                byte l3 = bytes[Offset + 2];
                byte l2 = bytes[Offset + 3];
                byte l1 = bytes[Offset + 4];
                InnerLength = ASN1Utils.ComputeLength(l3, l2, l1);
                return;
            }

            if (length == OBJ_LENGTH_FOURBYTES_AHEAD)
            {
                LengthBytes = 5;
                CheckLengthBytesAvailable(bytes);
                byte l4 = bytes[Offset + 2];
                byte l3 = bytes[Offset + 3];
                byte l2 = bytes[Offset + 4];
                byte l1 = bytes[Offset + 5];
                InnerLength = ASN1Utils.ComputeLength(l4, l3, l2, l1);
                if (InnerLength < 0)
                    throw new ArgumentException($"Length is invalid at {Offset}: {InnerLength}");
                return;
            }

            // Indefinite length: the size stays unknown (-1) until the children and the zero bytes
            // after them have been read.
            if (length == OBJ_LENGTH_INDEFINITE)
            {
                LengthBytes = 1;
                InnerLength = -1;
                return;
            }

            if (length > OBJ_LENGTH_FOURBYTES_AHEAD)
                throw new ArgumentException($"Length marker is invalid at {Offset}: {length}");

            // Any other byte below 0x80 is the length itself, in short form.
            LengthBytes = 1;
            InnerLength = length;
        }

        /// <summary>
        /// The last length byte sits at Offset + LengthBytes, so that index must lie inside the
        /// array, e.g. Offset 0 with LengthBytes 3 needs at least 4 bytes.
        /// </summary>
        private void CheckLengthBytesAvailable(byte[] bytes)
        {
            if (Offset + LengthBytes >= bytes.Length)
                throw new ArgumentException($"Length bytes exceed array at {Offset}, array is {bytes.Length}");
        }

        public ASN1Object GetFirstChild()
        {
            return GetObjectAt(0);
        }

        /// <summary>
        /// Gives null for a missing list or an out-of-range index instead of throwing.
        /// </summary>
        public ASN1Object GetObjectAt(int i)
        {
            if (objects == null)
                return null;
            if (i < 0 || i >= objects.Count)
                return null;

            return objects.ElementAt(i);
        }

        /// <summary>
        /// Finds child by Equals and checks only the entry right after it. If the predicate rejects
        /// that entry, the scan goes on looking for another entry equal to child and does not look
        /// further along. It gives null when child is null, missing or last.
        /// </summary>
        public ASN1Object GetNextSiblingTo(ASN1Object child, Func<ASN1Object, bool> predicate = null)
        {
            if (child != null)
            {
                for (int i = 0; i < ObjectCount; i++)
                {
                    if (objects[i].Equals(child))
                    {
                        if (i + 1 >= ObjectCount)
                            break;
                        var sibling = objects[i + 1]; 
                        if (predicate == null || predicate(sibling))
                            return sibling;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Mirror of GetNextSiblingTo, scanning from the end and checking only the entry right
        /// before each match.
        /// </summary>
        public ASN1Object GetPreviousSiblingTo(ASN1Object child, Func<ASN1Object, bool> predicate = null)
        {
            if (child != null)
            {
                for (int i = ObjectCount - 1; i >= 0; i--)
                {
                    if (objects[i].Equals(child))
                    {
                        if (i - 1 < 0)
                            break;
                        var sibling = objects[i - 1]; 
                        if (predicate != null && !predicate(sibling))
                            continue;
                        return sibling;
                    }
                }
            }

            return null;
        }

        string _tmpIndent = "";
        protected virtual string GetPrintName()
        {
            return this.GetType().Name;
        }

        private void Clear()
        {
        }

        /// <summary>
        /// Logs the Object including all its children
        /// </summary>
        /// <param name="level"></param>
        public void Print(int level, bool log, string indent = " ")
        {
            // Builds one line per node: the indent repeated level times, the type name,
            // Offset/TotalLength, and for text, identifier, boolean, integer and time nodes their
            // value. Children follow at level + 2 with "_" as the indent.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < level; i++)
                sb.Append(indent);
            sb.Append($"{GetPrintName()} {Offset}/{TotalLength}");

            var printableString = this as ASN1PrintableString;
            if (printableString != null)
            {
                sb.Append(printableString.Text);
            }
            else
            {
                var utf8String = this as ASN1UTF8String;
                if (utf8String != null)
                {
                    sb.Append(utf8String.Text);
                }
                else
                {
                    var oid = this as ASN1ObjectIdentifier;
                    if (oid != null)
                    {
                        sb.Append(oid.OIDStr);
                    }
                    else
                    {
                        var boolean = this as ASN1Boolean;
                        if (boolean != null)
                        {
                            sb.Append(boolean.Value);
                        }
                        else
                        {
                            var integer = this as ASN1Integer;
                            if (integer != null)
                            {
                                sb.Append(integer.getValueAsString());
                            }
                            else
                            {
                                var time = this as ASN1GeneralizedTime;
                                if (time != null)
                                {
                                    // Generalized time is printed in UTC with seconds, and UTC
                                    // time in UTC with a two-digit year and no seconds.
                                    sb.Append(time.Time.ToUniversalTime().ToString(@"yyyyMMddHHmmss\Z"));
                                }
                                else
                                {
                                    var utc = this as ASN1UTCTime;
                                    if (utc != null)
                                    {
                                        sb.Append(utc.Time.ToUniversalTime().ToString(@"yyMMddHHmm\Z"));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // With log false the line is built but not written, and children are still visited.
            if (log)
                Logger.Log(sb.ToString(), Logger.Verbosity.DEFAULT);
            sb.Clear();

            if (objects != null)
                foreach (var child in objects)
                    child.Print(level + 2, log, "_");
        }

        /// <summary>
        /// Walks the children in order on the shared cursor: each call returns the next one, and at
        /// the end it gives null without moving. Call RestoreInnerObjectPointer to start over.
        /// </summary>
        public ASN1Object GetNextInnerObject()
        {
            if (objects == null || (cache_identifierType + 1) >= objects.Count)
                return null;
            return objects.ElementAt(++cache_identifierType);
        }

        public void RestoreInnerObjectPointer()
        {
            cache_identifierType = -1;
        }

        /// <summary>
        /// Depth-first search for the node right after an identifier whose text equals oid, as in a
        /// sequence of an identifier and its value. It looks through sequences and through the
        /// sequences inside sets, and stops at the first hit. When the matching identifier is last
        /// among its siblings, it gives the identifier itself only if returnIdentifierIfNoObject is
        /// set; otherwise the search goes on.
        /// </summary>
        public ASN1Object FindInnerObjectByOID(string oid, bool returnIdentifierIfNoObject = false)
        {
            if (objects == null || objects.Count == 0 || string.IsNullOrEmpty(oid))
                return null;

            ASN1Object found = null;
            ASN1Object child = null;
            for (int i = 0; i < objects.Count && found == null; i++)
            {
                child = GetObjectAt(i);
                var identifier = child as ASN1ObjectIdentifier;
                if (identifier != null)
                {
                    if (oid.Equals(identifier.OIDStr))
                    {
                        found = GetObjectAt(i + 1);
                        if (found == null && returnIdentifierIfNoObject)
                            found = child;
                    }
                }
                else
                {
                    if (child as ASN1Sequence != null)
                    {
                        found = child.FindInnerObjectByOID(oid, returnIdentifierIfNoObject);
                    }
                    else if (child as ASN1Set != null)
                    {
                        var childSet = ((ASN1Set)child);
                        int count = childSet.ObjectCount;
                        ASN1Object setChild = null;
                        for (int j = 0; j < count && found == null; j++)
                        {
                            setChild = childSet.GetObjectAt(j);
                            if (setChild as ASN1Sequence != null)
                                found = setChild.FindInnerObjectByOID(oid, returnIdentifierIfNoObject);
                        }
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Same walk as FindInnerObjectByOID but collects every hit. Nested calls that give null
        /// count as no hits, while the top call still gives null for no children or an empty oid.
        /// </summary>
        public List<ASN1Object> FindInnerObjectsByOID(string oid, bool returnIdentifierIfNoObject = false)
        {
            if (objects == null || objects.Count == 0 || string.IsNullOrEmpty(oid))
                return null;

            var list = new List<ASN1Object>();
            for (int i = 0; i < objects.Count; i++)
            {
                var child = GetObjectAt(i);
                var identifier = child as ASN1ObjectIdentifier;
                if (identifier != null)
                {
                    if (oid.Equals(identifier.OIDStr))
                    {
                        var found = GetObjectAt(i + 1);
                        if (found != null)
                            list.Add(found);
                        else if (returnIdentifierIfNoObject)
                            list.Add(child);
                    }
                }
                else
                {
                    if (child as ASN1Sequence != null)
                    {
                        list.AddRange(child.FindInnerObjectsByOID(oid, returnIdentifierIfNoObject) ?? new List<ASN1Object>());
                    }
                    else if (child as ASN1Set != null)
                    {
                        var childSet = ((ASN1Set)child);
                        int count = childSet.ObjectCount;
                        ASN1Object setChild = null;
                        for (int j = 0; j < count; j++)
                        {
                            setChild = childSet.GetObjectAt(j);
                            if (setChild as ASN1Sequence != null)
                                list.AddRange(setChild.FindInnerObjectsByOID(oid, returnIdentifierIfNoObject) ?? new List<ASN1Object>());
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Parses children from the shared array starting at offset, each one level deeper. Each
        /// child gets the last identifier text seen so far among its earlier siblings. It stops on
        /// a null child, the end of the array, an exception (logged), bIsOK false, or the end of a
        /// definite parent's content, e.g. a parent at 10 with LengthBytes 1 and InnerLength 6
        /// stops once cur reaches 18.
        /// </summary>
        protected void ProcessChildren(ref byte[] bytes, int offset, int level)
        {
            int cur = offset;
            do
            {
                try
                {
                    var child = ASN1Parser.GetObject(ref bytes, cur, level + 1, _oid);
                    if (child == null)
                        break;

                    objects.Add(child);

                    var oid = child as ASN1ObjectIdentifier;
                    if (oid != null)
                        _oid = oid.OIDStr;

                    // The position moves past a child only when the child's size is known.
                    if (child.TotalLength != -1)
                        cur += (int) child.TotalLength;
                    if (cur >= bytes.Length)
                        break;
                    // For an indefinite parent, two zero bytes at the current position end its
                    // content: they are counted, skipped, and the parent's length is computed from
                    // its children.
                    if (TotalLength == -1 && cur + 1 < bytes.Length && bytes[cur] == 0 && bytes[cur + 1] == 0)
                    {
                        UnivZeroBytesCount += 2;
                        cur += 2;
                        UpdateLength();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.DebugLog(@"Error processing children in " + this.GetPrintName() + ": " + ex.ToString());
                    break;
                }

                if (bIsOK == false)
                    break;
                if (TotalLength != -1)
                {
                    if (cur >= DataGlobalOffset + InnerLength)
                        break;
                }
            } while (true);
        }

        /// <summary>
        /// Reads children from the stream until the parent's content is used up. A definite parent
        /// stops once the counter reaches InnerLength, and an indefinite one at the end of the
        /// stream or at two consecutive zero bytes. innerDataLengthInitialValue counts content
        /// bytes that were read before the children.
        /// </summary>
        protected void ProcessChildren(Stream stream, int innerDataLengthInitialValue = 0)
        {
            objects = new List<ASN1Object>();
            ASN1Object child = null;

            long innerDataLength = innerDataLengthInitialValue;
            bool prevZero = false;

            while (InnerLength == -1 || InnerLength > innerDataLength)
            {
                var tagByte = stream.ReadByte();

                if (tagByte == -1)
                    break;

                // A zero byte in tag position is counted rather than parsed; a single zero
                // followed by a real tag clears prevZero but stays in the count.
                if (tagByte == 0)
                {
                    UnivZeroBytesCount++;
                    if (prevZero)
                        break;
                    prevZero = true;
                    continue;
                }
                prevZero = false;

                // Each subclass constructor reads its own length and content from the stream, so
                // the stream is left at the next sibling's tag.
                if (tagByte == ASN1Tag.OBJ_NULL)
                    child = new ASN1Null(stream, this);
                else if (tagByte == ASN1Tag.OBJ_SEQUENCE)
                    child = new ASN1Sequence(stream, this);
                else if (tagByte == ASN1Tag.OBJ_IDENTIFIER)
                {
                    // When the parent is a sequence, it records the identifier's text on itself.
                    child = new ASN1ObjectIdentifier(stream, this);

                    var asn1Sequence = this as ASN1Sequence;
                    if (asn1Sequence != null)
                        asn1Sequence.SetAssociatedOID((child as ASN1ObjectIdentifier)?.OIDStr);
                }
                else if (tagByte == ASN1Tag.OBJ_A0ATTR)
                    child = new ASN1A0Attribute(stream, this);
                else if (tagByte == ASN1Tag.OBJ_A1ATTR)
                    child = new ASN1A1Attribute(stream, this);
                else if (tagByte == ASN1Tag.OBJ_A2ATTR)
                    child = new ASN1A2Attribute(stream, this);
                else if (tagByte == ASN1Tag.OBJ_A3ATTR)
                    child = new ASN1A3Attribute(stream, this);
                else if (tagByte == ASN1Tag.OBJ_A4ATTR)
                    child = new ASN1A4Attribute(stream, this);
                else if (tagByte == ASN1Tag.OBJ_INTEGER)
                    child = new ASN1Integer(stream, this);
                else if (tagByte == ASN1Tag.OBJ_SET)
                    child = new ASN1Set(stream, this);
                else if (tagByte == ASN1Tag.OBJ_PRINTABLESTRING)
                    child = new ASN1PrintableString(stream, this);
                else if (tagByte == ASN1Tag.OBJ_UTF8STRING)
                    child = new ASN1UTF8String(stream, this);
                else if (tagByte == ASN1Tag.OBJ_OCTETSTRING)
                    child = new ASN1OctetString(stream, this);
                else if (tagByte == 0x24)
                    child = new ASN1OctetString(stream, this);
                else if (tagByte == ASN1Tag.OBJ_BITSTRING)
                    child = new ASN1BitString(stream, this);
                else if (tagByte == ASN1Tag.OBJ_IA5STRING)
                    child = new ASN1IA5String(stream, this);
                else if (tagByte == ASN1Tag.OBJ_IA5STRING_CHOICE)
                    child = new ASN1IA5StringChoice(stream, this);
                else
                    child = new ASN1Other(stream, this, false);

                if (child != null)
                {
                    objects.Add(child);
                    // The counter takes each child's full size plus the zero bytes counted so far,
                    // and is compared with InnerLength in the loop test.
                    innerDataLength += (child.TotalLength + UnivZeroBytesCount);
                }
            }

            // An indefinite parent gets its length from its children once they are read.
            if (TotalLength <= 0)
                UpdateLength();
        }

        /// <summary>
        /// Sets InnerLength to the sum of the children's total sizes plus the counted zero bytes,
        /// resolving unresolved children first. E.g. children of 5 and 7 bytes and two zero bytes
        /// give 14, so TotalLength becomes 1 + 1 + 14 = 16. Without a child list nothing changes.
        /// </summary>
        protected void UpdateLength()
        {
            long childrenLength = 0;
            if (objects != null)
            {
                foreach (var item in objects)
                {
                    if (item.TotalLength <= -1)
                        item.UpdateLength();
                    childrenLength += item.TotalLength;
                }

                InnerLength = childrenLength + UnivZeroBytesCount;
            }
        }

        /// <summary>
        /// Moves the stream past this node's content without reading it; an empty or indefinite
        /// content does not move it. Stream.Seek needs a seekable stream.
        /// </summary>
        public void SkipInStream(Stream stream)
        {
            if (InnerLength > 0)
            {
                stream.Seek(InnerLength, SeekOrigin.Current);
            }
        }

        public void SkipInStream(Stream stream, long bytesToSkip)
        {
            stream.Seek(bytesToSkip, SeekOrigin.Current);
        }
    }

    /// <summary>
    /// Base for text nodes; Text returns whatever a derived class put in mText.
    /// </summary>
    public abstract class ASN1String : ASN1Object
    {
        protected string mText;

        public string Text
        {
            get { return mText; }
        }

        public ASN1String(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
        {
        }

        /// <summary>
        /// Moves the stream past the content so that reading goes on at the next sibling's tag;
        /// mText is not set here.
        /// </summary>
        public ASN1String(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            SkipInStream(stream);
        }

        /// <summary>
        /// Gives the text, which is null while mText is unset.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }

}
