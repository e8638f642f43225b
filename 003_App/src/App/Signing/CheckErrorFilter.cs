using System;
using QuameLor.Core.SigningProfiles;

namespace App.Signing
{
    /// <summary>
    /// Message filters for SigningProfileRestrictions.CheckSigningProfile (its
    /// showMessagePredicate: true lets the message of a check error be shown).
    /// </summary>
    internal static class CheckErrorFilter
    {
        /// <summary>
        /// Shows no message; the caller reports the check error (CheckError) itself.
        /// </summary>
        public static readonly Func<SigningProfileCheckError, object, bool> Ignore = (error, message) => false;
    }
}
