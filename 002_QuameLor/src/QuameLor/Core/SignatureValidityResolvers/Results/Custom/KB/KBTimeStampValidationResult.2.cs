/*
 * Defines a custom validation result with no extra behaviour, tying the given name, priority, data
 * and button text to the timestamp plugin name.
 */
using QuameLor.Model;
using System;

namespace QuameLor.Core.SignatureValidityResolvers.Results.Custom.KB
{
    public class KBTimeStampValidationResult : CustomValidationResult
    {
        public const String ID = "{KB_TIMESTAMP}";

        public KBTimeStampValidationResult(String name, Int32 priority, String data, String buttonText) : base(PluginNames._KB_TIMESTAMP, name, priority, data, buttonText)
        {
        }
    }
}
