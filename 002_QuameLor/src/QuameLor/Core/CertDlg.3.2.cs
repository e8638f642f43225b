/*
 * Builds the rows of the certificate dialog's list view on a background worker. It reads
 * certificates from the Windows store and, when enabled, from a Bluetooth PKI Signer device
 * reached through the Callbacks delegates. Both DoWork handlers reset the shared counters
 * filteredCount, qscdCount and nonQscdCount, and replace the winCertStorage field. They then
 * filter each entry, colour it by where its key lives and preselect the one matching
 * profileCertificateHash. The finished rows go back through e.Result. certLoader_DoWork walks the
 * store in order and returns an ArrayList, while resultLoader_DoWork walks it with Parallel.For,
 * reports progress and returns a ConcurrentBag of ListViewItem.
 */
using QuameLor.Core;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Bluetooth.Responses;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.Properties;
using SBCustomCertStorage;
using SBWinCertStorage;
using SBX509;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
namespace QuameLor.Core
{
  public partial class CertDlg : FormWithWait
  {
    /// <summary>
    /// Sequential loader: one pass over the Windows store, then an optional Bluetooth pass. Every
    /// accepted row goes into the same ArrayList.
    /// </summary>
    [Obsolete]
    private void certLoader_DoWork(
      object sender,
      DoWorkEventArgs e)
    {
      ArrayList result = new ArrayList();
      // Resetting here keeps a repeated run of the worker from adding onto the previous run's
      // totals.
      this.filteredCount = 0;
      this.qscdCount = this.nonQscdCount = 0;
      // The new storage replaces the field, so later code that reads winCertStorage sees this
      // snapshot.
      this.winCertStorage = this.CreateWinCertStorage(true, true, true);
      Logger.Log("Found " + (object) this.winCertStorage.Count + " certificates in Windows store. ShowValidCertificatesOnly=" + (this.Options.ShowValidCertificatesOnly ? "true" : ""), Logger.Verbosity.DEFAULT);
      if (this.winCertStorage.Count > 0)
      {
        TElX509Certificate certificate = (TElX509Certificate) null;
        bool invalidCert = false;
        for (int index = 0; index < this.winCertStorage.Count; ++index)
        {
          try
          {
            certificate = this.winCertStorage.get_Certificates(index);
            // A null slot is only logged. It adds no row and is not counted in filteredCount.
            if (certificate == null)
            {
              Logger.Log("Unable to get cert at index " + (object) index + " - could be a token-based cert, just allow it", Logger.Verbosity.DEFAULT);
            }
            else
            {
              bool forQSCDcert = false;
              bool onHardware = false;
              // The certificate is passed by ref, so the checked instance may replace it. A
              // rejection raises filteredCount only when invalidCert comes back true; other
              // rejections leave the count unchanged.
              if (!this.IsSuitableCertificate(ref certificate, this.pelderiaFilter, this.webApiFilter, this.Options.ShowValidCertificatesOnly, this.Options.CertType, this.Options.ShowSelfSignedCertificates, out invalidCert))
              {
                if (invalidCert)
                  ++this.filteredCount;
              }
              else
              {
                // Six columns, with the last left blank. Tag carries the certificate object so the
                // selected row can be turned back into the certificate.
                ListViewItem listViewItem = new ListViewItem(new string[6]
                {
                  certificate.GetCertDisplayName(1, true),
                  certificate.GetCertDisplayName(2, false),
                  certificate.ValidFrom.ToLocalTime().ToShortDateString(),
                  certificate.ValidTo.ToLocalTime().ToShortDateString(),
                  certificate.GetFriendlyName(),
                  ""
                })
                {
                  Tag = ((object) certificate)
                };
                result.Add((object) listViewItem);
                // The QSCD test runs first and the hardware test sits in an else-if. A certificate
                // that passes both is coloured and counted as QSCD only.
                if (certificate.IsQualifiedOnQSCD(out string _))
                {
                  listViewItem.ForeColor = Constants.Colors.LVI_QSCD;
                  ++this.qscdCount;
                  forQSCDcert = true;
                }
                else if (certificate.IsOnHardware(out bool _))
                {
                  listViewItem.ForeColor = Constants.Colors.LVI_NONQSCD;
                  ++this.nonQscdCount;
                  onHardware = true;
                }
                bool isDigitalSignature = false;
                if (certificate.Extensions != null && certificate.Extensions.KeyUsage != null)
                  isDigitalSignature = certificate.Extensions.KeyUsage.DigitalSignature;
                Logger.Log("Certificate: '" + certificate.SubjectName.CommonName + "', Issuer: '" + certificate.GetCertDisplayName(2, false) + "', Valid to: " + certificate.ValidTo.ToLocalTime().ToShortDateString() + ", PrivateKey: " + certificate.PrivateKeyExists.ToString() + ", DigitalSignature: " + isDigitalSignature.ToString() + ", ForSCD=" + forQSCDcert.ToString() + ", OnHardware=" + onHardware.ToString(), Logger.Verbosity.DEFAULT);
                // Preselects the row whose computed certificate ID equals the stored profile hash.
                // An empty or whitespace hash selects nothing.
                if (!string.IsNullOrWhiteSpace(this.profileCertificateHash) && this.profileCertificateHash.Equals(certificate.CreateCertificateID()))
                  listViewItem.Selected = true;
              }
            }
          }
          catch (Exception ex)
          {
            // A failure on one index is logged and the loop moves on to the next index.
            Logger.Log("Unable to get cert from Windows store. " + ex.ToString(), Logger.Verbosity.DEFAULT);
          }
        }
      }
      // The pattern match skips the Bluetooth pass when the callback is null or returns another
      // response type. No result code is checked here.
      if (this.Options.AllowBluetoothCertificatesListing && Callbacks.OnBTGetCertList != null && Callbacks.OnBTGetCertList() is BTGetCertListResponse certListResponse)
      {
        // Stays empty when the device returns no certificates, so the name is only fetched when
        // there is something to label.
        string deviceName = "";
        if (certListResponse.certList != null && certListResponse.certList.Count > 0)
        {
          deviceName = Callbacks.OnBTGetDeviceName == null ? "" : Callbacks.OnBTGetDeviceName();
          Logger.Log("Found " + (object) certListResponse.certList.Count + " certificates on PKI Signer device: '" + deviceName + "'", Logger.Verbosity.DEFAULT);
        }
        if (certListResponse.certList != null)
        {
          using (List<BTCertificateInfo>.Enumerator enumerator = certListResponse.certList.GetEnumerator())
          {
            while (enumerator.MoveNext())
            {
              BTCertificateInfo current = enumerator.Current;
              // A null filter accepts every device certificate. Each rejected one adds to
              // filteredCount.
              if (this.pelderiaFilter == null || this.pelderiaFilter.Resolve(current))
              {
                current.DeviceName = deviceName;
                result.Add((object) current.ToListViewItem());
                Logger.Log("Certificate: '" + current.SubjectCN + "', Issuer: '" + current.IssuerCN + "', Valid to: " + current.ValidTo.ToShortDateString() + ", Alias: " + current.Alias, Logger.Verbosity.DEFAULT);
              }
              else
                ++this.filteredCount;
            }
          }
        }
      }
      Logger.Log("Certs filtered.", Logger.Verbosity.DEFAULT);
      e.Result = ((object) result);
    }
    
