/*
 * Signs a PDF supplied as a stream, writing the result back to that stream. The document is
 * opened, and unlocked with a password when one is given. One signature is added with its metadata
 * and an optional visible widget showing the signer name, date, issuer and an embedded background
 * image. The security handler is set up for SHA-256 PKCS#7 signing, with optional PAdES, remote
 * Bluetooth signing and an HTTP timestamp. The signature is produced when the document is closed
 * with saving, so failures there are mapped to SignerErrorCode values and messages. Some timestamp
 * statuses let the user retry through a recursive call.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CertificateFilters;
using QuameLor.Core.Logging;
using QuameLor.Core.SignLog;
using SBCryptoProvWin32;
using SBCustomCertStorage;
using SBHTTPSClient;
using SBHTTPTSPClient;
using SBPAdES;
using SBPDF;
using SBPDFCore;
using SBPDFSecurity;
using SBX509;

namespace QuameLor.Core
{
    public partial class Signer
    {
        private SignerErrorCode SignPDFStream(Stream stream, string docPass, SignatureProperties sigProps)
        {
            // The indent opened here is closed by Unindent(1) in the outermost finally, so every
            // exit path restores the log indentation, including the early return for a locked
            // document and the recursive retries.
            Logger.Indent(1);
            Logger.Log("Started signing document", Logger.Verbosity.DEFAULT);
            Util.CheckInitialized();
            SignerErrorCode result = SignerErrorCode.OK;
            // RetryCount is compared with 401, 402 and 404 in the generic catch; resetting it to
            // 200 on each attempt keeps a status from an earlier call from steering this one, and
            // any other value falls to the generic error branch.
            RetryCount = 200;
            LastTSResponseAttributes = null;
            TElPDFAdvancedPublicKeySecurityHandler secHandler = new TElPDFAdvancedPublicKeySecurityHandler();
            TElPDFDocument doc = new TElPDFDocument();
            // AddSignatureDictionaries runs when the document is about to be signed, which happens
            // inside doc.Close(true) further down; the subscription is removed in the outermost
            // finally.
            doc.OnBeforeSign += AddSignatureDictionaries;
            // With a password, a password security handler is installed and the password is kept
            // in DocumentPassword before ValidatePdfUserPassword is subscribed, so the value is in
            // place before the document is opened and the callback can fire.
            if (docPass != null)
            {
                doc.EncryptionHandler = new TElPDFPasswordSecurityHandler();
                doc.DecryptionMode = 2;
                DocumentPassword = docPass;
                doc.OnDecryptionInfoNeeded += ValidatePdfUserPassword;
            }
            try
            {
                doc.Open(stream);
                // Whether the file may be reassembled after signing is decided once per attempt by
                // IsReassemblingAllowedAfterSign and applied right after opening, before any
                // signature is added.
                doc.PDFFile.PromptReassemble = IsReassemblingAllowedAfterSign();
                try
                {
                    if (doc.Encrypted)
                    {
                        Logger.Log("Document is encrypted", Logger.Verbosity.DEFAULT);
                        try
                        {
                            // If unlocking reports false, the method returns PasswordRequired at
                            // once; the return still passes through both finally blocks, so the
                            // document is closed without saving and the stream is disposed. An
                            // exception from UnlockDocument is only logged, and signing goes on
                            // with the document as it is.
                            bool passworded = UnlockDocument(doc, true);
                            if (!passworded)
                            {
                                SetErrorText(Core.Properties.Resources.Error_Sign_Secured);
                                result = SignerErrorCode.PasswordRequired;
                                return result;
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Log(String.Format("Attempt to pass decryption password failed with exception {0}", e), Logger.Verbosity.DEFAULT);
                        }
                    }

                    // The signature name resource is formatted with the new signature's index, so
                    // the index is what makes names from repeated signing differ.
                    int sigIdx = doc.AddSignature();
                    TElPDFSignature signature = doc.get_Signatures(sigIdx);
                    signature.Handler = secHandler;

                    // The first certificate in the storage is taken as the signing certificate;
                    // its subject common name becomes the author name and its issuer common name
                    // is later shown in the widget, so the storage must hold at least one
                    // certificate.
                    TElX509Certificate signingCertificate = sigProps.CertStorage.get_Certificates(0);
                    signature.AuthorName = signingCertificate.SubjectName.CommonName;

                    // The signing time is stored in UTC, while the date drawn in the widget below
                    // is a local-time string formatted by the current culture.
                    signature.SigningTime = DateTime.Now.ToUniversalTime();
                    signature.Reason = sigProps.Reason;
                    signature.Location = sigProps.Locality;
                    signature.ContactInfo = sigProps.Contact;
                    signature.SignatureName = string.Format(
                        sigProps.SigType == SignLog.SignatureType.PAdES ? Core.Properties.Resources.Signature_Name_PAdES : Core.Properties.Resources.Signature_Name_Default,
                        sigIdx
                    );

                    // A signature is visible exactly when a rectangle was supplied; without one no
                    // widget geometry, fonts or texts are set up.
                    if (sigProps.VisSignRect != null)
                    {
                        signature.Invisible = false;
                    }
                    else
                    {
                        signature.Invisible = true;
                    }

                    if (!signature.Invisible)
                    {
                        Logger.Log("Going to create a visible signature", Logger.Verbosity.DEFAULT);
                        string RESOURCE_BK_IMAGE = "";
                        string RESOURCE_BK_IMAGE_ALPHA = "";
                        int bkWidth = 0;
                        int bkHeight = 0;
                        double multiply = 1;
                        // Only the aspect ratio matters here: with a timestamp the width is
                        // doubled to 512 against a height of 256, giving multiply 2; without one
                        // it stays 1. The resource names and sizes are replaced further down by
                        // the embedded image values.
                        if (sigProps.AddTimestamp)
                        {
                            RESOURCE_BK_IMAGE = "Sign_BackGroundImage_Email_Big";
                            bkWidth = bkHeight = 256;
                            bkWidth *= 2;
                        }
                        else
                        {
                            RESOURCE_BK_IMAGE = "Sign_BackGroundImage_Email_Default";
                            bkWidth = bkHeight = 256;
                        }
                        multiply = (double)bkWidth / bkHeight;

                        double signRectHeight = 0;
                        double signRectWidth = 0;
                        double textBoxWidth = 0;
                        double textBoxHeight = 0;

                        double paddingHorizontal = 0;
                        float paddingVertical = 2;
                        if (sigProps.VisSignRect != null)
                        {
                            Rectangle area = (Rectangle)sigProps.VisSignRect;

                            // Example with a timestamp and a 300 by 100 area: signRectHeight =
                            // Min(300 / 2, 100) = 100, signRectWidth = 100 / 2 = 50, the text box
                            // is 200 wide and 50 high, and the horizontal padding is 12.5.
                            // Area.Width / 2 is integer division, so a width of 301 also gives
                            // 150.
                            signRectHeight = Math.Min(area.Width / 2, area.Height);
                            signRectWidth = signRectHeight / multiply;

                            textBoxWidth = area.Width - signRectHeight;
                            textBoxHeight = signRectWidth;

                            paddingHorizontal = signRectWidth / 4;

                            signature.WidgetProps.OffsetX = area.Left;
                            signature.WidgetProps.Width = area.Width;

                            // The widget is centred vertically in the area: with the numbers above
                            // OffsetY = area.Y + (100 - 50) / 2 = area.Y + 25. Without a
                            // timestamp, signRectWidth equals signRectHeight and the offset is
                            // area.Y.
                            signature.WidgetProps.OffsetY = (int)(area.Y + (area.Height - signRectWidth) / 2);
                            signature.WidgetProps.Height = (int)signRectHeight;

                            // The widget is turned by the negative of the target page's rotation,
                            // so a page rotated by 90 gives -90. Automatic positioning and sizing
                            // are switched off so the values set above are kept.
                            signature.WidgetProps.Rotate = -doc.get_PageInfos(sigProps.VisSignPage).Rotate;
                            signature.WidgetProps.AutoPos = false;
                            signature.WidgetProps.AutoSize = false;
                            signature.Page = sigProps.VisSignPage;
                        }

                        // The Arial font object is registered on the widget before its encoding
                        // object is created and registered. The Cp1252 base encoding and its
                        // differences then let the widget strings be converted to single-byte text
                        // through EncodeStringBytes.
                        TElPDFSimpleFont font = new TElPDFSimpleFont() { BaseFont = "ArialMT" };
                        signature.WidgetProps.AddFont(font);

                        font.EncodingObject = new TElPDFEncoding();
                        signature.WidgetProps.AddFontObject(font.EncodingObject);

                        font.EncodingObject.BaseEncoding = "Cp1252";
                        addCp1252DifferencesToFont(font);
                        SetWinAnsiDifferences(font.EncodingObject);

                        signature.WidgetProps.OnConvertStringToAnsi += EncodeStringBytes;

                        Logger.Log("Start adding texts", Logger.Verbosity.DEFAULT);
                        // Automatic font sizing and the default text are turned off, so only the
                        // custom texts added below are drawn, each with a size computed here.
                        signature.WidgetProps.AutoFontSize = false;
                        signature.WidgetProps.HideDefaultText = true;

                        float maxFontSize = 16;

                        string maxFont = string.Concat(signature.AuthorName, ArialFontName);
                        Font fhelper = new Font("ArialMT", maxFontSize);
                        Size textSizes = TextRenderer.MeasureText(maxFont, fhelper);

                        int areaWidth = (int)textBoxWidth;
                        int areaHeight = (int)textBoxHeight;

                        Size areaSize = new Size(areaWidth, areaHeight);
                        // The signer name is fitted on one line into the text box minus the
                        // paddings; the fitted font's point size becomes the name's size, and its
                        // measured TextArea replaces the earlier measurement.
                        AdjustedText fitSign = AdjustOneLineTextToArea(signature.AuthorName, null, areaSize, paddingHorizontal, paddingVertical);
                        double signFontSize = fitSign.FinalFont.SizeInPoints;
                        textSizes = fitSign.TextArea;
                        // Since paddingHorizontal * 4 equals signRectWidth, which is also the text
                        // box height, this puts the name's baseline one text height below the top
                        // of the box. With a box height of 50 and a text height of 18, currentY =
                        // 32.
                        double currentY = Math.Abs((paddingHorizontal * 4) - textSizes.Height);
                        // Every text is added at the same first coordinate, signRectHeight, which
                        // is where the text box begins after the square reserved for the
                        // background image.
                        int widgetSignIdx = signature.WidgetProps.CustomText.Add(signature.AuthorName, signRectHeight, currentY, signFontSize);
                        Logger.Log("Added signer name to widget", Logger.Verbosity.DEFAULT);

                        string date = DateTime.Now.ToLocalTime().ToString();
                        float dateFontSize = AdjustOneLineTextToArea(date, null, areaSize, paddingHorizontal, paddingVertical).FinalFont.SizeInPoints;
                        double dateSizeShift = 2;

                        // The date is drawn near the bottom at a height of 2, in the smaller of
                        // the name size and its own fitted size, so it is never larger than the
                        // name.
                        double textSizeStamp = Math.Min(signFontSize, dateFontSize);
                        int widgetDateIdx = signature.WidgetProps.CustomText.Add(date, signRectHeight, dateSizeShift, textSizeStamp);

                        Logger.Log("Add texts to widget", Logger.Verbosity.DEFAULT);
                        Logger.Log("Adding issuer texts", Logger.Verbosity.DEFAULT);

                        double issuerLabelIndent = 3;
                        // This is the vertical space between the name and the date, after a
                        // 3-point gap and the date's height and offset. Half of it is the box that
                        // the issuer label and the issuer name are each fitted into.
                        double topSignedByArea = currentY - issuerLabelIndent - textSizeStamp - dateSizeShift;

                        Size halfArea = new Size(areaSize.Width, (int)(topSignedByArea / 2));

                        currentY -= issuerLabelIndent;

                        string issuedBy = string.Concat(QuameLor.Core.Properties.Resources.Sign_Issuer, ":");
                        AdjustedText head2Size = AdjustOneLineTextToArea(issuedBy, null, halfArea, paddingHorizontal, paddingVertical);
                        AdjustedText p6Size = AdjustOneLineTextToArea(signingCertificate.IssuerName.CommonName, null, halfArea, paddingHorizontal, paddingVertical);

                        // The issuer lines use the smaller of the name size and the size fitted
                        // for the issuer common name, so a long issuer name shrinks both lines
                        // together.
                        float textStampSize = Math.Min((float)signFontSize, p6Size.FinalFont.SizeInPoints);

                        // The label and the issuer name are stacked downward from the name, each
                        // one font size lower. Example: currentY 32, minus the 3-point gap, gives
                        // 29; with a size of 10 the label sits at 19 and the issuer name at 9,
                        // above the date at 2.
                        currentY -= textStampSize;
                        int widgetIssuedByIdx = signature.WidgetProps.CustomText.Add(issuedBy, signRectHeight, currentY, textStampSize);

                        currentY -= textStampSize;
                        int widgetIssuerIdx = signature.WidgetProps.CustomText.Add(signingCertificate.IssuerName.CommonName, signRectHeight, currentY, textStampSize);

                        Logger.Log("Loading signature widget background resource", Logger.Verbosity.DEFAULT);

                        // The background is read from two embedded resources: a JPEG image and a
                        // separate alpha mask, both 128 by 128. The mask is stored as raw custom
                        // image data with those dimensions.
                        string RESOURCE_BK_IMAGE_PATH = "Client.Core.Images";
                        RESOURCE_BK_IMAGE = "sign_1.gray";
                        RESOURCE_BK_IMAGE_ALPHA = "sign_1.a";
                        bkWidth = bkHeight = 128;
                        Logger.Log("Reading signature widget background images", Logger.Verbosity.DEFAULT);

                        try
                        {
                            Stream RESOURCES = Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Concat(RESOURCE_BK_IMAGE_PATH, ".", RESOURCE_BK_IMAGE));
                            // If the image resource is missing, the default background is used. If
                            // only the mask is missing, the JPEG is still used without a mask. Any
                            // exception while loading also falls back to the default background
                            // instead of failing the signature.
                            if (RESOURCES != null)
                            {
                                byte[] resourceContents = new byte[RESOURCES.Length];
                                int resourceLength = RESOURCES.Read(resourceContents, 0, (int)RESOURCES.Length);

                                TElPDFImage BACK_IMAGEB = new TElPDFImage
                                {
                                    ImageType = TSBPDFImageType.pitJPEG,
                                    Data = resourceContents,
                                };
                                Stream RESOURCESA = Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Concat(RESOURCE_BK_IMAGE_PATH, ".", RESOURCE_BK_IMAGE_ALPHA));
                                if (RESOURCESA != null)
                                {
                                    signature.WidgetProps.Background.MaskImage.ImageType = TSBPDFImageType.pitCustom;
                                    signature.WidgetProps.Background.MaskImage.Height = bkHeight;
                                    signature.WidgetProps.Background.MaskImage.Width = bkWidth;
                                    signature.WidgetProps.Background.MaskImage.Data = new byte[RESOURCESA.Length];
                                    RESOURCESA.Position = 0;
                                    int ALPHALength2 = RESOURCESA.Read(signature.WidgetProps.Background.MaskImage.Data, 0, (int)RESOURCESA.Length);
                                    RESOURCESA.Dispose();
                                }
                                RESOURCES.Dispose();
                                signature.WidgetProps.BackgroundStyle = TSBPDFWidgetBackgroundStyle.pbsCustom;
                                signature.WidgetProps.Background.Data = BACK_IMAGEB.Data;
                                signature.WidgetProps.Background.Height = bkHeight;
                                signature.WidgetProps.Background.Width = bkWidth;
                                // The background is stretched to a box signRectHeight wide and
                                // signRectWidth high, which is the square at the left of the
                                // widget that the texts start after.
                                signature.WidgetProps.AutoStretchBackground = false;
                                signature.WidgetProps.StretchX = signRectHeight;
                                signature.WidgetProps.StretchY = signRectWidth;
                            }
                            else
                            {
                                Logger.Log("Could not load signature widget background resources", Logger.Verbosity.DEFAULT);
                                signature.WidgetProps.BackgroundStyle = TSBPDFWidgetBackgroundStyle.pbsDefault;
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Log(string.Format("Exception occured while loading images for signature widget: {0}", e.Message), Logger.Verbosity.DEFAULT);
                            signature.WidgetProps.BackgroundStyle = TSBPDFWidgetBackgroundStyle.pbsDefault;
                        }

                    }

                    // The hash name recorded in sigProps and the algorithm set on the handler are
                    // both SHA-256; they describe the same signature and must be changed together.
                    sigProps.HashAlgorithm = "SHA-256";
                    secHandler.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
                    secHandler.SignatureType = TSBPDFPublicKeySignatureType.pstPKCS7;
                    secHandler.CustomName = "Adobe.PPKLite";

                    secHandler.CertStorage = sigProps.CertStorage;
                    secHandler.AutoCollectRevocationInfo = false;

                    // A PAdES request switches the handler to the enhanced PAdES type, sets option
                    // bit 1 and lets chain validation errors fail the signing. Otherwise basic
                    // signing is used and chain validation errors are ignored.
                    if (sigProps.SigType == SignLog.SignatureType.PAdES)
                    {
                        Logger.Log("Using PADES as is requested by server", Logger.Verbosity.DEFAULT);
                        secHandler.PAdESSignatureType = TSBPAdESSignatureType.pastEnhanced;
                        secHandler.PAdESOptions |= 1;
                        secHandler.IgnoreChainValidationErrors = false;
                    }
                    else
                    {
                        secHandler.PAdESSignatureType = TSBPAdESSignatureType.pastBasic;
                        secHandler.IgnoreChainValidationErrors = true;
                    }

                    // With Bluetooth certificate info, the handler signs in remote mode through
                    // OnBluetoothEmailSign. sigProps is attached as the handler's Tag, where the
                    // callback can reach it; Bluetooth failures surface as the BT exceptions
                    // caught below.
                    if (sigProps.BluetoothCertInfo != null)
                    {
                        Logger.Log("Bluetooth cert done noted, using remote signing", Logger.Verbosity.DEFAULT);
                        secHandler.Tag = sigProps;
                        secHandler.RemoteSigningMode = true;
                        secHandler.OnRemoteSign += OnBluetoothEmailSign;
                    }

                    if (sigProps.AddTimestamp)
                    {
                        Logger.Log(string.Format(
                            "AddTimestamp == true, requesting timestamp, HTTPAuth={0}",
                            Util.HideUserName(sigProps.TSAUsername)
                        ), Logger.Verbosity.DEFAULT);

                        TElHTTPSClient httpClient = new TElHTTPSClient();
                        TElHTTPTSPClient tspClient = new TElHTTPTSPClient();

                        httpClient.OnCertificateValidate += CheckIssuerCertificate;
                        httpClient.OnError += LogSignatureState;

                        httpClient.OnData += OnHttpClientData;
                        httpClient.OnReceivingHeaders += HttpClient_OnReceivingHeaders;
                        httpClient.OnBeforeWebSocketClientUsed += NotifyRequestingTimeStamp;

                        // With a username, the cartridge TSA account takes a freshly fetched token
                        // as its password when FFAuth is available. Any other account uses the
                        // stored TSA password and switches the client to NTLM authentication. With
                        // no username, no credentials are set.
                        if (!string.IsNullOrEmpty(sigProps.TSAUsername))
                        {
                            httpClient.RequestParameters.Username = sigProps.TSAUsername;
                            if (Constants.CARTRIDGE_TSA_USERNAME.Equals(sigProps.TSAUsername) && Common.UserData != null && Common.UserData.FFAuth != null)
                            {
                                httpClient.RequestParameters.Password = Common.UserData.FFAuth.FetchNewToken();
                            }
                            else
                            {
                                httpClient.RequestParameters.Password = sigProps.TSAPassword;
                                httpClient.UseNTLMAuth = true;
                            }
                        }

                        _configureProxy(ref httpClient, sigProps.TSAURL, false);
                        SignatureBuffer?.Clear();

                        tspClient.HTTPClient = httpClient;
                        tspClient.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
                        // The TSA URL from sigProps is used when it is non-empty; otherwise the
                        // default TSA's URL is used, which may be null if no default is
                        // configured.
                        var url_ = !string.IsNullOrEmpty(sigProps?.TSAURL) ? sigProps?.TSAURL : Common.DefaultTSA?.Url;
                        Logger.Log(string.Format("Using TSA {0}", url_), Logger.Verbosity.DEFAULT);
                        tspClient.URL = url_;
                        tspClient.OnHTTPError += OnSignProgress;
                        secHandler.TSPClient = tspClient;
                    }

                    // OK here means only that setup succeeded; it is what makes the finally block
                    // close the document with saving, which performs the signing and the timestamp
                    // request.
                    result = SignerErrorCode.OK;
                }
                catch (EElPDFDocumentError e)
                {
                    Logger.Log(String.Format("Cannot sign document with error {0}", e.Message), Logger.Verbosity.DEFAULT);
                    SetErrorText(e.Message);
                    result = SignerErrorCode.GeneralError;
                }
                finally
                {
                    // Closing with true saves and signs, and closing with false discards the
                    // changes. A crypto provider error from Close always becomes Cancelled, with
                    // the message chosen by cause. Any other exception from Close skips the rest
                    // of this block and reaches the outer catches, which is how TSA, PDF and
                    // Bluetooth failures arrive there.
                    if (result == SignerErrorCode.OK)
                        Logger.Log("All seems to be okay. Before close", Logger.Verbosity.DEFAULT);
                    try
                    {
                        doc.Close(result == SignerErrorCode.OK);
                        stream.Flush();
                    }
                    catch (EElWin32CryptoProviderError e)
                    {
                        result = SignerErrorCode.Cancelled;
                        if (Util.IsProviderException_Cancelled(e))
                        {
                            Logger.Log("User cancelled signing", Logger.Verbosity.DEFAULT);
                            SetErrorText(Core.Properties.Resources.Error_Sign_Cancelled);
                        }
                        else if (Util.IsProviderException_WrongPIN(e))
                        {
                            Logger.Log("Incorrect PIN on card", Logger.Verbosity.DEFAULT);
                            SetErrorText(Core.Properties.Resources.Error_Sign_WrongPIN);
                        }
                        else
                        {
                            Logger.Log(String.Format("Got exception while closing PDF for signing: {0}", e.Message), Logger.Verbosity.DEFAULT);
                        }
                    }
                    // The timestamp client's event handlers are detached in the same set they were
                    // attached during setup, and the client is disposed. This runs only when Close
                    // did not throw an exception other than a crypto provider error.
                    if (sigProps.AddTimestamp)
                    {
                        if (secHandler.TSPClient is TElHTTPTSPClient)
                        {
                            var tspClient = secHandler.TSPClient as TElHTTPTSPClient;
                            tspClient.OnHTTPError -= OnSignProgress;
                            tspClient.HTTPClient.OnCertificateValidate -= CheckIssuerCertificate;
                            tspClient.HTTPClient.OnError -= LogSignatureState;

                            tspClient.HTTPClient.OnData -= OnHttpClientData;
                            tspClient.HTTPClient.OnReceivingHeaders -= HttpClient_OnReceivingHeaders;
                            tspClient.HTTPClient.OnBeforeWebSocketClientUsed -= NotifyRequestingTimeStamp;

                            tspClient.Dispose();
                        }
                    }
                    if (result == SignerErrorCode.OK)
                        Logger.Log("Finalizing sign procedure, result=OK", Logger.Verbosity.DEFAULT);
                    else
                        Logger.Log("Finalizing sign procedure, result failed", Logger.Verbosity.DEFAULT);
                    // TimeStampAdded is true only when a timestamp was requested and the close
                    // succeeded, so a cancelled or failed signing never reports a timestamp.
                    sigProps.TimeStampAdded = sigProps.AddTimestamp && result == SignerErrorCode.OK;
                }
            }
            catch (EElPDFError e)
            {
                result = SignerErrorCode.GeneralError;
                // The secured-document message is chosen by matching the exception text, so it
                // depends on the library's wording of that error.
                if (e.Message.Contains("Unsupported encryption handler"))
                {
                    Logger.Log("Document is secured", Logger.Verbosity.DEFAULT);
                    if (sigProps.DisableMessages)
                        SetErrorText(Core.Properties.Resources.Error_Sign_Secured);
                    else
                        Util.InvokeMessageBox(sigProps.UIContext, Core.Properties.Resources.Error_Sign_Secured, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (e is EElPDFDocumentError)
                {
                    Logger.Log("Unexpected error: " + e.ToString(), Logger.Verbosity.DEFAULT);
                    string error = String.Format(Core.Properties.Resources.Error_Sign_PDFParseError, e.Message);
                    if (sigProps.DisableMessages)
                        SetErrorText(error);
                    else
                        Util.InvokeMessageBox(sigProps.UIContext, error, Core.Properties.Resources.Error_Title_Sign, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (sigProps.AddTimestamp)
                {
                    Logger.Log("Unexpected error: " + e.ToString(), Logger.Verbosity.DEFAULT);
                    string tspError = Core.Properties.Resources.Error_Sign_TimeStamp;
                    // Users logged in as a company get a different timestamp error text from other
                    // users, including when no user data is present.
                    if (Common.UserData != null && Common.UserData.Type == CurrentUserData.LoginType.LoginCompany)
                        tspError = Core.Properties.Resources.Error_Sign_TimeStamp_Company;
                    if (sigProps.DisableMessages)
                        SetErrorText(tspError);
                    else
                        Util.InvokeMessageBox(sigProps.UIContext, tspError, Core.Properties.Resources.Error_Title_Sign, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    Logger.Log("Unexpected error: " + e.ToString(), Logger.Verbosity.DEFAULT);
                }
            }
            catch (BTFailureException)
            {
                result = SignerErrorCode.Cancelled;
                SetErrorText(Core.Properties.Resources.Error_Sign_Cancelled);
            }
            catch (Core.Bluetooth.Model.BTException e)
            {
                result = SignerErrorCode.GeneralError;
                if (sigProps.DisableMessages)
                    SetErrorText(String.Format(Core.Properties.Resources.Error_BTException_Signing, e.Message));
                else
                    Util.InvokeMessageBox(sigProps.UIContext, String.Format(Core.Properties.Resources.Error_BTException_Signing, e.Message), Core.Properties.Resources.Error_Title_Sign, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception e)
            {
                // On a 401 from the TSA an Abort/Retry/Ignore box is always shown, even when
                // DisableMessages is set. Ignore repeats the whole signing without a timestamp.
                // Abort leaves GeneralError.
                if (RetryCount == 401)
                {
                    Logger.Log("HTTP Unauthorized from adss server, checking if cached JWT token was outdated", Logger.Verbosity.DEFAULT);
                    result = SignerErrorCode.GeneralError;
                    string msgTSFailed;
                    if (Common.UserData != null && Common.UserData.FFAuth != null)
                    {
                        msgTSFailed = Core.Properties.Resources.Error_Sign_TimeStamp;
                    }
                    else
                    {
                        msgTSFailed = Core.Properties.Resources.Error_Sign_TSAUnauthorized;
                    }
                    DialogResult r = Util.InvokeMessageBox(sigProps.UIContext, msgTSFailed, Core.Properties.Resources.Error_Title_Unauthorized, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                    if (r == DialogResult.Ignore)
                    {
                        Logger.Log("Attempting to continue without timestamp section", Logger.Verbosity.DEFAULT);
                        sigProps.AddTimestamp = false;
                        doc?.Dispose();
                        // The nested call reopens the same stream with the changed sigProps and
                        // resets RetryCount itself. Its result becomes this call's result, and
                        // this call's finally still runs afterwards.
                        result = SignPDFStream(stream, docPass, sigProps);
                    }
                    else if (r == DialogResult.Retry)
                    {
                        bool bLoginSuccess;
                        // With FFAuth no dialog is needed, because the next attempt fetches a new
                        // token for the cartridge account. Otherwise a TSA login dialog, created
                        // once and kept in LoginDialog, must be confirmed with OK.
                        if (Common.UserData != null && Common.UserData.FFAuth != null)
                        {
                            Logger.Log("This is some kind of FF fix. Attempting regular retry that makes another token request etc ...", Logger.Verbosity.DEFAULT);
                            bLoginSuccess = true;
                        }
                        else
                        {
                            Logger.Log("Retrying with new credentials", Logger.Verbosity.DEFAULT);
                            if (LoginDialog == null)
                                LoginDialog = new TSALoginDlg(true);
                            bLoginSuccess = LoginDialog.ShowDialog() == DialogResult.OK;
                        }

                        if (bLoginSuccess)
                        {
                            doc?.Dispose();
                            // After a successful login the credentials are taken from the default
                            // TSA before the retry, so the next attempt uses what the dialog left
                            // there.
                            sigProps.TSAUsername = Common.DefaultTSA.User;
                            sigProps.TSAPassword = Common.DefaultTSA.Password;
                            result = SignPDFStream(stream, docPass, sigProps);
                        }
                        else
                        {
                            Logger.Log("User aborted password change", Logger.Verbosity.DEFAULT);
                        }
                    }
                    else
                    {
                        Logger.Log("Aborting whole sig proceess", Logger.Verbosity.DEFAULT);
                    }
                }
                else if (RetryCount == 402)
                {
                    Logger.Log("Internal TSA error (402)", Logger.Verbosity.DEFAULT);
                    // On a 402, Yes signs again without a timestamp. No turns off the timestamp
                    // request in sigProps and ends with GeneralError.
                    if (Util.InvokeMessageBox(sigProps.UIContext, Core.Properties.Resources.Error_Sign_EmptyCartridge, Core.Properties.Resources.Error_Title_EmptyCartridge, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        Logger.Log("Attempting to continue without timestamp section", Logger.Verbosity.DEFAULT);
                        sigProps.AddTimestamp = false;
                        doc?.Dispose();
                        result = SignPDFStream(stream, docPass, sigProps);
                    }
                    else
                    {
                        Logger.Log("Stamp was refused. Aborting whole sig process", Logger.Verbosity.DEFAULT);
                        sigProps.AddTimestamp = false;
                        result = SignerErrorCode.GeneralError;
                    }
                }
                else if (RetryCount == 404)
                {
                    Logger.Log("TSA was not found on provided url (404 not found)", Logger.Verbosity.DEFAULT);
                    if (sigProps.DisableMessages)
                        SetErrorText(Core.Properties.Resources.Error_Sign_TSANotFound);
                    else
                        Util.InvokeMessageBox(sigProps.UIContext, Core.Properties.Resources.Error_Sign_TSANotFound, Core.Properties.Resources.Error_Title_Sign, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    result = SignerErrorCode.GeneralError;
                }
                else
                {
                    Logger.Log("Unexpected error: " + e.ToString(), Logger.Verbosity.DEFAULT);
                    string exMsg = e.Message;
                    // Exception messages starting with "Internal error" are shown as the
                    // secured-document message instead of their own text.
                    if (exMsg.StartsWith("Internal error"))
                    {
                        exMsg = Core.Properties.Resources.Error_Sign_Secured;
                    }
                    if (sigProps.DisableMessages)
                        SetErrorText(exMsg);
                    else
                        Util.InvokeMessageBox(sigProps.UIContext, String.Format(Core.Properties.Resources.Error_Sign_General, exMsg), Core.Properties.Resources.Error_Title_Sign, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    result = SignerErrorCode.GeneralError;
                }
            }
            finally
            {
                // The security handler is disposed on every path. The document's event handlers
                // are always detached, but the document is disposed only when DisposeDocument is
                // set, so the caller owns it otherwise.
                secHandler?.Dispose();
                if (doc != null)
                {
                    // Unsubscribe handlers
                    if (docPass != null)
                    {
                        doc.OnDecryptionInfoNeeded -= ValidatePdfUserPassword;
                    }
                    doc.OnBeforeSign -= AddSignatureDictionaries;
                    if (sigProps.DisposeDocument)
                    {
                        doc.Dispose();
                    }
                    else
                    {
                        Logger.Log("Signer will not dispose document", Logger.Verbosity.DEFAULT);
                    }
                }

                // The stream is disposed on every path, including after a recursive retry, so the
                // caller cannot use it after this method returns.
                stream?.Dispose();
                Logger.Log(String.Format("Signing finished with result {0}", result), Logger.Verbosity.DEFAULT);
                Logger.Unindent(1);
            }
            return result;
        }
    }
}
