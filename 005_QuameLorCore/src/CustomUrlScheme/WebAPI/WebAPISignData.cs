/*
 * Holds one sign task. The base WebAPISigningData constructor runs first and reads the timestamp
 * settings, certificate ID, reason, locality and NoGUI flag. This constructor then parses the
 * input, uses the first advanced element to pick the signature family and its variant, and parses
 * the output. The NoGUI compliance check runs only after output parsing, because that check
 * rejects a task whose Output is empty. Download fetches the input bytes and stores any failure in
 * a field instead of throwing it. ReleaseData drops the bytes.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Properties;
using Newtonsoft.Json;
using SBPKIConst;
using SBPKIFmt;
using SBPKITyp;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPISignData : WebAPISigningData
    {
        #region Public Enums
        public enum e_XAdESType
        {
            Detached,
            Enveloped,
            Enveloping
        }

        public enum e_CAdESType
        {
            Detached,
            Enveloping
        }

        public enum AdvancedSignatureType
        {
            None,
            CAdES,
            XAdES,
            ASiC_E,
            ASiC_S
        }

        public enum ASiCSignatureType
        {
            CAdES,
            XAdES,
            TimeStamp
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Length of the downloaded input. It is 0 both before Download succeeds and after
        /// ReleaseData clears the buffer.
        /// </summary>
        public int DataLength
        {
            get
            {
                if (mData != null)
                {
                    return mData.Length;
                }
                return 0;
            }

        }
        /// <summary>
        /// Defaults to Detached, the first enum value, unless an XAdES advanced element names
        /// enveloped or enveloping.
        /// </summary>
        public e_XAdESType XAdESType { get; private set; }
        /// <summary>
        /// Stays Enveloping unless a CAdES advanced element sets detachedtype to detached, in any
        /// casing.
        /// </summary>
        public e_CAdESType CAdESType { get; private set; } = e_CAdESType.Enveloping;
        /// <summary>
        /// Stays None when the task has no advanced element or its type matches none of the handled
        /// values.
        /// </summary>
        public AdvancedSignatureType AdvancedType { get; private set; }
        public ASiCSignatureType ASiCType { get; private set; }
        public WebAPIFileInput PreparedLocalDocument { get; protected set; }
        #endregion

        #region Instance fields
        /// <summary>
        /// Input bytes filled by Download and set back to null by ReleaseData.
        /// </summary>
        protected byte[] mData;
        /// <summary>
        /// Exception caught during Download. It is recorded here rather than rethrown, so the
        /// caller of Download sees no error.
        /// </summary>
        private Exception mLoadDataException;
        #endregion

        #region Constructor
        public WebAPISignData(XmlElement task, bool isPartOfBatch, WebAPIBatchData parent) : base(task,
            isPartOfBatch, parent)
        {
            ParseInput();
            var advancedNodes = task.GetElementsByTagName("advanced");
            if (advancedNodes != null)
                if (advancedNodes.Count > 0)
                {
                    string detTypeValue = null;
                    // The type is lowercased so the comparisons below match any casing. A missing
                    // attribute reads as an empty string, which matches no branch and leaves
                    // AdvancedType at None.
                    string advancedType = ((advancedNodes[0] as XmlElement).GetAttribute("type") ?? string.Empty).ToLower();
                    if (advancedType.Equals("cades"))
                    {
                        AdvancedType = AdvancedSignatureType.CAdES;
                        // A missing detachedtype reads as an empty string and falls to the else
                        // branch, giving Enveloping.
                        detTypeValue = (advancedNodes[0] as XmlElement).GetAttribute("detachedtype");
                        if (detTypeValue != null)
                        {
                            if (detTypeValue.Equals("detached", StringComparison.OrdinalIgnoreCase))
                            {
                                CAdESType = e_CAdESType.Detached;
                            }
                            else
                            {
                                CAdESType = e_CAdESType.Enveloping;
                            }
                        }
                    }
                    else if (advancedType.Equals("xades"))
                    {
                        AdvancedType = AdvancedSignatureType.XAdES;
                        // Any value other than enveloped or enveloping, including an absent
                        // attribute, yields Detached.
                        detTypeValue = (advancedNodes[0] as XmlElement).GetAttribute("detachedtype");
                        if (detTypeValue != null)
                        {
                            if (detTypeValue.Equals("enveloped", StringComparison.OrdinalIgnoreCase))
                            {
                                XAdESType = e_XAdESType.Enveloped;
                            }
                            else if (detTypeValue.Equals("enveloping", StringComparison.OrdinalIgnoreCase))
                            {
                                XAdESType = e_XAdESType.Enveloping;
                            }
                            else
                            {
                                XAdESType = e_XAdESType.Detached;
                            }
                        }

                    }
                    else if (advancedType.StartsWith("asic"))
                    {
                        // Any asic-prefixed type sets ASiCType from asictype. xades and timestamp
                        // map directly; anything else, including an absent attribute, becomes
                        // CAdES.
                        detTypeValue = (advancedNodes[0] as XmlElement).GetAttribute("asictype");
                        if (detTypeValue != null)
                        {
                            if (detTypeValue.Equals("xades", StringComparison.OrdinalIgnoreCase))
                            {
                                ASiCType = ASiCSignatureType.XAdES;
                            }
                            else if (detTypeValue.Equals("timestamp", StringComparison.OrdinalIgnoreCase))
                            {
                                ASiCType = ASiCSignatureType.TimeStamp;
                            }
                            else
                            {
                                ASiCType = ASiCSignatureType.CAdES;
                            }
                        }


                        // Only the exact values asic_e and asic_s set AdvancedType. Another
                        // asic-prefixed value such as asic_x sets ASiCType but leaves AdvancedType
                        // at None.
                        if (advancedType.Equals("asic_e"))
                        {
                            AdvancedType = AdvancedSignatureType.ASiC_E;
                        }
                        else if (advancedType.Equals("asic_s"))
                        {
                            AdvancedType = AdvancedSignatureType.ASiC_S;
                        }
                    }
                }

            // Output must be parsed before the compliance check below, which flags an empty Output
            // as an error.
            ParseOutput(false);
            if (NoGUIRequested)
            {
                // Called for its effect of setting NoGUICompliant and the compliance error list.
                CheckNoGUICompliance();
            }
        }

        #endregion

        public override void Download()
        {


            try
            {

                Log("Downloading sign input");

                // If DownloadInput throws, mData keeps its previous value and the exception is
                // stored instead.
                mData = DownloadInput();
            }
            catch (Exception ex)
            {
                mLoadDataException = ex;
            }
        }


        public override void ReleaseData()
        {
            if (mData != null)
            {
                Log("Releasing data");
                // After this, DataLength reports 0 until Download runs again.
                mData = null;
            }

        }
    }
}