    /// <summary>
    /// Parallel loader. ConcurrentBag collections take the rows and the progress markers added from
    /// the Parallel.For workers.
    /// </summary>
    [Obsolete]
    private void resultLoader_DoWork(object sender, DoWorkEventArgs e)
    {
      ConcurrentBag<int> delays = new ConcurrentBag<int>();
      ConcurrentBag<ListViewItem> certLVI = new ConcurrentBag<ListViewItem>();
      this.filteredCount = 0;
      this.qscdCount = this.nonQscdCount = 0;
      this.SetInitialProgressLabel(Resources.CertDlg_Resolving_Windows);
      this.winCertStorage = this.CreateWinCertStorage(true, true, true);
      Logger.Log("Found " + (object) this.winCertStorage.Count + " certificates in Windows store. ShowValidCertificatesOnly=" + (this.Options.ShowValidCertificatesOnly ? "true" : "") + ".", Logger.Verbosity.DEFAULT);
      bool isEtokenAllowed = false;
      if (Common.UserData != null)
        isEtokenAllowed = Common.WasInvokedByPELDERIA() ? Common.UserData.IsETokenAllowedForCurrentType() : Common.UserData.HasRemoteSigningAvailable();
      if (this.winCertStorage.Count > 0)
      {
        // Defaults to 0 when the registry value is missing. So the filtered-certificate PEM dump
        // stays off unless the value is above 0.
        bool isPersistingCertTempStorageEnabled = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, Constants.Registry.Names.DEBUG_PERSIST_CERTFILTEREDTEMP, (object) 0) > 0;
        Logger.Log("Storage of LogicTrust certificate filtered temp enabled: " + (isPersistingCertTempStorageEnabled ? "yes" : "no"), Logger.Verbosity.DEFAULT);
        // The flag is passed to both display-name calls and to DetectEnvironment, so one setting
        // governs every lookup below.
        bool skipCertOriginCheck = RegistrySettings.GetSkipCertOriginCheck(out bool _);
        if (skipCertOriginCheck)
          Logger.Log("Certificate origin check skipped.", Logger.Verbosity.DEFAULT);
        // Defaults to 1, so with no registry value forceBluetoothListing becomes true. The field
        // is assigned only inside this block; with an empty store it keeps its earlier value.
        int forceBt = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Names.FORCE_BT, (object) 1);
        this.forceBluetoothListing = forceBt > 0;
        try
        {
          // Invoke runs the reset on the UI thread. A failure is logged and loading continues.
          this.Invoke((MethodInvoker) (() => disInfoIcons.ResetToInit()));
        }
        catch (Exception ex)
        {
          Logger.Log("Could not reset info icons: " + ex.Message, Logger.Verbosity.DEFAULT);
        }
        // Iterations can run in any order on several threads, so progress and log lines may arrive
        // out of index order.
        Parallel.For(0, this.winCertStorage.Count, index =>
        {
          try
          {
            TElX509Certificate storeCertificate = this.winCertStorage.get_Certificates(index);
            if (storeCertificate == null)
              Logger.Log("Unable to get cert at index " + (object) index + " - could be a token-based cert, just allow it", Logger.Verbosity.DEFAULT);
            else if (!this.IsSuitableCertificate(ref storeCertificate, this.pelderiaFilter, this.webApiFilter, this.Options.ShowValidCertificatesOnly, this.Options.CertType, this.Options.ShowSelfSignedCertificates, out bool _))
            {
              delays.Add(0);
              // The label is one-based. Index 4 in a store of 10 shows "5/10".
              int num3 = index + 1;
              try
              {
                this.UpdateCertResolutionStatus(num3.ToString() + "/" + this.winCertStorage.Count.ToString(), forIndividualResolve: true);
              }
              catch (Exception ex)
              {
                Logger.Log("Could not update cert resolution status: " + ex.Message, Logger.Verbosity.DEFAULT);
              }
            }
            else
            {
              string forQSCDcertificate = "";
              string onHardwareMessage = "";
              ListViewItem listViewItem = new ListViewItem(new string[6]
              {
                storeCertificate.GetCertDisplayName(1, skipCertOriginCheck),
                storeCertificate.GetCertDisplayName(2, skipCertOriginCheck),
                storeCertificate.ValidFrom.ToLocalTime().ToShortDateString(),
                storeCertificate.ValidTo.ToLocalTime().ToShortDateString(),
                storeCertificate.GetFriendlyName(),
                ""
              })
              {
                Tag = (storeCertificate as object)
              };
              certLVI.Add(listViewItem);
              bool isSoftwareToken;
              bool isHardwareToken;
              // Reports QSCD and hardware details as text, and whether the key sits on a software
              // or hardware token.
              this.DetectEnvironment(storeCertificate, skipCertOriginCheck, "CertLoader ", out forQSCDcertificate, out onHardwareMessage, out isSoftwareToken, out isHardwareToken);
              if (!string.IsNullOrEmpty(forQSCDcertificate))
              {
                listViewItem.ForeColor = Constants.Colors.LVI_QSCD;
                ++this.qscdCount;
              }
              // This test runs after the QSCD test without an else. A QSCD certificate that is
              // also on a token ends NONQSCD-coloured and raises both counters.
              if (isSoftwareToken || isHardwareToken)
              {
                listViewItem.ForeColor = Constants.Colors.LVI_NONQSCD;
                ++this.nonQscdCount;
              }
              bool usage = false;
              if (storeCertificate.Extensions != null && storeCertificate.Extensions.KeyUsage != null)
                usage = storeCertificate.Extensions.KeyUsage.DigitalSignature;
              Logger.Log("Certificate: '" + storeCertificate.SubjectName.CommonName + "', Issuer: '" + storeCertificate.GetCertDisplayName(2, skipCertOriginCheck) + "', Valid from: " + storeCertificate.ValidFrom.ToLocalTime().ToShortDateString() + ", Valid to: " + storeCertificate.ValidTo.ToLocalTime().ToShortDateString() + ", PrivateKey: " + storeCertificate.PrivateKeyExists.ToString() + ", DigitalSignature: " + usage.ToString() + ", ForSCD=" + forQSCDcertificate + ", OnHardware=" + onHardwareMessage, Logger.Verbosity.DEFAULT);
              if (!string.IsNullOrWhiteSpace(this.profileCertificateHash))
              {
                if (this.profileCertificateHash.Equals(storeCertificate.CreateCertificateID()))
                  listViewItem.Selected = true;
              }
              delays.Add(0);
              int num4 = index + 1;
              try
              {
                this.UpdateCertResolutionStatus(num4.ToString() + "/" + this.winCertStorage.Count.ToString(), forIndividualResolve: true);
              }
              catch (Exception ex)
              {
                Logger.Log("Could not update cert resolution status: " + ex.Message, Logger.Verbosity.DEFAULT);
              }
            }
          }
          catch (Exception ex)
          {
            Logger.Log("Unable to get cert from Windows store. " + ex.ToString(), Logger.Verbosity.DEFAULT);
          }
        });
        this.WaitForCertResolve();
        // Each index that returned a certificate without an exception adds one entry to delays.
        // The dump therefore happens only when some index was null or threw.
        if (isPersistingCertTempStorageEnabled && this.winCertStorage.Count != delays.Count)
        {
          try
          {
            TElMemoryCertStorage memoryCertStorage = new TElMemoryCertStorage();
            this.winCertStorage.ExportTo((TElCustomCertStorage) memoryCertStorage);
            // Values are removed in descending order so that removing one position does not shift
            // positions still to be removed.
            foreach (int index in delays.OrderByDescending<int, int>(i => i).ToList<int>())
              memoryCertStorage.Remove(index);
            if (memoryCertStorage.Count > 0)
            {
              string str = Path.Combine(Util.GetHomeFolder(), "Certificates_Filtered_Temp.pem");
              Logger.Log("Storing " + (object) memoryCertStorage.Count + " certs to file: " + str, Logger.Verbosity.DEFAULT);
              // FileMode.Create overwrites any earlier dump in the home folder.
              using (FileStream FileStream = new FileStream(str, FileMode.Create))
              {
                if (!((TElCustomCertStorage) memoryCertStorage).SaveToStreamPEM((Stream) FileStream, ""))
                  Logger.Log("Could not store certificates to file temp.", Logger.Verbosity.DEFAULT);
              }
            }
          }
          catch (Exception ex)
          {
            Logger.Log("Error while storing certificates temp: " + ex.ToString(), Logger.Verbosity.DEFAULT);
          }
        }
      }
      // Either the registry force flag or the option starts the Bluetooth pass.
      if (this.forceBluetoothListing || this.Options.AllowBluetoothCertificatesListing)
      {
        // With no connection callback, or with the device not connected, the pass is skipped
        // silently.
        if (Callbacks.OnBTGetConnected == null || !Callbacks.OnBTGetConnected())
        {
          Logger.Log("Skipping BT certificate listing as it is not connected or on demand", Logger.Verbosity.DEFAULT);
        }
        else if (Callbacks.OnBTGetCertList != null)
        {
          Logger.Log("BT - Fetching certificate list", Logger.Verbosity.DEFAULT);
          string devname = Callbacks.OnBTGetDeviceName == null ? "" : Callbacks.OnBTGetDeviceName();
          this.SetInitialProgressLabel(devname);
          BTResponse response = Callbacks.OnBTGetCertList();
          if (response == null)
          {
            Logger.Log("BT - certificate list is null", Logger.Verbosity.DEFAULT);
            Util.InvokeMessageBox((Form) this, Resources.Error_SBT_Listing_NullResponse, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
          }
          else
          {
            Logger.Log("BT - Result code: " + (object) response.resultCode, Logger.Verbosity.DEFAULT);
            // NoCertificateFound is not treated as an error. It falls through to the list
            // handling, which adds whatever the list holds.
            if (response.resultCode != BTResultCode.Ok && response.resultCode != BTResultCode.NoCertificateFound)
            {
              Logger.Log("BT - Could not list certificates: " + (object) response.resultCode + ". " + response.PlainTextResponseData, Logger.Verbosity.DEFAULT);
              Util.InvokeMessageBox((Form) this, string.Format(Resources.Error_SBT_Listing_Detail, (object) response.resultCode.ToString()), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (response is BTGetCertListResponse certListResponse)
            {
              if (certListResponse.certList != null)
              {
                if (certListResponse.certList.Count > 0)
                  Logger.Log("BT - Found " + (object) certListResponse.certList.Count + " certificates on PKI Signer device: '" + devname + "'", Logger.Verbosity.DEFAULT);
                using (List<BTCertificateInfo>.Enumerator enumerator = certListResponse.certList.GetEnumerator())
                {
                  while (enumerator.MoveNext())
                  {
                    BTCertificateInfo current = enumerator.Current;
                    if (this.pelderiaFilter == null || this.pelderiaFilter.Resolve(current))
                    {
                      current.DeviceName = devname;
                      ListViewItem listViewItem = current.ToListViewItem();
                      // Rows listed only because of the force flag get the unavailable colour.
                      if (!this.Options.AllowBluetoothCertificatesListing)
                        listViewItem.ForeColor = Constants.Colors.LVI_UNAVAILABLE;
                      certLVI.Add(listViewItem);
                      Logger.Log("BT - Certificate: '" + current.SubjectCN + "', Issuer: '" + current.IssuerCN + "', Valid to: " + current.ValidTo.ToShortDateString() + ", Alias: " + current.Alias + ".", Logger.Verbosity.DEFAULT);
                    }
                    else
                      ++this.filteredCount;
                  }
                }
              }
            }
          }
        }
        else
        {
          Logger.Log("Error on getting bluetooth listing: No callback", Logger.Verbosity.DEFAULT);
        }
      }
      Logger.Log("Certs filtered.", Logger.Verbosity.DEFAULT);
      // The result is a ConcurrentBag of ListViewItem, unlike the ArrayList from
      // certLoader_DoWork.
      e.Result = ((object) certLVI);
    }
  }
}
