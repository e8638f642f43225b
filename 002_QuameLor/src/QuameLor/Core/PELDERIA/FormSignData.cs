using System;
using System.Linq;
using System.Net;
using System.IO;
using System.Xml;

using QuameLor.Core.Logging;
using System.Runtime.InteropServices.WindowsRuntime;

namespace QuameLor.Core.PELDERIA
{
    /// <summary>
    /// Evidence class for Signature Request
    /// </summary>
    public class FormSignData : FormData
    {
        public FormSignData() : base() { }

        public FormSignData(FormData commonData, Uri uri, XmlElement root) : base(commonData, uri)
        {
            // Without a root, every property keeps its default: strings stay null and both flags
            // stay false.
            if (root == null) return;

            XmlNodeList fcList = root.GetElementsByTagName(TagNames.FORM_CERT);
            // Only the first FORM_CERT element is used. When it is absent, the certificate ID,
            // filter and type stay null.
            if (fcList != null && fcList.Count > 0 && fcList[0] != null)
            {
                XmlElement formCert = (XmlElement)fcList[0];
                CertID = formCert.GetAttribute(AttributeNames.CERTID);
                CertFilterStr = formCert.GetAttribute(AttributeNames.FILTER);
                CertType = formCert.GetAttribute(AttributeNames.TYPE);
                var verbosity = formCert.GetAttribute(AttributeNames.GET_REASON);
                // Only a case-insensitive match with XStringTrue sets the flag. A missing
                // attribute reads as an empty string and leaves it false.
                GetReason = (verbosity != null && verbosity.Equals(NamespaceStrings.XStringTrue, StringComparison.OrdinalIgnoreCase));
                verbosity = formCert.GetAttribute(AttributeNames.GET_LOCATION);
                GetLocation = (verbosity != null && verbosity.Equals(NamespaceStrings.XStringTrue, StringComparison.OrdinalIgnoreCase));
            }

            XmlNodeList dataList = root.GetElementsByTagName(TagNames.CONTENT);
            if (dataList != null && dataList.Count > 0 && dataList[0] != null)
            {
                XmlElement fileData = (XmlElement)dataList[0];
                DataAlg = fileData.GetAttribute(AttributeNames.BINARYTYPE);
                // A missing or empty binary type falls back to XBinTypeSignaturePkcs7, so DataAlg
                // is never empty once a CONTENT element exists.
                if (string.IsNullOrEmpty(DataAlg))
                    DataAlg = NamespaceStrings.XBinTypeSignaturePkcs7;
                DataHashAlg = fileData.GetAttribute(AttributeNames.DATA_HASH_ALG);
                // The element text is stored as-is, and no Base64 decoding happens here.
                DataInBase64 = fileData.InnerText;
            }

            // Only the first PREVIEW element is used.
            var dpList = root.GetElementsByTagName(TagNames.PREVIEW);
            if (dpList != null && dpList.Count > 0 && dpList[0] != null)
            {
                XmlElement dataPreview = (XmlElement)dpList[0];
                DataPreviewUrl = dataPreview.GetAttribute(AttributeNames.PREVIEW_URL);
                // The inline preview text is the fallback. It is replaced only when the download
                // below returns 200 OK.
                DataPreviewStr = dataPreview.InnerText;
                if (!string.IsNullOrEmpty(DataPreviewUrl))
                {
                    try
                    {
                        Logger.DebugLog("Load from URL");
                        // The GET runs synchronously inside the constructor, so construction
                        // blocks until the response arrives or the request fails.
                        var request = (HttpWebRequest)WebRequest.Create(DataPreviewUrl);
                        request.Method = "GET";
                        // Every preview request carries a newly generated traceparent header.
                        request.Headers.Add("traceparent", Dalvavia.Generators.Traceparent.GenerateNew().ToString());
                        WebRequest requestWithProxy = Util.ApplyProxy(request);
                        using (var response = (HttpWebResponse)request.GetResponse())
                        {
                            if (response == null) Logger.Log("GET failed.", Logger.Verbosity.DEFAULT);
                            else Logger.Log($"GET status: {response.StatusCode}",Logger.Verbosity.DEFAULT);
                            // Any other status keeps the inline text. Failures that throw are
                            // caught below, logged, and also keep the inline text.
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                using (var responseStream = response.GetResponseStream())
                                {
                                    // On success the downloaded body overwrites the inline preview
                                    // text.
                                    DataPreviewStr = Util.StreamToString(responseStream);
                                }
                                Logger.DebugLog(DataPreviewStr);
                            }
                        }
                    } catch (Exception e) { Logger.Log("Url load failed: " + e.ToString(),Logger.Verbosity.DEFAULT); }
                }
            }
        }

        /// <summary>
        /// CertID for requested certificate, as provided by FORM_CERT/certid
        /// </summary>
        public string CertID { get; private set; }

        /// <summary>
        /// Filter string for certificates, as provided by FORM_CERT/filter
        /// </summary>
        public string CertFilterStr { get; private set; }

        /// <summary>
        /// Type of desired certificate, as provided by FORM_CERT/type
        /// </summary>
        public string CertType { get; private set; }

        /// <summary>
        /// Data Container Type, as provided by FileData/@binType
        /// </summary>
        public string DataAlg { get; private set; }

        /// <summary>
        /// Hash Algorithm of the whole container, as provided by FileData/@hashAlg
        /// </summary>
        public string DataHashAlg { get; private set; }

        /// <summary>
        /// Data to be signed in Base64
        /// </summary>
        public string DataInBase64 { get; private set; }

        /// <summary>
        /// Data to be signed Preview URL
        /// </summary>
        public string DataPreviewUrl { get; private set; }

        /// <summary>
        /// Data to be signed Preview, either in str (UTF-8) if DataPreviewUrl not specified, or base64
        /// </summary>
        public string DataPreviewStr { get; private set; }

        /// <summary>
        /// If reason information should be returned, true if /Form/@getReason = "true", otherwise false;
        /// /Form/@getReason is prefixed with a namespace, default is first one specified
        /// </summary>
        public bool GetReason { get; private set; }

        /// <summary>
        /// If location information should be returned, true if /Form/@getLocation = "true", otherwise false;
        /// /Form/@getLocation is prefixed with a namespace, default is first one specified
        /// </summary>
        public bool GetLocation { get; private set; }

        /// <summary>
        /// Reset common form data and also Signature evidence data (all)
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            // Clears every field parsed from FORM_CERT, CONTENT and PREVIEW, so a reused instance
            // carries no values from the previous request.
            this.CertFilterStr = this.CertType = this.CertID = null;
            this.DataInBase64 = this.DataHashAlg = this.DataAlg = null;
            this.DataPreviewStr = this.DataPreviewUrl = null;
            this.GetReason = this.GetLocation = false;
        }
    }

}
