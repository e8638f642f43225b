using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;

namespace App.Signing
{
    /// <summary>
    /// Holds the outcome of choosing a signing profile.
    /// </summary>
    public class ProfileSelectionResult
    {
        /// <summary>
        /// The result of the dialog.
        /// </summary>
        public DialogResult Result { get; private set; }

        /// <summary>
        /// Gets the selected profile.
        /// </summary>
        public SigningProfile SelectedProfile { get; private set; }


        /// <summary>
        /// Properties are set only here; the profile is stored as given, without a null check.
        /// </summary>
        public ProfileSelectionResult(DialogResult result, SigningProfile selectedProfile)
        {
            Result = result;
            SelectedProfile = selectedProfile;
        }
    }
}
