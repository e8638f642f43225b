/*
 * Renders headers as "Name: v1,v2" entries joined by the separator; Accept with values a and b
 * plus Host h, joined with "; ", give "Accept: a,b; Host: h".
 */
using System.Collections.Generic;
using System.Net;

namespace QuameLor.Core.ClassExtensions
{
    public static class WebHeaderCollectionExtensions
    {
        public static string Join(this WebHeaderCollection coll, string separator)
        {
            var arr = new List<string>();
            for (int i = 0; i < coll.Count; i++)
            {
                arr.Add($"{coll.GetKey(i)}: {string.Join(",", coll.GetValues(i))}");
            }

            return string.Join(separator, arr);
        }
    }
}
