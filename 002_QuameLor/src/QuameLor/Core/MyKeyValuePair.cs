/*
 * Holds a string key and a value that are read-only from outside; a null key is stored as empty.
 */
using System;

namespace QuameLor.Core
{
    public class MyKeyValuePair<T> : Object
    {
        public MyKeyValuePair(String key, T value)
        {
            Key = key ?? string.Empty;
            Value = value;
        }

		public String Key { get; private set; }
		public T Value { get; private set; }
    }
}
