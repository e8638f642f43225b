using System.IO;
using System.Text;

namespace QuameLor.Core
{
    /// <summary>
    /// Helper class to read a possibly nested XML stream
    /// </summary>
    public class MyXMLReader
    {
        // Stream reader used internally to read the stream
        private StreamReader reader;

        // Tag start encountered
        private bool inTag;

        // Nesting level counter
        private int nestingLevel;

        // Collected tag data
        private StringBuilder tagData;

        /// <summary>
        /// Convenience constructor initializing with a XML data stream
        /// </summary>
        /// <param name="stream">Input XML data stream</param>
        public MyXMLReader(Stream stream)
        {
            reader = new StreamReader(stream);
            inTag = false;
            nestingLevel = 0;
            tagData = new StringBuilder("");
        }

        /// <summary>
        /// Reads a tag at the stream
        /// </summary>
        public void Read()
        {
            // Reads one character. If it is not '<', that character is dropped, and nestingLevel
            // is still incremented below.
            if (reader == null)
                return;
            int ch = reader.Read();

            // End of stream
            if (ch == -1)
            {
                // Close the reader
                reader.Close();
                // Closing the StreamReader also closes the stream passed in. Any later Read call
                // returns without reading.
                reader.Dispose();
                reader = null;
                   
                // Done
                return;
            }

            // Tag start
            if (ch == '<')
            {
                // We are inside a tag
                inTag = true;

                // Add the tag start character
                tagData.Append((char)ch);

                // Stops at '>' or at end of stream. tagData is never cleared, so tags from
                // successive calls pile up in it.
                while ((ch = reader.Read()) >= 0)
                {
                    // Add each character
                    tagData.Append((char)ch);

                    // Check the end of the tag
                    if (ch == '>')
                    {
                        // We are out of the tag
                        inTag = false;

                        break;
                    }
                }
            }

            inTag = true;

            // We signal that a tag is received
            nestingLevel++;
        }
    }
}
