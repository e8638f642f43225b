// Stand-in for pdftron PDFNet's Filters namespace (not served): a decoded PDF stream (the decoding
// itself is done by PDFsharp) and the reader that copies it out in blocks.
using System;
using System.IO;

namespace pdftron.Filters
{
    /// <summary>A readable source of a stream's decoded bytes.</summary>
    public class Filter : IDisposable
    {
        internal Stream Source;

        internal Filter(Stream source)
        {
            Source = source;
        }

        public void Dispose()
        {
            Source?.Dispose();
            Source = null;
        }
    }

    /// <summary>Reads the bytes of a <see cref="Filter"/>.</summary>
    public class FilterReader : IDisposable
    {
        private Filter mFilter;

        public FilterReader(Filter filter)
        {
            mFilter = filter;
        }

        /// <summary>Fills <paramref name="buffer"/> as far as it can; 0 at the end.</summary>
        public int Read(byte[] buffer)
        {
            Stream source = mFilter?.Source;
            if (source == null || buffer == null)
                return 0;
            int total = 0;
            while (total < buffer.Length)
            {
                int n = source.Read(buffer, total, buffer.Length - total);
                if (n <= 0)
                    break;
                total += n;
            }
            return total;
        }

        public void Dispose()
        {
            mFilter = null;
        }
    }
}
