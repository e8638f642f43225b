/*
 * An exception carrying a message and an optional caption. Its string form is only the message
 * passed through Util.StringOrEmpty, with no type name or stack trace.
 */
using System;

namespace QuameLor.Core
{
    public class Error : Exception
    {
        public Error(String text, String caption = null) : base(text)
        {
            Caption = caption;
        }

        private string mCaption;

        public string Caption
        {
            get => mCaption;
            private set => mCaption = value;
        }

        public override string ToString()
        {
            return Util.StringOrEmpty(Message);
        }
    }
}
