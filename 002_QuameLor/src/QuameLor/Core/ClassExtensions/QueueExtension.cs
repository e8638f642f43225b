using System;
using System.Collections.Generic;

namespace QuameLor.Core.ClassExtensions
{
    /// <summary>
	/// Static helper class for <c>Queue</c>
	/// </summary>
    public static class QueueExtension
    {
        
        /// <summary>
        /// Length is the exclusive end index, not a count: offset 2 and length 5 enqueue array[2],
        /// array[3] and array[4].
        /// </summary>
        public static void Enqueue<T>(this Queue<T> queue, T[] array, int offset, int length)
        {
            if (length > 0)
            {
                for (int i = offset; i < length; i++)
                {
                    queue.Enqueue(array[i]);
                }
            }
        }
		
        /// <summary>
        /// Copies <c>Queue</c> content to an array.
        /// </summary>
        /// <param name="queue"><c>Queue</c> the content of which is to be copied</param>
        /// <param name="buffer">Buffer to hold the copied queue content</param>
        /// <param name="offset">Start offset in <c>buffer</c></param>
        /// <param name="length">End offset (exclusive) in <c>buffer</c></param>
        /// <returns>Number of copied bytes</returns>
        public static int Dequeue<T>(this Queue<T> queue, T[] buffer, int offset, int length)
        {
            // Zero or negative length returns 0 and leaves the queue untouched.
            if (length <= 0)
            {
                return 0;
            }
            // Copies no more than the queue holds: offset 2, length 10 and 5 queued items fill
            // buffer[2..6] and return 5.
            int bytesLeft = length - offset;
            int count = Math.Min(bytesLeft, queue.Count);
            
            for (int i = 0; i < count; i++)
            {
                buffer[offset + i] = queue.Dequeue();
            }
            return count;
        }
	}
}
