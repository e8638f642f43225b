/*
 * Defines an exception with a File property that only the class itself can set.
 */
using System;

namespace QuameLor.Core.Exceptions
{
    public class FileReadOnlyException : Exception
    {
        public string File
		{
			get;
			private set;
		}
    }
}
