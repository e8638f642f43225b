using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Web.UI.WebControls;

namespace DocumentSigning
{
    /// <summary>
    /// Base for streaming SOAP response readers; a subclass keeps its own state across the element,
    /// text and end callbacks, since one text value may arrive in several pieces.
    /// </summary>
    public abstract class SoapXmlHandler
    {
        // Called when an element, e.g. <foo>, is encountered
        protected abstract void OnElementStart(string fullName, string prefix, string localName, Dictionary<string, string> attributes);
        // Called when a text element is encountered.  A text element is the text between an element start and an element end,
        // so the text event may return only a portion of what the actual text value of the element is. In that case, multiple
        // calls to the Text event will happen for each portion of a text element.
        protected abstract void OnText(string fullName, string prefix, string localName, string text);
        // Called when an element, e.g. </foo>, is encountered
        protected abstract void OnElementEnd(string fullName, string prefix, string localName);

        // Given a method to process elements, this does the parsing for you
        public void ParseStream(Stream stream)
        {
            var parser = new QuameLor.LargeSOAP.MySAXParser(stream);

            // All four handlers are attached before Parse runs, so no event raised during parsing
            // is missed.
            parser.ElementStart += OnElementStart;
            parser.Text += OnText;
            parser.ElementEnd += OnElementEnd;
            parser.EndOfStream += OnEndOfStream;

            // Parse is called synchronously here, so every callback has run by the time
            // ParseStream returns.
            parser.Parse();
        }

        /// <summary>
        /// Empty by default; override to finish off state once the stream ends.
        /// </summary>
        protected virtual void OnEndOfStream()
        {
        }
    }
}
