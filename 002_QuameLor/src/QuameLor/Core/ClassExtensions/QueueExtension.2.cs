/*
 * Extension methods copy items between an array and a Queue<T>. In both, length acts as an
 * exclusive end index into the array, so the items from offset up to length are moved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuameLor.Core.ClassExtensions
{
    public static class QueueExtension
    {
        public static void Enqueue<T>(this Queue<T> queue, T[] array, int offset, int length) 
        {
            if (length <= 0)
            {
                return;
            }

            for (int i = offset; i < length; i++)
            {
                queue.Enqueue(array[i]);
            }
        }

        public static Int32 Dequeue<T>(this Queue<T> queue, T[] buffer, int offset, int length)
        {
            if (length <= 0)
            {
                return 0;
            }

            // Example: offset 2, length 5 and a queue of 10 fill buffer[2..4] and return 3. A
            // shorter queue caps the count.
            int count = Math.Min(length - offset, queue.Count);

            for (int i = 0; i < count; i++)
            {
                buffer[offset + i] = queue.Dequeue();
            }

            return count;
        }
    }
}
