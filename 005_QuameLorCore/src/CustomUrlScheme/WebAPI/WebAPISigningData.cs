/*
 * Base for signing tasks. Its constructor collects the timestamp settings, signing certificate ID,
 * reason, locality and NoGUI flag. Each value comes from the parent batch when the batch has it,
 * and otherwise from the first matching element in the task XML. Setting SigningCertID resolves
 * the certificate chain and caches it in a static dictionary keyed by certificate ID and shared by
 * every instance, so SigningCertChain and SigningCert are lookups in that cache. The public
 * UpdateSigningCertificateChain overload accepts a chain directly and derives the ID from its
 * first certificate. CheckNoGUICompliance decides whether the task can run without a dialog: it
 * requires a resolved certificate and a non-empty Output.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Properties;
using SBCustomCertStorage;
using SBPKITyp;
using Pritano;
using SBX509;
using Newtonsoft.Json;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public abstract class WebAPISigningData : WebAPIData
    {
        #region Public ConstantFields
        protected const string XML_NODE_TIMESTAMP = "timestamp";
        protected const string XML_ATTR_TIMESTAMP_URL = "url";
        protected const string XML_ATTR_TIMESTAMP_LOGIN = "login";
        protected const string XML_ATTR_TIMESTAMP_PASSWORD = "password";
        protected const string XML_ATTR_TIMESTAMP_REQUIRED = "required";
        protected const string XML_ATTR_TIMESTAMP_ALLOWED = "allowed";
        #endregion

        #region Public InstanceFields
        /// <summary>
        /// This is either the batch's object, shared by reference, or one built from the task's
        /// timestamp element. It is null when neither exists, and the timestamp properties then
        /// report no override, not required, allowed.
        /// </summary>
        public WebAPITimestampParams TSParams;
        #endregion

        #region Private StaticFields
        /// <summary>
        /// Shared across all instances: once a chain is stored for an ID, later tasks with the same
        /// ID reuse it without another search. It is created on the first non-blank ID.
        /// </summary>
        private static Dictionary<string, TElMemoryCertStorage> mCertChainLookup;
        #endregion

        #region Private fields
        private string mSigningCertID;
        private string mReason;
        private string mLocality;

        #endregion

        #region Public Properties

        public string SigningCertID
        {
            get { return mSigningCertID; }
            // Setting the ID immediately tries to resolve and cache its chain. A null or
            // whitespace ID is stored and nothing else happens.
            protected set
            {
                mSigningCertID = value;
                UpdateSigningCertificateChain();
            }
        }

        /// <summary>
        /// Returns the cached chain for the current ID. It returns null when the cache does not
        /// exist yet or holds no entry for that ID, for instance after a failed search.
        /// </summary>
        public TElMemoryCertStorage SigningCertChain
        {
            get
            {
                if (mCertChainLookup != null && SigningCertID != null)
                {
                    // A null SigningCertID, which happens when the lookup has been created but the
                    // ID was never set, is skipped.
                    if (mCertChainLookup.TryGetValue(SigningCertID, out var chain))
                    {
                        return chain;
                    }
                }

                return null;
            }
        }


        public SBX509.TElX509Certificate SigningCert
        {
            get
            {
                // The signing certificate is the first entry of the chain. An empty or missing
                // chain yields null, which the compliance check reports as an unset certificate.
                var chain = SigningCertChain;
                if (chain != null)
                {
                    if (chain.Count > 0)
                    {
                        return chain.get_Certificates(0);
                    }
                }

                return null;
            }
        }

        public string Reason
        {
            get { return mReason; }
            protected set { mReason = value; }
        }

        public string Locality
        {
            get { return mLocality; }
            protected set { mLocality = value; }
        }

        public bool IsOverridingTimeStamp
        {
            get
            {
                // A timestamp URL override counts only if TSParams exists and its URL has
                // non-whitespace text.
                if (TSParams != null)
                    return !string.IsNullOrWhiteSpace(TSParams.Url);

                return false;
            }

        }

        public bool TimeStampRequired
        {
            get
            {

                // Without TSParams, a timestamp is not required.
                if (TSParams != null)
                    return TSParams.Required;

                return false;
            }
        }

        public bool TimeStampAllowed
        {
            get
            {
                // Without TSParams, timestamps stay allowed, matching the default used when the
                // allowed attribute cannot be parsed.
                if (TSParams != null)
                    return TSParams.Allowed;
                return true;
            }
        }
        #endregion

        #region Constructor
        public WebAPISigningData(XmlElement task, bool isPartOfBatch, WebAPIBatchData batch) : base(task,
            isPartOfBatch, batch)
        {
            // The ID is assigned through its setter; a null value returns early from the chain
            // lookup.
            Locality = null;
            SigningCertID = null;
            Reason = null;
            XmlNodeList nodelist = null;

            // Batch timestamp settings take precedence, and the task's own timestamp element is
            // then ignored.
            if (batch != null && batch.TSParams != null)
            {
                Log("InitializingTSParams from batch");
                TSParams = batch.TSParams;
            }
            else
            {
                nodelist = task.GetElementsByTagName(XML_NODE_TIMESTAMP);
                if (nodelist != null)
                {
                    if (nodelist.Count > 0)
                    {
                        // Only the first timestamp element found anywhere below the task is read.
                        XmlElement elTS = nodelist[0] as XmlElement;
                        bool timestampRequired = false;
                        // A missing attribute reads as an empty string, which fails to parse, is
                        // logged and leaves Required false. bool.TryParse accepts true and false
                        // in any casing.
                        var requaredValue = elTS.GetAttribute(XML_ATTR_TIMESTAMP_REQUIRED);
                        if (requaredValue != null)
                        {
                            if (!bool.TryParse(requaredValue, out timestampRequired))
                            {
                                Log("Failed to parse bool value from:" + requaredValue);
                            }
                        }

                        Log("TSParams.Required: " + timestampRequired);
                        // Allowed defaults to true and only a parsable value changes it. So
                        // allowed="false" forbids timestamps, while a missing or malformed
                        // attribute keeps them allowed.
                        bool timestampAllowed = true;
                        var allowedValue = elTS.GetAttribute(XML_ATTR_TIMESTAMP_ALLOWED);
                        if (bool.TryParse(allowedValue, out var val))
                        {
                            timestampAllowed = val;
                        }
                        else
                        {
                            Log($"Failed to parse bool value from: {allowedValue}");
                        }
                        Log($"TSParams.Allowed: {timestampAllowed}");
                        // URL, login and password are passed as read, so absent attributes arrive
                        // as empty strings. An empty URL makes IsOverridingTimeStamp false.
                        TSParams = new WebAPITimestampParams(elTS.GetAttribute(XML_ATTR_TIMESTAMP_URL),
                            elTS.GetAttribute(XML_ATTR_TIMESTAMP_LOGIN),
                            elTS.GetAttribute(XML_ATTR_TIMESTAMP_PASSWORD),
                            timestampRequired, timestampAllowed);
                    }
                }
            }


            if (batch != null)
            {
                // A batch ID that is null, empty or whitespace lets the task's own certificate
                // element supply the ID. Reason and Locality below differ: any non-null batch
                // value wins there.
                if (!string.IsNullOrWhiteSpace(batch.SigningCertID))
                {
                    Log("Using batch certificate ID: " + batch.SigningCertID);
                    SigningCertID = batch.SigningCertID;
                }
                else
                {
                    nodelist = task.GetElementsByTagName("certificate");
                    if (nodelist != null)
                    {
                        if (nodelist.Count > 0)
                        {
                            XmlElement elCert = nodelist[0] as XmlElement;
                            // Setting the ID here triggers the chain search and caching.
                            SigningCertID = elCert.GetAttribute("id");
                            Log("Signing certificate ID: " + Util.StringValueOrNullStr(SigningCertID));
                        }
                    }

                }

            }
            else
            {
                // Outside a batch, the first certificate element supplies the ID in the same way.
                nodelist = task.GetElementsByTagName("certificate");
                if (nodelist != null)
                {
                    if (nodelist.Count > 0)
                    {
                        XmlElement elCert = nodelist[0] as XmlElement;
                        SigningCertID = elCert.GetAttribute("id");
                        Log("Signing certificate ID: " + Util.StringValueOrNullStr(SigningCertID));
                    }
                }
            }

            // An empty but non-null batch reason still overrides the task's reason element.
            if (batch != null && batch.Reason != null)
            {
                Log("Using batch reason: " + batch.Reason);
                Reason = batch.Reason;
            }
            else
            {
                nodelist = task.GetElementsByTagName("reason");
                if (nodelist != null)
                {
                    if (nodelist.Count > 0)
                    {
                        XmlElement elReason = nodelist[0] as XmlElement;
                        // InnerText joins the text of the reason element and all its child nodes.
                        Reason = elReason.InnerText;
                        Log("Reason: " + Reason);
                    }
                }
            }

            if (batch != null && batch.Locality != null)
            {
                Log("Using batch locality: " + batch.Locality);
                Locality = batch.Locality;
            }
            else
            {
                nodelist = task.GetElementsByTagName("locality");
                if (nodelist != null)
                {
                    if (nodelist.Count > 0)
                    {
                        XmlElement elLocality = nodelist[0] as XmlElement;
                        Locality = elLocality.InnerText;
                        Log("Locality: " + Locality);
                    }
                }
            }

            if (batch != null)
            {
                Log("This task is part of batch");
                // Inside a batch, the task inherits the batch's NoGUI flag; its own NoGUI element
                // is not consulted.
                NoGUIRequested = batch.NoGUIRequested;

            }
            else
            {
                nodelist = task.GetElementsByTagName(XML_ATTR_NOGUI);
                // The element's presence alone requests NoGUI; its content and attributes are not
                // read.
                NoGUIRequested = nodelist != null && nodelist.Count > 0;
                if (NoGUIRequested)
                {
                    Log("NoGUI attribute recieved");
                }
            }
        }
        #endregion

        #region Private Methods

        private void UpdateSigningCertificateChain()
        {
            // Null or whitespace IDs are not looked up, so SigningCertChain stays null for them.
            if (string.IsNullOrWhiteSpace(mSigningCertID))
            {
                return;
            }

            if (mCertChainLookup == null)
            {
                mCertChainLookup = new Dictionary<string, TElMemoryCertStorage>();
            }

            // Once an ID has a cached chain, later assignments of that ID reuse it without
            // searching again.
            if (mCertChainLookup.ContainsKey(mSigningCertID))
            {
                return;
            }

            Log($"Signing certificate is {mSigningCertID}, looking for the certificate chain");
            // CertDlg.FindLocalCertificateById is called with true as its second argument. A null
            // result is not cached, so the next assignment of the same ID searches again.
            var certStorage = CertDlg.FindLocalCertificateById(mSigningCertID, true);

            if (certStorage != null)
            {
                mCertChainLookup.Add(SigningCertID, certStorage);
            }

        }
        #endregion


        protected override bool CheckNoGUICompliance()
        {
            bool retVal = false;
            try
            {
                // When NoGUI was not requested, the result is false and the previous error list is
                // left untouched.
                if (NoGUIRequested)
                {
                    // Errors are cleared first so that repeated checks report only the current
                    // state.
                    ClearNoGUIComplianceErrors();
                    // A batch object passes without the certificate and output checks.
                    if (this is WebAPIBatchData)
                    {
                        retVal = true;
                    }
                    else if (SigningCert == null)
                    {
                        // The checks run in order and stop at the first failure. A task missing
                        // both certificate and output therefore gets only the certificate error.
                        AddNoGUIComplianceError(Resources.Error_WebAPI_NoGUICompliance_SigningCertificateNotSet);
                    }
                    else if (string.IsNullOrEmpty(Output))
                    {
                        AddNoGUIComplianceError(Resources.Error_WebAPI_NoGUICompliance_OutputNotSet);
                    }
                    else
                    {
                        retVal = true;
                    }
                }

                return retVal;

            }
            finally
            {
                // The finally block stores the result even if a check throws, in which case
                // NoGUICompliant becomes false.
                NoGUICompliant = retVal;
            }
        }

        /// <summary>
        /// This overload takes a chain chosen elsewhere. The ID comes from CreateCertificateID on
        /// the first certificate and is written to the field directly, bypassing the setter and its
        /// local search. Null or empty storage changes nothing.
        /// </summary>
        public void UpdateSigningCertificateChain(TElMemoryCertStorage certStorage)
        {
            if (certStorage == null || certStorage.Count == 0)
            {
                return;
            }

            mSigningCertID = certStorage.get_Certificates(0).CreateCertificateID();
            if (mCertChainLookup == null)
            {
                mCertChainLookup = new Dictionary<string, TElMemoryCertStorage>();
            }

            // If a chain is already cached for that ID, the passed storage is not stored and the
            // method returns before rerunning the compliance check.
            if (mCertChainLookup.ContainsKey(mSigningCertID))
            {
                return;
            }

            mCertChainLookup.Add(mSigningCertID, certStorage);
            // Rechecking after the chain is cached lets a NoGUI task that failed for a missing
            // certificate become compliant.
            bool isCompliant = CheckNoGUICompliance();
        }
    }
}
