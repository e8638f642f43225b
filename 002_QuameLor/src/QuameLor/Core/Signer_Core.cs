/*
 * Signs an office document with an XAdES signature and can add a timestamp from a timestamp server
 * (TSA). SignDocument builds the XAdES signer and, when a timestamp is requested, an HTTPS TSP
 * client. It then picks the OpenXML or OpenDocument signature handler and attaches the callbacks
 * in this file, which set digest methods, the signature time and the remote-sign hook just before
 * signing. Failures go to the status in RetryCount, which can lead to a dialog and a recursive
 * retry with or without a timestamp. The document is closed in every case, and the HTTP code is
 * reported through the out parameter.
 */
using System;
using System.Windows.Forms;
using QuameLor.Core.Logging;

using SBXMLSig;
using SBXMLCert;
using SBBaseClasses;
using SBUtils;

using SBX509;
using SBOffice;
using SBOfficeSecurity;
using System.Security.Cryptography.X509Certificates;
using SBXMLAdESIntf;
using SBSocketClient;
using SBITSTypes;
using SBHTTPSCommon;
using SBJob;
using SBHTTPClient;
using SBHTTPSClient;

using SBHTTPTSPClient;
using SBTSPClient;
using QuameLor.Core.Properties;
using System.Drawing.Imaging;
using SBXMLDefs;
using SBXMLSec;
using SBPublicKeyCrypto;
using SBWinCertStorage;
using SBXMLTransform;
using QuameLor.Core.Bluetooth.Model;
using SBHashFunction;
using CertificateFilters;

namespace QuameLor.Core
{
    public partial class Signer
    {

        #region CadesT sign and timestamp

