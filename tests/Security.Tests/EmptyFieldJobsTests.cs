using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Signing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// An empty signature field placed in the main window, as a user places it: the
    /// insert panel's area button, the area drawn with the mouse, the accept panel's confirm
    /// button; the field is added through Signer and Dalvavia.SignPDF (PDF_SIGN_EMPTY, the
    /// SignPDF.dll stand-in) and the document shown afterwards is saved.
    /// </summary>
    public class EmptyFieldJobsTests
    {
        /// <summary>
        /// The field drawn on page 2 from (100, 100) to (300, 160) ends up, after Save (overwrite
        /// answered Yes), in the document's file: an unsigned /Sig field (no /V) of that place and
        /// size, a widget of page 2.
        /// </summary>
        [Fact]
        public void EmptySignatureFieldDrawnOnThePageIsAddedAndSaved()
        {
            using (var files = new TempFiles())
            {
                string pdf = files.NewPdf(2);
                var messages = new List<string>();
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    using (new Ui.DialogDriver(messages) { AcceptMessages = true })
                    {
                        AddField(form, messages);
                        Ui.Field<RibbonItem>(form, "orbSaveItem").PerformClick();
                    }
                }, 120);

                List<Field> fields = Fields(File.ReadAllBytes(pdf));
                Field field = Assert.Single(fields);
                Assert.False(field.Signed);
                Assert.Equal(2, field.Page);
                Assert.InRange(field.Rect[0], 97, 103);
                Assert.InRange(field.Rect[1], 97, 103);
                Assert.InRange(field.Rect[2] - field.Rect[0], 195, 205);
                Assert.InRange(field.Rect[3] - field.Rect[1], 55, 65);
            }
        }

        /// <summary>
        /// In the KB mode (SpecMode TelroTix) the field's name is asked for: a name the document's
        /// signature fields already have is refused with a warning (answered Retry) and the name
        /// given next is used; the first field stays as it was.
        /// </summary>
        [Fact]
        public void FieldNameTakenInTheDocumentIsRefusedAndAskedAgain()
        {
            using (var files = new TempFiles())
            using (var registry = new LoginAgentHost.RegistryValues())
            {
                registry.Set(PdfSigningJobsTests.SignerUserKey, "SpecMode", "TelroTix");
                string pdf = files.NewPdf(1);
                var messages = new List<string>();
                var suggested = new List<string>();
                byte[] result = null;
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    using (var driver = new Ui.DialogDriver(messages) { AcceptMessages = true })
                    {
                        var names = new Queue<string>(new[] { "", "Signature1", "Approval" });
                        // The same dialog is shown again after the warning (its DialogResult still
                        // OK from before): answered once each time it shows.
                        var answered = new Dictionary<TextInputDialog, bool>();
                        driver.On<TextInputDialog>(dialog =>
                        {
                            if (!answered.ContainsKey(dialog))
                                dialog.VisibleChanged += (sender, e) => answered[dialog] = false;
                            else if (answered[dialog])
                                return false;
                            answered[dialog] = true;
                            TextBox input = Ui.Field<TextBox>(dialog, "inputTextBox");
                            suggested.Add(input.Text);
                            string name = names.Dequeue();
                            if (name.Length > 0)
                                input.Text = name;
                            Ui.Field<Button>(dialog, "okButton").PerformClick();
                            return false;
                        });
                        AddField(form, messages);
                        AddField(form, messages);
                    }
                    result = File.ReadAllBytes(SigningForm.CurrentDocument.Path);
                }, 120);

                Assert.Equal(3, suggested.Count);
                Assert.Equal(new[] { "Signature1", "Signature2" }, suggested.Take(2));
                Assert.Single(messages, m => m.Contains("Warning_DocumentAlreadyContainsSignatureFieldWithName"));
                List<Field> fields = Fields(result);
                Assert.Equal(new[] { "Approval", "Signature1" }, fields.Select(f => f.Name).OrderBy(n => n, StringComparer.Ordinal));
                Assert.All(fields, f => Assert.False(f.Signed));
            }
        }

        /// <summary>
        /// Area button, the area dragged from (100, 100) to (300, 160) on the last page, confirm;
        /// waits until the window shows the document the field was added to (a new document,
        /// from the same working file the second time).
        /// </summary>
        private static void AddField(SigningForm form, List<string> messages)
        {
            object shown = SigningForm.CurrentDocument;
            Ui.Field<RibbonItem>(form, "areaButton").PerformClick();
            Assert.Equal(DocumentCreator.AreaMode.SignatureField, Ui.Field<DocumentCreator.AreaMode>(form, "CurrentAreaMode"));
            Ui.DragArea(SigningForm.ActiveAreaTool, SigningForm.CurrentDocument.GetPageCount(), 100, 100, 300, 160);
            Ui.Field<FlatButton>(form, "redactTool").PerformClick();
            Ui.PumpUntil(() => SigningForm.CurrentDocument != shown, 60, "the document with the new field", messages);
        }

        private sealed class Field
        {
            public string Name;
            public bool Signed;
            public int Page;
            public double[] Rect;
        }

        /// <summary>
        /// The signature fields (/FT /Sig) of the AcroForm: name, /V present, the page whose
        /// /Annots holds the widget, the widget's /Rect.
        /// </summary>
        private static List<Field> Fields(byte[] file)
        {
            var fields = new List<Field>();
            using (PdfDocument document = PdfReader.Open(new MemoryStream(file), PdfDocumentOpenMode.Import))
            {
                PdfDictionary form = document.Internals.Catalog.Elements.GetDictionary("/AcroForm");
                if (form == null)
                    return fields;
                foreach (PdfReference item in form.Elements.GetArray("/Fields").Elements.OfType<PdfReference>())
                {
                    var field = (PdfDictionary)item.Value;
                    if (field.Elements.GetName("/FT") != "/Sig")
                        continue;
                    PdfReference widget = field.Elements.ContainsKey("/Rect") ? item : (PdfReference)field.Elements.GetArray("/Kids").Elements[0];
                    PdfArray rect = ((PdfDictionary)widget.Value).Elements.GetArray("/Rect");
                    int page = Enumerable.Range(0, document.PageCount).First(i =>
                        document.Pages[i].Elements.GetArray("/Annots")?.Elements.OfType<PdfReference>().Any(r => r.ObjectID == widget.ObjectID) == true) + 1;
                    fields.Add(new Field
                    {
                        Name = field.Elements.GetString("/T"),
                        Signed = field.Elements.ContainsKey("/V"),
                        Page = page,
                        Rect = Enumerable.Range(0, 4).Select(i => rect.Elements.GetReal(i)).ToArray(),
                    });
                }
            }
            return fields;
        }
    }
}
