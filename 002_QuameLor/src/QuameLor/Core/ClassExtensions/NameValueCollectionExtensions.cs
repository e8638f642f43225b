/*
 * Turns a NameValueCollection into key/value pairs, keeping only the last value stored under each
 * key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace QuameLor.Core.ClassExtensions
{
    public static class NameValueCollectionExtensions
    {
        public static IEnumerable<KeyValuePair<string, string>> ToEnumerable(this NameValueCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            // Select is lazy, so values are read when the result is enumerated, not here; a key
            // with no values yields a null value.
            return collection.AllKeys.Select(key => new KeyValuePair<string, string>(key, collection.GetValues(key)?.Last()));
        }
    }
}
