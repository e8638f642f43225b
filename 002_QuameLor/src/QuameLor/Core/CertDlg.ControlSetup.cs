/*
 * Sets up the certificate dialog's controls from Options, registry settings, the signing profile
 * and web signer data. AlignReasonControls is the event handler that starts it: it calls
 * UpdateTimeStampCheckBox to set visibility, enabled and checked states across the form, then
 * lines up the reason and locality controls and refreshes the certificate list.
 * UpdateTimeStampCheckBox ends with FitListHeight, which shrinks the options panel to its visible
 * content and gives the freed height to the list. OnCertificateSelectionChanged enables the select
 * button for a single selection and applies queued pending states once.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Logging;

using System;
using System.Windows.Forms;

namespace QuameLor.Core {
  public partial class CertDlg : FormWithWait {

    //
    // Finish geometry and controls setup
    //
    private void UpdateTimeStampCheckBox() {
      // Despite its name, this method adjusts most of the dialog. FitListHeight runs at its end
      // and measures the visibility set here, so any new visibility change must come before that
      // call.
      Logger.DebugLog("Adjusting visuals... ");
      timeStampCheckBox.Visible = Options.TimeStampCheckbox.Visible;
      // Checked if option is checked and TSA list is non-empty
      //
      if (HasTimestampUrl) {
        // With a timestamp URL, only web signer data decides. If WAPIData is not WebAPISignData,
        // Enabled and Checked keep their current values.
        WebAPISignData waSData = Common.WAPIData as WebAPISignData;
        if (waSData != null) {
          if (waSData.TimeStampRequired) {
            Logger.Log("Web signer requires timestamp - TSA is checked and unable to change.", Logger.Verbosity.DEFAULT);
            timeStampCheckBox.Enabled = false;
            timeStampCheckBox.Checked = true;
          } else {
            Logger.Log("Using appSettings and checking TSA checkbox based on the appsettings value for the web signer..", Logger.Verbosity.DEFAULT);
            // Enabled and Checked both take TimeStampAllowed, so a disallowed timestamp is both
            // unchecked and locked.
            timeStampCheckBox.Enabled = timeStampCheckBox.Checked = waSData.TimeStampAllowed;
          }
        }
      } else {

        if (isReadOnlyMode) {
          timeStampCheckBox.Enabled = false;
        } else {
          // Enabling needs the registry permission, the option, and either a default TSA URL or a
          // login-free user. Read-only mode disables the checkbox regardless.
          bool addTimeStamps = RegistrySettings.DocumentSignatures.AddTimeStampsEnabled
                               && Options.TimeStampCheckbox.Enabled
                               && (!string.IsNullOrEmpty(Common.DefaultTSA?.Url) || Common.UserData?.Type == CurrentUserData.LoginType.LoginFree);

          timeStampCheckBox.Enabled = addTimeStamps;
        }

        // A missing callback counts as a valid subscription through ?? true. Its arguments,
        // Common.UserData included, are only evaluated when the callback is set.
        if (Callbacks.OnCheckValidSubscription?.Invoke(Common.UserData.SignerSubscriptionMode, false, null) ?? true) {
          if (Util.IsWSEnabledForCurrentAccount()) {
            // Every condition must hold: the profile is absent or asks for a timestamp, plus the
            // registry default, AddTimeStampByDefault, a TSA URL and the option's Checked. If the
            // account check fails, Checked is left as it was.
            timeStampCheckBox.Checked = (signingProfile == null || signingProfile.AddTimeStamp)
                             && RegistrySettings.DocumentSignatures.AddTimeStamps
                             && AddTimeStampByDefault
                             && !string.IsNullOrEmpty(Common.DefaultTSA?.Url)
                             && Options.TimeStampCheckbox.Checked;
          }
        }
      }

      // These are log messages only; no control state changes here.
      if (!Options.TimeStampCheckbox.Enabled) {
        Logger.Log("Time stamp is not enabled for this account or because of SignerSubscriptionMode property", Logger.Verbosity.DEFAULT);
      } else {
        if (string.IsNullOrEmpty(Common.DefaultTSA?.Url)) {
          Logger.Log("Time stamp is not enabled because there are not available TSA.", Logger.Verbosity.DEFAULT);
        }
      }
      importButton.Visible = Options.ShowImportButton;
      refreshButton.Visible = Options.ShowRefreshButton;

      timeStampPanel.Visible = timeStampCheckBox.Visible;
      bottomFlowPanel.Visible = importButton.Visible || refreshButton.Visible;
      // Widths of hidden buttons, margins included, are given back to certTypeInfoPanel.
      if (!Options.ShowImportButton) certTypeInfoPanel.Width += importButton.Width + importButton.Margin.Left + importButton.Margin.Right;
      if (!Options.ShowRefreshButton) certTypeInfoPanel.Width += refreshButton.Width + refreshButton.Margin.Left + refreshButton.Margin.Right;

      // The label text depends on the certificate type and on whether native HSM listing is
      // allowed. With All the text is untouched, because the panel is hidden below.
      if (Options.CertType != CertDlgOptions.CertificateType.All) {
        if (Options.CertType == CertDlgOptions.CertificateType.Public)
          certTypeInfoLabel.Text = Options.AllowNativeHSMCertificatesListing ? Properties.Resources.CertDlg_PublicOnly : Properties.Resources.CertDlg_PublicOnly_NoHSM;
        else if (Options.CertType == CertDlgOptions.CertificateType.QualifiedSigning)
          certTypeInfoLabel.Text = Options.AllowNativeHSMCertificatesListing ? Properties.Resources.CertDlg_QualifiedSigningOnly : Properties.Resources.CertDlg_QualifiedSigningOnly_NoHSM;
        else if (Options.CertType == CertDlgOptions.CertificateType.QualifiedSeal)
          certTypeInfoLabel.Text = Options.AllowNativeHSMCertificatesListing ? Properties.Resources.CertDlg_QualifiedSealsOnly : Properties.Resources.CertDlg_QualifiedSealsOnly_NoHSM;
        else
          certTypeInfoLabel.Text = Options.AllowNativeHSMCertificatesListing ? Properties.Resources.CertDlg_OnlySomeCertTypesShown : Properties.Resources.CertDlg_OnlySomeCertTypesShown_NoHSM;
      }
      // The hint is positioned after the label text is set, so it uses the label's current width
      // plus 5 px.
      hintLabel.Left = certTypeInfoLabel.Left + certTypeInfoLabel.Width + 5;

      certTypeInfoPanel.Visible = Options.CertType != CertDlgOptions.CertificateType.All;
      // The menu item is the inverse of the info panel: it is shown only when all types are
      // listed.
      certTypeMenuItem.Visible = (Options.CertType == CertDlgOptions.CertificateType.All);

      // With a signing profile, the locality text from Options does not overwrite the profile's.
      if (signingProfile == null) {
        localityTextBox.Text = Options.Locality.Text;
      }

      localityPanel.Visible = Options.Locality.Visible;
      localityPanel.Enabled = Options.Locality.Enabled;
      reasonComboBox.Enabled = Options.ReasonCombo.Enabled;
      reasonLabel.Visible = reasonComboBox.Visible = Options.ReasonCombo.Visible;
      // The panel hosts both reason and locality, so it stays visible if either is.
      reasonPanel.Visible = Options.ReasonCombo.Visible || Options.Locality.Visible;

      selectButton.Visible = Options.ShowSelectButton;

      if (Options.VisualSignatureMode) {
        visualSignaturePanel.Visible = true;

        UpdateVisualPreview();

        // && binds tighter than ||. The checkbox is enabled for ChooseCert with the registry flag,
        // or for SigningProfile, and in either case only when not read-only.
        visualizationCheckBox.Enabled =
          (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCert && RegistrySettings.UI.CertDlgVisualCheckBoxEnabled
           || Options.Configuration == CertDlgOptions.DialogConfiguration.SigningProfile)
          && !isReadOnlyMode;

        addTextCheckBox.Visible = Options.ShowAddTextCheckbox;
        editTextButton.Visible = Options.ShowEditTextCheckbox;

        // Profile values take precedence. iconPictureBox.Enabled is only set when there is no
        // profile, but the cursor reset below applies in both cases.
        if (signingProfile != null) {
          visualizationCheckBox.Checked = signingProfile.Visualize;
          addTextCheckBox.Checked = signingProfile.UseText;
        } else {
          iconPictureBox.Enabled = Options.AllowImageChange;
          if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCert)
            visualizationCheckBox.Checked = RegistrySettings.UI.CertDlgVisualCheckBoxChecked;
        }

        if (!Options.AllowImageChange)
          iconPictureBox.Cursor = Cursors.Default;
      } else {
        visualSignaturePanel.Visible = false;
      }

      // A preset reason switches the combo to the editable DropDown style so any text can show.
      // Otherwise, without a profile, the first item is selected and ReasonComboDefaulted is
      // flagged.
      if (Options.ReasonCombo.PresetText != null) {
        reasonComboBox.DropDownStyle = ComboBoxStyle.DropDown;
        reasonComboBox.Text = Options.ReasonCombo.PresetText;
      } else if (signingProfile == null) {
        ReasonComboDefaulted = true;
        reasonComboBox.SelectedIndex = 0;
      }

      if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCert) {
        selectButton.Text = Properties.Resources.BtnOK;
        dismissButton.Text = Properties.Resources.BtnDismiss;
      }

      if (previewBytes != null) {
        // Null and empty bytes both leave previewButton's visibility unchanged.
        if (previewBytes.Length != 0) {
          // The preview bytes go to the debug log as Base64.
          Logger.DebugLog("Detecting appmark " + Convert.ToBase64String(previewBytes));
          previewButton.Visible = true;
        }
      }

      FitListHeight();
      Logger.DebugLog("Adjusting visuals done.");
    }

    private void FitListHeight() {
      if (bottomFlowPanel.Visible) {
        // set maring of lower panel to the lowest visible panel
        Panel[] panels = new Panel[] {
          visualSignaturePanel,
          reasonPanel,
          dialogButtonsPanel
        };
        foreach (Panel panel in panels) {
          if (panel.Visible) {
            // Only the first visible panel, in the order visualSignaturePanel, reasonPanel,
            // dialogButtonsPanel, gets the extra top margin. The loop stops there even when no
            // margin is added.
            int panelBottom = optionsFlowPanel.Top + panel.Bottom;
            // Example: bottomFlowPanel Top 400 and Height 30 give 430. optionsFlowPanel.Top 300
            // plus panel.Bottom 100 gives 400. The 30 px difference is added to the panel's top
            // margin so its bottom lines up with bottomFlowPanel.
            int bottomDiff = bottomFlowPanel.Top + bottomFlowPanel.Height - panelBottom;
            if (bottomDiff > 0) {
              panel.Margin = new Padding(panel.Margin.Left, panel.Margin.Top + bottomDiff, panel.Margin.Right, panel.Margin.Bottom);
            }
            break;
          }
        }
      }

      int newFormPanelHeight = 0;
      foreach (Control c in optionsFlowPanel.Controls) {
        newFormPanelHeight += c.Visible ? c.Height + c.Margin.Top + c.Margin.Bottom : 0;
      }
      // The list absorbs the height that optionsFlowPanel gives up; e.g. a 200 px panel whose
      // visible controls and margins sum to 150 px shrinks to 150 and the list grows by 50. Hidden
      // controls count as zero.
      certListView.Height += optionsFlowPanel.Height - newFormPanelHeight;
      optionsFlowPanel.Height = newFormPanelHeight;

      if (bottomFlowPanel.Visible) {
        // After the list height changes, the bottom panel is moved to 5 px below the list.
        bottomFlowPanel.Top = certListView.Top + certListView.Height + 5;
      }
    }

    /// <summary>
    /// The order matters: visuals are updated first, then the reason controls are laid out against
    /// the final button positions, then the list is refreshed.
    /// </summary>
    private void AlignReasonControls(object sender, EventArgs e) {
      if (Options != null)
        Logger.Log($"Dialog type is {Options.Configuration}", Logger.Verbosity.DEFAULT);

      UpdateTimeStampCheckBox();
      var w = dismissButton.Right;
      reasonComboBox.Left = reasonLabel.Left + reasonLabel.Width + 20;
      // Example: dismissButton.Right 500 with the label at Left 10 and Width 60 gives combo Left
      // 90 and Width 412, so its right edge lands at 502.
      reasonComboBox.Width = w - reasonComboBox.Left + 2;
      // The locality box sits 3 px left of the combo.
      localityTextBox.Left = reasonComboBox.Left - 3;

      RefreshCertificateList(sender, e);
    }

    //
    // Handle enabled state of ok button on selection in the list view change
    //
    private void OnCertificateSelectionChanged(object sender, EventArgs e) {
      // Exactly one selected item is required. A null SelectedIndices gives false.
      selectButton.Enabled =
        certListView.SelectedIndices != null
        && certListView.SelectedIndices.Count == 1;

      if (certListView.SelectedItems.Count > 0) {
        var cert = certListView.SelectedItems[0]?.Tag;
        // An item without a Tag returns early, and pending states stay queued for a later
        // selection.
        if (cert == null) return;

        // Pending values are applied on the first selection of a tagged item, then cleared so
        // later selections don't reapply them over user changes.
        if (pendingCheckBoxOptions != null) {
          visualizationCheckBox.SetConf(pendingCheckBoxOptions);
          pendingCheckBoxOptions = null;
        }

        if (pendingReasonEnabled.HasValue) {
          reasonComboBox.Enabled = pendingReasonEnabled.Value;
          pendingReasonEnabled = null;
        }

        if (pendingLocalityEnabled.HasValue) {
          localityPanel.Enabled = pendingLocalityEnabled.Value;
          pendingLocalityEnabled = null;
        }
      }
    }
  }
}
