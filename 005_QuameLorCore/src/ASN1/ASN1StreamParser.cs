/*
 * Walks a stream of top-level ASN.1 headers, reading each tag byte and length and reporting them
 * to a callback, or seeking past the content when no callback is given.
 */
using System;
using System.IO;

namespace QuameLor.Core.ASN1
{
	public class ASN1StreamParser
	{
		private readonly Stream mStream;
		private bool mTerminated;
		private int mLengthBuffer;

		public ASN1StreamParser(Stream stream)
		{
			mStream = stream;
			mTerminated = false;
			mLengthBuffer = 0;
		}

		public void Parse(Action<int, int> asn1ObjectDetectedCallback)
		{
			while (mStream.CanRead && !mTerminated)
			{
				int tag = mStream.ReadByte();
				if (tag == -1)
					break;

				ASN1Utils.ReadObjectLength(mStream, out _, out mLengthBuffer, out _);

				// A callback must consume or skip the content itself, since the next pass reads
				// the following tag from the current position; calling Terminate stops the loop
				// once the callback returns.
				if (asn1ObjectDetectedCallback != null)
					asn1ObjectDetectedCallback(tag, mLengthBuffer);
				else
					Skip(mLengthBuffer);
			}
		}

		public void Skip(long length)
		{
			if (length > 0)
				mStream.Seek(length, SeekOrigin.Current);
		}

		public void Terminate()
		{
			mTerminated = true;
		}
	}
}
