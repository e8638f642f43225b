/*
 * Immutable pair of an integer result code and a message. Subclasses can change its display text
 * by overriding Description, which ToString returns.
 */
using QuameLor.Core;

namespace App.Signing
{
    public class ResultError
    {
        private int code;
        private string message;

        public ResultError(int code, string message)
        {
            Code = code;
            Message = message;
        }

        /// <summary>
        /// Casts the RetCodes value to its integer, so both constructors store the same int code.
        /// </summary>
        public ResultError(RetCodes retCode, string message) :
            this((int)retCode, message)
        {
        }

        public int Code
        {
            get => code;
            private set => code = value;
        }

        public string Message
        {
            get => message;
            private set => message = value;
        }

        public virtual string Description => Message;

        public override string ToString()
        {
            return Description;
        }
    }
}
