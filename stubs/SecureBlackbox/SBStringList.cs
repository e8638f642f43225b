// Stand-in for SecureBlackbox unit SBStringList (not served): a list of strings.
using System;
using System.Collections.Generic;

namespace SBStringList
{
    public class TElStringList
    {
        readonly List<string> items = new List<string>();

        public int Count => items.Count;

        public int Add(string S)
        {
            items.Add(S);
            return items.Count - 1;
        }

        public string get_Strings(int Index) => items[Index];
        public void set_Strings(int Index, string Value) => items[Index] = Value;

        public string this[int Index] { get => items[Index]; set => items[Index] = value; }

        public void Clear() => items.Clear();

        public string Text => string.Join("\r\n", items) + (items.Count > 0 ? "\r\n" : "");
    }
}
