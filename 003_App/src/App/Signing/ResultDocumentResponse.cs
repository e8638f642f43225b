/*
 * Wraps a signing service reply that carries a result document and a next stamp time. The document
 * goes to a new temp file whose path and byte length are exposed, and the stamp text is kept both
 * raw and, when it parses, as a date. Input is either an already parsed XML element, decoded in
 * memory, or a multipart HTTP reply read by the base class, which calls ReadResultElement for each
 * element so the document streams to disk.
 */
using QuameLor.Core;
using QuameLor.Core.Logging;
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace App.Signing
{
  
    class ResultDocumentResponse : DataBoxResponseBase
    {
        private string inputName;

        private string nextStampToStr;

        private DateTime? nextStampTo;

        private string resultDocPath;

        private long resultDocLength;

        /// <summary>
        /// Hands the reply straight to the base constructor; no document or stamp is read, so
        /// InputName and the document fields keep their defaults.
        /// </summary>
        internal ResultDocumentResponse(HttpWebResponse response)
            : base(response)
        {
        }

        internal ResultDocumentResponse(HttpWebResponse response, string inputName)
        {
            ResultDocLength = 0L;
            InputName = inputName;
            // Only replies whose content type contains this marker are parsed; otherwise the path
            // stays null, the length 0 and the stamp null.
            if (response.ContentType != null && response.ContentType.Contains(StringTable.GetString2(322131)))
            {
                ReadMultipart(response, ReadResultElement);
            }
        }

        public ResultDocumentResponse(XmlElement element, string inputName)
            : base(element)
        {
            InputName = inputName;
            string resultDoc = IsdsClient.GetElementText(element, StringTable.GetString2(349467), StringTable.GetString2(313522));
            // Missing or empty text leaves ResultDocPath null and ResultDocLength 0.
            if (!string.IsNullOrEmpty(resultDoc))
            {
                ResultDocPath = Util.GetTempFile();
                File.WriteAllBytes(ResultDocPath, Convert.FromBase64String(resultDoc));
                ResultDocLength = new FileInfo(ResultDocPath).Length;
            }
            NextStampToStr = IsdsClient.GetElementText(element, StringTable.GetString2(349552), StringTable.GetString2(313522));
            // If parsing fails, NextStampTo stays null while NextStampToStr keeps the raw text.
            if (DateTime.TryParse(NextStampToStr, out DateTime stampDate))
            {
                NextStampTo = stampDate;
            }
        }

        internal string InputName
        {
            get
            {
                return inputName;
            }
            private set
            {
                inputName = value;
            }
        }

        internal string NextStampToStr
        {
            get
            {
                return nextStampToStr;
            }
            private set
            {
                nextStampToStr = value;
            }
        }

        internal DateTime? NextStampTo
        {
            get
            {
                return nextStampTo;
            }
            private set
            {
                nextStampTo = value;
            }
        }

        internal string ResultDocPath
        {
            get
            {
                return resultDocPath;
            }
            private set
            {
                resultDocPath = value;
            }
        }

        internal long ResultDocLength
        {
            get
            {
                return resultDocLength;
            }
            private set
            {
                resultDocLength = value;
            }
        }

        /// <summary>
        /// Callback for ReadMultipart: returns true when it consumed one of the two known elements
        /// at the reader's position, and false for any other element.
        /// </summary>
        private bool ReadResultElement()
        {
            if (reader.LocalName.Equals(StringTable.GetString2(349467)))
            {
                string path = Util.GetTempFile();
                using (FileStream fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    byte[] buffer = new byte[4096];
                    int bytesRead;
                    // Decodes base64 straight from the reader 4096 bytes at a time, so a large
                    // document is never held whole in memory; a count of 0 ends the element.
                    while ((bytesRead = reader.ReadElementContentAsBase64(buffer, 0, buffer.Length)) > 0)
                    {
                        ResultDocLength += bytesRead;
                        fileStream.Write(buffer, 0, bytesRead);
                    }
                    Logger.Log(StringTable.GetString2(349490) + Util.GetBestSizeString(ResultDocLength) + StringTable.GetString2(349529) + path);
                }
                ResultDocPath = path;
                // Length is taken again from the file on disk after the stream is closed.
                ResultDocLength = new FileInfo(ResultDocPath).Length;
                return true;
            }
            if (reader.LocalName.Equals(StringTable.GetString2(349552)))
            {
                NextStampToStr = reader.ReadString();
                if (DateTime.TryParse(NextStampToStr, out DateTime stampDate))
                {
                    NextStampTo = stampDate;
                }
                return true;
            }
            return false;
        }
    }
}
