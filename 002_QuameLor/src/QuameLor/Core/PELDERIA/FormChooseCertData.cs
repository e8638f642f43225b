/*
 * Reads a choose-certificate request. The first sign-data element supplies the certificate filter,
 * a type and three case-insensitive flags, and the URI of an optional preview element is fetched
 * over HTTP into PreviewData. The base constructor first runs Reset and copies the shared request
 * fields, so any early return keeps the Reset values. The download runs synchronously inside the
 * constructor, and its failures are logged rather than thrown, which leaves PreviewData null.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace QuameLor.Core.PELDERIA
{
    public class FormChooseCertData : FormData
    {
        private string CertFilterStrField;
        private string TypeField;
        private string PreviewLinkField;
        private byte[] PreviewDataField;
        private bool GetReasonField;
        private bool GetLocationField;
        private bool GetImageField;

        public FormChooseCertData(FormData commonData, Uri uri, XmlElement root)
            : base(commonData, uri)
        {
            if (root == null)
            {
                return;
            }

            XmlNodeList l = root.GetElementsByTagName(StringCrypt.GetString(StringCrypt.SIGN_DATA));
            // A missing sign-data element ends parsing before the preview element is examined, so
            // no preview is downloaded in that case.
            if(l == null || l.Count == 0)
            {
                return;
            }

            // The as cast yields null when the first node is not an element, and that also ends
            // parsing.
            XmlElement signData = l[0] as XmlElement;
            if(signData == null)
            {
                return;
            }

            this.CertFilterStr = signData.GetAttribute(StringCrypt.GetString(StringCrypt.FILTER));
            this.TypeField = signData.GetAttribute(StringCrypt.GetString(StringCrypt.TYPE));
            string do_it = signData.GetAttribute(StringCrypt.GetString(StringCrypt.REASON));
            // GetAttribute returns an empty string for a missing attribute, so an absent flag
            // compares unequal and becomes false. The comparison ignores case, so values that
            // differ from the expected constant only in letter case still set the flag.
            this.GetReasonField = do_it != null && do_it.Equals(StringCrypt.GetString(StringCrypt.TRUE), StringComparison.OrdinalIgnoreCase);
            do_it = signData.GetAttribute(StringCrypt.GetString(StringCrypt.LOCATION));
            this.GetLocationField = do_it != null && do_it.Equals(StringCrypt.GetString(StringCrypt.TRUE), StringComparison.OrdinalIgnoreCase);
            do_it = signData.GetAttribute(StringCrypt.GetString(StringCrypt.IMAGE));
            this.GetImageField = do_it != null && do_it.Equals(StringCrypt.GetString(StringCrypt.TRUE), StringComparison.OrdinalIgnoreCase);

            l = root.GetElementsByTagName(StringCrypt.GetString(StringCrypt.PREVIEW_DATA));
            if (l != null)
            {
                if (l.Count > 0)
                {
                    if (l[0] != null)
                    {
                        XmlElement e = l[0] as XmlElement;
                        // GetAttribute gives an empty string when the attribute is absent, and
                        // that skips the download below.
                        this.PreviewLinkField = e.GetAttribute(StringCrypt.GetString(StringCrypt.URI));
                            
                        Logging.Logger.DebugLog(StringCrypt.GetString(StringCrypt.PREVIEW) + Util.StringValueOrNullStr(PreviewLinkField));

                        if (!string.IsNullOrEmpty(PreviewLinkField))
                        {
                            try
                            {
                                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(PreviewLinkField);
                                req.Method = StringCrypt.GetString(StringCrypt.GET);
                                // Each request carries a newly generated trace header value.
                                req.Headers.Add(StringCrypt.GetString(StringCrypt.TRACEPARENT), Dalvavia.Generators.Traceparent.GenerateNew(false).ToString());
                                // GetResponse blocks until the server answers; the using blocks
                                // dispose the response stream and the buffer on every path.
                                using (Stream stream = ((HttpWebResponse)req.GetResponse()).GetResponseStream())
                                {
                                    using (MemoryStream ms = new MemoryStream())
                                    {
                                        byte[] b = new byte[4096];
                                        int j = 0;
                                        // Copies the body in 4096-byte chunks until Read returns
                                        // 0; for example, a 10,000-byte body takes reads of 4096,
                                        // 4096 and 1808 bytes.
                                        while ((j = stream.Read(b, 0, b.Length)) > 0)
                                        {
                                            ms.Write(b, 0, j);
                                        }

                                        this.PreviewDataField = ms.ToArray();
                                        Logging.Logger.Log(StringCrypt.GetString(StringCrypt.PREVIEW_DATA_LEN) + PreviewData.Length, Logging.Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure is logged and swallowed, including a bad URI, a
                                // network error or an error status that GetResponse throws as
                                // WebException, so PreviewData stays null from Reset.
                                Logging.Logger.Log(StringCrypt.GetString(StringCrypt.PREVIEW_DOWNLOAD_EXC) + ex.ToString(), Logging.Logger.Verbosity.DEFAULT);
                            }
                        }
                    }
                }
            }            
        }

        public string CertFilterStr
        {
            get
            {
                return CertFilterStrField;
            }
            private set
            {
                CertFilterStrField = value;
            }
        }

        /// <summary>
        /// Read-only from outside; only the download in the constructor sets it.
        /// </summary>
        public byte[] PreviewData
        {
            get
            {
                return PreviewDataField;
            }
        }

        public bool GetReason
        {
            get
            {
                return GetReasonField;
            }
            private set
            {
                GetReasonField = value;
            }
        }

        public bool GetLocation
        {
            get
            {
                return GetLocationField;
            }
            private set
            {
                GetLocationField = value;
            }
        }

        public bool GetImage
        {
            get
            {
                return GetImageField;
            }
            private set
            {
                GetImageField = value;
            }
        }

        /// <summary>
        /// Called from the FormData constructor before this constructor's body runs, so these are
        /// the values kept when parsing returns early.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            CertFilterStr = TypeField = null;
            PreviewLinkField = StringCrypt.GetString(StringCrypt.EMPTY_STRING);
            PreviewDataField = null;
            GetReason = GetLocation = false;
            GetImage = false;
        }
    }
}
