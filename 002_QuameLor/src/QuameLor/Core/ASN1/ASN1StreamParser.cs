using System.IO;

namespace QuameLor.Core.ASN1
{
    /// <summary>
    /// Provides extensibility for parsing.
    /// </summary>
    /// <see cref="QuameLor.Core.ASN1.Model.ASN1Object"/>
    public class ASN1StreamParser
    {
        /// <param name="stream">
        /// Input stream.
        /// </param>
        public ASN1StreamParser(Stream stream)
		{
			_stream = stream;
			_terminated = false;
			_length = 0;
		}

        /// <summary>
        /// Parses input <see cref="Stream"/>.<br />
        /// Invokes <see cref="Action{Int32, Int32}"/> that enables custom processing.
        /// </summary>
        /// <remarks>
        /// If passed <see cref="Action{Int32, Int32}"/> is <see langword="null" />, stream skips and continues.
        /// </remarks>
        /// <param name="asn1ObjectDetectedCallback">
        /// Callback that is invoked when supported ASN.1 object is detected.
        /// </param>
        public void Parse(System.Action<int, int> asn1ObjectDetectedCallback)
		{
			// The loop ends when the stream cannot be read, at end of stream, or after Terminate.
			while (_stream.CanRead && !_terminated)
			{
				// read tag; return -1 if Tag not available [rare]
				int tag = _stream.ReadByte();

                if (tag == -1)
                {
                    break;
                }
				
				int infoByte, lengthBytes;

				ASN1Utils.ReadObjectLength(_stream, out infoByte, out _length, out lengthBytes);

				// With a callback, the stream is left at the start of the content. The callback
				// must read it, Skip it or Terminate, or the next pass reads content bytes as a
				// tag.
				if (asn1ObjectDetectedCallback != null)
				{
					asn1ObjectDetectedCallback(tag, _length);
				}

				else
				{
					Skip(_length);
				}
			}
		}

        /// <summary>
        /// Skips input <see cref="Stream"/> by specified length.
        /// </summary>
		public void Skip(long length)
		{
			// Zero or negative lengths do nothing. Seeking needs a seekable stream.
			if (length > 0)
			{
				_stream.Seek(length, SeekOrigin.Current);
			}
		}

		public void Terminate()
		{
			_terminated = true;
		}

		#region Instance fields
		private readonly Stream _stream;
		private bool _terminated;
		private int _length;

		#endregion
	}
}
