/*
 * Builds a MIME message from recipient lists, a subject, a plain-text body and file attachments,
 * and writes it as an unsent .eml draft. OpenInDefaultClient writes that draft to a temp file and
 * hands it to the shell. The body is sent as UTF-8 with 8bit transfer encoding. When attachments
 * are present, the message is wrapped in multipart/mixed with a per-call boundary, and each file
 * is base64-encoded through Base64Reader. Attachments that are missing or unreadable are logged
 * and skipped, so the write still completes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using QuameLor.Core.Encoding;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public class EMLCreator
    {
        /// <summary>
        /// The lists start empty and the strings start as "", so WriteToFile can join and count
        /// them without null checks. Subject and Body are public fields and may still be set to
        /// null, which is why StringOrEmpty is applied when they are written.
        /// </summary>
        public EMLCreator()
        {
            To = new List<string>();
            Cc = new List<string>();
            Bcc = new List<string>();

            Subject = "";
            Body = "";

            Attachments = new List<Attachment>();
        }
        public List<string> To { get; private set; }
        public List<string> Cc { get; private set; }
        public List<string> Bcc { get; private set; }

        public string Subject;
        public string Body;

        public List<Attachment> Attachments { get; private set; }

        public void WriteToFile(string destFile)
        {
            // A GUID makes the boundary unlikely to occur in the body or in base64 text. The same
            // value opens each part and, with a trailing "--", closes the message.
            String BOUNDARY = "------------BOUNDARY" + Guid.NewGuid().ToString();
            // FileMode.Create overwrites any existing file at destFile.
            using (FileStream fs = new FileStream(destFile, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    writer.WriteLine("X-Unsent: 1"); //required to make the email appear as a draft - so that it's opened as an editable window

                    writer.WriteLine("To: " + string.Join(",", To));
                    writer.WriteLine("MIME-Version: 1.0");
                    if (To.Count > 0){
                        writer.WriteLine("Bcc: " + string.Join(",", To));
                    }
                    if (Cc.Count > 0){
                        writer.WriteLine("Cc: " + string.Join(",", Cc));
                    }
                    if (Bcc.Count > 0){
                        writer.WriteLine("Bcc: " + string.Join(",", Bcc));
                    }

                    writer.WriteLine(string.Format("Date: {0}", DateTime.Now));
                    writer.WriteLine("Subject: " + Util.StringOrEmpty(Subject));

                    // The message is multipart only when the list is non-empty. Otherwise the
                    // text/plain headers below become the top-level content headers directly.
                    if(Attachments.Count > 0)
                    {
                        writer.WriteLine("Content-Type: multipart/mixed; boundary=" + BOUNDARY);
                        writer.WriteLine();
                        writer.WriteLine();
                        writer.WriteLine("--" + BOUNDARY);
                    }

                    // Depending on the branch above, these headers belong either to the top-level
                    // message or to the first MIME part. The blank line ends the header block.
                    writer.WriteLine("Content-Type: text/plain; charset=utf-8");
                    writer.WriteLine("Content-Transfer-Encoding: 8bit");
                    writer.WriteLine();
                    writer.WriteLine(Util.StringOrEmpty(Body));

                    foreach (var attachment in Attachments)
                    {
                        // Null entries and paths that don't exist are skipped. Attachments.Count
                        // still counts them, so a list holding only such entries produces a
                        // multipart message with just the text part.
                        if (attachment != null)
                        {
                            if (File.Exists(attachment.Path))
                            {
                                // The part headers are written before the file is opened. If
                                // opening or reading fails, those headers and any lines already
                                // written stay in the output, and the exception is only logged.
                                try
                                {
                                    writer.WriteLine("--" + BOUNDARY);
                                    writer.WriteLine("Content-Type: application/x-stuff; name=" + attachment.Name); 
                                    writer.WriteLine("Content-Transfer-Encoding: base64");
                                    writer.WriteLine("Content-Disposition: attachment; filename=" + attachment.Name);
                                    writer.WriteLine();

                                    using (var reader = new FileStream(attachment.Path, FileMode.Open, FileAccess.Read))
                                    {
                                        var b64 = new Base64Reader(reader);
                                        string line = null;
                                        while (true)
                                        {
                                            // Base64Reader is asked for encoded blocks of size 68.
                                            // A null or empty result marks the end of the file and
                                            // ends the loop.
                                            line = b64.ReadToEncodedBlock(68);
                                            if (String.IsNullOrEmpty(line))
                                            {
                                                break;
                                            }
                                            writer.WriteLine(line);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Logger.Log(string.Format("Cannot attach {0}: {1}", Util.StringValueOrNullStr(attachment.Path), e), Logger.Verbosity.DEFAULT);
                                }
                            }
                            else
                            {
                                Logger.Log("The attachment " + Util.StringValueOrNullStr(attachment.Path) + " does not exist.", Logger.Verbosity.DEFAULT);
                            }
                        }
                    }

                    // The closing boundary uses the same condition as the multipart header, so a
                    // message that opened a multipart structure always closes it.
                    if(Attachments.Count > 0)
                    {
                        writer.WriteLine("--" + BOUNDARY + "--");
                    }
                }
            }
        }

        /// <summary>
        /// The file gets a GUID name in Util.GetTempFolder(false), and Process.Start opens it with
        /// the application registered for .eml. The path is returned, and the file is not deleted
        /// here.
        /// </summary>
        public string OpenInDefaultClient()
        {
            var destinationFile = Path.Combine(Util.GetTempFolder(false), Guid.NewGuid().ToString() + ".eml");
            WriteToFile(destinationFile);
            Process.Start(destinationFile);
            return destinationFile;
        }

        public class Attachment
        {
            public Attachment(string path, string name = null)
            {
                Path = path;
                // The display name falls back to Util.ExtractFileName(path) when name is null or
                // empty.
                Name = Util.StringOrDefault(name, Util.ExtractFileName(path), Util.EInputStringEmptiness.NullOrEmpty);
            }

            public string Path { get; private set; }
            public string Name { get; private set; }
            /// <summary>
            /// Returns the source path, not the display name.
            /// </summary>
            override public string ToString()
            {
                return Path;
            }
        }
    }
}
