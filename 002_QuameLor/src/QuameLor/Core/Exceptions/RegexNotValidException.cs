/*
 * Exception that records a regular expression pattern and a description, and wraps the exception
 * raised while that pattern was handled.
 */
using System;

namespace QuameLor.Core.Exceptions
{
    public class RegexNotValidException : Exception
    {
        #region Fields

        private string mPattern;
        private string mDescription;

        #endregion

        #region Constructors

        /// <summary>
        /// The base message is passed as empty, so Pattern, Description and InnerException carry
        /// all the detail. Both properties are set only here, through their private setters.
        /// </summary>
        public RegexNotValidException(string pattern, string description, Exception originalException)
            : base("", originalException)
        {
            Pattern = pattern;
            Description = description;
        }
        #endregion

        #region Properties

        public string Pattern {
            get
            {
                return mPattern;
            }

            private set
            {
                mPattern = value;
            }
        }

        public string Description {
            get
            {
                return mDescription;
            }

            private set
            {
                mDescription = value;
            }
        }

        #endregion
    }
}
