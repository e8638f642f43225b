/*
 * Reads an HTTP call's result from its XML body. The first element named nodeName anywhere in the
 * body goes to ParseElement, which derived classes can override.
 */
using System;
using System.Net;
using System.Xml;

namespace DocumentSigning {
	public abstract class XmlResponseBase {
		public HttpStatusCode StatusCode;

		public int ResultCode;

		public string ResultMessage;

		public XmlResponseBase(HttpWebResponse response, string nodeName)
		{
			// These defaults remain when the response is null, not OK, unparseable or missing the
			// element, because load and parse errors are swallowed.
			ResultCode = -2;
			ResultMessage = "";
			if (response == null)
			{
				return;
			}
			StatusCode = response.StatusCode;
			if (StatusCode != HttpStatusCode.OK)
			{
				return;
			}
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(response.GetResponseStream());
				XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName(nodeName);
				if (elementsByTagName != null && elementsByTagName.Count > 0)
				{
					ParseElement(elementsByTagName[0] as XmlElement);
				}
			}
			catch (Exception)
			{
			}
		}

		protected virtual void ParseElement(XmlElement certResponse)
		{
			if (certResponse == null || !certResponse.HasChildNodes)
			{
				return;
			}
			// The base reads only the message text from the first matching descendant, so
			// ResultCode stays -2.
			XmlNodeList elementsByTagName = certResponse.GetElementsByTagName(MessageStrings.c08f9929d101551add6612a6850e54c32(194022));
			if (elementsByTagName != null && elementsByTagName.Count > 0)
			{
				ResultMessage = (elementsByTagName[0] as XmlElement).InnerText;
			}
		}
	}
}
