// Members of CertDlg that only the older copy (005_QuameLorCore/src/CertD*.cs, left out of the
// build) has and that callers use, joined into 002's CertDlg.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using SBX509;
using SBCustomCertStorage;
using SBWinCertStorage;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.SigningProfiles;

namespace QuameLor.Core
{
    public partial class CertDlg
    {
        // The older copy's names for 002's fields are mapped to those fields; this one is new:
        /// <summary>Certificate hash of the signing profile applied by SetFromProfile.</summary>
        private string profileCertificateHash;

		/// <summary>
		/// Dialog settings for one signing scenario. The constructor sets the sub-option objects
		/// and then applies a configuration, and SetConfiguration can be called again to switch the
		/// scenario.
		/// </summary>
		public class CertDlgOptions
		{
			// Flags: 002's callers combine the types with | and test them with HasFlag; All (no
			// flag) lists every type.
			[Flags]
			public enum CertificateType
			{
				All,
				Public,
				QualifiedSigning,
				QualifiedSeal = 4
			}

			public enum DialogConfiguration
			{
				Default,
				DefaultWithoutVisualization,
				DefaultOffice,
				PDFVisual,
				PDFVisualWebAPI,
				DefaultData,
				ChooseCert,
				ChooseCertWithImage,
				ChooseCertWithTimeStamp,
				SigningProfile,
				ChooseCertAuth,
				CodeSigningCertsOnly
			}

			public bool MakeTopMost;
			public bool ShowValidCertificatesOnly;
			public bool ShowSelfSignedCertificates;
			public bool ShowSelectButton;
			public bool ShowPreviewButton;
			public bool ShowImportButton;
			public bool ShowRefreshButton;

			public CertificateType CertType;

			public CertDlgCheckBoxOptions TimeStampCheckbox;
			public CertDlgComboOptions ReasonCombo;
			public CertDlgLocationOptions Locality;

			public bool AllowBluetoothCertificatesListing;
			public bool AllowNativeHSMCertificatesListing;
			public bool AllowETokenCertificatesListing;
			public bool AllowECCertificatesListing;
			public bool VisualSignatureMode;
			public bool ShowVisualImagePreview;
			public bool AllowImageChange;
			public bool AllowShowAll;
			public bool TimeStampRequired;
			public bool CompareSigningCertKeyLengthWithRegistry = true;


			public DialogConfiguration Configuration;
			public String SelectButtonText;

			public bool ShowAddTextCheckbox;
			public bool ShowEditTextCheckbox;



			public CertDlgOptions(DialogConfiguration Config)
			{
				Logger.Log("Creating CertDlg options for configuration: " + Config.ToString() + ".", Logger.Verbosity.DEFAULT);
				MakeTopMost = false;
				TimeStampCheckbox = new CertDlgCheckBoxOptions();
				ReasonCombo = new CertDlgComboOptions();
				Locality = new CertDlgLocationOptions();
				SetConfiguration(Config);
			}

			/// <summary>
			/// Built fresh from the two Show flags on each read. With self-signed hidden and
			/// valid-only on, the result is zero and neither allowance is set.
			/// </summary>
			public CertSuitabilityOptions SuitabilityOptions
			{
				get
				{
					CertSuitabilityOptions foo = 0;
					if(ShowSelfSignedCertificates)
						foo |= CertSuitabilityOptions.AllowSelfSigned;
					if(!ShowValidCertificatesOnly)
						foo |= CertSuitabilityOptions.AllowNotValid;
					return foo;
				}
			}

