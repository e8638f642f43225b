// Members of Util that callers in the signing engine (PKCS7DataExtractor, Signer's chunk search)
// and NewVersionDlg use and that no copy of Util has: element-wise array comparison.
using System;
using System.Collections.Generic;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// True when both arrays hold equal elements in the same order; two nulls are equal, a null
        /// and a non-null are not.
        /// </summary>
        public static bool Equals<T>(T[] first, T[] second)
        {
            if (ReferenceEquals(first, second))
                return true;
            if (first == null || second == null || first.Length != second.Length)
                return false;
            return Equals(first, 0, second, 0, first.Length);
        }

        /// <summary>
        /// True when count elements of first from firstOffset equal count elements of second from
        /// secondOffset. A range that does not fit into either array gives false, not an exception.
        /// </summary>
        public static bool Equals<T>(T[] first, int firstOffset, T[] second, int secondOffset, int count)
        {
            if (first == null || second == null || count < 0 || firstOffset < 0 || secondOffset < 0)
                return false;
            if (firstOffset > first.Length - count || secondOffset > second.Length - count)
                return false;
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < count; i++)
            {
                if (!comparer.Equals(first[firstOffset + i], second[secondOffset + i]))
                    return false;
            }
            return true;
        }
    }
}
