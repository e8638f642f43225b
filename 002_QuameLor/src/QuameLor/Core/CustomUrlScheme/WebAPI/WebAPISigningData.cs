/*
 * Reads the settings shared by signing tasks: timestamp server, signing certificate, reason,
 * locality, NoGUI and PDF isolation mode. Each one comes from the batch when the batch supplies
 * it, and otherwise from the first matching element of the task XML. Setting SigningCertID looks
 * the certificate up in the local store and caches its chain in a static dictionary shared by all
 * instances; SigningCertChain and SigningCert read from that dictionary.
 * UpdateSigningCertificateChain adds a chain chosen elsewhere to the same cache and reruns the
 * NoGUI check, which needs a resolved certificate and an output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using SBCustomCertStorage;
using SBX509;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Encapsulates WebAPI signing data.
    /// </summary>
    public abstract class WebAPISigningData : WebAPIData
    {
        protected const String XML_NODE_TIMESTAMP = "timestamp";
        protected const String XML_ATTR_TIMESTAMP_URL = "url";
        protected const String XML_ATTR_TIMESTAMP_LOGIN = "login";
        protected const String XML_ATTR_TIMESTAMP_PASSWORD = "password";
        protected const String XML_ATTR_TIMESTAMP_REQUIRED = "required";
        protected const String XML_ATTR_TIMESTAMP_ALLOWED = "allowed";
        protected const String XML_NODE_SIGNING_CERTIFICATE = "certificate";
        protected const String XML_ATTR_SIGNING_CERTIFICATE_ID = "id";
        protected const String XML_ATTR_SIGNING_CERTIFICATE_SUBSTITUTE = "substitute";
        protected const String XML_NODE_REASON = "reason";
        protected const String XML_NODE_LOCALITY = "locality";
        protected const String XML_ATTR_NO_GUI = "NoGUI";
        protected const String XML_NODE_SIGNPDF_ISOLATION = "SignPDFIsolation";

        /// <summary>
        /// Taken as is from the batch when it has one, otherwise built from the task's first
        /// timestamp element; stays null when neither exists.
        /// </summary>
        public WebAPITimestampParams TSParams = null;

        public WebAPISigningData(XmlElement task, Boolean isPartOfBatch, WebAPIBatchData batch)
            : base(task, isPartOfBatch, batch)
        {
            XmlNodeList nodes = null;

            // The chained assignment goes through the SigningCertID setter, and ResolveCertificate
            // returns at once for null.
            SigningCertID = Reason = Locality = null;

            if ((batch) != null && (batch.TSParams != null))
            {
                Log("TSParams =");
                TSParams = batch.TSParams;
            }
            else
            {
                nodes = task.GetElementsByTagName(XML_NODE_TIMESTAMP);
                if (nodes != null)
                {
                    if (nodes.Count > 0)
                    {
                        XmlElement el = (XmlElement)(nodes[0]);

                        // Boolean.TryParse accepts only "true" or "false" in any case; a missing
                        // attribute reads as an empty string, fails parsing and is logged as
                        // invalid, which leaves the defaults of required false and allowed true.
                        Boolean aRequired = false;

                        String anAttr = el.GetAttribute(XML_ATTR_TIMESTAMP_REQUIRED);
                        if (anAttr != null)
                        {
                            if (!Boolean.TryParse(anAttr, out aRequired))
                            {
                                Log(String.Format("Invalid attribute value: '{0}'=\"{1}\"", XML_ATTR_TIMESTAMP_REQUIRED, anAttr));
                            }
                        }

                        Log(String.Format("Required = {0}", aRequired));

                        Boolean anAllowed = true;

                        anAttr = el.GetAttribute(XML_ATTR_TIMESTAMP_ALLOWED);
                        if (Boolean.TryParse(anAttr, out Boolean aParsedAllowed))
                        {
                            anAllowed = aParsedAllowed;
                        }
                        else
                        {
                            Log(String.Format("Invalid attribute value: '{0}'=\"{1}\"", XML_ATTR_TIMESTAMP_ALLOWED, anAttr));
                        }

                        Log(String.Format("Allowed = {0}", anAllowed));

                        TSParams = new WebAPITimestampParams(el.GetAttribute(XML_ATTR_TIMESTAMP_URL),
                            el.GetAttribute(XML_ATTR_TIMESTAMP_LOGIN), el.GetAttribute(XML_ATTR_TIMESTAMP_PASSWORD), aRequired,
                            anAllowed);
                    }
                }
            }

            // A blank batch certificate ID falls through to the task's own certificate element;
            // the substitute flag is copied from the batch only together with its ID.
            if ((batch) != null && (!String.IsNullOrWhiteSpace(batch.SigningCertID)))
            {
                Log(String.Format("SigningCertID from Batch = '{0}'", batch.SigningCertID));
                SigningCertID = batch.SigningCertID;
                SubstituteCertificateAllowed = batch.SubstituteCertificateAllowed;
            }
            else
            {
                nodes = task.GetElementsByTagName(XML_NODE_SIGNING_CERTIFICATE);

                if (nodes != null)
                {
                    if (nodes.Count > 0)
                    {
                        XmlElement cert = (XmlElement)(nodes[0]);

                        SigningCertID = cert.GetAttribute(XML_ATTR_SIGNING_CERTIFICATE_ID);
                        Boolean bResult;
                        // A missing or unparsable substitute attribute leaves
                        // SubstituteCertificateAllowed at false.
                        if (Boolean.TryParse(cert.GetAttribute(XML_ATTR_SIGNING_CERTIFICATE_SUBSTITUTE), out bResult))
                        {
                            SubstituteCertificateAllowed = bResult;
                        }

                        Log($"SigningCertID = {Util.StringValueOrNullStr(SigningCertID)}, SubstituteCertificateAllowed = {SubstituteCertificateAllowed}");
                    }
                }
            }

            // A non-null batch reason wins even when it is empty; otherwise the text of the first
            // reason element is used.
            if ((batch != null) && (batch.Reason != null))
            {
                Log(String.Format("Reason from Batch ='{0}'", batch.Reason));
                Reason = batch.Reason;
            }
            else
            {
                nodes = task.GetElementsByTagName(XML_NODE_REASON);
                if (nodes != null)
                {
                    if (nodes.Count > 0)
                    {
                        XmlElement reasonElem = (XmlElement)(nodes[0]);
                        Reason = reasonElem.InnerText;

                        Log(String.Format("Reason = '{0}'", Reason));
                    }
                }
            }

            // Follows the same rule as the reason.
            if ((batch != null) && (batch.Locality != null))
            {
                Log(String.Format("Locality from Batch ='{0}'", batch.Locality));
                Locality = batch.Locality;
            }
            else
            {
                nodes = task.GetElementsByTagName(XML_NODE_LOCALITY);
                if (nodes != null)
                {
                    if (nodes.Count > 0)
                    {
                        XmlElement locationElem = (XmlElement)(nodes[0]);
                        Locality = locationElem.InnerText;

                        Log(String.Format("Locality = '{0}'", Locality));
                    }
                }
            }

            // Any batch decides NoGUI alone, even when its flag is false; without a batch, the
            // mere presence of a NoGUI element turns it on, whatever its content.
            if (batch != null)
            {
                Log("NoGUIRequested from Batch");

                NoGUIRequested = batch.NoGUIRequested;
            }
            else
            {
                nodes = task.GetElementsByTagName(XML_ATTR_NO_GUI);

                NoGUIRequested = ((nodes != null) && (nodes.Count > 0));
                if (NoGUIRequested)
                {
                    Log("NoGUIRequested = true");
                }
            }

            // Without a batch value, the element text is parsed case-insensitively as a
            // SignPDFIsolationMode name; text that fails parsing leaves the property null, and
            // that null is still logged.
            if ((batch != null) && (batch.SignPDFIsolation.HasValue))
            {
                Log($"SignPDFIsolation from batch = {batch.SignPDFIsolation}");
                SignPDFIsolation = batch.SignPDFIsolation;
            }
            else
            {
                nodes = task.GetElementsByTagName(XML_NODE_SIGNPDF_ISOLATION);

                if ((nodes != null) && (nodes.Count > 0))
                {
                    if (Enum.TryParse(((XmlElement)(nodes[0])).InnerText, true, out SignPDFIsolationMode aMode))
                    {
                        SignPDFIsolation = aMode;
                    }

                    Log($"SignPDFIsolation = {SignPDFIsolation}");
                }
            }
        }

        /// <summary>
        /// Every assignment, including the constructor's, triggers a certificate lookup;
        /// UpdateSigningCertificateChain writes the backing field directly and so skips the lookup.
        /// </summary>
        public String SigningCertID { 
            get => mSigningCertID;
            protected set {
                mSigningCertID = value;

                ResolveCertificate();
            }
        }

        public Boolean SubstituteCertificateAllowed { get; protected set; } = false;

        /// <summary>
        /// Returns null when no ID is set or the ID's chain was never cached, e.g. because the
        /// local store lookup found nothing.
        /// </summary>
        public TElMemoryCertStorage SigningCertChain { get {
                if ((mCertChainCache != null) && (SigningCertID != null))
                {
                    if (mCertChainCache.TryGetValue(SigningCertID, out TElMemoryCertStorage aChain))
                    {
                        return aChain;
                    }
                }

                return null;
            } }

        /// <summary>
        /// The first certificate of the cached chain is treated as the signing certificate; an
        /// empty chain gives null.
        /// </summary>
        public TElX509Certificate SigningCert { get {
                TElMemoryCertStorage chain = SigningCertChain;
                if (chain != null)
                {
                    if (chain.Count > 0)
                    {
                        return chain.get_Certificates(0);
                    }
                }

                return null;
            } }

        public String Reason { get; protected set; } = null;

        public String Locality { get; protected set; } = null;

        /// <summary>
        /// True only when a timestamp URL is given; a blank URL counts as no override.
        /// </summary>
        public Boolean IsOverridingTimeStamp { get => !string.IsNullOrWhiteSpace(TSParams?.Url); }

        /// <summary>
        /// With no timestamp settings at all, a timestamp is not required but is allowed.
        /// </summary>
        public Boolean TimeStampRequired { get => TSParams?.Required ?? false; }
        public Boolean TimeStampAllowed { get => TSParams?.Allowed ?? true; }

        public SignPDFIsolationMode? SignPDFIsolation { get; private set; }

        /// <summary>
        /// Static, so a chain found for one task is reused by every later task with the same ID for
        /// the life of the process.
        /// </summary>
        private static Dictionary<String, TElMemoryCertStorage> mCertChainCache = null;
        private String mSigningCertID = null;

        /// <summary>
        /// A blank ID does nothing and a cached ID is not looked up again; a lookup that finds
        /// nothing adds no entry, so the next assignment of the same ID searches again.
        /// </summary>
        private void ResolveCertificate()
        {
            if (String.IsNullOrWhiteSpace(mSigningCertID))
            {
                return;
            }

            if (mCertChainCache == null)
            {
                mCertChainCache = new();
            }

            if (mCertChainCache.ContainsKey(mSigningCertID))
            {
                return;
            }

            Log($"Trying to find certificate using req. id. = '{mSigningCertID}'");
            TElMemoryCertStorage aCertStore = CertDlg.FindLocalCertificateById(mSigningCertID, true);
            if (aCertStore != null)
            {
                mCertChainCache.Add(SigningCertID, aCertStore);
            }
        }

        protected override Boolean CheckNoGUICompliance()
        {
            // result starts false and the finally block copies it to NoGUICompliant on every exit,
            // so an exception leaves the task non-compliant; when NoGUI was not requested, false
            // is returned without clearing earlier errors.
            Boolean result = false;

            try
            {
                if (NoGUIRequested)
                {
                    ClearNoGUIComplianceErrors();

                    // A batch passes as a whole; a single task needs a resolved signing
                    // certificate and then an output, and only the first missing item is recorded
                    // as an error.
                    if (this is WebAPIBatchData)
                    {
                        result = true;
                    }
                    else if (SigningCert == null)
                    {
                        AddNoGUIComplianceError(Properties.Resources.Error_WebAPI_NoGUICompliance_SigningCertificateNotSet);
                    }
                    else if (String.IsNullOrEmpty(Output))
                    {
                        AddNoGUIComplianceError(Properties.Resources.Error_WebAPI_NoGUICompliance_OutputNotSet);
                    }
                    else
                    {
                        result = true;
                    }
                }

                return result;
            }
            finally
            {
                NoGUICompliant = result;
            }
        }

        /// <summary>
        /// A null or empty storage is ignored; otherwise the ID of its first certificate becomes
        /// the signing ID.
        /// </summary>
        public void UpdateSigningCertificateChain(TElMemoryCertStorage certStorage)
        {
            if ((certStorage == null) || (certStorage.Count == 0))
            {
                return;
            }

            mSigningCertID = certStorage.get_Certificates(0).CreateCertificateID();

            if (mCertChainCache == null)
            {
                mCertChainCache = new();
            }

            // An ID already in the cache keeps its earlier chain and skips the compliance recheck.
            if (mCertChainCache.ContainsKey(mSigningCertID))
            {
                return;
            }

            Log(String.Format("Found {0} cert. chain entries: [{1}]", certStorage.Count, certStorage.JoinToString(",")));
            mCertChainCache.Add(mSigningCertID, certStorage);
            // Rechecked because a missing certificate may have been the only thing keeping a NoGUI
            // task from compliance.
            CheckNoGUICompliance();
        }

        /// <summary>
        /// Shows a Yes/No error message over the given form and returns the user's choice; the
        /// single-document text is used only when this object is neither a batch nor part of one.
        /// </summary>
        public DialogResult DisplayCertificateSubstitutionDialog(System.Windows.Forms.Form form)
        {
            String message;

            if (!IsPartOfBatch && !(this is WebAPIBatchData))
            {
                message = Properties.Resources.Error_WebAPI_CertificateNotFound_SelectDifferent_SingleDocument;
            }
            else
            {
                message = Properties.Resources.Error_WebAPI_CertificateNotFound_SelectDifferent_WholeBatch;
            }

            return Util.ShowMessage(form, message, Properties.Resources.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Error, false);
        }
    }
}
