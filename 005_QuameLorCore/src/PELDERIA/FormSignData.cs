/*
 * Parses a signing request XML during construction. It reads certificate selection attributes from
 * the first Certificates element, the data to sign from the first DataListIdentical element, and
 * the preview transform from the first PreviewTransform element. When that element has a Base URL,
 * the constructor fetches the transform with a blocking HTTP GET. A null root leaves all
 * properties unset.
 */
using System;
using System.Net;
using System.Xml;

namespace QuameLor.Core.PELDERIA {
	public class FormSignData : FormData {
		public FormSignData() {}

		public FormSignData(FormData commonData, Uri uri, XmlElement root) : base(commonData, uri) {
			if (root == null) {
				return;
			}

			var certs = root.GetElementsByTagName("Certificates");
			if (certs != null && certs.Count > 0 && certs[0] != null) {
				var certsTalon = (XmlElement)certs[0];
				CertID = certsTalon.GetAttribute("Identifier");
				CertFilterStr = certsTalon.GetAttribute("FilterStr");
				CertType = certsTalon.GetAttribute("Type");

				string getParam = certsTalon.GetAttribute("GetReason");
				// True only when the attribute equals "yes" in any letter case, so "YES" gives
				// true and "1" gives false.
				GetReason = getParam != null && getParam.Equals("yes", StringComparison.OrdinalIgnoreCase);
				getParam = certsTalon.GetAttribute("GetLocation");
				GetLocation = getParam != null && getParam.Equals("yes", StringComparison.OrdinalIgnoreCase);
			}

			var dataListX = root.GetElementsByTagName("DataListIdentical");
			if (dataListX != null && dataListX.Count > 0) {
				if (dataListX[0] != null) {
					var dataSigTalon = (XmlElement)dataListX[0];
					DataAlg = dataSigTalon.GetAttribute("Algorithm");
					// A missing or empty Algorithm attribute falls back to "RC4".
					if (string.IsNullOrEmpty(DataAlg))
						DataAlg = "RC4";

					DataHashAlg = dataSigTalon.GetAttribute("HashAlg");
					// The element text is stored as given; no Base64 decoding happens here.
					DataInBase64 = dataSigTalon.InnerText;
				}
			}

			var content = root.GetElementsByTagName("PreviewTransform");
			if (content != null && content.Count > 0) {
				if (content[0] != null) {
					var contentTalon = (XmlElement)content[0];

					DataPreviewUrl = contentTalon.GetAttribute("Base");
					// The inline text is kept unless the download below returns status 200.
					DataPreviewStr = contentTalon.InnerText;

					if (!string.IsNullOrEmpty(DataPreviewUrl)) {
						try {
							Logger.DebugLog("Preview transform trying do download");
							// The request runs synchronously, so construction waits for the
							// server.
							var anotherRequest = (HttpWebRequest)WebRequest.Create(DataPreviewUrl);
							anotherRequest.Method = "GET";
							var proxyRequest = anotherRequest.ApplyProxy();
							var anotherResponse = (HttpWebResponse)anotherRequest.GetResponse();
							if (anotherResponse == null) {
								Logger.Log("Data preview download response was null.", Logger.Verbosity.DEFAULT);
							} else {
								Logger.Log("Data preview download response status code: " + anotherResponse.StatusCode, Logger.Verbosity.DEFAULT);
							}
							// Only a 200 response replaces the inline transform text; other
							// statuses keep it.
							if (anotherResponse.StatusCode == HttpStatusCode.OK) {
								DataPreviewStr = Util.StreamToString(anotherResponse.GetResponseStream());
								Logger.DebugLog(DataPreviewStr);
							}
						} catch (Exception e) {
							Logger.Log("DataPreview download error:" + e.ToString(), Logger.Verbosity.DEFAULT);
						}
					}
				}
			}
		}

		public string CertID { get; private set; }
		public string CertFilterStr { get; private set; }
		public string CertType { get; private set; }
		public string DataAlg { get; private set; }
		public string DataHashAlg { get; private set; }
		public string DataInBase64 { get; private set; }
		public string DataPreviewUrl { get; private set; }
		public string DataPreviewStr { get; private set; }
		public bool GetReason { get; private set; }
		public bool GetLocation { get; private set; }

		protected override void Reset() {
			base.Reset();

			// Reset clears every parsed value and sets both flags back to false.
			CertFilterStr = CertType = CertID = null;
			DataInBase64 = null;
			DataHashAlg = DataAlg = null;
			DataPreviewStr = DataPreviewUrl = null;
			GetReason = GetLocation = false;
		}
	}
}
