using System;
using System.Collections.Generic;

namespace QuameLor.Core.ClassExtensions
{
    public static class QueueExtension
    {
        /// <summary>
        /// Enqueues data from an array. This maybe useful for faster enuqueuing
        /// </summary>
        /// <typeparam name="T">Generic type of the queue elements</typeparam>
        /// <param name="queue">The queue</param>
        /// <param name="array">The bytes to insert to queue</param>
        /// <param name="offset">If you want to start at some point of the array</param>
        /// <param name="length">Length of enqueued data</param>
        public static void Enqueue<T>(this Queue<T> queue, T[] array, int offset, int length)
        {
            if (length <= 0)
                return;

            // The loop bound is offset+length, so it enqueues array[offset..offset+length-1].
            // For offset 2 and length 5 that is 5 items.
            for (int i = offset; i < offset + length; i++)
            {
                queue.Enqueue(array[i]);
            }
        }

        /// <summary>
        /// Removes x bytes of data from queue and places them into buffer at specified position
        /// </summary>
        /// <typeparam name="T">Generic type of the queue elements</typeparam>
        /// <param name="queue">The queue</param>
        /// <param name="buffer">The array where the data are placed</param>
        /// <param name="offset">Position in the array</param>
        /// <param name="length">Number of bytes to enqueue. More then the bytes in queue is allowed.</param>
        /// <returns>Number of data removed from queue</returns>
        public static int Dequeue<T>(this Queue<T> queue, T[] buffer, int offset, int length)
        {
            if (length <= 0)
                return 0;

            // Reads at most length items. For offset 2, length 10 and 20 queued
            // items, 10 are moved into buffer[2..11].
            int maxBytesToRead = Math.Min(length, queue.Count);
            for (int i = 0; i < maxBytesToRead; i++)
            {
                buffer[offset + i] = queue.Dequeue();
            }

            return maxBytesToRead;
        }
    }
}
