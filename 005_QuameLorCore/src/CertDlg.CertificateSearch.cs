/*
 * Lists certificates for the certificate dialog from several worker threads, and looks up one
 * certificate across the standard Windows certificate stores. In listCertsAsync the threads share
 * context.lastCertIndex and take indexes from it atomically. Each certificate taken from otw.certs
 * goes through suitability, code-signing, EC and eToken checks, is coloured by where it is stored,
 * and is added to otw.listView. The two search methods scan each store in storageNames_StandardUse
 * with Parallel.For and stop after the first store that gives a match; otherwise they return the
 * caller's fallback. A per-thread timer uses waitDlgPropertyLock and waitDialogShownAgain so that
 * the process list is saved only until one save succeeds.
 */
using Constants;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.Properties;
using SBWinCertStorage;
using SBX509;
using System;
using System.CodeDom;
using System.DirectoryServices;
using System.Drawing;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace QuameLor.Core
{
	public partial class CertDlg : FormWithWait
	{
		/// <summary>
		/// Bit flags that can be combined; AllowALL is 1|2|4|8|0x10 = 0x1F, which is every other
		/// member set.
		/// </summary>
		[Flags]
		public enum CertSuitabilityOptions
		{
			AllowMissingPrivateKey = 1,
			AllowFiddlerCertificates = 2,
			AllowSelfSigned = 4,
			AllowNotValid = 8,
			AllowAnyStore = 0x10,
			AllowALL = 0x1F
		}	// public enum CertSuitabilityOptions


		private delegate void asyncExecCertPropsDelegate(string name);


		/// <summary>
		/// This code is executed asynchronously in separate thread.
		/// </summary>
		private void listCertsAsync(int threadIndex,
		                            int maxFoundCertsCount,
		                            bool noStorageHighlighting,
		                            CancellationToken ct
		                           )
		{
			// Only a cancellation clears bRunning; the normal exit is the break taken once the
			// shared index reaches maxFoundCertsCount.
			var bRunning = true;

			// Start time, used only to report how many seconds the thread ran when it stops.
			var st = DateTime.Now;

			// The tick fires after 10000 ms, which is 10 seconds of enumeration.
			var timerRenewAlive = new System.Windows.Forms.Timer
			                          {
			                              Interval = 10000
			                          };
			timerRenewAlive.Tick += (s, e) => {
				                        // The timer turns itself off first, so its handler runs at
				                        // most once per thread.
				                        timerRenewAlive.Enabled = false;
				                        Logger.Log($"Restart of showCertWaitDlg #{threadIndex} after {timerRenewAlive.Interval} ms...", Logger.Verbosity.DEFAULT);
				                        // Every worker thread has its own timer, so the check and
				                        // set of the shared flag sit under one lock to keep two
				                        // ticks from both saving.
				                        lock (waitDlgPropertyLock)
				                        {
					                        // The flag is set only when the save returns a file
					                        // name, so after a failed save a later tick from
					                        // another thread can try again.
					                        if (false == waitDialogShownAgain)
					                        {
						                        string processesFileName = Util.SaveRunningProcessesList();
						                        if (null != processesFileName)
						                        {
							                        Logger.Log($"Could succesfully save processes list to file: \"{processesFileName}\" inside CertDlg.listCertsAsync#{threadIndex}.", Logger.Verbosity.DEFAULT);
							                        // don't show it more than once
							                        waitDialogShownAgain = true;
						                        }    // if (null != processesFileName)
					                        }    // if (false == waitDialogShownAgain)
				                        }    // lock (waitDlgPropertyLock)
			                        };
			timerRenewAlive.Enabled = true;

			// These are declared outside the loop and reset at the top of each pass, so values
			// from an earlier certificate are never carried into the next one.
			bool skippedByFilter = false;
			bool isOnHardware = false;
			bool isQscdOnHardware = false;
			bool isNonQscdOnHardware = false;
			bool isEToken = false;
			bool canSignDigitally = false;

			bool allVisibleAreAllowed = true;
			int certIndex = -1;
			int enumeratedCount = 0;

			while (true == bRunning)
			{
				skippedByFilter = false;
				isOnHardware = false;
				isQscdOnHardware = false;
				isNonQscdOnHardware = false;
				isEToken = false;
				canSignDigitally = false;
				allVisibleAreAllowed = true;
				// A certificate index of -1 in the exception log means the failure happened before
				// an index was claimed.
				certIndex = -1;
				try
				{
					ct.ThrowIfCancellationRequested();

					// Interlocked.Increment returns the new value, so each thread gets a different
					// index and no certificate is processed twice.
					certIndex = Interlocked.Increment( ref context.lastCertIndex );

					// For example, with maxFoundCertsCount 5 and three threads, indexes 0 to 4 are
					// processed; the threads that draw 5, 6 and 7 log and leave.
					if (certIndex >= maxFoundCertsCount)
					{
						var secSpent = DateTime.Now.Subtract(st);
						Logger.Log($"Enumeration of certs asynchroniously INTERRUPTED in thread #{threadIndex}, processed {enumeratedCount} certs for {secSpent.TotalSeconds} sec.", Logger.Verbosity.DEFAULT);
						break;
					}

					// the last running thread has also incremented it, but was not able 
					// to process cert because it's >= maxfoundCertsCount
					++enumeratedCount;

					TElX509Certificate Cert = otw.certs.get_Certificates(certIndex);

					// A null entry is logged and skipped, and the thread goes on to the next
					// index.
					if (null == Cert)
					{
						Logger.Log($"WARNING: Cert found at index {certIndex} is null!");
						continue;
					}

					// The index is recorded before filtering, so certIndexes also holds
					// certificates that the checks below reject.
					if (true == options.returnIndexes)
					{
						otw.certIndexes.Add(certIndex);
					}

					// Cert is passed by ref, so this call can replace the object used from here
					// on. skippedByFilter tells a rejection by the filters apart from other
					// rejections, and only filter rejections are counted in epexSkippedCount.
					if (false == IsSuitableCertificate(ref Cert,
					                                   context.pelderiaFilter,
					                                   context.resultFilter,
					                                   context.options.ShowValidCertificatesOnly,
					                                   context.options.CertType,
					                                   context.options.ShowSelfSignedCertificates,
					                                   out skippedByFilter)
					   )
					{
						if (true == skippedByFilter)
							Interlocked.Increment(ref context.epexSkippedCount);
						continue;
					}

					// In the code-signing-only configuration, every certificate without
					// code-signing use is dropped.
					if (CertDlgOptions.DialogConfiguration.CodeSigningCertsOnly == context.options.Configuration)
					{
						if (false == Cert.IsCodeSigning())
							continue;
					}

					// When EC listing is not allowed, an EC certificate is skipped in interactive
					// mode. In silent mode it is kept but marked, so it is shown in the
					// unavailable colour.
					if (Cert.KeyMaterial is SBPublicKeyCrypto.TElECKeyMaterial)
					{
						if (false == context.options.AllowECCertificatesListing)
						{
							if (false == context.isSilent)
							{
								Logger.Log("Skipping EC cert: \"" +
								           Cert.GetCertDisplayName(1) +
								           "\", SN:" + BitConverter.ToString(Cert.SerialNumber) +
								           " - listing is not allowed in options!"
								          );
								continue;
							}    // if (false == context.isSilent)
							else
							{
								Logger.Log("Cert: \"" +
								           Cert.GetCertDisplayName(1) +
								           "\", SN:" + BitConverter.ToString(Cert.SerialNumber) +
								           " - listing is not allowed in options, but we're in silent mode, so - allowed..."
								          );
								allVisibleAreAllowed = false;
							}    // else - if (false == context.isSilent)
						}    // if (false == options.AllowECCertificatesListing)
					}

					// An eToken certificate needs both the listing option and OpenSSL support for
					// eToken; if either is false, the same silent/interactive rule as for EC
					// applies.
					isEToken = Cert.IsFromEToken();
					if (true == isEToken)
					{
						if ((false == context.options.AllowETokenCertificatesListing) ||
						    (false == context.okeyOpenSSLCanWorkWithEToken)
						   )
						{
							if (false == context.isSilent)
							{
								Logger.Log($"Skipping cert: \"{Cert.GetCertDisplayName(1)}\", SN:{BitConverter.ToString(Cert.SerialNumber)} AllowETokenCertificatesListing = {context.options.AllowETokenCertificatesListing}, mt_OKeyDriverCanWorkWithEToken = {context.okeyOpenSSLCanWorkWithEToken}.");
								// skip this cert, but show others
								continue;
							}    // if (false == context.isSilent)
							else
							{
								Logger.Log($"Cert: \"{Cert.GetCertDisplayName(1)}\", SN:{BitConverter.ToString(Cert.SerialNumber)} AllowETokenCertificatesListing = {context.options.AllowETokenCertificatesListing}, mt_OKeyDriverCanWorkWithEToken = {context.okeyOpenSSLCanWorkWithEToken}. BUT we are silent, so - allowed...");
								allVisibleAreAllowed = false;
							}    // else - if (false == context.isSilent)
						}    // if ((false == options.AllowETokenCertificatesListing) || ...
					}    // if (true == isEToken)

					//Cancel if user wants to cancel
					ct.ThrowIfCancellationRequested();

					// Used here only for the log line below.
					canSignDigitally = TElX509CertificateExtension.CanBeUsedForDigitalSignature(Cert);

					// we could silently ignore this cert, but let's show it
					Logger.Log(string.Format("Cert: \"{0}\" ({1}), valid to: {2}, SN: {3}, private key exists: {4}, can be used for digital signature: {5}",
					                         Cert.SubjectName.CommonName,
					                         TElX509CertificateExtension.GetCertDisplayName(Cert, 2),
					                         Cert.ValidTo.ToLocalTime().ToShortDateString(),
					                         BitConverter.ToString(Cert.SerialNumber),
					                         Cert.PrivateKeyExists,
					                         canSignDigitally)
					          );

					// Defaults for a software certificate, or for any certificate when storage
					// highlighting is off: black text and an empty storage column.
					Color clrSuitableCert = Color.Black;
					string strStorageName = "";
					if (false == noStorageHighlighting)
					{
						// The non-short-circuit | always calls IsFromNativeHSM, and the outcome is
						// the same as with ||. HSM and eToken certificates share one colour and
						// differ only in storage name.
						if (Cert.IsFromNativeHSM() | isEToken)
						{
							clrSuitableCert = Constants.Colors.LVI_HSM;
							strStorageName = isEToken
								                 ? Resources.CertDlg_Storage_Keychain602
								                 : Resources.CertDlg_Storage_HSM;
						}
						else
						{
							bool hardwareFlag;
							// Only other hardware certificates are split into QSCD and non-QSCD;
							// each kind updates its own shared counter atomically.
							if (Cert.IsOnHardware(out hardwareFlag))
							{
								isOnHardware = true;
								if (true == Cert.IsQualifiedOnQSCD())
								{
									clrSuitableCert = Constants.Colors.LVI_QSCD;
									Interlocked.Increment(ref context.globalCertCounter_QscdOnHW);
									isQscdOnHardware = true;
								}
								else
								{
									clrSuitableCert = Constants.Colors.LVI_NONQSCD;
									Interlocked.Increment(ref context.globalCertCounter_NonQscdOnHW);
									isNonQscdOnHardware = true;
								}
							}    // if (Cert.IsOnHardware())
						}    // else - if (Cert.IsFromNativeHSM() | isEToken)
					}    // if (false == noStorageHighlighting)

					// This name is used only in the log; every certificate that is not from an
					// eToken is logged as "hardware", software ones included.
					string uiStorageName = isEToken
						                       ? "Keychain"
						                       : "hardware";

					Logger.Log(string.Format("Cert SN: {0} - on hardware: {1}, QSCD: {2}, non-QSCD: {3}, storage: {4}",
					                         Util.BytesToHex(Cert.SerialNumber, true, false),
					                         isOnHardware,
					                         isQscdOnHardware,
					                         isNonQscdOnHardware,
					                         uiStorageName
					                        )
					          );

					if (true == isEToken)
					{
						Logger.Log("eToken cert subject: \"" +
						           Cert.SubjectName.CommonName +
						           "\", issuer: \"" +
						           Cert.IssuerName.CommonName +
						           "\", crypto provider: " +
						           Util.StringValueOrNullStr(Cert.GetCryptoProviderName())
						          );
					}

					//Cancel if user wants to cancel
					ct.ThrowIfCancellationRequested();

					// The item keeps its storage colour unless it was allowed only because the
					// dialog is silent; in that case it gets LVI_UNAVAILABLE.
					var lvi = Cert.ToListViewItem(strStorageName);
					lvi.ForeColor = allVisibleAreAllowed
						                ? clrSuitableCert
						                : Constants.Colors.LVI_UNAVAILABLE;
					// Tag holds the certificate object so a selected row can be traced back to it.
					lvi.Tag = Cert;
					otw.listView.Items.Add(lvi);
					// mark it selected
					if (false == string.IsNullOrWhiteSpace(context.options.PreselectedCertificateID))
					{
						// Preselection compares the option with the certificate ID using plain
						// string Equals, which is case-sensitive.
						if (context.options.PreselectedCertificateID.Equals(Cert.CreateCertificateID()))
						{
							lvi.Selected = true;
						}
					}    // if (false == string.IsNullOrWhiteSpace(options.PreselectedCertificateID))
				}
				catch (Exception ex)
				{
					// Cancellation ends this thread's loop. Any other exception is logged with the
					// index, and the thread goes on to claim the next index.
					if (ex is OperationCanceledException)
					{
						Logger.Log(string.Format("Enumeration of certs in thread #{0} was canceled.", threadIndex));
						bRunning = false;
					}
					else
					{
						Logger.Log(string.Format("Exception while enumerating cert #{0}: {1}", certIndex, ex));
					}
				}    // catch
			}    // while (true == bRunning)

			// Stops the timer so no tick fires after enumeration ends.
			timerRenewAlive.Enabled = false;
		}    // private void listCertsAsync(...)


		/// <summary>
		/// Finds the certificate whose CreateCertificateID matches requestedCertID, ignoring case,
		/// checking only certificates that pass IsSuitableCertificate as valid and of any type,
		/// with self-signed allowed and no extra filters.
		/// </summary>
		private TElX509Certificate SearchSertStoreSB_CAPI(string requestedCertID, TElX509Certificate fallbackCert)
		{
			Logger.Log($"Starting search in cert stores for cert ID: \"{requestedCertID}\"...");
			// The entry reference lets the loop tell a new match from the fallback it was given.
			var initialFallbackCert = fallbackCert;

			foreach (var storeName in storageNames_StandardUse)
			{
				Logger.Log($"Trying to open CAPI cert store: \"{storeName}\", ...");

				// A new storage object is used for each store and closed in finally, even if Open
				// or the scan throws.
				var Storage = new TElWinCertStorage(null);
				bool skippedByFilter = false;

				try
				{
					Storage.SystemStore = false;
					Storage.Open(storeName);
					var totalCerts = Storage.Count;

					// loopState.Stop prevents new iterations from starting, but iterations already
					// running may finish; if two of them match, the last one to write fallbackCert
					// wins.
					Parallel.For(0,
					             totalCerts,
					             (i, loopState) => {
						             TElX509Certificate Cert = Storage.get_Certificates(i);
						             if (null != Cert)
						             {
							             if (false == IsSuitableCertificate(ref Cert,
							                                                null,// PELDERIA filters
							                                                null,// resultFilter,
							                                                true,
							                                                CertDlgOptions.CertificateType.All,
							                                                true,
							                                                out skippedByFilter))
							             {
								             // Returning from the lambda skips only this
								             // certificate.
								             return;
							             }

							             var certID = Cert.CreateCertificateID();

							             if (certID.Equals(requestedCertID, StringComparison.OrdinalIgnoreCase))
							             {
								             Logger.Log("Successfully found a certificate with Cert ID: \"" + requestedCertID + "\", subject: \"" + Cert.SubjectName.CommonName + "\"...");
								             fallbackCert = Cert;
								             loopState.Stop();
							             }
						             }
					             }
					            );
				}
				catch (Exception ex)
				{
					// A store that cannot be opened or read is logged, and the search goes on to
					// the next store.
					Logger.Log($"Exception while accessing cert store: \"{storeName}\": {ex}.");
				}
				finally
				{
					// The check below counts a match only when fallbackCert now refers to a
					// different object than it did on entry; otherwise a non-null fallback would
					// end the search after the first store.
					Storage.Close();
				}

				// break-outer condition
				if ((null != fallbackCert) && !ReferenceEquals(fallbackCert, initialFallbackCert))
					break;
			}	// foreach (storeName)

			// Returns the match, or, when no store matched, the fallback exactly as passed in,
			// which may be null.
			return fallbackCert;
		}	// private TElX509Certificate SearchSertStoreSB_CAPI()


		/// <summary>
		/// Matches on the serial number as a hex string, ignoring case. Unlike the ID search, it
		/// applies no suitability check.
		/// </summary>
		private TElX509Certificate SearchSertStoreBySerialNumber(string reqSerialNumStrID, TElX509Certificate fallbackCert)
		{
			// One storage object is reused for every store. There is no try/finally here, so an
			// exception from Open or the scan leaves this method.
			var Storage = new TElWinCertStorage(null);
			Storage.SystemStore = false;
			var initialFallbackCert = fallbackCert;

			foreach (var storeName in storageNames_StandardUse)
			{
				// The store is reopened by name on each pass, after it was closed at the end of
				// the previous pass.
				Storage.Open(storeName);
				var totalCerts = Storage.Count;

				Parallel.For(0,
				             totalCerts,
				             (i, loopState) => {
					             TElX509Certificate Cert = Storage.get_Certificates(i);
					             if ((null != Cert) &&
					                 reqSerialNumStrID.Equals(
					                                          Cert.GetSerialNumberAsHexString(false),
					                                          StringComparison.OrdinalIgnoreCase
					                                         )
					                )
					             {
						             Logger.Log("Successfully found a certificate by serial number, subject: \"" + Cert.SubjectName.CommonName + "\", issuer: " + Cert.IssuerName.CommonName);
						             fallbackCert = Cert;
						             loopState.Stop();
					             }
				             }
				            );

				Storage.Close();

				// The break condition works as in the ID search: it stops only once a new object
				// has replaced the entry fallback.
				if ((null != fallbackCert) && !ReferenceEquals(fallbackCert, initialFallbackCert))	// break-outer
					break;
			}	// foreach (storage)

			return fallbackCert;
		}	// private TElX509Certificate SearchSertStoreBySerialNumber()

		#region Wait_UI
		/// <summary>
		/// One lock object per dialog, shared by the timers of all enumeration threads.
		/// </summary>
		private object waitDlgPropertyLock = new object();
		/// <summary>
		/// Stays false until a process-list save succeeds, then stays true.
		/// </summary>
		private bool waitDialogShownAgain;
		#endregion	// Wait_UI

	}	// public partial class CertDlg : FormWithWait
}	// namespace QuameLor.Core
