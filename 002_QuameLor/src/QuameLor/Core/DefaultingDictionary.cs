/*
 * Dictionary whose indexer read returns default(V), such as null or 0, instead of throwing on any
 * failure.
 */
using System;
using System.Collections.Generic;

namespace QuameLor.Core
{
    public class DefaultingDictionary<K,V> : Dictionary<K, V>
    {
        public DefaultingDictionary() : base() { }
        /// <summary>
        /// Declared new rather than override, so reads through a plain Dictionary reference still
        /// throw.
        /// </summary>
        public new V this[K key]
        {
            get
            {
                try
                {
                    return base[key];
                }
                catch(Exception)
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
