/*
 * Defines a fixed internal result that always carries the valid status under the allow plugin
 * name, exposing "allow" as its name constant.
 */
using QuameLor.Model;
using System;

namespace QuameLor.Core.SignatureValidityResolvers.Results.Internal
{
    public class AllowInternalValidationResult : _InternalValidationResult
    {
        public const String NAME = "allow";

        public AllowInternalValidationResult() : base(PluginNames._ALLOW, ValidationResult.eStatus.Valid)
        {
        }
    }
}
