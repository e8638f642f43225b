// Members of SigningProfile that only the older copy (005_QuameLorCore/src/SigningProfiles/SigningProfile.cs,
// left out of the build) has and that callers use, joined into 002's SigningProfile.
namespace QuameLor.Core.SigningProfiles
{
    public partial class SigningProfile
    {
        /// <summary>
        /// Local image file name if <see cref="SigningProfile.Visualize"/> is true, null or empty otherwise.
        /// The older copy's name for <see cref="SignatureImageFile"/>: both read and write the same value.
        /// </summary>
        public string SignatureImageFilePath
        {
            get { return SignatureImageFile; }
            set { SignatureImageFile = value; }
        }
    }

    /// <summary>
    /// Folder names of the signing profiles' data under the home folder.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Parent folder of the per-profile data folders (home\SigningProfiles\&lt;profile id&gt;).
        /// </summary>
        public const string s_APP_DIR = "SigningProfiles";
    }
}
