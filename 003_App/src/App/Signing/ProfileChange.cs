/*
 * Pairs the signing profile now in effect with the one before it, both set once at construction
 * and read-only afterwards.
 */
using QuameLor.Core.SigningProfiles;

namespace App.Signing
{
    public class ProfileChange
    {
        readonly SigningProfile mSigningProfilePrevious;
        readonly SigningProfile mSigningProfile;

        /// <summary>
        /// Argument order is current then previous; swapped arguments would silently swap the two
        /// properties.
        /// </summary>
        public ProfileChange(SigningProfile current, SigningProfile previous)
        {
            mSigningProfilePrevious = previous;
            mSigningProfile = current;
        }

        public SigningProfile PreviousProfile
        {
            get
            {
                return mSigningProfilePrevious;
            }
        }

        public SigningProfile CurrentProfile
        {
            get
            {
                return mSigningProfile;
            }
        }
    }
}
