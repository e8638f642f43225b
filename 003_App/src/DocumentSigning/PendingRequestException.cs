/*
 * Exception type with only a parameterless constructor, carrying no message of its own.
 */
using System;

namespace DocumentSigning
{
	public class PendingRequestException : Exception
	{
		public PendingRequestException()
		{
		}
	}
}
