using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.SigningProfiles;

namespace App.Signing
{
    public partial class SigningProfileDialog
    {
        /// <summary>
        /// A dialog that offers the current user's signing profiles with the given profile
        /// selected; the caption replaces the title when given. Restrictions null means no checks
        /// before signing.
        /// </summary>
        public SigningProfileDialog(IWin32Window owner, string caption, SigningProfile profile, SigningProfileRestrictions restrictions, SignatureType signatureType, DialogType dialogType)
        {
            mOwnerWindow = owner;
            mSigningProfileEmpty_Signature = profile;
            mSigningProfileRestrictions = restrictions;
            mSignatureType = signatureType;
            mDialogType = dialogType;
            InitializeComponent();
            if (!string.IsNullOrEmpty(caption))
            {
                Text = caption;
            }
            SigningProfilesManager.ChangedFileReloaded += ChangedFileReloadedHandler;
            RefreshSigningProfilesInUI(false, profile);
        }
    }
}
