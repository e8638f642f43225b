using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using QuameLor.Core.ClassExtensions;
using System.Xml;
using QuameLor.Core.SignAPI;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Parses/Stores data from the Web API controlling the text visible in the signature image
    /// Formats dates for output.
    /// </summary>
    public class WebAPIVisualTextData
    {
        public WebAPIVisualTextData(XmlElement el)
        {
            // Both flags default to true, so a missing element or show attribute shows both parts,
            // with their texts left null.
            ShowHeader = ShowText = true;

            if (el == null)
            {
                return;
            }

            // Each child node is cast to XmlElement, so every child must be an element.
            foreach (XmlElement child in el.ChildNodes)
            {
                if (WebAPISignaturePDFJAR.HEADER.Equals(child.LocalName))
                {
                    // bool.TryParse accepts "true" or "false" in any case; any other value keeps
                    // the current flag.
                    if (bool.TryParse(child.GetAttribute(WebAPISignaturePDFJAR.ATTR_SHOW), out bool b))
                    {
                        ShowHeader = b;
                    }

                    // Text is kept only while it is shown, so show="false" leaves it null. A later
                    // element of the same name overwrites an earlier one.
                    if (ShowHeader)
                    {
                        HeaderText = child.InnerText;
                    }
                }
                else if (WebAPISignaturePDFJAR.TEXT.Equals(child.LocalName))
                {
                    if (bool.TryParse(child.GetAttribute(WebAPISignaturePDFJAR.ATTR_SHOW), out bool b))
                    {
                        ShowText = b;
                    }

                    if (ShowText)
                    {
                        Text = child.InnerText;
                    }
                }
            }

        }

        /// <summary>Format + return HeaderText as it should appear in visualisation output - with date customisations (if any) applied</summary>
        /// <returns></returns>
        public string GetHeaderText()
        {
            // Date templates are applied on every call; the raw text is stored unchanged.
            return Util.ProcessVisualisationDateTimeTemplates(HeaderText);
        }

        /// <summary>Format + return Text as it should appear in visualisation output - with date customisations (if any) applied</summary>
        /// <returns></returns>
        public string GetText()
        {
            return Util.ProcessVisualisationDateTimeTemplates(Text);
        }

        /// <summary>If true, HeaderText should be displayed in the visual output for the signature</summary>
        public bool ShowHeader { get; private set; }
        /// <summary>If true, Text should be displayed in the visual output for the signature.</summary>
        public bool ShowText { get; private set; }

        /// <summary> Natural text from call intended to appear (one-line) top-left of signature</summary>
        public string HeaderText { get; private set; }

        /// <summary> Natural text from call intended to appear top-right of signature</summary>
        public string Text { get; private set; }
    }
}
