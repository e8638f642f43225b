/*
 * Moves file content in and out of XML as base64 in 2048-byte chunks, so no whole file is held in
 * memory. Deserializing decodes the element's text into a new temp file and points Path at it.
 * Serializing reads the file at Path and emits it as base64. BeginWrite, WriteBytes and EndWrite
 * must be called in that order to build the file at Path piece by piece, and Written counts the
 * bytes appended.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Schema;
using QuameLor.Core;

namespace QuameLor.LargeSOAP
{
    public class SOAPAttachment : IXmlSerializable
    {
        private FileStream mFS;

        public SOAPAttachment()
        {
            Written = 0L;
        }

        public SOAPAttachment(String InputPath) : this()
        {
            this.Path = InputPath;
        }

        public long Written { get; private set; }
        public String Path { get; private set; }


        public override string ToString()
        {
            return this.Path;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Each deserialization replaces Path with a fresh temporary file.
            this.Path = Util.GetTempFile(null, null, false);

            // Skips forward to the element that holds the base64 content; ReadElementContentAsBase64
            // reads from the element node.
            while (reader.NodeType != System.Xml.XmlNodeType.Element && reader.Read())
                ;


            // The base64 text is decoded as it arrives, so the temp file holds raw bytes.
            using (FileStream fs = new FileStream(this.Path, FileMode.OpenOrCreate, FileAccess.Write))
            {
                byte[] pBuff = new byte[2048];
                int read;

                // ReadElementContentAsBase64 returns 0 once the element's content is used up,
                // which ends the loop.
                while ((read = reader.ReadElementContentAsBase64(pBuff, 0, pBuff.Length)) > 0)
                    fs.Write(pBuff, 0, read);
            }
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            byte[] pBuff = new byte[2048];

            using(FileStream fs = new FileStream(this.Path, FileMode.Open, FileAccess.Read))
            using (StreamReader sr = new StreamReader(fs))
            {
                int l = 0;
                // Raw bytes are read straight from fs, and the writer base64-encodes each chunk of
                // up to 2048 bytes.
                while ((l = fs.Read(pBuff, 0, pBuff.Length)) > 0)
                    writer.WriteBase64(pBuff, 0, l);
            }
        }

        public void BeginWrite()
        {
            // FileMode.Create truncates any existing file at Path, but Written keeps its earlier
            // count.
            this.mFS        = new FileStream(this.Path, FileMode.Create, FileAccess.Write);
        }

        public void WriteBytes(byte[] buffer, int offset, int length)
        {
            this.mFS.Write(buffer, offset, length);
            this.Written       += length;
        }

        public void WriteBytes(String text, bool textIsInBase64)
        {
            try
            {
                byte[] bytes;

                if (textIsInBase64)
                {
                    // Invalid base64 throws here and is caught below, so nothing is written and
                    // Written is unchanged.
                    bytes = Convert.FromBase64String(text);
                }
                else
                {
                    bytes = System.Text.Encoding.UTF8.GetBytes(text);
                }

                this.WriteBytes(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
            }
        }

        public void EndWrite()
        {
            // Allows EndWrite without a prior BeginWrite, when mFS is still null.
            if (this.mFS != null)
            {
                this.mFS.Close();
                this.mFS.Dispose();
            }
        }
    }
}
