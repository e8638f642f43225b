using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// The viewer of a data message (ZFO) whose signature was checked: the envelope (sender,
    /// recipient, subject, times), the result of the signature check and the attached files,
    /// which can be saved or opened. With a data box client and message actions allowed, the
    /// message can be forwarded. The callers use it for a local ZFO opened in the program and for
    /// the preview of a ZFO attachment; the content is parsed in the background (LoadDocument /
    /// ProcessZfo) and the callback then shows the dialog or the error.
    /// </summary>
    public class PageRangeDialog : Form
    {
        /// <summary>
        /// Called on the UI thread once the content was parsed: null on success, else the error.
        /// </summary>
        public delegate void ProgressCallback(Exception error);

        /// <summary>
        /// A file attached to the message. Content is null when the message was read without the
        /// file contents (ParseZfoStream).
        /// </summary>
        private sealed class ZfoAttachment
        {
            public string FileName;
            public string MimeType;
            public byte[] Content;
        }

        /// <summary>
        /// The parsed message with its files.
        /// </summary>
        private sealed class ParsedZfo
        {
            public DeliveryRecord Record;
            public List<ZfoAttachment> Attachments = new List<ZfoAttachment>();
        }

        /// <summary>
        /// Matched as local names in the IsdsV20Ns namespace, except that the copy without file
        /// contents matches the two content elements by local name alone.
        /// </summary>
        private const string FileElement = "dmFile";
        private const string EncodedContentElement = "dmEncodedContent";
        private const string XmlContentElement = "dmXMLContent";
        private const string FileNameAttribute = "dmFileDescr";
        private const string MimeTypeAttribute = "dmMimeType";
        private const string DeliveryResultElement = "dmDelivery";
        private const string EnvelopeElement = "dmDm";

        private readonly string filePath;
        private readonly QuameLor.Core.ZFOSignatureVerificationResult verificationResult;
        private readonly SignatureVerificationContext verificationContext;
        private readonly IsdsClient client;
        private readonly bool allowMessageActions;
        /// <summary>
        /// Null until a LoadDocument succeeds, and forwarding does nothing before then.
        /// </summary>
        private ParsedZfo message;

        /// <param name="filePath">The ZFO file (its name is shown; it is what a forward attaches).</param>
        /// <param name="verificationResult">The result of the ZFO's signature check.</param>
        /// <param name="verificationContext">The signing certificate found by the check.</param>
        /// <param name="client">The data box client; null when no data box is logged in.</param>
        /// <param name="allowMessageActions">Offers forwarding the message through the data box.</param>
        internal PageRangeDialog(string filePath, QuameLor.Core.ZFOSignatureVerificationResult verificationResult, SignatureVerificationContext verificationContext, IsdsClient client, bool allowMessageActions)
        {
            this.filePath = filePath;
            this.verificationResult = verificationResult;
            this.verificationContext = verificationContext;
            this.client = client;
            this.allowMessageActions = allowMessageActions;
            InitializeComponent();
            Text = string.IsNullOrEmpty(filePath) ? ErrorMessages.MessageDetail_Label : Path.GetFileName(filePath);
            // Set after InitializeComponent, which makes the button.
            forwardButton.Visible = allowMessageActions && client != null;
        }

        /// <summary>
        /// Parses the signed content of a ZFO in the background, fills the dialog and calls back.
        /// </summary>
        public void LoadDocument(Stream content, ProgressCallback callback)
        {
            BackgroundWorker worker = new BackgroundWorker();
            // The stream is read on the worker thread, so the caller must leave it alone until the
            // callback. It is not disposed here.
            worker.DoWork += (sender, e) => e.Result = Parse(content, true);
            // Runs on the thread that started the worker (the UI thread when called from it), so
            // controls can be filled here.
            worker.RunWorkerCompleted += (sender, e) =>
            {
                Exception error = e.Error;
                if (error == null)
                {
                    try
                    {
                        message = (ParsedZfo)e.Result;
                        // A failure while filling the controls is reported like a parse failure.
                        // The callback runs once either way.
                        ShowMessage();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                }
                if (error != null)
                    Logger.Log("PageRangeDialog: parsing the ZFO failed: " + error, Logger.Verbosity.Normal);
                callback?.Invoke(error);
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// The same as LoadDocument, for the content of a local ZFO opened in the program.
        /// </summary>
        public void ProcessZfo(Stream zfoContent, ProgressCallback callback)
        {
            LoadDocument(zfoContent, callback);
        }

        /// <summary>
        /// Parses the signed content of a ZFO (its XML) into the message record.
        /// </summary>
        public static DeliveryRecord ParseZfo(Stream content)
        {
            // Parses on the calling thread. The file contents are read and then dropped.
            return Parse(content, true).Record;
        }

        /// <summary>
        /// Parses a large ZFO read as a stream: the envelope only, the file contents are skipped
        /// while reading, so a large message is never held in memory.
        /// </summary>
        internal static DeliveryRecord ParseZfoStream(Asn1FileStream stream)
        {
            return Parse(stream, false).Record;
        }

        private static ParsedZfo Parse(Stream content, bool withFileContents)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));
            // A stream already read is read from its start; one that cannot seek is read from
            // where it stands.
            if (content.CanSeek)
                content.Position = 0;

            XmlDocument document = new XmlDocument();
            // A document with a DTD fails to load, and no external resource is fetched.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            // The reader leaves the stream open, since CloseInput is not set.
            using (XmlReader reader = XmlReader.Create(content, settings))
            {
                if (withFileContents)
                    document.Load(reader);
                else
                    CopyWithoutFileContents(reader, document);
            }

            XmlElement root = document.DocumentElement;
            // An empty document fails here.
            if (root == null)
                throw new Error(ErrorMessages2.Error_ZFOParsing_Exception);
            // The reply's namespace tells a received, a sent message and a delivery record apart;
            // a delivery record has its own result element.
            string ns = root.NamespaceURI;
            ParsedZfo parsed = new ParsedZfo();
            parsed.Record = new DeliveryRecord(root, ns == IsdsClient.IsdsDeliveryNs ? DeliveryResultElement : null, string.IsNullOrEmpty(ns) ? IsdsClient.IsdsMessageNs : ns);
            // Past this block Message is always set, or Parse has thrown. ShowMessage and the
            // forward rely on that.
            if (parsed.Record.Message == null)
            {
                // The reply wrapper was not recognised: the envelope (dmDm) is read directly, with
                // the delivery and acceptance times the message carries next to it.
                XmlElement envelope = IsdsClient.FindFirstElement(root, EnvelopeElement, IsdsClient.IsdsV20Ns);
                if (envelope == null)
                    throw new Error(ErrorMessages2.Error_ZFOParsing_Exception);
                parsed.Record.Message = new MessageHeader(envelope);
                MessageRecord record = parsed.Record.Message.Record;
                DateTime time;
                // RoundtripKind keeps an offset or Z. A time with neither is unspecified, and
                // ToLocalTime treats it as UTC. A missing or unreadable time leaves the record's
                // value as it was.
                if (DateTime.TryParse(IsdsClient.GetElementText(root, "dmDeliveryTime", ns), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time))
                    record.dmDeliveryTime = time.ToLocalTime();
                if (DateTime.TryParse(IsdsClient.GetElementText(root, "dmAcceptanceTime", ns), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time))
                    record.dmAcceptanceTime = time.ToLocalTime();
            }

            // All files of the document, in document order, wherever they sit.
            foreach (XmlElement file in document.GetElementsByTagName(FileElement, IsdsClient.IsdsV20Ns))
            {
                ZfoAttachment attachment = new ZfoAttachment
                {
                    FileName = file.GetAttribute(FileNameAttribute),
                    MimeType = file.GetAttribute(MimeTypeAttribute)
                };
                XmlElement encoded = IsdsClient.FindFirstElement(file, EncodedContentElement, IsdsClient.IsdsV20Ns);
                XmlElement xml = IsdsClient.FindFirstElement(file, XmlContentElement, IsdsClient.IsdsV20Ns);
                // Base64 content wins over XML content. Invalid Base64 throws and fails the whole
                // parse. A file with neither keeps Content null.
                if (encoded != null && !string.IsNullOrEmpty(encoded.InnerText))
                    attachment.Content = Convert.FromBase64String(encoded.InnerText);
                else if (xml != null)
                    attachment.Content = Encoding.UTF8.GetBytes(xml.InnerXml);
                parsed.Attachments.Add(attachment);
            }
            return parsed;
        }

        /// <summary>
        /// Copies the XML into the document, leaving the file contents out.
        /// </summary>
        private static void CopyWithoutFileContents(XmlReader reader, XmlDocument document)
        {
            using (XmlWriter writer = document.CreateNavigator().AppendChild())
            {
                // Only elements, attributes, text, CDATA and significant whitespace are copied.
                // Comments, processing instructions and plain whitespace are dropped.
                bool more = reader.Read();
                while (more)
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            bool empty = reader.IsEmptyElement;
                            bool skip = reader.LocalName == EncodedContentElement || reader.LocalName == XmlContentElement;
                            writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                            writer.WriteAttributes(reader, true);
                            // A skipped element is written empty, so it keeps its attributes but
                            // none of its data.
                            if (empty || skip)
                                writer.WriteEndElement();
                            if (skip && !empty)
                            {
                                // Skip moves past the element's end to the next node, so the loop
                                // must not Read again or that node would be lost.
                                reader.Skip();
                                more = !reader.EOF;
                                continue;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            writer.WriteFullEndElement();
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                        case XmlNodeType.SignificantWhitespace:
                            writer.WriteString(reader.Value);
                            break;
                    }
                    more = reader.Read();
                }
            }
        }

        /// <summary>
        /// Fills the controls from the parsed message.
        /// </summary>
        private void ShowMessage()
        {
            MessageRecord record = message.Record.Message.Record;
            envelopeListView.Items.Clear();
            // Rows with an empty value are left out by AddRow.
            AddRow(ErrorMessages.MessageDetail_Label, record.DmAnnotation);
            AddRow(ErrorMessages.Filter_CB_Person_Sender, record.DmSender);
            AddRow(ErrorMessages.Detail_Sender_Address, record.dmSenderAddress);
            AddRow(ErrorMessages.Filter_CB_Person_Recipient, record.DmRecipient);
            AddRow(ErrorMessages.Detail_Sender_Address, record.dmRecipientAddress);
            AddRow("ID", record.DmID);
            if (record.dmDeliveryTime != DateTime.MinValue)
                AddRow(ErrorMessages.Filter_CB_Time_Delivery, record.dmDeliveryTime.ToString(LocaleSettings.Culture));
            string status = message.Record.GetStatusText();
            if (!string.IsNullOrEmpty(status))
                AddRow(ErrorMessages.Prompt, status);

            // 0 is the valid result of the ZFO signature check.
            bool signatureValid = Convert.ToInt32(verificationResult) == 0;
            // Empty when the check found no certificate, so no name is added to the warning.
            string signer = verificationContext?.Certificate == null ? string.Empty : verificationContext.Certificate.SubjectName.CommonName;
            signatureLabel.Text = signatureValid ? signer : ErrorMessages2.LocalZFO_Warning_SignatreNotValid + (signer.Length > 0 ? " (" + signer + ")" : string.Empty);
            signatureLabel.ForeColor = signatureValid ? SystemColors.ControlText : Color.DarkRed;

            attachmentsListView.Items.Clear();
            foreach (ZfoAttachment attachment in message.Attachments)
            {
                ListViewItem item = new ListViewItem(string.IsNullOrEmpty(attachment.FileName) ? ErrorMessages2.Default_FileName : attachment.FileName);
                // The size is in kB with at most one decimal: 1536 bytes give "1.5 kB", 100 bytes
                // "0.1 kB". A file read without content shows NoInformation.
                item.SubItems.Add(attachment.Content == null ? ErrorMessages.NoInformation : (attachment.Content.Length / 1024.0).ToString("0.#", LocaleSettings.Culture) + " kB");
                item.Tag = attachment;
                attachmentsListView.Items.Add(item);
            }
            // The list was rebuilt with nothing selected, so save and open go off.
            UpdateButtons();
        }

        private void AddRow(string key, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            ListViewItem item = new ListViewItem(key);
            item.SubItems.Add(value);
            envelopeListView.Items.Add(item);
        }

        /// <summary>
        /// Null unless exactly one row is selected.
        /// </summary>
        private ZfoAttachment SelectedAttachment =>
            attachmentsListView.SelectedItems.Count == 1 ? attachmentsListView.SelectedItems[0].Tag as ZfoAttachment : null;

        private void UpdateButtons()
        {
            bool hasContent = SelectedAttachment?.Content != null;
            saveButton.Enabled = hasContent;
            openButton.Enabled = hasContent;
        }

        private void OnAttachmentSelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            ZfoAttachment attachment = SelectedAttachment;
            if (attachment?.Content == null)
                return;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = ErrorMessages2.FileDialog_Title_SaveAs;
                // Invalid characters in the suggested name are replaced, and an empty name becomes
                // the default one.
                dialog.FileName = SafeFileName(attachment.FileName);
                dialog.Filter = ErrorMessages2.FileDialog_All + "|*.*";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    // An existing file is overwritten. The dialog asks first, as OverwritePrompt
                    // is on by default.
                    File.WriteAllBytes(dialog.FileName, attachment.Content);
                    Util.ShowMessage(this, ErrorMessages.Msg_MessageSaved, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    Logger.Log("PageRangeDialog: saving the attachment failed: " + ex, Logger.Verbosity.Normal);
                    Util.ShowMessage(this, string.Format(ErrorMessages.Error_SaveMessage, ex.Message), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Writes the file into a temporary folder and opens it in its default application.
        /// </summary>
        private void OnOpenClick(object sender, EventArgs e)
        {
            ZfoAttachment attachment = SelectedAttachment;
            if (attachment?.Content == null)
                return;
            try
            {
                // A new random folder per open, so two files of the same name, or one file opened
                // twice, don't collide.
                string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, SafeFileName(attachment.FileName));
                File.WriteAllBytes(path, attachment.Content);
                // UseShellExecute lets the shell start the application registered for the file
                // type. A document path can't be started without it.
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Logger.Log("PageRangeDialog: opening the attachment failed: " + ex, Logger.Verbosity.Normal);
                Util.ShowMessage(this, ex.Message, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Forwards the ZFO through the data box: a new message with the ZFO file attached.
        /// </summary>
        private void OnForwardClick(object sender, EventArgs e)
        {
            // Checked again because message stays null until parsing succeeds, even when the
            // button is visible.
            if (message == null || client == null || !allowMessageActions)
                return;
            MessageRecord record = message.Record.Message.Record;
            // The ZFO file itself is attached, not the parsed content, and its subject is taken
            // over.
            using (ForwardDialog dialog = new ForwardDialog(new MessageComposer(MessageComposer.ComposerParametersType.FORWARD, record, record.DmAnnotation, new[] { filePath }, true), client))
            {
                dialog.ShowDialog(this);
            }
        }

        private static string SafeFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return ErrorMessages2.Default_FileName;
            // Each invalid character becomes "_": "a/b:c" gives "a_b_c", and "a<>b" gives "a__b".
            return string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            envelopeListView = new ListView();
            signatureLabel = new Label();
            attachmentsListView = new ListView();
            saveButton = new Button();
            openButton = new Button();
            forwardButton = new Button();
            closeButton = new Button();
            SuspendLayout();

            envelopeListView.View = View.Details;
            envelopeListView.HeaderStyle = ColumnHeaderStyle.None;
            envelopeListView.FullRowSelect = true;
            envelopeListView.Columns.Add(string.Empty, 160);
            envelopeListView.Columns.Add(string.Empty, 420);
            envelopeListView.Location = new Point(12, 12);
            envelopeListView.Size = new Size(600, 180);
            envelopeListView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            envelopeListView.Name = "envelopeListView";

            signatureLabel.Location = new Point(12, 198);
            signatureLabel.Size = new Size(600, 20);
            signatureLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            signatureLabel.Name = "signatureLabel";

            attachmentsListView.View = View.Details;
            attachmentsListView.FullRowSelect = true;
            attachmentsListView.MultiSelect = false;
            attachmentsListView.Columns.Add(ErrorMessages2.Default_FileName, 460);
            attachmentsListView.Columns.Add(string.Empty, 120);
            attachmentsListView.Location = new Point(12, 224);
            attachmentsListView.Size = new Size(600, 160);
            attachmentsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            attachmentsListView.Name = "attachmentsListView";
            attachmentsListView.SelectedIndexChanged += OnAttachmentSelectionChanged;
            attachmentsListView.DoubleClick += OnOpenClick;

            saveButton.Location = new Point(12, 394);
            saveButton.Size = new Size(90, 25);
            saveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            saveButton.Name = "saveButton";
            saveButton.Text = ErrorMessages2.FileDialog_Title_SaveAs;
            saveButton.Click += OnSaveClick;

            openButton.Location = new Point(108, 394);
            openButton.Size = new Size(90, 25);
            openButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            openButton.Name = "openButton";
            openButton.Text = QuameLor.Core.Properties.Resources.BtnOpen;
            openButton.Click += OnOpenClick;

            forwardButton.Location = new Point(204, 394);
            forwardButton.Size = new Size(90, 25);
            forwardButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            forwardButton.Name = "forwardButton";
            forwardButton.Text = "Forward";
            forwardButton.Click += OnForwardClick;

            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.Location = new Point(522, 394);
            closeButton.Size = new Size(90, 25);
            closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            closeButton.Name = "closeButton";
            closeButton.Text = QuameLor.Core.Properties.Resources.BtnClose;

            CancelButton = closeButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(624, 431);
            MinimumSize = new Size(480, 360);
            Controls.Add(envelopeListView);
            Controls.Add(signatureLabel);
            Controls.Add(attachmentsListView);
            Controls.Add(saveButton);
            Controls.Add(openButton);
            Controls.Add(forwardButton);
            Controls.Add(closeButton);
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "PageRangeDialog";
            ResumeLayout(false);
        }

        private IContainer components = null;
        private ListView envelopeListView;
        private Label signatureLabel;
        private ListView attachmentsListView;
        private Button saveButton;
        private Button openButton;
        private Button forwardButton;
        private Button closeButton;
    }
}
