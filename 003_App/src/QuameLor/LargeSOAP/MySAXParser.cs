/*
 * Turns an XML byte stream, such as a large SOAP response, into start, text and end callbacks
 * without building a document. Parse pulls bytes one at a time through ReadByte, which refills a
 * fixed buffer from the stream. It then branches on the byte after each '<'. A stack of open
 * element names checks that each end tag matches its start tag and tells which element buffered
 * text belongs to. Text bytes collect between tags and are raised in chunks, so a long value never
 * has to be held whole.
 */
namespace QuameLor.LargeSOAP {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Event-driven reader over a byte stream: raises ElementStart, Text and ElementEnd while it
    /// reads. Parse returns when the stream ends or when an exception stops it. Text is gathered as
    /// raw bytes and decoded as UTF-8 one chunk at a time, with its character and entity
    /// references (e.g. &amp;amp;) replaced by the characters.
    /// </summary>
    public class MySAXParser {
        /// <summary>
        /// Size of each block read from the stream into mBuffer; ReadByte refills only after every
        /// byte of the current block has been handed out.
        /// </summary>
        private const int BUFFER_LEN = 1024;
        /// <summary>
        /// Count of buffered text bytes at which the text may be raised early instead of waiting
        /// for the end tag.
        /// </summary>
        private const int MAX_TEXT_CHUNK_LEN = 1024;

        public delegate void ElementStartDelegate(string fullName, string prefix, string localName, Dictionary<string, string> attributes);
        public event ElementStartDelegate ElementStart;
        public delegate void TextDelegate(string fullName, string prefix, string localName, string text);
        public event TextDelegate Text;
        public delegate void ElementEndDelegate(string fullName, string prefix, string localName);
        public event ElementEndDelegate ElementEnd;

        public delegate void EndOfStreamDelegate();
        public event EndOfStreamDelegate EndOfStream;

        private readonly string[] colonDelimiter = new string[] { ":" };
        /// <summary>
        /// Whitespace separators that split a start tag into its name and its attribute tokens.
        /// </summary>
        private readonly string[] spaceDelimiter = new string[] { " ", "\t", "\r", "\n" };
        private readonly string[] attrDelimiter = new string[] { "=" };

        /// <summary>
        /// mBuffer holds the last block read, mBufferPosition is the next unread index and
        /// mBufferLen the count of valid bytes, so equal values mean the block is used up.
        /// </summary>
        private byte[] mBuffer;
        private int mBufferPosition;
        private int mBufferLen;
        /// <summary>
        /// Counts every byte ReadByte has returned since construction.
        /// </summary>
        private long mTotalPosition;
        private Stream mStream;
        private bool mEndOfStream;
        /// <summary>
        /// Reused for the characters of the tag being read, each byte cast straight to char.
        /// </summary>
        private StringBuilder mSB;
        /// <summary>
        /// Raw text bytes not yet raised; they are kept as bytes so that UTF-8 decoding only ever
        /// runs on whole chunks.
        /// </summary>
        private List<byte> mTextSB;
        /// <summary>
        /// Names of start tags not yet closed, innermost on top; singleton tags are never pushed.
        /// </summary>
        private Stack<string> mOpenElements;
        /// <summary>
        /// Reused for each start tag's attributes and cleared right after ElementStart returns, so
        /// handlers must copy what they need during the event.
        /// </summary>
        private Dictionary<string, string> mAttributes;
        private State mState;


        /// <summary>
        /// Only ELEMENT_ENDED is ever tested: while it is set, bytes outside tags are not collected
        /// as text.
        /// </summary>
        public enum State : int {
            UNKNOWN = 0,
            DECLARATION,
            COMMENT,
            ELEMENT_STARTED,
            READING_TEXT,
            ELEMENT_ENDED
        }

        /// <summary>
        /// Nothing is read here; the stream is read from its current position once Parse runs, and
        /// this class does not dispose it.
        /// </summary>
        public MySAXParser(Stream stream) {
            this.mBuffer = new byte[BUFFER_LEN];
            this.mBufferPosition = 0;
            this.mBufferLen = 0;
            this.mTotalPosition = 0;
            this.mStream = stream;
            this.mEndOfStream = false;
            this.mState = State.UNKNOWN;
            this.mSB = new StringBuilder();
            this.mTextSB = new List<byte>();
            this.mOpenElements = new Stack<string>();
            this.mAttributes = new Dictionary<string, string>();
        }

