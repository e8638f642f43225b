/*
 * Lets the user choose the signing profile for a signature and returns the dialog result together
 * with the chosen profile. When the registry's immediate-profile-signing setting is on, the given
 * profile is only checked against the restrictions and no dialog is shown. Otherwise a modal
 * dialog is shown again and again until the user cancels or picks an alias that resolves to a
 * profile for the current user. A small closure class passes a BackgroundWorker's completion on to
 * HandleSignResult along with a stored callback.
 */
namespace App.Signing;

public partial class SigningForm : QuameLor.Core.FormWithWait
{
    public async System.Threading.Tasks.Task<ProfileSelectionResult> SelectSigningProfile(QuameLor.Core.SigningProfiles.SigningProfile Profile,
        SigningProfileDialog.DialogType dialogType, QuameLor.Core.SigningProfiles.SigningProfileRestrictions? Restrictions,
        QuameLor.Core.SignatureType signatureType, System.Windows.Forms.IWin32Window? Owner, string? Caption)
    {
        QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(398169), QuameLor.Core.Util.StringValueOrNullStr(Profile?.Alias), dialogType));
        QuameLor.Core.Logging.Logger.Indent();
        // Starts as the caller's profile, so confirming the same list entry returns it unchanged.
        QuameLor.Core.SigningProfiles.SigningProfile? defaultProfile = Profile;
        System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.Cancel;
        try
        {
            // A null argument becomes a default restrictions instance, so later calls never
            // receive null.
            QuameLor.Core.SigningProfiles.SigningProfileRestrictions restrictions = Restrictions ?? new();
            if (QuameLor.Core.RegistrySettings.ImmediateProfileSigning)
            {
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(398274));
                // The returned profile is always the input, even when the check does not return
                // OK.
                dialogResult = await restrictions.CheckSigningProfile(Profile, signatureType, Owner, false, null);
                return new(dialogResult, defaultProfile);
            }
            int currentIndex = QuameLor.Core.SigningProfiles.SigningProfilesManager.GetProfileIndex(Profile);
            dialogResult = System.Windows.Forms.DialogResult.Cancel;
            SigningProfileDialog dialog = new(Owner, Caption, Profile, restrictions, signatureType, dialogType);
            // With no profiles the dialog is never shown, and the result stays Cancel with the
            // input profile.
            if (dialog.ProfileCount > 0)
            {
                do
                {
                    dialogResult = dialog.ShowDialog(Owner);
                    if (dialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(398422) + dialog.SelectedText + StringTable.GetString2(3478));
                        // A lookup by alias happens only when the selection differs from the input
                        // profile's index.
                        if (dialog.SelectedIndex != currentIndex)
                        {
                            string alias = dialog.SelectedText;
                            defaultProfile = QuameLor.Core.SigningProfiles.SigningProfilesManager.FindProfileWithAliasForCurrentUser(alias);
                            // A failed lookup leaves the profile null, so the loop condition
                            // reopens the dialog after the error message.
                            if (defaultProfile == null)
                            {
                                System.Windows.Forms.DialogResult messageResult = QuameLor.Core.Util.ShowMessage(Owner,
                                    string.Format(ErrorMessages2.Error_SelectedSigningProfileNotFound_Detail, dialog.SelectedText), ErrorMessages2.Error,
                                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, false);
                            }
                        }
                    }
                }
                while ((dialogResult == System.Windows.Forms.DialogResult.OK) && (defaultProfile == null));
            }
            return new(dialogResult, defaultProfile);
        }
        finally
        {
            // Runs on every exit, including the early return and exceptions, so it always matches
            // the Indent call above.
            QuameLor.Core.Logging.Logger.Unindent();
            QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(398477), dialogResult, QuameLor.Core.Util.StringValueOrNullStr(defaultProfile?.Alias)));
        }
    }

    /// <summary>
    /// Holds the form and the callback so that a RunWorkerCompleted handler can reach both.
    /// </summary>
    private sealed class SignCallbackClosure
    {
        public App.Signing.SigningForm Owner;
        public System.Action<QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult>? Callback;

        internal void OnWorkerCompleted(object sender,
            System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A result that is not a SignOperation reaches HandleSignResult as null because of the
            // as-cast.
            Owner.HandleSignResult(e.Result as SignOperation, Callback);
        }
    }
}
