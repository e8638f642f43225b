/*
 * Exception for values that break a validation rule; it carries only a message.
 */
using System;

namespace CertificateFilters
{
    class ValidationException : Exception
    {
        public ValidationException(string message) : base(message)
        {
        }
    }
}