        /// <summary>
        /// Raises every event synchronously from the read loop, so handlers run while Parse is
        /// still consuming the stream.
        /// </summary>
        public void Parse() {
            try {
                while (true) {
                    byte b;
                    b = ReadByte();
                    if (b == '<') {

                        // The byte after '<' picks the construct: '/' an end tag, '?' a
                        // declaration, '!' a comment, anything else a start tag.
                        b = ReadByte();
                        if (b == '/') {

                            //element ended ( </element> )
                            if (mState != State.ELEMENT_ENDED) {
                                // Text still buffered for the element being closed is raised
                                // before its ElementEnd, as the last chunk of its value.
                                if (mTextSB.Count > 0) {
                                    string fullElementName = mOpenElements.Peek();
                                    string prefix;
                                    string localName;
                                    ParseFullElementName(fullElementName, out prefix, out localName);
                                    if (Text != null) {
                                        Text(fullElementName, prefix, localName, System.Net.WebUtility.HtmlDecode(Encoding.UTF8.GetString(mTextSB.ToArray())));
                                    }
                                    mTextSB.Clear();
                                }
                            } else {
                                // After an earlier end tag, bytes up to this one belong to no
                                // element value and are discarded.
                                mTextSB.Clear();
                            }

                            string fullName;
                            string prefix2;
                            string localName2;
                            mSB.Clear();
                            while ((b = ReadByte()) != '>') {
                                mSB.Append((char)b);
                            }
                            // Trim lets a closing tag written as '</a >' match the start tag 'a'.
                            fullName = mSB.ToString().Trim();
                            ParseFullElementName(fullName, out prefix2, out localName2);
                            mSB.Clear();

                            // The name must equal the innermost open start tag exactly, prefix
                            // included; a mismatch throws, which ends Parse.
                            if (!fullName.Equals(mOpenElements.Peek())) {
                                throw new Exception("Not well formed xml; element not correctly ended: " + fullName + ".");
                            } else {
                                mOpenElements.Pop();
                            }

                            mState = State.ELEMENT_ENDED;

                            if (ElementEnd != null) {
                                ElementEnd(fullName, prefix2, localName2);
                            }
                        } else if (b == '?') {
                            //declaration
                            mState = State.DECLARATION;
                            while ((b = ReadByte()) != '>') ; //read until declaration end
                        } else if (b == '!') {
                            //comment
                            mState = State.COMMENT;
                            while ((b = ReadByte()) != '>') ; //read until comment end
                        } else {
                            //element started ( <tag ... /> )
                            String fullElementName, localName, prefix;
                            mSB.Clear();
                            mSB.Append((char)b);
                            while ((b = ReadByte()) != '>') {
                                mSB.Append((char)b);
                            }

                            String tagInfo = mSB.ToString().Trim();
                            mSB.Clear();

                            // A trailing '/' marks an empty element such as <x:Item a='1'/>: its
                            // name is the first token before the slash, here 'x:Item'. It is never
                            // pushed, and ElementStart gets null attributes, followed at once by
                            // ElementEnd.
                            if (tagInfo.EndsWith("/")) { // singleton element
                                mTextSB.Clear();
                                string[] singletonParts = tagInfo.Substring(0, tagInfo.Length - 1).Split(spaceDelimiter, StringSplitOptions.RemoveEmptyEntries);
                                fullElementName = singletonParts.Length > 0 ? singletonParts[0] : string.Empty;
                                ParseFullElementName(fullElementName, out prefix, out localName);
                                mState = State.ELEMENT_STARTED;

                                if (ElementStart != null) {
                                    ElementStart(fullElementName, prefix, localName, null);
                                }

                                // Because state becomes ELEMENT_ENDED, bytes after the singleton
                                // up to the next tag are not collected; in <a><b/>x</a> the x is
                                // never raised as text.
                                mState = State.ELEMENT_ENDED;
                                if (ElementEnd != null) {
                                    ElementEnd(fullElementName, prefix, localName);
                                }
                            } else {
                                // Clearing drops text seen before this start tag, so in
                                // <a>hello<b> the 'hello' is never raised for 'a'.
                                mTextSB.Clear();

                                //check if there are any attributes
                                String[] parts = tagInfo.Split(spaceDelimiter, StringSplitOptions.RemoveEmptyEntries);
                                // With no attributes the whole trimmed tag text is the name, for
                                // example 'soap:Body'.
                                fullElementName = parts.Length > 1 ? parts[0] : tagInfo;
                                ParseFullElementName(fullElementName, out prefix, out localName);

                                mOpenElements.Push(fullElementName);

                                mAttributes.Clear();
                                if (parts.Length > 1) {
                                    for (int i = 1; i < parts.Length; i++) {
                                        // Tokens come from the whitespace split; a token whose
                                        // value is not wrapped in matching quotes is skipped. For
                                        // a="1" the key is a and the stored value is 1, with the
                                        // quotes removed and the inner text trimmed.
                                        String[] attrParts = parts[i].Split(attrDelimiter, StringSplitOptions.RemoveEmptyEntries);
                                        if (attrParts.Length > 1) {
                                            if ((attrParts[1].StartsWith("\"") && attrParts[1].EndsWith("\"")) || (attrParts[1].StartsWith("'") && attrParts[1].EndsWith("'"))) {
                                                // A name seen twice in one tag makes Add throw,
                                                // which ends Parse.
                                                mAttributes.Add(attrParts[0], attrParts[1].Substring(1, attrParts[1].Length - 2).Trim());
                                            }
                                        }
                                    }
                                }

                                mState = State.ELEMENT_STARTED;
                                if (ElementStart != null) {
                                    ElementStart(fullElementName, prefix, localName, mAttributes);
                                }
                                mAttributes.Clear();
                            }
                        }
                    } else {
                        // Outside tags, bytes count as text only while no end tag has been seen
                        // since the last start tag.
                        if (mState != State.ELEMENT_ENDED) {
                            mState = State.READING_TEXT;
                            // Flushes before adding, so every chunk except the last holds about
                            // 1024 bytes and never splits a UTF-8 character or an entity
                            // reference. For example, 2500 bytes of single-byte text without
                            // references give chunks of 1024, 1024 and 452.
                            if (mTextSB.Count >= MAX_TEXT_CHUNK_LEN && (b & 0xC0) != 0x80 && mTextSB.LastIndexOf((byte)'&') <= mTextSB.LastIndexOf((byte)';')) {
                                string fullElementName = mOpenElements.Peek();
                                string prefix;
                                string localName;
                                ParseFullElementName(fullElementName, out prefix, out localName);
                                if (Text != null) {
                                    Text(fullElementName, prefix, localName, System.Net.WebUtility.HtmlDecode(Encoding.UTF8.GetString(mTextSB.ToArray())));
                                }
                                mTextSB.Clear();
                            }
                            mTextSB.Add(b);
                        }
                    }
                }
            } catch (EndOfStreamException) {
                // Running out of input is the normal way Parse ends: ReadByte signals it with
                // EndOfStreamException, and handlers then get EndOfStream.
                this.mEndOfStream = true;
                if (EndOfStream != null) {
                    EndOfStream();
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Returns the next byte and reads a new block only when the current one is used up; a read
        /// of zero bytes throws EndOfStreamException, so callers never see a sentinel value.
        /// </summary>
        private byte ReadByte() {
            if (mBufferPosition == mBufferLen) {
                mBufferLen = ReadPortion();
                if (mBufferLen <= 0) {
                    throw new EndOfStreamException();
                }
                mBufferPosition = 0;
            }
            mTotalPosition++;
            return mBuffer[mBufferPosition++];
        }

        private int ReadPortion() {
            return mStream.Read(mBuffer, 0, BUFFER_LEN);
        }
        /// <summary>
        /// Splits 'soap:Body' into prefix 'soap' and local name 'Body'; a name without a colon
        /// gives an empty prefix and the whole name as the local name, and null gives two empty
        /// strings.
        /// </summary>
        private void ParseFullElementName(string fullName, out string prefix, out string localName) {
            if (fullName == null) {
                prefix = string.Empty;
                localName = string.Empty;
                return;
            }
            string[] parts = fullName.Split(colonDelimiter, StringSplitOptions.RemoveEmptyEntries);
            prefix = parts.Length > 1 ? parts[0] : string.Empty;
            localName = parts.Length > 1 ? parts[1] : parts[0];
        }

    }
}
