/*
 * Defines a fixed internal result that always carries the invalid status under the deny plugin
 * name, with "deny" as its name.
 */
using QuameLor.Model;
using System;

namespace QuameLor.Core.SignatureValidityResolvers.Results.Internal
{
    public class DenyInternalValidationResult : _InternalValidationResult
    {
        public const String NAME = "deny";

        public DenyInternalValidationResult() : base(PluginNames._DENY, ValidationResult.eStatus.Invalid)
        {
        }
    }
}
