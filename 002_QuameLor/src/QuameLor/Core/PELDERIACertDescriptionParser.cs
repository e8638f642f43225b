using System;
using System.Collections.Generic;

namespace QuameLor.Core
{
    /// <summary>
    /// Used to extract values from a comma-separated certificate description made of "key:value" parts.
    /// Not thread safe.
    /// </summary>
    public class PELDERIACertDescriptionParser
    {

        /// <summary>
        /// The input string split by ','
        /// </summary>
        private string[] _description_parts;

        /// <summary>
        /// Index of the last found part per key. Repeated requests for the same key continue after it.
        /// </summary>
        private Dictionary<string, int> _key_index_cache;


        /// <summary>
        /// The input (certificate description) is split by ',' (comma based separation).
        /// </summary>
        /// <param name="desc"></param>
        public PELDERIACertDescriptionParser(string desc)
        {
            Util.CheckInitialized();

            _key_index_cache = new Dictionary<string, int>();
            // A null description leaves the parts null, so every GetValue call returns null. Empty
            // entries are dropped, so "a:1,,b:2" gives two parts. Parts are not trimmed, so " b:2"
            // does not match key "b".
            if (desc != null) _description_parts = desc.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }


        /// <summary>
        /// Clears the cache for all keys.
        /// </summary>
        public void ResetIndices()
        {
            if (_key_index_cache != null)
            {
                _key_index_cache.Clear();
            }
        }


        /// <summary>
        /// Clears the cache for the given key.
        /// </summary>
        public void ResetIndexForKey(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                if (_key_index_cache != null)
                {
                    _key_index_cache.Remove(key);
                }
            }
        }


        /// <summary>
        /// Returns the value (without the key). If none exists, null is returned.
        /// </summary>
        /// <param name="key">To split "key:value" and only return 'value'. 'key' is excluded from the return value</param>
        /// <returns>value of 'key:value' // 'value'</returns>
        public string GetValue(string key)
        {
            // Returns the next match for a key on each call. With "OU:x,OU:y", calls return "x",
            // then "y", then null. It keeps returning null until ResetIndexForKey or ResetIndices
            // is called.
            if (string.IsNullOrEmpty(key) || _description_parts == null)
                return null;

            int start_index;
            int result_index;
            string result;
            try
            {
                start_index = -1;
                result_index = -1;

                // Read the value of the last key - index cache
                if (_key_index_cache != null)
                {
                    if (_key_index_cache.ContainsKey(key))
                    {
                        start_index = _key_index_cache[key];
                    }
                }

                // The search starts one past the last hit. With no cached hit, start_index is -1,
                // so the search starts at 0.
                result = GetValueInternal(key, start_index + 1, out result_index);
                if (result != null)
                {
                    if (_key_index_cache == null)
                    {
                        _key_index_cache = new Dictionary<string, int>();
                    }
                    // The cache is updated only on a hit, so a miss leaves the position where it
                    // was.
                    _key_index_cache[key] = result_index;
                }
                return result;
            }
            catch (Exception) { return null; }

        }


        /// <summary>
        /// Returns the value (without the key). If none exists, null is returned.
        /// </summary>
        /// <param name="key">The key of the key-value pair</param>
        /// <param name="start_index_included">Start at this index</param>
        /// <param name="index_found">The index of the part in which the key was found, -1 if none</param>
        /// <returns>value of 'key:value' // 'value'</returns>
        private string GetValueInternal(string key, int start_index_included, out int index_found)
        {
            try
            {
                if (_description_parts != null && !string.IsNullOrEmpty(key))
                {
                    // fail-safes
                    int index = start_index_included < 0 ? 0 : start_index_included;
                    
                    string desc_part;
                    while (index < _description_parts.Length)
                    {
                        desc_part = _description_parts[index];
                        string subject_key = key + ":";
                        // The match is a case-sensitive prefix test. Only the "key:" prefix is
                        // removed, so "k:a:b" gives "a:b".
                        if (desc_part.StartsWith(subject_key))
                        {
                            index_found = index;
                            return desc_part.Substring(subject_key.Length);
                        }

                        index++;
                    }
                }
            }
            catch (Exception) {/*no-op*/}

            // Also reached when an exception is caught, so a failure looks the same as "not
            // found".
            index_found = -1;
            return null;
        }
    }
}
