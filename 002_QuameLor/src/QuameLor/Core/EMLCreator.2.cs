/*
 * Builds an .eml email message from recipient lists, a subject, a body and file attachments, and
 * writes it to disk. It can also open the message with the system's handler for the file. Callers
 * fill the public lists and fields, then call WriteToFile, or OpenInDefaultClient, which first
 * writes to a fresh temp path. The body is one UTF-8 plain-text part. When Attachments is
 * non-empty the message becomes multipart/mixed and each readable attachment file is added as a
 * base64 application/pdf part; null attachments are skipped, and missing or unreadable files are
 * logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

namespace QuameLor.Core
{
    public class EMLCreator
    {
        public List<String> To { get; private set; }
        public List<String> Cc { get; private set; }
        public List<String> Bcc { get; private set; }
        public String Subject;
        public String Body;
        public List<Attachment> Attachments { get; private set; }

        public EMLCreator()
        {
            To = new List<string>();
            Cc = new List<string>();
            Bcc = new List<string>();
            
            // Subject not null by default
            Subject = "";
            Body = "";

            // Attachments not null by default
            Attachments = new List<Attachment>();
        }

        public void WriteToFile(String destFile)
        {
            // A new GUID for each write keeps the boundary from matching text in the body or in
            // the encoded data.
            String boundary = "LTBound_" + Guid.NewGuid().ToString();

            using (FileStream fs = new FileStream(destFile, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    writer.WriteLine("MIME-Version: 1.0"); // Base converting email-client uses fields below to set up MIME message
                    writer.WriteLine("To: " + String.Join(", ", To));
                    writer.WriteLine("X-Unsent: 1"); // Prevents Outlook from trying to send the document again.
                    // Resent headers are written only for non-empty lists, while the To header
                    // above is always written, possibly with no addresses.
                    if (To.Count > 0)
                    {
                        writer.WriteLine("Resent-To: " + String.Join(", ", To));
                    }
                    if (Cc.Count > 0)
                    {
                        writer.WriteLine("Resent-CC: " + String.Join(", ", Cc));
                    }
                    if (Bcc.Count > 0)
                    {
                        writer.WriteLine("Resent-BCC: " + String.Join(", ", Bcc));
                    }
                    writer.WriteLine(String.Format("Date: {0}", DateTime.Now));
                    writer.WriteLine("Subject: " + Util.StringOrEmpty(Subject));

                    // The multipart framing depends only on the list count, so it is written even
                    // if every attachment is later skipped, leaving just the text part.
                    if (Attachments.Count > 0)
                    {
                        writer.WriteLine("Content-Type: multipart/mixed; boundary=\"" + boundary + "\"");
                        writer.WriteLine();
                        writer.WriteLine();
                        writer.WriteLine("--" + boundary);
                    }
                    writer.WriteLine("Content-Type: text/plain; charset=\"utf-8\"");
                    writer.WriteLine("Content-Transfer-Encoding: 8bit");
                    writer.WriteLine();
                    // StreamWriter's default UTF-8 encoding matches the charset declared for this
                    // part.
                    writer.WriteLine(Util.StringOrEmpty(Body));

                    //#LS-2212: Attaching PDF
                    foreach (Attachment att in Attachments)
                    {
                        if (att != null)
                        {
                            if (File.Exists(att.Path))
                            {
                                try
                                {
                                    writer.WriteLine("--" + boundary);
                                    // Every attachment is labelled application/pdf whatever the
                                    // file holds, and Name is inserted as-is into both header
                                    // values.
                                    writer.WriteLine("Content-Type: application/pdf; name=\"" + att.Name + "\"");
                                    writer.WriteLine("Content-Transfer-Encoding: base64");
                                    writer.WriteLine("Content-Disposition: attachment; filename=\"" + att.Name + "\"");
                                    writer.WriteLine();
                                    using (FileStream fsAtt = new FileStream(att.Path, FileMode.Open, FileAccess.Read))
                                    {
                                        Base64Reader br = new Base64Reader(fsAtt);
                                        String block = null;
                                        // Encoded lines are written one per block until the reader
                                        // returns null or an empty string, which ends the loop at
                                        // the end of the file.
                                        while ((block = br.ReadToEncodedBlock(68)) != null && !String.IsNullOrEmpty(block))
                                        {
                                            writer.WriteLine(block);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    // A failure is logged and the loop goes on to the next
                                    // attachment, so one unreadable file does not abort the whole
                                    // message.
                                    Logger.Log(String.Format("Could not attach >>{0}<<: {1}", Util.StringValueOrNullStr(att.Path), e), Logger.Verbosity.DEFAULT);
                                }
                            }
                            else
                            {
                                Logger.Log("File >>" + Util.StringValueOrNullStr(att.Path) + "<< does not exit...", Logger.Verbosity.DEFAULT);
                            }
                        }
                    }
                    if (Attachments.Count > 0)
                    {
                        // The closing boundary ends with two extra dashes to terminate the
                        // multipart body.
                        writer.WriteLine("--" + boundary + "--");
                    }
                }
            }
        }

        public String OpenInDefaultClient()
        {
            // The GUID file name gives each call its own file in the temp folder. The file is not
            // deleted here, and its path is returned to the caller.
            String path = System.IO.Path.Combine(Util.GetTempFolder(), Guid.NewGuid().ToString() + ".eml");

            WriteToFile(path);

            // Hands the .eml path to Process.Start so it opens in the program associated with that
            // file type.
            System.Diagnostics.Process process = System.Diagnostics.Process.Start(path);

            return path;
        }

        public class Attachment
        {
            public String Path { get; private set; }
            public String Name { get; private set; }

            public Attachment(String path, String name = null)
            {
                Path = path;
                // When name is null or empty, the display name falls back to what
                // Util.ExtractFileName returns for the path.
                Name = Util.StringOrDefault(name, Util.ExtractFileName(path, true, ""), Util.EInputStringEmptiness.NullOrEmpty);
            }

            public override string ToString()
            {
                return Path;
            }
        }
    }
}
