/*
 * Holds the settings that shape the certificate-selection dialog and sorts its certificate list.
 * The settings cover which buttons and sub-controls appear, which certificate sources are listed,
 * and whether visual signatures apply. The constructor builds the three control-option objects and
 * then calls SetConfiguration. SetConfiguration resets a baseline of flags and overrides some of
 * them for the chosen configuration. SetTimeStampCheckBox can then adjust the timestamp checkbox
 * from web API parameters, and Log records the active restrictions. A private list sorter orders
 * dialog rows, comparing columns 2 and 3 as dates and every other column as text.
 */
using System;
using System.Collections.Concurrent;
using System.DirectoryServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using QuameLor.Core.BrowserExtensions;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Forms;
using QuameLor.Core.ImageMatching;
using QuameLor.Core.Misc;
using QuameLor.Core.PDF;
using QuameLor.Core.Properties;
using QuameLor.Core.Settings;
using Microsoft.Win32;
using SBConstants;
using SBCrt;
using SBPDF;
using SBPKCS11Base;
using SBPublicKeyCrypto;
using SBStrUtils;
using SBUtils;
using SBX509;
using Dalvavia.Msg;
using Dalvavia.Utils.Cryptography;
using SBTSPCommon;

namespace QuameLor.Core
{
	public partial class CertDlg : FormWithWait
	{
		public class CertDlgOptions
		{
			public enum CertificateType
			{
				All,
				Public,
				QualifiedSigning,
				QualifiedSeal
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



			/// <summary>
			/// The sub-option objects must be created before SetConfiguration runs, because most of
			/// its branches write to them and would throw on null references.
			/// </summary>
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
			/// Builds the flag set from the two display flags. With the baseline values
			/// (self-signed shown, valid only), the result is just AllowSelfSigned. If valid-only
			/// is off as well, AllowNotValid is added.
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
			/// Only the flags assigned here are reset on each call. CertType, SelectButtonText,
			/// CompareSigningCertKeyLengthWithRegistry, the add/edit text flags and the sub-control
			/// options keep whatever an earlier call or the caller set.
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
				// Five configurations turn on visual signatures, and the image preview follows
				// that choice. ChooseCertWithImage is the only chooser variant among them.
				VisualSignatureMode = (Configuration == DialogConfiguration.Default || Configuration == DialogConfiguration.ChooseCertWithImage || Configuration == DialogConfiguration.PDFVisual || Configuration == DialogConfiguration.PDFVisualWebAPI || Configuration == DialogConfiguration.SigningProfile);
				ShowVisualImagePreview = VisualSignatureMode;
				AllowImageChange = true;
				AllowShowAll = true;
				TimeStampRequired = false;
				// Office signing shows the reason combo as enabled and drops Bluetooth and
				// elliptic curve certificates from the list.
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
						// The chained assignment sets Checked to false first and then Visible, so
						// the timestamp box is both hidden and unchecked.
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
								// Without loaded registry settings, the visible timestamp box
								// starts unchecked.
								TimeStampCheckbox.Checked = Common.RegSettings != null ? Common.RegSettings.AddTimeStamps : false;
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
									// Authentication mode lists only public certificates and skips
									// the key-length comparison with the registry.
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
										// The text checkboxes are hidden only in the KB special
										// mode. No other flag changes from the baseline here.
										ShowAddTextCheckbox = (Common.SpecMode != SpecialMode.KB);
										ShowEditTextCheckbox = (Common.SpecMode != SpecialMode.KB);
									}
									else if(Configuration == DialogConfiguration.CodeSigningCertsOnly)
									{
										TimeStampCheckbox.Visible = false;
										ReasonCombo.Visible = false;
										Locality.Visible = false;
										AllowBluetoothCertificatesListing = false;
										AllowETokenCertificatesListing = AllowNativeHSMCertificatesListing = false;
										ShowImportButton = true;
										ShowPreviewButton = false;
										CompareSigningCertKeyLengthWithRegistry = false;
										SelectButtonText = Resources.BtnApply;
									}
									else
									{
										// Default, DefaultWithoutVisualization, PDFVisual and
										// PDFVisualWebAPI land here. The timestamp box is forced
										// unchecked only when the account check fails. Otherwise
										// it keeps its prior state, which is checked right after
										// construction.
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
			/// A null argument leaves the checkbox untouched. When timestamps are required, the box
			/// is locked checked. Otherwise Allowed drives both states: Allowed false gives a box
			/// that is unchecked and disabled.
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
			/// Writes only the restrictions that are active. CertificateType.All logs nothing about
			/// type, and the native HSM and valid-certificate-type flags are not reported beyond
			/// the conditions checked here.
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
			/// Every control starts visible and enabled until a configuration hides or disables it.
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
					// Checkboxes start checked, so configurations that do not touch Checked leave
					// the timestamp box ticked.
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
		/// Starts on column 0 with no sort order. The comparison below treats that state as
		/// ascending.
		/// </summary>
		private class CBCertificateListSorter : ListSorter
		{
			public CBCertificateListSorter() : base(0, SortOrder.None, false) { }

			protected override int CompareValuesInColumn(ListViewItem lvi1, ListViewItem lvi2, int column)
			{
				// A missing row compares equal, so its position is left unchanged by this
				// comparison.
				if(lvi1 == null || lvi2 == null)
					return 0;
				int rc;
				switch(column)
				{
					case 2:
					// A date that cannot be parsed becomes DateTime.MinValue, because TryParse
					// writes the default value on failure. Such rows sort before every real date
					// in ascending order.
					case 3: //compare certs by date
						DateTime date1, date2;
						date1 = date2 = DateTime.MinValue;
						DateTime.TryParse(lvi1.SubItems[column].Text, out date1);
						DateTime.TryParse(lvi2.SubItems[column].Text, out date2);
						rc = date1.CompareTo(date2);
						break;
					default:
						rc = CompareStrings(lvi1.SubItems[column].Text, lvi2.SubItems[column].Text);
						break;
				}
				// SortOrder.None keeps the natural ascending result, Descending negates it, and
				// any other value makes all rows equal.
				if(OrderOfSort == SortOrder.Ascending || OrderOfSort == SortOrder.None) // natural order
					return rc;
				else if(OrderOfSort == SortOrder.Descending)
					return -rc;
				else
					return 0;
			}
		}
	}

}
