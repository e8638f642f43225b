/*
 * Defines an exception whose message text comes entirely from the caller.
 */
using System;

namespace QuameLor.Core.Exceptions
{
    public class AlgorithmMismatchException : Exception
	{
		public AlgorithmMismatchException(string msg) : base(msg)
		{
		}
	}
}
