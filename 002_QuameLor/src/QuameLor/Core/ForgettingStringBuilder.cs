/*
 * Collects text as lines in a bounded queue, dropping the oldest line once the maximum is reached.
 * Append grows a pending partial line, and AppendLine completes and pushes it. ToString joins only
 * completed lines, so pending text counts in LineCount but is not output.
 */
using System;
using System.Collections.Generic;

namespace QuameLor.Core
{
    public class ForgettingStringBuilder
    {
        private readonly Queue<string> _lines;
        private readonly ushort _maxLines;
        private string _partialLine;

        public ForgettingStringBuilder(ushort maxLines = 1000)
        {
            if (0 == maxLines)
            {
                throw new ArgumentException("Value has to be greater than zero.");
            }

            _maxLines = maxLines;
            _lines = new Queue<string>();
            _partialLine = string.Empty;
        }

        public int LineCount => _lines.Count + (_partialLine.Length > 0 ? 1 : 0);

        public bool IsEmpty => LineCount == 0;

        private void PushLine(string line)
        {
            // With maxLines 2 holding "a","b", pushing "c" drops "a", leaving "b","c".
            if (_lines.Count == _maxLines)
            {
                _lines.Dequeue();
            }
            _lines.Enqueue(line);
        }

        public ForgettingStringBuilder AppendLine()
        {
            return AppendLine(string.Empty);
        }

        public ForgettingStringBuilder AppendLine(string str)
        {
            // Null adds no line, not even an empty one, and leaves any partial line pending.
            if (str != null)
            {
                if (_partialLine.Length == 0)
                {
                    PushLine(str);
                }
                else
                {
                    Append(str);
                    PushLine(_partialLine);
                    _partialLine = string.Empty;
                }
            }

            return this;
        }

        public ForgettingStringBuilder Append(string str)
        {
            _partialLine += str;
            return this;
        }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, _lines);
        }

        /// <summary>
        /// The maximum line count is kept.
        /// </summary>
        public void Clear()
        {
            _lines.Clear();
            _partialLine = string.Empty;
        }
    }
}
