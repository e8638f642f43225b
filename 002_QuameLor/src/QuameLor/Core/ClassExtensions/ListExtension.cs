using System.Collections.Generic;
using System.Linq;

namespace QuameLor.Core.ClassExtensions
{
    public static class ListExtension
    {
        /// <summary>
        /// Returns a subset of List<T> starting at offset and having a length of count
        /// </summary>
        /// <typeparam name="T">Any type</typeparam>
        /// <param name="list">List</param>
        /// <param name="offset">Zero-based starting index</param>
        /// <param name="count">Number of items to return</param>
        /// <returns>List of items</returns>
        public static List<T> Subset<T>(this List<T> list, int offset, int count)
        {
            // Throws when count is negative or when offset + count exceeds the list length.
            List<T> subset = new List<T>(count);
            for (int i = offset; i < offset + count; i++)
            {
                subset.Add(list[i]);
            }

            return subset;
        }

        /// <summary>
        /// Joins the list with the delimitier. If size of the list is zero, empty string is returned.
        /// If there is only 1 item in the list, than that items' ToString() is returned.
        /// Otherwise for more than 1 items, all the delimitiers (except one right before the last item) are delim1, the last delimitier is delim2.
        /// If delim2 is null, than the last delimitier is unused.
        /// </summary>
        public static string Join<T>(this List<T> list, string delim1, string delim2)
        {
            // A null list returns null, not an empty string.
            if (list == null)
            {
                return null;
            }

            if (list.Count == 0)
            {
                return string.Empty;
            }

            if (list.Count == 1)
            {
                return $"{list[0]}";
            }

            // Two items use only the last delimiter, so Join(", ", " and ") gives "a and b".
            if (list.Count == 2)
            {
                return string.Join(delim2 ?? delim1, list);
            }

            // Every item but the last is joined with delim1. For [a, b, c] this gives "a, b and
            // c".
            var subset = list.Subset(0, list.Count - 1);
            return $"{string.Join(delim1, subset)}{delim2 ?? delim1}{list[list.Count - 1]}";
        }
    }
}
