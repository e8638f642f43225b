/*
 * Base for signing tasks that resolves timestamp settings, signing-certificate ID, reason,
 * locality and the no-GUI flag from the task XML. A parent batch supplies any value it has, and
 * that value takes precedence over the task's own. Assigning SigningCertID looks up the local
 * certificate chain and caches it in a static dictionary keyed by ID, which all instances share.
 * SigningCertChain and SigningCert read from that cache. UpdateSigningCertificateChain installs a
 * chain obtained elsewhere and then reruns CheckNoGUICompliance, which requires a certificate and
 * an output.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Properties;
using System.Collections.Generic;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public abstract class WebAPISigningData : WebAPIData
    {
        protected const string XML_NODE_TIMESTAMP = "timestamp";
        protected const string XML_ATTR_TIMESTAMP_URL = "url";
        protected const string XML_ATTR_TIMESTAMP_LOGIN = "login";
        protected const string XML_ATTR_TIMESTAMP_PASSWORD = "password";
        protected const string XML_ATTR_TIMESTAMP_REQUIRED = "required";
        protected const string XML_ATTR_TIMESTAMP_ALLOWED = "allowed";

        /// <summary>
        /// Stays null when neither the batch nor the task supplies timestamp settings. The three
        /// timestamp properties below define what null means.
        /// </summary>
        public WebAPITimestampParams TSParams;

        /// <summary>
        /// Shared by every instance and created on first use. In this code entries are only added,
        /// never removed.
        /// </summary>
        private static Dictionary<string, SBCustomCertStorage.TElMemoryCertStorage> mCertificateChainsByID = null;

        private string mSigningCertID;
        private string mReason;
        private string mLocality;

        public WebAPISigningData(XmlElement task, bool isPartOfBatch, WebAPIBatchData batch) : base(task, isPartOfBatch, batch)
        {
            XmlNodeList childNodes;

            // Assigning null through SigningCertID calls LoadSigningCert, which returns at once
            // for a blank ID.
            this.Locality = this.Reason =  this.SigningCertID = null;

            childNodes = null;
            if (batch != null && batch.TSParams != null)
            {
                Log("Overriding timestamp settings set by parent batch task.");
                // The batch's settings object is reused as a whole, so the task shares it with the
                // batch.
                TSParams = batch.TSParams;
            }
            else
            {
                childNodes = task.GetElementsByTagName(XML_NODE_TIMESTAMP);
                if (childNodes != null)
                {
                    if (childNodes.Count > 0)
                    {
                        XmlElement tsNode = (XmlElement)childNodes[0];
                        string sRequired = tsNode.GetAttribute(XML_ATTR_TIMESTAMP_REQUIRED);
                        bool bRequired = false;
                        // GetAttribute gives an empty string for a missing attribute, so this test
                        // always passes. TryParse then fails, the code logs, and bRequired stays
                        // false. "True" would give true.
                        if (sRequired != null)
                        {
                            if (!bool.TryParse(sRequired, out bRequired))
                                Log("Invalid timestamp setting (" + sRequired + ")!");
                        }
                        Log("Timestamp required = " + bRequired);

                        // Allowed defaults to true and keeps that value when the attribute is
                        // missing or not a boolean. The invalid-setting log is still written in
                        // both cases.
                        bool bAllowed = true;
                        string sAllowed = tsNode.GetAttribute(XML_ATTR_TIMESTAMP_ALLOWED);
                        if (bool.TryParse(sAllowed, out bool bTmp))
                            bAllowed = bTmp;                        
                        else
                            Log("Invalid timestamp setting (" + sAllowed + ")!");

                        Log(string.Format("Timestamp allowed = {0}", bAllowed));

                        // Missing url, login or password attributes arrive as empty strings.
                        this.TSParams = new WebAPITimestampParams(tsNode.GetAttribute(XML_ATTR_TIMESTAMP_URL),
                            tsNode.GetAttribute(XML_ATTR_TIMESTAMP_LOGIN), tsNode.GetAttribute(XML_ATTR_TIMESTAMP_PASSWORD),
                            bRequired, bAllowed);
                    }
                }
            }

            // A batch certificate ID takes precedence only when it is not blank. Otherwise the
            // first matching element in the task supplies it.
            if (batch != null && !string.IsNullOrWhiteSpace(batch.SigningCertID))
            {
                Log("Overriding cert ID (" + batch.SigningCertID + ") set by parent batch task.");
                this.SigningCertID = batch.SigningCertID;
            }
            else
            {
                childNodes = task.GetElementsByTagName(XML_ATTR_SIGN_CERT);
                if (childNodes != null)
                {
                    if (childNodes.Count > 0)
                    {
                        // Assigning through the property triggers the chain lookup in
                        // LoadSigningCert.
                        this.SigningCertID = ((XmlElement)childNodes[0]).GetAttribute(XML_ATTR_SIGN_CERT_ID);
                            
                        Log("New cert ID: " + Util.StringValueOrNullStr(this.SigningCertID));
                    }
                }
            }

            // Only null is tested here, so an empty batch reason still takes precedence over the
            // task's reason.
            if (batch != null && batch.Reason != null)
            {
                Log("Overriding reason (" + batch.Reason + ") set by parent batch task.");
                this.Reason = batch.Reason;
            }
            else
            {
                childNodes = task.GetElementsByTagName(XML_SIGN_REASON);
                if (childNodes != null && childNodes.Count > 0)
                {
                    XmlElement node = (XmlElement)childNodes[0];
                    Reason = node.InnerText;
                    Log("New reason: " + Reason + ".");
                }
            }

            if (batch != null && batch.Locality != null)
            {
                Log("Overriding reason (" + batch.Locality + ") set by parent batch task.");
                this.Locality = batch.Locality;
            }
            else
            {
                childNodes = task.GetElementsByTagName(XML_SIGN_LOCALITY);
                if (childNodes != null && childNodes.Count > 0)
                {
                    XmlElement node = (XmlElement)childNodes[0];
                    Locality = node.InnerText;
                    Log("New reason: " + Locality + ".");
                }
            }

            // Any parent batch decides the flag, even when its value is false. Without a batch,
            // the element's presence alone sets it.
            if (batch != null)
            {
                Log("Overriding NoGUI request set by parent batch task.");
                NoGUIRequested = batch.NoGUIRequested;
            }
            else
            {
                childNodes = task.GetElementsByTagName(XML_FLAG_NO_GUI);
                NoGUIRequested = childNodes != null && childNodes.Count > 0;
                if (NoGUIRequested)
                    Log("NoGUI request set.");
            }
        }

        /// <summary>
        /// Nothing happens for a blank ID or an ID that is already cached. A failed lookup adds no
        /// entry, so setting the same ID again tries the lookup again.
        /// </summary>
        private void LoadSigningCert()
        {
            if (string.IsNullOrWhiteSpace(this.mSigningCertID))
                return;

            if (mCertificateChainsByID == null)
                mCertificateChainsByID = new Dictionary<string, SBCustomCertStorage.TElMemoryCertStorage>();

            if (mCertificateChainsByID.ContainsKey(this.mSigningCertID))
                return;

            Log("Opening local certificate with ID " + this.mSigningCertID + ".");
            var chain = CertDlg.FindLocalCertificateById(mSigningCertID, true);

            if (chain != null)
                mCertificateChainsByID.Add(this.mSigningCertID, chain);
        }

        public string SigningCertID
        {
            get => this.mSigningCertID;
            protected set
            {
                this.mSigningCertID = value;
                LoadSigningCert();
            }
        }

        /// <summary>
        /// Returns null when no ID is set or no chain was cached for it.
        /// </summary>
        public SBCustomCertStorage.TElMemoryCertStorage SigningCertChain
        {
            get
            {
                if (mCertificateChainsByID != null && SigningCertID != null && mCertificateChainsByID.TryGetValue(SigningCertID, out var certChain))
                    return certChain;
                else
                    return null;
            }
        }

        /// <summary>
        /// The first certificate in the cached chain is treated as the signing certificate.
        /// </summary>
        public SBX509.TElX509Certificate SigningCert
        {
            get
            {
                var certChain = this.SigningCertChain;
                                
                if (certChain is object && certChain.Count > 0)
                    return certChain.get_Certificates(0);
                else
                    return null;
            }
        }

        public string Reason
        {
            get => this.mReason;
            protected set => this.mReason = value;
        }

        public string Locality
        {
            get => this.mLocality;
            protected set => this.mLocality = value;
        }

        /// <summary>
        /// A timestamp URL overrides the default only when it is non-blank. Without settings, a
        /// timestamp is not required but is allowed.
        /// </summary>
        public bool IsOverridingTimeStamp => TSParams != null && !string.IsNullOrWhiteSpace(TSParams.Url);

        public bool TimeStampRequired => TSParams != null && TSParams.Required;

        public bool TimeStampAllowed => TSParams == null || TSParams.Allowed;

        /// <summary>
        /// The error list is cleared and refilled only when no-GUI is requested. A batch is always
        /// compliant. Otherwise only the first missing item, the certificate and then the output,
        /// is reported. The finally block stores res in NoGUICompliant even if an exception is
        /// thrown.
        /// </summary>
        protected override bool CheckNoGUICompliance()
        {
            bool res = false;
            try
            {
                if (NoGUIRequested)
                {
                    ClearNoGUIComplianceErrors();

                    if (this is WebAPIBatchData)
                    {
                        // Batch sign does not require ANYTHING specific to become nogui-compliant.
                        res = true;
                    }
                    else if (SigningCert is null)
                        AddNoGUIComplianceError(Resources.Error_WebAPI_NoGUICompliance_SigningCertificateNotSet);
                    else if (string.IsNullOrEmpty(Output))
                        AddNoGUIComplianceError(Resources.Error_WebAPI_NoGUICompliance_OutputNotSet);
                    else
                        res = true;
                }
                return res;
            }
            finally
            {
                this.NoGUICompliant = res;
            }
        }

        /// <summary>
        /// Empty or null storage is ignored.
        /// </summary>
        public void UpdateSigningCertificateChain(SBCustomCertStorage.TElMemoryCertStorage certStorage)
        {
            if (certStorage == null || certStorage.Count == 0)
                return;

            // Setting the field directly skips LoadSigningCert and its local lookup, because the
            // chain is supplied here.
            this.mSigningCertID = certStorage.get_Certificates(0).CreateCertificateID();

            if (mCertificateChainsByID == null)
                mCertificateChainsByID = new Dictionary<string, SBCustomCertStorage.TElMemoryCertStorage>();

            // If the ID is already cached, the existing chain is kept rather than the one passed
            // in, and the compliance check is not rerun.
            if (mCertificateChainsByID.ContainsKey(this.mSigningCertID))
                return;

            mCertificateChainsByID.Add(this.mSigningCertID, certStorage);

            bool b = CheckNoGUICompliance();
        }
    }
}
