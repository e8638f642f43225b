/*
 * Abstract base for fixed internal results, which passes null or zero for every base argument
 * except the name and status.
 */
using System;

namespace QuameLor.Core.SignatureValidityResolvers.Results.Internal
{
    public abstract class _InternalValidationResult : ValidationResult
    {
        public _InternalValidationResult(String name, ValidationResult.eStatus status) : base(null, name, status, 0, null, null)
        {
        }
    }
}