        /// <summary>
        /// Dokument signjon/signature + timestamp (tsp protocol)
        /// </summary>
        /// <param name="officeDocument">dokumenty office</param>
        /// <param name="cert">certifikat k podpisu</param>
        /// <param name="sProps">vlastnosti podpisu</param>
        /// <param name="httpCode">navratovy http kod, je li pouzit timestamp/date</param>
        /// <returns>true/false dle vysledku</returns>
        private bool SignDocument(SBOffice.TElOfficeDocument officeDocument, SBX509.TElX509Certificate cert, SignatureProperties sProps, out int httpCode)
        {
            // Logs the timestamp flag and indents every log line until the matching Unindent in
            // the finally block, so each nested retry adds its own indent level.
            Logger.Log(string.Format(Resources.Sign_SigningInfo, sProps.AddTimestamp), Logger.Verbosity.DEFAULT);
            Logger.Indent();
            Util.CheckInitialized();//overi platnost licence a knihovny, vypise varovani
            bool result = false;
            // Takes the holder's current response before any new TSA exchange starts in this call.
            LastTSResponseAttributes = TimeStampResponseHolder.Response;
            try
            {
                // Resets the shared return code and error text, so a result left by an earlier
                // call, or by an outer call during a retry, does not leak into this one.
                SetError(RetCodes.OK);//aktualni return code
                SetErrorText("");//aktualni chybova hlaska
                Logger.Log("Preparing XAdES", Logger.Verbosity.DEFAULT);
                TElXAdESSigner signer = new TElXAdESSigner();
                signer.XAdESVersion = XAdESVersion;//1.3.2
                signer.XAdESForm = 2;//XAdES_BES
                // The XAdES signer takes its signing certificates from the storage in the
                // properties; the certificate that actually signs is passed separately to Sign
                // further down.
                signer.SigningCertificates = sProps.CertStorage;//cert storage
                if (!string.IsNullOrEmpty(sProps.Locality))
                {
                    signer.Included |= 2;//production place
                    signer.ProductionPlace.City = sProps.Locality;
                }
                // The signature type is set to enveloped XAdES for both document families, before
                // the branch on document type.
                sProps.SigType = SignLog.SignatureType.XAdES_enveloped;
                if (sProps.AddTimestamp)//generovat CAdEST + timestamp ? 
                {
                    Logger.Log(string.Format(Resources.Sign_UsingTimestamp + " URL: {0} --- {1}: {2}", sProps.TSAURL, Resources.Username, Util.StringValueOrNullStr(sProps.TSAUsername)), Logger.Verbosity.DEFAULT);//XAdES-T

                    // RetryCount doubles as the last HTTP status and is reset to 200 only when a
                    // timestamp is requested. A retry without a timestamp keeps whatever status
                    // the failed attempt left, and the catch block then reads that status.
                    RetryCount = 200;//http 200 OK
                    TElHTTPSClient clientHTTPSt = new TElHTTPSClient();
                    TElHTTPTSPClient tspClient = CreateTspClient(sProps);//nastaveni service z CPropertySheetu
                    clientHTTPSt.OnError += LogSignatureState;//eventy adapter handlery pro tsp clienta
                    // TSA credentials are set only when a username is present; otherwise the
                    // request goes without authentication.
                    if (!string.IsNullOrEmpty(sProps.TSAUsername))//pokud mame jmeno a heslo k tsa, pouzijeme NTLM autentizaci, nastavime to uzivatele a heslo
                    {
                        clientHTTPSt.RequestParameters.Username = sProps.TSAUsername;

                        // For the special FF username with a logged-in card session, a fresh token
                        // from FetchNewToken replaces the stored password on each attempt.
                        if (Constants.FF_USERNAME.Equals(sProps.TSAUsername) && Common.UserData != null && Common.UserData.FFAuth != null)
                        {
                            clientHTTPSt.RequestParameters.Password = Common.UserData.FFAuth.FetchNewToken();
                        }
                        else
                        {
                            clientHTTPSt.RequestParameters.Password = sProps.TSAPassword;
                        }

                        clientHTTPSt.UseNTLMAuth = true;
                    }
                    // The client is passed by ref, so the events, and the TSP client, are wired to
                    // whatever instance the variable holds after this call.
                    loadTSUrl(ref clientHTTPSt, sProps.TSAURL, false);

                    // zkusim vymazat predchozi obsah
                    if (SignatureBuffer != null)
                    {
                        // Clears content left in the buffer before this request's TSP response
                        // arrives.
                        SignatureBuffer.Clear();
                    }

                    // nastavime event pro obdrzeni odpovedi z TSP
                    clientHTTPSt.OnData += httpsClient_OnData;

                    // The TSP client sends its queries through the HTTPS client configured above,
                    // with SHA-256 as the hash algorithm for the timestamp request.
                    tspClient.HTTPClient = clientHTTPSt;//pouziti https client
                    tspClient.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;//nastaveni hash algoritmu
                    tspClient.URL = sProps.TSAURL;
                    tspClient.OnHTTPError += OnSignProgress;
                    // Attaching the TSP client to the XAdES signer is how the timestamp becomes
                    // part of the signature; without this the signature stays in the form set
                    // above.
                    signer.TSPClient = tspClient;//nastaveni tsp url a create query/response
                }
                // The hash name recorded in the properties is always SHA256, whether or not a
                // timestamp is used.
                sProps.HashAlgorithm = "SHA256";
                // OpenXML is checked first. If the document is neither OpenXML nor OpenDocument,
                // no branch runs, result stays false and no exception is raised.
                if (officeDocument.OpenXMLDocument != null)//docx, xlsx, pptx
                {
                    Logger.Log("OpenXML document found.", Logger.Verbosity.DEFAULT);
                    Logger.Log("Creating office secured XML signature handler.", Logger.Verbosity.DEFAULT);
                    TElOfficeOpenXMLSignatureHandler sigHandler = new TElOfficeOpenXMLSignatureHandler();

                    sigHandler.OnBeforeSign += new TSBOfficeXMLBeforeSignEvent(OnBeforeXmlSign);
                    // The anonymous delegate captures sProps, so the remote-sign hook receives the
                    // properties of this specific call.
                    sigHandler.OnPrepareSignature += new TSBOfficeXMLPrepareSignatureEvent(delegate(object sender, TElXMLSigner sig)
                    {
                        PrepareRemoteSign(sender, sig, sProps);
                    });

                    signer.SigningCertificatesDigestMethod = XmlDigestMethod;
                    // The order below matters. The handler is added to the document, the XAdES
                    // processor and signing time are attached, AddDocument creates the signed
                    // parts, and the signer is generated. Only then do the signed parts exist so
                    // their digest method can be overwritten, and only after that is Sign called.
                    int sigIndex = officeDocument.AddSignature(sigHandler, true);
                    signer.SigningTime = DateTime.UtcNow;
                    sigHandler.XAdESProcessor = signer;
                    sigHandler.AddDocument();
                    // Office signature info is filled from the properties before Generate, so it
                    // is present when the signature is built.
                    ApplyOfficeSignatureInfo(sigHandler.SignatureInfoV1, sProps);
                    signer.Generate(signer.XAdESForm);
                    for (int i = 0; i < sigHandler.SignedPartCount; i++)
                    {
                        sigHandler.get_SignedParts(i).DigestMethod = XmlDigestMethod;
                    }
                    Logger.Log("Signing.", Logger.Verbosity.DEFAULT);
                    // Sign raises OnBeforeSign and OnPrepareSignature. OnBeforeXmlSign then sets
                    // the reference digests and the qualifying property target.
                    sigHandler.Sign(cert);
                    Logger.Log("Signed.", Logger.Verbosity.DEFAULT);
                    result = true;
                }
                else if (officeDocument.OpenDocument != null)
                {
                    Logger.Log("OpenDocument document found.", Logger.Verbosity.DEFAULT);
                    Logger.Log("Creating Open Office signature handler.", Logger.Verbosity.DEFAULT);
                    TElOpenOfficeSignatureHandler sigHandler = new TElOpenOfficeSignatureHandler();

                    // Handlers run in subscription order, so OnBeforeXmlSign sets the digests and
                    // the target before OnBeforeOpenOfficeSign sets the signature method and time.
                    sigHandler.OnBeforeSign += new TSBOfficeXMLBeforeSignEvent(OnBeforeXmlSign);
                    sigHandler.OnBeforeSign += new TSBOfficeXMLBeforeSignEvent(OnBeforeOpenOfficeSign);
                    sigHandler.OnPrepareSignature += new TSBOfficeXMLPrepareSignatureEvent(delegate(object sender, TElXMLSigner sig)
                    {
                        PrepareRemoteSign(sender, sig, sProps);
                    });

                    signer.SigningCertificatesDigestMethod = XmlDigestMethod;
                    int sigIndex = officeDocument.AddSignature(sigHandler, true);
                    // This UTC time is also copied into the OpenDocument SignatureTime by
                    // OnBeforeOpenOfficeSign, so both carry the same moment.
                    signer.SigningTime = DateTime.UtcNow;
                    sigHandler.XAdESProcessor = signer;
                    sigHandler.AddDocument();
                    signer.Generate(signer.XAdESForm);
                    // OpenDocument exposes signed entries instead of parts, so the digest override
                    // loops over SignedEntryCount.
                    for (int i = 0; i < sigHandler.SignedEntryCount; i++)
                    {
                        sigHandler.get_SignedEntries(i).DigestMethod = XmlDigestMethod;
                    }
                    Logger.Log("Signing.", Logger.Verbosity.DEFAULT);

                    // For EC keys the certificate is wrapped in key info data with the key value
                    // included and passed to the three-argument Sign overload; other key types go
                    // through the plain Sign(cert).
                    if (cert.KeyMaterial is TElECKeyMaterial) // EC key material
                    {
                        // The key info object is disposed right after Sign returns.
                        using (TElXMLKeyInfoX509Data data = new TElXMLKeyInfoX509Data(false))
                        {
                            data.Certificate = cert;
                            data.IncludeDataParams = XmlKeyInfoIncludeCertificate;
                            data.IncludeKeyValue = true;
                            sigHandler.Sign(data, 7, true);
                        }
                    }
                    else
                    {
                        sigHandler.Sign(cert);
                    }

                    Logger.Log("Signed.", Logger.Verbosity.DEFAULT);
                    result = true;
                }
                // TimeStampAdded is true only when signing succeeded and a timestamp was
                // requested. It says the TSA was configured, not that its response was checked
                // here.
                sProps.TimeStampAdded = (result && sProps.AddTimestamp) ? true : false;
                // Returning here still runs the finally block, which closes the document and sets
                // httpCode.
                return result;
            }
            catch (BTFailureException)
            {
                // Handled before the general BTException case and ends silently: no error text and
                // no dialog.
                result = false;
            }
            catch (BTException btEx)
            {
                result = false;
                if (sProps.DisableMessages)
                {
                    SetErrorText(string.Format(Resources.Error_BTException_Signing, btEx.Message));
                }
                else
                {
                    // Shown only when messages are enabled; otherwise the text goes to the error
                    // text field.
                    DialogResult result_error = Util.ShowMessage(null, string.Format(Resources.Error_BTException_Signing, btEx.Message),
                    Resources.Error_Title_Sign, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                result = false;
                Logger.Log(Resources.Error + " " + ex.ToString(), Logger.Verbosity.DEFAULT);
                // The exception message is stored first and is kept unless a branch below
                // overwrites it.
                SetErrorText(ex.Message);

                // The status held in RetryCount picks the branch. If the failure happened with
                // RetryCount still at 200, none of the 401/402/404 branches match, and the
                // provider checks and general message below apply.
                if (RetryCount == 401)//TSA Autentification selhala - vyzadovane overeni
                {
                    Logger.Log("User is not authorized (probably).", Logger.Verbosity.DEFAULT);
                    // This dialog is shown even when DisableMessages is set.
                    DialogResult result_401 = Util.ShowMessage(null, Resources.Error_Sign_Unauthorized,
                        Resources.Error_Title_Unauthorized, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    if (result_401 == DialogResult.Yes)//yes - podepsat bez raztka
                    {
                        Logger.Log("YES = sign document without timestamp.", Logger.Verbosity.DEFAULT);
                        SignatureProperties newSp = sProps;
                        newSp.AddTimestamp = false;
                        // Yes retries the whole signing of the same document with the timestamp
                        // turned off. The nested call runs, and closes the document, before this
                        // call's finally block runs.
                        return SignDocument(officeDocument, cert, newSp, out httpCode);
                    }
                    else if (result_401 == DialogResult.No)//No - overit
                    {
                        bool dialogShown;
                        // With a logged-in card session the user counts as authenticated without a
                        // dialog, and the retry uses the FF token path when the default TSA user
                        // is the FF username.
                        if (Common.UserData != null && Common.UserData.FFAuth != null)
                        {
                            Logger.Log("FF CARD - logged in.", Logger.Verbosity.DEFAULT);
                            dialogShown = true;
                        }
                        else
                        {
                            // The login dialog is created once and reused by later failures on the
                            // same instance.
                            if (LoginDialog == null)
                                LoginDialog = new TSALoginDlg(true);

                            dialogShown = LoginDialog.ShowDialog() == DialogResult.OK;
                        }

                        if (dialogShown)
                        {
                            SignatureProperties newSp = sProps;
                            newSp.AddTimestamp = true;
                            // The retry takes its TSA credentials from Common.DefaultTSA, not from
                            // the properties that failed.
                            newSp.TSAUsername = Common.DefaultTSA.User;
                            newSp.TSAPassword = Common.DefaultTSA.Password;
                            return SignDocument(officeDocument, cert, newSp, out httpCode);
                        }
                        else
                        {
                            //Cancel - cancelni celou operaci
                            result = false;
                        }
                    }
                    else
                    {
                        //Cancel - cancelni celou operaci
                        result = false;
                    }
                }
                else if (RetryCount == 402)//HasPaid problema - nedostatek kreditu
                {
                    Logger.Log("User has not enough credit on card.", Logger.Verbosity.DEFAULT);
                    // Same Yes/No/Cancel pattern as the 401 case, with the same dialog shown
                    // regardless of DisableMessages.
                    DialogResult result_402 = Util.ShowMessage(null, Resources.Error_Sign_EmptyCartridge,
                        Resources.Error_Title_EmptyCartridge, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    if (result_402 == DialogResult.Yes)//YES publikovat bez raztka
                    {
                        Logger.Log("YES = sign document without timestamp.", Logger.Verbosity.DEFAULT);
                        // Unlike the 401 branch, this sets the flag on sProps itself before the
                        // retry.
                        sProps.AddTimestamp = false;
                        return SignDocument(officeDocument, cert, sProps, out httpCode);
                    }
                    else if (result_402 == DialogResult.No)//NO dobit
                    {
                        // With a card session, No ends with false at once: the existing error text
                        // is kept and no login or top-up is attempted.
                        if (Common.UserData != null && Common.UserData.FFAuth != null)
                        {
                            result = false;
                            return result;
                        }
                        else 
                        {
                            if (LoginDialog == null)
                                LoginDialog = new TSALoginDlg(true);

                            // Without a card session, a successful login retries with the default
                            // TSA credentials and the timestamp on.
                            if (LoginDialog.ShowDialog() == DialogResult.OK)
                            {
                                SignatureProperties newSp = sProps;
                                newSp.AddTimestamp = true;
                                newSp.TSAUsername = Common.DefaultTSA.User;
                                newSp.TSAPassword = Common.DefaultTSA.Password;
                                return SignDocument(officeDocument, cert, newSp, out httpCode);
                            }
                            else
                            {
                                //Cancel - cancelni celou operaci
                                result = false;
                            }
                        }
                    }
                    else
                    {
                        //Cancel - cancelni celou operaci
                        result = false;
                    }
                }
                else if (RetryCount == 404)//URL neexistuje
                {
                    Logger.Log("Timestamp URL was not found.", Logger.Verbosity.DEFAULT);
                    // A missing TSA URL offers no retry; it only reports the error and returns
                    // false.
                    if (sProps.DisableMessages)
                    {
                        SetErrorText(Resources.Error_Sign_TSANotFound);
                    }
                    else
                    {
                        DialogResult result_404 = Util.ShowMessage(null, Resources.Error_Sign_TSANotFound,
                        Resources.Error_Title_Sign, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    result = false;
                }
                else if (Util.IsProviderException_Cancelled(ex))
                {
                    Logger.Log("Cancelled by user.", Logger.Verbosity.DEFAULT);
                    SetError(RetCodes.Cancelled);
                    SetErrorText(Resources.Error_Sign_Cancelled);
                    result = false;
                }
                else if (Util.IsProviderException_WrongPIN(ex))
                {
                    Logger.Log("Wrong PIN code.", Logger.Verbosity.DEFAULT);
                    // A wrong PIN replaces the stored exception message with its own text and
                    // shows no dialog.
                    SetErrorText(Resources.Error_Sign_WrongPIN);
                    result = false;
                }
                else
                {
                    string errorText = ex.Message;
                    Logger.Log(Resources.Error + " " + errorText, Logger.Verbosity.DEFAULT);
                    if (sProps.DisableMessages)
                    {
                        SetErrorText(errorText);
                    }
                    else
                    {
                        DialogResult resultError = Util.ShowMessage(null, string.Format(Resources.Error_Sign_General, errorText),
                            Resources.Error_Title_Sign, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    result = false;
                }
            }

            finally
            {
                // httpCode is the last TSA status when a timestamp was requested and 0 otherwise.
                // For example, a failed 404 attempt yields 404, and a run without a timestamp
                // yields 0.
                httpCode = sProps.AddTimestamp ? RetryCount : 0;
                if (officeDocument != null)//uvolnime disk resource + nutnost
                {
                    Logger.Log("Closing document.", Logger.Verbosity.DEFAULT);
                    // The document is closed on every path, including success and each retry, so a
                    // caller cannot keep using it after this method.
                    officeDocument.Close();
                }
                Logger.Unindent();
                Logger.Log(Resources.Sign_ResultInfo + " " + result.ToString(), Logger.Verbosity.DEFAULT);
            }
            // Reached only by catch paths that do not return a nested retry result.
            return result;
        }

        /// <summary>
        /// Nastavi metodu podpisu a cas podpisu pro Open Office dokument
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="signer"></param>
        private void OnBeforeOpenOfficeSign(object sender, TElXMLSigner signer)
        {
            // Returns without changes when no XML signer is given.
            Logger.Log("Preparing open document before sign.", Logger.Verbosity.DEFAULT);
            if (signer == null)
            {
                Logger.Log("No signer, exiting.", Logger.Verbosity.DEFAULT);
                return;
            }
            Logger.Log("Setting signature method", Logger.Verbosity.DEFAULT);
            // Sets the default signature method for OpenDocument, after OnBeforeXmlSign has
            // already set the digests.
            signer.SignatureMethod = XmlSignatureMethodDefault;
            Logger.Log("Setting signature time", Logger.Verbosity.DEFAULT);
            TElOpenOfficeSignatureHandler openOfficeHandler = sender as TElOpenOfficeSignatureHandler;
            if (openOfficeHandler != null)
            {
                // When the handler has a XAdES processor, SignatureTime gets the same UTC time
                // that SignDocument set on it. Only without a processor does it fall back to
                // DateTime.Now.
                TElXAdESSigner xadesSigner = openOfficeHandler.XAdESProcessor;
                if (xadesSigner != null)
                {
                    openOfficeHandler.SignatureTime.ValueUTC = xadesSigner.SigningTime;
                    return;
                }
                openOfficeHandler.SignatureTime.ValueUTC = DateTime.Now;
            }
        }

        /// <summary>
        /// Metoda ve srovnavaci kniovne wordu aktivuje nastaveni digest metody u referenci a u vlastnosti v xades
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="signer"></param>
        private void OnBeforeXmlSign(object sender, TElXMLSigner signer)
        {
            // Does nothing if the signer, its signature or its qualifying properties are missing,
            // so in that case no digest and no target get set.
            Logger.Log("Preparing open xml before sign.", Logger.Verbosity.DEFAULT);
            if (signer == null)
            {
                Logger.Log("No signer, exiting.", Logger.Verbosity.DEFAULT);
                return;
            }
            if (signer.Signature == null)
            {
                Logger.Log("Signer Signature == null, exiting.", Logger.Verbosity.DEFAULT);
                return;
            }
            if (signer.Signature.QualifyingProperties == null)
            {
                Logger.Log("Signer Signature.QualifyingProperties == null, exiting.", Logger.Verbosity.DEFAULT);
                return;
            }
            if (signer.References != null && signer.References.Count > 0)
            {
                Logger.Log("Setting reference hash type", Logger.Verbosity.DEFAULT);
                // Every reference gets the configured XML digest method.
                for (int i = 0; i < signer.References.Count; i++)
                {
                    signer.References.get_Reference(i).DigestMethod = XmlDigestMethod;
                }
            }
            else
            {
                Logger.Log("No signer references.", Logger.Verbosity.DEFAULT);
            }
            if (signer.Signature.SignedInfo != null && signer.Signature.SignedInfo.SigPropRef != null)
            {
                Logger.Log("Setting signature property hash type", Logger.Verbosity.DEFAULT);
                // The reference to the signed properties gets the same digest method as the other
                // references.
                signer.Signature.SignedInfo.SigPropRef.DigestMethod = XmlDigestMethod;
            }
            else
            {
                Logger.Log("No Signer SigPropRef.", Logger.Verbosity.DEFAULT);
            }
            Logger.Log("Setting qualifying property target", Logger.Verbosity.DEFAULT);
            // Points the qualifying properties at the signature element by its ID; for example, an
            // ID of Sig1 gives the target #Sig1.
            signer.Signature.QualifyingProperties.Target = "#" + signer.Signature.ID;
            Logger.Log("Done.", Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// Attached through OnPrepareSignature for both document types.
        /// </summary>
        private void PrepareRemoteSign(object sender, TElXMLSigner signer, SignatureProperties sProps)
        {
            // The properties are stored on the signer's Tag so the remote-sign event handler can
            // read them back, since the event itself does not carry them.
            signer.Tag = sProps;
            signer.OnRemoteSign += new TSBXMLRemoteSignEvent(signer_OnRemoteSign);
        }

        #endregion

    }
}
