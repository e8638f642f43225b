/*
 * Exception carrying an optional caption beside its message; ToString yields just the message,
 * without the type name or stack trace.
 */
using System;

namespace QuameLor.Core
{
    public class Error : Exception
    {
        private string _Caption;

        public Error(string text, string caption = null) : base(text)
        {
            Caption = caption;
        }

        public string Caption { get => _Caption; private set => _Caption = value; }

        public override string ToString()
        {
            return Util.StringOrEmpty(Message);
        }
    }
}
