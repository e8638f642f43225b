/*
 * Defines an exception that holds a regex pattern and a description next to the wrapped original
 * exception; the constructor sets both properties once.
 */
using System;

namespace QuameLor.Core.Exceptions
{
    public class RegexNotValidException : Exception
    {
        public string Pattern
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// The base message is an empty string, so the details are carried only by Pattern,
        /// Description and InnerException.
        /// </summary>
        public RegexNotValidException(string pattern, string description, Exception originalException)
            : base("", originalException)
        {
            this.Pattern
                = pattern;
            this.Description
                = description;
        }
    }

}
