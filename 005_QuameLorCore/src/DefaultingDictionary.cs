/*
 * A dictionary whose own indexer returns default(V) instead of throwing for a missing key. Reads
 * through a Dictionary<K,V> reference bypass this indexer.
 */
using System.Collections.Generic;

namespace QuameLor.Core
{
    public class DefaultingDictionary<K, V> : Dictionary<K, V>
    {
        public DefaultingDictionary() : base() { }

        public new V this[K key]
        {
            get
            {
                try
                {
                    return base[key];
                }
                catch (System.Exception)
                {
                    return default(V);
                }
            }
            set
            {
                base[key] = value;
            }
        }
    }
}