			/// <summary>
			/// Resets the shared flags first and then applies overrides for each scenario.
			/// CertType, SelectButtonText, the text checkboxes and
			/// CompareSigningCertKeyLengthWithRegistry are not reset here, so values set by an
			/// earlier call carry over when this is called again.
			/// </summary>
			public void SetConfiguration(DialogConfiguration Config)
			{
				ShowValidCertificatesOnly = true;
				ShowSelfSignedCertificates = true;
				ShowSelectButton = true;
				ShowPreviewButton = false;
				ShowImportButton = true;
				ShowRefreshButton = true;
				AllowBluetoothCertificatesListing = true;
				AllowNativeHSMCertificatesListing = false;
				AllowETokenCertificatesListing = true;
				AllowECCertificatesListing = true;
				Configuration = Config;
				// Only Default, ChooseCertWithImage, PDFVisual, PDFVisualWebAPI and SigningProfile
				// put the dialog in visual signature mode, and the image preview follows the same
				// rule.
				VisualSignatureMode = (Configuration == DialogConfiguration.Default || Configuration == DialogConfiguration.ChooseCertWithImage || Configuration == DialogConfiguration.PDFVisual || Configuration == DialogConfiguration.PDFVisualWebAPI || Configuration == DialogConfiguration.SigningProfile);
				ShowVisualImagePreview = VisualSignatureMode;
				AllowImageChange = true;
				AllowShowAll = true;
				TimeStampRequired = false;
				if(Configuration == DialogConfiguration.DefaultOffice)
				{
					ReasonCombo.Enabled = true;
					AllowBluetoothCertificatesListing = false;
					AllowECCertificatesListing = false;
				}
				else
				{
					if(Configuration == DialogConfiguration.DefaultData)
					{
						// The assignment chains right to left, so Checked is cleared and Visible
						// then takes that false value.
						TimeStampCheckbox.Visible = TimeStampCheckbox.Checked = false;
						ReasonCombo.Visible = false;
						ShowPreviewButton = true;
						Locality.Visible = false;
					}
					else
					{
						if(Configuration == DialogConfiguration.ChooseCert || Configuration == DialogConfiguration.ChooseCertWithImage)
						{
							TimeStampCheckbox.Visible = TimeStampCheckbox.Checked = false;
							ReasonCombo.Visible = false;
							ShowPreviewButton = ShowImportButton = false;
							ShowRefreshButton = true;
							Locality.Visible = false;
						}
						else
						{
							if(Configuration == DialogConfiguration.ChooseCertWithTimeStamp)
							{
								TimeStampCheckbox.Visible = true;
								// Falls back to unchecked when registry settings are not loaded.
								TimeStampCheckbox.Checked = RegistrySettings.DocumentSignatures.AddTimeStamps;
								ReasonCombo.Visible = false;
								ShowPreviewButton = false;
								ShowImportButton = false;
								ShowRefreshButton = true;
								Locality.Visible = false;
								AllowBluetoothCertificatesListing = false;
							}
							else
							{
								if(Configuration == DialogConfiguration.ChooseCertAuth)
								{
									TimeStampCheckbox.Visible = TimeStampCheckbox.Checked = false;
									ReasonCombo.Visible = false;
									ShowPreviewButton = false;
									ShowImportButton = false;
									ShowRefreshButton = true;
									Locality.Visible = false;
									// Authentication lists only Public certificates and skips the
									// key length check against the registry.
									CertType = CertificateType.Public;
									SelectButtonText = Resources.BtnApply;
									AllowBluetoothCertificatesListing = false;
									AllowNativeHSMCertificatesListing = false;
									AllowETokenCertificatesListing = true;
									CompareSigningCertKeyLengthWithRegistry = false;
								}
								else
								{
									if(Configuration == DialogConfiguration.SigningProfile)
									{

										SelectButtonText = Resources.BtnApply;
										// Both text checkboxes are hidden only in SpecialMode.KB.
										ShowAddTextCheckbox = (Common.SpecMode != SpecialMode.KB);
										ShowEditTextCheckbox = (Common.SpecMode != SpecialMode.KB);
									}
									else if(Configuration == DialogConfiguration.CodeSigningCertsOnly)
									{
										TimeStampCheckbox.Visible = false;
										ReasonCombo.Visible = false;
										Locality.Visible = false;
										AllowBluetoothCertificatesListing = false;
										// Right to left again: the HSM flag is cleared first and
										// the eToken flag copies it.
										AllowETokenCertificatesListing = AllowNativeHSMCertificatesListing = false;
										ShowImportButton = true;
										ShowPreviewButton = false;
										CompareSigningCertKeyLengthWithRegistry = false;
										SelectButtonText = Resources.BtnApply;
									}
									else
									{
										// This is the fallback for every configuration not matched
										// above. The timestamp box keeps its current Visible
										// state, but it is unticked when the account cannot use
										// the service.
										if(!Util.IsWSEnabledForCurrentAccount())
											TimeStampCheckbox.Checked = false;
									}
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// A null argument leaves the checkbox unchanged. A required timestamp forces the box
			/// ticked and locked. Otherwise the box is enabled and ticked only if timestamps are
			/// allowed.
			/// </summary>
			public void SetTimeStampCheckBox(WebAPITimestampParams watsParams)
			{
				if(watsParams == null)
					return;
				if(watsParams.Required)
				{
					TimeStampCheckbox.Enabled = false;
					TimeStampCheckbox.Checked = true;
				}
				else
					TimeStampCheckbox.Checked = TimeStampCheckbox.Enabled = watsParams.Allowed;
			}

			/// <summary>
			/// Logs only the filters that narrow the list. All and the allowed sources produce no
			/// lines.
			/// </summary>
			public void Log()
			{
				if(ShowValidCertificatesOnly)
					Logger.Log("Showing only valid certificates...", Logger.Verbosity.DEFAULT);
				if(CertType == CertificateType.Public)
					Logger.Log("Listing certificates suitable for PubliÄ signing only...", Logger.Verbosity.DEFAULT);
				else
				{
					if(CertType == CertificateType.QualifiedSigning)
						Logger.Log("Listing certificates suitable for qualified signing only...", Logger.Verbosity.DEFAULT);
					else
					{
						if(CertType == CertificateType.QualifiedSeal)
							Logger.Log("Listing certificates suitable for qualified seal only...", Logger.Verbosity.DEFAULT);
					}
				}
				if(!AllowBluetoothCertificatesListing)
					Logger.Log("Ommiting certificates accessible via Bluetooth readers...", Logger.Verbosity.DEFAULT);
				if(!AllowECCertificatesListing)
					Logger.Log("Ommiting Elliptic curve certificates...", Logger.Verbosity.DEFAULT);
				if(!AllowETokenCertificatesListing)
					Logger.Log("Ommiting eToken certificates...", Logger.Verbosity.DEFAULT);
				if(!AllowImageChange)
					Logger.Log("Not allowing visual image change...", Logger.Verbosity.DEFAULT);
			}

			/// <summary>
			/// Controls start visible and enabled, and each scenario only switches off what it
			/// hides.
			/// </summary>
			public abstract class CertDlgControlOptions
			{
				public bool Visible;
				public bool Enabled;

				public CertDlgControlOptions()
				{
					Visible = Enabled = true;
				}
			}

			public class CertDlgCheckBoxOptions : CertDlgControlOptions
			{
				public bool Checked;

				public CertDlgCheckBoxOptions()
				{
					// Starts ticked, so a configuration that does not clear it leaves timestamping
					// on.
					Checked = true;
				}
			}

			public class CertDlgComboOptions : CertDlgControlOptions
			{
				public String PresetText;

				public CertDlgComboOptions()
				{
					PresetText = null;
				}
			}

			public class CertDlgLocationOptions : CertDlgControlOptions
			{
				public String Text;

				public CertDlgLocationOptions()
				{
					Text = string.Empty;
				}
			}
		}


        /// <summary>
        /// CertDlg closed event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CertDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            Logger.Log("Closed!", Logger.Verbosity.DEFAULT);
        }


        /// <summary>
        /// CertDlg closing event; saves the checkbox state and terminates the eToken pipe server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CertDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.Log("Closing..." + e.CloseReason + " / " + DialogResult + " / " + isConfirmed, Logger.Verbosity.DEFAULT);
            //save checkbox state
            pendingCheckBoxOptions = visualizationCheckBox.GetConf();

            // CloseReason.None covers closes made by code, including Close from the cancel button.
            // The flag distinguishes an explicit cancel from other closes.
            if (e.CloseReason == CloseReason.None)
            {
                if (!isConfirmed)
                {
                    WasClosedPrematurely = true;
                    Logger.Log("User closed dialog", Logger.Verbosity.DEFAULT);
                }
            }

            if (eTokenPipe != null)
            {
                Logger.Log("Killing the eToken", Logger.Verbosity.DEFAULT);
                // The eToken process is terminated and the field cleared, so a repeated closing
                // event will not terminate it twice.
                eTokenPipe.Terminate();
                eTokenPipe = null;
            }
        }

        /// <summary>
        /// Each system store is added on its own, so a failure in one is only logged and the others
        /// are still loaded. The storage is always returned, possibly with fewer stores or none,
        /// and is opened read-only.
        /// </summary>
        public static SBWinCertStorage.TElWinCertStorage CreateWinCertStorage(bool storeMY = true, bool storeCA = true, bool storeROOT = true)
        {
            var certStorage = new TElWinCertStorage() { ReadOnly = true };
            if (storeMY)
            {
                try
                {
                    int n = certStorage.SystemStores.Add("MY");
                }
                catch (Exception ex)
                {
                    Logger.Log("CreateWinCertStorage, MY failed: " + ex.Message, Logger.Verbosity.DEFAULT);
                }
            }
            if (storeCA)
            {
                try
                {
                    int n = certStorage.SystemStores.Add("CA");
                }
                catch (Exception ex)
                {
                    Logger.Log("CreateWinCertStorage, CA failed: " + ex.Message, Logger.Verbosity.DEFAULT);
                }
            }
            if (storeROOT)
            {
                try
                {
                    int n = certStorage.SystemStores.Add("ROOT");
                }
                catch (Exception ex)
                {
                    Logger.Log("CreateWinCertStorage, ROOT failed: " + ex.Message, Logger.Verbosity.DEFAULT);
                }
            }

            return certStorage;
        }

        /// <summary>
        /// Applies a saved signing profile to the controls. A null profile changes only the title
        /// and the Bluetooth listing option.
        /// </summary>
        public void SetFromProfile(SigningProfile profile)
        {
            //Show Bluetooth certificates button, other configurations don't allow it anyway
            Options.AllowBluetoothCertificatesListing = true;
            Text = Resources.CertDlg_Title_SigningProfile;
            if (profile != null)
            {
                signingProfile = profile;
                // The text edit dialog is created here for this profile, so OnEditTextButtonClick
                // reuses it instead of creating one without it.
                visualSignatureEditor = new VisualSignatureTextEditDlg(signingProfile);
                selectButton.Text = Resources.BtnApply;
                timeStampCheckBox.Checked = signingProfile.AddTimeStamp;
                visualizationCheckBox.Checked = signingProfile.Visualize;
                profileCertificateHash = signingProfile.CertificateHash;
                if (!string.IsNullOrWhiteSpace(signingProfile.Reason))
                {
                    bool isReasonInCombobox = false;
                    // The start index skips the leading combobox entries: one when the flag is
                    // false, two when it is true (for example 3 items with the flag set scans only
                    // index 2). Reasons already present from index 1 or 2 onward are matched by
                    // exact, case-sensitive text.
                    for (int i = allowCustomReason ? 2 : 1; i < reasonComboBox.Items.Count; ++i)
                    {
                        if (reasonComboBox.Items[i].ToString().Equals(signingProfile.Reason))
                        {
                            // The flag is raised before changing SelectedIndex so that the
                            // selection-change handling can tell this programmatic selection apart
                            // from a user choice.
                            ReasonComboDefaulted = true;
                            reasonComboBox.SelectedIndex = i;
                            isReasonInCombobox = true;
                            break;
                        }
                    }

                    if (!isReasonInCombobox)
                    {
                        ReasonComboDefaulted = true;
                        // When the flag is set, index 1 is selected and the profile reason is kept
                        // only in CustomReason; otherwise the reason is inserted as a new item at
                        // index 1 and selected.
                        if (allowCustomReason)
                        {
                            reasonComboBox.SelectedIndex = 1;
                        }
                        else
                        {
                            reasonComboBox.Items.Insert(1, signingProfile.Reason);
                            reasonComboBox.SelectedIndex = 1;
                        }

                        CustomReason = signingProfile.Reason;
                    }
                }
                // The flag is cleared on every path, including when the profile has no reason, so
                // later selection changes are treated as user actions again.
                ReasonComboDefaulted = false;
                localityTextBox.Text = signingProfile.Location;
            }
        }
    }
}
