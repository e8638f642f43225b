/*
 * Continues signing once a background worker has prepared a CMS, and ends by starting an
 * asynchronous CAdES signature. The handler takes the prepared output from the worker result. It
 * stops when no CMS was produced, or when the user declines to sign an already signed document.
 * Otherwise it settles on a signing certificate: the one the owner requested, one from a selected
 * signing profile, or one picked in a certificate dialog. Every early exit reports through the
 * owner's OnCAdESSigned with the same CAdESSigning and SignatureProperties objects. The normal
 * path passes that same method as the completion callback to Signer.SignCAdESAsync.
 */
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;
using SBCustomCertStorage;
using SBX509;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Signing
{
	public partial class SigningForm : FormWithWait
	{
		private sealed partial class SigningWorkflow
		{
			/// <summary>
			/// As an async void event handler, it returns to the worker at its first await, and
			/// callers cannot wait for it to finish.
			/// </summary>
			internal async void OnPrepareCMSCompleted(object sender, RunWorkerCompletedEventArgs e)
			{
				// The worker must set a PrepareCMSOutput as its result, because the result is read
				// without a null check right after this cast.
				PrepareCMSOutput prepareCMSOutput = e.Result as PrepareCMSOutput;
				WebAPISignData webAPISignData = prepareCMSOutput.Input.WAPI as WebAPISignData;
				SignatureProperties signatureProperties = new SignatureProperties();
				// The wait indicator is hidden before any message box or dialog can appear, and is
				// shown again only just before signing starts.
				this.owner.HideWaitIndicator();
				// The CAdESSigning object is built before any branching so that each exit path can
				// hand it to OnCAdESSigned.
				CAdESSigning cAdESSigning = new CAdESSigning(prepareCMSOutput, null);
				cAdESSigning.SetObject(webAPISignData);
				if (prepareCMSOutput.CMS == null)
				{
					// A missing CMS means preparation failed; the message is suppressed only for
					// WebAPI requests that do not allow errors.
					if (webAPISignData == null || webAPISignData.ErrorsAllowed)
					{
						Util.ShowMessage(this.owner, ErrorMessages2.Error_PrepareCMS, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
					}
					if (webAPISignData != null)
					{
						webAPISignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;
					}
					this.owner.OnCAdESSigned(cAdESSigning, signatureProperties);
					return;
				}
				if (prepareCMSOutput.ExistingSignatures != null && prepareCMSOutput.ExistingSignatures.Count > 0)
				{
					string text = "";
					foreach (DocumentSignature documentSignature in prepareCMSOutput.ExistingSignatures)
					{
						// Appends one formatted entry per existing signature, built from its
						// signer CN and UTC time; two signatures give two concatenated entries
						// inside the Yes/No prompt.
						text += string.Format(StringTable.GetString2(413055), documentSignature.SignerCN, documentSignature.DateTimeUTC);
					}
					if (Util.ShowMessage(this.owner, string.Format(ErrorMessages2.Message_CAdES_AlreadySigned, text), Resources.Message, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, false) == DialogResult.No)
					{
						webAPISignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.SigningCanceled;
						this.owner.OnCAdESSigned(cAdESSigning, signatureProperties);
						return;
					}
				}
				// webAPIBatchData is non-null only when the current WebAPI data is a batch.
				WebAPIData webAPIData = this.owner.GetWebAPIData(true);
				WebAPIBatchData webAPIBatchData = webAPIData as WebAPIBatchData;
				SBX509.TElX509Certificate requestedCertificate = null;
				if (!string.IsNullOrEmpty(this.owner.GetRequestedCertificateId()))
				{
					Logger.Log(StringTable.GetString2(393499), Logger.Verbosity.Normal);
					SBCustomCertStorage.TElMemoryCertStorage requestedCertificates = this.owner.GetRequestedCertificates();
					if (requestedCertificates != null && requestedCertificates.Count > 0)
					{
						// Only the first certificate in the requested storage is used.
						requestedCertificate = requestedCertificates.get_Certificates(0);
					}
					if (requestedCertificate == null)
					{
						Logger.Log(StringTable.GetString2(393633), Logger.Verbosity.Normal);
						bool substitutionAccepted = false;
						if (this.owner.IsCertificateSubstitutionAllowed())
						{
							Logger.Log(StringTable.GetString2(393680), Logger.Verbosity.Normal);
							substitutionAccepted = (webAPISignData.DisplayCertificateSubstitutionDialog(this.owner) == DialogResult.Yes);
							Logger.Log(StringTable.GetString2(393747) + (substitutionAccepted ? StringTable.GetString2(123428) : StringTable.GetString2(123401)) + StringTable.GetString2(123449), Logger.Verbosity.Normal);
						}
						else if (webAPISignData == null || webAPISignData.ErrorsAllowed)
						{
							Util.ShowMessage(this.owner, ErrorMessages2.Error_WebAPI_CertificateNotFound, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
						}
						// Reached both when substitution is not allowed and when the user declines
						// it; in batch mode the whole batch is asked to terminate.
						if (!substitutionAccepted)
						{
							webAPISignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.CertificateNotFound;
							if (webAPIBatchData != null)
							{
								webAPIBatchData.RequestTermination(WebAPIDetailedResult.CertificateNotFound);
							}
							this.owner.OnCAdESSigned(cAdESSigning, signatureProperties);
							return;
						}
						// After an accepted substitution, requestedCertificate stays null, so
						// control falls through to profile selection below to pick the substitute.
						if (webAPIBatchData != null)
						{
							webAPIBatchData.SetWaitingForSubstituteCertificate(true);
						}
					}
					// The null-conditional call leaves the name empty in this log line when a
					// substitute is about to be chosen.
					Logger.Log(StringTable.GetString2(393760) + requestedCertificate?.GetCertDisplayName(1, CertDisplayNameOptions.CommonName), Logger.Verbosity.Normal);
				}
				if (requestedCertificate != null)
				{
					signatureProperties.AddTimestamp = (this.signData.TimeStampRequired || this.signData.TimeStampAllowed);
					cAdESSigning.SetCertificate(requestedCertificate);
				}
				else
				{
					ProfileSelectionResult signingProfileSelectResult = await SigningForm.SelectSigningProfileAsync(new SigningProfileRestrictions
					{
						SBTCertsAllowed = false,
						WAPICertFilter = webAPISignData.CertificateFilter
					}, SignatureType.Signature, this.owner);
					if (signingProfileSelectResult.Result == DialogResult.OK)
					{
						SigningProfile selectedProfile = signingProfileSelectResult.SelectedProfile;
						cAdESSigning.SetCertificate(selectedProfile.Certificate);
						if (webAPISignData != null)
						{
							// With WebAPI data, TimeStampRequired forces a timestamp, while
							// TimeStampAllowed only honours the profile's choice; for example,
							// Required false, Allowed true and a profile without timestamp gives
							// no timestamp.
							signatureProperties.AddTimestamp = (webAPISignData.TimeStampRequired || (webAPISignData.TimeStampAllowed && selectedProfile.AddTimeStamp));
						}
						else
						{
							signatureProperties.AddTimestamp = selectedProfile.AddTimeStamp;
							// A profile's own TSA URL and credentials are copied only outside
							// WebAPI, when the profile wants a timestamp, has a URL, and custom
							// TSAs are allowed.
							if (selectedProfile.AddTimeStamp && !string.IsNullOrEmpty(selectedProfile.TSA?.Url) && SigningProfilesManager.CustomTSAAllowed)
							{
								signatureProperties.TSAURL = selectedProfile.TSA.Url;
								signatureProperties.TSAUsername = selectedProfile.TSA.User;
								signatureProperties.TSAPassword = selectedProfile.TSA.Password;
							}
						}
						Logger.Log(string.Format(StringTable.GetString2(413076), selectedProfile), Logger.Verbosity.Normal);
					}
					else
					{
						// Any profile selection result other than OK falls back to the plain
						// certificate dialog.
						CertDlg certDlg = new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.DefaultData, this.signData?.CertificateFilter);
						if (this.signData != null)
						{
							certDlg.Options.SetTimeStampCheckBox(this.owner.GetTimeStampCheckBoxState());
							if (this.owner.IsCertificateSubstitution(this.signData))
							{
								certDlg.DisableControlsForCertificateSubstitution();
							}
						}
						if (certDlg.ShowDialog(this.owner) != DialogResult.OK)
						{
							webAPISignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.CertDialogCanceled;
							WebAPIBatchData batchData = this.owner.GetWebAPIData(true) as WebAPIBatchData;
							if (batchData != null)
							{
								// The detailed result records a cancelled dialog, but the batch is
								// terminated with CertificateNotFound.
								batchData.RequestTermination(WebAPIDetailedResult.CertificateNotFound);
							}
							this.owner.OnCAdESSigned(cAdESSigning, signatureProperties);
							return;
						}
						signatureProperties.AddTimestamp = certDlg.UseTimeStamp;
						cAdESSigning.SetCertificate(certDlg.selectedCert);
					}
				}
				// When the batch is waiting for a substitute, the chain built from the certificate
				// just chosen is stored on the batch, or null if no certificate was set.
				if (webAPIBatchData != null && webAPIBatchData.IsWaitingForSubstituteCertificate())
				{
					Logger.Log(StringTable.GetString2(393908), Logger.Verbosity.Normal);
					SBX509.TElX509Certificate signingCertificate = cAdESSigning.SigningCertificate;
					TElMemoryCertStorage chain;
					if (signingCertificate == null)
					{
						chain = null;
					}
					else
					{
						chain = TElX509CertificateExtension.BuildChainForLocalCertificate(signingCertificate, true);
					}
					webAPIBatchData.SetSubstituteCertificateChain(chain);
				}
				if (cAdESSigning.SigningCertificate != null && cAdESSigning.SigningCertificate.IsFromNativeHSM())
				{
					// Certificates from a native HSM need a PIN, which is collected here;
					// cancelling this dialog counts as a cancelled signing.
					SealDlg sealDlg = new SealDlg(default(SealDlg.Options), Resources.Seal_Title_HSM);
					if (sealDlg.ShowDialog() != DialogResult.OK)
					{
						webAPISignData.SigLogInfo.DetailedResult = WebAPIDetailedResult.SigningCanceled;
						this.owner.OnCAdESSigned(cAdESSigning, signatureProperties);
						return;
					}
					cAdESSigning.SetHSMPIN(sealDlg.PIN);
				}
				this.owner.ShowWaitIndicator(null, false, null);
				webAPISignData.SigLogInfo.StartSigning();
				Signer.SignCAdESAsync(cAdESSigning, signatureProperties, new Action<CAdESSigning, SignatureProperties>(this.owner.OnCAdESSigned));
			}
		}
	}
}
