/*
 * Lists signing certificates and pending certificate requests, and reacts to certificate renewal
 * results, through BackgroundWorker handlers. Fetching certificates asks the HSM web service for
 * its certificates on a worker thread and merges them into the shared certificates list. The
 * completion handler then reports errors and closes the logger indentation that DoWork opened.
 * Pending requests are read from the renewal processor's stored list and from each logged-in
 * hardware token, merged, and then shown in requestsListView on the UI thread.
 * CreateCertificateListViewItem turns one CertificateProxy into a row and updates the form's
 * certificate counters as it goes. Each of the three completion handlers calls EndWaiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuameLor.Core;
using System.Web;
using System.Web.Services;
using QuameLor.Core.HSM;
using QuameLor.PKCS11.Tokens;
using QuameLor.Core.PS;
using System.ComponentModel;

namespace App.Signing
{
    using D = HSMCertificate;
    using H = HSMWebServiceEx;
    using J = Constants.Colors;
    using L = QuameLor.Core.Logging.Logger;
    using Logging = QuameLor.Core.Logging;
    using N = PSPendingRequest;

    public partial class CertificateManagerForm : FormWithWait
    {
        private void RefreshView()
        {
            // refreshRequestsOnly chooses between reloading only the pending-request list and
            // reloading certificates; the two paths exclude each other, so a requests-only refresh
            // leaves the certificate view unchanged.
            if (refreshRequestsOnly)
            {
                RefreshPSRequests();
                return;
            }
            RefreshCertificates();
        }

        private void RefreshCertificatesView()
        {
            // Unlike RefreshView, this ignores refreshRequestsOnly and always reloads
            // certificates.
            RefreshCertificates();
        }

        #region eventhandlers

        private void FetchCertificatesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the Indent here is matched by the Unindent in
            // FetchCertificatesWorker_RunWorkerCompleted, so one indent level stays open on every
            // exit path of this method until completion runs.
            L.Log(StringTable.GetString2(369065), Logging.Logger.Verbosity.L0_Min);
            L.Indent();

            try
            {
                string errmsg;
                // A return value of 0 means success; any other value becomes an HSMError result
                // below, together with errmsg.
                int ret = hsmService.ListCertsEx(string.Empty, null, out List<D> hsmCertificates, true, out errmsg);
                L.Log(string.Format(StringTable.GetString2(369114), ret, Util.StringValueOrNullStr(errmsg)), Logging.Logger.Verbosity.L0_Min);
                if (ret == 0)
                {
                    if (hsmCertificates != null)
                    {
                        // A null or empty list on success leaves certificates unchanged and sets
                        // no result, so the completion handler shows no message.
                        if (hsmCertificates.Count > 0)
                        {
                            List<CertificateProxy> newCertificates = new List<CertificateProxy>();
                            foreach (var curCert in hsmCertificates)
                            {
                                try
                                {
                                    // Each HSM certificate is wrapped in a proxy that keeps its
                                    // InCertStore flag.
                                    CertificateProxy cert = new CertificateProxy(curCert, curCert.InCertStore);
                                    // When the HSM certificate is also in the local store, the
                                    // first listed proxy that CompareCertificates reports as equal
                                    // is removed, so the store copy is replaced by the HSM-backed
                                    // proxy instead of appearing twice. Example: certificates
                                    // holds S1 and S2, and S2 matches; S2 is dropped and the new
                                    // proxy is added after the loop.
                                    if (curCert.InCertStore)
                                    {
                                        foreach (CertificateProxy curCert2 in certificates)
                                        {
                                            if (curCert2.CompareCertificates(cert))
                                            {
                                                bool removed = certificates.Remove(curCert2);
                                                // Leaving the foreach right after Remove is
                                                // required, because continuing to enumerate a List
                                                // after changing it throws
                                                // InvalidOperationException.
                                                break;
                                            }
                                        }
                                    }
                                    // New proxies are collected separately and appended only after
                                    // the loop, so later HSM certificates are never compared
                                    // against proxies added in this same pass.
                                    newCertificates.Add(cert);
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one certificate is logged and that certificate
                                    // is skipped; the remaining ones are still processed.
                                    L.Log("C#: CertsFetched Error: " + ex.ToString(), Logging.Logger.Verbosity.L0_Min);
                                }

                            }
                            certificates.AddRange(newCertificates);
                        }
                    }
                }
                else
                {
                    e.Result = new HSMWebServiceEx.HSMError(ret, errmsg, null);
                }
            }
            catch (Exception ex)
            {
                System.Web.Services.Protocols.SoapException soapEx;
                // A SoapException whose message contains the HTTP 401 text ends the method without
                // a result, so the completion handler shows no error dialog for it; any other
                // exception becomes an HSMError with code -1.
                if ((soapEx = ex as System.Web.Services.Protocols.SoapException) != null
                    && soapEx.Message != null
                        && soapEx.Message.Contains("The request failed with HTTP status 401: Unauthorized."))
                    return;
                
                e.Result = new HSMWebServiceEx.HSMError(-1, ex.Message, null);
            }
        }

        private void FetchCertificatesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Ends the wait state before any message box can appear.
            EndWaiting();

            // The count is logged only when the result is a certificate list; an HSMError result
            // opens the error dialog, and a null result, as in the 401 case, shows nothing.
            if (e.Result is List<D>)
            {
                L.Log(StringTable.GetString2(281908) + (e.Result as List<D>).Count.ToString() + StringTable.GetString2(369238), Logging.Logger.Verbosity.L0_Min);
            }
            else
            {
                H.HSMError error;
                if ((error = e.Result as H.HSMError) != null)
                    Util.ShowMessage(this, string.Format(ErrorMessages2.Error_HSM_FetchCerts_Detail, error.StatusMessage), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            L.Unindent();
            L.Log(StringTable.GetString2(369277), Logging.Logger.Verbosity.L0_Min);

            // dp is called only when it is non-null, after the closing log line.
            dp?.Invoke();
        }

        /// <summary>
        /// This method returns ListViewItem for given CertificateProxy.
        /// </summary>
        private ListViewItem CreateCertificateListViewItem(CertificateProxy cp)
        {

            string tokenDeviceType = string.Empty;
            var cert = cp.GetCertificate();

            if (cert is HSMCertificate)
            {
                // These counters are only ever incremented here, so a rebuild that calls this
                // method for every certificate counts each one again unless they are cleared
                // first.
                hsmCertificateCount++;
            }

            bool isInStore = cp.InCertStore;

            bool isBankID = false;

            string provider = cp.ProviderName;

            // CSP and KSP providers get a string-table label in the device-type column; any other
            // provider name goes through Util.StringOrEmpty and is shown as that result.
            if (Util.IsCSPProvider(provider))
            {
                tokenDeviceType = StringTable.GetString2(369322);
            }
            else if (Util.IsKSPProvider(provider))
            {
                tokenDeviceType = StringTable.GetString2(369329);
            }
            else
            {
                tokenDeviceType = Util.StringOrEmpty(provider);
                // isBankID can only be set in this last branch. It needs a provider that is
                // neither CSP nor KSP, an HSM certificate, and presence in the local store. Such
                // rows add a string-table suffix to the auth-mode column and increment
                // bankIdCertificateCount.
                isBankID = cert is HSMCertificate && isInStore;
                if (isBankID) bankIdCertificateCount++;
            }

            string subCN = cp.SubjectCN;
            string subO = cp.SubjectO;
            // The organization is appended to the common name between two string-table fragments
            // only when it has visible text; a whitespace-only O leaves the CN as it is.
            if (!string.IsNullOrWhiteSpace(subO))
            {
                subCN += StringTable.GetString2(3577) + subO + StringTable.GetString2(2623);
            }

            string issuer = cp.IssuerCN;
            // The issuer column falls back to the issuer organization when the issuer CN is null
            // or empty.
            if (string.IsNullOrEmpty(issuer))
                issuer = cp.IssuerO;

            // The values fill the columns in this order: subject, issuer, serial, expiry, storage,
            // auth mode (HSM certificates only, empty otherwise), in store yes/no, device type and
            // status. Tag keeps the proxy so the row leads back to it.
            ListViewItem item = new ListViewItem(
                new string[] { subCN, issuer, cp.SerialHEX, cp.NotAfter.ToString(QuameLor.Core.Properties.Resources.Format_DateTime_HM), cp.LocalizedStorageString, cert is HSMCertificate ? cp.AuthModeString + (isBankID ? StringTable.GetString2(6903) : string.Empty) : string.Empty, isInStore ? QuameLor.Core.Properties.Resources.Yes : QuameLor.Core.Properties.Resources.No, tokenDeviceType, cp.StatusString })
            {
                Tag = cp
            };

            // Colors
            if (!cp.IsValid)
            {
                // Colors come from the first matching rule, so an invalid certificate that is also
                // revoked gets only the unavailable color and increments invalidCertificateCount
                // but not revokedCertificateCount.
                invalidCertificateCount++;
                item.ForeColor = J.LVI_UNAVAILABLE;
            }
            else if (cp.Status == D.CertStatus.REVOKED)
            {
                revokedCertificateCount++;
                item.ForeColor = System.Drawing.Color.Maroon;
            }
            else if (cp.Status == D.CertStatus.DISABLED)
            {
                item.ForeColor = System.Drawing.Color.DarkOrange;
            }
            else if (cp.NotAfter.CompareTo(DateTime.Now) > 0 && cp.NotAfter.Subtract(DateTime.Now).TotalDays < 30)
            {
                // Marks certificates whose expiry lies ahead but within 30 days: with NotAfter 10
                // days ahead, 10 is below 30, so this color applies; a certificate already past
                // NotAfter gets no color from this rule.
                item.ForeColor = J.LVI_CLOSEEXPIRATION;
            }

            return item;
        }

        private void RenewalWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            EndWaiting();

            Exception ex;
            // An exception result opens a detailed dialog with the full exception text and stops.
            // A PSRenewalData result is handled by its StatusCode. Any other result type shows
            // nothing.
            if ((ex = e.Result as Exception) != null)
            {
                Util.InvokeDetailedMessage(this, string.Format(ErrorMessages2.Error_HSM_Renewal_PSRequest, ex.Message), ErrorMessages2.Error, ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error, true);
                return;
            }

            PSRenewalData psRenData;
            if ((psRenData = e.Result as PSRenewalData) != null)
            {
                // Each listed code has its own message; only 9 and 1 do more than log and show a
                // message.
                switch (psRenData.StatusCode)
                {
                    case -7:
                        L.Log(StringTable.GetString2(369501), Logging.Logger.Verbosity.L0_Min);
                        Util.ShowMessage(this, ErrorMessages2.Error_SolraLix_RenewalNotIssued, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case -8:
                        Util.ShowMessage(this, ErrorMessages2.Error_SolraLix_RenewalSaveData, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case -2:
                        L.Log(StringTable.GetString2(369415), Logging.Logger.Verbosity.L0_Min);
                        Util.ShowMessage(this, ErrorMessages2.Error_SolraLix_RenewalRequest, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case -4:
                        L.Log(StringTable.GetString2(369446), Logging.Logger.Verbosity.L0_Min);
                        Util.ShowMessage(this, ErrorMessages2.Error_SolraLix_RenewalResponse, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case 9:
                        L.Log(StringTable.GetString2(369558), Logging.Logger.Verbosity.L0_Min);
                        if (Util.ShowMessage(this, ErrorMessages2.SolraLix_Renewal_Repeat, QuameLor.Core.Properties.Resources.Request, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            L.Log(StringTable.GetString2(369597), Logging.Logger.Verbosity.L0_Min);
                            // Accepting the question sends the same PSRenewalData again with
                            // Repeat set to true; declining ends here with no further action.
                            psRenData.Repeat = true;
                            SendRenewalRequest(psRenData);
                        }
                        break;
                    case 10:
                        L.Log(StringTable.GetString2(369670), Logging.Logger.Verbosity.L0_Min);
                        Util.ShowMessage(this, ErrorMessages2.Error_SolraLix_RenewalExpired, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case 15:
                        L.Log(StringTable.GetString2(369737), Logging.Logger.Verbosity.L0_Min);
                        Util.ShowMessage(this, ErrorMessages2.Error_SolraLix_RenewalInternal, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case 23:
                        L.Log(StringTable.GetString2(369778), Logging.Logger.Verbosity.L0_Min);
                        Util.ShowMessage(this, ErrorMessages2.Error_SolraLix_Renewal_Perennial_NotAllowed, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case 1:
                        {
                            L.Log(StringTable.GetString2(369336), Logging.Logger.Verbosity.L0_Min);
                            Util.ShowMessage(this, string.Format(ErrorMessages2.Message_SolraLix_Renewal_RequestOK, psRenData.SubjectCN), QuameLor.Core.Properties.Resources.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                            // renewalRequested stays true until
                            // FetchPSRequestsWorker_RunWorkerCompleted sets it back to false.
                            renewalRequested = true;
                        }
                        break;
                    default:
                        {
                            L.Log(string.Concat(StringTable.GetString2(369895), psRenData.StatusCode, ")"), Logging.Logger.Verbosity.L0_Min);
                            // Unlisted codes show the processor's last error message, when there
                            // is one, on its own line above a line with the numeric code; for
                            // example, code 12 with an empty processor message shows only the code
                            // line.
                            string errorDetail = Util.StringOrEmpty(CertRenewalProcessor.Error.Message);
                            if (!string.IsNullOrEmpty(errorDetail))
                                errorDetail += "\n";

                            errorDetail += string.Format(StringTable.GetString2(369928), psRenData.StatusCode);
                            Util.ShowMessage(this, string.Format(ErrorMessages2.Error_SolraLix_RenewalOther, errorDetail), QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }
                }
            }

        }

        private void FetchPSRequestsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            L.Log(StringTable.GetString2(369939), Logging.Logger.Verbosity.L0_Min);

            List<N> finalpsrequests = new List<N>();

            // Stored requests come from CertRenewalProcessor; requests held on hardware tokens are
            // read below and merged with them.
            List<N> staticpsrequests = CertRenewalProcessor.GetPendingRequests(CertRenewalProcessor.PSPendingRequestType.All);

            List<N> dynamicpsrequests = new List<N>();

            try
            {
                L.Log(StringTable.GetString2(370022), Logging.Logger.Verbosity.L0_Min);
                // If anything in this try throws, the merge is abandoned and an empty list is
                // returned, because the two AddRange calls at the end are skipped.
                EnsureTokens(false);

                foreach (var currentToken in tokens)
                {
                    try
                    {
                        // Only tokens that are already logged in are queried; an error from a
                        // single token is ignored so the other tokens are still read.
                        if (!currentToken.IsTokenLoggedIn())
                            continue;

                        currentToken.SetCachePinPolicy(true);
                        currentToken.EnumerateDynamicTokenSlotInfo();

                        dynamicpsrequests.AddRange(currentToken.GetPendingRequests(CertRenewalProcessor.PSPendingRequestType.All));
                    }
                    catch (Exception)
                    {
                    }
                }

                // Walks backwards so that RemoveAt(i) only shifts elements already visited. A
                // stored hardware-token request is matched by its AdditionalData string against
                // dynamic request IDs. On a match, the dynamic request takes the stored Status and
                // the stored copy is dropped. Otherwise the stored request stays but is marked
                // unavailable for processing.
                for (int i = staticpsrequests.Count - 1; i >= 0; i--)
                {
                    N dynReq;
                    N staticReq = staticpsrequests[i];
                    if (staticReq.IsFromHWToken)
                    {
                        dynReq = null;
                        string token = staticReq.AdditionalData as string;
                        // Example: stored [A from a token with AdditionalData "x", B not from a
                        // token] and dynamic [X with ID "x"] give X the status of A, remove A, and
                        // end as [B, X]; without X, A stays with IsAvailableForProcessing false.
                        if (token != null && !string.IsNullOrEmpty(token))
                        {
                            dynReq = dynamicpsrequests.Where(cc => cc.ID.Equals(token)).FirstOrDefault();

                            if (dynReq != null)
                            {
                                dynReq.Status = staticReq.Status;
                                staticpsrequests.RemoveAt(i);
                            }
                        }

                        if (dynReq == null)
                        {
                            staticReq.IsAvailableForProcessing = false;
                        }
                    }
                }

                // Stored requests come first and token requests after; the displayed order is
                // decided later by sorting.
                finalpsrequests.AddRange(staticpsrequests);
                finalpsrequests.AddRange(dynamicpsrequests);
            }
            catch (Exception ex)
            {
                L.Log("C#: RefreshPSRequestList Error: " + ex.ToString(), Logging.Logger.Verbosity.L0_Min);
            }

            // When the method returns normally, the result is always a list, possibly empty.
            e.Result = finalpsrequests;
        }


        private void FetchPSRequestsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the request fetch; it clears renewalRequested, which a
            // successful renewal sets, and re-enables the refresh button before rebuilding the
            // list.
            renewalRequested = false;
            refreshRequestsButton.Enabled = true;
            try
            {
                int countQSCDReq = 0, countNonQSCDReq = 0;

                // The existing pendingRequests instance is reused and cleared rather than
                // replaced, so every holder of that reference sees the new contents.
                if (pendingRequests == null)
                    pendingRequests = new List<N>();
                else
                    pendingRequests.Clear();

                pendingRequests.AddRange((List<N>)e.Result);

                // The list view and the process button are enabled only when there is at least one
                // request.
                requestsListView.Enabled = processRequestButton.Enabled = pendingRequests.Count > 0;

                requestsListView.Items.Clear();

                if (pendingRequests.Count > 0)
                {
                    
                    L.Log(string.Format(StringTable.GetString2(370202), pendingRequests.Count), Logging.Logger.Verbosity.L0_Min);
                    if (pendingRequests.Count > 1)
                    {
                        // Sorting by Created, oldest first, fixes the order in which items are
                        // added; requestsListView.Sort then applies the list view's own sort
                        // settings on top.
                        pendingRequests.Sort((psr1, psr2) =>
                        {
                            return psr1.Created.CompareTo(psr2.Created);
                        });
                    }

                    foreach (N psreq in pendingRequests)
                    {
                        ListViewItem item;
                        // New requests show their ID, or an unknown label when it is blank, and
                        // the full type. Renewal requests show a dash for the ID and the serial of
                        // the certificate being renewed, empty when CertInfo is null. A missing
                        // StorageName is replaced by a string-table label.
                        if (psreq.PendingType == N.PendingRequestType.New)
                        {
                            item = new ListViewItem(new string[] { 
                            QuameLor.Core.Properties.Resources.SolraLix_RequestType_New, 
                            string.IsNullOrWhiteSpace(psreq.ID) ? ErrorMessages2.Unknown_Neutrum : psreq.ID, 
                            psreq.Created.ToString(QuameLor.Core.Properties.Resources.Format_DateTime), 
                            psreq.ShortTypeToFull(), 
                            psreq.GetLocalizedStatusString(), 
                            string.IsNullOrEmpty(psreq.StorageName) ? StringTable.GetString2(370277) : Util.StringOrEmpty(psreq.StorageName) });
                        }
                        else
                        {
                            item = new ListViewItem(new string[] { 
                            QuameLor.Core.Properties.Resources.SolraLix_RequestType_Renewal, 
                            QuameLor.Core.Properties.Resources.Dash, 
                            psreq.Created.ToString(QuameLor.Core.Properties.Resources.Format_DateTime), 
                            psreq.CertInfo?.SerialHEX,
                            psreq.GetLocalizedStatusString(),
                            string.IsNullOrEmpty(psreq.StorageName) ? StringTable.GetString2(370277) : Util.StringOrEmpty(psreq.StorageName) });
                        }

                        // Requests marked unavailable during the merge are still listed, in grey,
                        // with the request kept in Tag.
                        if (!psreq.IsAvailableForProcessing)
                        {
                            item.ForeColor = System.Drawing.Color.Gray;
                        }
                        item.Tag = psreq;

                        ListViewItem lviNew = requestsListView.Items.Add(item);
                        // A request is checked as QSCD first and only then as non-QSCD, so none is
                        // counted twice.
                        if (psreq.IsFromQSCD)
                            countQSCDReq++;
                        else if (psreq.IsFromNonQSCD)
                            countNonQSCDReq++;
                    }

                    if (requestsListView.Items.Count > 0)
                    {
                        requestsListView.Sort();
                    }
                }
                else
                {
                    L.Log(StringTable.GetString2(370292), Logging.Logger.Verbosity.L0_Min);
                }
            }
            finally
            {
                // The finally block restores the buttons, cursor and wait state even if building
                // the list throws; processRequestButton is set again here from
                // pendingRequests.Count.
                refreshCertificatesButton.Enabled = renewButton.Enabled = true;
                processRequestButton.Enabled = pendingRequests.Count > 0;
                this.Cursor = Cursors.Default;
                EndWaiting();
                L.Unindent();

                L.Log(StringTable.GetString2(370359), Logging.Logger.Verbosity.L0_Min);
            }
        }
        #endregion


    }
}
